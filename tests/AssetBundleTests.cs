/*
 * Runs AssetBundleManager's update against a local HttpListener that serves a dictionary of files
 * and records each requested path in order. Each test starts from an empty data folder, so the
 * first update is a full download. Tests then change the served lists or set a body to null to
 * make the server fail, and check what was fetched and written. Update steps frames until the
 * manager's callback fires, with a time limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>AssetBundleManager's update against an asset server on this machine: its fixed address is
/// reached through the HTTP proxy setting, which points at the test's own HttpListener.</summary>
public class AssetBundleTests : IDisposable
{
	const string Root = "/macaroni/Android/";
	readonly HttpListener server = new HttpListener();
	/// <summary>Served files by path under Root; a null body answers 500.</summary>
	readonly Dictionary<string, string> files = new Dictionary<string, string>();
	readonly List<string> fetched = new List<string>();
	int completed;

	public AssetBundleTests()
	{
		// Binding port 0 lets the system pick a free port, which is released for the listener to
		// take.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// The + prefix accepts any host, because requests come in through the proxy with the
		// game's own server host in their URL.
		server.Prefixes.Add("http://+:" + port + "/");
		server.Start();
		Task.Run(Serve);
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);

		// Removes saved lists and bundles left by an earlier test, so the manager has nothing to
		// compare against.
		string versions = Path.Combine(Play.DataPath, "_version");
		if (Directory.Exists(versions)) Directory.Delete(versions, true);
		Directory.CreateDirectory(Play.DataPath);
		foreach (string file in Directory.GetFiles(Play.DataPath, "bundle_*")) File.Delete(file);
		Play.Start("SceneLogo");

		// The version file names each list with its version, and each list names its bundles with
		// theirs. bundle_w is served but listed only when a test adds it.
		files["_version/_version.csv"] = "list_a,1\nlist_b,1";
		files["_version/list_a.csv"] = "bundle_x,1\nbundle_y,1";
		files["_version/list_b.csv"] = "bundle_z,1";
		foreach (string bundle in new[] { "bundle_x", "bundle_y", "bundle_z", "bundle_w" })
		{
			files[bundle] = "assets/" + bundle + ".png\nassets/" + bundle + ".txt";
			files[bundle + ".manifest"] = "ManifestFileVersion: 0";
		}
	}

	public void Dispose() => server.Close();

	async Task Serve()
	{
		while (server.IsListening)
		{
			HttpListenerContext context;
			try { context = await server.GetContextAsync(); } catch (Exception) { return; }
			string path = context.Request.Url.AbsolutePath;
			// Paths outside Root are kept whole, so a request that leaves the folder is recorded
			// as it came.
			string name = path.StartsWith(Root) ? path.Substring(Root.Length) : path;
			lock (fetched) fetched.Add(name);
			bool known = files.TryGetValue(name, out string body);
			// Unknown path gives 404, a null body gives 500, and anything else gives 200.
			context.Response.StatusCode = !known ? 404 : body == null ? 500 : 200;
			byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	/// <summary>Starts an update, on a new manager or the one given, and steps frames until it
	/// completes or 2 s pass.</summary>
	AssetBundleManager Update(AssetBundleManager manager = null)
	{
		lock (fetched) fetched.Clear();
		// Reset here so each update's callback count and fetch list stand alone, even when a
		// manager is reused.
		completed = 0;
		manager ??= new AssetBundleManager(new GameObject("Updater").AddComponent<MonoBehaviour>());
		manager.StartDownLoad(() => completed++);
		// At most 200 frames of 10 ms each, about 2 s, leaving the loop as soon as the callback
		// has run.
		for (int i = 0; i < 200 && completed == 0; i++)
		{
			Runner.Frame();
			Thread.Sleep(10);
		}
		Play.Wait(0.1f);
		return manager;
	}

	string[] Fetched() { lock (fetched) return fetched.ToArray(); }

	[Fact]
	public void AFirstUpdateFetchesEveryListAndFileWithItsManifest()
	{
		// The trailing newline leaves an empty line, which must not count as a bundle: still only
		// nine requests follow.
		files["_version/list_a.csv"] = "bundle_x,1\nbundle_y,1\n";
		AssetBundleManager manager = Update();
		Assert.Equal(1, completed);
		Assert.True(manager.Downloaded);
		// Lists come first, then bundles, then their manifests, one request each.
		Assert.Equal(new[] { "_version/_version.csv", "_version/list_a.csv", "_version/list_b.csv", "bundle_x", "bundle_y", "bundle_z",
			"bundle_x.manifest", "bundle_y.manifest", "bundle_z.manifest" }, Fetched());
		Assert.Equal("bundle_z,1", File.ReadAllText(Path.Combine(Play.DataPath, "_version", "list_b.csv")));
		Assert.True(File.Exists(Path.Combine(Play.DataPath, "bundle_y.manifest")));
		// Three bundles and three manifests make 6.
		Assert.Equal(6, manager.GetTotalNum());
		Assert.Equal(6, manager.GetDownloadedNum());
		Assert.Equal(1f, manager.GetProgress());
		Play.NoErrors();
	}

	[Fact]
	public void LaterUpdatesFetchOnlyNewerAndNewFiles()
	{
		// The second update on the same manager finds the version file unchanged and fetches
		// nothing else.
		Update(Update());
		Assert.Equal(1, completed);
		Assert.Equal(new[] { "_version/_version.csv" }, Fetched());

		// list_a goes to version 2, so it is fetched again. Inside it only bundle_y, now newer,
		// and the new bundle_w are fetched, while bundle_x and list_b stay as saved.
		files["_version/_version.csv"] = "list_a,2\nlist_b,1";
		files["_version/list_a.csv"] = "bundle_x,1\nbundle_y,2\nbundle_w,1";
		Update();
		Assert.Equal(1, completed);
		Assert.Equal(new[] { "_version/_version.csv", "_version/list_a.csv", "bundle_y", "bundle_w", "bundle_y.manifest", "bundle_w.manifest" }, Fetched());
	}

	[Fact]
	public void AListNamedOutsideTheDataFolderIsNotWritten()
	{
		files["_version/_version.csv"] = "../../escape,1";
		files["/macaroni/escape.csv"] = "bundle_x,1";   // the URL's ../../ taken out by the client
		Update();
		Assert.Equal(1, completed);
		Assert.Contains("/macaroni/escape.csv", Fetched());
		// The list is not written one folder above the data folder, yet the bundle it names is
		// still downloaded.
		Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(Play.DataPath), "escape.csv")));
		Assert.True(File.Exists(Path.Combine(Play.DataPath, "bundle_x")));
	}

	[Fact]
	public void NameListGivesTheAssetsOfASavedBundle()
	{
		AssetBundleManager manager = Update();
		Assert.Equal(new[] { "assets/bundle_y.png", "assets/bundle_y.txt" }, manager.GetNameList("bundle_y"));
	}

	[Fact]
	public void AServerErrorEndsTheUpdateUnfinishedAndTheNextUpdateFetchesAgain()
	{
		files["_version/list_b.csv"] = null;
		// A failed list still calls back once, with Downloaded left false.
		Assert.False(Update().Downloaded);
		Assert.Equal(1, completed);

		files["_version/list_b.csv"] = "bundle_z,1";
		string bundle = files["bundle_y"];
		files["bundle_y"] = null;
		AssetBundleManager manager = Update();
		Assert.Equal(1, completed);
		Assert.False(manager.Downloaded);
		// The update stops at the failing bundle: it is the last request, and only bundle_x counts
		// as downloaded.
		Assert.Equal("bundle_y", Fetched().Last());
		Assert.Equal(1, manager.GetDownloadedNum());

		files["bundle_y"] = bundle;
		// Once the server serves bundle_y again, the next update fetches it and finishes.
		Assert.True(Update().Downloaded);
		Assert.Contains("bundle_y", Fetched());
		Play.NoErrors();
	}
}
