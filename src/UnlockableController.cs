/*
 * Holds the unlockable system reference and drives two parts of the unlockables UI: snapping the
 * slot list to a header slot, and auto-scrolling the description. Awake finds the slot container
 * and scrollbar by path under _Canvas and loads the achievement sprites from Resources.
 * SlideDescription keeps only one looping coroutine running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// serves as unlockable system reference container
/// </summary>
public class UnlockableController : Singleton<UnlockableController>
{
    public UnlockableSystem unlockableSystem;

    // Components and GameObjects
    GameObject unlockableSlotsParent;
    Scrollbar scrollbar;

    //Coroutines
    public IEnumerator currentDescriptionSlideRoutine;

    public Sprite[] achievementSprites;

    //References
    public override void Awake()
    {
        base.Awake();

        GetReferences();
    }

    ///<summary>
    ///Finds gameobject
    ///</summary>
    private void GetReferences()
    {
        // The path must exist under an active object named _Canvas. Otherwise Find returns null
        // and this throws during Awake.
        unlockableSlotsParent = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Unlockables/UnlockableSlots").gameObject;

        scrollbar = GameObject.Find("_Canvas").transform.Find("UnlockablePanel/UnlockableUI/Content/Scrollbar").gameObject.GetComponent<Scrollbar>();

        achievementSprites = Resources.LoadAll<Sprite>("Achievements");
    }

    ///<summary>
    ///Finds correct slot to snap to when scrolling
    ///</summary>
    public void SnapTo(RectTransform target)
    {
        if (unlockableSystem == null || unlockableSystem.unlockableSlots == null)
        {
            return;
        }

        UnlockableSlot targetUnlockableSlot = target.GetComponent<UnlockableSlot>();
        UnlockableSlot targetSlotToSnapto = null;

        //Finds index number of anchor slots on canvas
        //Anchor slots contains UnlockableHeader
        List<int> indexOfTargetSlot = new List<int>();

        for (int i = 0; i < unlockableSystem.unlockableSlots.Count; i++)
        {
            // Every eighth slot, starting at index 0, is a header anchor; with 20 slots the
            // anchors are 0, 8 and 16.
            if (i % 8 == 0)
            {
                indexOfTargetSlot.Add(i);
            }
        }

        if (indexOfTargetSlot.Contains(unlockableSystem.unlockableSlots.IndexOf(targetUnlockableSlot)) == true)
        {
            targetSlotToSnapto = targetUnlockableSlot;
        }

        else
        {
            int biggestIndex = 0;

            for (int i = 0; i < indexOfTargetSlot.Count; i++)
            {
                // Finds the closest anchor before the target, so a target at index 13 snaps to 8.
                // A target not in the list has index -1, no anchor qualifies, and slot 0 is used.
                if (indexOfTargetSlot[i] > biggestIndex && indexOfTargetSlot[i] < unlockableSystem.unlockableSlots.IndexOf(targetUnlockableSlot))
                {
                    biggestIndex = indexOfTargetSlot[i];
                }
            }

            targetSlotToSnapto = unlockableSystem.unlockableSlots[biggestIndex];
        }

        target = targetSlotToSnapto.GetComponent<RectTransform>();

        //Force Update the lists position
        Canvas.ForceUpdateCanvases();

        // Moves the content so the target sits at the container's origin, using the offset between
        // the two in local space. The canvas update just before this makes those positions
        // current.
        unlockableSlotsParent.GetComponent<RectTransform>().anchoredPosition = (Vector2)unlockableSlotsParent.transform.InverseTransformPoint(unlockableSlotsParent.transform.position) - (Vector2)unlockableSlotsParent.transform.InverseTransformPoint(target.position);

    }

    ///<summary>
    ///Manages description scroll
    ///</summary>
    public void SlideDescription()
    {
        // Stopping the stored routine first ensures that only one slide runs at a time.
        if(currentDescriptionSlideRoutine != null)
        {
            StopCoroutine(currentDescriptionSlideRoutine);
        }

        currentDescriptionSlideRoutine = DescriptionSlideRoutine();
        StartCoroutine(currentDescriptionSlideRoutine);
    }

    private IEnumerator DescriptionSlideRoutine()
    {
        //Resetting description
        unlockableSystem.descriptionScrollbar.value = 1f;

        //Wait for 3 seconds
        //Read description
        yield return new WaitForSeconds(3f);

        // Drops by 0.1 per second, about ten steps from top to bottom.
        while (unlockableSystem.descriptionScrollbar.value > 0f)
        {
            unlockableSystem.descriptionScrollbar.value -= 0.1f;
            yield return new WaitForSeconds(1f);
        }

        //After description is shown - reset description and wait another 3 seconds (before sliding description again)
        yield return new WaitForSeconds(3f);

        // Restarting here loops the slide forever: reset, a 3 s pause, about 10 s of scrolling,
        // then another 3 s pause.
        SlideDescription();
    }
}
