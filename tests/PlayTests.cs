/*
 * Drives the game scene through the `Game` harness as scripted command lists and asserts on the
 * text it prints and the files it writes. Most tests start either from `newGame` through the level
 * screen or from a board stored with `Game.Save` and resumed through `continueGame`. Preferences,
 * rankings and statistics are seeded by writing files before `Play`, and some are read back
 * afterwards. Boards are checked as rows read from the last "show", and single widgets through
 * `Game.Shown`.
 */
using System.Linq;
using System.Text.Json;
using Xunit;

// The game scene: play, win, loss, restart, function button, save and continue, ads, and the rules they rest on.
public class PlayTests
{
	/// <summary>
	/// The short waits let each scene change finish before the next command reaches the new scene.
	/// </summary>
	private static readonly string[] newGame = { "click startBtn", "wait 0.2", "click goBtn", "wait 0.2" };
	private static readonly string[] continueGame = { "click contBtn", "wait 0.2" };

	// The spread from (0,0) opens every safe cell: the last one wins.
	private static readonly string[] lastSafeCells =
	{
		".oooooooo", "ooooooooo", "ooooooooo", "ooooooooo", "ooooooooo", "ooooooooo", "ooooooooo", "*oooooooo", "********F"
	};

	/// <summary>
	/// Builds one script by putting the fixed opening steps before the test's own steps, leaving
	/// both input arrays unchanged.
	/// </summary>
	private static string[] Commands(string[] start, params string[] more)
	{
		return start.Concat(more).ToArray();
	}

	[Fact]
	public void FirstFlipOfACustomBoardIsSafeWithTheMinesCountedAroundAndStartsTheClock()
	{
		// Custom board of 12 columns by 10 rows with 74 mines, so 46 of the 120 cells are safe.
		// After each corner flip, fresh hands back an untouched board, so each first flip is
		// tested on its own.
		Game game = new Game();
		game.Write("prefs.txt", "level=3\nwidth=12\nheight=10\nmines=74\n");
		string output = game.Play(Commands(newGame, "click GridR0C0", "click freshBtn", "click GridR9C11", "click freshBtn", "click GridR0C11",
			"click freshBtn", "click GridR5C5", "wait 1", "show"));
		Assert.DoesNotContain("FailLevel", output);
		// Only the final first flip is checked for the level start and banner, because each corner
		// flip was followed by a fresh board.
		Assert.Contains("umeng: StartLevel 3\nactivity: showBanner\n", Game.After(output, "click GridR5C5"));
		Assert.Equal(Enumerable.Repeat(12, 10), Game.Board(output).Select(row => row.Length));
		// The clock starts with the flip, so the one-second wait shows as "001.0…".
		Assert.StartsWith("001.0", Game.Shown(output, "timeTxt"));

		JsonElement[,] cells = new JsonElement[10, 12];
		for (int row = 0; row < 10; row++)
		{
			for (int col = 0; col < 12; col++)
			{
				// Each cell's saved state is read as JSON to check the hidden layout directly.
				cells[row, col] = JsonDocument.Parse(game.Read($"GridR{row}C{col}.dat")).RootElement;
			}
		}
		// The bounds checks make cells off the board count as no mine, so edge and corner counts
		// come out right.
		bool Mine(int r, int c) => r >= 0 && r < 10 && c >= 0 && c < 12 && cells[r, c].GetProperty("hasMine").GetBoolean();
		Assert.False(Mine(5, 5));
		Assert.True(cells[5, 5].GetProperty("isFlipped").GetBoolean());
		Assert.Equal(74, cells.Cast<JsonElement>().Count(cell => cell.GetProperty("hasMine").GetBoolean()));
		for (int row = 0; row < 10; row++)
		{
			for (int col = 0; col < 12; col++)
			{
				// Mine cells are expected to store 0 rather than a count of their neighbours.
				Assert.Equal(Mine(row, col) ? 0 : Game.MinesAround(row, col, Mine), cells[row, col].GetProperty("minesAround").GetInt32());
			}
		}
	}

	[Fact]
	public void EachGestureMarksOrFlipsAsSetAndTheCounterFollowsTheMarks()
	{
		// Ten mines: one at the top-left corner and nine along the bottom row. Cell (0,1) touches
		// only the corner mine, so it opens as "1".
		string[] board = { "*........", ".o.......", ".........", ".........", ".........", ".........", ".........", ".........", "*********" };
		Game game = new Game();
		game.Save(3, board);
		string output = game.Play(Commands(continueGame, "hold GridR0C1", "show", "twopoint GridR0C2", "show",
			"hold GridR0C2", "show", "dblclick GridR0C1", "show"));
		Assert.Equal("sound: markSound\numeng: Event GridMark onHold\n", Game.After(output, "hold GridR0C1"));
		Assert.Contains("umeng: Event GridMark onTwoPoint\n", output);
		// The counter starts at 010. Hold marks (0,1) to 009, two-point marks (0,2) to 008, a
		// second hold unmarks it to 009, and the double click forces (0,1) open and drops its mark
		// to 010. The first shown value is skipped, so 008, 009 and 010 remain.
		Assert.Equal(new[] { "008", "009", "010" }, output.Split('\n').Where(l => l.StartsWith("minesTxt")).Skip(1).Take(3).Select(l => l.Substring(10)));
		Assert.Equal("#1#", Game.Board(output)[0].Substring(0, 3));

		game = new Game();
		game.Save(3, board);
		// With click-to-flip off, a click marks instead, and the later holds and click end with
		// (0,1) opened.
		game.Write("prefs.txt", "click2flip=0\n");
		output = game.Play(Commands(continueGame, "click GridR0C1", "show", "hold GridR0C1", "click GridR0C1", "hold GridR0C1", "show"));
		Assert.Equal("F", Game.Board(Game.After(output, "show"))[0].Substring(1, 1));
		Assert.Equal("#1", Game.Board(output)[0].Substring(0, 2));

		game = new Game();
		game.Save(3, board);
		// With forced flipping off, the double click only removes the mark made by the hold, so
		// the counter returns to 010.
		game.Write("prefs.txt", "dblclick2force=0\n");
		output = game.Play(Commands(continueGame, "hold GridR0C1", "dblclick GridR0C1", "show"));
		Assert.Equal("##", Game.Board(output)[0].Substring(0, 2));
		Assert.Equal("010", Game.Shown(output, "minesTxt"));
	}

	[Fact]
	public void TapOnAnOpenedNumberOpensTheRestOnlyWhenItsMarksMatch()
	{
		Game game = new Game();
		game.Save(3, "*........", ".o.......", ".........", ".........", ".........", ".........", ".........", ".........", "*********");
		// The first click on the opened "1" has no adjacent mark, so it prints nothing. After the
		// corner mine is marked, the marks match the number and the neighbours open.
		string output = game.Play(Commands(continueGame, "click GridR1C1", "hold GridR0C0", "click GridR1C1", "show"));
		Assert.Equal("", Game.After(output, "click GridR1C1"));
		Assert.Contains("umeng: Event GridFlip onAround\n", output);
		Assert.Equal(new[] { "F1.......", "11......." }, Game.Board(output).Take(2));
	}

	[Fact]
	public void LastSafeCellWinsRanksTheTimeInPlaceAndKeepsTheStatistics()
	{
		Game game = new Game();
		game.Save(12, lastSafeCells);
		// Ninety-nine ranking lines: two real times, then 97 placeholder lines.
		game.Write("level0.dat", "010.00 01/01/2026\n020.00 02/02/2026\n" + string.Concat(Enumerable.Repeat("999.99 00/00/0000\n", 97)));
		string output = game.Play(Commands(continueGame, "click GridR0C0", "show"));
		Assert.Matches("^umeng: Event GridFlip onClick\numeng: FinishLevel 0\nactivity: hideBanner\nsound: winSound\n"
			+ "activity: showToast2 恭喜~新的 第2名 诞生了！\n$", Game.After(output, "click GridR0C0"));
		Assert.Equal(new[] { ".........", "11.......", "#43333332", "########F" }, Game.Board(output).Skip(5));
		Assert.Equal("000", Game.Shown(output, "minesTxt"));
		string[] ranks = game.Read("level0.dat").Split('\n');
		// The new time is inserted but the list still holds 99 lines, so one line is dropped to
		// make room.
		Assert.Equal(99, ranks.Count(line => line.Length > 0));
		Assert.Matches(@"^010\.00 01/01/2026 012\.\d\d \d\d/\d\d/\d{4} 020\.00 02/02/2026$", string.Join(" ", ranks.Take(3)));
		Assert.Equal("12\n1 0 0\n1 0 0\n81 0 0\n", game.Read("data0.dat"));
		// A finished game leaves no save behind to continue.
		Assert.False(game.Has("state.dat"));
	}

	[Fact]
	public void WinningACustomBoardAddsItsTimeWithoutARankingAndShowsTheInterstitial()
	{
		Game game = new Game();
		game.Save(12, lastSafeCells);
		// The stored board is 9 × 9 with 10 mines, but the level is custom, so no ranking file is
		// touched.
		game.Write("prefs.txt", "level=3\nwidth=9\nheight=9\nmines=10\n");
		string output = game.Play(Commands(continueGame, "click GridR0C0", "wait 1.4", "wait 0.1"));
		Assert.DoesNotContain("exception", output);
		Assert.DoesNotContain("showToast2", output);
		// The interstitial comes after the win delay, before the app is ended.
		Assert.Equal("activity: showInterstitial\n", Game.After(output, "wait 0.1").Split("umeng: onKill")[0]);
		// The time is added, but the count lines stay at zero for the custom level.
		Assert.Equal("12\n0 0 0\n0 0 0\n0 0 0\n", game.Read("data0.dat"));
		Assert.False(game.Has("level0.dat") || game.Has("level3.dat"));
	}

	[Fact]
	public void MineEndsTheGameShowsEveryCellAndBlinksTheJudgedMarks()
	{
		Game game = new Game();
		// A mark on the safe cell (0,2) and a mark on the mine (1,0) let the end screen judge both
		// kinds.
		game.Save(12, "*.f......", "Fo.......", ".........", ".........", ".........", ".........", ".........", ".........", "********.");
		string output = game.Play(Commands(continueGame, "click GridR0C0", "show", "click GridR5C5", "wait 1.2", "show", "wait 1.2", "show"));
		Assert.Equal("umeng: Event GridFlip onClick\numeng: FailLevel 0\nsound: overSound\numeng: Event OptVibrate 开启\nvibrate\nactivity: hideBanner\n",
			Game.After(output, "click GridR0C0"));
		// Every mine shows and the marks are hidden after the loss.
		Assert.Equal(new[] { "*2.......", "*2.......", "11......." }, Game.Board(Game.After(output, "show")).Take(3));
		// Clicks after the loss do nothing.
		Assert.Equal("", Game.After(output, "click GridR5C5"));
		// After the first wait, the mark on the safe cell shows "X" and the one on the mine shows
		// "V". After the second wait both return to the plain view, so the marks blink.
		Assert.Equal(new[] { "*2X......", "V2......." }, Game.Board(Game.After(output, "wait 1.2\n> show")).Take(2));
		Assert.Equal(new[] { "*2.......", "*2......." }, Game.Board(output).Take(2));
		Assert.Equal("12\n1 0 0\n0 0 0\n1 0 0\n", game.Read("data0.dat"));
	}

	[Fact]
	public void FreshButtonGivesANewCoveredBoardCounterAndTimer()
	{
		string output = new Game().Play(Commands(newGame, "click GridR4C4", "hold GridR0C0", "click freshBtn", "wait 1", "show"));
		Assert.Equal("sound: freshSound\n", Game.After(output, "click freshBtn"));
		Assert.All(Game.Board(output), row => Assert.Equal("#########", row));
		Assert.Equal("010", Game.Shown(output, "minesTxt"));
		Assert.Equal("000.00", Game.Shown(output, "timeTxt"));
		Assert.Equal("none", Game.Shown(output, "bubble"));
	}

	[Fact]
	public void FunctionButtonLocatesTheLastCellFindsAnUntouchedOneAndAsksForAPause()
	{
		Game game = new Game();
		game.Write("prefs.txt", "level=2\n");
		// Level 2 is 16 columns by 30 rows, so row 20 exists. Click locates, hold finds, and a
		// double click pauses.
		string output = game.Play(Commands(newGame, "click GridR20C10", "click funcBtn", "show", "hold funcBtn", "show", "dblclick funcBtn"));
		Assert.Equal("umeng: Event GridFunc LocateOperated\nsound: locateSound\n", Game.After(output, "click funcBtn"));
		Assert.Equal("GridR20C10", Game.Shown(Game.After(output, "show"), "bubble"));
		Assert.Equal("0.86 0.24", Game.Shown(Game.After(output, "show"), "scroll"));
		Assert.Equal("umeng: Event GridFunc FindUnoperated\nsound: findSound\n", Game.After(output, "hold funcBtn"));
		string[] cell = Game.Shown(output, "bubble").Split('R', 'C');
		// The cell named by the bubble must still be covered.
		Assert.Equal('#', Game.Board(output)[int.Parse(cell[1])][int.Parse(cell[2])]);
		Assert.EndsWith("umeng: Event GridFunc GamePaused\nactivity: showInterstitial\n", Game.After(output, "dblclick funcBtn").Split("umeng: onKill")[0]);
	}

	[Fact]
	public void LeavingARunningGameSavesItAndContinueBringsItBackOnce()
	{
		Game game = new Game();
		// The first back leaves a running game and the second reaches the menu. The last screen
		// must then offer continue.
		string first = game.Play(Commands(newGame, "click GridR4C4", "wait 1", "show", "back", "back", "show"));
		Assert.Contains("contBtn: button", first.Substring(first.LastIndexOf("screen:")));
		string output = game.Play(Commands(continueGame, "show"));
		// The board and counter are compared with the view shown before leaving.
		Assert.Equal(Game.Board(first.Substring(0, first.IndexOf("> back"))), Game.Board(output));
		Assert.Equal(Game.Shown(first.Substring(0, first.IndexOf("> back")), "minesTxt"), Game.Shown(output, "minesTxt"));
		Assert.StartsWith("001.", Game.Shown(output, "timeTxt"));
		Assert.True(game.Has("state.dat"));

		// Starting fresh discards the save, so continue is no longer offered.
		game.Play(Commands(continueGame, "click freshBtn"));
		Assert.False(game.Has("state.dat"));
		Assert.DoesNotContain("contBtn", game.Play("show"));
	}

	[Fact]
	public void InterstitialPausesTheTimerAndBackUntilItCloses()
	{
		string output = new Game().Play(Commands(newGame, "click GridR4C4", "send GameScene GetEvent ShowInterstitial", "show", "wait 1", "back", "show",
			"send GameScene GetEvent CloseInterstitial", "wait 1", "show", "back"));
		Assert.Contains("activity: showBanner\n", Game.After(output, "click GridR4C4"));
		// A shown interstitial hides the banner and ends the page report.
		Assert.Equal("activity: hideBanner\numeng: PageEnd GameScene\n", Game.After(output, "send GameScene GetEvent ShowInterstitial"));
		string paused = Game.Shown(Game.After(output, "show"), "timeTxt");
		// Back is ignored while the interstitial is open.
		Assert.Equal("", Game.After(output, "back"));
		// The timer stays frozen across the one-second wait while paused.
		Assert.Equal(paused, Game.Shown(Game.After(output.Substring(output.IndexOf("> back")), "show"), "timeTxt"));
		Assert.Equal("activity: showBanner\numeng: PageBegin GameScene\n", Game.After(output, "send GameScene GetEvent CloseInterstitial"));
		Assert.NotEqual(paused, Game.Shown(output, "timeTxt"));
		Assert.Contains("scene: LevelScene", output.Substring(output.LastIndexOf("> back")));
	}
}
