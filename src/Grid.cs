/*
 * One cell of the mine grid. Its state lives in a GridState behind forwarding properties, and all
 * cells share one static GridManager for sprites, sounds and game-wide rules. Gestures are routed
 * to the flip, mark or force-flip handlers according to the input settings. Judge and Switch
 * reveal and alternate results at the end of a game. Save and Load persist the state and restore
 * the cell's sprite.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Grid : MonoBehaviour
{
	/// <summary>
	/// Static, so it must be set before any cell handles input.
	/// </summary>
	public static GridManager gridManager;

	public Image img;
	public Gesture gesture;
	private bool showJudgment;
	private Sprite spriteKept;
	private Sprite spriteShown;

	public GridState gridState;

	//WARNING: RENAME ROW AND COL CAUSED BY STATE SERIALIZATION
	public int row //所在行
	{
		get
		{
			return gridState.row;
		}
		set
		{
			gridState.row = value;
		}
	}

	public int col //所在列
	{
		get
		{
			return gridState.col;
		}
		set
		{
			gridState.col = value;
		}
	}

	public bool hasMine //有无地雷
	{
		get
		{
			return gridState.hasMine;
		}
		set
		{
			gridState.hasMine = value;
		}
	}

	public int minesAround //周围地雷数量+自身地雷数量
	{
		get
		{
			return gridState.minesAround;
		}
		set
		{
			gridState.minesAround = value;
		}
	}

	public bool isMarked //图钉标记
	{
		get
		{
			return gridState.isMarked;
		}
		set
		{
			gridState.isMarked = value;
		}
	}
	
	public bool isFlipped //翻开状态
	{
		get
		{
			return gridState.isFlipped;
		}
		set
		{
			gridState.isFlipped = value;
		}
	}
    
    public void Awake()
    {
        // The state is created before any property reads it; every property dereferences
        // gridState.
        gridState = new GridState();
	}

	public void Reset()
	{
		gridState.Reset();
		img.sprite = gridManager.gridSurface;
	}

	//GESTURE BROADCAST

	public void SetGesture(bool click2Flip, bool dblclick2Force)
	{
		if (click2Flip)
		{
			gesture.onClick = OnFlip;
            gesture.onHold = OnMark;
            if (dblclick2Force)
			{
				gesture.onDblclick = OnForceFlip;
			}
			else //click2Flip&dblclick2Mark
			{
				gesture.onDblclick = OnMark;
			}
		}
		else //click2Mark
		{
			gesture.onClick = OnMark;
			gesture.onHold = OnFlip;
		}

		// The two-point gesture marks in every mode.
		gesture.onTwoPoint = OnMark;
	}

	/// <summary>
	/// 点击翻开事件
	/// </summary>
	private void OnFlip()
	{
		if (gridManager.isWin || gridManager.isOver)
		{
			return;
		}

		gridManager.OnGridOperate(row, col);

		// Tapping an already flipped cell that has a number asks the manager to flip its
		// neighbours instead.
		if (!isFlipped)
		{
			bool flipped = Flip(gesture.lastEvent);
			// No flip sound plays when this flip won the game.
			if (flipped && !gridManager.isWin)
			{
				AudioUtil.GetInstance().PlayAudioSource(gridManager.flipSound);
			}
		}
		else if (minesAround != 0)
		{
			gridManager.TryFlipAround(row, col);
		}
	}

	/// <summary>
	/// 长按标记事件
	/// </summary>
	private void OnMark()
	{
		if (gridManager.isWin || gridManager.isOver)
		{
			return;
		}

		gridManager.OnGridOperate(row, col);

		Mark(gesture.lastEvent);
	}

	/// <summary>
	/// 翻开事件，判断能否翻开
	/// </summary>
	public bool Flip(string flipEvent)
	{
		//发现双击地雷(有标记才会空翻)的情况
		if (isMarked || isFlipped)
		{
			// A marked or already flipped cell is a no-op that still reports true.
			return true;
		}

		//发现第一次翻开地雷的情况
		if (gridManager.gridNow == 0)
		{
			// The first flip of a round lays the mines, given this cell's position.
			gridManager.LayMines(row, col);
		}

		//发现游戏结束的情况
		isFlipped = true;
		// Bottom sprites are indexed by count, e.g. 3 selects gridBottom[3].
		img.sprite = hasMine ? gridManager.gridMine : gridManager.gridBottom[minesAround];
		if (hasMine)
		{
			gridManager.OnGridFlip(false, flipEvent);
			// false signals that a mine was hit.
			return false;
		}

		//发现游戏进行中每次翻开的情况
		gridManager.OnGridFlip(true, flipEvent);
		// A zero cell cascades through FlipAround, whose result becomes this flip's result.
		return minesAround == 0 ? gridManager.FlipAround(row, col) : true;
	}

	/// <summary>
	/// 标记事件，判断能否标记
	/// </summary>
	private void Mark(string markEvent)
	{
		if (isFlipped)
		{
			return;
		}

		AudioUtil.GetInstance().PlayAudioSource(gridManager.markSound);

		// Toggles, so a second mark removes the flag; a flipped cell never takes one.
		isMarked = !isMarked;
		img.sprite = isMarked ? gridManager.gridFlag : gridManager.gridSurface;

		gridManager.OnGridMark(isMarked, markEvent);
	}

	/// <summary>
	/// 双击翻开事件
	/// </summary>
	private void OnForceFlip()
	{
		if (gridManager.isWin || gridManager.isOver)
		{
			return;
		}

		//双击翻开标记会空翻，双击翻开空白不会空翻
		if (!isMarked)
		{
			return;
		}

		// Only a flagged cell reaches this point. OnMark first removes the flag, then OnFlip opens
		// the cell; the order matters because Flip skips marked cells.
		OnMark();
		OnFlip();
	}

	//JUDGMENT

	/// <summary>
	/// 游戏结束时对所有框进行判断，让场上框体图案显示出来
	/// </summary>
	public int Judge()
	{
		//表层已翻开的框体
		if (isFlipped)
		{
			return 0;
		}

		//底层尚未显示的框体
		img.sprite = hasMine ? gridManager.gridMine : gridManager.gridBottom[minesAround];

		//表层未翻开，底层未显示过的框体
		if (!isMarked)
		{
			return 0;
		}

		//表层未翻开，底层未显示过的标记框体
		showJudgment = false;
		// spriteKept holds the revealed underside so Switch can swap back to it.
		spriteKept = img.sprite;
		spriteShown = hasMine ? gridManager.gridRight : gridManager.gridWrong;
		// +1 for a correct flag and -1 for a flag on a safe cell; every other cell returns 0
		// above.
		return hasMine ? 1 : -1;
	}

	public void Switch()
	{
		// Only flagged, unflipped cells alternate; call Judge first, since it sets both sprites.
		if (isFlipped || !isMarked)
		{
			return;
		}

		//显示图案切换
		showJudgment = !showJudgment;
		img.sprite = showJudgment ? spriteShown : spriteKept;
	}

	public void Save()
	{
		gridState.Save();
	}

	public void Load()
	{
		gridState.Load();
		if (isFlipped)
		{
			// Counting the restored flipped cells keeps gridNow above zero, so the next flip does
			// not lay mines again.
			gridManager.gridNow++;
			img.sprite = gridManager.gridBottom[minesAround];
		}
		else if (isMarked)
		{
			img.sprite = gridManager.gridFlag;
		}
	}
}
