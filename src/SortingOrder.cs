/*
 * Sets the sprite's sorting order to screen height minus its screen y, so sprites lower on screen
 * draw on top; with dynamic set this repeats each visible frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SortingOrder : MonoBehaviour
{
	public SpriteRenderer mySpriteRenderer;
	[Tooltip("Updates sorting order every frame")]
	public bool dynamic = true;

	void Start()
    {
		if(mySpriteRenderer == null) mySpriteRenderer = GetComponent<SpriteRenderer>();
		SetSortingOrder();
	}

    void Update()
    {
		if (mySpriteRenderer.isVisible && dynamic) SetSortingOrder();
	}

	private void SetSortingOrder()
	{
		Vector3 charPos = Camera.main.WorldToScreenPoint(transform.position);
		// With a screen height of 1080 and y 300 the order is 780; a sprite at y 600 gets 480 and
		// draws behind it.
		float order = (Screen.height - charPos.y);
		mySpriteRenderer.sortingOrder = (int)order;
	}
}
