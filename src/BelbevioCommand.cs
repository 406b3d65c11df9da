using UnityEngine;

class BelbevioCommand
{
	public enum ResponseType
	{
		Complete,
		Execute,
	}

	protected BelbevioEngine engine;

	/// <summary>
	/// Wesコマンド初期化.
	/// </summary>
	/// <param name="engine"></param>
	/// <param name="repeat"></param>
	public void Initialize( BelbevioEngine engine, bool repeat = false)
	{
		this.engine = engine;
		// repeat is stored for the engine; it decides if a completed command resumes from the next
		// line.
		this.repeat = repeat;
	}

	/// <summary>
	/// 完了した命令を次の行から再開するか
	/// </summary>
	public bool repeat { get; protected set; }

	public string name { get; set; }

	/// <summary>
	/// エントリー処理
	/// </summary>
	/// <param name="code"></param>
	public virtual void Entry( string[] code) {}

	/// <summary>
	/// 解放処理
	/// </summary>
	public virtual void Destroy() {}

	/// <summary>
	/// 更新処理
	/// </summary>
	/// <returns></returns>
	public virtual ResponseType Update()
	{
		return ResponseType.Complete;
	}

	/// <summary>
	/// 状態復帰後のデータを設定する
	/// </summary>
	virtual public void SetGameData() {}
}
