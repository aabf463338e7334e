/*
 * Holds a KeyType and a pickup sound clip, with no behaviour of its own.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
    public KeyType keyType;
    public AudioClip pickupSound;
}
