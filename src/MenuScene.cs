/*
 * Wires the main menu buttons to scene loads through SceneUtil, and each button also logs its
 * choice to analytics and plays the button sound. The continue button is hidden unless GameState
 * reports that a save exists. Update handles double-back-to-exit. The first Escape sets exit and
 * starts a coroutine that shows a native toast and clears the flag after 2 s, and a second Escape
 * within that time quits. Feedback opens a native screen through AndroidUtil after a 0.5 s wait
 * instead of loading a scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

using Umeng;

public class MenuScene : EBehaviour {
	private bool exit;

	public AudioSource btnSound;                         //按钮音效
	public Button startBtn, contBtn, rankBtn;            //菜单按钮
	public Button dataBtn, helpBtn, settingBtn, advBtn;  //菜单按钮

	// Use this for initialization
	void Start () {
		// Reset on every scene start, so a flag left over from an earlier visit cannot make the
		// first Escape quit.
		exit = false;
		//为菜单按钮控件添加回调
		startBtn.onClick.AddListener(StartGame);
		rankBtn.onClick.AddListener(CheckRank);
		dataBtn.onClick.AddListener(ShowData);
		helpBtn.onClick.AddListener(LookHelp);
		settingBtn.onClick.AddListener(SetConfig);
		advBtn.onClick.AddListener(Feedback);
		//如果存在继续游戏存档才显示继续游戏按钮
		if (GameState.GetInstance().Exists()) {
			contBtn.onClick.AddListener(ContGame);
		} else {
			contBtn.gameObject.SetActive(false);
		}
		//友盟统计
		Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "qq");
		ExceptHandler.Init("YOUR_EXCEPTION_HANDLER_APP_ID");
	}

	void Update () {
		//处理返回按钮回调，两秒内按两次退出程序
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (!exit) {
				exit = true;
				StartCoroutine(ShowToast(2.0f));
			} else {
				Application.Quit();
			}
		}
	}

	private IEnumerator ShowToast(float seconds) {
		AndroidUtil.GetInstance().Call("showToast", "再按一次退出游戏");
		yield return new WaitForSeconds(seconds);
		// Once the 2 s window has passed, the next Escape only shows the toast again.
		exit = false;
	}

	/**** 以下为按钮回调 ****/
	private void StartGame() {
		Analytics.Event("SelectMenu", "开始游戏");
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		SceneUtil.GetInstance().WaitToLoad(this, "LevelScene");
	}

	private void ContGame() {
		Analytics.Event("SelectMenu", "继续游戏");
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		SceneUtil.GetInstance().WaitToLoad(this, "GameScene");
	}

	private void CheckRank() {
		Analytics.Event("SelectMenu", "高分排行");
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		SceneUtil.GetInstance().WaitToLoad(this, "RankScene");
	}

	private void ShowData() {
		Analytics.Event("SelectMenu", "数据统计");
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		SceneUtil.GetInstance().WaitToLoad(this, "DataScene");
	}

	private void LookHelp() {
		Analytics.Event("SelectMenu", "帮助提示");
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		SceneUtil.GetInstance().WaitToLoad(this, "HelpScene");
	}

	private void SetConfig() {
		Analytics.Event("SelectMenu", "相关设置");
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		SceneUtil.GetInstance().WaitToLoad(this, "SettingScene");
	}

	private void Feedback() {
		Analytics.Event("SelectMenu", "建议反馈");
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		//网易云Feedback界面不能嵌套Alert界面，需要关闭系统暂时先提示，等待后才能跳转
		StartCoroutine(WaitAndGo(0.5f));
	}

	private IEnumerator WaitAndGo(float seconds) {
		yield return new WaitForSeconds(seconds);
		AndroidUtil.GetInstance().Call("goFeedback");
	}
}
