using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// The hub (GameState.Normal): its UI, its controllers (singletons wake before the hero's Awake
/// reaches them), the hero from the player prefab, and the info panels beside the hero's spawn.
/// </summary>
static partial class Scenes
{
    static void Foen()
    {
        GameObject canvas = FoenCanvas();
        HeroControllers(canvas);
        BuildShop();
        Object.Instantiate(Resources.Load<GameObject>("Player")).name = "Hero";
        var cameraController = CameraParent().AddComponent<AreaCameraController>();
        cameraController.minCameraPos = new Vector3(-50f, -50f);
        cameraController.maxCameraPos = new Vector3(50f, 50f);

        var achievements = Board<UnlockableSystem>("AchievementsBoard", 2f);
        achievements.unlockableType = UnlockableType.Achievement;
        achievements.unlockableName = "Achievements";
        Board<StatsSystem>("StatsBoard", -2f);
        Object.Instantiate(Resources.Load<GameObject>("Foen/FoenEvents")).name = "FoenEvents";
        // Combat: the companions' counter.
        Make("CompanionController").AddComponent<CompanionController>();
        // The run (leaderboards, portals): host/Scenes.Run.cs
        RunInHub(canvas);
        // The hub economy (perk shop, blueprint machine, notifications): host/Scenes.HubEconomy.cs
        HubEconomy(canvas);
        // Items (gold, forge, pawn, merchant): host/Scenes.Items.cs
        ItemsInHub(canvas);
        // Dialogue: the elder below the stats board, who sets the difficulty and the hero's costume.
        GameObject elder = Object.Instantiate(Resources.Load<GameObject>("NPCs/Elder"));
        elder.name = "Elder";
        elder.transform.position = new Vector3(-2f, -2f);
        Intro(canvas);
    }

    /// <summary>The cutscene, canvas and pause controllers of a scene the hero walks in.</summary>
    static void CanvasControllers(GameObject canvas)
    {
        Make("CutsceneController").AddComponent<CutsceneController>();
        var canvasController = Make("CanvasController").AddComponent<CanvasController>();
        canvasController.UIHealthPotion = At(canvas, "HUDPanel/PotionHUD/UIHealthPotion");
        canvasController.UIStaminaPotion = At(canvas, "HUDPanel/PotionHUD/UIStaminaPotion");
        canvasController.UIEnergyPotion = At(canvas, "HUDPanel/PotionHUD/UIEnergyPotion");
        Make("PauseController").AddComponent<PauseController>();
    }

    /// <summary>The controllers of a scene the hero walks in, which wake before the hero's Awake reaches them.</summary>
    static void HeroControllers(GameObject canvas)
    {
        Make("AstarPath").AddComponent<AstarPath>();
        CanvasControllers(canvas);
        PlayerControllers(canvas);
        Make("HUDController").AddComponent<HUDController>();
        Make("UnlockableController").AddComponent<UnlockableController>();
    }

    /// <summary>
    /// The controllers of the hero's health, stamina, interaction, inventory, gold (with its counter) and boss coins, after its
    /// PlayerController.
    /// </summary>
    static PlayerController PlayerControllers(GameObject canvas)
    {
        var player = Make("PlayerController").AddComponent<PlayerController>();
        Make("PlayerHealthController").AddComponent<PlayerHealthController>();
        Make("PlayerStaminaController").AddComponent<PlayerStaminaController>();
        Make("PlayerInteractionController").AddComponent<PlayerInteractionController>();
        Make("InventoryController").AddComponent<InventoryController>();
        Text("GoldText", At(canvas, "HUDPanel/NumberPanel/GoldPanel"));
        Make("GoldController").AddComponent<GoldController>();
        Make("BossCoinController").AddComponent<BossCoinController>();
        return player;
    }

    /// <summary>The main camera under its parent, with the components the camera controllers read.</summary>
    static GameObject CameraParent()
    {
        GameObject cameraParent = Make("_CameraParent");
        Camera.main.transform.SetParent(cameraParent.transform, false);
        Camera.main.gameObject.AddComponent<Animator>();
        Camera.main.gameObject.AddComponent<PixelPerfectCamera>();
        return cameraParent;
    }

    static GameObject FoenCanvas()
    {
        GameObject canvas = Make("_Canvas");
        canvas.AddComponent<Canvas>();
        foreach (string panel in new[] { "MinimapFrame", "NumberPanel/ScorePanel", "NumberPanel/GoldPanel", "NumberPanel/BossCoinPanel",
            "NumberPanel/PortalLifePanel", "NumberPanel/WavePanel", "NumberPanel/TimerPanel", "BossHealthPanel", "BuildControlInfoPanel",
            "PotionHUD/UIHealthPotion", "PotionHUD/UIStaminaPotion", "PotionHUD/UIEnergyPotion", "BuildPanel/BuildingInfoPanel" })
        {
            At(canvas, "HUDPanel/" + panel);
        }
        Text("CompanionText", At(canvas, "HUDPanel/NumberPanel/CompanionPanel"));
        Text("HealthInText", At(canvas, "HUDPanel/NumberPanel/HealthPanel"));
        At(canvas, "HUDPanel/NumberPanel/HealthPanel/HealthSlider").AddComponent<Slider>();
        Text("StaminaInText", At(canvas, "HUDPanel/NumberPanel/StaminaPanel"));
        At(canvas, "HUDPanel/NumberPanel/StaminaPanel/StaminaSlider").AddComponent<Slider>();
        Text("BuildingInfoPanelText", At(canvas, "HUDPanel/BuildPanel/BuildingInfoPanel"));
        At(canvas, "HUDPanel/BuildPanel/ScrollView").AddComponent<ScrollRect>();
        At(canvas, "HUDPanel/BuildPanel/ScrollView/Buildings").AddComponent<RectTransform>();
        At(canvas, "LevelInfoScreen");
        // The notifications and the shop panel: host/Scenes.HubEconomy.cs
        ShopPanel(canvas);
        At(canvas, "FadeScreenPanel").AddComponent<Animator>();
        Text("LoadingText", At(canvas, "LoadingScreen"));
        // The hints the loading screen shows.
        Object.Instantiate(Resources.Load<GameObject>("Hints")).GetComponent<HintSystem>().hintText = Text("HintText", At(canvas, "LoadingScreen"));
        At(canvas, "LoadingScreen").SetActive(false);

        GameObject pause = At(canvas, "PauseMenu");
        Text("MessageText", pause);
        GameObject buttons = At(pause, "Buttons");
        foreach (string button in new[] { "RestartButton", "QuitButton", "OptionsButton" })
        {
            At(buttons, button);
        }
        At(pause, "ConfirmationButtonsRestart").SetActive(false);
        At(pause, "ConfirmationButtonsQuit").SetActive(false);
        buttons.AddComponent<ButtonSelector>().buttonToSetAsFirstSelected = At(buttons, "ResumeButton");
        pause.SetActive(false);

        GameObject runEnd = At(canvas, "RunEndMenu");
        Text("MessageText", runEnd);
        foreach (string path in new[] { "Buttons/FinishButton", "Buttons/RestartButton", "Buttons/QuitButton", "EarnedItemsPanel", "DailyRunPanel" })
        {
            At(runEnd, "Panel/" + path);
        }
        At(runEnd, "Panel/ExperienceSlider").AddComponent<Slider>();
        Text("ExperienceText", At(runEnd, "Panel/ExperienceSlider"));
        foreach (string row in new[] { "TimeRow", "TotalKillsRow", "GoldCollectedRow", "ItemsCollectedRow", "ScoreRow" })
        {
            Text("Value", At(runEnd, "Panel/StatsPanel/" + row));
        }
        runEnd.SetActive(false);
        // The run's HUD counters and run-end screen: host/Scenes.Run.cs
        RunHud(canvas);

        GameObject preview = At(canvas, "ItemPreview");
        foreach (string text in new[] { "ItemName/ItemNameText", "ItemDescription/ItemDescriptionText", "ItemPriceWrapper/ItemPrice/ItemPriceText" })
        {
            At(preview, "ItemInfoPanel/" + text).AddComponent<TextMeshProUGUI>();
        }
        At(preview, "ItemInfoPanel/ItemDescription/ItemRunes");
        preview.AddComponent<ItemPreviewController>();

        InventoryPanel(canvas);
        EquipmentHUD(canvas);
        DialogueUI(canvas);

        GameObject unlockables = At(canvas, "UnlockablePanel");
        Text("UnlockableNameText", At(unlockables, "UnlockableName"));
        Text("InfoText", At(unlockables, "UnlockableUI/ControlInfo/CloseElement"));
        At(unlockables, "UnlockableUI/Content/Unlockables/UnlockableSlots").AddComponent<RectTransform>();
        At(unlockables, "UnlockableUI/Content/Scrollbar").AddComponent<Scrollbar>();
        Text("UnlockableNameText", At(unlockables, "UnlockableUI/Content/Info/UnlockableName"));
        Text("UnlockableDescriptionText", At(unlockables, "UnlockableUI/Content/Info/UnlockableDescription"));
        At(unlockables, "UnlockableUI/Content/Info/UnlockableDescription/Scrollbar").AddComponent<Scrollbar>();
        Text("UnlockablePriceText", At(unlockables, "UnlockableUI/Content/Info/UnlockablePrice"));
        At(unlockables, "UnlockableUI/Content/Info/UnlockablePrice/UnlockableSlider").AddComponent<Slider>();
        At(unlockables, "UnlockableUI/Content/Info/UnlockableImage/UnlockableIcon").AddComponent<Image>();

        GameObject stats = At(canvas, "StatsPanel");
        var statsPanel = stats.AddComponent<StatsPanel>();
        // One text a counter, named after the panel's field that shows it.
        foreach (var field in typeof(StatsPanel).GetFields())
        {
            field.SetValue(statsPanel, Text(field.Name, stats));
        }
        stats.SetActive(false);
        return canvas;
    }

    /// <summary>
    /// The first-launch intro: its pages show one at a time over a black background. It is made last, so
    /// its Start marks the cutscene after the boards' Start has cleared the flag.
    /// </summary>
    static void Intro(GameObject canvas)
    {
        GameObject intro = At(canvas, "Intro");
        At(intro, "BG").AddComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
        for (int page = 1; page <= 3; page++)
        {
            TextMeshProUGUI text = Text("Page" + page, At(intro, "Texts"));
            text.text = "Intro page " + page;
            text.gameObject.SetActive(false);
        }
        intro.AddComponent<IntroController>();
    }

    /// <summary>Something the hero interacts with, x units beside its spawn point.</summary>
    static T Board<T>(string name, float x) where T : InteractItem
    {
        GameObject board = Make(name);
        board.transform.position = new Vector3(x, 0f);
        board.AddComponent<BoxCollider2D>().isTrigger = true;
        T item = board.AddComponent<T>();
        item.OnInteract = new UnityEvent();
        return item;
    }

    /// <summary>The object at path below root, made (with the objects above it) if it is missing.</summary>
    static GameObject At(GameObject root, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform child = root.transform.Find(name);
            root = child != null ? child.gameObject : Make(name, root);
        }
        return root;
    }
}
