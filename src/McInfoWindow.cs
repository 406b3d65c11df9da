/*
 * Shows an event information popup built from one data row. Initialize fills in the icon, banner,
 * remaining days and text, and hides the buttons this dialog type does not use. It then starts an
 * iTween that drives tweenValue from 0 to 1 through SetValue and enters StateShow. Each frame,
 * StateShow grows the window and fades in the background; once done, it wires up the buttons and
 * moves to StateIdle, or to StateTextBlink for a single-button dialog. Any button press runs its
 * registered action and destroys the window.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;
using DbAccess;

/// <summary>
/// インフォ(イベント)ウィンドウ.
/// </summary>
public class McInfoWindow : MonoBehaviour
{
	McButton okButton;
	McButton cancelButton;
	McButton closeButton;

	public enum DialogType
	{
		Single,
		OkCancel,
	}

	DialogType dialogType;

	public enum ActionType
	{
		Ok,
		Cancel,
	}

	System.Action okAction;
	System.Action cancelAction;

	StateManager stateManager;

	Image window;
	Image bg;
	/// <summary>
	/// Holds the background's alpha as set in the scene; the fade-in scales this value by
	/// tweenValue rather than going to 1.
	/// </summary>
	float bgAlpha;

	float tweenValue;

	DataRow eventData;

	Text cautionText;

	float timer;

	/// <summary>
	/// Initialize the specified dataRow, day and type.
	/// </summary>
	/// <param name="dataRow">Data row.</param>
	/// <param name="day">Day.</param>
	/// <param name="type">Type.</param>
	public void Initialize( DataRow dataRow, int day, DialogType type = DialogType.OkCancel)
	{
		stateManager = new StateManager();

		eventData = dataRow;
		dialogType = type;

		// 背景初期化
		bg = transform.FindChild( "InfoWindowBg").GetComponent<Image>();
		Color color = bg.color;
		bgAlpha = color.a;
		color.a = 0.0f;
		bg.color = color;

		// ウィンドウ初期化
		window = transform.FindChild( "InfoWindow").GetComponent<Image>();
		window.transform.localScale = Vector3.zero;

		// エリア画像初期化
		int charaId = (int)dataRow[ "CHARA_ID"];
		Image imageArea = window.transform.FindChild( "PlaceIcon").GetComponent<Image>();
		// CHARA_ID indexes the sprites sliced from the map icon sheet, so it must be a valid index
		// into that sheet; EVENT_TYPE does the same for the banner sheet.
		imageArea.sprite = Resources.LoadAll<Sprite>( "Images/map/map_icon")[charaId];

		// バナー初期化
		int bannerId = (int)dataRow[ "EVENT_TYPE"];
		Image imageBanner = window.transform.FindChild( "InfoBanner").GetComponent<Image>();
		imageBanner.sprite = Resources.LoadAll<Sprite>( "Images/map/info_banner")[bannerId];

		// 期間初期化
		Text period = window.transform.FindChild( "PeriodText").GetComponent<Text>();
		// A positive day shows the days left, so CLOSE_DAY 10 on day 7 gives あと3日. Zero or a
		// negative day shows question marks instead.
		if( day > 0) {
			int limitDay = (int)dataRow[ "CLOSE_DAY"] - day;
			period.text = "あと" + limitDay + "日";
		} else {
			period.text = "？？？";
		}

		// 説明文章初期化
		StringBuilder sb = new StringBuilder( dataRow[ "INFO_TEXT"].ToString());
		// A full-width ＠ in INFO_TEXT marks a line break.
		sb.Replace( "＠", "\n");
		Text textInfo = window.transform.FindChild( "InfoText").GetComponent<Text>();
		textInfo.text = sb.ToString();

		// ウィンドウ開閉アニメーション開始
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "onupdate", "SetValue"));

		// 注意書き
		cautionText = GameObject.Find( "CautionText").GetComponent<Text>();
		color = cautionText.color;
		color.a = 0.0f;
		cautionText.color = color;

		// ボタン初期化
		okButton = window.transform.FindChild( "OkButton").GetComponent<McButton>();
		cancelButton = window.transform.FindChild( "CancelButton").GetComponent<McButton>();
		closeButton = window.transform.FindChild( "CloseButton").GetComponent<McButton>();
		// OkCancel hides the close button and the caution text; Single hides OK and Cancel and
		// keeps the blinking caution text.
		if( dialogType == DialogType.OkCancel ) {
			closeButton.gameObject.SetActive( false);
			cautionText.gameObject.SetActive( false);
		} else {
			okButton.gameObject.SetActive( false);
			cancelButton.gameObject.SetActive( false);
		}

		// 処理開始
		stateManager.Goto( StateShow);
	}

	/// <summary>
	/// Sets the action.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="action">Action.</param>
	public void SetAction( ActionType type, System.Action action)
	{
		// Calling again with the same type replaces the earlier action.
		if( type == ActionType.Ok ) {
			okAction = action;
		} else if( type == ActionType.Cancel ) {
			cancelAction = action;
		}
	}

	void SetValue( float value)
	{
		tweenValue = value;
	}

	void Update()
	{
		// ステート更新
		if( stateManager != null) {
			stateManager.Update();
		}
	}

	/// <summary>
	/// 削除時
	/// </summary>
	void OnDestroy()
	{
		// iTweenを停止する
		iTween.Stop( gameObject);

		// 変数リリース
		okButton = null;
		cancelButton = null;
		closeButton = null;

		// アセットアンロード
		Resources.UnloadUnusedAssets();

		Debug.Log( "DESTROY_INFO_WINDOW");
	}

	/// <summary>
	/// 処理無し(Update処理を止める)
	/// </summary>
	/// <param name="first">If set to <c>true</c> first.</param>
	void StateIdle( bool first)
	{
	}

	/// <summary>
	/// アニメーション
	/// </summary>
	/// <param name="first">If set to <c>true</c> first.</param>
	void StateShow( bool first)
	{
		Color color = bg.color;
		color.a = bgAlpha * tweenValue;
		bg.color = color;

		window.transform.localScale = new Vector3( tweenValue, tweenValue, tweenValue);

		// Button callbacks are attached only once the tween reaches 1, so during the open
		// animation the buttons get no handler from here.
		if( tweenValue >= 1.0f ) {
			// ボタンコールバック初期化
			if( dialogType == DialogType.OkCancel ) {
				okButton.Initialize( delegate {
					// okコールバック
					if( okAction != null) {
						okAction();
					}

					// ボタン処理破棄
					Destroy( this.gameObject);
				});
				cancelButton.Initialize( delegate {
					// cancelコールバック
					if( cancelAction != null) {
						cancelAction();
					}

					// ボタン処理破棄
					Destroy( this.gameObject);
				});
				
				// 処理を変更
				stateManager.Goto( StateIdle);
			}
			else {
				// The single close button runs the cancel action, not the OK action.
				closeButton.Initialize( delegate {
					// cancelアクション
					if( cancelAction != null) {
						cancelAction();
					}

					// ボタン処理停止
					Destroy( this.gameObject);
				});

				// 処理を変更
				stateManager.Goto( StateTextBlink);
			}
		}
	}

	/// <summary>
	/// メッセージの点滅処理.
	/// </summary>
	/// <param name="first"></param>
	void StateTextBlink( bool first)
	{
		if( first) {
			timer = 0.0f;
		}

		timer += Time.deltaTime;

		// One blink lasts 1.5 seconds. alpha = sin(πr) with r = timer / 1.5 rises to 1 at 0.75 s
		// and returns to 0 as the timer restarts.
		float r = timer / 1.5f;
		r = Mathf.Min( r, 1.5f);
		if( r >= 1.0f ) {
			timer = 0.0f;
		}

		float alpha = Mathf.Sin( r * Mathf.PI);
		Color color = cautionText.color;
		color.a = alpha;
		cautionText.color = color;
	}
}
