/*
 * Runs the title screen: four buttons scale in, their look reflecting the save state, and after a
 * short wait each gets its action. New game may first confirm discarding continue data and, after
 * an earlier clear, show a notice about carried-over stats before GameStart resets and saves the
 * user data and opens the opening scenario.
 */
using UnityEngine;

class SceneTitle : SceneBase 
{
	private McButton[] button = new McButton[4];
	/// <summary>
	/// Static, so its value outlives each title scene instance.
	/// </summary>
	private static bool isShowDialog = true;

	protected override void Initialize() {
		SceneFadeOut(StateButtonAnim);

		AudioManager.Load(McAudioResources.BgmTitle, AudioManager.AudioType.Bgm, true);
		AudioManager.Play(McAudioResources.BgmTitle);

		UnityEngine.UI.Text version = GameObject.Find("VersionText").GetComponent<UnityEngine.UI.Text>();
		version.text = "Ver." + Application.version;

		//	ボタン
		for (int i = 0; i < button.Length; i++) {
			button[i] = GameObject.Find("Button_" + i).GetComponent<McButton>();
			button[i].transform.localScale = Vector3.zero;
		}
		//	初回プレイ
		if (userData.clearCnt == 0) {
			// The star on the first button stays hidden until the game has been cleared at least
			// once.
			GameObject star = button[0].transform.FindChild("Star").gameObject;
			star.SetActive(false);
		}
		//	続きからボタン
		if (!userData.continueFlg) {
			// Unavailable buttons only change their look and sound here; later they are left
			// without a listener.
			Sprite disable = Resources.Load<Sprite>("Images/ui/btn_continue_off");
			button[1].GetComponent<McButtonStart>().SetDisable(disable);
		}
		//	アルバムボタン
		if (albumDataManager.GetOpenFlgCount() == 0) {
			Sprite disable = Resources.Load<Sprite>("Images/ui/btn_album_off");
			button[2].GetComponent<McButtonStart>().SetDisable(disable);
		}
	}
	
	protected override void Destroy() {
		for (int i = 0; i < button.Length; i++) {
			button[i] = null;
		}
		button = null;
		Debug.Log("DESTROY_SCENE_TITLE");
	}

	private void GameStart() {
		AudioManager.Mute(McAudioResources.SeOk, true);
		AudioManager.Play(McAudioResources.SeStart);

		userDataManager.Newgame();
		userDataManager.Save();
		BelbevioEngine.SetSceneID(McConfig.OpeningSceneId);
		ChangeScene("SceneScenario");
	}
	
	//	ボタンアニメ
	private void StateButtonAnim(bool first) {
		if (first) {

			for (int i = 0; i < button.Length; i++) {
				// Button i starts scaling at i * 0.1 s over 0.5 s, so the last one finishes at 0.8
				// s, the same 0.8 given to sequenceManager below.
				iTween.ScaleTo(button[i].gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "delay", (i * 0.1f)));
			}
			sequenceManager.Add(0.8f, delegate() {
				if (!isShowDialog) {
					SetState(StateDialog);
				} else {
					SetState(null);
				}

				// New game confirms first when continue data exists; then players who have cleared
				// before get the carry-over notice, and first-timers start directly.
				button[0].Initialize( delegate() {
					if (userData.continueFlg) {
						ShowDialog("続きからのデータは消えます。\nよろしいですか？", McUiDialog.Type.OkCancel, delegate() {
							if (userData.clearCnt > 0) {
								SetState(StateShowRestartDialog);
							} else {
								GameStart();
							}
						});
					} else if (userData.clearCnt > 0) {
						SetState(StateShowRestartDialog);
					} else {
						GameStart();
					}
				});

				// Continue and album get listeners only under the same conditions that kept their
				// normal look.
				if (userData.continueFlg) {
					button[1].Initialize( delegate() {
						ChangeScene("SceneMap");
					});
				}

				if (albumDataManager.GetOpenFlgCount() > 0) {
					button[2].Initialize( delegate() {
						ChangeScene("SceneAlbum");
					});
				}
				button[3].Initialize( delegate() {
					Application.OpenURL(McConfig.WebUrl);
				});
			});
		}
	}
	
	//	ダイアログ
	private void StateDialog(bool first) {
		if (first) {
			isShowDialog = true;
		}
	}

	private void StateShowRestartDialog(bool first) {
		if (first) {
			sequenceManager.Add(0.2f, delegate() {
				ShowDialog("前回クリア時のステータスを\n引き継いで開始します。", McUiDialog.Type.Single, delegate() {
					GameStart();
				});
			});
		}
	}
}
