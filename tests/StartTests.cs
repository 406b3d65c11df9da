/*
 * Starts the logo and title scenes from a reset state. It checks the logo-to-title timing, and the
 * title buttons' scale-in and disabled states as set by user and album data. It also checks the
 * web link and touch effects, plus two components added to new GameObjects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
	[Fact]
	public void LogoFadesToTitleAfterTwoSecondsOrAtATap()
	{
		Play.Fresh();
		Play.Start("SceneLogo");
		// With no tap, the logo is still shown at 2.5 s and the title has loaded by 3.5 s.
		Play.Wait(2.5f);
		Assert.Equal("SceneLogo", Runner.Scene);
		Play.Wait(1f);
		Assert.Equal("SceneTitle", Runner.Scene);

		Play.Start("SceneLogo");
		Play.Wait(1f);
		// A tap starts the change without switching scenes on the same step.
		Play.Tap();
		Assert.Equal("SceneLogo", Runner.Scene);
		Play.Wait(0.6f);
		Assert.Equal("SceneTitle", Runner.Scene);
		Play.NoErrors();
	}

	[Fact]
	public void FirstPlayTitleShowsVersionGrowsButtonsAndDisablesWhatHasNoData()
	{
		Play.Fresh();
		var album = new BelbevioAlbumDataManager();
		// Clears the last album flag before the title loads.
		album.SetAlbumFlg(album.GetAlbumNum() - 1, false);
		Play.Start("SceneTitle");
		Play.Wait(0.1f);
		// At 0.1 s, the buttons are still growing from zero scale.
		Assert.Equal(Vector3.zero, Play.One("Button_3").transform.localScale);
		Play.Wait(1.5f);

		string screen = Play.Screen();
		Assert.Contains("VersionText: \"Ver." + Application.version + "\"", screen);
		Assert.Contains("Button_1 [btn_continue_off]", screen);
		Assert.Contains("Button_2 [btn_album_off]", screen);
		Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(Vector3.one, Play.One("Button_" + i).transform.localScale));
		Assert.False(Play.One("Button_0").transform.FindChild("Star").gameObject.activeSelf);

		// A disabled button only plays the cancel sound.
		Play.Click("Button_1");
		Assert.Contains("sound: se_cancel", Play.Screen());
		Assert.Equal("SceneTitle", Runner.Scene);
		Play.NoErrors();
	}

	[Fact]
	public void AfterAClearWithContinueDataTheStarShowsAndNothingIsDisabled()
	{
		// Play.Fresh returns the user data manager, so its data can be changed before the title
		// scene reads it.
		McUserDataManager user = Play.Fresh();
		user.GetUserData().clearCnt = 1;
		user.GetUserData().continueFlg = true;
		Play.Start("SceneTitle");
		Play.Wait(1.5f);

		Assert.True(Play.One("Button_0").transform.FindChild("Star").gameObject.activeSelf);
		Assert.DoesNotContain("_off]", Play.Screen());
	}

	[Fact]
	public void WebButtonOpensTheGamesPage()
	{
		Play.Fresh();
		Play.Start("SceneTitle");
		Play.Wait(1.5f);
		Play.Click("Button_3");
		Assert.Contains("url: " + McConfig.WebUrl, Play.Screen());
	}

	[Fact]
	public void EveryTapMakesATouchEffectThatGrowsFadesAndRemovesItself()
	{
		Play.Fresh();
		Play.Start("SceneTitle");
		Play.Wait(1.5f);
		Play.Tap();
		Play.Tap();
		// Each tap makes its own effect, so two taps leave two clones.
		Assert.Equal(2, Runner.Find("TouchEffect(Clone)").Count);
		Play.Wait(0.5f);
		GameObject effect = Runner.Find("TouchEffect(Clone)")[0];
		Assert.InRange(effect.transform.localScale.x, 1f, 2f);
		Assert.InRange(effect.GetComponent<Image>().color.a, 0f, 0.5f);
		Play.Wait(0.6f);
		Assert.Empty(Runner.Find("TouchEffect(Clone)"));
		// The destroyed effect compares equal to null through Unity's overloaded ==.
		Assert.True(effect == null);
	}

	[Fact]
	public void SceneComponentsScrollTheBackgroundAndFadeTheSkipGuide()
	{
		Play.Start("SceneTitle");
		var bg = new GameObject("Bg").AddComponent<McBgAnimationController>();
		// Starts the background near the edge, so the first frame's move wraps x and y across to
		// the opposite sign.
		bg.transform.localPosition = new Vector3(127.9f, -127.9f, 0);
		Runner.Frame();
		Assert.Equal(-127.7f, bg.transform.localPosition.x, 3);
		Assert.Equal(127.7f, bg.transform.localPosition.y, 3);
		Runner.Frame();
		Assert.Equal(-127.3f, bg.transform.localPosition.x, 3);

		// The guide fades in over about half a second, holds, then fades out and destroys itself.
		var guide = new GameObject("SkipGuide").AddComponent<BelbevioSkipGuide>();
		Image image = guide.GetComponent<Image>();
		Play.Wait(0.25f);
		Assert.Equal(0.5f, image.color.a, 1);
		Play.Wait(0.5f);
		Assert.Equal(1f, image.color.a);
		Play.Wait(0.7f);
		Assert.InRange(image.color.a, 0f, 0.9f);
		Play.Wait(0.3f);
		Assert.True(guide == null);
	}
}
