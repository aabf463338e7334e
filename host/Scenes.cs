using System.Collections.Generic;
using System.Linq;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Headless;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, made in code: for each scene, its root objects with the controllers it
/// holds and the UI objects the code looks up by name or reads from inspector fields. The persistent
/// controllers of the boot scene are made with the first scene.
/// </summary>
public static partial class Scenes
{
    public static void Build(string scene)
    {
        if (Object.FindObjectOfType<GameController>() == null)
        {
            Boot();
        }
        MainCamera();
        GameObject eventSystem = Make("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        // The UI is moved through with the hero's own keys, and Interact submits.
        var inputModule = eventSystem.AddComponent<RewiredStandaloneInputModule>();
        inputModule.horizontalAxis = "Horizontal";
        inputModule.verticalAxis = "Vertical";
        inputModule.submitButton = "Interact";
        switch (scene)
        {
            case "MainMenu":
                MainMenu();
                break;
            case "Foen":
                Foen();
                break;
            case "Dungeon":
                Dungeon();
                break;
            case "Tutorial":
                Tutorial();
                break;
            case "Invasion":
                Invasion();
                break;
            case "Credits":
                Credits();
                break;
            default:
                if (Object.FindObjectOfType<GameController>().config.gameStateBySceneName.TryGetValue(scene, out GameState state) && state == GameState.Boss)
                {
                    Boss(scene);
                }
                break;
        }
        RunEnd();
        // As in the game's scenes, the sliders and scrollbars only show values: navigation passes them by.
        foreach (Selectable shown in Engine.Roots().SelectMany(root => root.GetComponentsInChildren<Selectable>(true)).Where(s => s is Slider || s is Scrollbar))
        {
            shown.navigation = new Navigation { mode = Navigation.Mode.None };
        }
    }

    /// <summary>
    /// The persistent controllers, which keep themselves across scene loads. They wake in this order (the
    /// project's script execution order): a singleton must wake before another one's Awake reaches it.
    /// </summary>
    static void Boot()
    {
        Make("PlayerProfileController").AddComponent<PlayerProfileController>();
        Make("GameController").AddComponent<GameController>().config = Resources.Load<ConfigSO>("NormalConfig");
        Make("SaveLoadController").AddComponent<SaveLoadController>();
        Make("SceneController").AddComponent<SceneController>();
        Make("OptionsController").AddComponent<OptionsController>();
        GameObject sound = Make("SoundController");
        Make("BackgroundMusicSource", sound).AddComponent<AudioSource>().loop = true;
        AudioSource sfx = Make("SFXSource", sound).AddComponent<AudioSource>();
        sound.AddComponent<SoundController>().SFXSources = new List<AudioSource> { sfx };
        Make("PerkController").AddComponent<PerkController>();
        Make("IXLANOServerController").AddComponent<IXLANOServerController>();
        Make("SteamManager").AddComponent<SteamManager>();
    }

    static void MainCamera()
    {
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
    }

    static void MainMenu()
    {
        GameObject canvas = Make("MainMenuCanvas");
        TextMeshProUGUI version = Text("VersionText", canvas);
        Text("NameInput", canvas);
        GameObject loading = Make("LoadingScreen", canvas);
        Text("LoadingText", loading);
        loading.SetActive(false);
        Make("MainMenuController").AddComponent<MainMenuController>().versionText = version;
    }

    internal static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    internal static TextMeshProUGUI Text(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<TextMeshProUGUI>();
    }
}
