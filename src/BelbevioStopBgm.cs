/*
 * Handles "#BGM_STOP label": the label is resolved to a sound name through the preset data and
 * that sound is stopped; without an argument nothing happens.
 */
using UnityEngine;


/**
 * BelbevioStopBgm.cs
 * BGM停止クラス
 */



// BGM停止クラス
class BelbevioStopBgm : BelbevioCommand {


    // コンストラクタ
    public BelbevioStopBgm(BelbevioEngine engine) {
        Initialize(engine, true);
    }

    // エントリー処理
    public override void Entry(string[] code) {

        if(code.Length > 1) {
            string label = code[1];
            // 音源を取得
            string name = engine.presetData.GetSoundName(label);
            AudioManager.Stop(name);

            Debug.Log("**BGM_STOP " + name);
        }
    }
}
