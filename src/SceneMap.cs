/*
 * Runs the map screen: it reads the player's current events from EventMaster, picks one event per
 * map spot that passes its unlock rule, and sets up the icons, day counter, title button, status
 * and animation windows. States then run from the loading screen through a fade to idle, where the
 * icons appear. Choosing an icon calls ExecEvent, which applies stat gains, advances the event
 * list and the day, then either plays the map animation for sub events or opens the scenario
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;
using DbAccess;

public class SceneMap : SceneBase {
	
	private List<string> currentEventList;
	private List<McMapIcon> mapIcons;

	private McMapLoadingScreenController loadingScreen;
	private float time;
	private McStatusWindowController statusWindow;
	private McAnimWindowController animWindow;
	private string execEventID;

	public SceneMap() {
	}

	protected override void Initialize() {
		AudioManager.Load(McAudioResources.BgmMap, AudioManager.AudioType.Bgm, true);
		AudioManager.Play(McAudioResources.BgmMap);

		currentEventList = userDataManager.GetCurrentEvents();

		int day = userData.day;

		loadingScreen = Object.Instantiate(Resources.Load<McMapLoadingScreenController>("Prefabs/LoadingScreen"));
		loadingScreen.Initialize(GetCanvas(), day);

		if (!userData.continueFlg) {
			Debug.Log("FIRST_SAVE");
			userData.continueFlg = true;
			UpdateEventList(day);
			userDataManager.Save();
		}

		//	DB問い合わせ
		SqliteDatabase db = new SqliteDatabase(McConfig.DataBaseFile);

		string query = null;

		// Builds an IN list from every current ID; with day 4 and IDs A and B it reads ID IN ('A',
		// 'B') and OPEN_DAY <= 4. A day of 0 or below, such as the -1 set before an ending, drops
		// the day filter.
		query = "select * from EventMaster where ID IN ('" + EscapeSql(currentEventList[0]) + "'";
		for (int i = 1; i < currentEventList.Count; i++) {
			query = query + ", '" + EscapeSql(currentEventList[i]) + "'";
		}

		if (day > 0) {
			query = query + ") and OPEN_DAY <= " + day;
		} else {
			query = query + ")";
		}

		DataTable table = db.ExecuteQuery(query);
		// One slot per map spot, indexed by PLACE_ID, so PLACE_ID must stay below
		// McConfig.MapIconNum.
		DataRow[] prioList = new DataRow[McConfig.MapIconNum];

		//	優先度チェック
		for (int i = 0; i < table.Rows.Count; i++) {

			int placeID = (int)table.Rows[i]["PLACE_ID"];
			int tmpPrio = (int)table.Rows[i]["PRIORITY"];

			if (prioList[placeID] == null) {
				prioList[placeID] = table.Rows[i];
			} else {
				int prio = (int)prioList[placeID]["PRIORITY"];
				// Keeps the lowest PRIORITY per spot, and on a tie the later row wins: priorities
				// 5, 3, 3 leave the third row.
				if (tmpPrio <= prio) {
					prioList[placeID] = table.Rows[i];
				}
			}
		}

		mapIcons = new List<McMapIcon>();

		for (int i = 0; i < prioList.Length; i++) {

			McMapIcon icon = GameObject.Find("MapIcon_"+i).GetComponent<McMapIcon>();
			icon.gameObject.SetActive(false);

			if (prioList[i] != null) {

				bool isCreate = false;

				int unlockType = (int)prioList[i]["UNLOCK_TYPE"];
				string unlockValue = (string)prioList[i]["UNLOCK_VALUE"];
				
				// An unlock type other than the three handled here leaves the icon uncreated and
				// hidden.
				switch (unlockType) {
				case McEventMaster.UnlockType.None:
					isCreate = true;
					break;
				case McEventMaster.UnlockType.ReadEvent:
					if (userDataManager.GetEventStatus(unlockValue)) {
						isCreate = true;
					}
					break;
				case McEventMaster.UnlockType.UnreadEvent:
					if (!userDataManager.GetEventStatus(unlockValue)) {
						isCreate = true;
					}
					break;
				}

				if (isCreate) {
					bool openType = userDataManager.GetEventStatus((string)prioList[i]["ID"]);
					icon.Initialize(this, prioList[i], day, openType);
					mapIcons.Add(icon);
					Debug.Log("MAP_ICON_" + i + ": " + prioList[i]["ID"]);
				}
			} 
		}

		//	デイカウンタ
		McDayCounter dayCounter = GameObject.Find("DayCounter").GetComponent<McDayCounter>();
		dayCounter.Initialize(day);

		//	タイトルに戻る
		McButton titleButton = GameObject.Find("TitleButton").GetComponent<McButton>();
		titleButton.Initialize( () => {
			ShowDialog("タイトルへ戻りますか？", McUiDialog.Type.OkCancel, () => {
				ChangeScene("SceneTitle");
			});
		});

		//	ステータスウィンドウ
		int[] status = userDataManager.GetStatus();
		statusWindow = GameObject.Find("StatusWindow").GetComponent<McStatusWindowController>();
		statusWindow.Initialize(status);
		
		//	アニメーションウィンドウ
		animWindow = GameObject.Find("AnimWindow").GetComponent<McAnimWindowController>();
		animWindow.Initialize();

		SceneFadeOut( StateViewLoadingScreen );
	}
	

	protected override void Destroy() {
		currentEventList = null;
		mapIcons.Clear();
		mapIcons = null;
		loadingScreen = null;
		statusWindow = null;
		animWindow = null;
		Debug.Log("DESTROY_SCENE_MAP");
	}

	public void ShowGuideBar(DataRow eventData, McStatusWindowController.GuideType type = McStatusWindowController.GuideType.Add) {
		string[] param = null;
		if (type == McStatusWindowController.GuideType.Add) {
			// Parses the comma-separated numbers, e.g. "2,0,-1" becomes {2, 0, -1}, from GET_PARAM
			// for the Add guide and from KEY_PARAM otherwise; any non-number makes int.Parse
			// throw.
			param = eventData["GET_PARAM"].ToString().Split(',');
		} else {
			param = eventData["KEY_PARAM"].ToString().Split(',');
		}

		int[] _param = new int[param.Length];
		
		for (int i = 0; i < _param.Length; i++) {
			_param[i] = int.Parse(param[i]);
		}

		statusWindow.ShowGuideBar(_param, type);
	}

	public void HideGuideBar() {
		statusWindow.HideGuideBar();
	}

	public void ExecEvent(DataRow eventData) {
		// Strips click listeners from the active icons so further icon clicks do nothing once an
		// event starts.
		for (int i = 0; i < mapIcons.Count; i++) {
			if (mapIcons[i].gameObject.activeSelf) {
				mapIcons[i].GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
				Debug.Log("REMOVE_ICON_CLICK: " + i);
			}
		}
		execEventID = (string)eventData["ID"];

		statusWindow.HideGuideBar(false);

		//	ステータス更新処理
		string[] param = eventData["GET_PARAM"].ToString().Split(',');
		int[] _param = new int[param.Length];
		
		for (int i = 0; i < _param.Length; i++) {
			_param[i] = int.Parse(param[i]);
		}
		
		int[] status = userDataManager.GetStatus();
		
		// Adds each gain to the matching stat and clamps it into 0..MaxStatus, so 3 + (-5) becomes
		// 0; GET_PARAM needs at least as many numbers as there are stats.
		for (int i = 0; i < status.Length; i++) {
			status[i] += _param[i];
			status[i] = Mathf.Clamp(status[i], 0, McConfig.MaxStatus);
		}

		//	イベント更新
		int type = (int)eventData["EVENT_TYPE"];

		// An ending clears continueFlg, resets the starting stats and counts one more clear
		// instead of advancing the event list.
		if (type == McEventMaster.EventType.Ending) {
			userData.continueFlg = false;
			//	1週終了
			userDataManager.UpdateStartStatus();
			userData.clearCnt++;

		} else {
			string nextEventID = (string)eventData["NEXT_EVENT"];

			// Swaps the executed event for its successor without duplicating it; userData.day is
			// still today here, hence day + 1 for the refresh, before UpdateUserData advances the
			// day.
			currentEventList.Remove(execEventID);
			if (!currentEventList.Contains(nextEventID)) {
				currentEventList.Add(nextEventID);
			}
			
			UpdateEventList(userData.day + 1);
			UpdateUserData(execEventID, nextEventID);
		}
		
		// Sub events stay on the map and play the walk animation; every other type marks the event
		// read and opens its scenario.
		if (type == McEventMaster.EventType.Sub) {
			SetState( StateCharaAnim );
		} else {
			userDataManager.SetEventStatus(execEventID, true);
			BelbevioEngine.SetSceneID(execEventID);
			ChangeScene("SceneScenario");
		}
	}

	/// <summary>
	/// Rebuilds currentEventList in two passes: it keeps listed IDs found in EventMaster whose
	/// CLOSE_DAY is on or after day, then appends events opening exactly that day with no unlock
	/// rule. With day 3, an event closing on day 2 drops out and one opening on day 3 is added
	/// once.
	/// </summary>
	private void UpdateEventList(int day) {
		SqliteDatabase db = new SqliteDatabase(McConfig.DataBaseFile);
		string query = null;
		DataTable table = null;
		
		// An empty list skips the first query, since an IN list needs at least one ID.
		if (currentEventList.Count > 0) {
			query = "select * from EventMaster where ID IN ('" + EscapeSql(currentEventList[0]) + "'";
			for (int i = 1; i < currentEventList.Count; i++) {
				query = query + ", '" + EscapeSql(currentEventList[i]) + "'";
			}
			if (day > 0) {
				query = query + ") and CLOSE_DAY >= " + day;
			} else {
				query = query + ")";
			}
			table = db.ExecuteQuery(query);
			currentEventList.Clear();
			for (int i = 0; i < table.Rows.Count; i++) {
				string eventID = (string)table.Rows[i]["ID"];
				currentEventList.Add(eventID);
				Debug.Log("CURRENT_EVENT: " + eventID);
			}
		}

		query = "select * from EventMaster where OPEN_DAY = "+day+" and UNLOCK_TYPE = " + McEventMaster.UnlockType.None;
		table = db.ExecuteQuery(query);
		for (int i = 0; i < table.Rows.Count; i++) {
			string eventID = (string)table.Rows[i]["ID"];
			if (!currentEventList.Contains(eventID)) {
				currentEventList.Add(eventID);
				Debug.Log("NEW_EVENT: " + eventID);
			}
		}
	}
	
	/// <summary>
	/// Advances the day by one, or sets it to -1 when the next event is an ending or the new day
	/// passes McConfig.PlayLimitDay. In both cases the stored current list is cut to the single
	/// ending ID, which the next map load then queries with no day filter.
	/// </summary>
	private void UpdateUserData(string eventID, string nextEventID) {
		int day = userData.day;

		day++;

		int type = -1;

		if (nextEventID != null) {
			//	次のイベント調査
			SqliteDatabase db = new SqliteDatabase(McConfig.DataBaseFile);
			string query = "select EVENT_TYPE from EventMaster where ID = '" + EscapeSql(nextEventID) + "'";
			DataTable table = db.ExecuteQuery(query);
			// Reads the first row, so nextEventID must match a row in EventMaster.
			type = (int)table.Rows[0]["EVENT_TYPE"];
		}

		if (type == McEventMaster.EventType.Ending) {
			List<string> cur = userDataManager.GetCurrentEvents();
			cur.Clear();
			cur.Add(nextEventID);
			day = -1;

		} else if (day > McConfig.PlayLimitDay) {
			List<string> cur = userDataManager.GetCurrentEvents();
			cur.Clear();
			cur.Add(McConfig.BadEndSceneId);
			day = -1;
		}

		userData.day = day;
	}

	private static string EscapeSql(string value) {
		// Doubles each single quote so an ID stays inside its quoted SQL literal; null passes
		// through unchanged.
		return value == null ? null : value.Replace("'", "''");
	}
	

	//	マップマシュマロ演出
	private void StateViewLoadingScreen(bool first) {
		if (first) {
			loadingScreen.StartAnim();
			time = 0;

		} else {
			time += Time.deltaTime;
			// Moves on after two seconds or at the first mouse-button release, whichever comes
			// first.
			if ((time >= 2) || Input.GetMouseButtonUp(0)) {
				SceneFadeIn(StateFadeOutMap);
			}
		}
	}

	//	マップフェードアウト
	private void StateFadeOutMap(bool first) {
		if (first) {
			Object.Destroy(loadingScreen.gameObject);
			SceneFadeOut(StateIdle);
		} else {
		}
	}

	private void StateCharaAnim(bool first) {
		if (first) {
			animWindow.PlayAnim();
			// Queues the status-up animation with 2.0 on the sequence manager; a mouse release
			// clears that queue and plays it with true instead, otherwise the state waits for
			// animWindow.AnimEnd.
			sequenceManager.Add(2.0f, delegate() {
				int[] prev = userDataManager.GetStatus();
				statusWindow.PlayStatusUpAnim(prev, false);
			});
		} else {
			if (Input.GetMouseButtonUp(0)) {
				sequenceManager.Clear();
				int[] prev = userDataManager.GetStatus();
				statusWindow.PlayStatusUpAnim(prev, true);
				SetState( StateUpdateStatus );
			} else if (animWindow.AnimEnd) {
				SetState( StateUpdateStatus );
			}
		}
	}

	private void StateUpdateStatus(bool first) {
		if (first) {
			bool isRead = userDataManager.GetEventStatus(execEventID);
			userDataManager.SetEventStatus(execEventID, true);
			if (isRead) {
				// An event read before replays its scenario when Random.Range returns 0 to 29, 30
				// of its 100 values; otherwise progress is saved and the map reloads.
				if (Random.Range(0, 100) < 30) {
					BelbevioEngine.SetSceneID(execEventID);
					ChangeScene("SceneScenario");
				} else {
					userDataManager.Save();
					ChangeScene("SceneMap");
				}
			} else {
				userDataManager.Save();
				ChangeScene("SceneMap");
			}
		}
	}

	//	待機状態
	private void StateIdle(bool first) {
		if (first) {
			for (int i = 0; i < mapIcons.Count; i++) {
				mapIcons[i].Show();
			}
		}
	}
}
