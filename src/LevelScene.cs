/*
 * Lets the player pick a difficulty, and on the custom level also the width, height and mine
 * count, then saves the choice and loads the game. Changing the level slider copies that level's
 * row of levelSetting into the three sliders, which fires their callbacks. Those callbacks update
 * the labels, cap the mine slider, and write the value back into levelSetting only on the custom
 * level, so custom edits survive switching levels. Go reads the sliders, saves the custom values
 * only for the custom level, clears GameState and loads the game scene after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Umeng;

public class LevelScene : EBehaviour {
	private const int LEVEL_CUSTOM = 3;    //自定义难度的索引
	private const int MIN_WIDTH = 9;       //最小宽度
	private const int MIN_HEIGHT = 9;      //最小高度
	private const int MIN_MINES = 10;      //最小雷数
	/// <summary>
	/// Cap on the mine share of the board. For example, 9×9 allows at most 81 × 0.6244 ≈ 50.6
	/// mines.
	/// </summary>
	private const float MAX_MINES_PERT = 0.6244f;  //最大雷占比

	private SettingUtil settingUtil;       //设置管理类
	private int[,] levelSetting;           //等级配置

	public AudioSource btnSound, tglSound; //按钮音效、切换音效
	public Button goBtn;                   //开始按钮
	public Text levelTxt;                  //选中难度文本
	//各种属性滑动条
	public Slider levelSlider, widthSlider, heightSlider, minesSlider;
	//各种属性值
	public Text widthValTxt, heightValTxt, minesValTxt;

	// Use this for initialization
	void Start () {
		prevScene = "MenuScene";
		//获取各种配置
		settingUtil  = SettingUtil.GetInstance();
		levelSetting = settingUtil.GetLevelSetting();
		//设置控件的值和事件监听
		levelSlider.value = settingUtil.GetLevelSelected();
		// Listeners are attached after the initial value is set, so startup neither plays the
		// toggle sound nor goes through SelectLevel.
		levelSlider.onValueChanged.AddListener(SelectLevel);
		widthSlider.onValueChanged.AddListener(SetWidthVal);
		heightSlider.onValueChanged.AddListener(SetHeightVal);
		minesSlider.onValueChanged.AddListener(SetMinesVal);
		goBtn.onClick.AddListener(Go);
		//设置初始值为上次设置的值
		SetLevelVal(settingUtil.GetLevelSelected());
	}

	//调节等级回调
	private void SelectLevel(float val) {
		AudioUtil.GetInstance().PlayAudioSource(tglSound);
		SetLevelVal((int) val);
	}

	//设置等级后的各控件文本变化
	private void SetLevelVal(int level) {
		levelTxt.text = settingUtil.GetLevelTxt(level);
		widthSlider.value  = levelSetting[level, 0];
		heightSlider.value = levelSetting[level, 1];
		minesSlider.value  = levelSetting[level, 2];
		// Only the custom level's sliders can be edited; preset levels just show their values.
		bool interactable  = level == LEVEL_CUSTOM;
		widthSlider.interactable = interactable;
		heightSlider.interactable = interactable;
		minesSlider.interactable = interactable;
	}

	//调节宽度回调，做地雷数量上限值处理和自定义宽度处理
	private void SetWidthVal(float val) {
		//防止用户把Slider拖到最小值以下而且是像素级拖动，所以需要直接抛出事件设置
		if (val < MIN_WIDTH) {
			// Setting the value fires this callback again with MIN_WIDTH, and that second call
			// updates the label and the mine cap.
			widthSlider.value = MIN_WIDTH;
			return;
		}
		widthValTxt.text = val.ToString();
		// The mine cap follows width × height. For example, width 16 and height 30 give a maximum
		// of about 299.7.
		minesSlider.maxValue = val * heightSlider.value * MAX_MINES_PERT;
		// By the time SetLevelVal runs, the level slider already holds the new level, so loading a
		// preset never overwrites the custom row.
		if (levelSlider.value == LEVEL_CUSTOM) {
			levelSetting[LEVEL_CUSTOM, 0] = (int) val;
		}
	}

	//调节高度回调，做地雷数量上限值处理和自定义高度处理
	private void SetHeightVal(float val) {
		//防止用户把Slider拖到最小值以下而且是像素级拖动，所以需要直接抛出事件设置
		if (val < MIN_HEIGHT) {
			heightSlider.value = MIN_HEIGHT;
			return;
		}
		heightValTxt.text = val.ToString();
		minesSlider.maxValue = widthSlider.value * val * MAX_MINES_PERT;
		if (levelSlider.value == LEVEL_CUSTOM) {
			levelSetting[LEVEL_CUSTOM, 1] = (int) val;
		}
	}

	//调节地雷数回调，做自定义地雷数处理
	private void SetMinesVal(float val) {
		//防止用户把Slider拖到最小值以下而且是像素级拖动，所以需要直接抛出事件设置
		if (val < MIN_MINES) {
			minesSlider.value = MIN_MINES;
			return;
		}
		minesValTxt.text = val.ToString();
		if (levelSlider.value == LEVEL_CUSTOM) {
			levelSetting[LEVEL_CUSTOM, 2] = (int) val;
		}
	}

	//开始游戏
	private void Go() {
		AudioUtil.GetInstance().PlayAudioSource(btnSound);
		//记录所有用户的配置，到时候读取用:)
		int level = (int) levelSlider.value;
		int gridWidth = (int) widthSlider.value;
		int gridHeight = (int) heightSlider.value;
		int gridMines = (int) minesSlider.value;
		if (level == LEVEL_CUSTOM) {
			settingUtil.SetWidthCustom(gridWidth);
			settingUtil.SetHeightCustom(gridHeight);
			settingUtil.SetMinesCustom(gridMines);
		}
		settingUtil.SetLevelSelected(level);
		settingUtil.SetGrids(gridWidth, gridHeight, gridMines);
		// GameState is cleared before the load, so the game scene starts from the new settings.
		GameState.GetInstance().Clear();
		SceneUtil.GetInstance().WaitToLoad(this, "GameScene");
	}
}
