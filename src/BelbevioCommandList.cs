/*
 * Maps script command tokens to the single command object that runs each of them. The constants
 * are the tokens a script line can start with. The constructor builds one instance per handled
 * command, gives it the engine, and stores it under its token, so the same object is reused every
 * time that token appears. The engine resolves the first token of a line through GetCommand and
 * walks all instances through ToArray when saving. Destroy tears the instances down and leaves the
 * list unusable.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * BelbevioCommandList.cs
 * 命令管理クラス
 */

// 命令管理クラス
class BelbevioCommandList {

    // 命令一覧表
    public const string DUMMY           = "#DUMMY";         // ダミー
    /// <summary>
    /// Not every token here is registered below: SET_LABEL, LOAD_IMAGE, LOAD_SOUND, LOAD_MODEL and
    /// READ_SCRIPT get no command object, so GetCommand returns null for them and the engine's
    /// script reader moves past such lines.
    /// </summary>
    public const string SET_LABEL       = "#LABEL";         // ラベルをセット
    public const string LOAD_IMAGE      = "#IMG_LOAD";      // 画像をロード
    public const string LOAD_SOUND      = "#SND_LOAD";      // サウンドをロード
    public const string LOAD_MODEL      = "#MODEL_LOAD";    // モデルをロード
    public const string READ_SCRIPT     = "#EXEC";          // スクリプトを読み込む
    public const string SET_IMAGE       = "#IMG";           // 画像をセット
    public const string SET_MESSAGE     = "#SET_MSG";       // メッセージをセット
    /// <summary>
    /// Lookups use the whole first space-separated token, so only a line whose first token is
    /// exactly "#" maps here; "#A" would not.
    /// </summary>
    public const string SET_NAME        = "#";              // キャラ名をセット
    public const string FADE_IN         = "#FADE_IN";       // 画面をフェードイン
    public const string FADE_OUT        = "#FADE_OUT";      // 画面をフェードアウト
    public const string FADE_IN_IMAGE   = "#IMG_FADE_IN";   // 画像をフェードイン
    public const string FADE_OUT_IMAGE  = "#IMG_FADE_OUT";  // 画像をフェードアウト
    public const string WAIT_SCENE      = "#WAIT";          // シーンを待機
    public const string SET_WINDOW      = "#WINDOW";        // ウィンドウをセット
    public const string SET_SELECT_BUTTON= "#SELECT";       // 選択ボタンをセット
    public const string JUMP_SCRIPT     = "#JUMP";          // スクリプトをジャンプ
    public const string CLEAR_IMAGE     = "#IMG_CLEAR";     // 背景画像をクリア
    public const string CLEAR_MESSAGE   = "#MSG_CLEAR";     // メッセージをクリア
    public const string SET_FADE_COLOR  = "#FADE_COLOR";    // フェードカラーをセット
    /// <summary>
    /// This token is also unregistered; the engine's script reader intercepts any first token
    /// containing it and reloads the scene itself.
    /// </summary>
    public const string CHANGE_SCENE    = "#SCENE";         // シーン会話をジャンプ
    public const string GAME_OVER       = "#GAME_OVER";     // GAME OVER 処理
    public const string SET_PARAMETER   = "#PARAM";         // パラメータを代入
    public const string BRANCH_SCRIPT   = "#IF";            // スクリプトに分岐
    public const string SET_ALBUM_FLG   = "#ALBUM";         // アルバムフラグをセット
    public const string SET_MODEL       = "#MODEL";         // 3Dキャラクターをセット
    public const string SET_EMOTION     = "#EMO";           // 3Dキャラクターの表情をセット
    public const string GOTO_RESULT     = "#RESULT";        // ADV に該当するResult に移動
    public const string FADE_IN_MODEL   = "#MODEL_FADE_IN"; // モデルをフェードイン
    public const string FADE_OUT_MODEL  = "#MODEL_FADE_OUT";// モデルをフェードアウト
    public const string PLAY_BGM        = "#BGM";           // BGMを再生
    public const string STOP_BGM        = "#BGM_STOP";      // BGMを停止
    public const string CROSS_FADE_BGM  = "#BGM_CROSS_FADE";// BGMをクロスフェード
    public const string FADE_IN_BGM     = "#BGM_FADE_IN";   // BGMをフェードイン
    public const string FADE_OUT_BGM    = "#BGM_FADE_OUT";  // BGMをフェードアウト


    // 命令リスト
    private Dictionary<string, BelbevioCommand> commandList;
    // 命令配列
    private BelbevioCommand[] commandArray;


    // コンストラクタ
    public BelbevioCommandList(BelbevioEngine engine) {
        
        // 命令リストを生成
        commandList = new Dictionary<string, BelbevioCommand>();

        // 命令を生成・登録
        SetCommand(DUMMY, new BelbevioDummy(engine));                    // ダミー命令
        // The engine's object manager already exists when these constructors run, so each command
        // can fetch its scene objects from the engine once, here at start-up.
        SetCommand(SET_IMAGE, new BelbevioSetImage(engine));             // 画像をセット
        SetCommand(SET_MESSAGE, new BelbevioSetMessage(engine));         // メッセージをセット
        SetCommand(SET_NAME, new BelbevioSetName(engine));               // キャラ名をセット
        SetCommand(FADE_IN, new BelbevioFadeInScreen(engine));           // 画面をフェードイン
        SetCommand(FADE_OUT, new BelbevioFadeOutScreen(engine));         // 画面をフェードアウト
        SetCommand(FADE_IN_IMAGE, new BelbevioFadeInImage(engine));      // 画像をフェードイン
        SetCommand(FADE_OUT_IMAGE, new BelbevioFadeOutImage(engine));    // 画像をフェードアウト
        SetCommand(WAIT_SCENE, new BelbevioWaitScene(engine));           // シーンを待機
        SetCommand(SET_WINDOW, new BelbevioSetWindow(engine));           // ウィンドウをセット
        SetCommand(SET_SELECT_BUTTON, new BelbevioSetSelectButton(engine)); // 選択ボタンをセット
        SetCommand(JUMP_SCRIPT, new BelbevioJumpScript(engine));         // スクリプトをジャンプ
        SetCommand(CLEAR_IMAGE, new BelbevioClearImage(engine));         // 背景画像をクリア
        SetCommand(CLEAR_MESSAGE, new BelbevioClearMessage(engine));     // メッセージをクリア
        SetCommand(GAME_OVER, new BelbevioGameOver(engine));             // GAME OVER 処理
        SetCommand(SET_FADE_COLOR, new BelbevioSetFadeColor(engine));    // フェードカラーをセット
        SetCommand(SET_PARAMETER, new BelbevioSetParameter(engine));     // パラメータ代入処理
        SetCommand(BRANCH_SCRIPT, new BelbevioBranchScript(engine));     // 条件分岐処理
        SetCommand(SET_ALBUM_FLG, new BelbevioSetAlbumFlg(engine));      // アルバムフラグをセット
        SetCommand(SET_MODEL, new BelbevioSetModel(engine));
        SetCommand(SET_EMOTION, new BelbevioSetEmotion(engine));
        SetCommand(GOTO_RESULT, new BelbevioGotoResult(engine));
        SetCommand(FADE_IN_MODEL, new BelbevioFadeInModel(engine));
        SetCommand(FADE_OUT_MODEL, new BelbevioFadeOutModel(engine));
        SetCommand(PLAY_BGM, new BelbevioPlayBgm(engine));               // BGMを再生：音源名
        SetCommand(STOP_BGM, new BelbevioStopBgm(engine));               // BGMを停止
        SetCommand(CROSS_FADE_BGM, new BelbevioCrossFadeBgm(engine));    // BGMをクロスフェード
        SetCommand(FADE_IN_BGM, new BelbevioFadeInBgm(engine));          // BGMをフェードイン
        SetCommand(FADE_OUT_BGM, new BelbevioFadeOutBgm(engine));        // BGMをフェードアウト

        // 命令配列を設定
        commandArray = new BelbevioCommand[commandList.Values.Count];
        // The array is filled once, after all registrations, and ToArray returns this same array
        // rather than a copy.
        commandList.Values.CopyTo(commandArray, 0);
    }

    // 命令をセット
    private void SetCommand(string name, BelbevioCommand command) {

        // Dictionary.Add throws on a repeated token, so each token can be registered only once.
        commandList.Add(name, command);
        // The command keeps its token so the engine can save which command was current and look it
        // up again by name on load.
        command.name = name;
    }

    // 命令を取得
    public BelbevioCommand GetCommand(string name) {

        // 命令名で命令オブジェクトを取得
        if(commandList.ContainsKey(name)) {
            // Unknown tokens give null, which the engine's script reader treats as a line to skip.
            return commandList[name];
        }
        return null;
    }

    // 命令を配列で取得
    public BelbevioCommand[] ToArray() {
        return commandArray;
    }

    // 後処理
    public void Destroy() {

        // Each command is destroyed before the tables are dropped; afterwards ToArray returns null
        // and GetCommand throws on the null dictionary.
        for(int i=0; i<commandArray.Length; i++) {
            commandArray[i].Destroy();
            Debug.Log("DESTROY_" + commandArray[i].name);
        }

        commandArray = null;

        commandList.Clear();
        commandList = null;

        Debug.Log("DESTROY_BELBEVIO_COMMAND_LIST");
    }
}
