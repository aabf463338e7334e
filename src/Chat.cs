/*
 * Starts a NodeCanvas dialogue tree when a character interacts. Before it starts, the tree's
 * blackboard is filled with player-profile data, owned skins, the cutscene controller and which
 * pressure-plate types exist in the scene. Interact subscribes OnDialogueEnd to the graph's finish
 * event and raises the cutscene flag. OnDialogueEnd lowers that flag unless pausing is requested
 * or a shop panel is open. SetGameDifficulty maps an integer choice to a difficulty and marks the
 * profile as having picked one. With disableOnChatFinish set, CanBeInteracted returns false once
 * any dialogue has ended.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using NodeCanvas.DialogueTrees;

public class Chat : InteractItem
{
    public DialogueTreeController dialogue;
    public List<AudioClip> voices;
    public bool pauseOnDialogEnd;
    private NodeCanvas.Framework.Blackboard characterBlackboard;
    public bool disableOnChatFinish;
    private bool chatFinished;
    public PlayerProfile playerProfile;

    public float minTypeSoundDelay = 0.5f;
    public float maxTypeSoundDelay = 1f;

    private void Awake()
    {
        dialogue = GetComponent<DialogueTreeController>();
        myCollider2D = GetComponent<Collider2D>();
        // The profile is cached once here, so blackboard values read from this field come from the
        // profile that was current when this object awoke; the lines that read
        // currentPlayerProfile directly see any later change.
        playerProfile = PlayerProfileController.Instance.currentPlayerProfile;
    }

    private void SetDialogueTreeVariables(Character character)
    {
        dialogue.graph.blackboard.SetValue("playerName", playerProfile.playersName);
        // Wins and deaths are cast before storing, so these blackboard variables hold ints
        // whatever the profile's field type is.
        dialogue.graph.blackboard.SetValue("wins", (int)playerProfile.wins);
        dialogue.graph.blackboard.SetValue("deaths", (int)playerProfile.deaths);
        dialogue.graph.blackboard.SetValue("playerProfile", playerProfile);
        dialogue.graph.blackboard.SetValue("difficultyPicked", PlayerProfileController.Instance.currentPlayerProfile.difficultyPicked);
        dialogue.graph.blackboard.SetValue("santasCostumeOwned", PlayerProfileController.Instance.PlayerSkinUnlocked(PlayerSkins.Santa));
        dialogue.graph.blackboard.SetValue("racoonCostumeOwned", PlayerProfileController.Instance.PlayerSkinUnlocked(PlayerSkins.Racoon));
        dialogue.graph.blackboard.SetValue("potHaterCostumeOwned", PlayerProfileController.Instance.PlayerSkinUnlocked(PlayerSkins.PotHater));
        dialogue.graph.blackboard.SetValue("bunnyCostumeOwned", PlayerProfileController.Instance.PlayerSkinUnlocked(PlayerSkins.Bunny));
        dialogue.graph.blackboard.SetValue("myCutsceneController", CutsceneController.Instance);
        // The five availability flags are written only when at least one plate exists; with an
        // empty list they keep whatever value the blackboard already held, from the graph or from
        // an earlier chat.
        if (PressurePlateController.Instance.pressurePlates.Count > 0)
        {
            // True when any plate of the Armor type exists, since FirstOrDefault yields null when
            // none match; the four checks below follow the same pattern for Companion, Relic, Rune
            // and Weapon.
            if (PressurePlateController.Instance.pressurePlates.Where((plate) => plate.pressurePlateType == PressurePlateType.Armor).FirstOrDefault() != null)
            {
                dialogue.graph.blackboard.SetValue("armorAvailable", true);
            }
            else
            {
                dialogue.graph.blackboard.SetValue("armorAvailable", false);
            }

            if (PressurePlateController.Instance.pressurePlates.Where((plate) => plate.pressurePlateType == PressurePlateType.Companion).FirstOrDefault() != null)
            {
                dialogue.graph.blackboard.SetValue("companionAvailable", true);
            }
            else
            {
                dialogue.graph.blackboard.SetValue("companionAvailable", false);
            }

            if (PressurePlateController.Instance.pressurePlates.Where((plate) => plate.pressurePlateType == PressurePlateType.Relic).FirstOrDefault() != null)
            {
                dialogue.graph.blackboard.SetValue("relicAvailable", true);
            }
            else
            {
                dialogue.graph.blackboard.SetValue("relicAvailable", false);
            }

            if (PressurePlateController.Instance.pressurePlates.Where((plate) => plate.pressurePlateType == PressurePlateType.Rune).FirstOrDefault() != null)
            {
                dialogue.graph.blackboard.SetValue("runeAvailable", true);
            }
            else
            {
                dialogue.graph.blackboard.SetValue("runeAvailable", false);
            }

            if (PressurePlateController.Instance.pressurePlates.Where((plate) => plate.pressurePlateType == PressurePlateType.Weapon).FirstOrDefault() != null)
            {
                dialogue.graph.blackboard.SetValue("weaponAvailable", true);
            }
            else
            {
                dialogue.graph.blackboard.SetValue("weaponAvailable", false);
            }
        }

        // With a null character the interactor variable keeps the value it had before.
        if (character != null)
        {
            dialogue.graph.blackboard.SetValue("interactor", character);
        }
    }

    public override void Interact(Character character)
    {
        base.Interact(character);
        SetDialogueTreeVariables(character);
        // Subscribing before StartDialogue means even a tree that finishes straight away reaches
        // OnDialogueEnd.
        dialogue.graph.onFinish += OnDialogueEnd;
        // Raised before the dialogue starts; OnDialogueEnd is the place that lowers it again.
        CutsceneController.Instance.IsPlayingCutscene = true;
        dialogue.StartDialogue();
    }

    public void SetGameDifficulty(int difficulty)
    {
        // Example: 1 selects Normal. Values outside 0 to 3 leave the difficulty unchanged, but
        // difficultyPicked is still set to true below.
        switch (difficulty)
        {
            case 0:
                OptionsController.Instance.SetGameDifficulty(Difficulty.Easy);
                break;
            case 1:
                OptionsController.Instance.SetGameDifficulty(Difficulty.Normal);
                break;
            case 2:
                OptionsController.Instance.SetGameDifficulty(Difficulty.Hard);
                break;
            case 3:
                OptionsController.Instance.SetGameDifficulty(Difficulty.Foxlike);
                break;
        }

        PlayerProfileController.Instance.currentPlayerProfile.difficultyPicked = true;
    }
    

    public void OnDialogueEnd(bool finished)
    {
        // With pauseOnDialogEnd set, the cutscene flag stays raised after the dialogue ends.
        if (!pauseOnDialogEnd)
        {
            // The flag is cleared when there is no shop system or its panel is closed, so an open
            // shop panel keeps the cutscene flag raised.
            if (ShopController.Instance.shopSystem == null || !ShopController.Instance.shopSystem.isShopPanelOpened)
            {
                CutsceneController.Instance.IsPlayingCutscene = false;
            }

            if (ShopController.Instance.shopSystem != null)
            {
                if(!ShopController.Instance.shopSystem.isShopPanelOpened)
                {
                    CutsceneController.Instance.IsPlayingCutscene = false;
                }
            }
        }

        // ChatFinished is set whatever the finished argument says.
        if (disableOnChatFinish)
        {
            chatFinished = true;
        }

    }

    public override bool CanBeInteracted()
    {
        // Returns false only after a dialogue has ended on a chat marked disableOnChatFinish;
        // otherwise the chat can be repeated any number of times.
        if(disableOnChatFinish && chatFinished)
        {
            return false;
        }

        return true;
    }
}
