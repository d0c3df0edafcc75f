// The example program plays the host's part that Unity plays for the game, and no more: the build
// list, with a builder for each scene that makes the objects its scene file would hold, the frames,
// and typed commands in place of taps on the scene's buttons.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    // Objects that the scripts only ever show start hidden.
    private static readonly string[] Hidden = { "alertPanel", "endAnim", "AnimBetweenScenes", "goBackButton", "gameObj" };

    // Each answer label sits on its button's object, so that a hidden button hides its label.
    private static readonly Dictionary<string, string> LabelOn = new Dictionary<string, string>
    {
        ["answer1TextLeft"] = "asnwer1Left", ["answer2TextLeft"] = "asnwer2Left",
        ["answer1TextRight"] = "asnwer1Right", ["answer2TextRight"] = "asnwer2Right",
        ["answer3TextLeft"] = "asnwer3Left", ["answer3TextRight"] = "asnwer3Right",
    };

    // The button whose OnClick calls a method: it does not fire while hidden or not interactable.
    private static readonly Dictionary<string, string> ButtonOf = new Dictionary<string, string>
    {
        ["MainButtonTap"] = "mainButton", ["Answer1Button"] = "asnwer1Left", ["Answer2Button"] = "asnwer2Left",
        ["Answer3Button"] = "asnwer3Left",
    };
    private static readonly string[] StoryButtons = { "StoryButtonOne", "StoryButtonTwo", "StoryButtonThree", "StoryButtonFour" };

    public static void Register()
    {
        Player.BuildList.Clear();
        Player.BuildList.Add(("Splash", () => Build<SplashLoading>()));
        Player.BuildList.Add(("Home", BuildHome));
        Player.BuildList.Add(("Story", BuildStory));
        Player.BuildList.Add(("Story", BuildStory));
        Player.BuildList.Add(("Animation", () => { }));
    }

    private static void BuildHome()
    {
        Build<StoryChoicer>();
        new GameObject("Music").AddComponent<AudioSource>();
        Build<ZipUnzip>();
    }

    private static void BuildStory()
    {
        var play = Build<Play>();
        play.letterPaused = 0.05f;
        play.AdsCounter = 2;
        play.leftActorImage.sprite = new Sprite { name = "leftActor" };
        play.rightActorImage.sprite = new Sprite { name = "rightActor" };
        play.interstitialAD.AddComponent<InterstitialAD>().play = play;
    }

    /// <summary>The behaviour's object, and an object for each of its public GameObject or component fields.</summary>
    private static T Build<T>() where T : MonoBehaviour
    {
        var behaviour = new GameObject(typeof(T).Name).AddComponent<T>();
        var made = new Dictionary<string, GameObject>();
        foreach (var field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(behaviour, made[field.Name] = new GameObject(field.Name));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
            {
                var owner = LabelOn.TryGetValue(field.Name, out var button) ? made[button] : made[field.Name] = new GameObject(field.Name);
                field.SetValue(behaviour, owner.AddComponent(field.FieldType));
            }
        }
        foreach (var name in Hidden.Where(made.ContainsKey)) made[name].SetActive(false);
        return behaviour;
    }

    public static T Behaviour<T>() where T : class => Player.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(b => b != null);

    /// <summary>Starts at scene 0; at the end of the splash animation its events show the ad and load home.</summary>
    public static void Start(TextWriter output)
    {
        Register();
        SceneManager.LoadScene(0);
        Player.RunUntilIdle();
        output.Write(Screen());
        var splash = Behaviour<SplashLoading>();
        splash.ShowInterstitial();
        splash.LoadScene();
        Player.RunUntilIdle();
        output.Write(Screen());
    }

    /// <summary>"Method [n]" calls that public method of the scene's behaviours, as a button's OnClick would.</summary>
    public static void Command(string line, TextWriter output)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var (behaviour, method) = Player.Objects.SelectMany(o => o.GetComponents<MonoBehaviour>())
            .Select(b => (b, Method(b, words[0]))).FirstOrDefault(pair => pair.Item2 != null);
        if (behaviour == null)
        {
            output.WriteLine("Nothing in this scene answers to " + words[0] + ".");
            return;
        }
        try
        {
            var arguments = method.GetParameters().Length == 0 ? null : new object[] { int.Parse(words.ElementAtOrDefault(1) ?? "") };
            var field = words[0] == "LoadStory" ? StoryButtons.ElementAtOrDefault((int)arguments[0]) : ButtonOf.GetValueOrDefault(words[0]);
            var button = field == null ? null : (Button)behaviour.GetType().GetField(field).GetValue(behaviour);
            if (button != null && !(button.gameObject.activeSelf && button.interactable))
            {
                output.WriteLine(button.name + " does not respond now.");
                return;
            }
            method.Invoke(behaviour, arguments);
        }
        catch (Exception e)
        {
            output.WriteLine("Error: " + (e.InnerException ?? e).Message);
        }
        Player.RunUntilIdle();
    }

    private static MethodInfo Method(MonoBehaviour behaviour, string name) =>
        behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);

    /// <summary>The loaded scene's name, then a line for each active object with what it shows.</summary>
    public static string Screen()
    {
        var screen = new StringBuilder("== " + Player.SceneName + " ==\n");
        foreach (var item in Player.Objects.Where(o => o.activeSelf))
        {
            var line = item.name;
            foreach (var component in item.GetComponents<Component>())
            {
                line += component switch
                {
                    Text text => " \"" + text.text + "\"",
                    Button button => button.interactable ? " [enabled]" : " [disabled]",
                    Image image => " sprite=" + image.sprite?.name,
                    SpriteRenderer renderer => " sprite=" + renderer.sprite?.name,
                    RawImage raw => " texture=" + raw.texture?.name,
                    Animator animator => string.Concat(animator.Bools.Select(b => " " + b.Key + "=" + b.Value)),
                    _ => "",
                };
            }
            screen.AppendLine(line);
        }
        return screen.ToString();
    }

    public static void Main()
    {
        Start(Console.Out);
        Console.WriteLine("Type a button's method, such as LoadStory 0 or MainButtonTap; quit ends.");
        Console.Write("> ");
        for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
        {
            if (line.Trim().Length > 0)
            {
                Command(line, Console.Out);
                Console.Write(Screen());
            }
            Console.Write("> ");
        }
    }
}
