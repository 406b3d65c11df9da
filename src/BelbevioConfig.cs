using UnityEngine;


/**
 * BelbevioConfig.cs
 * コンフィグクラス
 */



// コンフィグクラス
class BelbevioConfig {

    // エンジンバージョン
    public static readonly string ENGINE_VERSION = "0.4.0";

    // 画面の幅
    public static readonly float SCREEN_WIDTH = 720.0f;
    // 画面の高さ
    public static readonly float SCREEN_HEIGHT = 1280.0f;



     // スクリプトファイルのディレクトリ
    public static readonly string SCRIPT_FILE_DIR = "data/";
    // 画像ファイルのディレクトリ
    public static readonly string IMAGE_FILE_DIR = "Images/";
    // モデルファイルのディレクトリ
    public static readonly string MODEL_FILE_DIR = "Models/";
    // デフォルトのSceneID
    public static readonly string DEFAULT_SCENE_ID = "A0000";
    // プレイデータディレクトリ
    public static readonly string PLAY_DATA_DIR = Application.persistentDataPath + "/Belbevio/";
    // プレイデータファイル
    public static readonly string PlayDataFile = "play_data.json";
    // アルバムデータファイル
    public static readonly string AlbumDataFile = "album.json";
    // アルバムファイルパス
    public static readonly string AlbumFilePath = SCRIPT_FILE_DIR + "@album";
    // パラメータファイルパス
    public static readonly string PARAMETER_FILE_PATH = "data/@param.txt";


    // 画層最大数
    public static readonly int IMAGE_LAYER_MAX = 10;
    // 選択ボタン最大数
    public static readonly int SELECT_BUTTON_MAX = 3;
    // 行数
    public static readonly int MESSAGE_LINE_MAX = 3;
    // 1行の文字数
    public static readonly int MESSAGE_LENGTH_MAX = 18;


    // １文字が流れるデフォルトの速度
    public static readonly float MESSAGE_DEFAULT_SPEED = 0.05f;
    // 流れるスピードが変わる文字
    public static readonly string MESSAGE_DELAY_WORD = "、。？！　…）";
    // 行揃えの制御文字
    public static readonly string MESSAGE_LINE_BREAK_WORD = "＠";


    // 制御データパラメータバイナリ配列の長さ
    public static readonly int PARAMETER_LENGTH = 256;
    // アルバムフラグバイナリ配列の長さ
    public static readonly int ALBUM_FLG_LENGTH = 256;



    // デフォルトの再生速度
    public static readonly float DEFAULT_FADE_TIME = 1.0f;
}
