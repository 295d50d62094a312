/*
 * Singleton holding the game in progress: the running flag, mines left, elapsed time and the grid
 * cells. Save writes it as JSON only while a game runs and has each grid save its own state. Load
 * restores the save once and then deletes the file. grids must hold the scene's cells before
 * either method iterates them.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class GameState
{
	private const string PATH = "/state.dat";

	//SINGLETON
	private static GameState instance;

	private string savedPath;

	//为了保存而设置
	public bool countBegan;
	public int minesLeft;
	public float timePassed;
	public Grid[,] grids;

	private GameState()
	{
		savedPath = Application.persistentDataPath + PATH;
		Reset();
	}

	public static GameState GetInstance()
	{
		if (instance == null)
		{
			instance = new GameState();
		}

		return instance;
	}

	private void Reset()
	{
		countBegan = false;
		// The starting mine count comes from the current settings.
		minesLeft = SettingUtil.GetInstance().gridMines;
		timePassed = 0;
		grids = null;
	}

	public bool Exists()
	{
		return File.Exists(savedPath);
	}

	public void Save()
	{
		if (countBegan) //游戏进行中才保存
		{
			string json = JsonUtility.ToJson(this);
			byte[] bytes = Encoding.Default.GetBytes(json);
			File.WriteAllBytes(savedPath, bytes);

			foreach (Grid grid in grids)
			{
				grid.Save();
			}
		}
	}

	public void Load()
	{
		if (File.Exists(savedPath))
		{
			//LOAD
			byte[] bytes = File.ReadAllBytes(savedPath);
			string saved = Encoding.Default.GetString(bytes);
			JsonUtility.FromJsonOverwrite(saved, this);
			// The file is deleted as soon as it is read, so one save can be resumed only once.
			File.Delete(savedPath);

			//FOR EACH
			foreach (Grid grid in grids)
			{
				grid.Load();
			}
		}
	}

	public void Clear()
	{
		Reset();
		File.Delete(savedPath);
	}
}
