/*
 * A health bar that follows a target object, tints its fill by the target's health type, shows one
 * icon per enemy buff and only reveals the slider after health first changes. Start runs these
 * steps in order: it finds the BuffsParent child, builds the buff icons, sets the colour from the
 * weakness system config, subscribes UpdateSlider to the health change event and hides the slider.
 * OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    // health system event variables
    public HealthSystem targetHealthSystem;
    /// <summary>
    /// When set, this bar copies its position every frame.
    /// </summary>
    public GameObject targetPosition;
    /// <summary>
    /// Overwritten in Start by the child named BuffsParent, which must exist.
    /// </summary>
    public GameObject buffsParent;
    public Slider slider;
    public Image fillImage;

    // Start is called before the first frame update
    void Start()
    {
        buffsParent = transform.Find("BuffsParent").gameObject;
        ShowBuffs();
        SetHealthBarColor();
        SubscribeToEvents();
        // Hidden until the first health change, so a target that has not been hit shows no bar.
        slider.gameObject.SetActive(false);
    }

    private void Update()
    {
        #region Cinemachine Targeting 
        if (targetPosition != null) 
        {
            gameObject.transform.position = new Vector3(targetPosition.transform.position.x, targetPosition.transform.position.y, targetPosition.transform.position.z);
            
        }
        #endregion
    }

    private void SubscribeToEvents()
    {
        if (targetHealthSystem == null)
        {
            Debug.Log("No target health system");
            return;
        }
        targetHealthSystem.onHealthChangedEvent += UpdateSlider;
    }

    private void UnsubscribeFromEvents()
    {
        if (targetHealthSystem == null)
        {
            return;
        }
        targetHealthSystem.onHealthChangedEvent -= UpdateSlider;
    }

    public void ShowBuffs()
    {
        // firstly be sure that there are no child components buffslot template icons
        if (buffsParent.transform.childCount > 0)
        {
            // Destroy takes effect at the end of the frame, so old icons are still children until
            // then and the new icons are added alongside them.
            foreach (Transform child in buffsParent.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // Only owners with an EnemyFitness get icons; for all others the row stays empty.
        EnemyFitness fitness = targetHealthSystem.healthOwner.GetComponent<EnemyFitness>();;
        if (fitness == null) return;

        // load icon for every buff based on its type
        foreach (EnemyBuffType buffType in fitness.enemyBuffs)
        {
            switch (buffType)
            {
                case EnemyBuffType.MaxHealthBuff:
                    GameObject hpMaxBuffIcon = Instantiate(Resources.Load<GameObject>("UI/hpMaxBuff"));
                    // Each buff entry adds one icon, so a repeated buff appears twice. Passing
                    // false keeps the prefab's local layout under the parent, and the scale is
                    // reset to 1.
                    hpMaxBuffIcon.transform.SetParent(buffsParent.transform, false);
                    hpMaxBuffIcon.transform.localScale = Vector3.one;
                    break;

                case EnemyBuffType.RegenHealthBuff:
                    GameObject hpRegenBuffIcon = Instantiate(Resources.Load<GameObject>("UI/hpRegenBuff"));
                    hpRegenBuffIcon.transform.SetParent(buffsParent.transform, false);
                    hpRegenBuffIcon.transform.localScale = Vector3.one;
                    break;
                
                case EnemyBuffType.DamageBuff:
                    GameObject attackBuffIcon = Instantiate(Resources.Load<GameObject>("UI/attackBuff"));
                    attackBuffIcon.transform.SetParent(buffsParent.transform, false);
                    attackBuffIcon.transform.localScale = Vector3.one;
                    break;

                case EnemyBuffType.MovementSpeedBuff:
                    GameObject movementBuffIcon = Instantiate(Resources.Load<GameObject>("UI/movementBuff"));
                    movementBuffIcon.transform.SetParent(buffsParent.transform, false);
                    movementBuffIcon.transform.localScale = Vector3.one;
                    break;
            }
        }
    }

    private void SetHealthBarColor()
    {
        // A health type missing from the colour map logs a message and leaves the fill colour
        // unchanged.
        if (!Singleton<GameController>.Instance.config.weaknessSystem.colorByHealthType.ContainsKey(targetHealthSystem.healthType))
        {
            Debug.Log("No health type color found in weakness system SO!");
            return;
        }
        fillImage.color = Singleton<GameController>.Instance.config.weaknessSystem.colorByHealthType[targetHealthSystem.healthType];
    }

    void UpdateSlider()
    {
        slider.gameObject.SetActive(true);
        // The slider shows current health as a fraction of max health.
        slider.value = targetHealthSystem.CurrentHealth / targetHealthSystem.MaxHealth;
    }

    private void OnDestroy()
    {
        // Removing the handler stops the health system from calling into this destroyed bar.
        UnsubscribeFromEvents();
    }
}
