/*
 * Keeps an animated cloud above the object named Reynard every frame and plays show or hide
 * animations on request; cloudDisplayed lets HideCloud play only after a ShowCloud.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class InteractCloud : MonoBehaviour
{
    public Animator animator;
    public GameObject targetToFollow;
    private bool cloudDisplayed;

    private void Start()
    {
        animator = GetComponent<Animator>();
        // The name lookup runs once in Start; if nothing is found, the cloud never moves.
        targetToFollow = GameObject.Find("Reynard");
    }

    private void Update()
    {
        if (targetToFollow != null)
        {
            // The offset is 1.4 units upward, and z is pinned to 0.
            gameObject.transform.position = new Vector3(targetToFollow.transform.position.x, targetToFollow.transform.position.y + 1.4f, 0);
        }
    }

    public void ShowCloud()
    {
        animator.Play("CloudShow");
        cloudDisplayed = true;
    }

    public void HideCloud()
    {
        if (cloudDisplayed)
        {
            animator.Play("CloudHide");
            cloudDisplayed = false;
        }
    }

    private void OnDisable()
    {
    }
}
