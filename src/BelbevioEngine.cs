/*
 * Runs the scenario: loads a scene's script, turns each line into a command object and runs that
 * command frame by frame. The constructor sets up shared services and restores or starts a scene
 * through Initialize. Only after that does it build the command list and resolve the starting
 * command by name. Each Update tracks a long press for skip mode and then calls the current
 * command. When that command reports Complete, ReadScript fetches the next line's command and
 * Entry receives that line's tokens. The line cursor, token array and static scene ID are shared
 * by these methods, and JumpScript and SaveGameData act on them from outside.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.IO;
using System.Text;
using System.Collections.Generic;



/**
 * BelbevioEngine.cs
 * Belbevio Engine の制御クラス
 */

// BelbevioEngineクラス
class BelbevioEngine {

    // モードタイプ
    public enum ModeType {
        Normal,
        Skip
    }

    // スクリプトデータ
    private List<string> scriptData;
    // スクリプト行番号
    private int scriptLineNum;
    // コード
    private string[] code;
    
    // オブジェクトマネージャ
    private BelbevioObjectManager objectManager;
    // 命令のリスト
    private BelbevioCommandList commandList;
    // 現在の命令
    private BelbevioCommand currentCommand;
    // タイマー
    private float timer;
    // 現在
    private static string currentScene = null;

    // 起動モードの管理
    public ModeType mode {
            get;
            set;
    }

    // プレイデータ管理クラスを返す
    public BelbevioPlayDataManager playData {
        get; private set;
    }

    // コントロールパラメータクラスを返す
    public BelbevioParameter parameter {
        get; private set;
    }

    // プリセットデータクラスを返す
    public BelbevioPresetData presetData {
        get; private set;
    }

    // アセットバンドルクラスを返す
    public AssetBundleManager assetBundle {
        get; private set;
    }

    // コンストラクタ
    public BelbevioEngine(bool load = true) {

        // Order matters here: the asset bundle and play data must exist before Initialize, which
        // reads saved play data and loads the script from the bundle.
        assetBundle = new AssetBundleManager();

        AudioManager.initialize();

        // プレイデータを生成
        playData = new BelbevioPlayDataManager();
        // プレイデータを初期化
        playData.Initialize();

        // コントロールパラメータを生成
        parameter = new BelbevioParameter(this);

        // プリセットデータを生成
        presetData = new BelbevioPresetData();
    

        // シーンを初期化
       string label = Initialize(null, load);


        // オブジェクトマネージャを取得
        objectManager = new BelbevioObjectManager();

        // 命令リストを生成
        commandList = new BelbevioCommandList(this);

        // The label is a command token: DUMMY for a new game, or the saved current command on
        // load. On load the saved command object resumes, and no Entry call is made for it here.
        currentCommand = commandList.GetCommand(label);

        // Index -1 selects the single exit button, which opens the debug menu scene and is hidden
        // at start.
        GameObject parent = objectManager.GetObject(BelbevioObjectManager.ObjectName.ExitButton, -1);

        Button btn = parent.GetComponent<Button>();

        #region テスト用のメニュー画面遷移 
        btn.onClick.AddListener(() => {
            SceneManager.LoadScene("SeceneDebugMenu");
        });
        #endregion

        parent.SetActive(false);
    }

    // 更新処理
    public void Update() {

        // Pressing adds one frame's time, and while the timer is above zero it grows every frame
        // until release resets it. Reaching one second switches to skip mode and shows the
        // indicator; at 60 fps that takes about 59 frames.
        switch (mode)
        {
            case ModeType.Normal:

                if (Input.GetMouseButtonDown(0))
                {
                    timer += Time.deltaTime;
                }

                else if (Input.GetMouseButtonUp(0))
                {
                    timer = 0f;
                }

                if (timer > 0)
                {
                    timer += Time.deltaTime;

                    if (timer >= 1f)
                    {
                        GetGameObject(BelbevioObjectManager.ObjectName.SkipModeImage).SetActive(true);

                        mode = ModeType.Skip;
                    }
                }

                break;

            // Releasing the button leaves skip mode and hides the indicator; the mode itself is
            // exposed through the public property.
            case ModeType.Skip:

                if (Input.GetMouseButtonUp(0))
                {
                    GetGameObject(BelbevioObjectManager.ObjectName.SkipModeImage).SetActive(false);

                    timer = 0f;
                    mode = ModeType.Normal;
                }
                break;
        }



        // Commands run back to back within one frame while the current command's repeat flag is
        // set; otherwise one command Update runs per frame. Entry always follows ReadScript so a
        // new command gets its own line's tokens before its first Update.
        do {

            // 命令実行処理
            BelbevioCommand.ResponseType response = currentCommand.Update();
            
            // 次の命令を読み込む
            if(response == BelbevioCommand.ResponseType.Complete) {

                // 次の命令を読み込む
                currentCommand = ReadScript();
                // 命令の初期化
                currentCommand.Entry(code);
            }
        }
        while(currentCommand.repeat);

    }

    // 遅延更新処理
    private void LateUpdate() {
        // BelbevioEngine is not a MonoBehaviour, so nothing calls this.
        if(Time.frameCount % 30 == 0) {
            System.GC.Collect();
        }
    }


    // シーン初期化処理
    private string Initialize(string sceneID, bool load=false) {

        // アセットのリソース破棄
        Resources.UnloadUnusedAssets();

        // 初期命令
        string invokeCommand = BelbevioCommandList.DUMMY;

        // プレイデータから初期化
        if(load) {

            // シーンをプレイデータから取得
            currentScene = playData.GetData<string>(BelbevioPlayData.Key.SceneID);
            // A save without a scene falls back to the default scene, and a save without a current
            // command starts from DUMMY.
            if(currentScene == null) {
                currentScene = BelbevioConfig.DEFAULT_SCENE_ID;
            }

            // 現在の命令を取得
            invokeCommand = playData.GetData<string>(BelbevioPlayData.Key.CurrentCommand);
            if(invokeCommand == null) {
                invokeCommand = BelbevioCommandList.DUMMY;
            }

            // スクリプト行番号を取得
            scriptLineNum = playData.GetData<int>(BelbevioPlayData.Key.ScriptLineNum);
        }
        
        // 新規データから初期化
        else {
            
            // シーンをセット
            if(sceneID != null) {
                // Without an explicit ID the static scene ID is kept, so a scene set earlier
                // through SetSceneID is used by a new engine that does not load a save.
                currentScene = sceneID;
            }
            else if(currentScene == null) {
                currentScene = BelbevioConfig.DEFAULT_SCENE_ID;
            }

            // スクリプト行番号を初期化
            scriptLineNum = 0;
        }

        // スクリプトデータを取得
        if(scriptData == null) {
            scriptData = new List<string>();
        }
        else {
            scriptData.Clear();
        }

        List<string>scriptDataTmp = new List<string>();

        TextAsset textAsset;
        StringReader stringReader;

        // The bundle name is the script folder plus the lower-cased scene ID, while the asset path
        // keeps the original case; e.g. "A0000" gives "data/a0000" and "data/A0000.txt".
        textAsset = (TextAsset)assetBundle.LoadAsset(
            BelbevioConfig.SCRIPT_FILE_DIR + currentScene.ToLower() , BelbevioConfig.SCRIPT_FILE_DIR + currentScene + ".txt");
        
        stringReader = new StringReader(textAsset.text);
        Resources.UnloadAsset(textAsset);

        while(stringReader.Peek() > -1) {
            
            // Comment lines and empty lines are dropped before lines are stored, so the saved
            // cursor and label positions count only kept lines.
            string line = stringReader.ReadLine().Replace("\r", string.Empty);
            if((line.StartsWith("//") == false)     // 除外1:先頭がスラッシュの場合
                && line.Length > 0) {                // 除外2:長さが0の場合

                scriptDataTmp.Add(line);
            }
        }

        // Only a line equal to "#SELECT" with nothing after it absorbs the following lines; e.g.
        // "#SELECT", "Yes L1", "No L2" become the single line "#SELECT Yes L1 No L2".
        for (int i = 0; i < scriptDataTmp.Count; i++) {
            StringBuilder sb = new StringBuilder (scriptDataTmp[i]);

            // #SELECT の時だけ、次の命令までの行を連結する
            if (scriptDataTmp[i] == BelbevioCommandList.SET_SELECT_BUTTON) {
                // Following lines are joined with spaces until the next line starts with "#" or the
                // script ends.
                do{
                    i++;
                    sb.Append(' ');
                    sb.Append (scriptDataTmp [i]);
                }while(i + 1 < scriptDataTmp.Count && !scriptDataTmp[i+1].StartsWith("#"));
            }
            scriptData.Add(sb.ToString());
        }

        // プリセットデータを取得
        presetData.SetData(scriptData.ToArray());
        
        // A fresh scene always returns DUMMY, which the scene change in ReadScript relies on for
        // its next command.
        return invokeCommand;
    }

    // スクリプト読み込み
    private BelbevioCommand ReadScript() {

        BelbevioCommand command = null;

        while(command == null) {

            // 行番号を増やしスクリプトを実行
            if(scriptLineNum < scriptData.Count) {

                // 空白で分割
                code = scriptData[scriptLineNum].Split(new char[]{' '});
                // The code array is shared with Update, which passes it to Entry. The cursor is
                // advanced before dispatch, so after this call it points at the line after the
                // returned command's line.
                string commandFirst = code[0];

                // デバッグ
                Debug.Log(scriptLineNum + " " + commandFirst);



                // 行番号を増やす
                scriptLineNum++;

                // 命令がコメント文の場合
                if(commandFirst.StartsWith("#")) {

                    // シーン会話をジャンプ
                    if(commandFirst.Contains(BelbevioCommandList.CHANGE_SCENE)) {

                        // サウンドを停止
                        AudioManager.Clear();

                        // プリセットデータをクリア
                        presetData.Clear();
                        
                        // オブジェクトを初期化
                        objectManager.Clear();

                        // シーンを初期化
                        command = commandList.GetCommand(Initialize(code[1]));

                        // アセットのリソース破棄
                        Resources.UnloadUnusedAssets();
                    }

                    // その他のコメント文
                    else {

                        // コマンド変数を上書きする
                        command = commandList.GetCommand(commandFirst);
                    }
                }

                // 命令がコメント文ではない場合
                else if(commandFirst.Length > 0){
                    // Any other first token is message text for SET_MESSAGE; a line starting with
                    // a space has an empty first token and is skipped.
                    command = commandList.GetCommand(BelbevioCommandList.SET_MESSAGE);
                }
            }

            // 行番号を増やさずにスクリプトを実行
            else {
                // Past the end, DUMMY is returned without moving the cursor, so the engine idles
                // at the end of the script instead of failing.
                command = commandList.GetCommand(BelbevioCommandList.DUMMY);
            }
        }

        return command;
    }



    // オブジェクト取得
    public GameObject GetGameObject(BelbevioObjectManager.ObjectName name, int index = -1) {
        return objectManager.GetObject(name, index);
    }

    // 指定位置の行にジャンプする
    public void JumpScript(string label) {
        // The cursor becomes the label's line index from the preset data, and the next ReadScript
        // continues from there.
        scriptLineNum = presetData.GetLabelNum(label);
    }

    // ゲームデータをセーブ
    public void SaveGameData() {
        // Each command stores its own state, then the engine its position and the parameters.
        BelbevioCommand[] commands = commandList.ToArray();
        for(int i=0; i<commands.Length; i++) {
            commands[i].SetGameData();
        }
        playData.SetData(BelbevioPlayData.Key.SceneID, currentScene);
        // The token is saved so the constructor can resolve the same command again when loading.
        playData.SetData(BelbevioPlayData.Key.CurrentCommand, currentCommand.name);
        playData.SetData(BelbevioPlayData.Key.ScriptLineNum, scriptLineNum);
        // Parameters are written as strings.
        playData.SetArrayData(BelbevioPlayData.Key.Parameters, System.Array.ConvertAll(parameter.ToArray(), value => value.ToString()));
        playData.Save();
    }

    // シーンID設定
    public static void SetSceneID(string id) {
        // Because the field is static, this sets the scene for the next engine constructed without
        // loading a save.
        currentScene = id;
    }

    // シーンID取得
    public static string GetSceneID() {
        return currentScene;
    }

    // 後処理
    public void Destroy() {
                
        // 各クラスの開放
        commandList.Destroy();
        // Teardown runs commands first, then scene objects, parameters, preset data and the asset
        // bundle; play data is only dropped.
        commandList = null;

        scriptData.Clear();
        scriptData = null;

        code = null;
        currentCommand = null;
        
        objectManager.Destroy();
        objectManager = null;

        playData = null;
        parameter.Destroy();
        parameter = null;
        presetData.Destroy();
        presetData = null;

        assetBundle.Destroy();
        assetBundle = null;



        Debug.Log("DESTROY_BELBEVIO_ENGINE");
    }
}
