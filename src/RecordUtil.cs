/*
 * Keeps a lazily created singleton of the top 99 times for each preset level, stored as time and
 * date strings. The constructor fills every slot with defaults and then overlays the level's file,
 * in which records are separated by newlines and time and date by a space. Add inserts a new time
 * by shifting slower entries down one slot and dropping the last one. It then rewrites that
 * level's file and returns the 1-based rank. AddRecord shows a toast when a record is placed.
 */
using UnityEngine;
using System.IO;
using System.Text;

///<summary>
///排行榜数据管理类
///</summary>
public class RecordUtil {
	public const int LEVEL_COUNT = 3;          //等级数量
	public const int RANK_COUNT = 99;          //每难度排行榜记录数
	public const int DATA_COUNT = 2;           //每条记录的数据量
	public const char INNER_SPLIT = '\u0020';  //同一记录内的分割方式
	public const char BETWEEN_SPLIT = '\n';    //记录与记录的分割方式
	public const string DEFAULT_TIME = "999.99";          //默认时间
	public const string DEFAULT_DATE = "00/00/0000";      //默认日期

	private static RecordUtil instance;
	private string[,,] records;                //排行榜记录

	private RecordUtil() {
		records = new string[LEVEL_COUNT, RANK_COUNT, DATA_COUNT];
		Load();
	}

	public static RecordUtil GetInstance () {
		if (instance == null) {
			instance = new RecordUtil();
		}
		return instance;
	}

	public string[,,] GetRecords() {
		return records;
	}

	//level0 - easy | level1 - normal | level2 - diff
	private string GetPath(int level) {
		return Application.persistentDataPath + "/level" + level + ".dat";
	}

	//加载数据
	private void Load() {
		for (int level = 0; level < LEVEL_COUNT; level++) {
			for (int r = 0; r < RANK_COUNT; r++) {
				// Defaults go in first, so a missing or short file leaves the remaining slots at
				// 999.99 and the default date.
				records[level, r, 0] = DEFAULT_TIME;
				records[level, r, 1] = DEFAULT_DATE;
			}
			string path = GetPath(level);
			//文件不存在时表示没有通关记录
			if (!File.Exists(path)) continue;
			byte[] bytes = File.ReadAllBytes(path);
			string allRecords = Encoding.Default.GetString(bytes);
			int rank = 0;
			//记录之间用换行分割，记录内部用空格分割
			string[] recordList = allRecords.Split(BETWEEN_SPLIT);
			foreach (string record in recordList) {
				string[] items = record.Split(INNER_SPLIT);
				records[level, rank, 0] = items[0];
				records[level, rank, 1] = items[1];
				// Stops after 99 entries, so the empty piece after a saved file's final newline is
				// never read.
				if (++rank == RANK_COUNT) break;
			}
		}
	}

	//保存数据
	private void Save(int level) {
		string data = string.Empty;
		for (int rank = 0; rank < RANK_COUNT; rank++) {
			// Every slot is written, defaults included, so a saved file always has 99 lines.
			data += (records[level, rank, 0] + INNER_SPLIT);
			data += (records[level, rank, 1] + BETWEEN_SPLIT);
		}
		byte[] bytes = Encoding.Default.GetBytes(data);
		File.WriteAllBytes(GetPath(level), bytes);
	}

	//添加记录（弹出提示）
	public void AddRecord(string seconds, string date) {
		SettingUtil settingUtil = SettingUtil.GetInstance();
		int rank = Add(seconds, date, settingUtil.GetLevelSelected());
		//i9000Android 4.0 防止不显示Toast，使用非UI主线程的方式显示Toast
		if (rank != -1) {
			AndroidUtil.GetInstance().Call("showToast2", "恭喜~新的 第" + rank + "名 诞生了！");
		}
	}

	//添加记录（添加处理逻辑，注意先判断是否合法）
	public int Add(string seconds, string date, int level) {
		//时间不合理或者时间没有超过第99名; custom boards (level 3) have no ranking
		if (level >= LEVEL_COUNT || seconds.Length > DEFAULT_TIME.Length
			|| seconds.CompareTo(records[level, RANK_COUNT - 1, 0]) >= 0) {
			// Rejects levels beyond the three presets, times longer than 6 characters, and times
			// that do not compare strictly below the 99th entry.
			return -1;
		}
		// The loop first checks index 97, and each slower entry moves down one slot. For example,
		// with 10.00 and 20.00 on top and 15.00 added, 20.00 moves to index 2, the loop stops at
		// 10.00, and 15.00 is written at index 1, which returns rank 2.
		int prev = RANK_COUNT - 1;
		while (--prev >= 0) {
			if (seconds.CompareTo(records[level, prev, 0]) >= 0) {
				break;
			}
			//否则就覆盖掉原始记录
			records[level, prev + 1, 0] = records[level, prev, 0];
			records[level, prev + 1, 1] = records[level, prev, 1];
		}
		records[level, prev + 1, 0] = seconds;
		records[level, prev + 1, 1] = date;
		Save(level);
		return prev + 2;
	}
}
