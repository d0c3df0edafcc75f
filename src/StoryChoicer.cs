/*
 * Drives the story-selection screen, where four story buttons open a story scene once their cover
 * images have loaded and, for stories after the first, once the previous chapter is marked
 * complete in PlayerPrefs. Awake disables the buttons, starts the cover-loading coroutine and
 * swaps lock icons for completed chapters; that coroutine re-enables the buttons only after every
 * cover request has finished. LoadStory stores the choice under "SELECTED_STORY" and hands off to
 * LoadAsync, which loads the next scene. Settings, sound toggling and the alert panel are driven
 * by UI callbacks that share the "Music" AudioSource and the soundImage icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.IO;

public class StoryChoicer : MonoBehaviour
{
    /// <summary>
    /// Public inspector value that nothing in this class reads or writes.
    /// </summary>
    public int StoryNum;

    public Button StoryButtonOne;
    public Button StoryButtonTwo;
    public Button StoryButtonThree;
    public Button StoryButtonFour;

    public RawImage cover1;
    public RawImage cover2;
    public RawImage cover3;
    public RawImage cover4;

    public GameObject begginAnim;
    public GameObject endAnim;

    /// <summary>
    /// Lock icons for stories two to four; story one has none because LoadStory never gates index
    /// 0.
    /// </summary>
    public Image story2Lock;
    public Image story3Lock;
    public Image story4Lock;

    /// <summary>
    /// Set in Start from the "sound" preference, but the sound icon follows the Music AudioSource
    /// mute state, not this flag.
    /// </summary>
    private bool isSoundOn = true;
    public Image soundImage;

    public Button Settings;
    public GameObject settingsPanel;
    public GameObject alertPanel;
    public Text errorText;

    public Button openAnimation;

    public Animator settingsAnimator;

    private void Awake()
    {
        begginAnim.SetActive(true);
        
        // Buttons stay locked until LoadStreamingAssets has applied the covers, so no story can be
        // picked before its cover is shown.
        StoryButtonOne.interactable = false;
        StoryButtonTwo.interactable = false;
        StoryButtonThree.interactable = false;
        StoryButtonFour.interactable = false;

        StartCoroutine("LoadStreamingAssets");

        // Chapter N being complete unlocks story N+1, so completeChapter0 controls story two's
        // icon; only the exact string "true" counts.
        if (PlayerPrefs.HasKey("completeChapter0") && PlayerPrefs.GetString("completeChapter0") == "true")
        {
            story2Lock.sprite = Resources.Load<Sprite>("Unlocked");
        }


        if (PlayerPrefs.HasKey("completeChapter1") && PlayerPrefs.GetString("completeChapter1") == "true")
        {
            story3Lock.sprite = Resources.Load<Sprite>("Unlocked");
        }

        if (PlayerPrefs.HasKey("completeChapter2") && PlayerPrefs.GetString("completeChapter2") == "true")
        {
            story4Lock.sprite = Resources.Load<Sprite>("Unlocked");
        }
    }

    private void Start()
    {
        string value;

        // A missing "sound" key is treated as "false", so sound counts as off until a value has
        // been saved.
        if (PlayerPrefs.HasKey("sound"))
        {
            value = PlayerPrefs.GetString("sound");
        }
        else
        {
            value = "false";
        }

        if (value == "false")
        {
            isSoundOn = false;
        }
        else
        {
            isSoundOn = true;
        }

        // Needs a live GameObject named "Music" with an AudioSource, presumably carried over from
        // an earlier scene; otherwise Find returns null and this line throws.
        var item = GameObject.Find("Music").GetComponent<AudioSource>();

        if (item.mute)
        {
            soundImage.sprite = Resources.Load<Sprite>("SoundOff");
        }
        else
        {
            soundImage.sprite = Resources.Load<Sprite>("SoundOn");
        }
    }

    public void LoadAnimation()
    {
        SceneManager.LoadScene("Animation");
    }

    void Update()
    {

    }

    /// <summary>
    /// Index 0 is always allowed; for num &gt; 0 the flag for chapter num-1 must be "true", e.g.
    /// num 2 checks completeChapter1, and a missing key gives the same alert as a false one.
    /// </summary>
    public void LoadStory(int num)
    {
        if (num > 0)
        {
            if (PlayerPrefs.HasKey("completeChapter" + (num - 1).ToString()))
            {
                if (PlayerPrefs.GetString("completeChapter" + (num - 1).ToString()) == "true")
                {
                    PlayerPrefs.SetInt("SELECTED_STORY", num);
                    // Disabling every button prevents a second click from starting another scene
                    // load while the first is underway.
                    StoryButtonOne.interactable = false;
                    StoryButtonTwo.interactable = false;
                    StoryButtonThree.interactable = false;
                    StoryButtonFour.interactable = false;
                    endAnim.SetActive(true);
                    StartCoroutine("LoadAsync");
                }
                else
                {
                    errorText.text = "Please finish episode " + num.ToString() + " to proceed";
                    alertPanel.SetActive(true);
                }
            }
            else
            {
                errorText.text = "Please finish episode " + num.ToString() + " to proceed";
                alertPanel.SetActive(true);
            }
        }
        else
        {
            PlayerPrefs.SetInt("SELECTED_STORY", num);
            StoryButtonOne.interactable = false;
            StoryButtonTwo.interactable = false;
            StoryButtonThree.interactable = false;
            StoryButtonFour.interactable = false;
            endAnim.SetActive(true);
            StartCoroutine("LoadAsync");
        }
    }

    public void OpenSettings()
    {
        settingsAnimator.SetBool("OpenSettings", true);
    }

    public void CloseSettigns()
    {
        settingsAnimator.SetBool("OpenSettings", false);
    }

    /// <summary>
    /// Only flips the shared AudioSource's mute and updates the icon; the "sound" preference is not
    /// written here.
    /// </summary>
    public void TurnSoundOnOrOff()
    {
        var item = GameObject.Find("Music").GetComponent<AudioSource>();

        item.mute = !item.mute;

        if (item.mute)
        {
            soundImage.sprite = Resources.Load<Sprite>("SoundOff");
        }
        else
        {
            soundImage.sprite = Resources.Load<Sprite>("SoundOn");
        }
    }

    public void CloseAlertPanel()
    {
        alertPanel.SetActive(false);
    }

    public void PrivacyPolicy()
    {
        Application.OpenURL("https://midefengames.com/privacy/");
    }

    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.mycatfacevirtualgirlfriend");
    }

    private IEnumerator LoadStreamingAssets()
    {

        // Cover paths follow the story_N folder layout, indexed from 0 like the chapter keys.
        string coverPath = "story_0/cover.png";
        string coverPath1 = "story_1/cover.png";
        string coverPath2 = "story_2/cover.png";
        string coverPath3 = "story_3/cover.png";

        UnityWebRequest www = UnityWebRequestTexture.GetTexture(Path.Combine(Application.streamingAssetsPath, coverPath));
        UnityWebRequest www1 = UnityWebRequestTexture.GetTexture(Path.Combine(Application.streamingAssetsPath, coverPath1));
        UnityWebRequest www2 = UnityWebRequestTexture.GetTexture(Path.Combine(Application.streamingAssetsPath, coverPath2));
        UnityWebRequest www3 = UnityWebRequestTexture.GetTexture(Path.Combine(Application.streamingAssetsPath, coverPath3));

        // Each yield waits for that request to complete, so the four downloads run one after
        // another rather than together.
        yield return www.SendWebRequest();
        yield return www1.SendWebRequest();
        yield return www2.SendWebRequest();
        yield return www3.SendWebRequest();

        while (!www.isDone && !www1.isDone && !www2.isDone && !www3.isDone)
        {
            Debug.Log("!www.isDone");
            yield return null;
        }

        // Only the first request's error is checked; if it fails, the coroutine exits with the
        // buttons still disabled from Awake.
        if (string.IsNullOrEmpty(www.error))
        {
            cover1.texture = DownloadHandlerTexture.GetContent(www);
            cover2.texture = DownloadHandlerTexture.GetContent(www1);
            cover3.texture = DownloadHandlerTexture.GetContent(www2);
            cover4.texture = DownloadHandlerTexture.GetContent(www3);

            // Textures are taken from the handlers before Dispose, so the requests can be released
            // right away.
            www.Dispose();
            www1.Dispose();
            www2.Dispose();
            www3.Dispose();
        }
        else
        {
            Debug.Log(www.error);
            www.Dispose();
            www1.Dispose();
            www2.Dispose();
            www3.Dispose();
            yield break;
        }

        yield return null;

        // One frame plus one second pass before the buttons become clickable.
        yield return new WaitForSeconds(1f);

        StoryButtonOne.interactable = true;
        StoryButtonTwo.interactable = true;
        StoryButtonThree.interactable = true;
        StoryButtonFour.interactable = true;
    }

    /// <summary>
    /// The one-second wait comes after endAnim is activated in LoadStory, so the scene switch
    /// happens only after that delay; scene build index 2 is then loaded asynchronously.
    /// </summary>
    IEnumerator LoadAsync()
    {
        yield return new WaitForSeconds(1f);

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(2);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
