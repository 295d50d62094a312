/*
 * Shows the leaderboard for one level. Start creates RANK_COUNT text rows once, and each change of
 * the level slider rewrites those rows from RecordUtil's records for that level.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankScene : EBehaviour {
	public Text levelTxt;
	public Slider levelSlider;
	public AudioSource tglSound;
	public GameObject content;
	public Text recordPfb;
	private Text[] lvRecords;
	// Use this for initialization
	void Start () {
		prevScene = "MenuScene";
		//instantiate textes
		lvRecords = new Text[RecordUtil.RANK_COUNT];
		for (int i = 0; i < RecordUtil.RANK_COUNT; i++) {
			Text record = Instantiate(recordPfb);
			// The D2 format names the rows RecordTxt01 to RecordTxt99.
			record.name = string.Format("RecordTxt{0:D2}", i + 1);
			record.transform.SetParent(content.transform, false);
			lvRecords[i] = record;
		}
		//set value and listener
		levelSlider.value = 0;
		levelSlider.onValueChanged.AddListener(SelectLevel);
		//set text
		SetLevelVal(0);
	}

	//regist solider's call back
	private void SelectLevel(float val) {
		AudioUtil.GetInstance().PlayAudioSource(tglSound);
		SetLevelVal((int) val);
	}

	//set by selected level
	private void SetLevelVal(int level) {
		levelTxt.text = SettingUtil.GetInstance().GetLevelTxt(level);
		string seconds, date;
		string[,,] records = RecordUtil.GetInstance().GetRecords();
		for (int rank = 0; rank < RecordUtil.RANK_COUNT; rank++) {
			seconds = records[level, rank, 0];
			date    = records[level, rank, 1];
			// For example, rank index 0 holding default values shows "01 - 999.99 - 00/00/0000".
			lvRecords[rank].text = (rank + 1).ToString("00") + " - " + seconds
				+ " - " + date;
		}
	}
}
