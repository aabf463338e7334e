/*
 * Sells any pickable item that enters its trigger. It pays random gold from a price range looked
 * up by the item's quality, credits an achievement point and the sold-items counter, plays the
 * sound if one is set, and destroys the item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;

    public class Pawn : SerializedMonoBehaviour
    {
        public AudioClip sellSFX;
        public Dictionary<ItemQuality, Vector2> priceRangeByItemQuality;

        private void OnTriggerEnter2D(Collider2D itemGO)
        {
            var item = itemGO.gameObject.GetComponent<PickableItem>();

            if (item == null)
            {
                return;
            }

            int itemPrice;
        
            Vector2 priceRange = priceRangeByItemQuality[item.chestsItem.itemQuality];

            // The float Random.Range includes both ends and the cast truncates. A range of 5 to 10
            // gives 5 to 9, and gives 10 only on an exact maximum roll.
            itemPrice = (int)UnityEngine.Random.Range(priceRange.x, priceRangeByItemQuality[item.chestsItem.itemQuality].y);
            Singleton<GoldController>.Instance.AddGold(itemPrice, true);
            Singleton<PlayerProfileController>.Instance.AddPointToAchivement("I'm gonna be rich!", 1);

            if (sellSFX != null)
            {
                Singleton<SoundController>.Instance.PlaySFX(sellSFX);
            }

            Singleton<PlayerProfileController>.Instance.currentPlayerProfile.totalItemsSold++;

            Destroy(itemGO.gameObject);
        }
    }
