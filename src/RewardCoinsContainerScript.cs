/*
 * Plays the coin reward sequence after an ad reward. The OnAdReward handler only shows the panel
 * with the stored balance. AnimateCoinsInColumns then lines up the coin children in columns for
 * one second, collects them one by one, and counts the displayed total up by the serialized
 * _reward. Last, it hides the panel and raises OnRewardTaken. The count changes only the Text and
 * does not write PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardCoinsContainerScript : MonoBehaviour {

	[SerializeField]
	private RowData _rowData;

	[SerializeField]
	private Text _coinsText;

	[SerializeField]
	private int _reward = 35;

	private float _startTime;
	/// <summary>
	/// Length in seconds of the column-arranging phase.
	/// </summary>
	private float _timeToSetRows = 1f;

	public delegate void RewardCoinsHandler(int reward);
	public static RewardCoinsHandler OnRewardTaken = delegate{};

	private void OnEnable() {

		ShowAdForCoinsScript.OnAdReward += ShowEarnCoinsPanel;
		ColorManagerScript.OnColorChanged += ChangeBackground;
	}

	private void OnDisable() {

		ShowAdForCoinsScript.OnAdReward -= ShowEarnCoinsPanel;
		ColorManagerScript.OnColorChanged -= ChangeBackground;
	}

	private void ChangeBackground(Color current, Color next) {

		// The panel background follows the current colour from ColorManagerScript.
		GetComponentInParent<Image>().color = current;
	}

	private void ShowEarnCoinsPanel(int reward) {

		_coinsText.text = PlayerPrefs.GetInt("COINS").ToString();

		// The animator is enabled here and disabled again once the columns are set.
		GetComponent<Animator>().enabled = true;
		GetComponent<Animator>().SetBool("Reward", true);
		GetComponentInParent<CanvasGroup>().alpha = 1f;
	}

	public void AnimateCoinsInColumns() {

		_startTime = Time.time;
		SFXControllerScript.Instance.Play("rewardCoins");
		StartCoroutine(SetRows());
	}

	private IEnumerator SetRows() {
		// Runs for _timeToSetRows seconds after _startTime and eases each coin toward its slot
		// every frame.
		while(_timeToSetRows + _startTime > Time.time) {

			foreach(Transform coinCol in transform) {
				for(int i = 0; i < coinCol.childCount; i++) {
					coinCol.GetChild(i).gameObject.SetActive(true);
					// Child 0 goes to y 600, child 1 to 400, child 2 to 200 and child 3 to 0. All
					// share child 3's x, so each column needs at least four children.
					int position = 600 - i * 200;
					coinCol.GetChild(i).GetComponent<RectTransform>().anchoredPosition = Vector3.Lerp(coinCol.GetChild(i).GetComponent<RectTransform>().anchoredPosition,
								new Vector2(coinCol.GetChild(3).GetComponent<RectTransform>().anchoredPosition.x, position), Time.deltaTime * 8f);
				}
			}

			yield return null;
		}

		GetComponent<Animator>().SetBool("Reward", false);
		GetComponent<Animator>().enabled = false;

		StartCoroutine(Collect());
	}

	private IEnumerator Collect() {

			foreach(Transform coinCol in transform) {
				for(int i = 0; i < coinCol.childCount; i++) {
					coinCol.GetChild(i).gameObject.SetActive(true);
					coinCol.GetChild(i).GetComponent<RewardCoinScript>().CollectCoin();
					// Coins are started 0.01 seconds apart to stagger the collection.
					yield return new WaitForSeconds(0.01f);
				}
			}

		// Starts from the text, which was set to the stored balance when the panel opened.
		int currentCoins = Convert.ToInt32(_coinsText.text);
		int updatedCoins = currentCoins + _reward;

		while(currentCoins < updatedCoins) {
			// Counting goes up by 2, so an odd reward overshoots: 100 plus 35 reaches 136, and the
			// line after the loop snaps it to 135.
			currentCoins += 2;
			_coinsText.text = currentCoins.ToString();
			// The font grows for one step to pulse the number.
			_coinsText.fontSize += 10;
			yield return new WaitForSeconds(0.01f);
			_coinsText.fontSize -= 10;
		}

		currentCoins = updatedCoins;
		_coinsText.text = currentCoins.ToString();

		yield return new WaitForSeconds(0.5f);

		GetComponentInParent<CanvasGroup>().alpha = 0f;
		OnRewardTaken(_reward);
	}
}
