/*
 * Tutorial page dot: fully opaque while the shown tutorial screen index equals its own index, 30%
 * alpha otherwise, and deactivated when the tutorial finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DotScript : MonoBehaviour
{
	[SerializeField]
	private int _index;
	[SerializeField]
	private Image _image;

	void Awake()
	{
		TutorialScript.OnTutorialFinished += Hide;
		TutorialScript.OnTutorialScreen += Select;
		Select (0);
	}

	void OnDestroy()
	{
		TutorialScript.OnTutorialFinished -= Hide;
		TutorialScript.OnTutorialScreen -= Select;
	}

	void Hide()
	{
		this.gameObject.SetActive (false);
	}

	void Select(int index)
	{
		if (index == _index) {
			_image.color = Color.white;
		} else {
			_image.color = new Color (1f, 1f, 1f, 0.3f);
		}
	}
}
