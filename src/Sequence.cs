using System;
using UnityEngine;

/// <summary>
/// シーケンスクラス
/// </summary>
public class Sequence
{
	public Sequence( float time, Action action )
	{
		Time = time;
		this.action = action;
	}

	/// <summary>
	/// 時間
	/// </summary>
	public float Time { get; private set; }

	/// <summary>
	/// 実行するデリゲート
	/// </summary>
	private Action action;

	/// <summary>
	/// 実行
	/// </summary>
	public void Execute ()
	{
		if ( action != null )
		{
			action.Invoke();
		}
	}
}
