// The start: does the engine's part for the game. It registers the blank placeholder assets and
// the two scenes, built in code as the scene files would be, loads the intro scene, then reads
// typed commands from standard input, one a line, and runs 0.25 s of frames after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>The carousel's characters, the names BackGroundManager compares.</summary>
	public static readonly string[] Names = { "GIRL", "MAN", "ELEPHANT", "SANTA", "OWL", "FIGHTER", "CHICK", "HERO",
		"MONSTER", "PUPPY", "BAT", "PENGUIN", "TURTLE", "PANDA", "KUMA", "CRAB" };

	/// <summary>
	/// Register must run first, because Boot builds the Intro scene through the builder it stored
	/// there. The loop ends only when standard input closes and ReadLine gives null.
	/// </summary>
	public static void Main()
	{
		Register();
		EngineLoop.Boot("Intro");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A command that throws, such as "click" with no name, is logged and the loop goes on,
			// but the 0.25 s run at the end of Command is skipped for that line.
			try
			{
				Command(line);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
		}
	}

	public static void Register()
	{
		EngineLoop.RegisterScene("Intro", BuildIntro);
		EngineLoop.RegisterScene("GameScene", BuildGameScene);
		foreach (string colour in new[] { "Purple", "Blue", "Green", "White", "Yellow", "Red", "Gray", "Brown", "Pink" })
		{
			// Each material is stored under a path built from its own name: Purple gives
			// Material/GroundMeterialPurple.
			EngineLoop.RegisterAsset("Material/GroundMeterial" + colour, new Material("GroundMeterial" + colour));
		}
		foreach (string name in Names)
		{
			// Each character prefab is named after its entry in Names and carries one child named
			// model.
			Prefab("Prefab/Charactor/" + name, name);
		}
		foreach (string name in new[] { "LOVE", "ARROW", "BIRD", "STAR", "COLOMBIA" })
		{
			Prefab("Prefab/BackGroundObject/" + name, name);
		}
		for (int i = 1; i <= 6; i++)
		{
			// GetChild(0) is the model child that Prefab adds, so each cloud's disabled position
			// tween sits on that child, not on the root.
			Tween<TweenPosition>(Prefab("Prefab/BackGroundObject/Cloud" + i, "Cloud" + i).transform.GetChild(0).gameObject);
		}
		GameObject ground = new GameObject("ground");
		ground.AddComponent<MeshRenderer>();
		Tween<TweenPosition>(ground);
		ground.AddComponent<GroundManager>();
		// RegisterAsset takes a GameObject out of the scene roots, so this ground and the two
		// items below run no frames and serve only as templates for the pool.
		EngineLoop.RegisterAsset("Pool/ground", ground);
		foreach (string name in new[] { "gold", "light" })
		{
			GameObject item = new GameObject(name);
			Tween<TweenScale>(item);
			Tween<TweenPosition>(item);
			EngineLoop.RegisterAsset("Pool/" + name, item);
		}
	}

	static GameObject Prefab(string path, string name)
	{
		GameObject prefab = new GameObject(name);
		Child(prefab, "model");
		EngineLoop.RegisterAsset(path, prefab);
		return prefab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel label = Child(parent, name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// Tweens are added disabled so that none moves before the game enables it; an enabled
	/// UITweener advances every frame.
	/// </summary>
	static T Tween<T>(GameObject go) where T : UITweener, new()
	{
		T tween = go.AddComponent<T>();
		tween.enabled = false;
		return tween;
	}

	/// <summary>
	/// A banner starts at alpha 0, so the screen command skips it until its TweenAlpha raises the
	/// alpha.
	/// </summary>
	static GameObject Banner(GameObject parent, string name)
	{
		UILabel label = Label(parent, name, string.Empty);
		label.alpha = 0;
		GameObject banner = label.gameObject;
		Tween<TweenPosition>(banner);
		Tween<TweenAlpha>(banner);
		return banner;
	}

	static void BuildIntro()
	{
		new GameObject("GooglePlayGame").AddComponent<GooglePlayGame>();
		new GameObject("CIManager").AddComponent<CIManager>();
	}

	/// <summary>
	/// GameManager, UIManager and BackGroundManager share the GM object, which Click later finds by
	/// that name, and each UI object built here is handed to the field that needs it.
	/// </summary>
	static void BuildGameScene()
	{
		GameObject gmObject = new GameObject("GM");
		GameManager gm = gmObject.AddComponent<GameManager>();
		UIManager ui = gmObject.AddComponent<UIManager>();
		BackGroundManager background = gmObject.AddComponent<BackGroundManager>();
		AndroidPluginManager apm = new GameObject("AndroidPluginManager").AddComponent<AndroidPluginManager>();
		apm.uiManager = ui;
		ui.apm = apm;

		GameObject menu = gm.UI2DUI = new GameObject("UI2DUI");
		gm.BestScoreLabel = Label(menu, "BestScoreLabel", "BEST");
		gm.CurrentScoreLabel = Label(menu, "CurrentScoreLabel", "SCORE");
		foreach (string button in new[] { "Play", "Buy", "Save", "Load", "Leaderboard", "Achievements", "Logout" })
		{
			// Button labels are named NAME plus Button, the form the click and press commands look
			// up: "click Play" finds PlayButton.
			Label(menu, button + "Button", button.ToUpperInvariant());
		}

		GameObject hud = gm.UI2DGUI = new GameObject("UI2DGUI");
		hud.SetActive(false);
		gm.score = Label(hud, "Score", "0");
		gm.Guide = Child(hud, "Guide");
		gm.LeftGuide = Label(gm.Guide, "LeftGuide", "PRESS LEFT").gameObject;
		gm.RightGuide = Label(gm.Guide, "RightGuide", "PRESS RIGHT").gameObject;
		gm.LineGuide = Child(gm.Guide, "LineGuide");
		gm.HandGuide1 = Child(gm.Guide, "HandGuide1");
		gm.HandGuide2 = Child(gm.Guide, "HandGuide2");
		gm.HelpButton = Label(hud, "HelpButton", "HELP").gameObject;
		gm.RightButton = Child(hud, "RightButton");
		gm.LeftButton = Child(hud, "LeftButton");
		gm.SaveGoldLabelObj = Banner(hud, "SaveGoldLabel");
		gm.BestLabelObj = Banner(hud, "BestLabel");
		gm.BestLabelObj.GetComponent<UILabel>().text = "NEW BEST";
		gm.LightParticle = Child(hud, "LightParticle");
		gm.LightParticle.SetActive(false);

		gm.UI3D = new GameObject("UI3D");
		gm.UI3D.SetActive(false);
		gm.UI3D.layer = 8;
		GameObject pool = Child(gm.UI3D, "Pool");
		Tween<TweenPosition>(pool);
		gm.poolingSystem = pool.AddComponent<PoolingSystem>();
		// The pool prefabs come from the Pool/ paths that Register stored, so Register must
		// already have run. PoolingSystem finds a prefab by its GameObject name, and these are
		// named ground, gold and light.
		gm.poolingSystem.poolingItems = new[] { "ground", "gold", "light" }.Select(name => Resources.Load<GameObject>("Pool/" + name)).ToArray();
		gm.GroundMaterial = new Material("Ground");
		gm.charactorAnimator = new RuntimeAnimatorController();
		gm.snapShot = new GameObject("CaptureAndSave").AddComponent<CaptureAndSave>();

		background.UIRoot3DBG = new GameObject("UIRoot3DBG");
		background.bg = new GameObject("bg").AddComponent<UISprite>();
		background.gm = gm;
		// CharactorManager below is given these same particle objects.
		background.particleArray = Enumerable.Range(0, 5).Select(i => new GameObject("Particle" + i)).ToArray();

		ui.PopupUI = new GameObject("Popup");
		ui.PopupLabel = Label(ui.PopupUI, "PopupLabel", string.Empty);
		ui.PopupUI.SetActive(false);

		CharactorManager cm = Child(menu, "CharactorManager").AddComponent<CharactorManager>();
		cm.UIRoot3DBG = background.UIRoot3DBG;
		cm.bg = background.bg;
		cm.particleArray = background.particleArray;
		cm.GM = gmObject;
		cm.UM = ui;
		cm.ScrollView = Child(menu, "ScrollView");
		cm.WrapContent = Child(cm.ScrollView, "WrapContent");
		// There is one carousel item for each entry of Names, in the same order, so item i shows
		// Names[i] at a price of i times 100: index 3, SANTA, is G300, and index 0, GIRL, is G0.
		for (int i = 0; i < Names.Length; i++)
		{
			GameObject item = Child(cm.WrapContent, "Item" + i);
			GameObject model = Child(item, "3D");
			Tween<TweenRotation>(model);
			model.AddComponent<Animation>();
			Child(Child(model, "Body"), "Voxels").AddComponent<PicaVoxel.Volume>();
			Label(item, "price", "G" + i * 100);
			Label(item, "name", Names[i]);
		}
		cm.UnlockButton = Label(menu, "UnlockButton", "UNLOCK").gameObject;
		cm.UnlockButton.SetActive(false);
		cm.NotGold = Label(menu, "NotGold", "NOT ENOUGH GOLD").gameObject;
		cm.NotGold.SetActive(false);
		cm.NotGold2 = Label(menu, "NotGold2", "NOT ENOUGH GOLD").gameObject;
		cm.ItemLabel = Label(menu, "ItemLabel", "BOOST 200").gameObject;
		cm.CurrentGoldLabel = Label(menu, "CurrentGoldLabel", "0");
		cm.CurrentLightLabel = Label(menu, "CurrentLightLabel", "0");
		cm.LockMaterial = new Material("Lock");
		cm.VoxelDiffuse = new Material("VoxelDiffuse");
	}

	/// <summary>Runs one typed command, then 0.25 s of frames.</summary>
	public static void Command(string line)
	{
		// Runs of spaces give no empty words, so "  click   Play" still works, and an empty line
		// falls through to the help text.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? string.Empty : words[0])
		{
			case "click":
				Click(words[1]);
				break;
			case "select":
				// select takes an index parsed as an int. When the manager is not found, OnScreen
				// prints so and nothing is called.
				OnScreen("CharactorManager")?.GetComponent<CharactorManager>().SelectIndex(int.Parse(words[1]));
				break;
			case "press":
				// The press and its release are both sent before any frame runs, so no frame sees
				// the button held.
				GameObject button = OnScreen(words[1] + "Button");
				button?.SendMessage("OnPress", true);
				button?.SendMessage("OnPress", false);
				break;
			case "send":
				if (words[2] == "CallUnity_PurchaseSuccess")
				{
					Console.WriteLine("Only the billing side sends CallUnity_PurchaseSuccess, and it answers unpaid");
					break;
				}
				// The words after the method are joined by single spaces into one string argument:
				// "send GM Foo a b" passes "a b".
				OnScreen(words[1])?.SendMessage(words[2], string.Join(" ", words.Skip(3)));
				break;
			case "wait":
				// Invariant culture makes "1.5" mean one and a half seconds on any locale. At 1/60
				// s a frame, "wait 1" runs 60 frames, and the run at the end adds 15 more, since
				// ceil(0.25 × 60 − 0.001) is 15.
				EngineLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
				break;
			case "screen":
				// Labels that are shown: active, enabled and not faded out.
				foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(label => label.enabled && label.alpha > 0))
				{
					Console.WriteLine(label.name + ": " + label.text);
				}
				break;
			default:
				Console.WriteLine("Commands: click NAME, select N, press Right|Left, send OBJECT METHOD [ARG], wait SECONDS, screen");
				break;
		}
		// Every command, including screen and the help text, advances the game by these 15 frames.
		EngineLoop.Run(0.25f);
	}

	/// <summary>
	/// Returns null when no object has that name, after printing so; callers test the result with
	/// ?. or a null check.
	/// </summary>
	static GameObject OnScreen(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			Console.WriteLine(name + " is not on screen");
		}
		return go;
	}

	static void Click(string name)
	{
		GameObject button = OnScreen(name + "Button");
		if (button == null)
		{
			return;
		}
		// GM is present whenever a button was found, because every button is built with it. cm may
		// be null, and only Unlock and Buy use it.
		GameManager gm = GameObject.Find("GM").GetComponent<GameManager>();
		CharactorManager cm = Object.FindObjectsOfType<CharactorManager>().FirstOrDefault();
		// A name that has a button but no case here, such as Right, does nothing after the lookup.
		switch (name)
		{
			case "Play":
				gm.PlayClick(button);
				break;
			case "Help":
				gm.HelpInit(true);
				break;
			case "Unlock":
				cm.UnlockClick(button);
				break;
			case "Buy":
				cm.BuyItem();
				break;
			case "Save":
				GooglePlayGame.Instance.SaveButton();
				break;
			case "Load":
				GooglePlayGame.Instance.LoadButton();
				break;
			case "Leaderboard":
				GooglePlayGame.Instance.ShowLeaderBoard();
				break;
			case "Achievements":
				GooglePlayGame.Instance.ShowAchievementBoard();
				break;
			case "Logout":
				GooglePlayGame.Instance.Logout();
				break;
		}
	}
}
