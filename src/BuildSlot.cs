/*
 * A grid cell on which one prefab instance can be built and later sold. Awake caches the collider
 * and renderer and loads the two slot sprites from Resources, which SelectSlot and UnselectSlot
 * swap between. BuildObject places a new instance at the slot's position only while the slot is
 * empty. SellObject refunds half of the matching shop item's purchase price and then destroys the
 * instance. Neighbouring slots can be gathered into a per-direction map by short raycasts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.U2D;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(SpriteRenderer))]
public class BuildSlot : SerializedMonoBehaviour
{	
    Collider2D myCollider2D;
    SpriteRenderer mySpriteRender;

    public bool locked;
    public GameObject currentBuiltObject;

    /// <summary>
    /// Keyed by direction. A direction with no slot found has no entry, and a repeat scan
    /// overwrites existing entries instead of adding duplicates.
    /// </summary>
    public Dictionary<Direction, BuildSlot> adjecentSlotsByDirection = new Dictionary<Direction, BuildSlot>();

    Sprite normalSlotStateSprite;
    Sprite selectedSlotStateSprite;

    private void Awake()
    {
        myCollider2D = GetComponent<Collider2D>();
        mySpriteRender = GetComponent<SpriteRenderer>();

        normalSlotStateSprite = Resources.Load<Sprite>("BuildSlots/BuildSlot");
        selectedSlotStateSprite = Resources.Load<Sprite>("BuildSlots/BuildSlotSelected");
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Casts one unit up, right, down and left from the slot's centre. For each direction whose
    /// first hit carries a BuildSlot, that slot is recorded.
    /// </summary>
    void GetAdjectentSlotsByRaycast()
    {

        RaycastHit2D hitU = Physics2D.Raycast(transform.position, Vector2.up, 1f);
        if(hitU.collider != null && hitU.collider.gameObject.GetComponent<BuildSlot>() != null)
        {
            adjecentSlotsByDirection[Direction.U] = hitU.collider.gameObject.GetComponent<BuildSlot>();
        }

        RaycastHit2D hitR = Physics2D.Raycast(transform.position, Vector2.right, 1f);
        if (hitR.collider != null && hitR.collider.gameObject.GetComponent<BuildSlot>() != null)
        {
            adjecentSlotsByDirection[Direction.R] = hitR.collider.gameObject.GetComponent<BuildSlot>();
        }

        RaycastHit2D hitD = Physics2D.Raycast(transform.position, Vector2.down, 1f);
        if (hitD.collider != null && hitD.collider.gameObject.GetComponent<BuildSlot>() != null)
        {
            adjecentSlotsByDirection[Direction.D] = hitD.collider.gameObject.GetComponent<BuildSlot>();
        }

        RaycastHit2D hitL = Physics2D.Raycast(transform.position, Vector2.left, 1f);
        if (hitL.collider != null && hitL.collider.gameObject.GetComponent<BuildSlot>() != null)
        {
            adjecentSlotsByDirection[Direction.L] = hitL.collider.gameObject.GetComponent<BuildSlot>();
        }
    }

    /// <summary>
    /// Only swaps the sprite; the shop slot argument does not change what is shown.
    /// </summary>
    public void SelectSlot(BuildingShopSlot buildingShopSlot = null)
    {
        mySpriteRender.sprite = selectedSlotStateSprite;
    }

    public void UnselectSlot()
    {
        mySpriteRender.sprite = normalSlotStateSprite;
    }

    public bool BuildObject(GameObject buildObject)
    {

        if(buildObject == null)
        {
            return false;
        }

        // A slot holds at most one object. A second build is refused with the cancel sound and
        // leaves the existing object in place.
        if (currentBuiltObject != null)
        {
            Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.menuCancelSFX);

            return false;
        }

        Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.sellSFX);
        // The copy is a new root object placed at the slot's position, not parented to the slot.
        currentBuiltObject = Instantiate(buildObject);
        currentBuiltObject.transform.position = transform.position;

        return true;
    }

    public void SellObject()
    {
        if(currentBuiltObject != null)
        {
            // Matches by Character.characterName, so both the built object and the shop prefab
            // must carry a Character. The first matching shop entry wins.
            var shopItem = Singleton<BuildController>.Instance.shopItemsDB.shopItems.Where(item => item != null && item.itemPrefab != null && item.itemPrefab.GetComponent<Character>() != null && currentBuiltObject.GetComponent<Character>() != null && item.itemPrefab.GetComponent<Character>().characterName == currentBuiltObject.GetComponent<Character>().characterName).FirstOrDefault();

            if (shopItem != null)
            {
                // The refund is half the price with integer division, e.g. a price of 25 returns
                // 12 gold. When nothing matches, no gold or sound is given, but the object is
                // still destroyed.
                Singleton<GoldController>.Instance.AddGold(shopItem.purchasePrice / 2, false);

                Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.sellSFX);
            }

            Destroy(currentBuiltObject);

        }
    }
}
