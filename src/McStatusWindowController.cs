/*
 * Shows five status gauges and animates changes to them. Initialize copies the starting values
 * into userParam, caches each gauge's parts and draws them. ShowGuideBar previews a change or a
 * requirement on the guide bars and blinks them until HideGuideBar restores the plain display.
 * PlayStatusUpAnim moves the gauges to new values over one second, or at once when skipped. Each
 * frame, Update advances the sequence manager and then the current state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class McStatusWindowController : MonoBehaviour
{
	StateManager stateManager;
	SequenceManager sequenceManager;

	GameObject[] statusBar;
	Image[] upBar;
	Text[] paramText;
	Text[] correctionText;

	float timer;

	int[] userParam;

	int[] afterUserParam;

	float defaultPosY;

	public enum GuideType
	{
		Add,
		NotEnough,
	}

	public void Initialize( int[] param)
	{
		// The values are copied, so later changes to the caller's array do not affect the display.
		// The array needs at least five entries.
		userParam = new int[param.Length];
		param.CopyTo( userParam, 0);

		stateManager = new StateManager();
		stateManager.Goto( StateBlank);

		sequenceManager = new SequenceManager();

		defaultPosY = transform.position.y;

		statusBar = new GameObject[5];
		upBar = new Image[5];
		paramText = new Text[5];
		correctionText = new Text[5];

		for( int i = 0; i < statusBar.Length; i++ ) {
			GameObject gauge = transform.FindChild( "Gauge_" + i).gameObject;

			statusBar[i] = gauge.transform.FindChild( "StatusBar").gameObject;
			upBar[i] = gauge.transform.FindChild( "UpBar").GetComponent<Image>();
			upBar[i].gameObject.SetActive( false);
			paramText[i] = gauge.transform.FindChild( "Param").GetComponent<Text>();
			correctionText[i] = gauge.transform.FindChild( "Correction").GetComponent<Text>();
			correctionText[i].gameObject.SetActive( false);

			// ステータス表示
			SetParam( i, userParam[i]);
		}
	}

	/// <summary>
	/// ロック
	/// </summary>
	public void Lock()
	{
		GetComponent<Button>().onClick.RemoveAllListeners();
	}

	/// <summary>
	/// ガイド表示(増減)
	/// </summary>
	public void ShowGuideBar( int[] param, GuideType type)
	{
		// Moves this window to the end of its parent's children so it draws above its siblings.
		transform.SetAsLastSibling();

		for( int i = 0; i < upBar.Length; i++ ) {
			if( userParam[i] >= McConfig.MaxStatus ) {
				// ステータス最大
				continue;
			}

			if( type == GuideType.Add ) {
				if( param[i] > 0 ) {
					// ガイドバー表示
					upBar[i].gameObject.SetActive( true);
					upBar[i].color = Color.cyan;
					correctionText[i].color = Color.cyan;

					int upValue = param[i];

					// The preview is capped at the room left. For example, if MaxStatus were 100,
					// a value of 90 with +20 would show +10.
					if( userParam[i] + upValue > McConfig.MaxStatus ) {
						// 超過補正
						upValue = (McConfig.MaxStatus - userParam[i]);
					}

					// 補正表示
					correctionText[i].gameObject.SetActive( true);
					correctionText[i].text = "+" + upValue;

					Vector3 scale = statusBar[i].transform.localScale;

					// 増加分を上限値に対する比で計算
					scale.x += (float)upValue / (float)McConfig.MaxStatus;

					// 超過補正
					scale.x = Mathf.Min( scale.x, 1.0f);

					upBar[i].transform.localScale = scale;
				} else if( param[i] < 0 ) {
					// ガイドバー表示
					upBar[i].gameObject.SetActive( true);
					upBar[i].color = Color.red;
					correctionText[i].color = Color.red;

					// 補正表示
					correctionText[i].gameObject.SetActive( true);
					correctionText[i].text = param[i].ToString();

					// For a loss, the red guide bar keeps the current length and the status bar
					// shrinks by the loss. At half of MaxStatus, a loss of a fifth of MaxStatus
					// leaves the status bar at 0.3, with red showing from 0.3 to 0.5.
					SetParam( i, userParam[i]);
					upBar[i].transform.localScale = statusBar[i].transform.localScale;

					Vector3 scale = statusBar[i].transform.localScale;

					// 減少分を上限値に対する比で計算
					scale.x += (float)param[i] / (float)McConfig.MaxStatus;

					// 超過補正
					scale.x = Mathf.Max( scale.x, 0.0f);

					statusBar[i].transform.localScale = scale;
				}
			} else {
				// NotEnough marks only gauges below the required value. It draws a red bar as long
				// as the requirement, capped at full, and shows the requirement in parentheses.
				if( userParam[i] < param[i] ) {
					// ガイドバー表示
					upBar[i].gameObject.SetActive( true);
					upBar[i].color = Color.red;
					correctionText[i].color = Color.red;

					// 補正表示
					correctionText[i].gameObject.SetActive( true);
					correctionText[i].text = "(" + param[i].ToString() + ")";

					Vector3 scale = Vector3.one;
					scale.x = (float)param[i] / (float)McConfig.MaxStatus;

					// 超過補正
					scale.x = Mathf.Min( scale.x, 1.0f);

					upBar[i].transform.localScale = scale;
				}
			}
		}

		stateManager.Goto( StateGuideAnim);
	}

	/// <summary>
	/// ガイド非表示
	/// </summary>
	public void HideGuideBar( bool hideWindow = true)
	{
		for( int i = 0; i < upBar.Length; i++ ) {
			upBar[i].gameObject.SetActive( false);
			// SetParam also undoes the status bar shrink left by a negative preview.
			SetParam( i, userParam[i]);
			correctionText[i].gameObject.SetActive( false);
		}

		stateManager.Goto( StateBlank);
	}


	/// <summary>
	/// ステータスアップアニメーション再生
	/// </summary>
	/// <param name="param">Parameter.</param>
	public void PlayStatusUpAnim( int[] param, bool skip = false)
	{
		if( !skip ) {
			// The caller's array is kept, not copied, so it must stay unchanged until the
			// animation ends.
			afterUserParam = param;
			stateManager.Goto( StateStatusUpAnim);
		} else {
			// Skipping stops any running animation, draws the new values and adopts them as
			// current.
			for( int i = 0; i < statusBar.Length; i++ )  {
				stateManager.Goto( StateBlank);
				SetParam( i, param[i]);
			}
			param.CopyTo( userParam, 0);
		}
	}

	void Update()
	{
		// シーケンス更新
		sequenceManager.Update();

		// ステート更新
		stateManager.Update();
	}

	/// <summary>
	/// 消滅時
	/// </summary>
	void OnDestroy()
	{
		stateManager = null;

		sequenceManager = null;

		for( int i = 0; i < statusBar.Length; i++ ) {
			statusBar[i] = null;
			upBar[i] = null;
			paramText[i] = null;
			correctionText[i] = null;
		}

		statusBar = null;
		upBar = null;
		paramText = null;
		correctionText = null;

		userParam = null;

		afterUserParam = null;

		Debug.Log( "DESTROY_SATATUS_WINDOW");
	}

	/// <summary>
	/// パラメータ値を設定します.
	/// </summary>
	/// <param name="id"></param>
	/// <param name="param"></param>
	void SetParam( int id, int param)
	{
		Vector3 scale = statusBar[id].transform.localScale;
		// Bar length is the value's share of MaxStatus, so half of MaxStatus gives an x scale of
		// 0.5.
		scale.x = (float)param / (float)McConfig.MaxStatus;
		statusBar[id].transform.localScale = scale;

		paramText[id].text = param.ToString();
	}

	/// <summary>
	/// ガイド点滅アニメーション
	/// </summary>
	void StateGuideAnim( bool first)
	{
		if( first) {
			timer = 0.0f;
		}
		
		timer += Time.deltaTime;
		
		// The blink period is one second. alpha = sin(πr) peaks at 0.5 s and returns to 0 as the
		// timer restarts, and inactive guide bars get the same alpha.
		float r = timer / 1.0f;
		r = Mathf.Min( r, 1.0f);
		if( r >= 1.0f ) {
			timer = 0.0f;
		}
		
		float alpha = Mathf.Sin( r * Mathf.PI);
		for( int i = 0; i < upBar.Length; i++ ) {
			Color color = upBar[i].color;
			color.a = alpha;
			upBar[i].color = color;
		}
	}

	/// <summary>
	/// ステータスアップアニメーション
	/// </summary>
	void StateStatusUpAnim( bool first)
	{
		if( first ) {
			timer = 0.0f;
		}
		
		timer += Time.deltaTime;
		
		float r = timer / 1.0f;
		r = Mathf.Min( r, 1.0f);
		
		for( int i = 0; i < statusBar.Length; i++ ) {
			// Each gauge moves linearly from its old value to its new one, and the int cast
			// truncates toward zero. So 40 to 60 shows 45 at 0.25 s, and 60 to 40 shows 54 at 0.33
			// s.
			float differenceStatusValue = afterUserParam[i] - userParam[i];
			
			differenceStatusValue *= r;
			
			int valueLerp = userParam[i] + (int)differenceStatusValue;
			
			SetParam( i, valueLerp);
		}
		
		if( r >= 1.0f ) {
			// Only after the full second do the targets become the current values.
			afterUserParam.CopyTo( userParam, 0);
			stateManager.Goto( StateBlank);
		}
	}

	/// <summary>
	/// 何もしない状態
	/// </summary>
	void StateBlank( bool first)
	{
	}
}
