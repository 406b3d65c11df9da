using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーケンス管理クラス
/// </summary>
public class SequenceManager
{
	/// <summary>
	/// シーケンスリスト
	/// </summary>
	private List<Sequence> sequenceList;
	
	/// <summary>
	/// 実行中のシーケンス
	/// </summary>
	private Sequence currentSequence;
	
	/// <summary>
	/// 時間計測用タイマー
	/// </summary>
	private float timer;
	
	public SequenceManager ()
	{
		sequenceList = new List<Sequence>();
	}
	
	/// <summary>
	/// シーケンスパラパラ漫画
	/// </summary>
	public void Update ()
	{
		// Steps run in order; each delay counts from when the step before it ran.
		if ( sequenceList.Count > 0 && currentSequence == null )
		{
			timer = 0;
			currentSequence = sequenceList[0];
		}
		if ( currentSequence != null )
		{
			timer += Time.deltaTime;
			if ( timer >= currentSequence.Time )
			{
				timer = 0;
				// The step is removed before its action runs, so the action may Clear or add steps.
				sequenceList.RemoveAt(0);
				currentSequence.Execute();
				if ( sequenceList.Count > 0 )
				{
					currentSequence = sequenceList[0];
				}
				else
				{
					currentSequence = null;
				}
			}
		}
	}

	/// <summary>
	/// シーケンスを追加
	/// </summary>
	public void Add ( float time, Action action = null )
	{
		sequenceList.Add(new Sequence(time, action));
	}
	
	/// <summary>
	/// シーケンスを追加
	/// </summary>
	public void Add ( Sequence sequence )
	{
		sequenceList.Add(sequence);
	}
	
	/// <summary>
	/// シーケンスを複数追加
	/// </summary>
	public void Add ( Sequence[] sequence )
	{
		for ( int i = 0; i < sequence.Length; i++ )
		{
			sequenceList.Add(sequence[i]);
		}
	}
	
	/// <summary>
	/// シーケンスをリセット
	/// </summary>
	public void Clear ()
	{
		sequenceList.Clear();
		currentSequence = null;
	}
}
