/*
 * Connects Unity to the hosting Android activity. Awake looks up the current activity through
 * UnityPlayer, and each CallAndroid method passes one string to the Java method of the same name
 * on that activity. The CallUnity methods each take one string and respond on the Unity side: they
 * play a sound and start a gold reward, store price or country data, count shares toward
 * achievements, or report a purchase to uiManager.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
public class AndroidPluginManager : MonoBehaviour {
	/// <summary>
	/// Every CallAndroid method uses this object, and only Awake sets it, so those calls must come
	/// after Awake.
	/// </summary>
	AndroidJavaObject curActivity;

	AndroidJavaClass firstPluginJc;
	public UIManager uiManager;
	bool ignoreAdClass = false;
	void Awake()
	{
		if(!ignoreAdClass)
		{
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			curActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
	}
	public void CallAndroid_UnityADS_Unity (string strMsg)
	{
		curActivity.Call("CallAndroid_UnityADS",strMsg);
	}
	public void CallAndroid_Share_Unity (string strMsg)
	{
		curActivity.Call("CallAndroid_Share",strMsg);
	}
	public void CallAndroid_Recommand_Unity (string strMsg)
	{
		curActivity.Call("CallAndroid_Recommand",strMsg);
	}
	public void CallAndroid_Store_Unity (string strMsg)
	{
		curActivity.Call("CallAndroid_Store",strMsg);
	}
	public void CallAndroid_Purchase (string inappID)
	{
		curActivity.Call("CallAndroid_Purchase",inappID);
	}
	public void CallAndroid_AdsRemove (string AdsRemove)
	{
		curActivity.Call ("CallAndroid_AdsRemove", AdsRemove);
	}
	public void CallAndroid_FullScreenADFunc (string playCount)
	{
		curActivity.Call ("CallAndroid_FullScreenADFunc", playCount);
	}
	public void CallAndroid_AdShow (string AdsRemove)
	{
		curActivity.Call ("CallAndroid_AdShow", AdsRemove);
	}
	public void CallAndroid_CharacterBuy(string name)
	{
		curActivity.Call ("CallAndroid_CharacterBuy", name);
	}
	public void CallAndroid_LightBuy(string str)
	{
		curActivity.Call ("CallAndroid_LightBuy", str);
	}
	protected void CallUnity_RewordOK(string strLog){
		MasterAudio.PlaySound("gift");
		Debug.Log ("call reword");
		// The coroutine runs on this component, so it stops if this object is disabled or
		// destroyed.
		StartCoroutine (uiManager.RewordGold ());
	}

	protected void CallUnity_FileName(string strLog){
		// The incoming string is ignored; the reply is the stored "file" preference string.
		curActivity.Call ("CallAndroid_FileName", PlayerPrefs.GetString ("file"));
	}
	protected void CallUnity_SetPriceInfo(string priceInfo){
		Debug.Log ("set price info:" + priceInfo);
		DataUtil.SetInAppPrice (priceInfo);
	}
	protected void CallUnity_Country (string country) {
		Debug.Log ("set country info:" + country);
		DataUtil.SetCountry (country);
	}
	protected void CallUnity_ShareAchievement(string log){
		// The thresholds are checked separately, so a count of 25 requests both Share10 and
		// Share20, and lower achievements are requested again on every later share.
		DataUtil.SetShareCount (DataUtil.GetShareCount () + 1);
		Debug.Log ("Share:" + DataUtil.GetShareCount ());
		if (DataUtil.GetShareCount () >= 10) {
			GooglePlayGame.Instance.unAchievement (GooglePlayGame.Instance.Share10);
		}
		if (DataUtil.GetShareCount () >= 20) {
			GooglePlayGame.Instance.unAchievement (GooglePlayGame.Instance.Share20);

		}
		if (DataUtil.GetShareCount () >= 30) {
			GooglePlayGame.Instance.unAchievement (GooglePlayGame.Instance.Share30);

		}
	}
	void CallUnity_PurchaseSuccess (string type) {
		uiManager.InAppSuccess(type);
	}
}
