/*
 * Saves and restores a WeaponRune component as 33 named properties. Write sends the sprite text
 * first, taken from the renderer's sprite when one exists, then the damage, projectile, rune and
 * item values. Read gets an instance from CreateComponent and fills it via ReadInto. ReadInto maps
 * each name the reader reports to a switch case through a lazily built static table and decodes
 * the field with the type it was written with. useGUILayout and hideFlags appear in neither Write
 * nor the table, so loading leaves them as the instance holds them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace BayatGames.SaveGamePro.Serialization.Types
{
    public class SaveGameType_WeaponRune : SaveGameType
    {
        /// <summary>
        /// This table is shared by every load of this handler and is separate from the armor rune's
        /// table, whose indices differ for the same names: "slotId" is 21 here and 18 there.
        /// </summary>
        private static Dictionary<string, int> propertyIndices;

        public override Type AssociatedType
        {
            get
            {
                return typeof(WeaponRune);
            }
        }

        /// <summary>
        /// Property order follows the table, indices 0 to 32, but ReadInto matches by name, so the
        /// order alone has no effect on loading.
        /// </summary>
        public override void Write(object value, ISaveGameWriter writer)
        {
            // The cast throws for any other type. A null value gets past it and fails at the first
            // member read below.
            WeaponRune conv = (WeaponRune)value;
            // The sprite's string form is saved from the renderer and read back into the sprite field;
            // without a renderer or sprite the sprite field is saved as is.
            writer.WriteProperty("sprite", conv.mySpriteRenderer != null && conv.mySpriteRenderer.sprite != null ? conv.mySpriteRenderer.sprite.ToString() : conv.sprite);
            writer.WriteProperty("damageType", conv.damageType);
            // The m_damage field is saved and restored directly as a float, alongside
            // randomDamage, minDamage and maxDamage, each as its own property.
            writer.WriteProperty("m_damage", conv.m_damage);
            writer.WriteProperty("randomDamage", conv.randomDamage);
            writer.WriteProperty("minDamage", conv.minDamage);
            writer.WriteProperty("maxDamage", conv.maxDamage);
            writer.WriteProperty("chanceToDealDamage", conv.chanceToDealDamage);
            writer.WriteProperty("chanceToDealCriticalDamage", conv.chanceToDealCriticalDamage);
            writer.WriteProperty("criticalKoeficient", conv.criticalKoeficient);
            writer.WriteProperty("knockbackPower", conv.knockbackPower);
            writer.WriteProperty("projectileSpeed", conv.projectileSpeed);
            writer.WriteProperty("projectileRange", conv.projectileRange);
            writer.WriteProperty("removable", conv.removable);
            writer.WriteProperty("staminaCost", conv.staminaCost);
            writer.WriteProperty("healthCost", conv.healthCost);
            writer.WriteProperty("runeType", conv.runeType);
            writer.WriteProperty("effectType", conv.effectType);
            writer.WriteProperty("stackable", conv.stackable);
            writer.WriteProperty("spread", conv.spread);
            writer.WriteProperty("runeEffectPower", conv.runeEffectPower);
            writer.WriteProperty("runeEffectDuration", conv.runeEffectDuration);
            writer.WriteProperty("slotId", conv.slotId);
            writer.WriteProperty("itemType", conv.itemType);
            writer.WriteProperty("itemQuality", conv.itemQuality);
            writer.WriteProperty("itemName", conv.itemName);
            writer.WriteProperty("itemDescription", conv.itemDescription);
            writer.WriteProperty("pickable", conv.pickable);
            writer.WriteProperty("breakable", conv.breakable);
            writer.WriteProperty("maxDurability", conv.maxDurability);
            writer.WriteProperty("currentDurability", conv.currentDurability);
            writer.WriteProperty("enabled", conv.enabled);
            writer.WriteProperty("tag", conv.tag);
            writer.WriteProperty("name", conv.name);
        }

        /// <summary>
        /// Read does no decoding of its own: it takes the component CreateComponent supplies and
        /// passes it to ReadInto.
        /// </summary>
        public override object Read(ISaveGameReader reader)
        {
            WeaponRune value = CreateComponent<WeaponRune>();
            ReadInto(value, reader);
            return value;
        }

        /// <summary>
        /// Saved values are applied exactly as read, with no clamping or cross-checks. For example,
        /// a minDamage above maxDamage in the data stays that way after loading.
        /// </summary>
        public override void ReadInto(object value, ISaveGameReader reader)
        {
            WeaponRune conv = (WeaponRune)value;
            string str;
            // Names are processed in the reader's order. A repeated name leaves the last value in
            // the field, and an absent name leaves the field untouched.
            foreach (string prop in reader.Properties)
            {
                str = prop;
                // A null name is skipped before the lookup, since TryGetValue throws
                // ArgumentNullException on a null key.
                if (str != null)
                {
                    // The table is built once, on the first non-null name, and reused afterwards;
                    // nothing clears it.
                    if (propertyIndices == null)
                    {
                        // The table has 33 entries and capacity 33. Each number must equal the
                        // case label that reads that property with the type Write used, or a value
                        // would be decoded into the wrong field.
                        propertyIndices = new Dictionary<string, int>(33)
                        {
                            { "sprite", 0 },
                            { "damageType", 1 },
                            { "m_damage", 2 },
                            { "randomDamage", 3 },
                            { "minDamage", 4 },
                            { "maxDamage", 5 },
                            { "chanceToDealDamage", 6 },
                            { "chanceToDealCriticalDamage", 7 },
                            { "criticalKoeficient", 8 },
                            { "knockbackPower", 9 },
                            { "projectileSpeed", 10 },
                            { "projectileRange", 11 },
                            { "removable", 12 },
                            { "staminaCost", 13 },
                            { "healthCost", 14 },
                            { "runeType", 15 },
                            { "effectType", 16 },
                            { "stackable", 17 },
                            { "spread", 18 },
                            { "runeEffectPower", 19 },
                            { "runeEffectDuration", 20 },
                            { "slotId", 21 },
                            { "itemType", 22 },
                            { "itemQuality", 23 },
                            { "itemName", 24 },
                            { "itemDescription", 25 },
                            { "pickable", 26 },
                            { "breakable", 27 },
                            { "maxDurability", 28 },
                            { "currentDurability", 29 },
                            { "enabled", 30 },
                            { "tag", 31 },
                            { "name", 32 }
                        };
                    }
                    // Unknown names make no ReadProperty call and are passed over.
                    if (propertyIndices.TryGetValue(str, out int val))
                    {
                        switch (val)
                        {
                            case 0:
                                // Only the sprite text is restored; the renderer is not touched on
                                // load.
                                conv.sprite = reader.ReadProperty<string>();
                                break;
                            case 1:
                                conv.damageType = reader.ReadProperty<DamageType>();
                                break;
                            case 2:
                                conv.m_damage = reader.ReadProperty<float>();
                                break;
                            case 3:
                                conv.randomDamage = reader.ReadProperty<bool>();
                                break;
                            case 4:
                                conv.minDamage = reader.ReadProperty<float>();
                                break;
                            case 5:
                                conv.maxDamage = reader.ReadProperty<float>();
                                break;
                            case 6:
                                conv.chanceToDealDamage = reader.ReadProperty<float>();
                                break;
                            case 7:
                                conv.chanceToDealCriticalDamage = reader.ReadProperty<float>();
                                break;
                            case 8:
                                conv.criticalKoeficient = reader.ReadProperty<float>();
                                break;
                            case 9:
                                conv.knockbackPower = reader.ReadProperty<float>();
                                break;
                            case 10:
                                conv.projectileSpeed = reader.ReadProperty<float>();
                                break;
                            case 11:
                                conv.projectileRange = reader.ReadProperty<float>();
                                break;
                            case 12:
                                conv.removable = reader.ReadProperty<bool>();
                                break;
                            case 13:
                                conv.staminaCost = reader.ReadProperty<float>();
                                break;
                            case 14:
                                conv.healthCost = reader.ReadProperty<float>();
                                break;
                            case 15:
                                conv.runeType = reader.ReadProperty<RuneType>();
                                break;
                            case 16:
                                conv.effectType = reader.ReadProperty<RuneEffect>();
                                break;
                            case 17:
                                conv.stackable = reader.ReadProperty<bool>();
                                break;
                            case 18:
                                conv.spread = reader.ReadProperty<bool>();
                                break;
                            case 19:
                                conv.runeEffectPower = reader.ReadProperty<float>();
                                break;
                            case 20:
                                conv.runeEffectDuration = reader.ReadProperty<float>();
                                break;
                            case 21:
                                // Worked example: a saved "slotId" of 3 maps to 21 in the table,
                                // arrives here, and is read as an int, so slotId becomes 3.
                                conv.slotId = reader.ReadProperty<int>();
                                break;
                            case 22:
                                conv.itemType = reader.ReadProperty<ItemType>();
                                break;
                            case 23:
                                conv.itemQuality = reader.ReadProperty<ItemQuality>();
                                break;
                            case 24:
                                conv.itemName = reader.ReadProperty<string>();
                                break;
                            case 25:
                                conv.itemDescription = reader.ReadProperty<string>();
                                break;
                            case 26:
                                conv.pickable = reader.ReadProperty<bool>();
                                break;
                            case 27:
                                conv.breakable = reader.ReadProperty<bool>();
                                break;
                            case 28:
                                conv.maxDurability = reader.ReadProperty<float>();
                                break;
                            case 29:
                                conv.currentDurability = reader.ReadProperty<float>();
                                break;
                            case 30:
                                // Assigning enabled switches the rune on or off at once, while the
                                // remaining properties are still being read.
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
                            // This case is not reached with the current table, whose values run
                            // only from 0 to 32 and each have a case above.
                            default:
                                break;
                        }
                    }
                }
            }
        }
    }
}
