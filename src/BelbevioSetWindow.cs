/*
 * Shows or hides the message window for "#WINDOW ON" and "#WINDOW OFF" and keeps its visibility in
 * play data. The constructor restores the saved visibility, and SetGameData writes the current one
 * back when the engine saves.
 */
using UnityEngine;
using UnityEngine.UI;


/**
 * BelbevioSetWindow.cs
 * ウィンドウ設定クラス
 */

// ウィンドウ設定クラス
class BelbevioSetWindow : BelbevioCommand {

    // メッセージウィンドウオブジェクト
    private Image messageWindow;


    // コンストラクタ
    public BelbevioSetWindow(BelbevioEngine engine) {

        Initialize(engine, true);

        // メッセージウィンドウを生成
        messageWindow = engine.GetGameObject(
            BelbevioObjectManager.ObjectName.MessageWindow).GetComponent<Image>();

        // ウィンドウ表示を初期化
        messageWindow.gameObject.SetActive(false);
        // ウィンドウ表示フラグを取得
        bool flg = engine.playData.GetData<bool>(BelbevioPlayData.Key.WindowVisible);
        // ウィンドウの表示／非表示を設定
        messageWindow.gameObject.SetActive(flg);
    }

    // エントリー処理
    public override void Entry(string[] code) {

        // Any argument other than ON or OFF leaves the window unchanged, and the argument is
        // required.
        if(code[1] == "ON") {
            messageWindow.gameObject.SetActive(true);
        }

        else if(code[1] == "OFF") {
            messageWindow.gameObject.SetActive(false);
        }
    }

    // 後処理
    public override void Destroy() {
        messageWindow = null;
        
        Debug.Log("DESTROY_BELBEVIO_SET_WINDOW");
    }

    public override void SetGameData() {
        
        engine.playData.SetData<bool>(BelbevioPlayData.Key.WindowVisible, messageWindow.gameObject.activeSelf);
    }
}
