/*
 * Gives the sprite the same screen-height sorting as SortingOrder: screen height minus its screen
 * y, set at Start and, with dynamic set, on every visible frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponSortingOrder : MonoBehaviour
{
	public SpriteRenderer mySpriteRenderer;
	public SpriteRenderer parentSpriteRenderer;
	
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
		// The cast truncates fractions, so an order of 780.6 becomes 780.
		float order = (Screen.height - charPos.y);
		mySpriteRenderer.sortingOrder = (int)order;
	}
}
