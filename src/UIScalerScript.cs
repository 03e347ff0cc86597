/*
 * Records whether the device model starts with "iPh" and widens the top button spacing to 195 once
 * a no-ads purchase is reported.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScalerScript : MonoBehaviour {

	string device;
	[SerializeField]
	HorizontalLayoutGroup _topButtons;
	[SerializeField]
	HorizontalLayoutGroup _bottomButtons;
	bool isiPhone;
	
	void Awake () {
		PurchaserScript.OnNoAdsPurchase += SpreadTopButtons;
		device = SystemInfo.deviceModel;
		// Model names shorter than three characters make Substring throw.
		device = device.Substring(0, 3);
		if(device == "iPh"){
			isiPhone = true;
		} else {
			isiPhone = false;
		}
	}

	void OnDestroy(){
		PurchaserScript.OnNoAdsPurchase -= SpreadTopButtons;
	}

	void SpreadTopButtons(){
		_topButtons.spacing = 195;
	}
}
