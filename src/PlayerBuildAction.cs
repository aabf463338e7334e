/*
 * A build-mode state for a player, run as a NodeCanvas action. On start it points the build
 * controller and camera at the build grid and opens the shop. While running, it reads the player's
 * input each frame to do several things: move the selected build slot, page through shop slots,
 * place or sell an object, and keep the camera on the slot. On stop it returns the camera to the
 * player and hides the shop. All building state lives on the BuildController, GoldController and
 * CameraController singletons, so this action only drives them.
 */
using System.Linq;
using NodeCanvas.Framework;
using ParadoxNotion;
using ParadoxNotion.Design;
using UnityEngine;
using UnityEngine.UI;

[Category("✫ IXLANO")]
public class PlayerBuildAction : ActionTask{
    /// <summary>
    /// The character whose player input drives slot movement and shop actions.
    /// </summary>
    public BBParameter<Character> character;

    /// <summary>
    /// Time of the last slot step. SlotMovement compares it against the margin below.
    /// </summary>
    float lastTimeMoved;

    /// <summary>
    /// Minimum gap in seconds between two slot steps. A step at t = 1.00 blocks the next until t
    /// &gt;= 1.15.
    /// </summary>
    float moveDetectionMargin = 0.15f;

    Collider2D[] results;

    /// <summary>
    /// These calls run before the first OnUpdate, so the camera and shop are set before
    /// SlotMovement reads input.
    /// </summary>
    protected override void OnExecute(){
        BuildController.Instance.SetPrimarySlot();
        CameraController.Instance.SetCameraOnBuildSlot();
        BuildController.Instance.ShowBuildingShop();
    }

    protected override void OnUpdate(){
        SlotMovement();
    }

    /// <summary>
    /// Ending the action, including through EndAction from the ToggleBuildMode press, runs this and
    /// undoes OnExecute's camera and shop changes.
    /// </summary>
    protected override void OnStop(){
        CameraController.Instance.SetCameraOnPlayer();
        BuildController.Instance.HideBuildingShop();
    }

    /// <summary>
    /// Runs once per frame from OnUpdate. Slot steps and shop paging sit inside the time gate,
    /// while build, sell, camera and mode toggle are checked on every frame.
    /// </summary>
    private void SlotMovement(){
        // Interact and Cancel are read inside this gate too, so a press that lands within 0.15 s
        // of a slot step is not seen.
        if (Time.time >= lastTimeMoved + moveDetectionMargin){
            // The four axis checks are independent, and each reads the slot the previous one
            // chose. Holding up and right in one frame therefore moves up, then right from that
            // new slot.
            if (character.value.player.GetAxisRaw("Vertical") > 0.5f){
                BuildController.Instance.selectedBuildSlot = BuildController.Instance.selectedBuildSlot.adjecentSlotsByDirection[Direction.U];
                lastTimeMoved = Time.time;
            }

            if (character.value.player.GetAxisRaw("Vertical") < -0.5f){
                BuildController.Instance.selectedBuildSlot = BuildController.Instance.selectedBuildSlot.adjecentSlotsByDirection[Direction.D];
                lastTimeMoved = Time.time;
            }

            if (character.value.player.GetAxisRaw("Horizontal") > 0.5f){
                BuildController.Instance.selectedBuildSlot = BuildController.Instance.selectedBuildSlot.adjecentSlotsByDirection[Direction.R];
                lastTimeMoved = Time.time;
            }

            if (character.value.player.GetAxisRaw("Horizontal") < -0.5f){
                BuildController.Instance.selectedBuildSlot = BuildController.Instance.selectedBuildSlot.adjecentSlotsByDirection[Direction.L];
                lastTimeMoved = Time.time;
            }

            // Interact pages the shop one slot to the right by slotId. The checks for slotId + 1
            // and slotId + 2 decide what is selected and where the view snaps.
            if (character.value.player.GetButtonDown("Interact")){
                //If selectedShopSlot has an adjecent slot to the right: Select it
                var slotToSelect = BuildController.Instance.buildingShopSlots.Where(x => x.slotId == BuildController.Instance.selectedBuildingShopSlot.slotId + 1).FirstOrDefault();
                // FirstOrDefault yields null when no shop slot has that id, which marks the end of
                // the row.
                var secondSlotToSelect = BuildController.Instance.buildingShopSlots.Where(x => x.slotId == BuildController.Instance.selectedBuildingShopSlot.slotId + 2).FirstOrDefault();

                // With no slot at +1, the press does nothing.
                if (slotToSelect != null){
                    RectTransform t = slotToSelect.GetComponent<RectTransform>();

                    //If there is no second box to the right, we snap back on the current selected slot, to make it smooth:
                    if (secondSlotToSelect == null){
                        // Example: the selected id is 3 and the ids run 1 to 4. Slot 4 gets
                        // selected, but since 5 is missing the view snaps to slot 3, not past the
                        // end.
                        t = BuildController.Instance.selectedBuildingShopSlot.GetComponent<RectTransform>();
                    }

                    // Only the UI Button selection changes here. selectedBuildingShopSlot is not
                    // assigned in this method.
                    slotToSelect.GetComponent<Button>().Select();
                    BuildController.Instance.SnapTo(t);
                }
            }

            // Cancel mirrors Interact toward lower ids: -1 is selected, and -2 decides whether the
            // view snaps to it or stays on the current slot.
            if (character.value.player.GetButtonDown("Cancel")){
                //If selectedShopSlot has an adjecent slot to the left: Select it
                var slotToSelect = BuildController.Instance.buildingShopSlots.Where(x => x.slotId == BuildController.Instance.selectedBuildingShopSlot.slotId - 1).FirstOrDefault();
                var secondSlotToSelect = BuildController.Instance.buildingShopSlots.Where(x => x.slotId == BuildController.Instance.selectedBuildingShopSlot.slotId - 2).FirstOrDefault();

                if (slotToSelect != null){
                    RectTransform t = slotToSelect.GetComponent<RectTransform>();

                    //If there is no second box to the left, we snap back on the current selected slot, to make it smooth:
                    if (secondSlotToSelect == null){
                        t = BuildController.Instance.selectedBuildingShopSlot.GetComponent<RectTransform>();
                    }

                    slotToSelect.GetComponent<Button>().Select();
                    BuildController.Instance.SnapTo(t);
                }
            }
        }

        if (character.value.player.GetButtonDown("Dash")){
            // Dash attempts a build. A 1×1, unrotated box query around the point derived from the
            // selected slot's transform collects everything standing there.
            results = Physics2D.OverlapBoxAll(BuildController.Instance.selectedBuildSlot.transform.TransformVector(BuildController.Instance.selectedBuildSlot.transform.position), new Vector2(1, 1), 0);

            if (results != null){
                for (int i = 0; i < results.Length; i++){
                    // If a player, enemy or companion is in the box, the method returns at once.
                    // That also skips the sell, camera and mode-toggle checks for this frame.
                    if (results[i].gameObject.CompareTag("Player") || results[i].gameObject.CompareTag("Enemy") || results[i].gameObject.CompareTag("Companion")){
                        return;
                    }
                }
            }

            // Gold is compared against the selected shop item's price before anything is built.
            if (GoldController.Instance.GetGold() >= BuildController.Instance.selectedBuildingShopSlot.shopItem.purchasePrice){
                // Gold is only removed when BuildObject reports success. A refused build and a
                // shortage of gold both play the same cancel sound.
                if (BuildController.Instance.selectedBuildSlot.BuildObject(BuildController.Instance.selectedBuildingShopSlot.shopItem.itemPrefab)){
                    GoldController.Instance.RemoveGold(BuildController.Instance.selectedBuildingShopSlot.shopItem.purchasePrice);
                }
                else{
                    SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuCancelSFX);
                }
            }
            else{
                SoundController.Instance.PlaySFX(GameController.Instance.config.sounds.menuCancelSFX); //Failsound
            }
        }

        // RangedAttack sells whatever is on the selected slot, with no gold check here.
        if (character.value.player.GetButtonDown("RangedAttack")){
            BuildController.Instance.selectedBuildSlot.SellObject();
        }

        // Runs every frame so the camera follows the slot after any step above.
        CameraController.Instance.SetCameraOnBuildSlot();

        //Change to combat mode
        if (character.value.player.GetButtonDown("ToggleBuildMode")){
            // Success ends build mode, which triggers OnStop.
            EndAction(true);
        }
    }

    /// <summary>
    /// Draws the outline of a box rotated about Z, made of four lines joining its corners in order.
    /// </summary>
    private void DebugDrawBox(Vector2 point, Vector2 size, float angle, Color color, float duration){
        // Example: a 1×1 box at angle 0 centered on (0,0) gives p1 (-0.5,0.5), p2 (0.5,0.5), p3
        // (0.5,-0.5) and p4 (-0.5,-0.5).
        Quaternion rot = Quaternion.Euler(0, 0, angle);

        // simplified 2d version
        var p1 = point + (Vector2)(rot * Vector2.up * size.y / 2) - (Vector2)(rot * Vector2.right * size.x / 2);
        var p2 = point + (Vector2)(rot * Vector2.up * size.y / 2) + (Vector2)(rot * Vector2.right * size.x / 2);
        var p3 = point - (Vector2)(rot * Vector2.up * size.y / 2) + (Vector2)(rot * Vector2.right * size.x / 2);
        var p4 = point - (Vector2)(rot * Vector2.up * size.y / 2) - (Vector2)(rot * Vector2.right * size.x / 2);

        Debug.DrawLine(p1, p2, color, duration);
        Debug.DrawLine(p2, p3, color, duration);
        Debug.DrawLine(p3, p4, color, duration);
        Debug.DrawLine(p4, p1, color, duration);
    }
}
