/*
 * Checks the picture album through the game's own save file and scenes, starting each test from
 * Play.Fresh, where only cg03 is open. The tests cover the album line of a test scenario and when
 * it writes album.json, and how pictures are keyed by name and index. They also cover the title's
 * album button, which opens the album only while some picture is open. The album scene's icons,
 * full view, locked dialog and back button are played through by clicks and taps.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AlbumTests
{
	/// <summary>
	/// The same file the album manager saves, under the data folder that Play points the game at.
	/// </summary>
	static readonly string AlbumFile = Path.Combine(Play.DataPath, "Belbevio", "album.json");

	/// <summary>
	/// Reads the disk copy, so the asserts see what was saved rather than what the manager holds.
	/// </summary>
	static bool[] SavedFlags() => JsonUtility.FromJson<BelbevioSerializeAlbumData>(File.ReadAllText(AlbumFile)).albumFlgList.ToArray();

	[Fact]
	public void AlbumLineOpensThePictureOfThatImageAndSavesOnlyWhenItOpens()
	{
		Play.Fresh();
		Play.Scenario("T_ALBUM");
		// The flags run cg01, cg02, cg03, so T_ALBUM has opened cg01 beside the default cg03.
		Assert.Equal(new[] { true, false, true }, SavedFlags());
		Assert.True(new BelbevioAlbumDataManager().GetAlbumFlg("cg01"));

		// With the file gone, a save by the next scenario line shows as a new file: the first
		// tap's line writes nothing, the second writes the same flags again.
		File.Delete(AlbumFile);
		Play.Tap();
		Assert.False(File.Exists(AlbumFile));
		Play.Tap();
		Assert.Equal(new[] { true, false, true }, SavedFlags());
	}

	[Fact]
	public void FlagsAreKeyedByFileNameAndUnknownNamesReadClosedAndAreIgnored()
	{
		Play.Fresh();
		var album = new BelbevioAlbumDataManager();
		Assert.Equal(1, album.GetOpenFlgCount());
		Assert.True(album.GetAlbumFlg("cg03"));
		// Keys are bare names; with the extension the name is unknown and reads closed.
		Assert.False(album.GetAlbumFlg("cg03.png"));
		album.SetAlbumFlg("cg02", true);
		album.SetAlbumFlg("cg09", true);
		Assert.False(album.GetAlbumFlg("cg09"));
		// Read by index 0 to 2: cg01 still closed, cg02 just opened, cg03 open from Fresh.
		Assert.Equal(new[] { false, true, true }, Enumerable.Range(0, album.GetAlbumNum()).Select(album.GetAlbumFlg));
		Assert.Equal(2, album.GetOpenFlgCount());
	}

	[Fact]
	public void AlbumButtonOpensTheAlbumOnlyWhenAPictureIsOpen()
	{
		Play.Fresh();
		Play.Title();
		Play.Click("Button_2");
		Play.Wait(1f);
		Assert.Equal("SceneAlbum", Runner.Scene);

		// Closing cg03 leaves no open picture, so the button shows its off sprite and a click only
		// plays the cancel sound.
		new BelbevioAlbumDataManager().SetAlbumFlg("cg03", false);
		Play.Title();
		Assert.Contains("Button_2 [btn_album_off]", Play.Screen());
		Play.Click("Button_2");
		Assert.Contains("sound: se_cancel", Play.Screen());
		Play.Wait(1f);
		Assert.Equal("SceneTitle", Runner.Scene);
	}

	[Fact]
	public void AlbumLaysOutIconsShowsOpenPicturesAndRefusesClosedOnes()
	{
		Play.Fresh();
		Play.Start("SceneAlbum");
		Play.Wait(0.6f);
		GameObject closed = Play.One("AlbumIcon");
		GameObject[] clones = Runner.Find("AlbumIcon(Clone)").ToArray();
		// The template icon itself stands for the closed cg01, and the clones for the open
		// pictures sit on the same row.
		Assert.Equal(new Vector3(-240, 490, 0), closed.transform.localPosition);
		Assert.Equal(new Vector3(80, 490, 0), clones[0].transform.localPosition);
		Assert.Equal(new Vector3(-80, 490, 0), clones[1].transform.localPosition);
		Assert.Contains("AlbumIcon(Clone) [album_icon_2]", Play.Screen());

		Runner.Tap(clones[0]);
		Play.Wait(0.1f);
		// Tested 0.1 s into the image's fade-in, so its alpha is partway up.
		Assert.InRange(Play.One("AlbumImage").GetComponent<UnityEngine.UI.Image>().color.a, 0.1f, 0.9f);
		Play.Wait(0.3f);
		string screen = Play.Screen();
		Assert.Contains("AlbumImage [cg03]\n", screen);
		// Two side images are shown without a sprite.
		Assert.Equal(2, screen.Split('\n').Count(line => line.Trim() == "AlbumSideImage(Clone) [-]"));
		Play.Click("AlbumImage");
		Play.Wait(0.4f);
		Assert.Empty(Runner.Find("AlbumImage"));

		Runner.Tap(closed);
		Play.Wait(0.4f);
		Assert.Equal("まだ解放されていません", Play.Text("MessageText"));
		Play.Click("CloseButton");
		Play.Wait(0.2f);
		Assert.Empty(Runner.Find("Dialog(Clone)"));
		Play.NoErrors();
	}

	[Fact]
	public void BackButtonReturnsToTheTitle()
	{
		Play.Fresh();
		Play.Start("SceneAlbum");
		Play.Wait(0.6f);
		Play.Click("BackButton");
		Play.Wait(1f);
		Assert.Equal("SceneTitle", Runner.Scene);
	}
}
