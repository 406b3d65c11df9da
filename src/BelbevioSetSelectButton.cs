/*
 * Runs a "#SELECT" line: shows up to three choice buttons, waits for one to be clicked and jumps
 * the script to the label paired with that choice. Entry reads the line's tokens as text/label
 * pairs and starts each button's fade-in. Update then moves through the fade-in, wait and fade-out
 * phases. It returns Complete only after the fade-out, once JumpScript has moved the engine's
 * cursor. The nested SelectButton wraps one scene button, records clicks from its onClick listener
 * and animates its image alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;


/**
 * BelbevioSetSelectButton.cs
 * 選択ボタン設定クラス
 */

// 選択ボタン設定クラス
class BelbevioSetSelectButton : BelbevioCommand {

    // 位相
    private enum PhaseType {
        BUTTON_IN,
        BUTTON_WAIT,
        BUTTON_OUT
    }

    // 位相
    private PhaseType phase;
    // 選択ボタン配列
    private SelectButton[] selectButton;
    // 選択ボタン数
    private int selectButtonNum;
    // 選択ボタン番号
    private int hitButtonNum = -1;



    // コンストラクタ
    public BelbevioSetSelectButton(BelbevioEngine engine) {

        Initialize(engine);

        // 選択ボタンを取得・生成
        selectButton =  new SelectButton[BelbevioConfig.SELECT_BUTTON_MAX];
        // The three button objects are fetched once and reused by every choice line.
        for(int i=0; i<selectButton.Length; i++) {
            selectButton[i] = new SelectButton(
                engine.GetGameObject(BelbevioObjectManager.ObjectName.SelectButton, i));
        }
    }

    // エントリー処理
    public override void Entry(string[] code) {

        // ボタン数を取得
        selectButtonNum = (code.Length-1)/2;
        // ボタン生成処理
        for(int i=0; i<selectButtonNum; i++) {

            // Tokens after the command come in pairs, so the count is (length-1)/2; e.g. "Yes L1
            // No L2" gives 2 buttons, and an odd trailing token is ignored. Choice text cannot
            // contain spaces, and more pairs than buttons throws.
            string text = code[i*2+1];
            string label = code[i*2+2];

            // ボタンの初期処理
            selectButton[i].SetProperties(text, label);
            // ボタンのアニメーション開始
            selectButton[i].SetAnimation(SelectButton.AnimType.FadeIn);
        }
        // Only the first selectButtonNum buttons are touched from here on; unused ones keep their
        // earlier state.
        phase = BelbevioSetSelectButton.PhaseType.BUTTON_IN;
    }

    // 後処理
    public override void Destroy() {

        if(selectButton != null) {
            for(int i=0; i<selectButton.Length; i++) {
                selectButton[i] = null;
            }
        }
        selectButton = null;

        Debug.Log("DESTROY_BELBEVIO_SET_SELECT_BUTTON");
    }

    // 更新
    public override ResponseType Update() {

        switch(phase)
        {
        // 選択ボタンフェードイン
        case PhaseType.BUTTON_IN:

            // A button's Update reports true only on the frame its fade ends; all buttons start
            // together with the same duration, so they finish on the same frame and the count
            // reaches the total. With zero buttons the phase advances at once.
            int value = 0;
            for(int i=0; i<selectButtonNum; i++) {
                bool finished = selectButton[i].Update();
                if(finished) {
                    value++;
                }
            }
            if(value >= selectButtonNum) {
                phase = PhaseType.BUTTON_WAIT;
            }
            break;

        // 選択ボタンクリック待ち
        case PhaseType.BUTTON_WAIT:

            // 押されたボタンの番号を取得
            hitButtonNum = -1;
            // Reading Clicked clears the flag, and the loop stops at the first clicked button; a
            // click made during the fade-in is still pending when this phase starts.
            for(int i=0; i<selectButtonNum; i++) {
                if(selectButton[i].Clicked) {
                    hitButtonNum = i;
                    break;
                }
            }
            // ボタンが押された
            if(hitButtonNum > -1) {
                phase = PhaseType.BUTTON_OUT;
                for(int i=0; i<selectButtonNum; i++) {
                    selectButton[i].SetAnimation(SelectButton.AnimType.FadeOut);
                }
            }
            break;

        // 選択ボタンフェードアウト
        case PhaseType.BUTTON_OUT:

            int value2 = 0;
            for(int i=0; i<selectButtonNum; i++) {
                bool finished2 = selectButton[i].Update();
                if(finished2) {
                    value2++;
                }
            }
            if(value2 >= selectButtonNum) {

                // The jump sets the engine's line cursor, so the script continues at the chosen
                // label once Complete lets the engine read the next line.
                engine.JumpScript(selectButton[hitButtonNum].Label);

                for(int i=0; i<selectButtonNum; i++) {
                    // Disable also clears any click flag left unread by the wait loop.
                    selectButton[i].Disable();
                }

                Debug.Log("**SELECT_HIT " + hitButtonNum);
                return ResponseType.Complete;
            }
            break;
        }
        return ResponseType.Execute;
    }


    // 選択ボタンクラス
    private class SelectButton
    {
        // アニメーション種別
        public enum AnimType {
            IDLE,
            WAIT,
            FadeIn,
            FadeOut
        }

        // アニメーション変数
        private AnimType animType;
        private float timer;

        // ボタンコンポーネント
        private Button button;
        // テキストコンポーネント
        private Text text;

        // ボタンクリックフラグ
        private bool clicked;


        // コンストラクタ
        public SelectButton(GameObject gameObject) {
            // The listener only sets a flag, so the click is acted on later, in the wait phase of
            // the frame loop.
            button = gameObject.GetComponent<Button>();
            // クリックイベント取得
            button.onClick.AddListener(() => {
                clicked = true;
            });
            // テキスト取得
            text = button.transform.FindChild("Text").GetComponent<Text>();
        }

        // ボタンクリックフラグ
        public bool Clicked {
            // ボタンクリックが反映
            get {
                bool value = clicked;
                clicked = false;
                return value;
            }
        }

        // ボタンのラベル
        public string Label {
            get; private set;
        }



        // ボタンの初期化処理
        public void SetProperties(string text, string label) {
            
            // ボタンを有効化
            button.gameObject.SetActive(true);
            // テキスト設定
            this.text.text = text;
            // ラベル設定
            Label = label;
        }

        // ボタンの無効化
        public void Disable() {
            // ボタンを無効化
            button.gameObject.SetActive(false);
            // クリック判定を無効
            clicked = false;
        }

        // アニメーションセット
        public void SetAnimation(AnimType type) {

            // Resetting the timer restarts the 0.5 second fade for each new animation.
            animType = type;
            timer = 0.0f;

            switch(animType)
            {
            case AnimType.FadeIn:
                // Fade-in starts from alpha 0, while fade-out keeps the current color until Update
                // overwrites it.
                button.image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
                break;

            case AnimType.FadeOut:
                break;
            }
        }

        // 更新
        public bool Update() {

            timer += Time.deltaTime;
            const float animTime = 0.5f;

            switch(animType)
            {
            case AnimType.FadeIn:
                // Alpha is the elapsed share of 0.5 s, capped at 1, so 0.25 s gives 0.5; at the
                // end the state returns to IDLE and later calls return false.
                float value = Mathf.Min(timer/animTime, 1.0f);
                button.image.color = new Color(1.0f, 1.0f, 1.0f, value);

                if(value >= 1.0f) {
                    animType = AnimType.IDLE;
                    return true;
                }
                break;

            case AnimType.FadeOut:
                // This mirrors the fade-in: 0.125 s gives alpha 0.75, and 0.5 s or more gives 0
                // and finishes.
                float value2 = 1.0f - Mathf.Min(timer/animTime, 1.0f);
                button.image.color = new Color(1.0f, 1.0f, 1.0f, value2);

                if(value2 <= 0.0f) {
                    animType = AnimType.IDLE;
                    return true;
                }
                break;
            }
            return false;
        }
    }
}
