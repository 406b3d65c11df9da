/*
 * Base for every scene component. It sets up user data, the shared sound effects and a state
 * machine, then drives a touch effect, the timed sequence and the current state each frame. States
 * are Action<bool> handlers; the fades are states whose alpha iTween animates through SetValue,
 * and when they finish they switch to the handler the caller gave. ChangeScene chains a covering
 * fade into a state that clears audio and loads the next scene. Subclasses supply Initialize, run
 * at the end of Start, and Destroy, run first in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// シーン基底クラス
/// </summary>
public abstract class SceneBase : MonoBehaviour
{
	public McUserDataManager userDataManager;
	public McUserDataManager.UserData userData;
	
	protected BelbevioAlbumDataManager albumDataManager;
	protected SequenceManager sequenceManager;
	
	private Canvas canvas;
	private Image fadeImage;
	private Sprite fadeSprite;
	private StateManager stateManager;
	private Action<bool> completeAction;
	private float fadeValue;
	
	protected abstract void Initialize ();
	protected abstract void Destroy ();
	
	private string nextScene;
	protected static string prevScene = null;
	private McTouchEffect touchEffect;
	private Vector3 touchPos;
	private bool isTouch;

	//初期化
	private void Awake ()
	{
		// ログを無効化する
		if ( Debug.logger.logEnabled == true )
		{
			// Turns Unity logging off for the whole app, so every Debug.Log after this prints
			// nothing.
			Debug.logger.logEnabled = false;
		}

		userDataManager = new McUserDataManager();
		userData = userDataManager.GetUserData();
		albumDataManager = new BelbevioAlbumDataManager();
		
		AudioManager.initialize();
		// These effects are loaded as not destroyable, so they survive AudioManager.Clear and
		// scene loads; a later scene's Load ignores them.
		AudioManager.Load(McAudioResources.SeOk, AudioManager.AudioType.Se, false);
		AudioManager.Load(McAudioResources.SeCancel, AudioManager.AudioType.Se, false);
		AudioManager.Load(McAudioResources.SeStart, AudioManager.AudioType.Se, false);
		AudioManager.Mute(McAudioResources.SeOk, false);
		AudioManager.Mute(McAudioResources.SeCancel, false);
		AudioManager.Mute(McAudioResources.SeStart, false);
		
		Resources.UnloadUnusedAssets();
	}
	
	void Start()
	{
		sequenceManager = new SequenceManager();
		stateManager = new StateManager();
		// Queues StateBlank so that StateManager.Update has a state to call on the first frame.
		SetState(null);
		
		canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		touchEffect = Resources.Load<McTouchEffect>("Prefabs/TouchEffect");
		Initialize();
	}
	
	void Update ()
	{
		DrawTouchEffect();
		sequenceManager.Update();
		stateManager.Update();
	}
	
	void LateUpdate()
	{
		if ( Time.frameCount % 30 == 0 )
		{
			GC.Collect();
		}
	}

	protected void OnDestroy ()
	{
		Destroy();
		userDataManager = null;
		userData = null;
		prevScene = null;
		albumDataManager = null;
		sequenceManager = null;
		canvas = null;
		// The overlay exists here only if a fade left it in place, as a finished fade-in does.
		if ( fadeImage != null )
		{
			Destroy(fadeImage.gameObject);
			fadeImage = null;
		}
		if ( fadeSprite != null )
		{
			fadeSprite = null;
		}
		stateManager = null;
		completeAction = null;
		nextScene = null;
		touchEffect = null;
		Debug.Log("SCENE_DESTROY");
	}

	/// <summary>
	/// フェードとシーン切替
	/// </summary>
	public void ChangeScene ( string scene, Sprite sprite = null )
	{
		AudioManager.BgmFadeOutAll(McConfig.SceneFadeTime);
		nextScene = scene;
		// SceneFadeIn raises the overlay from clear to opaque, then switches to StateChangeScene.
		SceneFadeIn(StateChangeScene,sprite);
	}

	/// <summary>
	/// ダイアログを表示
	/// </summary>
	public void ShowDialog ( string message, McUiDialog.Type type, Action action = null )
	{
		McUiDialog dialog = Instantiate<McUiDialog>(
			Resources.Load<McUiDialog>("Prefabs/Dialog")
		);
		// The dialog stays inactive while it is parented and placed, and is shown before
		// Initialize.
		dialog.gameObject.SetActive(false);
		dialog.transform.SetParent(canvas.transform);
		dialog.transform.localScale = Vector3.one;
		dialog.transform.localPosition = Vector3.zero;
		dialog.gameObject.SetActive(true);
		dialog.Initialize(message, type, action);
	}
	
	/// <summary>
	/// キャンバスを取得
	/// </summary>
	public Canvas GetCanvas ()
	{
		return canvas;
	}

	/// <summary>
	/// 次の状態へ
	/// </summary>
	public void SetState ( Action<bool> action )
	{
		// null selects the idle StateBlank; the change takes effect on the next
		// StateManager.Update.
		if ( action == null )
		{
			action = StateBlank;
		}
		stateManager.Goto(action);
	}

	/// <summary>
	/// フェードアウト開始
	/// </summary>
	protected void SceneFadeOut ( Action<bool> onComplete = null, Sprite sprite = null )
	{
		completeAction = onComplete;
		fadeSprite = sprite;
		SetState(StateFadeOut);
	}
	
	/// <summary>
	/// フェードイン開始
	/// </summary>
	protected void SceneFadeIn ( Action<bool> onComplete = null, Sprite sprite = null )
	{
		completeAction = onComplete;
		fadeSprite = sprite;
		SetState(StateFadeIn);
	}
	
	/// <summary>
	/// タッチエフェクト描画
	/// </summary>
	private void DrawTouchEffect ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// タッチした時
			touchPos = Input.mousePosition;
			CreateTouchEffect();
			isTouch = true;
		}
		if (isTouch)
		{
			// スワイプした時
			if (Mathf.Abs((touchPos - Input.mousePosition).magnitude) > 5 && Time.frameCount % 3 == 0 )
			{
				CreateTouchEffect(true);
				touchPos = Input.mousePosition;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			isTouch = false;
		}
	}
	
	/// <summary>
	/// タッチエフェクト生成
	/// </summary>
	private void CreateTouchEffect ( bool move = false )
	{
		McTouchEffect effect = Instantiate<McTouchEffect>(touchEffect);
		effect.Initialize(canvas, Input.mousePosition, move);
	}
	
	#region フェードアウト
	private void StateFadeOut ( bool first )
	{
		if ( first )
		{
			Debug.Log("INIT_SCENE_FADE_OUT");
			SetFadeScreen(1.0f, 0.0f, McConfig.SceneFadeTime);
		}
		else
		{
			// Each frame copies the tweened value into the overlay alpha. At 0 the overlay is
			// destroyed and the caller's handler, or StateBlank, becomes the next state.
			Color color = fadeImage.color;
			color.a = fadeValue;
			fadeImage.color = color;
			if ( fadeValue <= 0.0f )
			{
				Destroy(fadeImage.gameObject);
				fadeImage = null;
				if ( completeAction != null )
				{
					SetState(completeAction);
				}
				else
				{
					SetState(StateBlank);
				}
			}
		}
	}
	
	private void StateFadeIn ( bool first )
	{
		if ( first )
		{
			Debug.Log("INIT_SCENE_FADE_IN");
			SetFadeScreen(0.0f, 1.0f, McConfig.SceneFadeTime);
		}
		else
		{
			Color color = fadeImage.color;
			color.a = fadeValue;
			fadeImage.color = color;
			// At alpha 1 the overlay stays in place covering the screen, unlike after a fade-out.
			if ( fadeValue >= 1.0f )
			{
				if ( completeAction != null )
				{
					SetState(completeAction);
				}
				else
				{
					SetState(StateBlank);
				}
			}
		}
	}
	
	private void StateChangeScene ( bool first )
	{
		if ( first )
		{
			// Frees every destroyable sound before the load.
			AudioManager.Clear();
			SceneManager.LoadScene(nextScene);
		}
	}
	
	private void StateBlank ( bool first )
	{
		if ( first )
		{
			Debug.Log("STATE_BLANK");
		}
		else
		{
		}
	}

	private void SetFadeScreen ( float from, float to, float time )
	{
		fadeValue = from;
		// An existing overlay is reused with its sprite unchanged; only fadeValue and the tween
		// restart.
		if ( fadeImage == null )
		{
			fadeImage = new GameObject("FadeImage").AddComponent<Image>();
			fadeImage.transform.SetParent(canvas.transform);
			fadeImage.transform.localScale = Vector3.one;
			fadeImage.transform.localPosition = Vector3.zero;
			fadeImage.rectTransform.sizeDelta = new Vector2(1280, 1280);
			fadeImage.rectTransform.anchoredPosition = Vector3.zero;
			fadeImage.color = new Color(1, 1, 1, from);
			if ( fadeSprite != null )
			{
				fadeImage.sprite = fadeSprite;
			}
		}
		// iTween calls SetValue on this GameObject by name on each update, which is how fadeValue
		// changes.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", from,
			"to", to,
			"time", time,
			"onupdate", "SetValue")
		);
	}
	
	private void SetValue ( float value )
	{
		fadeValue = value;
	}
	#endregion
}
