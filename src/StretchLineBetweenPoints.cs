/*
 * Sets the LineRenderer's two points once in Awake, in this object's local space since
 * useWorldSpace is turned off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(LineRenderer))]
public class StretchLineBetweenPoints : MonoBehaviour
{
	public LineRenderer myLineRender;
	public GameObject lineStart;
	public GameObject lineEnd;

    void Awake()
    {
		myLineRender = GetComponent<LineRenderer>();
		myLineRender.useWorldSpace = false;
		StretchLine();
    }

    void Update()
    {

    }

	public void StretchLine()
	{
		if (myLineRender == null || lineStart == null || lineEnd == null) return;

		// The start keeps only lineStart's x, shifted by 0.5, with y and z zero; the end is
		// lineEnd's world position used as is.
		Vector3 lineStartPos = new Vector3(lineStart.transform.position.x + 0.5f, 0, 0);
		myLineRender.SetPositions(new Vector3[2] { lineStartPos, lineEnd.transform.position });
	}
}
