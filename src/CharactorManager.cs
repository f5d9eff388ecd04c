/*
 * Runs the character selection screen over a list whose n-th child shows character key n+1. Start
 * unlocks character 1, fills the gold and light labels, greys out locked models and hides the
 * prices of owned ones. One frame later it springs the list to the saved index. SelectIndex either
 * animates an owned character and calls Select, which saves the choice and rebuilds the
 * BackGroundManager, or shows the unlock or not-enough-gold prompt. UnlockClick and BuyItem spend
 * gold and refresh the labels.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class CharactorManager : MonoBehaviour {
	public GameObject UIRoot3DBG;
	public UISprite bg;
	public GameObject[] particleArray;
	public GameObject NotGold;
	public GameObject WrapContent;
	public GameObject UnlockButton;
	public Material LockMaterial;
	public Material VoxelDiffuse;
	public int selectIndex = 0;
	public int preIndex = 0;
	public UILabel CurrentGoldLabel;
	public UILabel CurrentLightLabel;

	public GameObject NotGold2;
	public GameObject ItemLabel;

	public GameObject ScrollView;
	public GameObject GM;

	public UIManager UM;
	/// <summary>
	/// Makes the first SelectIndex call after creation do nothing but clear this flag.
	/// </summary>
	bool isFirst = true;

	/// <summary>
	/// Marks every character key from 1 to DataUtil.CharactorCount as locked, character 1 included.
	/// </summary>
	void reSetCharactor()
	{
		for(int i = 1; i <= DataUtil.CharactorCount; i++)
		{
			DataUtil.SaveCharactor(i.ToString() , false);
		}	
	}
	// Use this for initialization
	void Start () {
		// Character 1 is free, so it is saved as unlocked on every start.
		DataUtil.SaveCharactor("1" , true);

		GoldInit();
		LightSetting();

		for(int i = 1; i <= DataUtil.CharactorCount; i++)
		{
			// Child i-1 holds character key i, and the voxel volume sits two levels below its 3D
			// node.
			Transform backTrans = WrapContent.transform.GetChild(i-1).FindChild("3D").GetChild(0).GetChild(0);
		
			if(!DataUtil.GetCharactor(i.ToString()))
			{
				PicaVoxel.Volume data = backTrans.GetComponent<PicaVoxel.Volume>();
				data.Material = LockMaterial;
				// The chunks are rebuilt so the swapped lock material is shown.
				data.UpdateAllChunks();	
			}
			else
			{
				UILabel label = WrapContent.transform.GetChild(i-1).FindChild("price").GetComponent<UILabel>();
				label.enabled = false;
			}
		}
		StartCoroutine(Animating());
	}
	IEnumerator Animating()
	{
		yield return null;
		// Moves the panel to x = index × -200 at y 45; for example, index 3 goes to x = -600.
		SpringPanel.Begin(ScrollView, new Vector3(DataUtil.GetSelectCharactorIndex() * -200.0f , 45 ,0), Constants.SpringStrength);
		SelectIndex(DataUtil.GetSelectCharactorIndex());	
	}
	void GoldInit()
	{
		// Zero shows a bare 0; otherwise the label shows total and saved gold, for example
		// 350(120).
		if(DataUtil.GetTotalGold() == 0)
		{
			CurrentGoldLabel.text = "0";
		}
		else
		{
			CurrentGoldLabel.text = DataUtil.GetTotalGold().ToString()+ "("+DataUtil.GetSaveGold().ToString()+")";
		}
	}
	public void LightSetting()
	{
		CurrentLightLabel.text = DataUtil.GetLight().ToString();
		// The light item costs Constants.ItemPrice (200), and its buy label shows only when gold
		// covers that price.
		if(DataUtil.GetTotalGold() >= Constants.ItemPrice)
		{
			ItemLabel.SetActive(true);
			NotGold2.SetActive(false);
		}
		else
		{
			ItemLabel.SetActive(false);
			NotGold2.SetActive(true);
		}
	}
	public void BuyItem()
	{
		if(DataUtil.GetTotalGold() >= Constants.ItemPrice)
		{
			MasterAudio.PlaySound("unlock");
			DataUtil.SetTotalGold(DataUtil.GetTotalGold() - Constants.ItemPrice);
			CurrentGoldLabel.text = DataUtil.GetTotalGold().ToString()+ "("+DataUtil.GetSaveGold().ToString()+")";
			DataUtil.SetLight(DataUtil.GetLight() + 1);
			LightSetting();
			// Gold went down, so a shown unlock button is decided again against the price.
			if(UnlockButton.activeSelf)
			{
				SelectIndex(selectIndex);
			}
			// Reports the purchase to the Android plugin under the name light.
			UM.apm.CallAndroid_CharacterBuy("light");
		}
		else
		{
			MasterAudio.PlaySound("nono");
		}
	}
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// Stops the spin and animation on every list item and resets each item's scale to 1.
	/// </summary>
	void RotationStop()
	{
		for(int i = 0; i < WrapContent.transform.childCount; i++)
		{
			Transform backTrans = WrapContent.transform.GetChild(i).FindChild("3D");
			backTrans.GetComponent<TweenRotation>().enabled = false;
			backTrans.GetComponent<Animation>().enabled = false;
			backTrans.localScale = new Vector3(1,1,1);
		}
	}
	public void SelectIndex(int index)
	{
		if(isFirst)
		{
			isFirst = false;
			return;
		}
		selectIndex = index;
		UnlockButton.SetActive(false);
		NotGold.SetActive(false);
		// Every item is stopped first so that only the chosen one animates below.
		RotationStop();
		// index is 0-based, while saved character keys start at 1.
		if(DataUtil.GetCharactor((index+1).ToString()))
		{
			MasterAudio.PlaySound ("pick");
			Transform backTrans = WrapContent.transform.GetChild(index).FindChild("3D");
			backTrans.GetComponent<TweenRotation>().enabled = true;
			backTrans.GetComponent<Animation>().enabled = true;
			backTrans.GetComponent<Animation>().Play();
			Select();
		}
		else
		{
			UILabel label = WrapContent.transform.GetChild(index).FindChild("price").GetComponent<UILabel>();

			// Drops the label's first character and parses the rest; for example, X300 gives 300.
			// int.Parse throws if the rest is not a plain integer.
			int price = int.Parse(label.text.Substring(1));
			
			if(DataUtil.GetTotalGold() >= price)
			{
				UnlockButton.SetActive(true);	
			}
			else
			{
				NotGold.SetActive(true);
			}
		}
	}
	public void Select()
	{		
		DataUtil.SetSelectCharactorName(WrapContent.transform.GetChild(selectIndex).FindChild("name").GetComponent<UILabel>().text);
		DataUtil.SetSelectCharactorIndex(selectIndex);
		// Every BackGroundManager on GM is destroyed, which ends its spawn coroutines, and a new
		// one is added. Unity runs the new component's Start after this method returns, so the
		// fields assigned below are in place when it builds the backdrop.
		BackGroundManager[] backm = GM.GetComponents<BackGroundManager>();
		for(int i =0 ; i< backm.Length;i++)
		{
			Destroy(backm[i]);
		}
		BackGroundManager backG = GM.AddComponent<BackGroundManager>();
		backG.bg = bg;
		backG.UIRoot3DBG = UIRoot3DBG;
		backG.gm = GM.GetComponent<GameManager>();
		backG.particleArray = particleArray;
	}
	public void UnlockClick(GameObject go)
	{
		Transform backTrans = WrapContent.transform.GetChild(selectIndex).FindChild("3D");
		backTrans.GetComponent<TweenRotation>().enabled = true;
		backTrans.GetComponent<Animation>().enabled = true;
		backTrans.GetComponent<Animation>().Play();
		Transform tr = WrapContent.transform.GetChild(selectIndex).FindChild("3D").GetChild(0).GetChild(0);
		PicaVoxel.Volume data = tr.GetComponent<PicaVoxel.Volume>();
		data.Material = VoxelDiffuse;
		data.UpdateAllChunks();	
		
		UILabel label = WrapContent.transform.GetChild(selectIndex).FindChild("price").GetComponent<UILabel>();
		label.enabled = false;
		
		// The price is read after the label is hidden; disabling a label does not change its text.
		int price = int.Parse(label.text.Substring(1));
		
		// Gold is not checked here, because SelectIndex only shows the unlock button when gold
		// covers the price.
		DataUtil.SetTotalGold(DataUtil.GetTotalGold() - price);
		
		GoldInit();
		DataUtil.SaveCharactor((selectIndex+1).ToString() , true);
		go.SetActive(false);
		
		// A stored count of 0 means only the free character is owned. The first unlock therefore
		// writes 2, and later unlocks add 1, so 2 becomes 3.
		if(DataUtil.GetCharactorCount() == 0)
		{
			DataUtil.SetCharactorCount(2);
		}
		else
		{
			DataUtil.SetCharactorCount(DataUtil.GetCharactorCount() + 1);
		}
		
		// The checks are independent, so reaching 16 requests all three achievements again.
		if(DataUtil.GetCharactorCount() >= 5)
		{
			GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Character5);
		}
		if(DataUtil.GetCharactorCount() >= 10)
		{		
			GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Character10);
		}
		if(DataUtil.GetCharactorCount() >= 16)
		{						
			GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Character16);		
		}
		UM.apm.CallAndroid_CharacterBuy(WrapContent.transform.GetChild(selectIndex).FindChild("name").GetComponent<UILabel>().text);
		
		// Gold dropped, so the light item's affordability is recalculated before the new character
		// is applied.
		LightSetting();
		Select();
	}
}
