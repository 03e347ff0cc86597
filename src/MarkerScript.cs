/*
 * Places a row of marker sprites along the bottom of the orthographic main camera, spaced by the
 * block size, fades them in at start, when the tutorial finishes and after a continue, and fades
 * them out on a wrong block.
 */
using UnityEngine;
using System.Collections;

public class MarkerScript : MonoBehaviour
{
	[SerializeField] [Tooltip("Potrzeba 5 markerow")]
	Transform[] _markers;

	#region Properties
	public Transform[] Markers 
	{ 
		get
		{
			return _markers;
		}
	}
	#endregion
	void Awake()
	{
		TutorialScript.OnTutorialFinished += ShowMarkers;
		BlockScript.OnWrongBlockChanged += HideMarkers;
		
		HomePanelScript.OnContinueClicked += ShowMarkers;
	}
	
	void OnDestroy()
	{
		TutorialScript.OnTutorialFinished -= ShowMarkers;
		BlockScript.OnWrongBlockChanged -= HideMarkers;
		
		HomePanelScript.OnContinueClicked -= ShowMarkers;
	}

	void Start()
	{
		ShowMarkers ();
		// The row starts 1.1 block sizes left of x = 0 and steps 0.55 block sizes; with a block
		// size of 1 and five markers, x is -1.1, -0.55, 0, 0.55, 1.1.
		float x = -StaticMeasuresScript.Instance.GetBlockSize () - StaticMeasuresScript.Instance.GetBlockSize () * 0.1f;

		float spacing = StaticMeasuresScript.Instance.GetBlockSize () * 0.55f;

		Camera cam = Camera.main;

		for (int i = 0; i < _markers.Length; i++) {
			// y sits one block size minus 0.1 above the camera's bottom edge, z one unit in front
			// of the camera.
			_markers[i].position = new Vector3( x , -cam.orthographicSize + StaticMeasuresScript.Instance.GetBlockSize () - 0.1f , cam.transform.position.z + 1) ;
			x += spacing;
		}
	}

	void ShowMarkers ()
	{
		StartCoroutine (ShowMarkersLerp ());
	}

	void HideMarkers (BlockScript block)
	{
		StartCoroutine (HideMarkersLerp ());
	}

	IEnumerator ShowMarkersLerp ()
	{
		// For 30 frames alpha closes 10 × deltaTime of the remaining gap toward 1, about a sixth
		// per frame at 60 fps, so it nears but does not exactly reach 1; RGB is forced to white.
		for (int i = 0; i < 30; i++) {
			yield return null;

			for (int j = 0; j < _markers.Length; j++) {
				Color spriteAlpha = _markers [j].GetComponent<SpriteRenderer>().color;
				spriteAlpha = new Color (1f, 1f, 1f, Mathf.Lerp (spriteAlpha.a, 1f, Time.deltaTime * 10f));
				_markers [j].GetComponent<SpriteRenderer>().color = spriteAlpha;
			}
		}
	}

	IEnumerator HideMarkersLerp ()
	{
		for (int i = 0; i < 30; i++) {
			yield return null;

			for (int j = 0; j < _markers.Length; j++) {
				Color spriteAlpha = _markers [j].GetComponent<SpriteRenderer>().color;
				// Same easing as showing, toward alpha 0.
				spriteAlpha = new Color (1f, 1f, 1f, Mathf.Lerp (spriteAlpha.a, 0f, Time.deltaTime * 10f));
				_markers [j].GetComponent<SpriteRenderer>().color = spriteAlpha;
			}
		}
	}
}
