/*
 * Creates a cloud indicator from the CloudBulb resource as a child of this object in Awake, then
 * shows or hides it through its InteractCloud component; both calls do nothing if the cloud is
 * missing.
 */
using UnityEngine;

public class PlayerInteractionController : Singleton<PlayerInteractionController>
{
    //Global variables
    public GameObject cloudBulb;

    //Methods

    public override void Awake()
    {
        base.Awake();

        InitData();
    }

    private void InitData()
    {
        cloudBulb = Instantiate(Resources.Load<GameObject>("CloudBulb"));
        cloudBulb.transform.SetParent(gameObject.transform);
    }
    
    public void ShowInteractCloud()
    {
        if (cloudBulb == null)
        {
            return;
        }
        cloudBulb.GetComponent<InteractCloud>().ShowCloud();
    }

    public void HideInteractCloud()
    {
        if (cloudBulb == null)
        {
            return;
        }
        cloudBulb.GetComponent<InteractCloud>().HideCloud();
    }
}
