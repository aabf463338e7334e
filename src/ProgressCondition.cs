/*
 * Base check that runs once in Awake and fires the met or not-met event; subclasses override
 * IsConditionMet.
 */
using UnityEngine;
using UnityEngine.Events;

public class ProgressCondition : MonoBehaviour
{
    public UnityEvent OnConditionMet;
    public UnityEvent OnConditionNotMet;

    public virtual void Awake()
    {
        if( IsConditionMet() )
        {
            OnConditionMet.Invoke();
        }
        else
        {
            OnConditionNotMet.Invoke();
        }
    }

    public virtual bool IsConditionMet()
    {
        return false;
    }
}
