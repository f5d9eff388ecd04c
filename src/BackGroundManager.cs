/*
 * Drives the animated backdrop for the selected character. Start launches CharactorBackGround,
 * which tints the bg sprite, gives the GameManager its own copy of a ground material, shows one
 * particle object and starts spawn loops. CloudRoutine and ObjectRoutine call CreateCloud and
 * CreateObject every few seconds. Each spawned prefab is parented to UIRoot3DBG, tweened along z
 * from -5000 to 2000, and destroyed when its tween ends. The public fields must be set before
 * Start runs, and CharactorManager.Select sets them right after AddComponent.
 */
using UnityEngine;
using System.Collections;

public class BackGroundManager : MonoBehaviour {
	public GameObject UIRoot3DBG;
	public UISprite bg;
	public GameManager gm;
	public GameObject[] particleArray;
	/// <summary>
	/// Loop flag for both spawn routines. While it stays true, they run until this component is
	/// destroyed, which stops its coroutines.
	/// </summary>
	bool isBg = true;
	// Use this for initialization
	void Start () {
		StartCoroutine(CharactorBackGround());
	}
	/// <summary>
	/// Turns every particle object off, then turns on only the one at index. The branches below use
	/// indices 0 to 4, so particleArray needs at least five entries.
	/// </summary>
	void particalShow(int index)
	{
		for(int i = 0; i < particleArray.Length; i++)
		{
			particleArray[i].SetActive(false);
		}
		particleArray[index].SetActive(true);
	}
	public IEnumerator CharactorBackGround()
	{	
		// Each branch reads the saved name again and at most one branch runs. An unknown name
		// leaves the color, ground and particles unchanged and starts no loops.
		if(DataUtil.GetSelectCharactorName() == "GIRL")
		{
			bg.color = Constants.ColorBlueBG;
			// Instantiate copies the loaded material, so the GameManager works on its own instance
			// rather than the loaded asset.
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialPurple") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("LOVE"));
		}
		else if(DataUtil.GetSelectCharactorName() == "MAN")
		{
			bg.color = Constants.ColorPurpleBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialBlue") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("ARROW"));
		}
		else if(DataUtil.GetSelectCharactorName() == "ELEPHANT")
		{
			bg.color = Constants.ColorBlueBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialGreen") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("BIRD"));
		}
		else if(DataUtil.GetSelectCharactorName() == "SANTA")
		{
			bg.color = Constants.ColorNightBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialWhite") as Material) as Material;
			// This branch starts no cloud loop but two object loops, so STAR and LOVE objects
			// spawn on independent timers.
			particalShow(1);
			StartCoroutine(ObjectRoutine("STAR"));
			StartCoroutine(ObjectRoutine("LOVE"));
		}
		else if(DataUtil.GetSelectCharactorName() == "OWL")
		{
			bg.color = Constants.ColorNightBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialYellow") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("STAR"));
		}
		else if(DataUtil.GetSelectCharactorName() == "FIGHTER")
		{
			bg.color = Color.white;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialRed") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(3);
			StartCoroutine(ObjectRoutine("ARROW"));
		}
		else if(DataUtil.GetSelectCharactorName() == "CHICK")
		{
			bg.color = Constants.ColorBlueBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialGreen") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("BIRD"));
		}
		else if(DataUtil.GetSelectCharactorName() == "HERO")
		{
			bg.color = Constants.ColorRedBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialGray") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(2);
			StartCoroutine(ObjectRoutine("ARROW"));
		}
		else if(DataUtil.GetSelectCharactorName() == "MONSTER")
		{
			bg.color = Constants.ColorGrayBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialGray") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(3);
			StartCoroutine(ObjectRoutine("COLOMBIA"));
		}
		else if(DataUtil.GetSelectCharactorName() == "PUPPY")
		{
			bg.color = Constants.ColorPinkBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialYellow") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("LOVE"));
		}
		else if(DataUtil.GetSelectCharactorName() == "BAT")
		{
			bg.color = Constants.ColorLightNightBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialYellow") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(2);
			StartCoroutine(ObjectRoutine("STAR"));
		}
		else if(DataUtil.GetSelectCharactorName() == "PENGUIN")
		{
			bg.color = Color.white;	
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialBlue") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(4);
		}
		else if(DataUtil.GetSelectCharactorName() == "TURTLE")
		{
			bg.color = Constants.ColorGreenBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialBrown") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("BIRD"));
		}
		else if(DataUtil.GetSelectCharactorName() == "PANDA")
		{
			bg.color = Constants.ColorGreenBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialGray") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(4);
			StartCoroutine(ObjectRoutine("LOVE"));
		}
		else if(DataUtil.GetSelectCharactorName() == "KUMA") // 곰
		{
			bg.color = Color.white;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialPink") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(0);
			StartCoroutine(ObjectRoutine("LOVE"));
		}
		else if(DataUtil.GetSelectCharactorName() == "CRAB") // 게
		{
			bg.color = Constants.ColorBlueBG;
			gm.GroundMaterial = Object.Instantiate(Resources.Load("Material/GroundMeterialBrown") as Material) as Material;
			StartCoroutine(CloudRoutine());
			particalShow(4);
			StartCoroutine(ObjectRoutine("BIRD"));
		}
		// Returns after one frame. The spawn loops keep running on their own because they were
		// started with StartCoroutine and not yielded on.
		yield return null;
	}
	IEnumerator ObjectRoutine(string name)
	{
		// Integer Random.Range excludes its upper bound, so objects spawn every 3 to 6 whole
		// seconds.
		while(isBg)
		{
			CreateObject(name);
			yield return new WaitForSeconds(Random.Range(3,7));
		}
	}
	IEnumerator CloudRoutine()
	{
		while(isBg)
		{
			CreateCloud();
			// Clouds spawn every 3 to 8 whole seconds.
			yield return new WaitForSeconds(Random.Range(3,9));
		}
	}
	void CreateObject(string name)
	{
		// The path comes from the name given; for example, ARROW loads
		// Prefab/BackGroundObject/ARROW. The prefab needs a first child, which is the part that
		// moves.
		GameObject backgroundObject = Instantiate(Resources.Load("Prefab/BackGroundObject/"+ name)) as GameObject;
		backgroundObject.transform.parent = UIRoot3DBG.transform;	
		backgroundObject.transform.localPosition = new Vector3(0,0,0);
		backgroundObject.transform.localRotation = Quaternion.Euler(0,225,0);
		backgroundObject.transform.localScale = new Vector3(1,1,1);
		GameObject go = backgroundObject.transform.GetChild(0).gameObject;
		// A new TweenPosition is added on every spawn, whereas CreateCloud reuses the one already
		// on the prefab.
		TweenPosition tween = go.AddComponent<TweenPosition>();
		int pos = 0;
		// side is 0 or 1; 0 picks a y offset from 700 to 1199 for the start point.
		int side = Random.Range(0,2);
		if(side == 0)
		{
			pos = Random.Range(700,1200);
		}
		else
		{
			pos = Random.Range(-1500,-2500);
		}
		// Start point: x from 0 to 999, the chosen y, and z at -5000. Vector3 is a struct, so
		// changing fromPos after assigning from leaves from intact. As a result, to differs only
		// in z = 2000, giving a straight 7000-unit move along z.
		Vector3 fromPos = new Vector3(Random.Range(0,1000),pos,-5000);
		tween.from = fromPos;
		fromPos.z = 2000;
		tween.to = fromPos;
		// Rewinds to from before the duration (7 to 9 whole seconds) is set and the tween is
		// enabled.
		tween.ResetToBeginning();
		tween.duration = Random.Range(7,10);
		tween.enabled = true;
		// When the tween ends, the whole spawned root is destroyed, not just the moving child.
		tween.AddOnFinished(new EventDelegate( () =>
		{
			Destroy(backgroundObject);
		}));
	}
	void CreateCloud()
	{		
		// Picks one of Cloud1 to Cloud6, since the upper bound 7 is excluded.
		GameObject cloud = Instantiate(Resources.Load("Prefab/BackGroundObject/Cloud" + Random.Range(1,7).ToString())) as GameObject;
		cloud.transform.parent = UIRoot3DBG.transform;	
		cloud.transform.localPosition = new Vector3(0,0,0);
		cloud.transform.localRotation = Quaternion.Euler(0,225,0);
		cloud.transform.localScale = new Vector3(1,1,1);
		GameObject go = cloud.transform.GetChild(0).gameObject;
		// Reuses a TweenPosition already on the prefab's first child; GetComponent returns null if
		// there is none.
		TweenPosition tween = go.GetComponent<TweenPosition>();
		int pos = 0;
		int side = Random.Range(0,2);
		if(side == 0)
		{
			pos = Random.Range(700,1200);
		}
		else
		{
			pos = Random.Range(-1500,-2500);
		}
		Vector3 fromPos = new Vector3(Random.Range(0,1000),pos,-5000);
		tween.from = fromPos;
		fromPos.z = 2000;
		tween.to = fromPos;
		tween.ResetToBeginning();
		// Clouds take 10 to 19 seconds over the same 7000 units, so they drift slower than
		// objects.
		tween.duration = Random.Range(10,20);
		tween.enabled = true;
		tween.AddOnFinished(new EventDelegate( () =>
		                                      {
			Destroy(cloud);
		}));
	}
	void Update () {
	
	}
}
