/*
 * Builds and runs the minefield. Start reads the size and mine count from the settings, creates
 * one Grid per cell in a [row, col] array, shares that array with GameState, and resets it.
 * LayMines, OnGridFlip, OnGridMark, OnGridOperate and TryFlipAround are public hooks that update
 * the board and pass start, win, loss and mark events to GameScene. After a loss, Update calls
 * Switch on every cell every 1.2 s. The bubble image's parent records the last operated cell, and
 * LocateOperated reads it back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Umeng;

///<summary>
///格子管理类
///</summary>
public class GridManager : MonoBehaviour {
	private const float switchTime = 1.2f;
	private bool _isWin, _isOver;   //游戏是否胜利，游戏是否结束

	public GameScene gameScene;     //游戏场景类
	public Grid gridPfb;            //格子预制件
	public Image bubbleImg;         //标记气泡图片
	public ScrollRect scrollRect;   //滚动视图组件
	public AudioSource flipSound;   //格子复原音效
	public AudioSource markSound;   //方格标记音效

	private float countTime;        //计时器
	private Grid[,] grids;          //存储Grid对象的二维数组
	private int gridWidth;          //格子宽度
	private int gridHeight;         //格子高度
	private int gridMines;          //地雷数量
	private int gridNeed;           //需要扫除的格子
	public int gridNow;             //目前已扫除格子数
	public int gridCmpl;            //格子总完成量（最终统计用）

	//各种需要使用的图片变量
	public Sprite gridSurface;      //未开启方格图片
	public Sprite gridFlag;         //标记方格图片
	public Sprite[] gridBottom;     //周围有地雷的方格图片
	public Sprite gridMine;         //地雷方格图片
	public Sprite gridRight;        //判断正确方格图片
	public Sprite gridWrong;        //判断错误方格图片

	//方格行列关系常量
	private readonly int[,] gridDirections = new int[,]{
		{-1, 0}, {-1, 1}, {0, 1}, {1, 1},
		{1, 0}, {1, -1}, {0, -1}, {-1, -1}
	};

	public bool isWin {
		get {
			return _isWin;
		}
	}

	public bool isOver {
		get {
			return _isOver;
		}
	}

	//使用静态变量方便在格子内部访问
	void Start () {
		// The static back-reference is set before any cell is created, so every Grid made below
		// can reach this manager.
		Grid.gridManager = this;
		SettingUtil settingUtil = SettingUtil.GetInstance();
		gridWidth  = settingUtil.gridWidth;
		gridHeight = settingUtil.gridHeight;
		gridMines  = settingUtil.gridMines;
		// Number of safe cells to clear. For example, 9×9 with 10 mines gives 71, and OnGridFlip
		// declares the win when gridNow reaches it.
		gridNeed   = gridWidth * gridHeight - gridMines;
		grids = new Grid[gridHeight, gridWidth];

		//根据格子宽度和行数实例化格子控件
		GridLayoutGroup glg = GetComponent<GridLayoutGroup>();
		float width = glg.cellSize.x;
		float height = glg.cellSize.y;
		// Sizes the container to fit all cells exactly. For example, 16 columns of 40-unit cells
		// give a width of 640.
		Vector2 sizeDelta = new Vector2(gridWidth * width, gridHeight * height);
		GetComponent<RectTransform>().sizeDelta = sizeDelta;
		bool click2Flip = settingUtil.GetClick2Flip();
		bool dblclick2Force = settingUtil.GetDblclick2Force();
		for (int row = 0; row < gridHeight; row++) {
			for (int col = 0; col < gridWidth; col++) {
				//实例化格子对象并设定好位置属性
				Grid grid = Instantiate(gridPfb);
				grid.name = string.Format("GridR{0}C{1}", row, col);
				grid.transform.SetParent(transform, false);
				grid.row = row;
				grid.col = col;
				grid.SetGesture(click2Flip, dblclick2Force);
				grids[row, col] = grid;
			}
		}

		ResetGrids();
		GameState.GetInstance().grids = grids;
	}

	void Update () {
		if (!_isOver) return;
		// Runs only after a loss. Subtracting switchTime instead of zeroing the timer keeps the
		// 1.2 s period steady when a frame overshoots it.
		countTime += Time.deltaTime;
		if (countTime >= switchTime) {
			countTime -= switchTime;
			//遍历所有Grid对象，执行其Switch方法
			foreach (Grid grid in grids) {
				grid.Switch();
			}
		}
	}

	//用于重新开始游戏
	public void ResetGrids() {
		_isWin = false;
		_isOver = false;
		gridNow = 0;
		countTime = 0.0f;
		// Detaching the bubble makes LocateOperated return false until a cell is operated again.
		bubbleImg.transform.SetParent(null, false);
		// Horizontal 0 and vertical 1 put the view at the left and top of the board.
		scrollRect.horizontalNormalizedPosition = 0.0f;
		scrollRect.verticalNormalizedPosition = 1.0f;
		//遍历所有Grid对象，执行Reset方法
		foreach (Grid grid in grids) {
			grid.Reset();
		}
	}

	//寻找没有被操作过（翻转或者标记）的格子
	public bool FindUnoperated() {
		if (_isWin || _isOver) return false;
		//在所有格子中随机一个位置，然后找符合条件的格子
		int row = Random.Range(0, gridHeight), col = Random.Range(0, gridWidth);
		// Walks row by row from a random cell and wraps from the last cell to the first. Getting
		// back to the start means every cell is flipped or marked, so the method returns false.
		int prevRow = row, prevCol = col;
		while (grids[row, col].isFlipped || grids[row, col].isMarked) {
			col = (col + 1) % gridWidth;
			if (col == 0) row = (row + 1) % gridHeight;
			if (row == prevRow && col == prevCol) return false;
		}
		// Moves the bubble onto the found cell, then scrolls the view to it.
		OnGridOperate(row, col);
		return LocateOperated();
	}

	//定位气泡提示所在的格子，如果没有气泡提示则返回false
	public bool LocateOperated() {
		// A parentless bubble means no cell has been operated since the last reset.
		if (!bubbleImg.transform.parent) return false;
		Grid bubbleGrid = bubbleImg.GetComponentInParent<Grid>();
		//因为Grid系滚动视图监听滚动事件是Dynamic，需要调节normalizedPosition属性
		Vector2 normalizedPosition = new Vector2(bubbleGrid.col, bubbleGrid.row);
		//中间方格的边长为9，只需要从第5个col开始向右滑动
		normalizedPosition.x = Mathf.Min(Mathf.Max(normalizedPosition.x - 4, 0) / (gridWidth - 9), 1.0f);
		//对应的row需要从最后往前滑，若col在滑动的过程中row也需要滑动
		normalizedPosition.y = Mathf.Max(1.0f - Mathf.Max(normalizedPosition.y - 4, 0) / (gridHeight - 9), 0.0f);
		// Subtracts 4 from the column and spreads the rest over gridWidth - 9 steps, clamped to
		// [0,1]. For example, width 30 and col 15 give 11/21 ≈ 0.52. Rows scroll down from the
		// top, so their fraction is taken from 1: height 16 and row 10 give 1 - 6/7 ≈ 0.14.
		scrollRect.normalizedPosition = normalizedPosition;
		return true;
	}

	//通过行/列的关系获得周围的方格
	private List<Grid> GetGridsAround(int row, int col) {
		List<Grid> gridsAround = new List<Grid>();
		// Neighbours that fall outside the board are skipped, so a corner yields 3 cells and an
		// edge cell yields 5.
		for (int direction = 0; direction < 8; direction++) {
			int r = row + gridDirections[direction, 0];
			int c = col + gridDirections[direction, 1];
			if (r < 0 || r >= gridHeight) continue;
			if (c < 0 || c >= gridWidth) continue;
			gridsAround.Add(grids[r, c]);
		}
		return gridsAround;
	}

	//只在第一次翻转的时候布雷
	public void LayMines(int rowBanned, int colBanned) {
		// Each mine starts at a random cell and steps forward, wrapping, to the next cell that is
		// neither mined nor the banned cell. The banned cell therefore never gets a mine.
		for (int num = 0; num < gridMines; num++) {
			int row = Random.Range(0, gridHeight), col = Random.Range(0, gridWidth);
			//判断格子是否已设置为地雷
			while (grids[row, col].hasMine || (row == rowBanned && col == colBanned)) {
				col = (col + 1) % gridWidth;
				if (col == 0) row = (row + 1) % gridHeight;
			}
			grids[row, col].hasMine = true;
		}
		// The second pass stores each safe cell's count of mined neighbours. Mined cells keep the
		// minesAround value left by Reset.
		for (int row = 0; row < gridHeight; row++) {
			for (int col = 0; col < gridWidth; col++) {
				//如果是地雷则略过不需要计算
				if (grids[row, col].hasMine) continue;
				//获得周围的方格
				List<Grid> gridsAround = GetGridsAround(row, col);
				int minesAround = 0;
				//判断是否是地雷，统计周围地雷数
				foreach (Grid gridAround in gridsAround) {
					if (gridAround.hasMine) minesAround++;
				}
				grids[row, col].minesAround = minesAround;
			}
		}
	}

	//Grid类调用该方法来使气泡提示在格子中运动
	public void OnGridOperate(int row, int col) {
		bubbleImg.transform.SetParent(grids[row, col].transform, false);
	}

	//Grid类调用该方法来统计格子翻转情况
	public void OnGridFlip(bool isSafe, string gestureEvent) {
		// Every flip is logged with the gesture name, whether or not the game has already ended.
		Analytics.Event("GridFlip", gestureEvent);
		if (isSafe) {
			gridNow++;
			// The first safe flip tells GameScene that play has begun.
			if (gridNow == 1) gameScene.GameStart();
			//正确方格已全部翻转
			if (gridNow == gridNeed) {
				//赢得游戏
				_isWin = true;
				// On a win, completion counts every cell, mines included.
				gridCmpl = gridWidth * gridHeight;
				gameScene.GameWin();
			}
		} else if (!_isOver) {
			//游戏还没有结束时进到该作用域
			_isOver = true;
			// Only the first unsafe flip ends the game, and later ones, such as other mines hit by
			// FlipAround, are ignored. Completion is the cleared count plus whatever each cell's
			// Judge adds.
			gridCmpl = gridNow;
			//失败后执行所有Grid对象的Judge方法来统计完成量
			foreach (Grid grid in grids) {
				gridCmpl += grid.Judge();
			}
			gameScene.GameOver();
		}
	}

	//记录格子标记情况
	public void OnGridMark(bool isMarked, string gestureEvent) {
		Analytics.Event("GridMark", gestureEvent);
		gameScene.OnMineMark(isMarked);
	}

	/* 双击格子的事件 在游戏中实现根据数字自动翻转周围格子的功能
	 * 首先统计周围已插旗的地雷数，和周围剩余未翻转的格子 */
	public void TryFlipAround(int row, int col) {
		int minesMarked = 0;   //统计周围已插旗的地雷数
		int gridsRemain = 0;   //统计周围剩余未翻转的格子
		List<Grid> gridsAround = GetGridsAround(row, col);
		foreach (Grid grid in gridsAround) {
			if (grid.isMarked) minesMarked++;
			else if (!grid.isFlipped) gridsRemain++;
		}
		/* 判断条件：周围已插旗的地雷数等于该格子的数字
		 *           而且周围还有未翻转的格子 */
		if (minesMarked == grids[row, col].minesAround && gridsRemain != 0) {
			// For example, a cell showing 2 with two flagged neighbours and one unflipped
			// neighbour flips that one. With no unflipped neighbours, nothing happens.
			bool isSafe = FlipAround(row, col);
			// The sound is skipped on a losing flip and on a flip that wins the game.
			if (isSafe && !_isWin) {
				AudioUtil.GetInstance().PlayAudioSource(flipSound);
			}
		}
	}
	//翻转周围所有格子
	public bool FlipAround(int row, int col) {
		bool isSafe = true;
		List<Grid> gridsAround = GetGridsAround(row, col);
		foreach (Grid grid in gridsAround) {
			// Using &= still flips every neighbour after a mine is hit. The result is false if any
			// Flip call returned false.
			isSafe &= grid.Flip("onAround");
		}
		return isSafe;
	}
}
