/*
 * Passes values between scenes through a static dictionary shared by every instance. Push stores
 * the value's ToString text under an enum key, and Pop reads it back once, converting it to int,
 * float, string or bool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーン間のデータの受け渡しをするクラス
/// </summary>
public class ShareData
{
	private static Dictionary<string, string> shareData = new Dictionary<string, string>();

	/// <summary>
	/// 渡したいデータをセットする
	/// </summary>
	public void Push<T> ( Key key, T value )
	{
		var s_key = key.ToString();
		if ( shareData.ContainsKey(s_key) )
		{
			shareData.Remove(s_key);
		}
		// A key pushed twice keeps only the last value: Push 3 and then 7 under one key, and
		// Pop<int> gives 7.
		shareData.Add(s_key, value.ToString());
		Debug.Log("PUSH: " + s_key + " -> " + value);
	}

	public enum Key
	{
		GotoTitle,
		CurrentEventID,
		AfterEventID
	}

	/// <summary>
	/// 渡したデータを受け取る すぐに消去する
	/// </summary>
	public T Pop<T> ( Key key )
	{
		var s_key = key.ToString();
		if ( shareData.ContainsKey(s_key) )
		{
			string s_value = shareData[s_key];
			Type type = typeof(T);
			// The entry is removed before conversion, so it is gone even when T is not one of the
			// four handled types and default(T) is returned.
			shareData.Remove(s_key);
			Debug.Log("POP: " + s_key + " -> " + s_value);
			
			if ( type == typeof(int) )
			{
				return (T)(object)new System.ComponentModel.Int32Converter().ConvertFromString(s_value);
			}
			else if ( type == typeof(float) )
			{
				return (T)(object)new System.ComponentModel.SingleConverter().ConvertFromString(s_value);
			}
			else if ( type == typeof(string) )
			{
				return (T)(object)new System.ComponentModel.StringConverter().ConvertFromString(s_value);
			}
			else if ( type == typeof(bool) )
			{
				return (T)(object)new System.ComponentModel.BooleanConverter().ConvertFromString(s_value);
			}
			return default(T);
		}
		return default(T);
	}
	
	/// <summary>
	/// 渡しきれなかったデータを強制的に消す
	/// </summary>
	public void Clear ()
	{
		shareData.Clear();
	}
}
