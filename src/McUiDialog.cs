using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class McUiDialog : MonoBehaviour
{
	public enum Type
	{
		Single,		// OKのみ
		OkCancel,	// OK/Cancel
	}

	Type dialogType;
	StateManager stateManager;
	Image bg;
	GameObject dialogWindow;

	List<McButton> buttonList;

	System.Action buttonAction;

	float bgAlpha;
	float tweenValue;

	/// <summary>
	/// Initialize the specified message, type and action.
	/// </summary>
	/// <param name="message">Message.</param>
	/// <param name="type">Type.</param>
	/// <param name="action">Action.</param>
	public void Initialize( string message, Type type, System.Action action)
	{
		stateManager = new StateManager();
		stateManager.Goto( StateShow);

		buttonAction = action;

		dialogType = type;

		buttonList = new List<McButton>();

		// ポップアップ背景の初期化
		bg = transform.FindChild( "DialogBg").GetComponent<Image>();
		Color color = bg.color;
		// The designed background alpha is kept so the open animation fades up to it.
		bgAlpha = color.a;
		color.a = 0.0f;
		bg.color = color;

		// テキスト
		Text text = GameObject.Find( "MessageText").GetComponent<Text>();
		text.text = message;

		// ウィンドウ
		dialogWindow = transform.FindChild( "DialogWindow").gameObject;

		dialogWindow.transform.localScale = Vector3.zero;

		// ボタンのセットアップ
		if( dialogType == Type.Single ) {
			// The button found first in the list becomes buttonList[0], the one that runs the
			// action.
			GameObject.Find( "OkCancel").SetActive( false);
			buttonList.Add( GameObject.Find( "CloseButton").GetComponent<McButton>());
		} else {
			GameObject.Find( "CloseButton").SetActive( false);
			buttonList.Add( GameObject.Find( "OkButton").GetComponent<McButton>());
			buttonList.Add( GameObject.Find( "CancelButton").GetComponent<McButton>());
		}

		// ウィンドウを開く
		iTween.ValueTo( gameObject, iTween.Hash( "from", 0.0f, "to", 1.0f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack, "onupdate", "SetValue"));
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
		// iTweenを終了
		iTween.Stop( gameObject);

		// 解放
		stateManager = null;
		bg = null;
		dialogWindow = null;

		// ボタンを全て解放
		buttonList.Clear();
		buttonList = null;

		buttonAction = null;

		// アセットをアンロードする
		Resources.UnloadUnusedAssets();

		Debug.Log( "DESTROY_DIALOG_WINDOW");
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	void CloseDialog()
	{
		// Listeners are removed before destruction so a second tap cannot run the action again.
		for( int i = 0; i < buttonList.Count; i++ ) {
			// ボタンを解放
			buttonList[i].RemoveOnClickListener();
		}

		// リストを解放
		buttonList.Clear();

		// 削除
		Destroy( this.gameObject);
	}

	/// <summary>
	/// ウィンドウトゥイーン変数をセットする
	/// </summary>
	/// <param name="value">Value.</param>
	void SetValue( float value)
	{
		// iTween calls this through the "onupdate" name, so the name must match.
		tweenValue = value;
	}

	/// <summary>
	/// 何もしない
	/// </summary>
	/// <param name="first">If set to <c>true</c> first.</param>
	void StateIdle( bool first)
	{
	}

	/// <summary>
	/// オープンアニメーション
	/// </summary>
	/// <param name="first">If set to <c>true</c> first.</param>
	void StateShow( bool first)
	{
		// The open ease overshoots 1; the window stops at its full size.
		tweenValue = Mathf.Min( tweenValue, 1.0f);
		Color color = bg.color;
		color.a = bgAlpha * tweenValue;
		bg.color = color;
		
		dialogWindow.transform.localScale = new Vector3( tweenValue, tweenValue, tweenValue);
		
		// Buttons are wired only when the open tween reaches 1, so early clicks are ignored.
		if( tweenValue >= 1.0f ) {
			// ボタンのイベントを設定する
			buttonList[0].Initialize( delegate {
				if( buttonAction != null) {
					buttonAction();
				}
				
				CloseDialog();
			});
			
			if( dialogType == Type.OkCancel) {
				// The second button only closes; the action belongs to the first button alone.
				buttonList[1].Initialize( delegate {
					CloseDialog();
				});
			}
			
			// 状態を変更する
			stateManager.Goto( StateIdle);
		}
	}
}
