/*
 * Pauses the script for "#WAIT", completing after the given number of seconds or on a mouse
 * release, whichever comes first.
 */
using UnityEngine;
using UnityEngine.EventSystems;


/**
 * BelbevioWaitScene.cs
 * 待機クラス
 */

// 待機クラス
class BelbevioWaitScene : BelbevioCommand {

    // 待機時間
    private float waitTime;
    // タイマー
    private float timer;
    

    // コンストラクタ
    public BelbevioWaitScene(BelbevioEngine engine) {

        Initialize(engine);
    }

    // エントリー処理
    public override void Entry(string[] code) {

        timer = 0.0f;
        // A value of -1 means no time limit, so a bare "#WAIT" waits only for a click; the number
        // is parsed with the invariant culture, e.g. "1.5".
        waitTime = -1f;

        if(code.Length > 1) {
            waitTime = float.Parse(code[1], System.Globalization.CultureInfo.InvariantCulture);
        }

        Debug.Log("**WAIT " + waitTime);
    }

    // 更新
    public override ResponseType Update() {

        timer += Time.deltaTime;

        if((waitTime >  -1f && timer >= waitTime) ||
            Input.GetMouseButtonUp(0)) {

            return ResponseType.Complete;
        }
        return ResponseType.Execute;
    }
}
