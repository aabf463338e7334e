/*
 * Base for item generators: it holds the target type and quality, and GenerateItem returns null
 * unless overridden.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ItemGenerator : SerializedMonoBehaviour
{
    [FoldoutGroup("General")] public ItemType itemType;
    [FoldoutGroup("General")] public ItemQuality itemQuality;

    public virtual Item GenerateItem()
    {
        return null;
    }
}
