/*
 * Holds the game's persistent preferences as a lazily created singleton, loading them from
 * PlayerPrefs once in the constructor and writing each back as soon as a setter changes it.
 * Booleans are stored as 1 or 0. The selected level indexes both the name array and the rows of
 * GetLevelSetting, whose fourth row carries the custom size. The public grid fields hold the
 * dimensions used for a game; they are seeded from the selected level only at construction and
 * later change only through SetGrids.
 */
using UnityEngine;

public class SettingUtil
{
    private const string CLICK2FLIP = "click2flip";
    private const string DBLCLICK2FORCE = "dblclick2force";
    private const string LEVEL = "level";
    private const string WIDTH = "width";
    private const string HEIGHT = "height";
    private const string MINES = "mines";
    private static SettingUtil instance;

    //Setting
    private bool click2Flip;
    private bool dblclick2Force;
    private readonly string[] LEVEL_STRS = { "简单", "中等", "专家", "自定义" };//index = levelSelected
    private int levelSelected;
    private int widthCustom;
    private int heightCustom;
    private int minesCustom;

    //Game variable
    public int gridWidth;
    public int gridHeight;
    public int gridMines;

    #region Init settings

    private SettingUtil()
    {
        click2Flip = PlayerPrefs.GetInt(CLICK2FLIP, 1) == 1;
        dblclick2Force = PlayerPrefs.GetInt(DBLCLICK2FORCE, 1) == 1;
        // Must be 0 to 3, the rows of GetLevelSetting; any other stored value makes the indexing
        // below throw.
        levelSelected = PlayerPrefs.GetInt(LEVEL, 0);
        widthCustom = PlayerPrefs.GetInt(WIDTH, 30);
        heightCustom = PlayerPrefs.GetInt(HEIGHT, 30);
        minesCustom = PlayerPrefs.GetInt(MINES, 200);

        int[,] settings = GetLevelSetting();
        gridWidth = settings[levelSelected, 0];
        gridHeight = settings[levelSelected, 1];
        gridMines = settings[levelSelected, 2];
    }

    public static SettingUtil GetInstance()
    {
        if (instance == null)
        {
            instance = new SettingUtil();
        }
        return instance;
    }

    #endregion

    #region Level String

    /// <summary>
    /// Returns the array itself, so changes made by a caller alter every later level name.
    /// </summary>
    public string[] GetLevelString()
    {
        return LEVEL_STRS;
    }

    #endregion

    #region Level Setting

    /// <summary>
    /// Built fresh on each call so row 3 reflects the current custom values. Columns are width,
    /// height and mines; for example, row 2 is 16 wide, 30 high, with 99 mines.
    /// </summary>
    public int[,] GetLevelSetting()
    {
        return new int[4, 3] {
            { 9, 9, 10} ,
            { 16, 16, 40} ,
            { 16, 30, 99} ,
            { widthCustom, heightCustom, minesCustom }
        };
    }

    public string GetLevelTxt()
    {
        return LEVEL_STRS[GetLevelSelected()];
    }

    public string GetLevelTxt(int level)
    {
        return LEVEL_STRS[level];
    }

    #endregion

    #region Setting For Game

    public bool GetClick2Flip()
    {
        return click2Flip;
    }

    public void SetClick2Flip(bool value)
    {
        click2Flip = value;
        PlayerPrefs.SetInt(CLICK2FLIP, click2Flip ? 1 : 0);
    }

    public bool GetDblclick2Force()
    {
        return dblclick2Force;
    }

    public void SetDblclick2Force(bool value)
    {
        dblclick2Force = value;
        PlayerPrefs.SetInt(DBLCLICK2FORCE, dblclick2Force ? 1 : 0);
    }

    public int GetLevelSelected()
    {
        return levelSelected;
    }

    public void SetLevelSelected(int value)
    {
        Umeng.Analytics.Event("SelectLevel", LEVEL_STRS[value]);
        levelSelected = value;
        PlayerPrefs.SetInt(LEVEL, levelSelected);
    }

    public int GetWidthCustom()
    {
        return widthCustom;
    }

    public void SetWidthCustom(int value)
    {
        Umeng.Analytics.Event("CustomWidth", null, value);
        widthCustom = value;
        PlayerPrefs.SetInt(WIDTH, widthCustom);
    }

    public int GetHeightCustom()
    {
        return heightCustom;
    }

    public void SetHeightCustom(int value)
    {
        Umeng.Analytics.Event("CustomHeight", null, value);
        heightCustom = value;
        PlayerPrefs.SetInt(HEIGHT, heightCustom);
    }

    public int GetMinesCustom()
    {
        return minesCustom;
    }

    public void SetMinesCustom(int value)
    {
        // Mine density in whole percent from the current custom size. For example, 200 mines on 30
        // by 30 gives 100*200/30/30 = 22.2, truncated to 22. Set width and height first for the
        // rate to match them.
        int mineCountRate = (int)(100f * value / widthCustom / heightCustom);
        Umeng.Analytics.Event("CustomMine", null, mineCountRate);
        minesCustom = value;
        PlayerPrefs.SetInt(MINES, minesCustom);
    }

    public void SetGrids(int width, int height, int mines)
    {
        gridWidth = width;
        gridHeight = height;
        gridMines = mines;
    }

    #endregion

}
