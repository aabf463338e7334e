/*
 * Wraps an Animator and a SpriteRenderer so animation events, UnityEvents and other scripts can
 * set animator parameters, speed and state by name, and briefly flash the sprite in a solid
 * colour. Start records the sprite material's shader and colour for the flash routine to restore.
 * It applies animatorSpeed only when setAnimatorSpeed is ticked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class AnimationSystem : MonoBehaviour
{
    public Animator myAnimator;
    public SpriteRenderer mySpriteRenderer;

    private Shader originalShader;
    private Color originalColor;
    public bool setAnimatorSpeed;

    /// <summary>
    /// Odin shows this field in the inspector only while setAnimatorSpeed is true.
    /// </summary>
    [ShowIf("setAnimatorSpeed", true)]
    public float animatorSpeed;


    private void Start()
    {
        InitData();

        if (setAnimatorSpeed)
        {
            SetAnimationSpeed();
        }
    }

    private void InitData()
    {
        // With no sprite renderer, the original shader and colour stay unset.
        if (mySpriteRenderer == null) return;

        originalShader = mySpriteRenderer.GetComponent<SpriteRenderer>().material.shader;
        originalColor = mySpriteRenderer.GetComponent<SpriteRenderer>().material.color;
    }

    public void FlashColor(Color color, float duration = 0.05f)
    {
        StartCoroutine(FlashColorRoutine(color, duration));
    }

    public IEnumerator FlashColorRoutine(Color color, float duration = 0.05f)
    {
        // The built-in text shader draws the sprite's shape in the flat material colour, which
        // produces the solid-colour flash.
        mySpriteRenderer.material.shader = Shader.Find("GUI/Text Shader");
        mySpriteRenderer.GetComponent<SpriteRenderer>().material.color = color;
        yield return new WaitForSeconds(duration);
        // Restores the values captured in InitData rather than those current when the flash began,
        // so overlapping flashes still end on the originals.
        mySpriteRenderer.GetComponent<SpriteRenderer>().material.shader = originalShader;
        mySpriteRenderer.GetComponent<SpriteRenderer>().material.color = originalColor;
    }

    public void SetBoolTrue(string parameterName)
    {
        if (myAnimator != null)
        {
            myAnimator.SetBool(parameterName, true);
        }
        else
        {
            Debug.Log("No animator set!");
        }
    }

    /// <summary>
    /// Uses the inspector value. Like the other speed overload and SetAnimatorState, it expects
    /// myAnimator to be assigned.
    /// </summary>
    public void SetAnimationSpeed()
    {
        myAnimator.speed = animatorSpeed;
    }

    public void SetAnimationSpeed(float speed)
    {
        myAnimator.speed = speed;
    }

    public void SetBoolFalse(string parameterName)
    {
        if (myAnimator != null)
        {
            myAnimator.SetBool(parameterName, false);
        }
        else
        {
            Debug.Log("No animator set!");
        }
    }

    public void SetInt(string parameterName, int value)
    {
        if (myAnimator != null)
        {
            myAnimator.SetInteger(parameterName, value);
        }
        else
        {
            Debug.Log("No animator set!");
        }
    }

    public void SetFloat(string parameterName, float value)
    {
        if (myAnimator != null)
        {
            myAnimator.SetFloat(parameterName, value);
        }
        else
        {
            Debug.Log("No animator set!");
        }
    }

    public void SetAnimatorState(string stateName)
    {
        myAnimator.Play(stateName);
    }
}
