/*
 * Animates one reward coin. It pops to 1.8 times its size, eases back to normal, then flies toward
 * its grandparent's lower-left offset while shrinking. Finally it deactivates and resets its scale
 * and position so it can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardCoinScript : MonoBehaviour {


	public void CollectCoin() {
		GetComponent<RectTransform>().localScale = Vector2.one * 1.8f;
		StartCoroutine(AnimateCoroutine());
	}

	private IEnumerator AnimateCoroutine() {

		// A lerp at rate 12 only approaches 1 and never reaches it, so the 1.01 threshold ends
		// this phase.
		while(GetComponent<RectTransform>().localScale.x > 1.01f) {
			GetComponent<RectTransform>().localScale = Vector3.Lerp(GetComponent<RectTransform>().localScale, Vector2.one, Time.deltaTime * 12f);
			yield return null;
		}

		// Converting Vector2 targets to Vector3 drives z to 0 as well, so this is about x² + y².
		// The phase ends below 0.1, when x and y are about 0.22.
		while(GetComponent<RectTransform>().localScale.sqrMagnitude > 0.1f) {
			// The target is read every frame, so the coin follows the grandparent rect if that
			// rect moves.
			float XPos = transform.parent.parent.GetComponent<RectTransform>().offsetMin.x;
			float YPos = transform.parent.parent.GetComponent<RectTransform>().offsetMin.y;
			GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(GetComponent<RectTransform>().anchoredPosition, new Vector2(XPos, YPos), Time.deltaTime * 8f);
			GetComponent<RectTransform>().localScale = Vector3.Lerp(GetComponent<RectTransform>().localScale, new Vector2(0f, 0f), Time.deltaTime * 6f);
			yield return null;
		}

		gameObject.SetActive(false);
		GetComponent<RectTransform>().localScale = Vector2.one;
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}
}
