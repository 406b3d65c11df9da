/*
 * Shows the logo and moves to the title scene on a click or after two seconds, with a 60 fps
 * target. On iPhone the logo starts hidden and StateIdle waits for the platform splash screen; on
 * other platforms StateLogo is handed to SceneFadeOut at once.
 */
using UnityEngine;
///<summary> (ロゴシーン)</summary>
internal class SceneLogo : SceneBase
{
    /// <summary>時間</summary>
    private float time = 0.0f;

    /// <summary> ロゴオブジェクト</summary>
    private GameObject logo = null;

    /// <summary>初期化処理</summary>
    protected override void Initialize()
    {
        Application.targetFrameRate = 60;

        /// ロゴオブジェクトの取得
        if( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            logo = GameObject.Find( "Logo" );

            /// ロゴオブジェクトの非表示
            logo.SetActive(false);

            SetState( StateIdle ); 
        }
        else
        {
            SceneFadeOut( StateLogo );                      /// フェードイン＆ロゴへの遷移            
        }
    }

    /// <summary>終了処理</summary>
    protected override void Destroy()
    {
        /// ロゴオブジェクトの削除
        logo = null;

        Debug.Log("DESTROY_SCENE_LOGO");
    }

    /// <summary>待機</summary>
    private void StateIdle( bool first )
    {
        // Runs every frame until the splash screen ends; then the logo is scheduled to appear
        // after about 1/30 s, two frames at 60 fps, and the fade starts.
        if( !Application.isShowingSplashScreen )
        {
            /// 簡易シーケンス処理
            sequenceManager.Add( 0.033333333f, () =>
            {
                logo.SetActive( true );
            } 
            );
                                          
            SceneFadeOut( StateLogo );                      /// フェードイン＆ロゴへの遷移
        }
    }
    /// <summary>ロゴ表示</summary>
    private void StateLogo( bool first )
    {
        // The first run resets time and each later run adds the frame time, so the title follows
        // about two seconds after StateLogo starts unless the mouse button is released first.
        if( first )
        {
            /// 時間の初期化
            time = 0.0f;
        }
        else
        {
            /// 時間の経過
            time += Time.deltaTime;

            /// プレス or タイムオーバーでシーン遷移
            if( Input.GetMouseButtonUp(0)|| time > 2.0f )
            {
                ChangeScene( "SceneTitle" );                /// シーン遷移
            }
        }
    }
}
