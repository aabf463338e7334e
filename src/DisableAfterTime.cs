/*
 * Each time the object is enabled, starts a coroutine that deactivates it after time seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    public float time;

    void OnEnable()
    {
        StartCoroutine(DisableAfterTimeRoutine(time));
    }

    IEnumerator DisableAfterTimeRoutine(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
    }
}
