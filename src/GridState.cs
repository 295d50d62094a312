/*
 * Holds one cell's position, mine flag, neighbour count and flip/mark state. It saves them as JSON
 * to a per-cell file under the persistent data path, named by row and column. Load overwrites this
 * object from that file and then deletes it, so each save can be loaded only once.
 */
using UnityEngine;
using System.IO;
using System.Text;

///<summary>
///格子状态类
///</summary>
public class GridState {
	public int row, col;
	public bool hasMine;
	public int minesAround;
	public bool isMarked;
	public bool isFlipped;

	public GridState() {
		Reset();
	}

	public void Reset() {
		hasMine = false;
		minesAround = 0;
		isMarked = false;
		isFlipped = false;
	}

	private string GetPath() {
		string fileName = "/GridR" + row + "C" + col + ".dat";
		return Application.persistentDataPath + fileName;
	}

	public void Save() {
		string path = GetPath();
		string json = JsonUtility.ToJson(this);
		byte[] bytes = Encoding.Default.GetBytes(json);
		File.WriteAllBytes(path, bytes);
	}

	public void Load() {
		string path = GetPath();
		byte[] bytes = File.ReadAllBytes(path);
		string json = Encoding.Default.GetString(bytes);
		JsonUtility.FromJsonOverwrite(json, this);
		File.Delete(path);
	}
}
