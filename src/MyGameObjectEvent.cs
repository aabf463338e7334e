/*
 * A concrete UnityEvent type whose listeners receive one GameObject.
 */
using UnityEngine;
using UnityEngine.Events;

public class MyGameObjectEvent : UnityEvent<GameObject>
{
}
