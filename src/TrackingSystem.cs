/*
 * Holds the current and previous room and cell of one tracked object and raises an event when
 * either changes. Start subscribes the virtual RoomHasChanged and CellHasChanged to those events,
 * so subclasses react by overriding them.
 */
using UnityEngine;

public class TrackingSystem : MonoBehaviour
{
    public delegate void OnRoomChanged();
    public event OnRoomChanged roomChangedEvent;

    public delegate void OnCellChanged();
    public event OnCellChanged cellChangedEvent;

    public Character character;

    private Room m_currentRoom;
    public Room previousRoom;
    public Room currentRoom
    {
        get { return m_currentRoom; }
        // Every assignment shifts the old value into previousRoom, even a repeat one; assigning
        // room A twice leaves previous and current both A, and no event fires.
        set
        {
            previousRoom = m_currentRoom;
            m_currentRoom = value;

            if (previousRoom != currentRoom && roomChangedEvent != null)
            {
                roomChangedEvent();
            }
        }
    }

    private RoomCell m_currentCell;
    public RoomCell previousCell;
    public RoomCell currentCell
    {
        get { return m_currentCell; }
        set
        {
            previousCell = m_currentCell;
            m_currentCell = value;

            if (previousCell != currentCell && cellChangedEvent != null)
            {
                cellChangedEvent();
            }
        }
    }

    /// <summary>
    /// Changes made before Start runs call neither handler, since they are subscribed only here.
    /// </summary>
    void Start()
    {
        roomChangedEvent += RoomHasChanged;
        cellChangedEvent += CellHasChanged;
    }

    public virtual void RoomHasChanged()
    {

    }

    public virtual void CellHasChanged()
    {

    }
}
