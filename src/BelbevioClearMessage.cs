/*
 * Clears every message line. The constructor looks up the Text component of each of the
 * MESSAGE_LINE_MAX message objects once, and each Entry sets all their texts to empty.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wesメッセージクリア.
/// </summary>
class BelbevioClearMessage : BelbevioCommand
{
	Text[] textMessage;

	public BelbevioClearMessage( BelbevioEngine engine) {
		Initialize( engine, true);

		textMessage = new Text[BelbevioConfig.MESSAGE_LINE_MAX];
		for( int i = 0; i < textMessage.Length; i++ ) {
			textMessage[i] = engine.GetGameObject( BelbevioObjectManager.ObjectName.MessageText, i).GetComponent<Text>();
		}
	}

	public override void Entry (string[] code)
	{
		// メッセージのクリア
		for( int i = 0; i < textMessage.Length; i++ ) {
			textMessage[i].text = string.Empty;
		}
	}

	/// <summary>
	/// 解放
	/// </summary>
	public override void Destroy()
	{
		// 変数解放
		if( textMessage != null) {
			for( int i = 0; i < textMessage.Length; i++ ) {
				textMessage[i] = null;
			}
		}
		// Once the array is dropped, Entry must not run again on this instance.
		textMessage = null;

		Debug.Log( "DESTROY_BELBEVIO_CLEAR_MESSAGE");
	}
}
