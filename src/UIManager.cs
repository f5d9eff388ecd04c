using UnityEngine;
using System.Collections;

/// <summary>
/// Sits beside GameManager: the popup, the Android replies that give gold or remove ads, and the
/// flag set once cloud data was loaded.
/// </summary>
public class UIManager : MonoBehaviour {
	public AndroidPluginManager apm;
	public UILabel PopupLabel;
	public GameObject PopupUI;
	public bool isLoadData = false;

	public IEnumerator RewordGold()
	{
		DataUtil.SetTotalGold(DataUtil.GetTotalGold() + int.Parse(Constants.rewordPrice));
		PopupLabel.text = "+" + Constants.rewordPrice + " GOLD";
		PopupUI.SetActive(true);
		yield return null;
	}

	public void InAppSuccess(string type)
	{
		DataUtil.SetAds(1);
		apm.CallAndroid_AdsRemove(DataUtil.GetAds().ToString());
		PopupLabel.text = "ADS REMOVED";
		PopupUI.SetActive(true);
	}
}
