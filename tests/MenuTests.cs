using Xunit;

// Start and menu, leaving, Back.
public class MenuTests
{
	[Fact]
	public void StartsOnTheMenuWithAnalyticsAndShowsContinueOnlyForASavedGame()
	{
		Game game = new Game();
		string output = game.Play("show");
		Assert.StartsWith("scene: MenuScene\numeng: PageBegin MenuScene\n", output);
		Assert.Contains("umeng: Start YOUR_UMENG_APP_KEY qq\n", output);
		Assert.Contains("startBtn: button", output);
		Assert.DoesNotContain("contBtn", output);

		game.Save(5, ".........", "o*.......");
		Assert.Contains("contBtn: button", game.Play("show"));
	}

	[Fact]
	public void MenuButtonPlaysItsSoundAndOpensItsSceneAfterAFifthOfASecond()
	{
		string output = new Game().Play("click rankBtn", "wait 0.1", "wait 0.1");
		Assert.Equal("umeng: Event SelectMenu 高分排行\numeng: Event OptSound 开启\nsound: btnSound\n", Game.After(output, "click rankBtn"));
		Assert.Equal("", Game.After(output, "wait 0.1"));
		Assert.Contains("scene: RankScene\n", output);
	}

	[Fact]
	public void FeedbackAsksTheActivityForItsPageAfterHalfASecond()
	{
		string output = new Game().Play("click advBtn", "wait 0.4", "wait 0.1");
		Assert.DoesNotContain("goFeedback", Game.After(output, "wait 0.4"));
		Assert.StartsWith("activity: goFeedback\n", Game.After(output, "wait 0.1"));
	}

	[Fact]
	public void BackTwiceWithinTwoSecondsQuitsAndLaterAsksAgain()
	{
		string output = new Game().Play("back", "wait 1.9", "back", "show");
		Assert.Equal("activity: showToast 再按一次退出游戏\n", Game.After(output, "back"));
		Assert.EndsWith("> back\numeng: onKillProcess\numeng: PageEnd MenuScene\n", output);

		output = new Game().Play("back", "wait 2.1", "back", "show");
		Assert.Equal("activity: showToast 再按一次退出游戏\n", Game.After(output, "back"));
		Assert.Contains("screen: MenuScene", output);
	}

	[Theory]
	[InlineData("startBtn", "LevelScene")]
	[InlineData("rankBtn", "RankScene")]
	[InlineData("dataBtn", "DataScene")]
	[InlineData("helpBtn", "HelpScene")]
	[InlineData("settingBtn", "SettingScene")]
	public void BackFromAnOpenedSceneReturnsToTheMenu(string button, string scene)
	{
		string output = new Game().Play("click " + button, "wait 0.2", "back");
		Assert.Contains("scene: " + scene + "\numeng: PageBegin " + scene + "\n", output);
		Assert.StartsWith("umeng: PageEnd " + scene + "\nscene: MenuScene\numeng: PageBegin MenuScene\n"
			+ "umeng: Start YOUR_UMENG_APP_KEY qq\numeng: ExceptHandler YOUR_EXCEPTION_HANDLER_APP_ID\n", Game.After(output, "back"));
	}

	[Fact]
	public void BackFromTheGameHidesTheBannerCancelsTheInterstitialAndOpensTheLevelChoice()
	{
		string output = new Game().Play("click startBtn", "wait 0.2", "click goBtn", "wait 0.2", "back");
		Assert.StartsWith("activity: hideBanner\nactivity: cancelInterstitial\numeng: PageEnd GameScene\nscene: LevelScene\n", Game.After(output, "back"));
	}
}
