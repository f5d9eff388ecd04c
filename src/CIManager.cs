/*
 * Signs in to Google Play Games, sets the firstgame preference to 1, and loads GameScene after a
 * one-second wait.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class CIManager : MonoBehaviour {
	public AndroidPluginManager apm;
	void Start () {
		GooglePlayGame.Instance.Login();
		PlayerPrefs.SetInt ("firstgame", 1);
		StartCoroutine(Transition());
	}
	IEnumerator Transition()
	{
		yield return new WaitForSeconds(1.0f);
		Application.LoadLevel("GameScene");
	}
}
