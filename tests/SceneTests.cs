/*
 * Checks the menu's other scenes through the `Game` harness: level choice, rankings, statistics,
 * help, settings and analytics across app pauses and resumes. Each test seeds preference, ranking
 * or statistics files, plays a command script, and compares several displayed widget values at
 * once, joined by `Shown`. Some tests run `Play` twice on one `Game` to show that choices persist
 * between runs.
 */
using System.Linq;
using Xunit;

// Level choice, rankings, statistics, help, settings, analytics and app life.
public class SceneTests
{
	/// <summary>
	/// Joins the values with " | " so one assertion covers several widgets in order.
	/// </summary>
	private static string Shown(string output, params string[] names)
	{
		return string.Join(" | ", names.Select(name => Game.Shown(output, name)));
	}

	[Fact]
	public void LevelSliderShowsEachLevelAndLocksThePresetSizes()
	{
		string output = new Game().Play("click startBtn", "wait 0.2", "slide levelSlider 2", "show", "slide levelSlider 3", "show");
		// Preset levels fill the sizes and lock the width slider, while the custom level leaves it
		// free.
		Assert.Equal("专家 | 16 | 30 | 99 | 16 of 0-30 (locked)", Shown(Game.After(output, "show"), "levelTxt", "widthValTxt", "heightValTxt", "minesValTxt", "widthSlider"));
		Assert.Equal("自定义 | 30 | 30 | 200 | 30 of 0-30", Shown(output, "levelTxt", "widthValTxt", "heightValTxt", "minesValTxt", "widthSlider"));
	}

	[Fact]
	public void SizeSlidersSnapUpToTheirMinimumAndMinesStayUnderTheCap()
	{
		Game game = new Game();
		game.Write("prefs.txt", "level=3\n");
		// Each value below its minimum snaps up. Sixty mines on 9 × 9 stop at 50 and 600 on 30 ×
		// 30 stop at 561. Shrinking height to 10 scales mines to 561 × 300 / 900 = 187.
		string output = game.Play("click startBtn", "wait 0.2", "slide widthSlider 5", "slide heightSlider 4", "slide minesSlider 3", "show",
			"slide minesSlider 60", "show", "slide widthSlider 30", "slide heightSlider 30", "slide minesSlider 600", "show", "slide heightSlider 10", "show");
		// Splitting on "screen:" gives one snapshot per show, in order.
		string[] shows = output.Split("screen:").Skip(1).Select(show => Shown("screen:" + show, "widthValTxt", "heightValTxt", "minesValTxt")).ToArray();
		Assert.Equal(new[] { "9 | 9 | 10", "9 | 9 | 50", "30 | 30 | 561", "30 | 10 | 187" }, shows);
	}

	[Fact]
	public void GoKeepsTheChoiceClearsTheSavedGameAndOpensThatBoard()
	{
		Game game = new Game();
		game.Save(5, "o*.......");
		string output = game.Play("click startBtn", "wait 0.2", "slide levelSlider 3", "slide widthSlider 12", "slide heightSlider 10",
			"slide minesSlider 20", "click goBtn", "wait 0.2", "show");
		// These analytics lines are emitted when go is clicked.
		Assert.Contains("umeng: Event CustomWidth 12\numeng: Event CustomHeight 10\numeng: Event CustomMine 16\numeng: Event SelectLevel 自定义\n", output);
		Assert.Equal(Enumerable.Repeat("############", 10), Game.Board(output));
		Assert.Equal("020", Game.Shown(output, "minesTxt"));
		// Choosing go discards the earlier save.
		Assert.False(game.Has("state.dat"));

		// A second run shows the custom choice was kept.
		output = game.Play("click startBtn", "wait 0.2", "show");
		Assert.Equal("自定义 | 12 | 10 | 20", Shown(output, "levelTxt", "widthValTxt", "heightValTxt", "minesValTxt"));
	}

	[Fact]
	public void RankingsShowTheNinetyNinePlacesOfEachPresetLevel()
	{
		Game game = new Game();
		game.Write("level1.dat", "010.00 01/01/2026\n012.00 01/02/2026\n" + string.Concat(Enumerable.Repeat("999.99 00/00/0000\n", 97)));
		// Level 2 has no seeded file, so its first place shows the placeholder.
		string output = game.Play("click rankBtn", "wait 0.2", "slide levelSlider 1", "show", "slide levelSlider 2", "show");
		string medium = Game.After(output, "show");
		Assert.Equal("中等 | 01 - 010.00 - 01/01/2026 | 02 - 012.00 - 01/02/2026 | 99 - 999.99 - 00/00/0000",
			Shown(medium, "levelTxt", "RecordTxt01", "RecordTxt02", "RecordTxt99"));
		// Every place from 01 to 99 is listed.
		Assert.Equal(99, medium.Split('\n').Count(line => line.StartsWith("RecordTxt")));
		Assert.Equal("专家 | 01 - 999.99 - 00/00/0000", Shown(output, "levelTxt", "RecordTxt01"));
	}

	[Fact]
	public void StatisticsShowTimeCountsPercentagesAndRankingFigures()
	{
		Game game = new Game();
		// 3725 seconds reads as 1 h 2 min 5 s, reported as 62 whole minutes. Win rates are 5/10 =
		// 50.0% and 1/4 = 25.0%, and the empty third level divides 0 by 0 to give NaN.
		game.Write("data0.dat", "3725\n10 4 0\n5 1 0\n600 300 0\n");
		game.Write("level0.dat", "010.00 01/01/2026\n012.00 01/02/2026\n020.00 01/03/2026\n" + string.Concat(Enumerable.Repeat("999.99 00/00/0000\n", 96)));
		game.Write("level1.dat", "010.00 01/01/2026\n012.00 01/02/2026\n020.00 01/03/2026\n030.00 01/04/2026\n" + string.Concat(Enumerable.Repeat("999.99 00/00/0000\n", 95)));
		string output = game.Play("click dataBtn", "wait 0.2", "show");
		Assert.Contains("umeng: Event GameTime 62\n", output);
		Assert.Equal("01时02分05秒 | 010 - 004 - 000 | 005 - 001 - 000 | 50.0% - 25.0% - NaN | 74.1% - 29.3% - NaN",
			Shown(output, "timeTxt", "gameTxt", "winTxt", "winPertTxt", "cmpPertTxt"));
		// Placeholder times are left out. Level 0 (10, 12, 20) gives a range of 10, a mean of 14
		// and a median of 12. Level 1 (10, 12, 20, 30) gives a range of 20, a mean of 18 and a
		// median of (12 + 20) / 2 = 16.
		Assert.Equal("010.0 - 020.0 - NaN | 014.0 - 018.0 - NaN | 012.0 - 016.0 - NaN", Shown(output, "rangeTxt", "meanTxt", "midTxt"));
	}

	[Fact]
	public void SettingsLinkTheirTogglesLastAcrossARestartAndChangeTheHelp()
	{
		Game game = new Game();
		string output = game.Play("click settingBtn", "wait 0.2", "click vibrationTgl", "click vibrationTgl", "click clickFlipTgl", "show",
			"click dblclickForceTgl", "click holdFlipTgl", "click dblclickUnmarkTgl", "click soundTgl", "click holdMarkTgl", "show");
		Assert.Equal("sound: tglSound\n", Game.After(output, "click vibrationTgl"));
		// The first toggle gives no vibration and the second one vibrates.
		Assert.Equal("sound: tglSound\nvibrate\n", Game.After(output.Substring(output.IndexOf("> click vibrationTgl") + 5), "click vibrationTgl"));
		// Turning click-to-flip off moves the click to marking, and the two double-click toggles
		// are locked.
		Assert.Equal("off | on | on | off | off (locked) | off (locked)", Shown(Game.After(output, "show"),
			"clickFlipTgl", "clickMarkTgl", "holdFlipTgl", "holdMarkTgl", "dblclickForceTgl", "dblclickUnmarkTgl"));
		// A locked toggle ignores clicks and makes no sound.
		Assert.Equal("", Game.After(output, "click dblclickForceTgl"));
		Assert.Equal("", Game.After(output, "click holdMarkTgl"));

		// A second run reads the toggles back, and sound is off, so no sound lines appear.
		output = game.Play("click settingBtn", "wait 0.2", "show", "back", "click helpBtn", "wait 0.2", "show");
		Assert.Equal("off | on | off | on | on | off | on (locked)", Shown(Game.After(output, "show"),
			"soundTgl", "vibrationTgl", "clickFlipTgl", "clickMarkTgl", "holdFlipTgl", "holdMarkTgl", "dblclickUnmarkTgl"));
		// The help text follows the chosen gestures: flip by hold, mark by click, unmark by double
		// click.
		Assert.Contains("『通过长按可以翻转格子。", output);
		Assert.Contains("『通过单击可以标记格子，", output);
		Assert.Contains("另外还可以通过双击来取消标记。』", output);
		Assert.DoesNotContain("sound:", output);
	}

	[Fact]
	public void HelpWordsTheDefaultGestures()
	{
		string output = new Game().Play("click helpBtn", "wait 0.2", "show");
		// With default settings the help names click to flip, hold to mark, and a double click to
		// force.
		Assert.Contains("『通过单击可以翻转格子。", output);
		Assert.Contains("『通过长按可以标记格子，", output);
		Assert.Contains("另外还可以通过双击来强行翻转。』", output);
	}

	[Fact]
	public void AppLifeIsReportedToAnalytics()
	{
		// The engine's not-paused callback at start comes before any pause.
		string output = new Game().Play("resume", "pause", "wait 1", "resume", "click dataBtn");
		// The first resume report carries empty values, while later ones carry the key and
		// channel.
		Assert.StartsWith("scene: MenuScene\numeng: PageBegin MenuScene\numeng: onResume  \n", output);
		Assert.Contains("> resume\numeng: onResume YOUR_UMENG_APP_KEY qq\n> pause\numeng: onPause\n"
			+ "> wait 1\n> resume\numeng: onResume YOUR_UMENG_APP_KEY qq\n", output);
		// The run ends with the process kill report and the menu page ending.
		Assert.EndsWith("umeng: Event SelectMenu 数据统计\numeng: Event OptSound 开启\nsound: btnSound\numeng: onKillProcess\numeng: PageEnd MenuScene\n", output);
	}
}
