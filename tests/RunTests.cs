/*
 * Plays runs through the title, the map and scenarios with the shipped data, checking screens, the
 * in-memory user data and save.json. Most tests set a run's day, current events and status on a
 * fresh McUserDataManager. Since the game keeps that state static, the scenes loaded afterwards
 * see it without a save. Play's helpers then click, tap and wait through events. The asserts
 * compare the user data after each step with the data on disk, so it shows which steps save.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A run from the title through the map's events to an ending, with the shipped data.</summary>
public class RunTests
{
	/// <summary>
	/// Null when no icon is active for the place; two active icons would make SingleOrDefault
	/// throw.
	/// </summary>
	static string Icon(int place) => Runner.Find("MapIcon_" + place).Select(o => o.GetComponent<Image>().sprite.name).SingleOrDefault();

	/// <summary>What save.json holds, read beside the game's own copy.</summary>
	static McSerializeUserData Saved() => JsonUtility.FromJson<McSerializeUserData>(File.ReadAllText(McConfig.UserDataDir + McConfig.UserDataFile));

	/// <summary>
	/// commonData holds each value as a string at the index of its key, so days read as "1" and
	/// flags as "True".
	/// </summary>
	static string Saved(McUserDataManager.Key key) => Saved().commonData[(int)key];

	/// <summary>A run on the map: day and current events set as a save would hold them.</summary>
	static McUserDataManager OnMap(int day, params string[] events)
	{
		McUserDataManager user = Play.Fresh();
		user.GetUserData().continueFlg = true;
		user.GetUserData().day = day;
		user.GetCurrentEvents().AddRange(events);
		return user;
	}

	[Fact]
	public void NewGameSavesAndPlaysTheOpeningWhoseResultOpensTheMap()
	{
		Play.Fresh();
		Play.Title();
		Play.Click("Button_0");
		Play.Wait(1f);
		Assert.Equal("SceneScenario", Runner.Scene);
		Assert.Equal(McConfig.OpeningSceneId, BelbevioEngine.GetSceneID());
		// A new game saves day 1 before its opening plays.
		Assert.Equal("1", Saved(McUserDataManager.Key.Day));

		Play.TapThrough();
		Assert.Equal("SceneMap", Runner.Scene);
		// Continue data is saved only once the opening's result has led to the map.
		Assert.Equal("True", Saved(McUserDataManager.Key.ContinueFlg));
		Assert.Equal("day_num_1", Play.One("Day_1").GetComponent<Image>().sprite.name);
		Play.NoErrors();
	}

	[Fact]
	public void NewGameOverContinueDataAsksFirstAndAfterAClearCarriesTheStatusOver()
	{
		// Saved continue data makes Button_0 ask before overwriting; cancelling leaves day 5 on
		// disk.
		McUserDataManager user = OnMap(5, "S0001");
		user.GetStatus()[0] = 99;
		user.Save();
		Play.Title();
		Play.Click("Button_0");
		Play.Wait(0.5f);
		Assert.Equal("続きからのデータは消えます。\nよろしいですか？", Play.Text("MessageText"));
		Play.Click("CancelButton");
		Play.Wait(0.5f);
		Assert.Empty(Runner.Find("Dialog(Clone)"));
		Assert.Equal("5", Saved(McUserDataManager.Key.Day));

		// After a clear, with the start status updated, OK on the overwrite question is followed
		// by a carry-over notice, and the run keeps the 99.
		user.GetUserData().clearCnt = 1;
		user.UpdateStartStatus();
		Play.Click("Button_0");
		Play.Wait(0.5f);
		Play.Click("OkButton");
		Play.Wait(0.6f);
		Assert.Equal("前回クリア時のステータスを\n引き継いで開始します。", Play.Text("MessageText"));
		Play.Click("CloseButton");
		Play.Wait(1f);
		Assert.Equal("SceneScenario", Runner.Scene);
		Assert.Equal("1", Saved(McUserDataManager.Key.Day));
		Assert.Equal(99, user.GetStatus()[0]);
	}

	[Fact]
	public void MapShowsTheDayTheStatusAndOneIconAPlaceByLowestPriorityWithTheLaterRowOnATie()
	{
		// The 7 becomes the start status, so the new run's third gauge shows it.
		McUserDataManager user = Play.Fresh();
		user.GetStatus()[2] = 7;
		user.UpdateStartStatus();
		user.Save();
		Play.Title();
		Play.Click("Button_0");
		Play.Wait(1f);
		Play.TapThrough();

		Assert.Equal("map_icon_0", Icon(0));
		Assert.Equal("map_icon_1", Icon(1)); // P0001 over P0002
		// Nothing is shown at place 2 in a new run.
		Assert.Null(Icon(2));
		Assert.Equal("map_icon_2", Icon(6)); // T0002, the later of two at priority 1
		// A darkened icon marks an event whose requirement is not met.
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f), Play.One("MapIcon_3").GetComponent<Image>().color); // K0001 needs 100
		Assert.Equal("event_icon_0", Play.One("MapIcon_4").transform.FindChild("EventIcon").GetComponent<Image>().sprite.name);
		Assert.Equal("day_num_1", Play.One("Day_1").GetComponent<Image>().sprite.name);
		Assert.Equal("7", Play.One("Gauge_2").transform.FindChild("Param").GetComponent<Text>().text);
		Play.NoErrors();
	}

	[Fact]
	public void UnlockTypesShowAlwaysOnceReadAndUntilRead()
	{
		// On day 2 with these events, place 0 shows nothing and place 2 shows Q0001's icon.
		McUserDataManager user = OnMap(2, "M0002", "Q0001", "S0001");
		Play.Map();
		Assert.Null(Icon(0));
		Assert.Equal("map_icon_3", Icon(2));

		// After these events are marked read, place 0 appears, place 2 is gone, and place 4
		// changes sprite and loses its event mark.
		user.SetEventStatus("P0001", true);
		user.SetEventStatus("M0001", true);
		user.SetEventStatus("S0001", true);
		Play.Map();
		Assert.Equal("map_icon_0", Icon(0));
		Assert.Null(Icon(2));
		Assert.Equal("map_icon_5", Icon(4));
		Assert.False(Play.One("MapIcon_4").transform.FindChild("EventIcon").gameObject.activeSelf);
	}

	[Fact]
	public void InfoWindowShowsTheEventAndPreviewsGainsOrRequiredValues()
	{
		McUserDataManager user = OnMap(1, "M0001", "K0001", "T0002");
		user.GetStatus()[3] = 50;
		Play.Map();
		// Taken before any window opens, so its scale can be checked while a preview is shown and
		// after it closes.
		Transform bar = Play.One("Gauge_3").transform.FindChild("StatusBar");
		Play.Click("MapIcon_0");
		Play.Wait(0.5f);
		Assert.Equal("map_icon_0", Play.One("PlaceIcon").GetComponent<Image>().sprite.name);
		Assert.Equal("info_banner_0", Play.One("InfoBanner").GetComponent<Image>().sprite.name);
		// On day 1 the window shows 29 days left.
		Assert.Equal("あと29日", Play.Text("PeriodText"));
		Assert.Equal("はじまりの出来事。\nみんなに会いに行こう。", Play.Text("InfoText"));
		// Five statuses each preview a +30 gain.
		Assert.Equal(5, Runner.Find("Correction").Count(o => o.GetComponent<Text>().text == "+30"));
		Play.Click("CancelButton");
		Play.Wait(0.2f);
		Assert.Empty(Runner.Find("InfoWindowDialog(Clone)"));
		Assert.Empty(Runner.Find("Correction"));

		Play.Click("MapIcon_6");
		Play.Wait(0.5f);
		Assert.Equal(new[] { "+5", "-5" }, Runner.Find("Correction").Select(o => o.GetComponent<Text>().text));
		Assert.Equal(45f / McConfig.MaxStatus, bar.localScale.x, 4);   // the loss is shown cut off
		Play.Click("CancelButton");
		Play.Wait(0.2f);
		// Cancelling puts the bar back at the saved 50.
		Assert.Equal(50f / McConfig.MaxStatus, bar.localScale.x, 4);

		Play.Click("MapIcon_3");
		Play.Wait(0.5f);
		// K0001's requirement is unmet, so there is no OK, only the needed 100 in parentheses and
		// a close button.
		Assert.Empty(Runner.Find("OkButton"));
		Assert.Equal("(100)", Runner.Find("Correction").Single().GetComponent<Text>().text);
		Play.Click("CloseButton");
		Play.Wait(0.2f);
		Assert.Empty(Runner.Find("InfoWindowDialog(Clone)"));
		Assert.Equal("SceneMap", Runner.Scene);
	}

	[Fact]
	public void RunningAMainEventAddsItsGainsMovesTheListAndTheDayThenPlaysItsScenario()
	{
		// T0002 adds 5 to one status and takes 5 from another that is already 0, giving 650, 0, 5,
		// 0, 0, and moves day 1 to 2.
		McUserDataManager user = OnMap(1, "M0001", "T0002", "C0001");
		user.GetStatus()[0] = 650;
		Play.Map();
		Play.RunEvent(6);
		Assert.Equal("SceneScenario", Runner.Scene);
		Assert.Equal("T0002", BelbevioEngine.GetSceneID());
		Assert.Equal(new[] { 650, 0, 5, 0, 0 }, user.GetStatus());   // -5 stops at 0
		Assert.Equal(2, user.GetUserData().day);
		Assert.Equal(new[] { "C0001", "M0001", "T0002" }, user.GetCurrentEvents().OrderBy(id => id));

		Play.TapThrough();
		Assert.Equal("SceneMap", Runner.Scene);
		Assert.Equal("2", Saved(McUserDataManager.Key.Day));
		// After day 2 begins, place 5 shows a new icon.
		Assert.Equal("map_icon_6", Icon(5));
		Play.RunEvent(0);
		Assert.Equal(McConfig.MaxStatus, user.GetStatus()[0]);       // 650 + 30 stops at the maximum
		// Running M0001 replaces it with M0002 in the list.
		Assert.Equal(new[] { "C0001", "M0002", "T0002" }, user.GetCurrentEvents().OrderBy(id => id));

		Play.TapThrough();
		Play.RunEvent(6);
		Assert.Equal(new[] { "M0002", "T0002" }, user.GetCurrentEvents().OrderBy(id => id)); // C0001 closes on day 3
		Play.NoErrors();
	}

	[Fact]
	public void RunningASubEventAnimatesRaisesTheGaugesAndReloadsTheMapSaved()
	{
		// A sub event plays on the map itself: a character, then eight telops, then the gauges
		// rise. Day 4 is saved with every status at 1, and the map reloads.
		McUserDataManager user = OnMap(3, "S0001");
		Play.Map();
		Play.RunEvent(4);
		Assert.Equal("SceneMap", Runner.Scene);
		Assert.Contains("Chara [sd_chara_", Play.Screen());
		Play.Wait(0.6f);
		Assert.All(Enumerable.Range(0, 8), i => Assert.True(Play.One("Telop_" + i).activeSelf));
		Play.Wait(1.6f);
		Assert.Equal("1", Play.One("Gauge_0").transform.FindChild("Param").GetComponent<Text>().text);
		Play.Wait(1f);
		Assert.Equal("4", Saved(McUserDataManager.Key.Day));
		Assert.Equal(new[] { 1, 1, 1, 1, 1 }, user.GetStatus());
		Play.Wait(4f);
		Assert.Equal("day_num_4", Play.One("Day_1").GetComponent<Image>().sprite.name);

		// Once read, it replays its scenario when Random.Range(0, 100) gives under 30.
		UnityEngine.Random.InitState(1);
		Play.RunEvent(4);
		Play.Wait(3.5f);
		Assert.Equal("SceneScenario", Runner.Scene);
		Assert.Equal("4", Saved(McUserDataManager.Key.Day));
		Play.TapThrough();
		Assert.Equal("5", Saved(McUserDataManager.Key.Day));
		UnityEngine.Random.InitState(0);
		Play.RunEvent(4);
		Play.Wait(3.5f);
		Assert.Equal("SceneMap", Runner.Scene);
		Assert.Equal("6", Saved(McUserDataManager.Key.Day));
		Play.NoErrors();
	}

	[Fact]
	public void EndingsBecomeTheOnlyEventAndEndTheRunBackAtTheTitleWithTheStar()
	{
		// With P0001 read and 40 in the second status, M0002 on day 3 leads to the ending: the day
		// becomes -1 and E0001 is the only event.
		McUserDataManager user = OnMap(3, "M0002", "S0001");
		user.SetEventStatus("P0001", true);
		user.GetStatus()[1] = 40;
		Play.Map();
		Play.RunEvent(0);
		Assert.Equal(-1, user.GetUserData().day);
		Assert.Equal(new[] { "E0001" }, user.GetCurrentEvents());
		Play.TapThrough();
		// The run at an ending shows day_num_10 and an unknown period.
		Assert.Equal("day_num_10", Play.One("Day_1").GetComponent<Image>().sprite.name);
		Play.Click("MapIcon_0");
		Play.Wait(0.5f);
		Assert.Equal("？？？", Play.Text("PeriodText"));
		// Several OK buttons can be active, so the click goes to the last one found.
		Play.Click("OkButton", Runner.Find("OkButton").Count);
		Play.Wait(1f);
		Assert.Equal("E0001", BelbevioEngine.GetSceneID());

		Play.TapThrough();
		Assert.Equal("SceneTitle", Runner.Scene);
		// Ending clears the continue flag, counts a clear, and lights the star on the new game
		// button.
		Assert.Equal("False", Saved(McUserDataManager.Key.ContinueFlg));
		Assert.Equal("1", Saved(McUserDataManager.Key.ClearCnt));
		Assert.True(Play.One("Button_0").transform.FindChild("Star").gameObject.activeSelf);
		user.Newgame();
		// The next new game starts from the status kept at the clear, which holds 60 in the second
		// slot.
		Assert.Equal(60, user.GetStatus()[1]);
		Play.NoErrors();
	}

	[Fact]
	public void PastDayThirtyTheBadEndIsTheOnlyEvent()
	{
		// On day 30 the sub event pushes the run past the last day, leaving only Z0001 at place 9.
		OnMap(30, "S0001", "M0001");
		Play.Map();
		Play.RunEvent(4);
		Play.Wait(7f);
		Assert.Equal(new[] { "Z0001" }, new McUserDataManager().GetCurrentEvents());
		Assert.Equal("map_icon_6", Icon(9));
		Assert.Null(Icon(0));
		Play.RunEvent(9);
		Assert.Equal("Z0001", BelbevioEngine.GetSceneID());
		Play.TapThrough();
		Assert.Equal("SceneTitle", Runner.Scene);
		// The bad end also counts as a clear.
		Assert.Equal("1", Saved(McUserDataManager.Key.ClearCnt));
	}

	[Fact]
	public void TitleButtonAsksThenReturnsToTheTitle()
	{
		OnMap(2, "S0001");
		Play.Map();
		Play.Click("TitleButton");
		Play.Wait(0.5f);
		Assert.Equal("タイトルへ戻りますか？", Play.Text("MessageText"));
		Play.Click("OkButton");
		Play.Wait(1f);
		Assert.Equal("SceneTitle", Runner.Scene);
	}

	[Fact]
	public void ContinueOpensTheSavedRunWithItsReadEventsAfterARestart()
	{
		McUserDataManager user = OnMap(2, "M0002", "S0001");
		user.SetEventStatus("S0001", true);
		user.SetEventStatus("P0001", true);
		user.Save();
		// Clears the in-memory data, so Load alone must rebuild the run and its read events from
		// save.json.
		user.Initialize();   // what a new process holds before Load
		user.Load();

		Play.Title();
		Play.Click("Button_1");
		Play.Wait(5f);
		Assert.Equal("SceneMap", Runner.Scene);
		Assert.Equal("day_num_2", Play.One("Day_1").GetComponent<Image>().sprite.name);
		Assert.Equal("map_icon_0", Icon(0));
		Assert.True(user.GetEventStatus("P0001"));
		Assert.False(Play.One("MapIcon_4").transform.FindChild("EventIcon").gameObject.activeSelf);
	}

	[Fact]
	public void ResultSkipGoesToTheMapUnsavedAndGameOverToTheTitle()
	{
		// Day 2 is saved and day 3 is set in memory only, so the disk shows whether the skip
		// saved.
		McUserDataManager user = OnMap(2, "S0001");
		user.Save();
		user.GetUserData().day = 3;
		Play.Scenario("T_RESULT_SKIP");
		Play.Wait(0.1f);
		Assert.Equal("SceneMap", Runner.Scene);
		Assert.Equal("2", Saved(McUserDataManager.Key.Day));

		Play.Scenario("T_GAME_OVER");
		Play.Wait(0.1f);
		Assert.Equal("SceneTitle", Runner.Scene);
	}
}
