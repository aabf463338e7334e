/*
 * Tracks whether a door between two rooms can be passed and updates its ceiling sprite and
 * animation when that changes. Start caches the renderer and collider and subscribes the door's
 * own handlers to its open and close events. Setting Passable then raises onDoorOpenEvent or
 * onDoorCloseEvent only when the value actually flips. currentRoom has to be set, by InitDoorData
 * or in the Inspector, before SetDoorsCeilingBG runs, since that method reads the room's biome.
 */
using UnityEngine;
using System.Linq;

public class Door : MonoBehaviour
{
    #region private variables
    SpriteRenderer doorCellingSpriteRenderer;
    /// <summary>
    /// Passable's value before its most recent set; the open and close handlers compare against it.
    /// </summary>
    bool oldDoorState;
    bool m_passable;
    #endregion

    #region public variables
    public Animator doorAnimator;
    public DoorType doorType;
    public Sprite openedDoorCellingSprite;
    public Sprite closedDoorCellingSprite;
    public bool alreadyUnlocked;
    public Collider2D doorCollider;
    public Room currentRoom;
    public Room targetRoom;
    #endregion

    #region Events
    public delegate void OnDoorClose();
    public delegate void OnDoorOpen();

    public event OnDoorOpen onDoorOpenEvent;
    public event OnDoorClose onDoorCloseEvent;
    #endregion

    private void Start()
    {
        doorCellingSpriteRenderer = GetComponent<SpriteRenderer>();
        // Overwrites any collider assigned in the Inspector with the one on this object.
        doorCollider = GetComponent<Collider2D>();

        // Subscribing in Start means Passable changes made before Start runs trigger neither
        // handler.
        SubscribeToEvents();
    }

    #region private methods
    /// <summary>
    /// Inits general things needed for door to work and not crash
    /// </summary>
    public void InitDoorData(Room currentRoom, Room targetRoom)
    {
        this.currentRoom = currentRoom;
        this.targetRoom = targetRoom;
    }

    private void OnCollisionEnter2D(Collision2D target)
    {
    }
    #endregion

    #region Properties
    public bool Passable
    {
        get
        {
            return m_passable;
        }
        set
        {
            // Example: going from false to true stores false here and raises the open event;
            // setting true again compares equal and raises nothing.
            oldDoorState = m_passable;
            m_passable = value;

            if (m_passable != oldDoorState && m_passable && onDoorOpenEvent != null)
            {
                onDoorOpenEvent();
            }
            else if (m_passable != oldDoorState && !m_passable && onDoorCloseEvent != null)
            {
                onDoorCloseEvent();
            }
        }
    }
    #endregion

    #region Subscribe/Unsubscribe
    public void SetDoorsCeilingBG()
    {
        // Requires a DoorTransitioner on the same object.
        DoorTransitioner doorTransitioner = GetComponent<DoorTransitioner>();
        DoorTransitionDirection doorTransitionDirection = doorTransitioner.doorTransitionDirection;

        // The biome is read from currentRoom.
        BiomeType targetRoomBiome = currentRoom.roomBiomeType;

        // Doors without a CellingBG child, or whose child has no SpriteRenderer, are left
        // unchanged.
        if (transform.Find("CellingBG") == null)
        {
            return;
        }

        GameObject cellingBG = transform.Find("CellingBG").gameObject;
        SpriteRenderer cellingBGSR = cellingBG.GetComponent<SpriteRenderer>();

        if (cellingBGSR == null)
        {
            return;
        }

        string spriteEnding = string.Empty;

        #region Setting ending of the sprites
        // Up doors keep their ceiling sprite; a direction not listed leaves the ending empty, so
        // the search looks for a sprite named exactly after the biome.
        switch (doorTransitionDirection)
        {
            case DoorTransitionDirection.Up:
                return;
            case DoorTransitionDirection.Right:
                spriteEnding = "Set_13";
                break;
            case DoorTransitionDirection.Down:
                spriteEnding = "Set_7";
                break;
            case DoorTransitionDirection.Left:
                spriteEnding = "Set_11";
                break;
            default:
                break;
        }
        #endregion

        // For biome B and a Right door this loads every sprite under Dungeons/BSet and picks the
        // one named BSet_13; if no name matches, the sprite becomes null.
        Sprite[] allCeilingSprites = Resources.LoadAll<Sprite>("Dungeons/" + targetRoomBiome + "Set");
        cellingBGSR.sprite = allCeilingSprites.Where((sprite) => sprite.name == targetRoomBiome + spriteEnding).FirstOrDefault();
    }

    #region Subscribe
    private void SubscribeToEvents()
    {
        onDoorOpenEvent += OnDoorOpenEvent;
        onDoorCloseEvent += OnDoorCloseEvent;
    }

    private void UnsubscribeEvents()
    {
        onDoorOpenEvent -= OnDoorOpenEvent;
        onDoorCloseEvent -= OnDoorCloseEvent;
    }

    public void OnDoorOpenEvent()
    {
        // The sprite swaps on every open event; the animation also needs oldDoorState to be false,
        // which holds whenever this runs from Passable.
        doorCellingSpriteRenderer.sprite = openedDoorCellingSprite;
        // plays animation if SO door has animation
        if (doorAnimator != null && oldDoorState == false)
        {
            doorAnimator.Play("OpenDoor");
        }
    }

    public void OnDoorCloseEvent()
    {
        doorCellingSpriteRenderer.sprite = closedDoorCellingSprite;
        // plays animation if SO door has animation
        if (doorAnimator != null && oldDoorState == true)
        {
            doorAnimator.Play("CloseDoor");
        }
    }

    #endregion
    #endregion
}
