/*
 * Statistics screen for the three standard levels. It reads lifetime totals from DataUtil and
 * stored times from RecordUtil. It appends to the labels the time played, game and win counts, win
 * and completed-cell percentages, and the range, mean and median of recorded times. Pressing
 * Escape returns to the menu through EBehaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DataScene : EBehaviour
{
	//SINGLETON
	private DataUtil dataUtil;

	public Text timeTxt; //历史时长
	public Text gameTxt; //初中高局数
	public Text winTxt; //初中高胜局
	public Text winPertTxt; //初中高百分比
	public Text cmpPertTxt; //初中高百分比

	public Text rangeTxt;
	public Text meanTxt;
	public Text midTxt;

	private void Start()
	{
		// EBehaviour.Update loads this scene when Escape is pressed.
		prevScene = "MenuScene";

		dataUtil = DataUtil.GetInstance();
		SetTimeTxt();
		SetRankTxt();
		
		int[] gameCount = dataUtil.GetGameCount();
		int[] winCount = dataUtil.GetWinCount();
		SetCountTxt(gameTxt, gameCount);
		SetCountTxt(winTxt, winCount);

		int[] cmpCount = dataUtil.GetCmpCount();
		int[] gridCount = new int[3]; //初中高格子数量
		int[,] levelSetting = SettingUtil.GetInstance().GetLevelSetting();
		for (int i = 0; i < 3; i++)
		{
			// The cells offered on a level are its games times the level's two grid dimensions;
			// e.g. 2 games on a 9 by 9 setting give 162, the denominator of the completed-cell
			// percentage.
			gridCount[i] = gameCount[i] * levelSetting[i, 0] * levelSetting[i, 1];
		}
		SetPertTxt(winPertTxt, winCount, gameCount);
		SetPertTxt(cmpPertTxt, cmpCount, gridCount);
    }

    private void SetTimeTxt()
    {
        // Builds seconds, then minutes, then hours, two digits each (hours may take more); a higher
        // unit appears only when nonzero. E.g. 3725 gives 01时02分05秒.
        int time = dataUtil.GetGameTime();
        string value = (time % 60).ToString("00") + "秒";
        time /= 60;
        if (time != 0)
        {
            value = (time % 60).ToString("00") + "分" + value;
            time /= 60;
            if (time != 0)
            {
                value = time.ToString("00") + "时" + value;
            }
        }
        timeTxt.text += value;
    }

    private void SetCountTxt(Text text, int[] count)
    {
        // D3 pads each count to three digits, e.g. 7 becomes 007, and the result is appended after
        // the label text already in the Text.
        text.text += string.Format("{0:D3} - {1:D3} - {2:D3}", count[0], count[1], count[2]);
    }

	private void SetPertTxt(Text text, int[] count, int[] sum)
	{
		float[] percent = new float[3];
		for (int i = 0; i < 3; i++)
		{
			// The float cast avoids integer division; a zero total, as on a level never played,
			// gives NaN or infinity rather than an exception.
			percent[i] = (float)count[i] / sum[i];
		}
		// The percent format multiplies by 100 and keeps two integer digits and one decimal, e.g.
		// 0.5 shows as 50.0%.
		text.text += string.Format("{0:00.0%} - {1:00.0%} - {2:00.0%}", percent[0], percent[1], percent[2]);
	}

	private void SetRankTxt()
    {
        string[,,] records = RecordUtil.GetInstance().GetRecords();
        // Times are indexed [level, rank]; field 0 of a record is its time string and field 1 its
        // date.
        float[,] time = new float[RecordUtil.LEVEL_COUNT, RecordUtil.RANK_COUNT];

		// Each level starts at the full rank count, so a level with no empty slot keeps every
		// rank.
		int[] num = new int[3] { RecordUtil.RANK_COUNT, RecordUtil.RANK_COUNT, RecordUtil.RANK_COUNT }; //纪录数量
		float[] sum = new float[RecordUtil.LEVEL_COUNT];
		for (int level = 0; level < RecordUtil.LEVEL_COUNT; level++)
        {
            for (int rank = 0; rank < RecordUtil.RANK_COUNT; rank++)
            {
                // The default date marks the first empty slot; at most 99 records per level
                // are read.
                if (records[level, rank, 1] == RecordUtil.DEFAULT_DATE)
                {
                    num[level] = rank;
                    break;
                }                
                time[level, rank] = float.Parse(records[level, rank, 0]);
				sum[level] += time[level, rank];
			}
		}

		// A level with no records keeps NaN here, and the format prints it as the NaN symbol.
		float[] range = new float[3] { float.NaN, float.NaN, float.NaN }; //极差
		float[] mean = new float[3] { float.NaN, float.NaN, float.NaN }; //平均数
		float[] mid = new float[3] { float.NaN, float.NaN, float.NaN }; //中位数

		for (int level = 0; level < RecordUtil.LEVEL_COUNT; level++)
		{
			int n = num[level];
			if (n == 0)
			{
				continue;
			}
			// The range is the last filled rank's time minus the first's, so rank order is taken
			// as time order.
			range[level] = time[level, n - 1] - time[level, 0];
			mean[level] = sum[level] / n;
			// For n = 3 the median is time[1]; for n = 4 it is the average of time[1] and time[2].
			if (n % 2 == 1)
			{
				mid[level] = time[level, n / 2];
			}
			else
			{
				mid[level] = (time[level, n / 2 - 1] + time[level, n / 2]) / 2;
			}
		}
        
        string format = "{0:000.0} - {1:000.0} - {2:000.0}";
        rangeTxt.text += string.Format(format, range[0], range[1], range[2]);
        meanTxt.text += string.Format(format, mean[0], mean[1], mean[2]);
        midTxt.text += string.Format(format, mid[0], mid[1], mid[2]);
    }
}
