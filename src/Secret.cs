/*
 * Interactable that fires activateSecretEvent once, when every condition in valueByCondition
 * holds. Until then, each interaction is passed on to the other InteractItem components on the
 * same GameObject. After firing, it reports itself as not interactable and ignores further
 * interactions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;

public class Secret : InteractItem
{
    public UnityEvent activateSecretEvent;
    public Dictionary<SecretCondition, string> valueByCondition = new Dictionary<SecretCondition, string>();

    public List<InteractItem> interactItems = new List<InteractItem>();

    private bool secretTriggered = false;

    private void Start()
    {
        // GetComponents also returns this Secret, which Interact skips so it does not call itself.
        interactItems = GetComponents<InteractItem>().ToList();
    }

    public override void Interact(Character character = null)
    {
        if (CanActivateSecret() && activateSecretEvent != null && secretTriggered == false)
        {
            secretTriggered = true;
            activateSecretEvent.Invoke();
        }
        else
        {
            if (secretTriggered) return;

            interactItems.ForEach(item =>
            {
                if (item == this) return;
                if (secretTriggered) return;
                item.Interact(character);
            });
        }
    }

    private bool CanActivateSecret()
    {
        List<bool> results = new List<bool>();

        foreach (var item in valueByCondition)
        {
            switch (item.Key)
            {
                case SecretCondition.StartPerk:
                    // Matches when the active perk prefab's perkName equals the stored string; no
                    // active perk counts as false.
                    if (PerkController.Instance.activePerkPrefab != null && PerkController.Instance.activePerkPrefab.perkName == item.Value)
                    {
                        results.Add(true);
                    }
                    else
                    {
                        results.Add(false);
                    }
                    break;
            }
        }

        // Conditions combine with AND. An empty dictionary, or keys other than StartPerk, add no
        // false and so yield true.
        return !results.Contains(false);
    }

    public override bool CanBeInteracted()
    {
        return !secretTriggered;
    }
}
