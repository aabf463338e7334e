/*
 * Handles two shop UI behaviours. It scrolls the shop slot grid so that the row holding a chosen
 * slot is at the top, and it cycles the item description by stepping a scrollbar in an endless
 * coroutine. The UI references come from _Canvas during Awake, so that canvas must already exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopController : Singleton<ShopController>
{
    public ShopSystem shopSystem;
    
    GameObject shopItemSlotsParent;
    Scrollbar scrollbar;
    public IEnumerator currentDescriptionSlideRoutine;

    public override void Awake()
    {
        base.Awake();

        GetReferences();
    }

    void GetReferences()
    { 
        shopItemSlotsParent = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/ShopItems/ShopItemSlots").gameObject;
        scrollbar = GameObject.Find("_Canvas").transform.Find("ShopPanel/ShopUI/Content/Scrollbar").gameObject.GetComponent<Scrollbar>();
    }

    /// <summary>
    /// Slots are treated as rows of four. The snap target is the slot at the start of the chosen
    /// slot's row.
    /// </summary>
    public void SnapTo(RectTransform target)
    {
        if(shopSystem == null || shopSystem.shopSlots == null)
        {
            return;
        }

        ShopSlot currentSlot = target.GetComponent<ShopSlot>();
        ShopSlot shopSlotToScroll = null;

        List<int> slotThorowByIndexesContainer = new List<int>();

        for (int i = 0; i < shopSystem.shopSlots.Count; i++)
        {
            if(i % 4 == 0)
            {
                slotThorowByIndexesContainer.Add(i);
            }
        }

        if(slotThorowByIndexesContainer.Contains(shopSystem.shopSlots.IndexOf(currentSlot)) == true)
        {
            shopSlotToScroll = currentSlot;
        }
        else 
        {
            int indexMaxValue = 0;

            for (int i = 0; i < slotThorowByIndexesContainer.Count; i++)
            {
                // This finds the largest multiple of 4 below the slot's index. For index 6 it
                // picks 4, and for index 3 it keeps 0. A target that is not in shopSlots has
                // IndexOf of -1, which also yields 0.
                if ((slotThorowByIndexesContainer[i] > indexMaxValue  && slotThorowByIndexesContainer[i] < shopSystem.shopSlots.IndexOf(currentSlot)))
                {
                    indexMaxValue = slotThorowByIndexesContainer[i];
                }
            }

            shopSlotToScroll = shopSystem.shopSlots[indexMaxValue];
        }


        target = shopSlotToScroll.GetComponent<RectTransform>();


        if (slotThorowByIndexesContainer != null && slotThorowByIndexesContainer.Count > 0)
        {
            // The step count is the number of rows minus 3. For example, 20 slots give 5 row
            // starts and therefore 2 steps.
            scrollbar.numberOfSteps = slotThorowByIndexesContainer.Count - 3;
        }



        // Forces layout to rebuild so the slot positions read below are current.
        Canvas.ForceUpdateCanvases();

        // Shifts the content by the target's local offset so the target lands on the parent's
        // origin. The next line zeroes x, so only vertical scrolling happens.
        shopItemSlotsParent.GetComponent<RectTransform>().anchoredPosition = (Vector2)shopItemSlotsParent.transform.InverseTransformPoint(shopItemSlotsParent.transform.position) - (Vector2)shopItemSlotsParent.transform.InverseTransformPoint(target.transform.position);
        shopItemSlotsParent.GetComponent<RectTransform>().anchoredPosition = new Vector2( 0 , shopItemSlotsParent.GetComponent<RectTransform>().anchoredPosition.y);
    }

    public void SlideDescription()
    {
        // Only one slide routine may run at a time, so the previous one is stopped before a new
        // one starts.
        if (currentDescriptionSlideRoutine != null)
        {
            StopCoroutine(currentDescriptionSlideRoutine);
        }

        currentDescriptionSlideRoutine = DescriptionSlideRoutine();
        StartCoroutine(currentDescriptionSlideRoutine);
    }

    /// <summary>
    /// Starts the description at value 1 and holds for 3 seconds. It then lowers the value by 0.1
    /// each second until it reaches 0, holds another 3 seconds, and restarts itself through
    /// SlideDescription. The cycle therefore repeats until it is stopped.
    /// </summary>
    private IEnumerator DescriptionSlideRoutine()
    {
        shopSystem.descriptionScrollbar.value = 1;

        yield return new WaitForSeconds(3f);

        while (shopSystem.descriptionScrollbar.value > 0)
        {
            shopSystem.descriptionScrollbar.value -= 0.1f;

            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(3f);

        SlideDescription();
    }

}
