/*
 * Plays UI sounds for a selectable, a move sound on selection and a select sound on submit, then
 * raises OnSelectEvent. A static flag, set again whenever any instance is enabled, mutes the next
 * selection so the initial focus makes no sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class OnSelect : MonoBehaviour, ISelectHandler, ISubmitHandler
{
    public UnityEvent OnSelectEvent; 

    public static bool enabledFirstTime = true;

    void ISelectHandler.OnSelect(BaseEventData eventData)
    {
        if (enabled && !enabledFirstTime)
        {
            Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.menuMoveSFX);
        }
        enabledFirstTime = false;

        OnSelectEvent.Invoke();
    }

    public void OnSubmit(BaseEventData eventData)
    {
        Singleton<SoundController>.Instance.PlaySFX(Singleton<GameController>.Instance.config.sounds.menuSelectSFX);
    }

    void OnEnable()
    {
        enabledFirstTime = true;
    }
}
