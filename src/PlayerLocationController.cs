/*
 * Holds the room and cell the player is currently in, remembers the previous ones and raises an
 * event when either changes to a different object. Start sets the dungeon's starting room and its
 * first cell, opens all doors, and only then subscribes. As a result, each later move into a new
 * room opens all doors again.
 */
using UnityEngine;

public class PlayerLocationController : Singleton<PlayerLocationController>
{
    //Global variables
    public delegate void OnRoomChanged();
    public event OnRoomChanged roomChangedEvent;

    public delegate void OnCellChanged();
    public event OnCellChanged cellChangedEvent;

    private Room m_currentRoom;
    public Room previousRoom;
    private RoomCell m_currentCell;
    public RoomCell previousCell;

    //Methods
    public Room CurrentRoom
    {
        set
        {
            previousRoom = m_currentRoom;
            m_currentRoom = value;

            // Assigning the same room again still overwrites the previous room with the current
            // one, but raises no event.
            if (roomChangedEvent != null && previousRoom != m_currentRoom)
            {
                roomChangedEvent();
            }
        }
        get
        {
            return m_currentRoom;
        }
    }

    public RoomCell CurrentCell
    {
        set
        {
            previousCell = m_currentCell;
            m_currentCell = value;

            if(previousCell != CurrentCell && cellChangedEvent != null)
            {
                cellChangedEvent();
            }

        }
        get
        {
            return m_currentCell;
        }
    }

    void Start()
    {
        // These assignments come before SubscribeToEvents, so this class's own handlers do not run
        // for them.
        CurrentRoom = Singleton<DungeonController>.Instance.startingRoom.GetComponent<Room>();
        CurrentCell = Singleton<DungeonController>.Instance.startingRoom.GetComponent<Room>().roomCells[0].GetComponent<RoomCell>();
        Singleton<DoorController>.Instance.OpenAllDoors();
        SubscribeToEvents();
    }

    private void SubscribeToEvents()
    {
        roomChangedEvent += OnRoomChangedEvent;
        cellChangedEvent += OnRoomCellChangedEvent;
    }

    private void OnRoomChangedEvent()
    {
        Singleton<DoorController>.Instance.OpenAllDoors();
    }

    private void OnRoomCellChangedEvent()
    {
    }

}
