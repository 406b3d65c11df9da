/*
 * Keeps downloaded asset bundles in step with the server. StartDownLoad fetches the master list
 * _version/_version.csv and compares it with the copy saved under persistentDataPath to pick which
 * list files changed. It then fetches each changed list and compares it the same way to pick which
 * bundles changed. Each fetched list overwrites its saved copy, and the chosen bundles plus their
 * .manifest files are downloaded one at a time, each coroutine starting the next. The completion
 * callback runs once at the end: with Downloaded true on success, or with Downloaded false after a
 * failed request.
 */
using System.IO;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

class AssetBundleManager
{
	public static readonly string LOCAL_PATH = "Assets/AssetBundles/";
	/// <summary>
	/// Set true only when every needed file was saved or nothing needed updating; a failed request
	/// leaves it false.
	/// </summary>
	public bool Downloaded
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Runs every coroutine, so it must be non-null before StartDownLoad; the constructor default
	/// leaves it null.
	/// </summary>
	private MonoBehaviour monoBehaviour;
	/// <summary>
	/// Index 0 is the list file being fetched; it is removed once its contents have been compared.
	/// </summary>
	private List<string> versionList;   // 読み込むバージョンファイルを指定
	private List<string> assetBundleList;   // アセットバンドルのリスト
	private Action completeAction;
	/// <summary>
	/// Counts bundles and their .manifest entries together.
	/// </summary>
	private int totalAssetBundleNum;
	/// <summary>
	/// Also serves as the index of the next entry in assetBundleList to fetch.
	/// </summary>
	private int downloadedNum;
	/// <summary>
	/// Fraction of the file in flight, 0 to 1, read by GetProgress.
	/// </summary>
	private float progress;

	public AssetBundleManager(MonoBehaviour monoBehaviour = null)
	{
		this.monoBehaviour = monoBehaviour;
	}
	
	private string downloadPath = "http://assets.example/macaroni/Android/";
	
	/// <summary>
	/// 取得開始
	/// </summary>
	public void StartDownLoad( Action complete )
	{
		completeAction = complete;
		Downloaded = false;
		// A null versionList tells DownloadListFile that its first result is the master list.
		versionList = null;
		monoBehaviour.StartCoroutine(DownloadListFile("_version"));
	}
	
	/// <summary>
	/// リストファイル取得
	/// </summary>
	public IEnumerator DownloadListFile( string fileName )
	{
		// The name has no extension and is relative to both the server folder and the local
		// folder, so "_version" gives _version/_version.csv.
		var filePath = "_version/" + fileName + ".csv";
		string url = downloadPath + filePath;
		
		using (WWW www = new WWW(url))
		{
			Debug.Log("DOWNLOAD_START " + url);
			
			while (!www.isDone)
			{
				yield return null;
			}
			
			// エラーが空でない場合はログを出力
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(www.error);
				Debug.Log(www.url);
				DownloadFailed();
			}
			else
			{
				// In the master-list pass, entries name list files; in later passes they name
				// bundles.
				if ( versionList == null )
				{
					versionList = new List<string>();
					assetBundleList = new List<string>();

					// ターゲットバージョンリストを生成
					CheckVersion(versionList, filePath, www.text);
				}
				else
				{
					// アップデートが必要なファイルリストを生成
					CheckVersion(assetBundleList, filePath, www.text);
					// ターゲットリストから削除
					versionList.RemoveAt(0);
				}
				
				// 最新リストファイルを生成
				var path = Application.persistentDataPath + "/" + filePath;
				// CheckVersion has already read the saved copy, so overwriting it here stores the
				// new versions for the next run. Names come from the downloaded list, so a path
				// that resolves outside persistentDataPath is logged and not written.
				if ( IsInsideDataFolder(path) )
				{
					var dir  = Path.GetDirectoryName(path);
					
					if (!Directory.Exists(dir))
					{
						Directory.CreateDirectory(dir);
					}
					File.WriteAllBytes(path, www.bytes);
				}
				else
				{
					Debug.Log("INVALID_PATH " + filePath);
				}
				
				// Lists are fetched one after another; bundles start only after the last list has
				// been compared.
				if ( versionList.Count > 0 )
				{
					monoBehaviour.StartCoroutine(DownloadListFile(versionList[0]));
				}
				else if ( assetBundleList.Count > 0 )
				{
					// 情報ファイル分を追加する
					int count = assetBundleList.Count;
					// count is taken before the loop so the appended entries are not walked again:
					// [a, b] becomes [a, b, a.manifest, b.manifest].
					for ( int i = 0; i < count; i++ )
					{
						assetBundleList.Add(assetBundleList[i] + ".manifest");
					}
					
					// アセットバンドル数をセット
					totalAssetBundleNum = assetBundleList.Count;
					downloadedNum = 0;
					monoBehaviour.StartCoroutine(DownloadAssetBundle(assetBundleList[0]));

					Debug.Log("UPDATE_FILES " + assetBundleList.Count);
				}
				else
				{
					Debug.Log("NO_UPDATE_FILES");
					// Nothing changed, so the update finishes at once.
					Downloaded = true;
					if ( completeAction != null )
					{
						completeAction.Invoke();
					}
				}
			}
		}
	}
	
	private IEnumerator DownloadAssetBundle( string name )
	{
		string url = downloadPath + name;
		
		using (WWW www = new WWW(url))
		{
			Debug.Log("DOWNLOAD_START " + url);
			
			while (!www.isDone)
			{
				progress = www.progress;
				yield return null;
			}
			
			// エラーが空でない場合はログを出力
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log(www.error);
				Debug.Log(www.url);
				DownloadFailed();
			}
			else
			{
				// 取得したバンドルを保存
				var path = Application.persistentDataPath + "/" + name;
				if ( IsInsideDataFolder(path) )
				{
					var dir = Path.GetDirectoryName(path);
					if (!Directory.Exists(dir))
					{
						Directory.CreateDirectory(dir);
					}
					File.WriteAllBytes(path, www.bytes);
					Debug.Log("FILE_SAVE " + path);
				}
				else
				{
					Debug.Log("INVALID_PATH " + name);
				}
				
				// できたバンドルの数だけインクリメント
				downloadedNum++;
				// Reset so that GetProgress counts only finished files until the next request
				// reports.
				progress = 0;
				
				// assetBundleList.Count equals totalAssetBundleNum here, so this stops after the
				// last manifest.
				if (downloadedNum < assetBundleList.Count)
				{
					// 完了していないアセットバンドルがある場合は次を取得開始
					monoBehaviour.StartCoroutine(DownloadAssetBundle(assetBundleList[downloadedNum]));
				}
				else
				{
					Debug.Log("UPDATE_COMPLETE");
					Downloaded = true;
					if ( completeAction != null )
					{
						completeAction.Invoke();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ends the update unfinished: the saved lists are dropped so that the next update fetches
	/// everything again, and the caller is told (Downloaded stays false).
	/// </summary>
	private void DownloadFailed ()
	{
		string dir = Application.persistentDataPath + "/_version";
		// With the folder gone, LoadListFile returns null next time and CheckVersion marks every
		// entry as new.
		if (Directory.Exists(dir))
		{
			Directory.Delete(dir, true);
		}
		if ( completeAction != null )
		{
			completeAction.Invoke();
		}
	}
	
	/// <summary>
	/// 保存先がデータフォルダ内かどうか
	/// </summary>
	private static bool IsInsideDataFolder ( string path )
	{
		// Both paths go through GetFullPath so ".." segments are resolved. One trailing separator
		// is forced so that a sibling sharing the prefix fails: base /data/app becomes /data/app/,
		// so /data/app2/x is rejected.
		string baseDir = Path.GetFullPath(Application.persistentDataPath)
			.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.Ordinal);
	}
	
	/// <summary>
	/// バージョンチェック
	/// </summary>
	/// <param name="list">保存対象リスト</param>
	/// <param name="path">保存先</param>
	/// <param name="csv">CSVデータ</param>
	private void CheckVersion ( List<string> list, string path, string csv )
	{
		//データを読み出し
		var loadedList = LoadListFile(path);
		// Strips CR so files with CRLF line ends split the same as LF.
		csv = csv.Replace("\r", string.Empty);
		var csvList = csv.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		
		for ( int i = 0; i < csvList.Length; ++i )
		{
			// Each line must be "name,version" with an integer version; blank lines are skipped.
			var data = csvList[i].Split(',');
			var name = data[0];
			var version = int.Parse(data[1]);
			if ( loadedList != null )
			{
				if ( loadedList.ContainsKey(name) )
				{
					// Only a strictly higher version triggers an update: with a saved a=3, the
					// line a,4 adds a, while a,3 or a,2 adds nothing.
					if ( version > loadedList[name] )
					{
						//バージョンが古いので更新
						list.Add(name);
					}
				}
				else
				{
					//無いファイルなのでアップデート
					list.Add(name);
				}
			}
			else
			{
				//セーブデータがないので初回起動
				list.Add(name);
			}
		}
	}
	
	/// <summary>
	/// リストデータ読み出し
	/// </summary>
	private Dictionary<string, int> LoadListFile(string path)
	{
		Dictionary<string, int> verMap = new Dictionary<string, int>();
		
		path = Application.persistentDataPath + "/" + path;
		// Returns null rather than an empty map so that CheckVersion can treat a missing file as a
		// first run.
		if ( !File.Exists(path) )
		{
			//セーブデータがないので初回起動
			return null;
		}
		string[] rows = File.ReadAllLines(path);
		for ( int i = 0; i < rows.Length; ++i )
		{
			var data = rows[i].Replace("\r", string.Empty).Split(',');
			string name = data[0];
			int ver = int.Parse(data[1]);
			// Rows use the same name,version form; a repeated name makes Add throw, and a
			// non-integer version makes int.Parse throw.
			verMap.Add(name, ver);
		}
		
		return verMap;
	}
	
	/// <summary>
	/// アセットロード
	/// </summary>
	public UnityEngine.Object LoadAsset (string assetBundleName, string assetName)
	{
		Debug.Log("LOAD_RESOURCE " + assetName);

		// Loads from Resources under ExternalData by bundle name alone; assetName is only logged.
		string path = "ExternalData/" + assetBundleName;
		return Resources.Load(path);
	}
	
	/// <summary>
	/// 全アセットの中で読み込み済みアセットがどのくらいの割合かを取得(0～1)
	/// </summary>
	public float GetProgress ()
	{
		float ret = 0;
		if ( totalAssetBundleNum > 0 )
		{
			// Finished files plus the share of the one in flight: with 4 total, 1 done and
			// progress 0.5, this gives 0.25 + 0.125 = 0.375.
			ret = (float)downloadedNum / (float)totalAssetBundleNum + progress / totalAssetBundleNum;
		}
		return ret;
	}
	
	/// <summary>
	/// ロードするアセットの総数を取得
	/// </summary>
	public int GetTotalNum ()
	{
		return totalAssetBundleNum;
	}
	
	/// <summary>
	/// アップデート済みアセットの数を取得
	/// </summary>
	public int GetDownloadedNum ()
	{
		return downloadedNum;
	}
	
	public string[] GetNameList ( string name )
	{
		string[] result = null;
		string path = Application.persistentDataPath + "/" + name;
		// The saved bundle is opened only to list its asset names and is then released.
		AssetBundle bundle = AssetBundle.LoadFromFile(path);
		result = bundle.GetAllAssetNames();
		bundle.Unload(false);
		return result;
	}
	
	public void Destroy ()
	{
		// From here StartDownLoad can no longer start coroutines on this instance.
		monoBehaviour = null;
		if ( versionList != null )
		{
			versionList.Clear();
			versionList = null;
		}
		if ( assetBundleList != null )
		{
			assetBundleList.Clear();
			assetBundleList = null;
		}
		completeAction = null;
		Debug.Log("DESTROY_ASSET_BUNDLE_MANAGER");
	}
}
