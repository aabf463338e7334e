/*
 * Runs the game frame by frame with no window. Start resets the engine and the static state of
 * every singleton, then hooks the engine's text and shown events and Unity's scene-loaded callback
 * so they print to the output writer, loads the first scene and runs one frame. After that,
 * Execute takes one text command at a time and turns it into input, frame steps, a reflective
 * method call or a printout of the active object tree. Each error it catches becomes a line on the
 * same writer. Start must run before Execute, since it installs the log, the scene builder and the
 * data path that later frames use.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Headless;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the game as the Unity player would, with no window: boots the first scene, runs frames and
/// carries out the player's commands, printing what the screen would show.
/// </summary>
public class HeadlessGame
{
    public const string FirstScene = "MainMenu";
    public const string DefaultLeaderboard = "http://127.0.0.1:1337";

    readonly TextWriter output;
    readonly string dataPath;
    readonly string leaderboard;

    public HeadlessGame(TextWriter output, string dataPath, string leaderboard = DefaultLeaderboard)
    {
        this.output = output;
        this.dataPath = dataPath;
        this.leaderboard = leaderboard;
    }

    public bool HasQuit
    {
        get { return Engine.HasQuit; }
    }

    /// <summary>Boots the game into the first scene and runs its first frame.</summary>
    public void Start()
    {
        Engine.Reset();
        ResetSingletons();
        Engine.Log = output;
        Engine.SetPersistentDataPath(dataPath);
        // Any trailing '/' characters are removed before the address becomes the base URL.
        IXLANOServerController.baseURL = leaderboard.TrimEnd('/');
        Engine.SceneNames.Clear();
        // The scene names are the keys of the config asset's state-by-scene table. The list is
        // cleared first, so a second Start does not add them twice.
        Engine.SceneNames.AddRange(Resources.Load<ConfigSO>("NormalConfig").gameStateBySceneName.Keys);
        Engine.SceneBuilder = Scenes.Build;
        Engine.TextChanged += PrintText;
        Engine.Shown += shown =>
        {
            // GetComponentsInChildren skips inactive objects by default, so only the texts that
            // are now visible are printed.
            foreach (TMP_Text text in shown.GetComponentsInChildren<TMP_Text>())
            {
                if (!string.IsNullOrEmpty(text.text)) PrintText(text, text.text);
            }
        };
        SceneManager.sceneLoaded += (scene, mode) => output.WriteLine("scene " + scene.name);
        SceneManager.LoadScene(FirstScene);
        Engine.Frame();
    }

    // As a new process would: every singleton type forgets its instance and its quitting and loading flags.
    static void ResetSingletons()
    {
        // Walks every type in the game's assembly and up its base chain. Each closed Singleton<>
        // or SingletonOdin<> base has its own statics, so each such base found has all its static
        // fields reset: bools to false, everything else to null.
        foreach (Type type in typeof(GameController).Assembly.GetTypes())
        {
            for (Type t = type.BaseType; t != null; t = t.BaseType)
            {
                if (!t.IsGenericType || (t.GetGenericTypeDefinition() != typeof(Singleton<>) && t.GetGenericTypeDefinition() != typeof(SingletonOdin<>))) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(null, f.FieldType == typeof(bool) ? false : null);
                }
            }
        }
    }

    void PrintText(Component text, string value)
    {
        output.WriteLine("text " + Engine.PathOf(text.transform) + ": " + value);
    }

    /// <summary>Carries out one command line; returns false once the game has ended.</summary>
    public bool Execute(string line)
    {
        // Empty entries are dropped, so words may be split by any run of spaces; for example '
        // wait   3 ' gives ['wait', '3'].
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines whose first word starts with '#' run nothing and only report
        // whether the game is still running.
        if (words.Length == 0 || words[0].StartsWith("#")) return !HasQuit;
        try
        {
            switch (words[0])
            {
                case "wait":
                    Wait(words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1);
                    break;
                case "press":
                    // A press is followed by one frame so the game sees it; hold and release
                    // change the input state without running a frame.
                    InputState.Press(words[1]);
                    Wait(1);
                    break;
                case "hold":
                    InputState.Hold(words[1], words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 1f);
                    break;
                case "release":
                    InputState.Release(words[1]);
                    break;
                case "type":
                    // The text is every word after the path joined by single spaces, so a run of
                    // spaces in the typed text collapses to one.
                    Find(words[1]).GetComponent<TMP_Text>().text = string.Join(" ", words.Skip(2));
                    break;
                case "call":
                    Call(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
                    break;
                case "show":
                    Show(words.Length > 1 ? Find(words[1]).transform : null);
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException)
        {
            // Only argument, format, index and invalid-operation exceptions get here. For example,
            // 'press' with no key fails on words[1] and prints an error line. Any other exception
            // leaves Execute.
            output.WriteLine("error: " + e.Message);
        }
        // A quit that the command requested is given one more frame, so it can take effect before
        // HasQuit is read.
        if (Engine.QuitRequested) Engine.Frame();
        return !HasQuit;
    }

    public void Wait(int frames)
    {
        // Stops early once the game has quit, so a long wait after a quit runs no further frames.
        for (int i = 0; i < frames && !HasQuit; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>Ends the game as closing the player window does.</summary>
    public void Quit()
    {
        // Repeat calls do nothing; otherwise the quit request takes effect in the frame that
        // follows.
        if (HasQuit) return;
        Application.Quit();
        Engine.Frame();
    }

    /// <summary>The object at a scene path ("Canvas/Panel/Text"), searched from the scenes' roots.</summary>
    public static GameObject Find(string path)
    {
        // Splits off only the first name: 'Canvas/Panel/Text' gives the root name 'Canvas' and the
        // rest 'Panel/Text', which Transform.Find resolves under that root.
        string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
        // Several roots may share a name; the first whose rest of the path resolves wins.
        foreach (GameObject root in Engine.Roots().Where(r => r.name == parts[0]))
        {
            Transform found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
            if (found != null) return found.gameObject;
        }
        throw new ArgumentException("no object at " + path);
    }

    // What a UI button's click does: calls a public method of the live component of that type.
    void Call(string typeName, string methodName, string argument)
    {
        Type type = Assets.FindType(typeName) ?? throw new ArgumentException("no type " + typeName);
        // Takes the first live MonoBehaviour that is an instance of the type, so subclasses match
        // too.
        UnityEngine.Object target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(type.IsInstanceOfType)
            ?? throw new ArgumentException("no live " + typeName);
        // Takes the first public instance method with that name that fits the argument count. With
        // no argument, it must have no required parameters. With one argument, it needs at least
        // one parameter and at most one required one.
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Count(p => !p.IsOptional) <= (argument == null ? 0 : 1) && m.GetParameters().Length >= (argument == null ? 0 : 1))
            ?? throw new ArgumentException("no method " + typeName + "." + methodName);
        // Parameters past the argument take their default values.
        object[] args = method.GetParameters().Select((p, i) => i == 0 && argument != null ? Convert(argument, p.ParameterType) : p.DefaultValue).ToArray();
        try
        {
            // An exception thrown inside the called method is logged rather than ending the
            // command loop.
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    static object Convert(string value, Type type)
    {
        // A GameObject parameter is found by scene path. A component parameter takes the first
        // component at that path that has the parameter's type. Any other type is converted from
        // the text.
        if (type == typeof(GameObject)) return Find(value);
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(value).GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType) ?? throw new ArgumentException("no " + type.Name + " at " + value);
        }
        return Assets.FromText(value, type);
    }

    void Show(Transform under)
    {
        // With no path, every active root is printed; with a path, only that object is printed.
        foreach (GameObject root in under == null ? Engine.Roots().Where(r => r.activeInHierarchy) : new[] { under.gameObject })
        {
            Print(root.transform, 0);
        }
    }

    void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        Vector3 p = t.position;
        // Each level of depth indents two spaces, and positions keep up to two decimals; for
        // example, x 1.256 prints as 1.26 and x 2 prints as 2.
        output.WriteLine(new string(' ', depth * 2) + t.name + " (" + p.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.##", CultureInfo.InvariantCulture) + ")");
        foreach (Transform child in t)
        {
            Print(child, depth + 1);
        }
    }
}
