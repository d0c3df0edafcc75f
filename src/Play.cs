/*
 * Plays a branching visual-novel story, one dialog per tap, from a story.json file in streaming
 * assets. Awake restores the chosen story, scene, dialog and ad counter from PlayerPrefs, then
 * starts PrepareData, which loads the JSON and the background and runs the opening animation and
 * background sweep. Each MainButtonTap moves currentDialog forward, saves progress and sets up the
 * speaker in whoTalks. It then chains MoveBackground, AnimateTextFieldAndButtons, AnimateText and
 * AnimateAnswersButton as coroutines. The answer buttons rewrite the scene and dialog and come
 * back through MainButtonTap. The timed loops share currentTime and normalizedValue and reset
 * currentTime to 0 when they finish, and MainButtonTap stops every running coroutine before it
 * starts a new chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using System.Diagnostics;

/// <summary>
/// Root of the JSON parsed by JsonUtility, so field names must match the JSON keys. [Serializable]
/// on this class and the nested classes lets JsonUtility fill the scene, dialog and button arrays.
/// </summary>
[Serializable]
public class Story
{
    public string uid;
    public string name;
    public string description;
    public string cover;
    public int playTime;
    /// <summary>
    /// Indexed by currentScene. When a scene runs out of dialogs, play moves to the next index, so
    /// array order is play order.
    /// </summary>
    public Scene[] scenes;
}
 
[Serializable]
public class Scene
{
    public int uid;
    public string background;
    /// <summary>
    /// Indexed by currentDialog. Saved progress stores the shown index minus one.
    /// </summary>
    public Dialog[] dialogs;
}

[Serializable]
public class Dialog
{
    public int uid;
    /// <summary>
    /// With position "left" this puts the speaker on the left. An empty characterName with isActor
    /// false is narration in the center text panel.
    /// </summary>
    public bool isActor;
    public int type;
    /// <summary>
    /// Copied into directionForCamera, where "right", "center" and "left" pick the background slide
    /// target.
    /// </summary>
    public string position; 
    public string characterName;
    /// <summary>
    /// Sprite name loaded from Resources under Characters/ and textholder/ for speakers, or under
    /// Letters/ for an isEnd dialog.
    /// </summary>
    public string characterSprite;
    /// <summary>
    /// Once a dialog with this set has been shown, later taps stop on it and never move past it.
    /// </summary>
    public bool isEnd;
    /// <summary>
    /// One to three buttons are laid out by showAnswers.
    /// </summary>
    public AnswerButton[] buttons;
    /// <summary>
    /// For actors the body is split on spaces and revealed one word at a time.
    /// </summary>
    public string body;
    public string imageLetterName;
    public string messageImage; 
 
}

[Serializable]
public class AnswerButton
{
    /// <summary>
    /// Index of the target scene. When it equals the current scene, dialog is an offset added to
    /// the current dialog index. When it differs, dialog is the absolute dialog index in the target
    /// scene.
    /// </summary>
    public int scene;
    public int dialog;
    public int cost;
    public string label;
}
 



public class Play : MonoBehaviour
{
    /// <summary>
    /// Mirrored into mainButton.interactable each time it changes.
    /// </summary>
    public bool canMainTap = true;
    /// <summary>
    /// Last value sent to the textPanel animator's closePanel bool. The actor branches of whoTalks
    /// close the panel only when this is false.
    /// </summary>
    private bool closePanel = true;

    public RawImage bgrImage;

    public Text dialogText;
    /// <summary>
    /// Every answer appears on both a left and a right button that carry the same label.
    /// </summary>
    public Button asnwer1Left;
    public Button asnwer2Left;
    public Button asnwer3Left;

    public Button asnwer1Right;
    public Button asnwer2Right;
    public Button asnwer3Right;

    public Button mainButton;

    public Text answer1TextLeft;
    public Text answer2TextLeft;
    public Text answer1TextRight;
    public Text answer2TextRight;
    public Text answer3TextLeft;
    public Text answer3TextRight;

    public RectTransform dialogTextRect;

    public SpriteRenderer leftBox;
    public SpriteRenderer rightBox;

    public GameObject goBackButton;

    public GameObject leftActorObject;
    public GameObject rightActorObject;

    /// <summary>
    /// Slid along x to frame the speaker: -3 for right, -1 for center and 3 for left.
    /// </summary>
    public RectTransform backgroundMove;

    public GameObject dialogAndAnswersHolder;
    public GameObject leftDialogAnswerHolder;
    public GameObject rightDialogAnswerHolder;
    public GameObject interstitialAD;
    public GameObject heartToSpawns;
 
    public Transform panel;
    public Animator leftActor;
    public Animator rightActor;
    public Animator textPanel;

    public Animator SpeakingBoy;


    public SpriteRenderer leftActorImage;
    public SpriteRenderer rightActorImage;

    public Text leftActorSpeaking;
    public Text rightActorSpeaking;

    public GameObject AnimBetweenScenes;
    public GameObject AnimBeggin;

    private bool moveLeftActorInScene;
    private bool moveRightActorInScene;
 

    public Animator letterAnim;
    public SpriteRenderer letterImage;
    private bool showLetter = false;
    /// <summary>
    /// Seconds waited after each word of an actor's line. With the default of 10, a five-word line
    /// takes 50 seconds.
    /// </summary>
    public float letterPaused = 10f;

    private string jsonString;
    private int numForStory;

    /// <summary>
    /// Index into story.scenes, restored from the "scene" key plus the story number.
    /// </summary>
    private int currentScene; 
    private int previousScene;

    private string directionForCamera;
    /// <summary>
    /// Direction the background last moved to. When it equals the new direction, the slide is
    /// skipped.
    /// </summary>
    private string previousDirectionCamera;

    private bool isEndOfScene;

    /// <summary>
    /// Set by the answer buttons so the next MainButtonTap shows the chosen dialog instead of the
    /// one after it. MoveBackground or AnimateTextFieldAndButtons clears it.
    /// </summary>
    private bool isAnswered;

    /// <summary>
    /// Makes the next MainButtonTap save the new position and fade out to reload instead of showing
    /// a dialog.
    /// </summary>
    private bool endOfSceneStartAnother;


    /// <summary>
    /// Holds "l", "r", "c" or "end". whoTalks sets it and AnimateText reads it.
    /// </summary>
    private string whoIsTalking;

 
    private Story story;
    /// <summary>
    /// A value of -1 means no dialog has been shown yet, and the first tap raises it to 0.
    /// </summary>
    private int currentDialog = -1;
    /// <summary>
    /// Forces the increment on the first tap even when previousScene differs from currentScene.
    /// </summary>
    private bool firstTimeLoadScene = true;


    private float timeOfTravelForButtons = 0.5f;
    private float timeOfTravel = 0.88f;
    private float currentTime;
    private float backTime;
    private float normalizedValue;
   



    private int numberOfAnswers;

    /// <summary>
    /// Every AdsCounter-th scene change shows an interstitial instead of loading directly. It is
    /// used as a divisor, so it must not be zero.
    /// </summary>
    public int AdsCounter;
    private int currentAdsCounter;

 
    private int firstenter = 0;
    private int chckDialog = 0;
    private void Awake()
    {
        // Holds -1 when no story was chosen, and PrepareData then skips loading the JSON and
        // background.
        numForStory = PlayerPrefs.HasKey("SELECTED_STORY") ? PlayerPrefs.GetInt("SELECTED_STORY") : -1;
        
        UnityEngine.Debug.Log(numForStory);
       
        // Stores the index one below the dialog to show, so the first tap's increment lands on it.
        // For example, a saved 3 makes the first tap show dialog 3 + 1 = 4.
        currentDialog = PlayerPrefs.HasKey("dialog" +numForStory.ToString()) ? PlayerPrefs.GetInt("dialog" + numForStory.ToString()) : -1;
        UnityEngine.Debug.Log("DIALOG "+ currentDialog);
        currentScene = PlayerPrefs.HasKey("scene" + numForStory.ToString()) ? PlayerPrefs.GetInt("scene" + numForStory.ToString()) : 0;

        currentAdsCounter = PlayerPrefs.HasKey("AdsCounter") ? PlayerPrefs.GetInt("AdsCounter") : 0;
   
        AnimBeggin.SetActive(true);
        StartCoroutine("PrepareData");
        
        // Taps stay blocked until the opening background sweep in MoveBackgroundOnBeginning
        // finishes and calls MainButtonTap.
        canMainTap = false;
        // The opening background sweep in MoveBackgroundOnBeginning ends by calling MainButtonTap.
        mainButton.interactable = canMainTap;
    }

    private void Start()
    {
        // Matches previousScene to the restored scene, so taps inside it take the same-scene path.
        previousScene = currentScene;
    }

    public IEnumerator PrepareData()
    {
        if (numForStory > -1)
        {
 
            // Streaming assets are read through UnityWebRequest, which also works on platforms
            // such as Android where they are not plain files.
            var request = UnityWebRequest.Get(Path.Combine(Application.streamingAssetsPath, "story_" + numForStory.ToString() + "/story.json"));
            var operation = request.SendWebRequest();
            // Polls once per frame until the JSON has arrived.
            while (!operation.isDone)
            {
                yield return null;
            }
 
            story = JsonUtility.FromJson<Story>(operation.webRequest.downloadHandler.text);
            request.Dispose();

            // Loads the background for the restored scene.
            StartCoroutine("LoadStreamingAsset", "story_" + numForStory.ToString() + "/" + story.scenes[currentScene].background);
        }

        yield return new WaitForEndOfFrame();
 
        directionForCamera = "left";
        // This value matches none of "left", "right" or "center", so the first MoveBackground
        // always slides.
        previousDirectionCamera = "asda";

        StartCoroutine("StartAnimation");
    }
 
    public void Answer1Button()
    {
        isAnswered = true; 
        previousScene = currentScene;
        // Keeps the index of the dialog that holds the buttons, because currentDialog changes
        // before that dialog is read again.
        int tempCurrentDialog = currentDialog;
        UnityEngine.Debug.LogWarning((story.scenes[previousScene].dialogs[currentDialog].buttons[0].scene) + " d " + (story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[0].dialog));
        currentScene = story.scenes[previousScene].dialogs[currentDialog].buttons[0].scene;
        // Same-scene example: at dialog 2 with a button dialog of 3, this gives 5, and
        // MainButtonTap's increment and decrement leave 5 to be shown.
        currentDialog = currentDialog + story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[0].dialog;

        if (currentScene != previousScene)
        {
            
            endOfSceneStartAnother = true;
            // Cross-scene example: a button with scene 2 and dialog 0 saves dialog -1, and after
            // the reload the first tap shows dialog 0.
            currentDialog = story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[0].dialog;
            UnityEngine.Debug.LogWarning("RAZLICITE SCENE");
        }
        UnityEngine.Debug.Log("dialog je " + story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[0].dialog);
 
        UnityEngine.Debug.Log("pritisnuta scena  _" + currentScene + "pritisnut dijalog  _" + currentDialog);
        // Slides the answer holders back to y 0, then calls MainButtonTap.
        StartCoroutine(AnimateAnswersButton(0, true));

     }

    public void Answer2Button()
    {
        isAnswered = true;
        previousScene = currentScene;
        // Same as Answer1Button, but reads the second button.
        int tempCurrentDialog = currentDialog;
        UnityEngine.Debug.LogWarning((story.scenes[previousScene].dialogs[currentDialog].buttons[1].scene) + " d " + (story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[1].dialog));
        currentScene = story.scenes[previousScene].dialogs[currentDialog].buttons[1].scene;
        
        // Relative offset within the scene, replaced by the absolute index below when the scene
        // changes.
        currentDialog = currentDialog + story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[1].dialog;

        if (currentScene != previousScene)
        {
            endOfSceneStartAnother = true;
            currentDialog =   story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[1].dialog;
            UnityEngine.Debug.LogWarning("RAZLICITE SCENE");
        }
        UnityEngine.Debug.Log("dialog je " + story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[1].dialog);
 
        UnityEngine.Debug.Log("pritisnuta scena  _" + currentScene + "pritisnut dijalog  _" + currentDialog);
        // Same slide-down and MainButtonTap chain as Answer1Button.
        StartCoroutine(AnimateAnswersButton(0, true));

    }

    /// <summary>
    /// Unlike the first two buttons, this one jumps straight to MainButtonTap with no answer-hide
    /// animation.
    /// </summary>
    public void Answer3Button()
    {
        isAnswered = true;
        previousScene = currentScene;
        // Third-button counterpart of the first two handlers.
        int tempCurrentDialog = currentDialog;
        currentScene = story.scenes[previousScene].dialogs[currentDialog].buttons[2].scene;
        currentDialog = currentDialog + story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[2].dialog;
        if (currentScene != previousScene)
        {
            endOfSceneStartAnother = true;
            currentDialog =  story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[2].dialog;
        }
        UnityEngine.Debug.Log("dialog je " + story.scenes[previousScene].dialogs[tempCurrentDialog].buttons[2].dialog);
        
        UnityEngine.Debug.Log("pritisnuta scena  _" + currentScene + "pritisnut dijalog  _" + currentDialog);
        MainButtonTap();

    }

    public void MainButtonTap()
    {
        // Stops every coroutine on this behaviour, including a word-by-word line or an answer
        // slide in progress.
        StopAllCoroutines();
        // The bounds check keeps the lookup from indexing with -1 before any dialog has been
        // shown.
        if (!isAnswered && currentDialog > -1 && currentDialog <= story.scenes[currentScene].dialogs.Length - 1)
        {
            // An isEnd dialog that is already shown stops playback here. The actors and text are
            // hidden, and later taps never move past it. After an answer, currentDialog is the
            // target not yet shown, so it goes on to be shown.
            isEndOfScene = story.scenes[currentScene].dialogs[currentDialog].isEnd;
            if (isEndOfScene)
            {
                UnityEngine.Debug.LogWarning("ZADNJI DIALOG JE KRAJ CELE PRICE");
                rightActorObject.SetActive(false);
                leftActorObject.SetActive(false);
                dialogAndAnswersHolder.SetActive(false);
                return;
            }
        }

        // Cross-scene answer: saves the target scene and the dialog minus one, then FadeIn reloads
        // so Awake restores them.
        if (endOfSceneStartAnother)
        {
            endOfSceneStartAnother = false;
            UnityEngine.Debug.Log("TRENUTNA SCENA I DIALOG ******  " +currentDialog.ToString()+ "  " + currentScene.ToString());
            PlayerPrefs.SetInt("scene" + numForStory.ToString(), currentScene);
            PlayerPrefs.SetInt("dialog" + numForStory.ToString(), currentDialog - 1);
            StartCoroutine("FadeIn");
            return;
        }
        UnityEngine.Debug.Log("TRENUTNA SCENA I DIALOG   " + currentDialog.ToString()+"  "+ currentScene.ToString());
        leftActorSpeaking.text = "";
        rightActorSpeaking.text = "";
        // The main tap stays disabled until AnimateAnswersButton finishes a dialog with no
        // answers.
        canMainTap = false;
        mainButton.interactable = canMainTap;
        asnwer1Left.gameObject.SetActive(false);
        asnwer2Left.gameObject.SetActive(false);

        asnwer1Right.gameObject.SetActive(false);
        asnwer2Right.gameObject.SetActive(false);
        asnwer3Left.gameObject.SetActive(false);
        asnwer3Right.gameObject.SetActive(false);

        if (currentScene == previousScene || firstTimeLoadScene)
        {
            // Moves to the next dialog. After an answer the step is undone, because currentDialog
            // already points at the chosen dialog.
            currentDialog = currentDialog + 1;
            firstTimeLoadScene = false;
        
            if (isAnswered)  currentDialog--;
        }

        // Running off the end: with 5 dialogs (0 to 4), a tap after dialog 4 gives 5, so play
        // moves to the next scene at dialog 0 with -1 saved.
        if (currentDialog > story.scenes[currentScene].dialogs.Length - 1)
        {
            UnityEngine.Debug.LogWarning("USLO ODJE");
            currentDialog = 0;
            currentScene = currentScene + 1;


            PlayerPrefs.SetInt("dialog" + numForStory.ToString(), currentDialog - 1);
            PlayerPrefs.SetInt("scene" + numForStory.ToString(), currentScene);


            // Past the last scene: clamps to the last scene, marks the chapter complete and fades
            // home. With 6 dialogs in that scene, currentDialog becomes 4 and 3 is saved.
            if (currentScene > story.scenes.Length - 1)
            {
                currentScene = story.scenes.Length - 1;
                currentDialog = story.scenes[currentScene].dialogs.Length - 2;
                PlayerPrefs.SetInt("dialog" + numForStory.ToString(), currentDialog - 1);
                PlayerPrefs.SetInt("scene" + numForStory.ToString(), currentScene);
                PlayerPrefs.SetString("completeChapter" + numForStory.ToString(), "true");
             
                UnityEngine.Debug.Log("completeChapter" + numForStory.ToString());
                StartCoroutine("FadeInToHome");
                return;

            }
            // Otherwise FadeIn reloads for the new scene, which Awake restores from the saved
            // values.
            StartCoroutine("FadeIn");
             
            return;
        }

        directionForCamera = story.scenes[currentScene].dialogs[currentDialog].position;

        if (currentDialog > story.scenes[currentScene].dialogs.Length - 1)
        {
            endOfSceneStartAnother = true; 
            UnityEngine.Debug.Log("Sada je kraj scene");
            currentDialog = 0;
            MainButtonTap();
            return;
        }


        // Saved one below the shown index to match how Awake and the first tap restore progress.
        PlayerPrefs.SetInt("scene" + numForStory.ToString(), currentScene);
        PlayerPrefs.SetInt("dialog" + numForStory.ToString(), currentDialog - 1);
        

        // whoTalks sets the speaker and sprites before the background slides and the text runs.
        whoTalks();
        StartCoroutine("MoveBackground");

    }

    public IEnumerator LoadStreamingAsset(string path)
    {
        // Looks up the background by the current scene's name under pozadine/ in streaming assets.
        string backgroundPath = "pozadine/"+story.scenes[currentScene].background;
        
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(Path.Combine(Application.streamingAssetsPath, backgroundPath));
        yield return www.SendWebRequest();
        while (!www.isDone)
        {
            UnityEngine.Debug.Log("!www.isDone");

            yield return null;
        }
        // On error the old texture stays on bgrImage.
        if (!string.IsNullOrEmpty(www.error))
        {
            // THERE WAS AN ERROR
            UnityEngine.Debug.Log(www.error);
            www.Dispose();
            yield break;
        }

        bgrImage.texture = DownloadHandlerTexture.GetContent(www);

        www.Dispose();

        yield return 0;

    }
    public void LoadNextScene()
    {
        StopAllCoroutines();
        // Loads build index 3 asynchronously.
        StartCoroutine("LoadAsync");
    }

    public void LoadHomeScene()
    {
        StopAllCoroutines();
        // Loads build index 1 asynchronously.
        StartCoroutine("LoadAsyncEndOfChapter");
    }

    private void GoToNextDialog(int currDialog)
    {
        // AnimateTextFieldAndButtons reads the answer count from the dialog itself, so the value
        // passed here does not decide it.
        StartCoroutine(AnimateTextFieldAndButtons(numberOfAnswers, currDialog));

    }

    private IEnumerator MoveBackground()
    {



        if (directionForCamera.Equals(previousDirectionCamera))
        {
            // Same direction: setting currentTime to timeOfTravel lets the loop run once, which is
            // a one-frame pause.
            currentTime = timeOfTravel;
            while (currentTime <= timeOfTravel)
            {
                currentTime += Time.deltaTime;
                yield return null;
            }

        }
        else
        {

            // Cleared here so the next plain tap increments again.
            isAnswered = false;
            while (currentTime <= timeOfTravel)
            {
                currentTime += Time.deltaTime;
                normalizedValue = currentTime / timeOfTravel;
                if (directionForCamera == "right" && previousDirectionCamera != "right")
                {
                    // The Lerp factor normalizedValue / 20 grows from about 0 to 0.05. Each frame
                    // covers that share of the remaining distance, easing in without quite
                    // reaching the target. At 0.44 seconds, normalizedValue is 0.5, so the frame
                    // covers 2.5%.
                    backgroundMove.transform.position = Vector3.Lerp(backgroundMove.transform.position, new Vector3(-3f, 0f, 0f), normalizedValue / 20);
                }
                else if (directionForCamera == "center" && previousDirectionCamera != "center")
                {

                    backgroundMove.transform.position = Vector3.Lerp(backgroundMove.transform.position, new Vector3(-1f, 0f, 0f), normalizedValue / 20);
                }
                else if (directionForCamera == "left" && previousDirectionCamera != "left")
                {
                    backgroundMove.transform.position = Vector3.Lerp(backgroundMove.transform.position, new Vector3(3f, 0f, 0f), normalizedValue / 20);
                }
                yield return null;

            }

        }


        yield return new WaitForEndOfFrame();
        currentTime = 0f;
        // Any direction other than "right" or "center" is recorded as "left".
        if (directionForCamera == "right")
        {
            previousDirectionCamera = "right";
        }
        else if (directionForCamera == "center")
        {
            previousDirectionCamera = "center";
        }
        else
        {
            previousDirectionCamera = "left";
        }
        GoToNextDialog(currentDialog);



    }

    private IEnumerator StartAnimation()
    {
 
        // Shows the back button half a second in, then hides the opening animation after another
        // half second.
        yield return new WaitForSeconds(0.5f);
        goBackButton.SetActive(true);
      
        yield return new WaitForSeconds(0.5f);
        AnimBeggin.SetActive(false);
        StartCoroutine("MoveBackgroundOnBeginning");


    }

    private IEnumerator MoveBackgroundOnBeginning()
    {
        canMainTap = false;
        mainButton.interactable = canMainTap;
        // Sweeps toward x -3, then back toward 3 on its own backTime timer, each for timeOfTravel
        // seconds.
        while (currentTime <= timeOfTravel)
        {
            currentTime += Time.deltaTime;
            normalizedValue = currentTime / timeOfTravel;

            backgroundMove.transform.position = Vector3.Lerp(backgroundMove.transform.position, new Vector3(-3f, 0f, 0f), normalizedValue / 20);

            yield return null;
        }

        yield return new WaitForEndOfFrame();

        while (backTime <= timeOfTravel)
        {
            backTime += Time.deltaTime;
            normalizedValue = backTime / timeOfTravel;

            backgroundMove.transform.position = Vector3.Lerp(backgroundMove.transform.position, new Vector3(3f, 0f, 0f), normalizedValue / 20);

            yield return null;
        }


        yield return new WaitForEndOfFrame();

        // Both timers reset so later slides start from zero.
        currentTime = 0;
        backTime = 0;
        // Shows the first dialog and, for a dialog without answers, re-enables tapping.
        MainButtonTap();
    }
    private void whoTalks()
    {
        // Guard for an index past the scene's last dialog, which routes to the scene-change path
        // of MainButtonTap.
        if(currentDialog > story.scenes[currentScene].dialogs.Length-1)
        {
            endOfSceneStartAnother = true;
            currentDialog = 0;
            MainButtonTap();

            return;
        }
        // Ending dialog: both actors leave and the letter sprite is shown in place of the actors
        // and the dialog box.
        if (story.scenes[currentScene].dialogs[currentDialog].isEnd == true)
        {
            whoIsTalking = "end";
            moveLeftActorInScene = false;
            leftActor.SetBool("MoveLeftActorInSceene", moveLeftActorInScene);

            moveRightActorInScene = false;
            rightActor.SetBool("MoveRightActorInSceene", moveRightActorInScene);

            showLetter = true;
            letterImage.sprite = Resources.Load<Sprite>("Letters/" + story.scenes[currentScene].dialogs[currentDialog].characterSprite);
            letterAnim.SetBool("showLetter", showLetter);

            rightActorObject.SetActive(false);
            leftActorObject.SetActive(false);
            dialogAndAnswersHolder.SetActive(false);


        }
        else if (story.scenes[currentScene].dialogs[currentDialog].characterName == "" && story.scenes[currentScene].dialogs[currentDialog].isActor == false)
        {

            closePanel = true;
            textPanel.SetBool("closePanel", closePanel);

            moveLeftActorInScene = false;
            leftActor.SetBool("MoveLeftActorInSceene", moveLeftActorInScene);
            whoIsTalking = "c";

            moveRightActorInScene = false;
            rightActor.SetBool("MoveRightActorInSceene", moveRightActorInScene);
        }
        else if (story.scenes[currentScene].dialogs[currentDialog].position == "left" && story.scenes[currentScene].dialogs[currentDialog].isActor == true)
        {
            // Swaps the sprites only when a sprite name is given. Otherwise the left actor keeps
            // the current one.
            if (story.scenes[currentScene].dialogs[currentDialog].characterSprite != "" && story.scenes[currentScene].dialogs[currentDialog].characterSprite != null)
            {
                if(leftActorImage.sprite.ToString() != story.scenes[currentScene].dialogs[currentDialog].characterSprite)
                {
                     
                    
                    leftActorImage.sprite = Resources.Load<Sprite>("Characters/" + story.scenes[currentScene].dialogs[currentDialog].characterSprite);
                    leftBox.sprite = Resources.Load<Sprite>("textholder/" + story.scenes[currentScene].dialogs[currentDialog].characterSprite);
                }
                
             }

            whoIsTalking = "l";
            
            moveLeftActorInScene = true;
            leftActor.SetBool("MoveLeftActorInSceene", moveLeftActorInScene);

            moveRightActorInScene = false;
            rightActor.SetBool("MoveRightActorInSceene", moveRightActorInScene);

            // Closes the center panel if narration left it open.
            if (!closePanel)
            {

                closePanel = true;
                textPanel.SetBool("closePanel", closePanel);
            }
        }
        else
        {
            
            if (story.scenes[currentScene].dialogs[currentDialog].characterSprite != "" && story.scenes[currentScene].dialogs[currentDialog].characterSprite != null)
            {
                if (rightActorImage.sprite.ToString() != story.scenes[currentScene].dialogs[currentDialog].characterSprite)
                {
                   

                    rightActorImage.sprite = Resources.Load<Sprite>("Characters/" + story.scenes[currentScene].dialogs[currentDialog].characterSprite);
                    rightBox.sprite = Resources.Load<Sprite>("textholder/" + story.scenes[currentScene].dialogs[currentDialog].characterSprite);
                }

            }
            whoIsTalking = "r";
            moveLeftActorInScene = false;
            leftActor.SetBool("MoveLeftActorInSceene", moveLeftActorInScene);

            moveRightActorInScene = true;
            rightActor.SetBool("MoveRightActorInSceene", moveRightActorInScene);
            
            // AnimateText sets Talk back to false after the last word.
            SpeakingBoy.SetBool("Talk", true);

            if (!closePanel)
            {
                
                closePanel = true;
                textPanel.SetBool("closePanel", closePanel);
            }


        }

    }

    private void showAnswers(int currDialog)
    {

        // The three-button check indexes dialogs with the passed value, which equals currentDialog.
        if (story.scenes[currentScene].dialogs[currentDialog].buttons.Length != 0)
        {
            canMainTap = false;
            mainButton.interactable = canMainTap;
            // Counts of 1, 2 and 3 are laid out, and numberOfAnswers records which.
            if (story.scenes[currentScene].dialogs[currentDialog].buttons.Length == 1)
            {

               
                asnwer1Left.gameObject.SetActive(true);
                answer1TextLeft.text = story.scenes[currentScene].dialogs[currentDialog].buttons[0].label;
                asnwer2Left.gameObject.SetActive(false);

                asnwer1Right.gameObject.SetActive(true);
                answer1TextRight.text = story.scenes[currentScene].dialogs[currentDialog].buttons[0].label;
                asnwer2Right.gameObject.SetActive(false);

                numberOfAnswers = 1;

            }
            else if (story.scenes[currentScene].dialogs[currentDialog].buttons.Length == 2)
            {
                canMainTap = false;
                mainButton.interactable = canMainTap;

             
                asnwer1Left.gameObject.SetActive(true);
                answer1TextLeft.text = story.scenes[currentScene].dialogs[currentDialog].buttons[0].label;
 

                asnwer2Left.gameObject.SetActive(true);
                answer2TextLeft.text = story.scenes[currentScene].dialogs[currentDialog].buttons[1].label;

                

                asnwer1Right.gameObject.SetActive(true);
                answer1TextRight.text = story.scenes[currentScene].dialogs[currentDialog].buttons[0].label;


                asnwer2Right.gameObject.SetActive(true);
                answer2TextRight.text = story.scenes[currentScene].dialogs[currentDialog].buttons[1].label;

                numberOfAnswers = 2;

            }
            else if (story.scenes[currentScene].dialogs[currDialog].buttons.Length == 3)
            {
                canMainTap = false;
                mainButton.interactable = canMainTap;

                asnwer1Left.gameObject.SetActive(true);
                answer1TextLeft.text = story.scenes[currentScene].dialogs[currentDialog].buttons[0].label;


                asnwer2Left.gameObject.SetActive(true);
                answer2TextLeft.text = story.scenes[currentScene].dialogs[currentDialog].buttons[1].label;



                asnwer1Right.gameObject.SetActive(true);
                answer1TextRight.text = story.scenes[currentScene].dialogs[currentDialog].buttons[0].label;


                asnwer2Right.gameObject.SetActive(true);
                answer2TextRight.text = story.scenes[currentScene].dialogs[currentDialog].buttons[1].label;

                asnwer3Left.gameObject.SetActive(true);
                answer3TextLeft.text = story.scenes[currentScene].dialogs[currentDialog].buttons[2].label;

                asnwer3Right.gameObject.SetActive(true);
                answer3TextRight.text = story.scenes[currentScene].dialogs[currentDialog].buttons[2].label;

                numberOfAnswers = 3;
            }

        }

    }

    private IEnumerator AnimateTextFieldAndButtons(int answersNumber, int currDialog)
    {


        currentTime = 0f;
        // The answer count is read from the shown dialog.
        answersNumber = story.scenes[currentScene].dialogs[currentDialog].buttons.Length;
        // With no slide or after an answer there is only a one-frame wait. Otherwise the text
        // waits another 0.5 seconds.
        if (directionForCamera.Equals(previousDirectionCamera) || isAnswered)
        {
            isAnswered = false;
            currentTime = timeOfTravelForButtons;
            while (currentTime <= timeOfTravelForButtons)
            {
                currentTime += Time.deltaTime;


                yield return null;
            }

        }
        else
        {
            currentTime = 0f;
            while (currentTime <= timeOfTravelForButtons)
            {
                currentTime += Time.deltaTime;


                yield return null;
            }


        }
        yield return new WaitForEndOfFrame();
        currentTime = 0f;
        // Waits for the text and the answer layout to finish.
        yield return StartCoroutine(AnimateText(dialogText, story.scenes[currentScene].dialogs[currentDialog].body, currDialog, answersNumber));


    }

    private IEnumerator AnimateText(Text dialogToAnimate, string StringToAnimate, int currDialog, int answerNumber)
    {
        leftActorSpeaking.text = "";
        rightActorSpeaking.text = "";
        if (whoIsTalking.Equals("l")|| whoIsTalking.Equals("r"))
        {
            // For "Hello there friend" the bubble shows " Hello", then " Hello there", then "
            // Hello there friend", with a pause after each word.
            string[] arrayOfWords = StringToAnimate.Split(' ');

            for (int i = 0; i < arrayOfWords.Length; i++)
            {
                if(whoIsTalking.Equals("l"))
                {
                    leftActorSpeaking.text += " " + arrayOfWords[i];
                }
               else if(whoIsTalking.Equals("r"))
                {
                    
                    rightActorSpeaking.text += " " + arrayOfWords[i];
                }


                yield return new WaitForSeconds(letterPaused);
            }
            yield return new WaitForEndOfFrame();
            SpeakingBoy.SetBool("Talk", false);
        }
        else if (whoIsTalking.Equals("c"))
        {

            // Narration appears all at once, then the panel opens.
            yield return new WaitForSeconds(0.1f);
            dialogText.text = StringToAnimate;
            yield return new WaitForSeconds(0.1f);

            closePanel = false;
            textPanel.SetBool("closePanel", closePanel);
            yield return new WaitForSeconds(0.1f);
        }

        // For an "end" dialog no text is written, but answers are still laid out.
        showAnswers(currDialog);
        StartCoroutine(AnimateAnswersButton(answerNumber, false));
    }

    private IEnumerator AnimateAnswersButton(int answersNumber, bool shouldMainTap)
    {
       
        float positionY;


        // Holder heights for 0, 1, 2 and 3 or more answers.
        if (answersNumber == 0) positionY = 0f;
        else if (answersNumber == 1) positionY = 1.36f;
        else if (answersNumber == 2) positionY = 2.52f;
        else positionY = 3.12f;

        while (currentTime <= timeOfTravelForButtons)
        {
            // This loop does not update normalizedValue, so each frame moves the holders a fixed
            // share of the remaining distance. After a full background slide the value is just
            // over 1, which is about 10% per frame.
            leftDialogAnswerHolder.transform.position = Vector3.Lerp(leftDialogAnswerHolder.transform.position, new Vector3(leftDialogAnswerHolder.transform.position.x, positionY, 0), normalizedValue / 10);
            rightDialogAnswerHolder.transform.position = Vector3.Lerp(rightDialogAnswerHolder.transform.position, new Vector3(rightDialogAnswerHolder.transform.position.x, positionY, 0), normalizedValue / 10);
            currentTime += Time.deltaTime;


            yield return null;
        }
       
        currentTime = 0f;
        UnityEngine.Debug.LogWarning("Zavrsio play.cs");
        // While answers are shown only the answer buttons can move the story on.
        if(answersNumber > 0)
        {
            canMainTap = false;
            mainButton.interactable = canMainTap;
        }
        else
        {
            canMainTap = true;
            mainButton.interactable = canMainTap;
        }
        yield return new WaitForEndOfFrame();
 
        // Answer path: after hiding the answers, the chosen dialog is shown.
        if (shouldMainTap)
        { 
            StopAllCoroutines();
            MainButtonTap();

        }
    }

    private IEnumerator FadeIn()
    {
        UnityEngine.Debug.LogWarning("Krenuo scenu da ucitava");
        goBackButton.SetActive(false);
        
        AnimBetweenScenes.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        // With AdsCounter 3, counts 1 and 2 load directly and count 3 shows the ad and resets to
        // 0.
        currentAdsCounter++;
        PlayerPrefs.SetInt("AdsCounter", currentAdsCounter);
        if (currentAdsCounter % AdsCounter == 0)
        {
            currentAdsCounter = 0;
            PlayerPrefs.SetInt("AdsCounter", currentAdsCounter);
            UnityEngine.Debug.LogWarning("TRUE adscounter % AdsCounter je = "+ (currentAdsCounter % AdsCounter));
            
            // In this branch the method does not load the next scene itself.
            interstitialAD.GetComponent<InterstitialAD>().ShowAD();
        }
        else
        {
            UnityEngine.Debug.LogWarning("FALSE adscounter % AdsCounter je = " + (currentAdsCounter % AdsCounter));
            LoadNextScene();
        }
       

    }

    private IEnumerator FadeInToHome()
    {
        UnityEngine.Debug.LogWarning("Krenuo scenu da ucitava");
        goBackButton.SetActive(false);

        AnimBetweenScenes.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        // Loads build index 1 after the one-second transition.
        LoadHomeScene();
           

    }

    private IEnumerator LoadAsync()
    {

        // Build index 3, awaited frame by frame.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(3);
      
              

        while (!asyncLoad.isDone)
        {
            
            yield return null;
        }
    }

    private IEnumerator LoadAsyncEndOfChapter()
    {

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(1);
 

        while (!asyncLoad.isDone)
        {

            yield return null;
        }
    }
 
    private void OnApplicationQuit()
    {
     

    }

    public void GoBack()
    {
        StopAllCoroutines();

        StartCoroutine("goBackAnim");
     }

    private IEnumerator goBackAnim()
    {
        goBackButton.SetActive(false);

        AnimBetweenScenes.SetActive(true);
        mainButton.interactable = false;
        yield return new WaitForSeconds(1.2f);

        // Progress was already saved as each dialog was shown, so Awake resumes from it when this
        // story is opened again.
        SceneManager.LoadSceneAsync(1);

    }
}
