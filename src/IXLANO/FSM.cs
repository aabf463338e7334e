using Sirenix.OdinInspector;
using UnityEngine;

namespace IXLANO
{
    /// <summary>
    /// SerializedMonoBehaviour enables Odin Inspector's specialities
    /// </summary>
    public abstract class FSM : SerializedMonoBehaviour
    {
    }
}
