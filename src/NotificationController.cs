/*
 * Shows timed notifications built from a Resources prefab under the canvas's NotificationPanel and
 * tracks them in notifications. Both Show methods build a hidden instance, fill its icon and text,
 * and start ShowNotificationRoutine, which waits out the delay, activates the instance, waits the
 * display time and then calls HideNotification. The panel and prefab are looked up in Awake, so a
 * scene without an object named _Canvas that contains NotificationPanel fails there.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NotificationController : Singleton<NotificationController>
{
    #region Private Fields

    private GameObject notificationPanelUI;
    private GameObject notificationPrefab;

    #endregion

    #region Public Fields

    public List<Notification> notifications = new List<Notification>();

    #endregion

    #region Unity Methods

    private void Awake()
    {
        base.Awake();
        GetReferences();
    }

    #endregion

    #region Private Methods

    private void GetReferences()
    {
        notificationPanelUI = GameObject.Find("_Canvas").transform.Find("NotificationPanel").gameObject;
        notificationPrefab = Resources.Load<GameObject>("UI/Notification");
    }

    #endregion

    #region Public Methods

    public Notification ShowNotification(NotificationType notificationType, string message, float secondsToDisplay = 3f, float delay = 0)
    {
        GameObject notificationGameObject = Instantiate(notificationPrefab);
        notificationGameObject.transform.SetParent(notificationPanelUI.transform);
        notificationGameObject.transform.localScale = Vector3.one;

        Notification notification = notificationGameObject.GetComponent<Notification>();
        // The icon comes from a per-type table in the GameController config.
        notification.notificationIconUI.sprite = GameController.Instance.config.notificationIcons[notificationType];
        notification.notificationMessageUI.text = message;
        notifications.Add(notification);

        // The instance is kept inactive so a delayed notification does not appear before its delay
        // has passed.
        notification.gameObject.SetActive(false);

        StartCoroutine(ShowNotificationRoutine(notification, secondsToDisplay, delay));

        return notification;
    }

    public Notification ShowAchivementUnlock(string achivementName, float secondsToDisplay = 5f, float delay = 0)
    {
        GameObject notificationGameObject = Instantiate(notificationPrefab);
        notificationGameObject.transform.SetParent(notificationPanelUI.transform);
        notificationGameObject.transform.localScale = Vector3.one;

        Notification notification = notificationGameObject.GetComponent<Notification>();

        // Every achievement sprite is loaded on each call, and the one whose name equals
        // achivementName is used. No match gives a null sprite, and SingleOrDefault throws if two
        // sprites share that name.
        Sprite[] sprites = Resources.LoadAll<Sprite>("Achievements");

        notification.notificationIconUI.sprite = sprites.SingleOrDefault(s => s.name == achivementName);
        notification.notificationMessageUI.text = achivementName + " Unlocked!";
        notifications.Add(notification);

        notification.gameObject.SetActive(false);

        StartCoroutine(ShowNotificationRoutine(notification, secondsToDisplay, delay));

        return notification;
    }


    private IEnumerator ShowNotificationRoutine(Notification notification, float secondsToDisplay, float delay)
    {
        if (delay > 0)
        {
            // Realtime waits keep the timing independent of Time.timeScale, so a pause with
            // timeScale at zero does not stall them.
            yield return new WaitForSecondsRealtime(delay);
        }
        notification.gameObject.SetActive(true);

        // A display time of zero or less leaves the notification up until someone calls
        // HideNotification with the returned reference.
        if (secondsToDisplay <= 0)
        {
            yield break;
        }

        yield return new WaitForSecondsRealtime(secondsToDisplay);
        HideNotification(notification);
    }

    public void HideNotification(Notification notification)
    {
        // Null is ignored. The list entry is removed before the object is destroyed so
        // notifications holds no destroyed entries.
        if (notification == null)
        {
            return;
        }

        notifications.Remove(notification);

        Destroy(notification.gameObject);
    }

    #endregion
}
