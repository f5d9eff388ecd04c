/*
 * Runs one round of a tile-hopping game. Pooled ground tiles are spawned ahead of a character, and
 * each right or left press moves the game forward one or two tiles by sliding the pooling holder
 * the opposite way. Update keeps groundArrayList filled ahead of currentCharactorIndex and drops
 * tiles behind it. Once started, AutoGround also sinks the front tile on a timer that LevelBalance
 * shortens as the score rises. The score lives in the score label's text, which each step parses
 * and rewrites. Landing on a hidden tile, or losing the tile under the character, runs GameOver,
 * which saves totals through DataUtil and reloads the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class GameManager : MonoBehaviour {
	
    public GameObject UI2DUI;
    public GameObject UI2DGUI;
	
	public	GameObject	UI3D;
	
	public 	CaptureAndSave 	snapShot;
	
	public GameObject RightButton;
	public GameObject LeftButton;
	public PoolingSystem poolingSystem;
	
	public UILabel score;
	public GameObject SaveGoldLabelObj;
	public GameObject BestLabelObj;
	
	public UILabel BestScoreLabel;
	public UILabel CurrentScoreLabel;
	
	public Material GroundMaterial;
	
	public int lightCount;
	public GameObject LightParticle;
	
	public RuntimeAnimatorController charactorAnimator;

	/// <summary>
	/// The last tile created. CreateGround places each new tile one GroundWidth diagonal from it,
	/// and its visibility decides whether the next tile may be a gap.
	/// </summary>
	GameObject	currentGround;

    Animator mAnimator;

	/// <summary>
	/// Set by GameOver. It makes both touch handlers ignore input and ends AutoGround's loop.
	/// </summary>
	bool	gameOver = false;
	/// <summary>
	/// True while GroundMove runs its steps; touches are ignored while it is set.
	/// </summary>
	bool	animating = false;
	/// <summary>
	/// True for the whole life of LightMove, so only one such coroutine runs at a time and touches
	/// are ignored during it.
	/// </summary>
	bool	lightMoving = false;
	
	/// <summary>
	/// Tiles from oldest (index 0) to newest. Removing index 0 needs a matching decrement of
	/// currentCharactorIndex so the index still points at the tile the character stands on.
	/// </summary>
	private ArrayList groundArrayList;
	/// <summary>
	/// Direction used to place the next tile; it starts as NONE so the first tile of a round goes
	/// at the origin.
	/// </summary>
	int currentDirection = Constants.NONE;
    /// <summary>
    /// Holds the direction picked by the last turn so the turn test fails on the very next tile; it
    /// is reset to NONE on every tile that does not turn.
    /// </summary>
    int preDirection = Constants.NONE;

	private int currentCharactorIndex = 0;
	
	/// <summary>
	/// Tiles created this round. It also gates gaps and pickups (past 10), the help pattern, the
	/// item range and the best-score star.
	/// </summary>
	private int groundCount = 0;
	
	/// <summary>
	/// AutoGround's wait between sinking tiles, in seconds; LevelBalance lowers it.
	/// </summary>
	float removeGroundSec = 1;
	
	private bool isPlay = false;
	private bool isItem = false;
	/// <summary>
	/// Compared with groundCount. While isItem is set, tiles numbered lightItemCount through
	/// lightItemCount + 10 are forced visible and get no pickups.
	/// </summary>
	private int  lightItemCount = 0;
	/// <summary>
	/// Set when AutoGround starts, so Update never starts a second copy.
	/// </summary>
	private bool isAutoGround = false;
	private bool isHelp = false;
	
	/// <summary>
	/// Set the first time the score passes the stored best, so that effect plays once per round.
	/// </summary>
	private bool isBest = false;
	
    public GameObject 	Guide;
	
	public GameObject	LeftGuide;
	public GameObject	RightGuide;
	public GameObject	LineGuide;
	public GameObject	HandGuide1;
	public GameObject	HandGuide2;
	public GameObject	HelpButton;
	/// <summary>
	/// Which button help mode accepts next: right for a one-tile hop, left for a two-tile hop.
	/// </summary>
	private bool		isHelpRight = true;
	
	private GameObject	star;
	
	private	GameObject	charactor;

	/// <summary>
	/// Registers with GooglePlayGame, hooks the NGUI press callbacks, and shows the stored best and
	/// last score. It turns on help for a player with no recorded games.
	/// </summary>
	private void Start ()
    {
        GooglePlayGame.Instance.SetGM(this);
		
		UIEventListener.Get(RightButton).onPress 			= RightTouch;
		UIEventListener.Get(LeftButton).onPress 			= LeftTouch;
		
        BestScoreLabel.text 	= "BEST " 	+ DataUtil.GetBest().ToString();
        CurrentScoreLabel.text	= "SCORE " 	+ DataUtil.GetScore().ToString();
		
		MasterAudio.PlaySound("bg");
		
		if(DataUtil.GetTotalGames() == 0)
		{
			HelpInit(true);
		}
	}
	
	/// <summary>
	/// Help starts by expecting the right button. SettingHelp can switch help straight back off if
	/// the score already reached HelpEnd.
	/// </summary>
	public void HelpInit(bool operation)
    {
        isHelp = operation;
		
		SettingHelp(true);
		
		HelpButton.SetActive(false);
		LineGuide.SetActive(true);
		HandGuide1.SetActive(true);
		HandGuide2.SetActive(true);
	}
	
	/// <summary>
	/// Shows the arrow for the button help will accept. Once the score reaches HelpEnd, help mode
	/// ends, so GroundAnimation stops calling this.
	/// </summary>
	private void SettingHelp(bool isRight)
    {
		isHelpRight = isRight;
		if(isRight)
		{
			RightGuide.SetActive(true);
			LeftGuide.SetActive(false);	
		}
		else
		{
			RightGuide.SetActive(false);
			LeftGuide.SetActive(true);
		}
		
		if(int.Parse(score.text) >= Constants.HelpEnd)
		{
			isHelp = false;
			Guide.SetActive(false);
			LineGuide.SetActive(false);
		}
	}
	
	private void Update ()
    {	
		if(isPlay)
		{
			// Count minus index is the number of tiles from the character forward. StartCoroutine
			// runs CreateGround up to its first yield at once, so the tile is already in the list
			// when the call returns.
			if(groundArrayList.Count < Constants.ForwardLimit + currentCharactorIndex)
			{
				// Auto-sinking begins only after more than 10 tiles exist and help is off.
				if(groundCount > 10 && !isHelp)
                {
                    if (!isAutoGround)
                    {
                        StartCoroutine(AutoGround());
                    }
                }
				StartCoroutine(CreateGround());
			}
			// Once more than BackLimit tiles lie behind the character, the oldest tile sinks and
			// goes back to the pool (type 1). The index is shifted so it still names the same
			// tile.
			if(currentCharactorIndex > Constants.BackLimit)
			{
				GameObject groundObj = (GameObject) groundArrayList[0];
				GroundAnimation(groundObj, 1);
				groundArrayList.RemoveAt(0);
				--currentCharactorIndex;
			}
		}

		// A stored best of 0 means no best yet, so a first game gets no effect. The label floats
		// up 100 units while fading over 1 second, and the star shrinks and is destroyed when that
		// tween ends.
		if(DataUtil.GetBest() < int.Parse(score.text) && !isBest && DataUtil.GetBest() != 0)
		{
			isBest = true;
			
			TweenPosition tp = BestLabelObj.GetComponent("TweenPosition") as TweenPosition;
			tp.from = new Vector3(-10, 700, 0);
			tp.to = new Vector3(-10, 800, 0);
			tp.ResetToBeginning();
			tp.duration = 1;
			tp.enabled = true;
			
			TweenAlpha ta = BestLabelObj.GetComponent("TweenAlpha") as TweenAlpha;
			ta.from = 1;
			ta.to = 0;
			ta.ResetToBeginning();
			ta.duration = 1;
			ta.enabled = true;
			
			MasterAudio.PlaySound("unlock");
			
			TweenScale ts = star.AddComponent<TweenScale>();
			ts.from = new Vector3(1, 1, 1);
			ts.to = new Vector3(0, 0, 0);
			ts.ResetToBeginning();
			ts.duration = 1;
			ts.enabled = true;
			ts.AddOnFinished(()=>{Destroy(star);});
		}
	}
	
	/// <summary>
	/// Swaps the menu UI for the game UI, clears this round's gold and builds the first tile.
	/// currentDirection is still NONE at that point, which puts the first tile at the origin; only
	/// afterwards is RightUp set for the tiles that follow.
	/// </summary>
	public void PlayClick(GameObject obj)
    {
		UI2DUI.SetActive(false);
		UI3D.SetActive(true);
        UI2DGUI.SetActive(true);

        DataUtil.SetSaveGold(0);

        groundArrayList = new ArrayList();
        poolingSystem = PoolingSystem.Instance;

        StartCoroutine (CreateGround ());
		currentDirection = Constants.RightUp;
		CreateCharactor();
		
		isPlay = true;
		
		// A stored light item is spent at the start of the round and begins an automatic run.
		if(DataUtil.GetLight() > 0)
		{
			DataUtil.SetLight(DataUtil.GetLight() - 1);
			ItemLight();
		}
		
		// Each threshold is checked on its own, so at 120 games both Games50 and Games100 are
		// reported again on every play.
		DataUtil.SetTotalGames(DataUtil.GetTotalGames() + 1);
		
		if(DataUtil.GetTotalGames() >= 50)
		{
			GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Games50);
		}
		if(DataUtil.GetTotalGames() >= 100)
		{
			GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Games100);
		}
		if(DataUtil.GetTotalGames() >= 1000)
		{
			GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Games1000);
		}
		if(DataUtil.GetTotalGames() >= 5000)
		{
			GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Games5000);
		}
	}

    private void ItemLight()
    {
        isItem = true;
        // Every boost adds to lightCount (hops still to run) and to lightItemCount (where
        // CreateGround stops forcing solid tiles and clears isItem).
        lightCount += Constants.LightItemCount;
        lightItemCount += Constants.LightItemCount;
        Guide.SetActive(false);
        MasterAudio.PlaySound("fast");

        // If a run is already going, the larger lightCount simply keeps its loop going longer.
        if (!lightMoving)
        {
            StartCoroutine(LightMove(Constants.JumpLight));
        }
    }

    /// <summary>
    /// Acts only on press-down. It hops one tile, and in help mode it is refused unless help
    /// expects the right button.
    /// </summary>
    private void RightTouch(GameObject obj, bool status)
    {
		if (status && gameOver == false) 
        {
			if(isHelp && !isHelpRight)
			{
				return;
			}
			if(animating || lightMoving)
            {
                return;
            }
			if(!isHelp)
			{
            	Guide.SetActive(false);		
			}
			mAnimator.SetTrigger("jump");
			// GroundMove runs its first GroundAnimation before yielding, which already advances
			// currentCharactorIndex. The index read below is therefore the tile landed on.
			StartCoroutine(GroundMove(Constants.JumpNormal));

            GameObject groundObj = (GameObject)groundArrayList[currentCharactorIndex];

            bool renderer = groundObj.GetComponent<MeshRenderer>().enabled;
            if (renderer)
            {
                MasterAudio.PlaySound("jump");
                SaveGold(groundObj);
                Light(groundObj);
            }
            else
            {
                StartCoroutine(GameOver());
            }
		}
	}

    /// <summary>
    /// Acts only on press-down. It hops two tiles, and in help mode it is refused unless help
    /// expects the left button.
    /// </summary>
    private void LeftTouch(GameObject obj, bool status)
    {
		if (status && gameOver == false) 
        {
			if(isHelp && isHelpRight)
			{
				return;
			}
			if(animating || lightMoving) 
            {
				return;
			}			
			if(!isHelp)
			{
				Guide.SetActive(false);		
			}
			Animating();
			mAnimator.SetTrigger("longjump");
			// Only the first of GroundMove's two steps has run by the next line, so index + 1 is
			// the tile where the second step lands. Only that landing tile is checked, so the
			// skipped tile may be a gap.
			StartCoroutine(GroundMove(Constants.JumpLong));

            GameObject groundObj = (GameObject)groundArrayList[currentCharactorIndex + 1];

            bool renderer = groundObj.GetComponent<MeshRenderer>().enabled;
            if (renderer)
            {
                MasterAudio.PlaySound("longjump");
                SaveGold(groundObj);
                Light(groundObj);
            }
            else
            {
                StartCoroutine(GameOver());
            }
        }
	}

    /// <summary>
    /// If the tile holds gold, it shrinks the coin, floats a "+n" label and adds n to this round's
    /// saved gold. Totals are only committed in GameOver.
    /// </summary>
    private void SaveGold(GameObject groundObj)
    {
        if (groundObj.GetComponent<GroundManager>().isGold)
        {
            GameObject gold = groundObj.GetComponent<GroundManager>().gold;
            TweenScale ts = gold.GetComponent("TweenScale") as TweenScale;
            ts.from = new Vector3(1, 1, 1);
            ts.to = new Vector3(0, 0, 0);
            ts.ResetToBeginning();
            ts.duration = 0.5f;
            ts.enabled = true;

            TweenPosition tp = SaveGoldLabelObj.GetComponent("TweenPosition") as TweenPosition;
            tp.from = new Vector3(-10, 500, 0);
            tp.to = new Vector3(-10, 600, 0);
            tp.ResetToBeginning();
            tp.duration = 0.5f;
            tp.enabled = true;

            TweenAlpha ta = SaveGoldLabelObj.GetComponent("TweenAlpha") as TweenAlpha;
            ta.from = 1;
            ta.to = 0;
            ta.ResetToBeginning();
            ta.duration = 0.5f;
            ta.enabled = true;

            int goldCount = DataUtil.GetSaveGold();
            // The score was already incremented by the hop, so it is at least 1. Score 1 to 50
            // gives 1, 51 gives 2, and 120 gives ceil(2.4) = 3.
            int addCount = (Mathf.CeilToInt(float.Parse(score.text) / 50));
            goldCount += addCount;
            SaveGoldLabelObj.GetComponent<UILabel>().text = "+" + addCount.ToString();
            DataUtil.SetSaveGold(goldCount);

			MasterAudio.PlaySound("gold");
        }
    }
	
	/// <summary>
	/// Runs at every multiple of 10 points. Starting from 1 second, steps of 0.025 reach 0.5 after
	/// about 20 calls (around score 200), and steps of 0.01 reach 0.2 after about 30 more. Steps of
	/// 0.001 continue until the value drops below about 0.157, after which it stays fixed. Float
	/// rounding makes these boundaries approximate.
	/// </summary>
	private void LevelBalance()
    {
		if(int.Parse(score.text) % 10 == 0 && int.Parse(score.text) != 0)
		{
			Debug.Log ("scroe:" + removeGroundSec);
			
			if(removeGroundSec > 0.5f)
			{
				removeGroundSec -= 0.025f;
			}
			else if(removeGroundSec > 0.2f)
			{
				removeGroundSec -= 0.01f;
			}
			else if(removeGroundSec >= 0.1569998f)
			{
				removeGroundSec -= 0.001f;	
			}
			else
			{
				
			}
			Debug.Log ("removeGroundSec" + removeGroundSec);
		}
	}
	
	/// <summary>
	/// Setting gameOver happens before the first yield, so input stops at once and AutoGround exits
	/// after its current wait.
	/// </summary>
	private IEnumerator	GameOver()
    {
		MasterAudio.StopBus("Bg");
		MasterAudio.PlaySound("die");
		
		gameOver = true;
		
		// The character spins a full turn on y in 0.5 seconds, then after 1 second tips 180
		// degrees on z.
		TweenRotation tr = charactor.GetComponent("TweenRotation") as TweenRotation;
		Vector3 eulerAngles = charactor.transform.localRotation.eulerAngles;
		
		tr.from = eulerAngles;
		eulerAngles.y -= 360;
		tr.to = eulerAngles;
		tr.ResetToBeginning();
		tr.duration = 0.5f;
		tr.enabled = true;
		
		yield return new WaitForSeconds(1);
		
		TweenRotation tr2 = charactor.GetComponent("TweenRotation") as TweenRotation;
		eulerAngles = charactor.transform.localRotation.eulerAngles;
		tr.from = eulerAngles;
		eulerAngles.z -= 180;
		tr2.to = eulerAngles;
		tr2.ResetToBeginning();
		tr2.duration = 0.1f;
		tr2.enabled = true;
		yield return new WaitForSeconds(0.2f);
		
		MasterAudio.PlaySound("camera");
		
		
		
		string	fileName = Application.persistentDataPath + "/" + "screenshot.png";
		
		// Arguments are x, y, width, height and path; both x and y are built from the screen
		// width. At 1080 by 1920 this gives x 270, y 270, width 540 and height 960.
		snapShot.CaptureAndSaveAtPath ((Screen.width / 2) - (Screen.width /4), (Screen.width / 2) - (Screen.width /4),
		                               (Screen.width / 2), (Screen.height / 2), fileName);
		
		
		// The capture path is saved under the key "file".
		PlayerPrefs.SetString("file", fileName);
		PlayerPrefs.Save();
		
		
		yield return new WaitForSeconds(0.6f);
		
		// The character drops 5000 units over 0.8 seconds. Everything permanent is committed in
		// the finish callback, just before the scene reloads.
		TweenPosition tp = charactor.GetComponent("TweenPosition") as TweenPosition;
		Vector3 position = charactor.transform.localPosition;
		
		tp.from = position;
		position.y -= 5000;
		tp.to = position;
		tp.ResetToBeginning();
		tp.duration = 0.8f;
		tp.enabled = true;
		tp.AddOnFinished(() =>
		{
			DataUtil.SetTotalGold(DataUtil.GetTotalGold() + DataUtil.GetSaveGold());
			
			DataUtil.SetScore(int.Parse(score.text));
			DataUtil.SetTotalScore(DataUtil.GetTotalScore() + int.Parse(score.text));

			// GetScore was just set to this round's score, so this compares the round against the
			// old best.
			if(DataUtil.GetBest() < DataUtil.GetScore())
			{
				DataUtil.SetBest(int.Parse(score.text));
				GooglePlayGame.Instance.ReportScore(DataUtil.GetBest());
			}
			
			// These checks repeat every game over for each threshold already reached.
			if(DataUtil.GetBest() >= 50)
			{
				GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Score50);
			}
			if(DataUtil.GetBest() >= 100)
			{
				GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Score100);
			}
			if(DataUtil.GetBest() >= 300)
			{
				GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Score300);
			}
			if(DataUtil.GetBest() >= 600)
			{
				GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Score600);
			}
			
			if(DataUtil.GetTotalScore() >= 5000)
			{
				GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Total5000);
			}
			if(DataUtil.GetTotalScore() >= 10000)
			{
				GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Total10000);			}
			if(DataUtil.GetTotalScore() >= 30000)
			{
				GooglePlayGame.Instance.unAchievement(GooglePlayGame.Instance.Total30000);
			}

            ResetScene();
		});
	}

    /// <summary>
    /// Reloading GameScene rebuilds the scene, so every per-round field starts again from its
    /// initial value.
    /// </summary>
    public void ResetScene()
    {
		
		Application.LoadLevel("GameScene");
		
	}
	
	private IEnumerator Animating()
    {
		animating = true;
		yield return new WaitForSeconds(Constants.AnimationSec);
	}
	
	/// <summary>
	/// Runs one step. It adds a point, may speed up auto-sinking, and moves the pooling holder one
	/// GroundWidth on x and z, opposite to the direction of the tile stood on. It then turns the
	/// character, advances currentCharactorIndex and returns the tween duration that callers wait
	/// on.
	/// </summary>
	private float GroundAnimation(int JumpType)
    {
		score.text = (int.Parse(score.text) + 1).ToString();
		LevelBalance();

        TweenPosition position = poolingSystem.GetComponent<TweenPosition>();
		
		Vector3 holderPosition = poolingSystem.transform.localPosition;
        position.from = holderPosition;

        int jumpValue = 0;

        // Looks two tiles ahead. A solid tile means a single right hop is next; a hidden one means
        // the left hop, which jumps the gap.
        if (isHelp)
        {
            GameObject groundFar = (GameObject)groundArrayList[currentCharactorIndex + 2];

            bool renderer = groundFar.GetComponent<MeshRenderer>().enabled;

            if (renderer)
            {
                SettingHelp(true);
            }
            else
            {
                SettingHelp(false);
            }
        }


        // This local hides the field. It is the stood-on tile's stored direction, which is the
        // direction the following tile was placed in. For RightUp the next tile sits at
        // +GroundWidth on x and z, so the holder moves -GroundWidth on both. Unknown values fall
        // back to RightUp.
        int currentDirection = ((GameObject)groundArrayList[currentCharactorIndex]).GetComponent<GroundManager>().groundDirection;

        if (currentDirection == Constants.RightUp)
        {
			
			holderPosition.x -= Constants.GroundWidth;
            holderPosition.z -= Constants.GroundWidth;
        }
        else if(currentDirection == Constants.RightDown)
        {
			
			holderPosition.x -= Constants.GroundWidth;
            holderPosition.z += Constants.GroundWidth;
        }
        else if(currentDirection == Constants.LeftUp)
        {
			holderPosition.x += Constants.GroundWidth;
            holderPosition.z -= Constants.GroundWidth;
        }
        else if (currentDirection == Constants.LeftDown)
        {
			holderPosition.x += Constants.GroundWidth;
            holderPosition.z += Constants.GroundWidth;
        }
        else
        {
			holderPosition.x -= Constants.GroundWidth;
            holderPosition.z -= Constants.GroundWidth;
        }

        RotationCharactor(currentDirection);

        currentCharactorIndex++;

        position.to = holderPosition;
        position.ResetToBeginning();

        position.enabled = true;

        // A long jump uses 0.05 seconds for each of its two steps. Light steps use 0.035 seconds
        // during an item run, otherwise LightAnimationSec.
        if (JumpType == Constants.JumpNormal)
        {
            position.duration = Constants.AnimationSec;
        }
        else if (JumpType == Constants.JumpLong)
        {
            position.duration = 0.05f;
        }
        else if(JumpType == Constants.JumpLight)
        {

            // Light steps have no touch handler, so pickups are collected here. If the run ends on
            // a hidden tile, one extra normal hop is scheduled after 0.15 seconds.
            GameObject groundObj = (GameObject)groundArrayList[currentCharactorIndex];

           
            if(isItem)
            {
                position.duration = 0.035f;
            }
            else
            {
                position.duration = Constants.LightAnimationSec;
            }
           

            SaveGold(groundObj);
            Light(groundObj);

            if(!groundObj.GetComponent<MeshRenderer>().enabled && lightCount == 0)
            {
                StartCoroutine(OneMoreJump(Constants.JumpLight));
            }
        }
		
		return position.duration;
	}
	
	/// <summary>
	/// After a 0.15 second pause, it hops one more tile as a normal jump and collects any pickups
	/// on the new tile.
	/// </summary>
	private IEnumerator OneMoreJump(int JumpType)
    {
		yield return new WaitForSeconds(0.15f);

        StartCoroutine(GroundMove(Constants.JumpNormal));

        GameObject groundObj = (GameObject)groundArrayList[currentCharactorIndex];
		
        SaveGold(groundObj);
        Light(groundObj);
	}
	
	/// <summary>
	/// Collecting a light pickup adds 10 automatic hops. During an item run it also moves
	/// lightItemCount forward by 10, so the forced-solid range keeps pace.
	/// </summary>
	private void Light(GameObject groundObj)
    {
        if (groundObj.GetComponent<GroundManager>().isLight)
        {
	
			GameObject light = groundObj.GetComponent<GroundManager>().light;
            TweenScale ts = light.GetComponent("TweenScale") as TweenScale;
            ts.from = new Vector3(1, 1, 1);
            ts.to = new Vector3(0, 0, 0);
            ts.ResetToBeginning();
            ts.duration = 0.5f;
            ts.enabled = true;

            lightCount += 10;
            

            if(isItem){
                lightItemCount += 10;
            }
           

            MasterAudio.PlaySound("fast");

            if(!lightMoving)
            {
                StartCoroutine(LightMove(Constants.JumpLight));
            }
        }
    }
	
	/// <summary>
	/// Each pass waits one step length, then takes one hop off lightCount and performs it. Pickups
	/// gained during the run add to lightCount and lengthen the loop.
	/// </summary>
	private IEnumerator LightMove(int JumpType)
    {
        LightParticle.SetActive(true);
		lightMoving = true;
		yield return new WaitForSeconds(0.1f);
        while (lightCount != 0)
        {
            float sec = 0;
            if(isItem)
            {
               sec = 0.035f;
            }
            else
            {
                sec = Constants.LightAnimationSec;
            }
            

            yield return new WaitForSeconds(sec);
			
			lightCount -= 1;
            GroundAnimation(JumpType);
        }
        yield return new WaitForSeconds(0.1f);
		lightMoving = false;
        LightParticle.SetActive(false);
        mAnimator.SetTrigger("idle");
	}
	
	/// <summary>
	/// The first step runs before any yield, so callers see the advanced index as soon as
	/// StartCoroutine returns. animating stays set until all steps have finished, and a long jump
	/// performs a second step after the first one's duration.
	/// </summary>
	private IEnumerator	GroundMove(int JumpType)
    {
        float duration = GroundAnimation(JumpType);
        
        animating = true;

        yield return new WaitForSeconds(duration);

        if (JumpType == Constants.JumpLong)
        {
            duration = GroundAnimation(JumpType);

            yield return new WaitForSeconds(duration);

        }

        animating = false;

        mAnimator.SetTrigger("idle");
    }
	
	/// <summary>
	/// Each interval sinks the oldest tile and shifts the index down. At -1 the tile under the
	/// character was removed, which ends the game. removeGroundSec is read on each pass, so
	/// LevelBalance changes take effect at the next wait.
	/// </summary>
	private IEnumerator AutoGround()
    {
        isAutoGround = true;
        while (gameOver == false)
        {
            yield return new WaitForSeconds(removeGroundSec);

            GameObject ground = (GameObject)groundArrayList[0];

            GroundAnimation(ground, 1);
            groundArrayList.RemoveAt(0);

            currentCharactorIndex--;

            if (currentCharactorIndex == -1)
            {
                StartCoroutine(GameOver());
            }
        }
        yield return null;
    }

	/// <summary>
	/// Loads the saved character prefab, saving "GIRL" as the choice when none is stored. The
	/// character spawns under UI3D at height 40 facing 45 degrees, the RightUp heading.
	/// </summary>
	private void CreateCharactor()
	{
		string	selectCharactorName = "GIRL";
		
		if(DataUtil.GetSelectCharactorName() == null || DataUtil.GetSelectCharactorName() == string.Empty)
		{
			DataUtil.SetSelectCharactorName(selectCharactorName);
		}
		else
		{
			selectCharactorName = DataUtil.GetSelectCharactorName();
		}
		
		charactor = NGUITools.AddChild(UI3D, Resources.Load<GameObject>("Prefab/Charactor/" + selectCharactorName));
		charactor.transform.localPosition 	= new Vector3 (0, 40, 0);
		charactor.transform.localRotation 	= Quaternion.Euler (new Vector3 (0, 45, 0));

		// Disabled tweens are added here for GameOver to drive later.
		TweenPosition tp = charactor.AddComponent<TweenPosition>();
		tp.enabled = false;

		TweenRotation tr = charactor.AddComponent<TweenRotation>();
		tr.enabled = false;

		// The Animator goes on the prefab's first child, so each character prefab needs at least
		// one child.
		var child = charactor.transform.GetChild (0).gameObject;

		mAnimator = child.AddComponent<Animator>();

		mAnimator.runtimeAnimatorController = charactorAnimator;
	}

    /// <summary>
    /// Type 0 raises the tile from y -1800 to 0. Type 1 sinks it to -1800, returns its pickups to
    /// the pool at once and returns the tile when the tween finishes. Any other type sinks without
    /// despawning.
    /// </summary>
    private void GroundAnimation(GameObject groundObj, int type)
    {
        TweenPosition position = groundObj.GetComponent<TweenPosition>();

        Vector3 groundPosition = groundObj.transform.localPosition;

        if (type == 0)
        {
            groundPosition.y = -1800;
        }

        position.from = groundPosition;

        if (type == 0)
        {
            groundPosition.y = 0;
        }
        else
        {
            groundPosition.y = -1800;
        }

        position.to = groundPosition;
        position.ResetToBeginning();

        if (isItem)
        {
            position.duration = 0.25f;
        }
        else
        {
            position.duration = Constants.GroundAnimationSec;
        }

        position.enabled = true;

        if (type == 1)
        {
            if (groundObj.GetComponent<GroundManager>().isGold)
            {
                groundObj.GetComponent<GroundManager>().gold.DestroyAPS();
            }
            if (groundObj.GetComponent<GroundManager>().isLight)
            {
                groundObj.GetComponent<GroundManager>().light.DestroyAPS();
            }
            position.AddOnFinished(() =>
            {
                groundObj.DestroyAPS();
            });
        }
    }
	
	/// <summary>
	/// Spawns a coin at the tile and links it through GroundManager, so SaveGold and tile removal
	/// can find it. The reused scale tween is reset to a 1-to-1 span and disabled, then the coin
	/// rises from -1800 to 40 over 0.5 seconds.
	/// </summary>
	private void CreateGold(GameObject groundObj)
    {
        Vector3 startPosition = groundObj.transform.localPosition;
		
        GameObject gold = poolingSystem.InstantiateAPS("gold", startPosition, Quaternion.Euler(new Vector3(0, 0, 0)));

		gold.transform.localScale   = new Vector3(1, 1, 2);
        groundObj.GetComponent<GroundManager>().isGold = true;
        groundObj.GetComponent<GroundManager>().gold = gold;

		TweenScale ts = gold.GetComponent("TweenScale") as TweenScale;
		ts.from = new Vector3(1, 1, 1);
		ts.to = new Vector3(1, 1, 1);
		ts.ResetToBeginning();
		ts.duration = 0.00001f;
		ts.enabled = false;
        
		TweenPosition position = gold.GetComponent<TweenPosition>();

        startPosition.y = -1800;

        position.from = startPosition;

        startPosition.y = 40;

        position.to = startPosition;
        position.ResetToBeginning();

        position.duration = 0.5f;

        position.enabled = true;
    }
	
	/// <summary>
	/// Does the same as CreateGold, but for a light pickup.
	/// </summary>
	private void CreateLight(GameObject groundObj)
    {
        Vector3 startPosition = groundObj.transform.localPosition;
		
        GameObject	light = poolingSystem.InstantiateAPS("light", startPosition, Quaternion.Euler(new Vector3(0, 0, 0)));

		light.transform.localScale  = new Vector3(1, 1, 1.5f);
        groundObj.GetComponent<GroundManager>().isLight = true;
        groundObj.GetComponent<GroundManager>().light = light;
        
		TweenScale ts = light.GetComponent("TweenScale") as TweenScale;
		ts.from = new Vector3(1, 1, 1);
		ts.to = new Vector3(1, 1, 1);
		ts.ResetToBeginning();
		ts.duration = 0.00001f;
		ts.enabled = false;
		
		TweenPosition position = light.GetComponent("TweenPosition") as TweenPosition;

        startPosition.y = -1800;

        position.from = startPosition;

        startPosition.y = 40;

        position.to = startPosition;
        position.ResetToBeginning();

        position.duration = 0.5f;

        position.enabled = true;
    }
	
	/// <summary>
	/// Sets the layer on the object and every descendant; CreateBestStar uses it to put the star on
	/// UI3D's layer.
	/// </summary>
	void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
	
	/// <summary>
	/// Spawns the star 800 units above the tile that would beat the best. It is parented to the
	/// pooling holder so it moves with the tiles, and it loops a full turn each second starting
	/// from the character's rotation.
	/// </summary>
	private void CreateBestStar(GameObject groundObj)
    {
        Vector3 startPosition = groundObj.transform.localPosition;
		
		star = Instantiate(Resources.Load<GameObject>("Prefab/BackgroundObject/STAR")) as GameObject;
		star.transform.parent 				= poolingSystem.transform;
		star.transform.localPosition 		= new Vector3(startPosition.x, 800, startPosition.z);
		star.transform.localScale 			= new Vector3(1, 1, 1.5f);
		
		SetLayerRecursively(star, UI3D.layer);
		
		TweenRotation tr = star.AddComponent<TweenRotation>();
		Vector3 ro = charactor.transform.localRotation.eulerAngles;
		
		tr.from = ro;
		ro.y = ro.y - 360 ;
		tr.to = ro;
		tr.ResetToBeginning();
		tr.duration = 1;
		tr.enabled = true;
		tr.style = UITweener.Style.Loop;
    }
	
	private IEnumerator CreateGround()
    {
        GameObject ground = null;

        // Each new tile sits one GroundWidth diagonal from currentGround in the current direction.
        // Any value outside these five leaves ground null.
        if(currentDirection == Constants.NONE)
        {
            ground = poolingSystem.InstantiateAPS("ground", new Vector3(0, 0, 0), Quaternion.Euler(new Vector3(0, 45, 0)));
        }
        else if (currentDirection == Constants.RightUp)
        {
            ground = poolingSystem.InstantiateAPS("ground", new Vector3(currentGround.transform.localPosition.x + Constants.GroundWidth, currentGround.transform.localPosition.y, currentGround.transform.localPosition.z + Constants.GroundWidth)
			                                      , Quaternion.Euler(new Vector3(0, 45, 0)));
        }
        else if (currentDirection == Constants.RightDown)
        {

            ground = poolingSystem.InstantiateAPS("ground", new Vector3(currentGround.transform.localPosition.x + Constants.GroundWidth, currentGround.transform.localPosition.y, currentGround.transform.localPosition.z - Constants.GroundWidth)
			                                      , Quaternion.Euler(new Vector3(0, 45, 0)));
        }
        else if (currentDirection == Constants.LeftUp)
        {
            ground = poolingSystem.InstantiateAPS("ground", new Vector3(currentGround.transform.localPosition.x - Constants.GroundWidth, currentGround.transform.localPosition.y, currentGround.transform.localPosition.z + Constants.GroundWidth)
			                                      , Quaternion.Euler(new Vector3(0, 45, 0)));
        }
        else if (currentDirection == Constants.LeftDown)
        {
            ground = poolingSystem.InstantiateAPS("ground", new Vector3(currentGround.transform.localPosition.x - Constants.GroundWidth, currentGround.transform.localPosition.y, currentGround.transform.localPosition.z - Constants.GroundWidth)
			                                      , Quaternion.Euler(new Vector3(0, 45, 0)));
        }
		
		GroundAnimation(ground, 0);
		
		groundCount++;
		ground.name = "ground" + groundCount;
		ground.transform.localScale = new Vector3(Constants.GroundScaleWidth, 60, Constants.GroundScaleWidth);

        // Clears the despawn callback left from an earlier type 1 sink, so a reused tile is not
        // returned to the pool when its rise ends.
        ground.GetComponent<TweenPosition>().onFinished.Clear();

        MeshRenderer renderer = ground.GetComponent<MeshRenderer>();

        renderer.sharedMaterial = GroundMaterial;
		
        // During the item range tiles are forced solid. After a solid tile, and once more than 10
        // tiles exist, there is a 1-in-4 chance of a gap; otherwise the tile is solid. A gap is
        // always followed by a solid tile, so this rule never makes two gaps in a row.
        if(isItem && lightItemCount <= groundCount && lightItemCount + 10 >= groundCount)
        {
            ground.GetComponent<MeshRenderer>().enabled = true;
        }
        else if (currentGround != null && currentGround.GetComponent<MeshRenderer>().enabled)
        {
			if(groundCount > 10)
			{
				int rand = Random.Range (0, 4);
                if (rand == 0)
                {
                    ground.GetComponent<MeshRenderer>().enabled = false;
                }
                else
                {
                    ground.GetComponent<MeshRenderer>().enabled = true;
                }
			}
			else
			{
				ground.GetComponent<MeshRenderer>().enabled = true;
			}
        }
        else
        {
            ground.GetComponent<MeshRenderer>().enabled = true;
        }

        // For example, with lightItemCount 30, tiles 30 to 40 are forced solid and isItem clears
        // as tile 40 is made.
        if (lightItemCount + 10 <= groundCount)
        {
            isItem = false;
        }
		
		// In help mode this fixed pattern overrides the random choice. Tiles 6, 13, 17, 20 and 25
		// are hidden and every other tile below 30 is solid; from tile 30 on, the random result
		// stands.
		if(isHelp)
		{
			if(groundCount < 5)
			{
				ground.GetComponent<MeshRenderer>().enabled = true;	
			}	
		    else if(groundCount == 6)
			{
				ground.GetComponent<MeshRenderer>().enabled = false;	
			}
			else if(groundCount < 12)
			{
				ground.GetComponent<MeshRenderer>().enabled = true;	
			}
			else if(groundCount == 13)
			{
				ground.GetComponent<MeshRenderer>().enabled = false;	
			}
			else if(groundCount < 16)
			{
				ground.GetComponent<MeshRenderer>().enabled = true;	
			}
			else if(groundCount == 17)
			{
				ground.GetComponent<MeshRenderer>().enabled = false;	
			}
			else if(groundCount < 19)
			{
				ground.GetComponent<MeshRenderer>().enabled = true;	
			}
			else if(groundCount == 20)
			{
				ground.GetComponent<MeshRenderer>().enabled = false;	
			}
			else if(groundCount < 24)
			{
				ground.GetComponent<MeshRenderer>().enabled = true;	
			}
			else if(groundCount == 25)
			{
				ground.GetComponent<MeshRenderer>().enabled = false;	
			}
			else if(groundCount < 30)
			{
				ground.GetComponent<MeshRenderer>().enabled = true;	
			}
		}
		
        // Clears pickup links that a pooled tile may carry from earlier use.
        ground.GetComponent<GroundManager>().isGold = false;
        ground.GetComponent<GroundManager>().gold = null;
        ground.GetComponent<GroundManager>().isLight = false;
        ground.GetComponent<GroundManager>().light = null;

        if ((isItem && lightItemCount <= groundCount && lightItemCount + 10 >= groundCount))
        {
            //아이템 O
            //뭘만들어도 재미없으니까 만들지 말자
        }
        else if (!isHelp && ground.GetComponent<MeshRenderer>().enabled && groundCount > 10)
        {
            //아이템 X
            int rand = Random.Range(0, Constants.RandGoldCount);
            if (rand == 0)//6%
            {
                CreateGold(ground);
            }
            else
            {
                rand = Random.Range(0, Constants.RandLightCount);
                if (rand == 0)//3%
                {
                    CreateLight(ground);
                }
            }

        }
		
		// Places the star on tile best + 1, the hop that beats the stored best.
		if(DataUtil.GetBest() != 0 && groundCount == (DataUtil.GetBest() + 1))
		{
			CreateBestStar(ground);
		}
		
		// The integer range excludes the upper value: 8 to 15 for the first 200 tiles, then 6 to
		// 9. For example, score 24 with randConner 12 triggers a turn.
		int randConner = 0;
		if(groundCount <= 200)
		{
			randConner = Random.Range (8, 16);
		}
		else
		{
			randConner = Random.Range (6, 10);	
		}
		
		if(int.Parse(score.text) % randConner == 0 && int.Parse(score.text) != 0 && preDirection == Constants.NONE)
		{
			preDirection = Constants.NONE;
			// The new heading is any of 0 to 3 except the exact reverse of the current one, and it
			// may repeat the current one.
			if(currentDirection == Constants.RightUp)
			{
				currentDirection = Random.Range (0, 4);
				while(currentDirection == Constants.LeftDown)
				{
					currentDirection = Random.Range (0, 4);
				}
			}
			else if(currentDirection == Constants.RightDown)
			{
				currentDirection = Random.Range (0, 4);
				while(currentDirection == Constants.LeftUp)
				{
					currentDirection = Random.Range (0, 4);
				}
			}
			else if(currentDirection == Constants.LeftUp)
			{
				currentDirection = Random.Range (0, 4);
				while(currentDirection == Constants.RightDown)
				{
					currentDirection = Random.Range (0, 4);
				}
			}
			else if(currentDirection == Constants.LeftDown)
			{
				currentDirection = Random.Range (0, 4);
				while(currentDirection == Constants.RightUp)
				{
					currentDirection = Random.Range (0, 4);
				}
			}
			preDirection = currentDirection;
		}
		else
		{
			preDirection = Constants.NONE;
		}
		
        // The tile keeps the direction of the tile after it; GroundAnimation reads it to move
        // toward that next tile.
        ground.GetComponent<GroundManager>().groundDirection = currentDirection;
        
		groundArrayList.Add(ground);
		
		currentGround = ground;

        // This only delays the end of the coroutine; the tile is already in the list.
        yield return new WaitForSeconds(0.04f);		
	}
	
	/// <summary>
	/// Faces the character along the step direction at 45, 135, -45 or -135 degrees. Any other
	/// value leaves its rotation unchanged.
	/// </summary>
	private void RotationCharactor(int direction)
    {
		if(direction == Constants.RightUp)
		{
			charactor.transform.localRotation = Quaternion.Euler(new Vector3(0, 45, 0));		
		}		
		else if(direction == Constants.RightDown)
		{
			charactor.transform.localRotation = Quaternion.Euler(new Vector3(0, 135, 0));		
		}		
		else if(direction == Constants.LeftUp)
		{
			charactor.transform.localRotation = Quaternion.Euler(new Vector3(0, -45, 0));		
		}		
		else if(direction == Constants.LeftDown)
		{
			charactor.transform.localRotation = Quaternion.Euler(new Vector3(0, -135, 0));		
		}		
	}
}
