/*
 * Runs one state handler per Update; Goto queues a change that takes effect on the next Update,
 * calling the new handler with true once and with false after that.
 */
using System;

/// <summary>
/// ステート管理クラス
/// </summary>
public class StateManager
{
	private Action<bool> currentState;
	private Action<bool> nextState;
	
	public StateManager ()
	{
	}
	
	/// <summary>
	/// 次の状態へ
	/// </summary>
	public void Goto ( Action<bool> action )
	{
		nextState = action;
	}
	
	public void Update ()
	{
		if ( nextState != null )
		{
			currentState = nextState;
			nextState = null;
			currentState.Invoke(true);
		}
		else
		{
			// Goto must come before the first Update, since currentState starts null.
			currentState.Invoke(false);
		}
	}
}
