/*
 * Reads an integer parameter by key and compares it with a literal using the given operator. When
 * the comparison holds, it jumps the engine's script to a label. The outcome is logged in every
 * case.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 条件分岐.
/// </summary>
class BelbevioBranchScript : BelbevioCommand
{
	static Dictionary<string, int> 条件表;

	public BelbevioBranchScript( BelbevioEngine engine) {
		Initialize( engine, true);
	}

	public override void Entry( string[] code)
	{
		string key = code[1];
		string condition = code[2];
		int value = int.Parse( code[3]);
		string jumpLabel = code[4];

		bool isJump = false;

		int paramValue = engine.parameter.GetValue( key);

		// An operator other than these six leaves isJump false, so the script carries on in order.
		// For example, parameter 5 with "<" and 10 jumps, while the same values with ">=" do not.
		switch( condition) {
		case "==":
			if( paramValue == value) {
				isJump = true;
			}
			break;

		case "!=":
			if( paramValue != value) {
				isJump = true;
			}
			break;

		case ">":
			if( paramValue > value) {
				isJump = true;
			}
			break;

		case "<":
			if( paramValue < value) {
				isJump = true;
			}
			break;

		case ">=":
			if( paramValue >= value) {
				isJump = true;
			}
			break;

		case "<=":
			if( paramValue <= value) {
				isJump = true;
			}
			break;
		}

		if( isJump ) {
			// Wesスクリプト内ジャンプ
			engine.JumpScript( jumpLabel);
		}

		Debug.Log( "**IF " + paramValue + " " + condition + " " + value + " -> " + isJump);
	}
}
