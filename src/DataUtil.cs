/*
 * Keeps lifetime play statistics for the three standard levels: total seconds played, plus games
 * started, games won and cells completed per level. On first use the singleton loads them from a
 * text file in persistent storage. Update adds one finished game and rewrites the whole file. The
 * getters return the live arrays themselves, not copies.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Umeng;

public class DataUtil
{
	//SINGLETON
	private static DataUtil instance;

	/// <summary>
	/// Seconds summed over all finished games.
	/// </summary>
	private int gameTime;
	//INT[0] 初级数量, INT[1] 中级数量, INT[2] 高级数量
	private int[] gameCount;
    private int[] winCount;
	private int[] cmpCount;

    private DataUtil()
	{
		gameTime = 0;
		gameCount = new int[3];
        winCount = new int[3];
        cmpCount = new int[3];
		Load();
	}

	public static DataUtil GetInstance()
	{
		if (instance == null)
		{
			instance = new DataUtil();
		}

		return instance;
	}

	public int GetGameTime()
    {
        return gameTime;
    }

    public int[] GetGameCount()
	{
		return gameCount;
	}

    public int[] GetWinCount()
    {
        return winCount;
    }

    public int[] GetCmpCount()
    {
        return cmpCount;
    }

	private string GetPath()
	{
		return Application.persistentDataPath + "/data0.dat";
	}

    /// <summary>
    /// Fills at most the first three slots from space-separated integers; extra values are ignored,
    /// and a shorter line leaves the later slots unchanged.
    /// </summary>
    private void LoadFromStr(string data, int[] array)
    {
        int i = 0;
        foreach (string str in data.Split(' '))
        {
            array[i] = int.Parse(str);
            if (++i == 3)
            {
                break;
            }
        }
    }

	private void Load()
	{
		string path = GetPath();
		if (File.Exists(path))
		{
			//FILE DATA
			byte[] bytes = File.ReadAllBytes(path);
			string file = Encoding.Default.GetString(bytes);
            // Expected layout: total seconds on the first line, then one line each for game, win
            // and completed-cell counts as "a b c".
            string[] lines = file.Split('\n');

            int i = 0;
            // The total seconds are also reported to analytics in whole minutes, e.g. 125 becomes
            // 2.
            gameTime = int.Parse(lines[i++]);
            LoadFromStr(lines[i++], gameCount);
            LoadFromStr(lines[i++], winCount);
            LoadFromStr(lines[i++], cmpCount);

            //UMENG GAMETIME
            Analytics.Event("GameTime", null, gameTime / 60);
        }
	}

	private void Save()
	{
		//GAME TIME
		string gt = gameTime.ToString() + '\n';

		//INT[0] 初级数量, INT[1] 中级数量, INT[2] 高级数量
		string format = "{0}{1}{2}{3}{4}{5}";
		// Produces e.g. "3 1 0" plus a newline, the layout that LoadFromStr reads back.
		string gc = string.Format(format, gameCount[0], ' ', gameCount[1], ' ', gameCount[2], '\n');
		string wc = string.Format(format, winCount[0], ' ', winCount[1], ' ', winCount[2], '\n');
		string cc = string.Format(format, cmpCount[0], ' ', cmpCount[1], ' ', cmpCount[2], '\n');

        //SAVE
        byte[] bytes = Encoding.Default.GetBytes(gt + gc + wc + cc);
		File.WriteAllBytes(GetPath(), bytes);
	}

    public void UpdateData(int time, int cmpl)
    {
        SettingUtil settingUtil = SettingUtil.GetInstance();
        int[,] settings = settingUtil.GetLevelSetting();
        int level = settingUtil.GetLevelSelected();
        // The selected level's grid size gives the cell total, e.g. a 9 by 9 setting passes 81.
        int x = settings[level, 0];
        int y = settings[level, 1];
        Update(time, cmpl, level, x * y);
    }

	public void Update(int time, int complete, int level, int grids)
	{
		// Time is added for every level, level 3 included, while the per-level counters have slots
		// only for levels 0 to 2.
		gameTime += time;
		if (level != 3) //个性化不记录
		{
			gameCount[level]++; //局数标准：点击了开始按钮
			// A win requires every cell to be completed, so complete must equal the grid total
			// exactly.
			if (complete == grids)
			{
				winCount[level]++;
            }
            cmpCount[level] += complete;
        }
        //SAVE
        Save();
	}
}
