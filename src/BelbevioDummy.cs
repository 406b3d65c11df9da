/*
 * Has no Entry of its own, and the inherited Update returns Complete at once.
 */
using UnityEngine;

/// <summary>
/// Wesダミーコマンド（シナリオの最後に実行することでノベル終了後のエントリー処理を回避する）
/// </summary>
class BelbevioDummy : BelbevioCommand
{
	public BelbevioDummy( BelbevioEngine engine) {
		Initialize( engine, true);
	}
}
