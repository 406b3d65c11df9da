using UnityEngine;
///<summarry> (ロゴシーン)</summarry>
internal class SceneLogo : SceneBase
{
    /// <summarry>時間</summarry>
    private float time = 0.0f;

    /// <summarry> ロゴオブジェクト</summarry>
    private GameObject logo = null;

    /// <summarry>初期化処理</summarry>
    protected override void Initialize()
    {
        // Caps the game at 60 frames per second for every scene after the logo.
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

    /// <summarry>終了処理</summarry>
    protected override void Destroy()
    {
        /// ロゴオブジェクトの削除
        logo = null;

        Debug.Log("DESTROY_SCENE_LOGO");
    }

    /// <summarry>待機</summarry>
    private void StateIdle( bool first )
    {
        // Polled every frame until the splash ends; the logo is shown after about one 30 fps
        // frame.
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
    /// <summarry>ロゴ表示</summarry>
    private void StateLogo( bool first )
    {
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
