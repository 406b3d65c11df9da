/*
 * Keeps the game's album list and records which album entries are unlocked. The first instance
 * parses the built-in album CSV from Resources into static name and data tables. It then loads the
 * unlock flags from a JSON file in the play data directory, or creates and saves a fresh set when
 * that file is missing. The tables and flags are static, so every later instance shares them and
 * skips both steps. A flag's position in the flag list matches the album's position in the name
 * list, which is how the index-based and name-based accessors line up.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;


/**
 * BelbevioAlbumDataManager.cs
 * 初回プレイ時にビルドイン内のアルバムデータから外部データを生成するクラス
 */

// アルバムデータ管理クラス
public class BelbevioAlbumDataManager {

    // アルバム名リスト
    private static List<string> albumNameList;
    // アルバムデータリスト
    private static Dictionary<string, AlbumData> albumDataList;


    // コンストラクタ
    public BelbevioAlbumDataManager() {

        // The static tables are built only once per run; later constructions see them already
        // filled and reuse them.
        if(albumDataList == null) {

            // アルバムデータリスト生成
            albumDataList = new Dictionary<string, AlbumData>();
            // アルバム名リスト生成
            albumNameList = new List<string>();

            // アルバムデータファイル
            TextAsset textAsset = Resources.Load<TextAsset>("ExternalData/" + BelbevioConfig.AlbumFilePath);
            // The text is taken into the reader before the asset is unloaded, so parsing no longer
            // depends on the asset.
            StringReader stringReader = new StringReader(textAsset.text);
            Resources.UnloadAsset(textAsset);
            // アルバム画像をリストに登録
            while(stringReader.Peek() > -1) {
                
                // Carriage returns are stripped so files with CRLF line endings give the same
                // names, and blank lines are skipped.
                string line = stringReader.ReadLine().Replace("\r", string.Empty);
                if(line.Length > 0) {
                    // Fields are comma-separated: the first gives the album name (file name
                    // without extension) and the CG name, the second gives the icon name; a line
                    // with only one field makes AlbumData throw.
                    string[] data = line.Split(new char[]{','});
                    // アルバム名リストに登録
                    string albumName = Path.GetFileNameWithoutExtension(data[0]);
                    // The list and the dictionary are filled in the same order, so list index i is
                    // the album whose flag is at index i; a repeated name makes Dictionary.Add
                    // throw after the name was appended here.
                    albumNameList.Add(albumName);
                    // アルバムデータリストに登録
                    albumDataList.Add(albumName, new AlbumData(data));

                    Debug.Log("ALBUM " + line);
                }
            }
            Debug.Log("INITIALIZE_BELBEVIO_ALBUM_MANAGER");
        }

        // This runs after the table setup because Initialize sizes the flag list from the album
        // count.
        if(serializeAlbumData == null) {
            Load();
        }
    }

    // シリアライズドアルバムデータ
    private static BelbevioSerializeAlbumData serializeAlbumData = null;


    // 初期化
    public void Initialize() {

        if(serializeAlbumData == null) {
            serializeAlbumData = new BelbevioSerializeAlbumData();
        }
        else {
            // Clearing an existing object's flags makes the list end with exactly one entry per
            // album.
            serializeAlbumData.albumFlgList.Clear();
        }

        for(int i=0; i<albumDataList.Count; i++) {
            serializeAlbumData.albumFlgList.Add(false);
        }

        // The last album starts unlocked and all others locked, e.g. three albums give false,
        // false, true; at least one album is needed, since with none the index is -1 and the list
        // indexer throws.
        serializeAlbumData.albumFlgList[serializeAlbumData.albumFlgList.Count-1] = true;

        Debug.Log("INIT_ALBUM_DATA");
    }

    // セーブ
    public void Save() {

        if(serializeAlbumData != null) {

            // PLAY_DATA_DIR ends with a slash, so appending the file name gives a full path; the
            // folder is created first because File.WriteAllText does not create directories.
            string path = BelbevioConfig.PLAY_DATA_DIR;
            string json = JsonUtility.ToJson(serializeAlbumData, true);

            if(!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }

            path += BelbevioConfig.AlbumDataFile;
            File.WriteAllText(path, json);

            Debug.Log("SAVE_ALBUM_DATA");
        }
    }

    // ロード
    public void Load() {

        string path = BelbevioConfig.PLAY_DATA_DIR + BelbevioConfig.AlbumDataFile;

        // A missing file means no saved flags, so defaults are built and written at once and the
        // next load finds the file.
        if(File.Exists(path)) {

            string json = File.ReadAllText(path);
            serializeAlbumData = JsonUtility.FromJson<BelbevioSerializeAlbumData>(json);

            Debug.Log("LOAD_ALBUM_DATA");
        }
        else {
            Initialize();
            Save();
        }
    }

    // アルバムフラグ取得：配列
    public bool GetAlbumFlg(int index) {
        // There is no bounds check, so an index outside the flag list throws.
        return serializeAlbumData.albumFlgList[index];
    }

    // アルバムフラグ取得：名前
    public bool GetAlbumFlg(string name) {
        
        // Unknown names return false instead of throwing.
        int index = albumNameList.IndexOf(name);
        if(index > -1) {
            return serializeAlbumData.albumFlgList[index];
        }
        return false;
    }

    // アルバムフラグ設定：名前
    public void SetAlbumFlg(string name, bool flg) {

        // Unknown names are ignored silently.
        int index = albumNameList.IndexOf(name);
        if(index > -1) {
            serializeAlbumData.albumFlgList[index] = flg;
        }
    }

    // アルバムフラグ設定：配列
    public void SetAlbumFlg(int index, bool flg) {
        // Only negative indexes are filtered; an index past the end of the list still throws.
        if(index > -1) {
            serializeAlbumData.albumFlgList[index] = flg;
        }
    }

    // アルバムデータ取得
    public AlbumData GetAlbumData(int index) {

        // The index is not checked, so a value outside the album list throws before the dictionary
        // lookup.
        string name = albumNameList[index];
        if(albumDataList.ContainsKey(name)) {
            return albumDataList[name];
        }
        return null;
    }

    // アルバム数取得
    public int GetAlbumNum() {
        return albumNameList.Count;
    }

    // オープンしているアルバム数取得
    public int GetOpenFlgCount() {
        
        int cnt = 0;

        // The count runs over the album list length, so the loaded flag list must be at least that
        // long; e.g. flags false, true, true give 2.
        for(int i=0; i<albumNameList.Count; i++) {
            if(serializeAlbumData.albumFlgList[i]) {
                cnt++;
            }
        }
        return cnt;
    }

    // アルバムデータクラス
    public class AlbumData {

        // コンストラクタ
        public AlbumData(string[] data) {
            // Both names drop any folder and extension, so "cg/a01.png" becomes "a01".
            cgName = Path.GetFileNameWithoutExtension(data[0]);
            iconName = Path.GetFileNameWithoutExtension(data[1]);
        }


        // CG名
        public string cgName {
            get; private set;
        }

        // アイコン名
        public string iconName {
            get; private set;
        }
    }
}
