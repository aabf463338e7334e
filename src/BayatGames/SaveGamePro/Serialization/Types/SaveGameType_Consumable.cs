/*
 * Saves and restores a Consumable component as 16 named properties. Write emits them, and Read
 * gets an instance from CreateComponent and fills it through ReadInto. ReadInto maps each name the
 * reader reports to a switch case through a lazily built static table. Unlike the rune handlers,
 * this one writes the sprite renderer itself as a property. On load, the renderer is either read
 * in as a new value or decoded into the renderer the component already has.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BayatGames.SaveGamePro.Serialization.Types
{
    public class SaveGameType_Consumable : SaveGameType
    {
        /// <summary>
        /// This table is separate from the other handlers' tables even where keys repeat: "slotId"
        /// is 0 here, while the armor rune table gives it 18.
        /// </summary>
        private static Dictionary<string, int> propertyIndices;

        public override Type AssociatedType
        {
            get
            {
                return typeof(Consumable);
            }
        }

        /// <summary>
        /// The order here matches table indices 0 to 15. Reading goes by name, so reordering these
        /// lines alone changes nothing on load.
        /// </summary>
        public override void Write(object value, ISaveGameWriter writer)
        {
            Consumable conv = (Consumable)value;
            writer.WriteProperty("slotId", conv.slotId);
            // Unlike sprite, which is saved as a string field, the renderer goes out as an object
            // value and comes back through case 1 of ReadInto.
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
        /// Every instance CreateComponent supplies passes through ReadInto, so a fresh Consumable
        /// and an existing one are filled the same way.
        /// </summary>
        public override object Read(ISaveGameReader reader)
        {
            Consumable value = CreateComponent<Consumable>();
            ReadInto(value, reader);
            return value;
        }

        /// <summary>
        /// Names absent from the save leave the matching fields unchanged. If a name repeats, the
        /// last value read wins.
        /// </summary>
        public override void ReadInto(object value, ISaveGameReader reader)
        {
            Consumable conv = (Consumable)value;
            string str;
            foreach (string prop in reader.Properties)
            {
                str = prop;
                // Null names are skipped before the lookup, since Dictionary.TryGetValue throws on
                // a null key.
                if (str != null)
                {
                    if (propertyIndices == null)
                    {
                        // The table is built once, on the first non-null name, and is shared by
                        // every later call; capacity 16 equals the entry count.
                        propertyIndices = new Dictionary<string, int>(16)
                        {
                            { "slotId", 0 },
                            { "mySpriteRenderer", 1 },
                            { "sprite", 2 },
                            { "itemType", 3 },
                            { "itemQuality", 4 },
                            { "itemName", 5 },
                            { "itemDescription", 6 },
                            { "pickable", 7 },
                            { "breakable", 8 },
                            { "maxDurability", 9 },
                            { "currentDurability", 10 },
                            { "useGUILayout", 11 },
                            { "enabled", 12 },
                            { "tag", 13 },
                            { "name", 14 },
                            { "hideFlags", 15 }
                        };
                    }
                    // Names not in the table are passed over with no ReadProperty call.
                    if (propertyIndices.TryGetValue(str, out int val))
                    {
                        switch (val)
                        {
                            case 0:
                                conv.slotId = reader.ReadProperty<int>();
                                break;
                            case 1:
                                // When the component has no renderer, a new one is read and
                                // assigned. When it already has one, the saved data is decoded
                                // into that existing object, and the field keeps pointing at the
                                // same renderer.
                                if (conv.mySpriteRenderer == null)
                                {
                                    conv.mySpriteRenderer = reader.ReadProperty<SpriteRenderer>();
                                }
                                else
                                {
                                    reader.ReadIntoProperty(conv.mySpriteRenderer);
                                }

                                break;
                            case 2:
                                conv.sprite = reader.ReadProperty<string>();
                                break;
                            case 3:
                                conv.itemType = reader.ReadProperty<ItemType>();
                                break;
                            case 4:
                                conv.itemQuality = reader.ReadProperty<ItemQuality>();
                                break;
                            case 5:
                                conv.itemName = reader.ReadProperty<string>();
                                break;
                            case 6:
                                conv.itemDescription = reader.ReadProperty<string>();
                                break;
                            case 7:
                                conv.pickable = reader.ReadProperty<bool>();
                                break;
                            case 8:
                                conv.breakable = reader.ReadProperty<bool>();
                                break;
                            case 9:
                                conv.maxDurability = reader.ReadProperty<float>();
                                break;
                            case 10:
                                conv.currentDurability = reader.ReadProperty<float>();
                                break;
                            case 11:
                                conv.useGUILayout = reader.ReadProperty<bool>();
                                break;
                            case 12:
                                conv.enabled = reader.ReadProperty<bool>();
                                break;
                            case 13:
                                conv.tag = reader.ReadProperty<string>();
                                break;
                            case 14:
                                conv.name = reader.ReadProperty<string>();
                                break;
                            case 15:
                                conv.hideFlags = reader.ReadProperty<HideFlags>();
                                break;
                        }
                    }
                }
            }
        }
    }
}
