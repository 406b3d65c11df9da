/*
 * Plays small scripts through the scenario scene and checks what each one leaves on screen. Each
 * fact resets state with Play.Fresh and starts a named script with Play.Scenario. It then drives
 * time with frames, waits, taps and clicks, and finds the objects it checks by name: message and
 * name text, BgCanvas layers, the fade layer, select buttons, audio sources, models and the saved
 * play-data file. Most facts end with Play.NoErrors.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Each plays a small script of its own (tests/data) through SceneScenario.</summary>
public class ScenarioTests
{
	/// <summary>
	/// Counts the frames stepped until the named text differs from its value at the call. The frame
	/// in the loop's initializer counts as 1, so a change on the very first frame returns 1, and a
	/// change on the third returns 3.
	/// </summary>
	static int FramesUntilTextChanges(string name)
	{
		string before = Play.Text(name);
		int frames = 1;
		for (Runner.Frame(); Play.Text(name) == before; Runner.Frame()) frames++;
		return frames;
	}

	/// <summary>
	/// Picks a background layer by its child order under BgCanvas, so index 0, 1 and 2 are the
	/// first three layers the script places.
	/// </summary>
	static Image Layer(int index) => GameObject.Find("BgCanvas").transform.GetChild(index).GetComponent<Image>();

	[Fact]
	public void TextTypesOutWaitsAtTheCursorAndTapsShowTheRestThenGoOn()
	{
		Play.Fresh();
		Play.Scenario("T_TEXT");
		Play.Wait(0.2f);
		Assert.Equal("先生", Play.Text("NameText"));
		Assert.True(Play.One("MessageWindow").activeSelf);
		// The range 1 to 17 proves typing has started but not yet filled the first line, which
		// holds 18 characters.
		Assert.InRange(Play.Text("MessageText_0").Length, 1, 17);

		// A tap mid-typing shows the whole page at once, with 18 characters on the first line and
		// the last three wrapped onto the second.
		Play.Tap();
		Assert.Equal("あいうえおかきくけこさしすせそたちつ", Play.Text("MessageText_0"));
		Assert.Equal("てとな", Play.Text("MessageText_1"));
		Play.Wait(0.2f);
		Assert.Contains("CursorImage [cursor_", Play.Screen());

		// The next tap clears the name and the old second line before the following page starts
		// typing.
		Play.Tap();
		Assert.Equal("", Play.Text("NameText"));
		Assert.Equal("", Play.Text("MessageText_1"));
		Play.Wait(1f);
		Assert.Equal("つぎ、", Play.Text("MessageText_0"));
		Assert.Equal("です", Play.Text("MessageText_1"));
		Play.Tap();
		// After the last page, the tap removes the message window entirely.
		Assert.Empty(Runner.Find("MessageWindow"));
		Play.NoErrors();
	}

	[Fact]
	public void LinesWrapAtEighteenGoOnOverThreeLinesAndPauseAfterDelayCharacters()
	{
		Play.Fresh();
		Play.Scenario("T_PAGE");
		// Steps at most 200 frames until the second line reads "てと", so the timing checks below
		// start from a known point at the top of the third line.
		for (int frame = 0; frame < 200 && Play.Text("MessageText_1") != "てと"; frame++) Runner.Frame();
		Assert.Equal("あいうえおかきくけこさしすせそたちつ", Play.Text("MessageText_0"));
		Assert.Equal("てと", Play.Text("MessageText_1"));
		Assert.Equal("", Play.Text("MessageText_2"));

		// Each call times one more character. Ordinary characters take about 2 to 6 frames, while
		// the character after 、 or after …） waits about 14 to 18 frames.
		Assert.InRange(FramesUntilTextChanges("MessageText_2"), 1, 6);   // あ
		Assert.InRange(FramesUntilTextChanges("MessageText_2"), 2, 6);   // 、 after あ
		Assert.InRange(FramesUntilTextChanges("MessageText_2"), 14, 18); // い waits after 、
		Assert.InRange(FramesUntilTextChanges("MessageText_2"), 2, 6);   // う
		Assert.InRange(FramesUntilTextChanges("MessageText_2"), 2, 6);   // …
		Assert.InRange(FramesUntilTextChanges("MessageText_2"), 2, 6);   // ） follows … at once
		Assert.InRange(FramesUntilTextChanges("MessageText_2"), 14, 18); // う waits after …）
		Assert.Equal("あ、いう…）う", Play.Text("MessageText_2"));
	}

	[Fact]
	public void ImagesArePlacedClearedAndFadedAndTheScreenFades()
	{
		Play.Fresh();
		Play.Scenario("T_IMAGE");
		Runner.Frame();
		string screen = Play.Screen();
		Assert.Contains("1 [bg_room]", screen);
		Assert.Contains("2 [cg01]", screen);
		// Widths and the offset here are the values the T_IMAGE script gives each layer.
		Assert.Equal(4f, Layer(0).rectTransform.sizeDelta.x);
		Assert.Equal(1f, Layer(1).rectTransform.sizeDelta.x);
		Assert.Equal(new Vector3(100, 40, 0), Layer(1).transform.localPosition);

		// The tap moves layer 1 back to the origin and hides layer 0.
		Play.Tap();
		Assert.Equal(Vector3.zero, Layer(1).transform.localPosition);
		Assert.False(Layer(0).gameObject.activeSelf);

		Play.Tap();
		Assert.False(Layer(1).gameObject.activeSelf);
		// One second into the script's fade, layer 2 stands near half alpha with the cg01 sprite.
		Play.Wait(1f);
		Assert.InRange(Layer(2).color.a, 0.4f, 0.6f);
		Assert.Equal("cg01", Layer(2).sprite.name);
		// A tap finishes the fade at once, bringing alpha to 0.95 or above.
		Play.Tap();
		Assert.InRange(Layer(2).color.a, 0.95f, 1f);
		Play.Wait(1.1f);
		Assert.False(Layer(2).gameObject.activeSelf);

		Image fade = Play.One("FadeLayer").GetComponent<Image>();
		Play.Wait(0.5f);
		// Only the RGB channels are compared, because alpha is still changing during the screen
		// fade.
		Assert.Equal(new Color(1, 0, 0), new Color(fade.color.r, fade.color.g, fade.color.b));
		Assert.InRange(fade.color.a, 0.4f, 0.6f);
		Play.Wait(0.75f);
		// 128 / 255f is a byte channel value expressed as a 0–1 float, about 0.502.
		Assert.Equal(new Color(0, 1, 128 / 255f), new Color(fade.color.r, fade.color.g, fade.color.b));
		Assert.InRange(fade.color.a, 0.2f, 0.8f);
		Play.Wait(0.5f);
		Assert.False(fade.gameObject.activeSelf);
		Play.NoErrors();
	}

	[Fact]
	public void SelectJumpsToTheClickedLabelParamsAndIfBranchAndSceneGoesOn()
	{
		Play.Fresh();
		Play.Scenario("T_FLOW");
		Play.Wait(0.6f);
		// Exactly two choices exist, since a third button is absent.
		Assert.Equal("はい", Play.One("SelectButton_0").transform.FindChild("Text").GetComponent<Text>().text);
		Assert.Equal("いいえ", Play.One("SelectButton_1").transform.FindChild("Text").GetComponent<Text>().text);
		Assert.Empty(Runner.Find("SelectButton_2"));

		// Clicking the second choice removes all buttons and jumps to the matching label's text.
		Play.Click("SelectButton_1");
		Play.Wait(1f);
		Assert.Empty(Runner.Find("SelectButton_0"));
		Assert.Equal("いいえ", Play.Text("MessageText_0"));
		Play.Tap();
		Play.Wait(1f);
		Assert.Equal("つぎのシーン", Play.Text("MessageText_0"));

		// Runs the same script again and takes the other choice, so both branches reach the next
		// scene.
		Play.Scenario("T_FLOW");
		Play.Wait(0.6f);
		Play.Click("SelectButton_0");
		Play.Wait(1f);
		Assert.Equal("はい", Play.Text("MessageText_0"));
		Play.Tap();
		Play.Wait(1.5f);
		Assert.Equal("つぎのシーン", Play.Text("MessageText_0"));
		Play.NoErrors();
	}

	[Fact]
	public void ParamAndIfOperatorsCompute()
	{
		Play.Fresh();
		Play.Scenario("T_OPS");
		Play.Wait(1f);
		Assert.Equal("おーけー", Play.Text("MessageText_0"));
	}

	[Fact]
	public void SoundsPlayStopFadeAndCrossFade()
	{
		Play.Fresh();
		Play.Scenario("T_SOUND");
		AudioSource title = Play.One("bgm_title").GetComponent<AudioSource>();
		Assert.Contains("sound: bgm_title 1", Play.Screen());

		Play.Tap();
		AudioSource map = Play.One("bgm_map").GetComponent<AudioSource>();
		Assert.False(title.isPlaying);
		Play.Wait(0.5f);
		// The precision argument 1 compares after rounding to one decimal, so a volume near 0.5
		// passes at the fade's midpoint.
		Assert.Equal(0.5f, map.volume, 1);
		Play.Wait(0.6f);
		Assert.Equal(1f, map.volume);

		Play.Tap();
		Play.Wait(1.1f);
		Assert.False(map.isPlaying);

		// During the cross-fade, both tracks play at about half volume until the old one stops.
		Play.Tap();
		Play.Wait(0.5f);
		Assert.True(title.isPlaying && map.isPlaying);
		Assert.Equal(0.5f, title.volume, 1);
		Assert.Equal(0.5f, map.volume, 1);
		Play.Wait(0.6f);
		Assert.False(title.isPlaying);
		Assert.Contains("sound: bgm_map 1", Play.Screen());

		Play.Tap();   // a fade-out of the stopped track
		Assert.False(title.isPlaying);
		Play.NoErrors();
	}

	[Fact]
	public void ModelsShowFadeHideAndEmotionsPopUp()
	{
		Play.Fresh();
		Play.Scenario("T_MODEL");
		Transform models = Play.One("ModelObject").transform;
		BelbevioModelBase model = models.GetChild(0).GetComponent<BelbevioModelBase>();
		Assert.IsType<McModelBetahara>(model);
		Assert.Equal("emotion_2", Play.One("EmotionIcon").GetComponent<Image>().sprite.name);
		Play.Wait(0.5f);
		// Halfway through the model's fade-in its material alpha is about 0.5, while the emotion
		// balloon is still shown at full scale.
		Assert.Equal(0.5f, model.GetMaterial().color.a, 1);
		Assert.Equal(Vector3.one, Play.One("EmotionBalloon").transform.localScale);
		Play.Wait(0.6f);
		Assert.Equal(1f, model.GetMaterial().color.a);
		Assert.Equal(Vector3.zero, Play.One("EmotionBalloon").transform.localScale);

		Play.Tap();
		Assert.False(model.gameObject.activeSelf);
		// Unity's overloaded == makes a destroyed object equal null, which is why model == null is
		// checked rather than Assert.Null.
		Play.Tap();
		Assert.True(model == null);
		// The script has put a fresh model at child 0 in place of the destroyed one.
		model = models.GetChild(0).GetComponent<BelbevioModelBase>();
		Assert.True(model.gameObject.activeSelf);
		Play.Tap();
		Play.Wait(0.6f);
		Assert.True(model == null);
		Assert.Equal(0, models.childCount);
		Play.NoErrors();
	}

	[Fact]
	public void ModelFadesWithNoModelEndAtOnceAndASelectMayEndTheScript()
	{
		Play.Fresh();
		Play.Scenario("T_NO_MODEL");
		Play.Wait(0.6f);
		Assert.Equal("はい", Play.One("SelectButton_0").transform.FindChild("Text").GetComponent<Text>().text);
		Play.NoErrors();
	}

	[Fact]
	public void ScriptTimesAreReadAlikeOnEveryLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes decimals with a comma, so the script's times must be read the same way
		// whatever the current culture is. Restoring the culture in finally keeps it from leaking
		// into other tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Play.Fresh();
			Play.Scenario("T_WAIT");
			Play.Wait(1f);
			Assert.Equal("つぎ", Play.Text("MessageText_0"));
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void HoldingASecondSkipsTheTextUntilReleased()
	{
		Play.Fresh();
		Play.Scenario("T_SKIP");
		// Skip mode shows only after the press is held for about a second: it is absent at 0.8 s
		// and present at 1.2 s.
		Runner.Press();
		Play.Wait(0.8f);
		Assert.Empty(Runner.Find("SkipModeImage"));
		Play.Wait(0.4f);
		Assert.NotEmpty(Runner.Find("SkipModeImage"));
		Assert.Equal("さんばんめのおはなし", Play.Text("MessageText_0"));

		// Releasing ends skip mode at once, and typing resumes normally, so only 1 to 3 characters
		// appear after 0.1 s.
		Runner.Release();
		Assert.Empty(Runner.Find("SkipModeImage"));
		Play.Wait(0.1f);
		Assert.InRange(Play.Text("MessageText_0").Length, 1, 3);
	}

	[Fact]
	public void APageBreakSavesTheScenarioState()
	{
		Play.Fresh();
		Play.Scenario("T_SAVE");
		Play.Wait(1f);
		string file = Path.Combine(Play.DataPath, "Belbevio", "play_data.json");
		string[] data = JsonUtility.FromJson<BelbevioPlayData>(File.ReadAllText(file)).data;
		// The saved data is a string array indexed by the Key enum's integer value.
		string Saved(BelbevioPlayData.Key key) => data[(int)key];

		Assert.Equal("ここでセーブ", Saved(BelbevioPlayData.Key.MessageText).Trim());
		Assert.Equal("先生", Saved(BelbevioPlayData.Key.NameText));
		Assert.Equal("True", Saved(BelbevioPlayData.Key.WindowVisible));
		// Each saved value is a space-separated list, and Split(' ')[3] takes its fourth field.
		Assert.Equal("1", Saved(BelbevioPlayData.Key.LayerImage).Split(' ')[3]);
		// The range [9..12] takes fields 9, 10 and 11, because the end index is exclusive.
		Assert.Equal(new[] { "10", "20", "0" }, Saved(BelbevioPlayData.Key.LayerPosition).Split(' ')[9..12]);
		Assert.Equal("0 0 1 1", Saved(BelbevioPlayData.Key.FadeColor));
		Assert.Equal("T_SAVE", Saved(BelbevioPlayData.Key.SceneID));
		Assert.Equal(BelbevioCommandList.SET_MESSAGE, Saved(BelbevioPlayData.Key.CurrentCommand));
		Assert.Equal("7", Saved(BelbevioPlayData.Key.ScriptLineNum));
		Assert.StartsWith("0 42 0", Saved(BelbevioPlayData.Key.Parameters));
	}
}
