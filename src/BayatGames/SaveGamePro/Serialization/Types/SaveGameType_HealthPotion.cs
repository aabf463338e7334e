/*
 * Saves and restores a HealthPotion component using the same 16 properties as the Consumable
 * handler plus healAmount, 17 in all. Write emits them, and Read gets an instance from
 * CreateComponent and fills it via ReadInto. ReadInto looks each reported name up in a lazily
 * built static table, whose numbers select the switch case that decodes and assigns the field. The
 * renderer is restored by reading a new one when the component has none, or by reading into the
 * existing one.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BayatGames.SaveGamePro.Serialization.Types
{
    public class SaveGameType_HealthPotion : SaveGameType
    {
        /// <summary>
        /// This table is separate from the Consumable handler's. healAmount takes index 0, so every
        /// shared name sits one higher: "slotId" is 1 here and 0 there. Case numbers therefore
        /// cannot be copied between the two classes.
        /// </summary>
        private static Dictionary<string, int> propertyIndices;

        public override Type AssociatedType
        {
            get
            {
                return typeof(HealthPotion);
            }
        }

        /// <summary>
        /// healAmount is written first. Reading does not depend on this order because ReadInto
        /// selects fields by name.
        /// </summary>
        public override void Write(object value, ISaveGameWriter writer)
        {
            HealthPotion conv = (HealthPotion)value;
            writer.WriteProperty("healAmount", conv.healAmount);
            writer.WriteProperty("slotId", conv.slotId);
            writer.WriteProperty("mySpriteRenderer", conv.mySpriteRenderer);
            writer.WriteProperty("sprite", conv.sprite);
            writer.WriteProperty("itemType", conv.itemType);
            writer.WriteProperty("itemQuality", conv.itemQuality);
            writer.WriteProperty("itemName", conv.itemName);
            writer.WriteProperty("itemDescription", conv.itemDescription);
            writer.WriteProperty("pickable", conv.pickable);
            writer.WriteProperty("breakable", conv.breakable);
            writer.WriteProperty("maxDurability", conv.maxDurability);
            writer.WriteProperty("currentDurability", conv.currentDurability);
            writer.WriteProperty("useGUILayout", conv.useGUILayout);
            writer.WriteProperty("enabled", conv.enabled);
            writer.WriteProperty("tag", conv.tag);
            writer.WriteProperty("name", conv.name);
            writer.WriteProperty("hideFlags", conv.hideFlags);
        }

        /// <summary>
        /// Read leaves all field decoding to ReadInto and only supplies the component from
        /// CreateComponent.
        /// </summary>
        public override object Read(ISaveGameReader reader)
        {
            HealthPotion value = CreateComponent<HealthPotion>();
            ReadInto(value, reader);
            return value;
        }

        public override void ReadInto(object value, ISaveGameReader reader)
        {
            // A value of another type throws here. A null value passes the cast and fails at the
            // first field assignment.
            HealthPotion conv = (HealthPotion)value;
            string str;
            // Fields are assigned in the reader's order, and a field with no saved name keeps its
            // current value.
            foreach (string prop in reader.Properties)
            {
                str = prop;
                // Skipping null names also keeps TryGetValue from throwing on a null key.
                if (str != null)
                {
                    if (propertyIndices == null)
                    {
                        // The table is created once, on the first non-null name, with capacity 17
                        // for its 17 entries, and is reused by all later loads.
                        propertyIndices = new Dictionary<string, int>(17)
                        {
                            { "healAmount", 0 },
                            { "slotId", 1 },
                            { "mySpriteRenderer", 2 },
                            { "sprite", 3 },
                            { "itemType", 4 },
                            { "itemQuality", 5 },
                            { "itemName", 6 },
                            { "itemDescription", 7 },
                            { "pickable", 8 },
                            { "breakable", 9 },
                            { "maxDurability", 10 },
                            { "currentDurability", 11 },
                            { "useGUILayout", 12 },
                            { "enabled", 13 },
                            { "tag", 14 },
                            { "name", 15 },
                            { "hideFlags", 16 }
                        };
                    }
                    // An unmapped name makes no ReadProperty call and is passed over.
                    if (propertyIndices.TryGetValue(str, out int val))
                    {
                        switch (val)
                        {
                            case 0:
                                // Worked example: a saved "healAmount" of 25 maps to index 0,
                                // reaches this case, and is read as a float, so healAmount becomes
                                // 25.
                                conv.healAmount = reader.ReadProperty<float>();
                                break;
                            case 1:
                                conv.slotId = reader.ReadProperty<int>();
                                break;
                            case 2:
                                // With no renderer present, a decoded one is assigned. Otherwise
                                // the saved data goes into the renderer already referenced, and
                                // that reference is not replaced.
                                if (conv.mySpriteRenderer == null)
                                {
                                    conv.mySpriteRenderer = reader.ReadProperty<SpriteRenderer>();
                                }
                                else
                                {
                                    reader.ReadIntoProperty(conv.mySpriteRenderer);
                                }

                                break;
                            case 3:
                                conv.sprite = reader.ReadProperty<string>();
                                break;
                            case 4:
                                conv.itemType = reader.ReadProperty<ItemType>();
                                break;
                            case 5:
                                conv.itemQuality = reader.ReadProperty<ItemQuality>();
                                break;
                            case 6:
                                conv.itemName = reader.ReadProperty<string>();
                                break;
                            case 7:
                                conv.itemDescription = reader.ReadProperty<string>();
                                break;
                            case 8:
                                conv.pickable = reader.ReadProperty<bool>();
                                break;
                            case 9:
                                conv.breakable = reader.ReadProperty<bool>();
                                break;
                            case 10:
                                conv.maxDurability = reader.ReadProperty<float>();
                                break;
                            case 11:
                                conv.currentDurability = reader.ReadProperty<float>();
                                break;
                            case 12:
                                conv.useGUILayout = reader.ReadProperty<bool>();
                                break;
                            case 13:
                                conv.enabled = reader.ReadProperty<bool>();
                                break;
                            case 14:
                                conv.tag = reader.ReadProperty<string>();
                                break;
                            case 15:
                                conv.name = reader.ReadProperty<string>();
                                break;
                            case 16:
                                conv.hideFlags = reader.ReadProperty<HideFlags>();
                                break;
                        }
                    }
                }
            }
        }
    }
}
