/*
 * Saves and restores an ArmorRune component as a flat list of 34 named properties for the
 * SaveGamePro serializer. AssociatedType ties this handler to ArmorRune. Write emits the named
 * values. Read obtains an instance through CreateComponent and hands it to ReadInto. ReadInto
 * walks the names the reader reports, turns each into a switch index through a lazily built static
 * table, and assigns the matching field. The strings in Write, the table keys and the type
 * arguments given to ReadProperty must all agree, because on load the saved name alone picks both
 * the field and the type that is decoded.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BayatGames.SaveGamePro.Serialization.Types
{
    public class SaveGameType_ArmorRune : SaveGameType
    {
        /// <summary>
        /// Name-to-case table shared by every instance of this handler. It stays null until the
        /// first ReadInto meets a non-null property name. Its numbers are the case labels of the
        /// switch in ReadInto, so an entry and its case must always be changed together.
        /// </summary>
        private static Dictionary<string, int> propertyIndices;

        public override Type AssociatedType
        {
            get
            {
                return typeof(ArmorRune);
            }
        }

        /// <summary>
        /// Writes each saved member under its own name. ReadInto looks fields up by name, so
        /// loading does not depend on this order. The renderer itself is not saved; only the sprite
        /// text goes out.
        /// </summary>
        public override void Write(object value, ISaveGameWriter writer)
        {
            // A value of another type throws InvalidCastException here. A null value passes the
            // cast but fails at the first member access, so callers must pass a live ArmorRune.
            ArmorRune conv = (ArmorRune)value;
            writer.WriteProperty("effectTarget", conv.effectTarget);
            writer.WriteProperty("damageTypeResistance", conv.damageTypeResistance);
            writer.WriteProperty("resistanceKoeficient", conv.resistanceKoeficient);
            writer.WriteProperty("knockbackReductionKoeficient", conv.knockbackReductionKoeficient);
            writer.WriteProperty("flatKnockbackReduction", conv.flatKnockbackReduction);
            writer.WriteProperty("canReflectDamage", conv.canReflectDamage);
            writer.WriteProperty("chanceOfReflectingDamage", conv.chanceOfReflectingDamage);
            // The per-damage-type reflection map goes out as a single property. ReadInto reads it
            // back as a Dictionary<DamageType, float> and replaces the field with it rather than
            // merging entries.
            writer.WriteProperty("damageReflectionByDamageType", conv.damageReflectionByDamageType);
            writer.WriteProperty("removable", conv.removable);
            writer.WriteProperty("staminaCost", conv.staminaCost);
            writer.WriteProperty("healthCost", conv.healthCost);
            writer.WriteProperty("runeType", conv.runeType);
            writer.WriteProperty("effectType", conv.effectType);
            writer.WriteProperty("chanceOfEffect", conv.chanceOfEffect);
            writer.WriteProperty("stackable", conv.stackable);
            writer.WriteProperty("spread", conv.spread);
            writer.WriteProperty("runeEffectPower", conv.runeEffectPower);
            writer.WriteProperty("runeEffectDuration", conv.runeEffectDuration);
            writer.WriteProperty("slotId", conv.slotId);
            // Only the sprite's string form is saved, not a reference; without a renderer or sprite
            // the sprite field is saved as is.
            writer.WriteProperty("sprite", conv.mySpriteRenderer != null && conv.mySpriteRenderer.sprite != null ? conv.mySpriteRenderer.sprite.ToString() : conv.sprite);
            writer.WriteProperty("itemType", conv.itemType);
            writer.WriteProperty("isSetItem", conv.isSetItem);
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
        /// Read does no decoding of its own; it only supplies the instance from CreateComponent.
        /// Loading a fresh component and loading into an existing one therefore fill fields the
        /// same way.
        /// </summary>
        public override object Read(ISaveGameReader reader)
        {
            ArmorRune value = CreateComponent<ArmorRune>();
            ReadInto(value, reader);
            return value;
        }

        /// <summary>
        /// Fields whose names do not appear in the reader keep the values the instance already
        /// holds, so ReadInto overlays saved data rather than resetting the component.
        /// </summary>
        public override void ReadInto(object value, ISaveGameReader reader)
        {
            ArmorRune conv = (ArmorRune)value;
            string str;
            // Properties are handled in the order the reader reports them, not in Write's order.
            // If a name came twice, the later value would overwrite the earlier one.
            foreach (string prop in reader.Properties)
            {
                str = prop;
                // A null name is skipped before the table lookup, which also keeps TryGetValue
                // from throwing ArgumentNullException on a null key.
                if (str != null)
                {
                    // The table is built on first use and then reused by every later ReadInto on
                    // any ArmorRune; nothing clears it.
                    if (propertyIndices == null)
                    {
                        // Capacity 34 matches the entry count, indices 0 to 33 in the same order
                        // as Write. The keys use the default ordinal comparer, so a name that
                        // differs only in case, such as "SlotId", finds no entry.
                        propertyIndices = new Dictionary<string, int>(34)
                        {
                            { "effectTarget", 0 },
                            { "damageTypeResistance", 1 },
                            { "resistanceKoeficient", 2 },
                            { "knockbackReductionKoeficient", 3 },
                            { "flatKnockbackReduction", 4 },
                            { "canReflectDamage", 5 },
                            { "chanceOfReflectingDamage", 6 },
                            { "damageReflectionByDamageType", 7 },
                            { "removable", 8 },
                            { "staminaCost", 9 },
                            { "healthCost", 10 },
                            { "runeType", 11 },
                            { "effectType", 12 },
                            { "chanceOfEffect", 13 },
                            { "stackable", 14 },
                            { "spread", 15 },
                            { "runeEffectPower", 16 },
                            { "runeEffectDuration", 17 },
                            { "slotId", 18 },
                            { "sprite", 19 },
                            { "itemType", 20 },
                            { "isSetItem", 21 },
                            { "itemQuality", 22 },
                            { "itemName", 23 },
                            { "itemDescription", 24 },
                            { "pickable", 25 },
                            { "breakable", 26 },
                            { "maxDurability", 27 },
                            { "currentDurability", 28 },
                            { "useGUILayout", 29 },
                            { "enabled", 30 },
                            { "tag", 31 },
                            { "name", 32 },
                            { "hideFlags", 33 }
                        };
                    }
                    // A name missing from the table makes no ReadProperty call at all, and the
                    // loop simply moves on to the next name.
                    if (propertyIndices.TryGetValue(str, out int val))
                    {
                        switch (val)
                        {
                            case 0:
                                conv.effectTarget = reader.ReadProperty<Target>();
                                break;
                            case 1:
                                conv.damageTypeResistance = reader.ReadProperty<DamageType>();
                                break;
                            case 2:
                                conv.resistanceKoeficient = reader.ReadProperty<float>();
                                break;
                            case 3:
                                conv.knockbackReductionKoeficient = reader.ReadProperty<float>();
                                break;
                            case 4:
                                conv.flatKnockbackReduction = reader.ReadProperty<float>();
                                break;
                            case 5:
                                conv.canReflectDamage = reader.ReadProperty<bool>();
                                break;
                            case 6:
                                conv.chanceOfReflectingDamage = reader.ReadProperty<float>();
                                break;
                            case 7:
                                conv.damageReflectionByDamageType = reader.ReadProperty<Dictionary<DamageType, float>>();
                                break;
                            case 8:
                                conv.removable = reader.ReadProperty<bool>();
                                break;
                            case 9:
                                conv.staminaCost = reader.ReadProperty<float>();
                                break;
                            case 10:
                                conv.healthCost = reader.ReadProperty<float>();
                                break;
                            case 11:
                                conv.runeType = reader.ReadProperty<RuneType>();
                                break;
                            case 12:
                                conv.effectType = reader.ReadProperty<RuneEffect>();
                                break;
                            case 13:
                                conv.chanceOfEffect = reader.ReadProperty<float>();
                                break;
                            case 14:
                                conv.stackable = reader.ReadProperty<bool>();
                                break;
                            case 15:
                                conv.spread = reader.ReadProperty<bool>();
                                break;
                            case 16:
                                conv.runeEffectPower = reader.ReadProperty<float>();
                                break;
                            case 17:
                                conv.runeEffectDuration = reader.ReadProperty<float>();
                                break;
                            // Worked example: a saved "slotId" maps to 18 in the table, so this
                            // case reads an int and stores it in slotId. The index 18 has meaning
                            // only inside this class's table.
                            case 18:
                                conv.slotId = reader.ReadProperty<int>();
                                break;
                            case 19:
                                // The sprite comes back only as the text Write produced. Nothing
                                // here turns it back into a Sprite or touches the renderer.
                                conv.sprite = reader.ReadProperty<string>();
                                break;
                            case 20:
                                conv.itemType = reader.ReadProperty<ItemType>();
                                break;
                            case 21:
                                conv.isSetItem = reader.ReadProperty<bool>();
                                break;
                            case 22:
                                conv.itemQuality = reader.ReadProperty<ItemQuality>();
                                break;
                            case 23:
                                conv.itemName = reader.ReadProperty<string>();
                                break;
                            case 24:
                                conv.itemDescription = reader.ReadProperty<string>();
                                break;
                            case 25:
                                conv.pickable = reader.ReadProperty<bool>();
                                break;
                            case 26:
                                conv.breakable = reader.ReadProperty<bool>();
                                break;
                            case 27:
                                conv.maxDurability = reader.ReadProperty<float>();
                                break;
                            case 28:
                                conv.currentDurability = reader.ReadProperty<float>();
                                break;
                            case 29:
                                conv.useGUILayout = reader.ReadProperty<bool>();
                                break;
                            case 30:
                                // Setting enabled switches the behaviour on or off as soon as this
                                // case runs, before the remaining properties have been read.
                                conv.enabled = reader.ReadProperty<bool>();
                                break;
                            case 31:
                                // Unity's tag setter throws when the saved tag is not defined in
                                // the project, and that would end the rest of this load.
                                conv.tag = reader.ReadProperty<string>();
                                break;
                            case 32:
                                conv.name = reader.ReadProperty<string>();
                                break;
                            case 33:
                                conv.hideFlags = reader.ReadProperty<HideFlags>();
                                break;
                        }
                    }
                }
            }
        }
    }
}
