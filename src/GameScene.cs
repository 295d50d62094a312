/*
 * Runs the mine grid scene. It restores any saved in-progress game from GameState, shows the mine
 * counter and the running timer, and wires the reset and function buttons. The public OnMineMark,
 * GameStart, GameOver and GameWin entry points play sounds, toggle ads and store results through
 * RecordUtil and DataUtil. The timer and mine count live in the shared GameState, which is saved
 * when the scene is destroyed.
 */
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine;
using Umeng;

public class GameScene : EBehaviour
{
	//SINGLETON
	private SettingUtil settingUtil;
	private RecordUtil recordUtil;
	private DataUtil dataUtil;
	private AudioUtil audioUtil;
	private AdUtil adUtil;

	public GridManager gridManager;

	public Button freshBtn; //重置按钮
	public AudioSource freshSound;
	public Button funcBtn; //定位按钮
	public AudioSource findSound;
	public AudioSource locateSound;
	public AudioSource winSound;
	public AudioSource overSound;

	public Text minesTxt; //剩余雷数
	public Text timeTxt; //游戏计时

	private GameState gameState;

	private void Start()
	{
		prevScene = "LevelScene";

		//GEME STATE
		settingUtil = SettingUtil.GetInstance();
		recordUtil = RecordUtil.GetInstance();
		dataUtil = DataUtil.GetInstance();
		audioUtil = AudioUtil.GetInstance();
		adUtil = AdUtil.GetInstance();

		gameState = GameState.GetInstance();
		gameState.Load();
		SetMinesLeft(gameState.minesLeft);
		SetTimePassed(gameState.timePassed);
		// A loaded game that was already running resumes with its banner shown.
		if (gameState.countBegan)
		{
			adUtil.ShowBanner();
		}
		
		//FRESH BUTTON
		freshBtn.onClick.AddListener(FreshGame);

		//FUNCTION BUTTON
		Gesture funcGst = funcBtn.GetComponent<Gesture>();
		// One button handles three gestures: a click locates, a hold finds, and a double-click
		// pauses with an interstitial.
		funcGst.onClick = LocateOperated;
		funcGst.onHold = FindUnoperated;
		funcGst.onDblclick = GamePaused;
    }

    private void Update()
    {
        if (gameState.countBegan)
        {
			// The timer advances only while a game is running, so it freezes after a win, a loss
			// or a reset.
			SetTimePassed(gameState.timePassed + Time.deltaTime);
        }

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Ads are dismissed before base.Update handles Escape and loads LevelScene.
			adUtil.HideBanner();
			adUtil.CancelInterstitial();
		}

		base.Update();
    }

	private void OnDestroy()
	{
		// GameState writes only while countBegan is set, so a finished game leaves no save.
		gameState.Save();
	}

	public void OnMineMark(bool isMarked)
	{
		// A new mark lowers the displayed count and an unmark raises it; no bound is applied.
		SetMinesLeft(isMarked ? gameState.minesLeft - 1 : gameState.minesLeft + 1);
	}

	private void SetMinesLeft(int num)
	{
		gameState.minesLeft = num;
		// Padded to three digits, e.g. 7 shows as 007.
		minesTxt.text = gameState.minesLeft.ToString("000");
	}

	private void SetTimePassed(float seconds)
	{
		gameState.timePassed = seconds;
		timeTxt.text = gameState.timePassed.ToString("000.00");
	}

	private void FreshGame()
	{
		audioUtil.PlayAudioSource(freshSound);
		//BOOLS
		gameState.countBegan = false;
		//NUMS
		SetMinesLeft(settingUtil.gridMines);
		// countBegan is cleared first, so Update stops advancing the timer before it is zeroed and
		// the grid is reset.
		SetTimePassed(0);
		gridManager.ResetGrids();
    }

	private void LocateOperated()
	{
        //UMENG 点击插入
        Analytics.Event("GridFunc", "LocateOperated");

		if (gridManager.LocateOperated())
		{
			audioUtil.PlayAudioSource(locateSound);
		}
	}

	private void FindUnoperated()
	{
		//UMENG 长按插入
		Analytics.Event("GridFunc", "FindUnoperated");

		if (gridManager.FindUnoperated())
		{
			audioUtil.PlayAudioSource(findSound);
		}
	}

	private void GamePaused()
	{
		//UMENG 暂停
		Analytics.Event("GridFunc", "GamePaused");

		adUtil.ShowInterstitial();
	}

	//EXTERNAL

	public void GameStart()
	{
        //UMENG 开始游戏
        GA.StartLevel(settingUtil.GetLevelSelected().ToString());

		// From here Update advances the timer.
		gameState.countBegan = true;
		adUtil.ShowBanner();
		adUtil.CancelInterstitial();
    }

	public void GameOver()
	{
		//UMENG 游戏失败
		GA.FailLevel(settingUtil.GetLevelSelected().ToString());

		//AUDIO
		audioUtil.PlayAudioSource(overSound);

		//VIBRATE
		VibrateUtil.GetInstance().Vibrate();

		//AD
		adUtil.HideBanner();

		//BOOLS
		gameState.countBegan = false;

		//DATA UTIL
		dataUtil.UpdateData((int)gameState.timePassed, gridManager.gridCmpl);
	}

	public void GameWin()
	{
		//UMENG 游戏成功
		GA.FinishLevel(settingUtil.GetLevelSelected().ToString());
		
		//AD
		adUtil.HideBanner();
		// Random.Range(0, 10) returns 0 to 9, so the chance is (level*2+4)/10: 40% at level 0, 60%
		// at level 1, 80% at level 2, and certain at level 3.
		if (UnityEngine.Random.Range(0, 10) <= settingUtil.GetLevelSelected() * 2 + 3)
		{
			StartCoroutine(ShowAd(1.5f));
		}

		//AUDIO
		audioUtil.PlayAudioSource(winSound);

		//BOOLS
		gameState.countBegan = false;
		// A zero mine count also lets ShowAd tell later that the win screen is still up.
		SetMinesLeft(0);

		//RECORD UTIL
		DateTime date = DateTime.Now;
		string dateStr = string.Format("{0:D2}/{1:D2}/{2:D4}", date.Month, date.Day, date.Year);
		// The record keeps the timer text as shown, e.g. 012.34, with a month/day/year date.
		recordUtil.AddRecord(timeTxt.text, dateStr);

		//DATA UTIL
		dataUtil.UpdateData((int)gameState.timePassed, gridManager.gridCmpl);
    }

	//RETURN GAME OVER OR WIN
	private IEnumerator ShowAd(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		// After the delay the ad shows only if no new game has started and the count is still the
		// zero that GameWin set; a reset restores the count, so no ad appears.
		if (!gameState.countBegan && gameState.minesLeft == 0)
		{
			adUtil.ShowInterstitial();
		}
	}

	//WARNING: SEND THROUGH PLATFORM DEPENDENT COMPILATION IN ANDROID ON IOS
	private void GetEvent(string eventStr)
	{
		// Disabling the component stops Update, which freezes the timer while the interstitial is
		// up, and it also fires the page-end report from OnDisable; re-enabling undoes both.
		if (eventStr == "ShowInterstitial")
		{
			adUtil.HideBanner();
			enabled = false;
		}
		else if (eventStr == "CloseInterstitial")
		{
			adUtil.ShowBanner();
			enabled = true;
		}
	}
}
