/*
 * Each frame, keeps a UI line pointing at a world object. worldEndpoint is projected to the
 * screen, converted into root canvas space and assigned to lineEnd, and the LineRenderer is then
 * drawn from lineStart to lineEnd.
 */
using UnityEngine;

public class UICommentBoard : MonoBehaviour {

	public Transform lineStart, lineEnd, worldEndpoint;
	Camera mainCamera;
	Canvas canvas;
	LineRenderer lineRenderer;
	// Use this for initialization
	void Start()
	{
		// Caches the camera tagged MainCamera, the Canvas on the root and this object's
		// LineRenderer for use in Update.
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
		canvas = transform.root.GetComponent<Canvas>();
		lineRenderer = GetComponent<LineRenderer>();
	}
	

	void Update () 
	{
		Vector2 screenPos = RectTransformUtility.WorldToScreenPoint(mainCamera, worldEndpoint.position);

		Vector2 localPos;
		RectTransform canvasRect = canvas.transform as RectTransform;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPos, mainCamera, out localPos);

		RectTransform rectTrans = lineEnd.transform as RectTransform;
		rectTrans.localPosition = localPos;
		
		lineRenderer.SetPosition(0, lineStart.position);
		lineRenderer.SetPosition(1, lineEnd.position);
	}
}
