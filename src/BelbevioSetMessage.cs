/*
 * Types a message one character at a time across several Text lines. The constructor restores
 * saved line text; if any exists, it starts in the wait phase with the cursor shown. Update cycles
 * three phases. MSG_SET appends one character and picks a delay, MSG_ANM waits out that delay or a
 * click, and MSG_WAIT animates the cursor until a click or skip mode. Counters persist across
 * Entry calls, so later messages continue on following lines until a wait resets them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

class BelbevioSetMessage : BelbevioCommand {
    #region 定数定義
    static readonly float MSG_FONT_SIZE = 18f;
    static readonly float MSG_POS_X     = 20f;
    static readonly float MSG_POS_Y     = 190f;
    #endregion

    /// <summary>
    /// メッセージ管理フェーズ
    /// </summary>
    enum  PhaseType {
        /// <summary>
        /// MSG_SET types the next character, MSG_ANM waits between characters, MSG_WAIT waits for
        /// the reader with an animated cursor.
        /// </summary>
        MSG_SET,
        MSG_ANM,
        MSG_WAIT
    }

    /// <summary>
    /// 処理フェーズ
    /// </summary>
    private PhaseType phase;

    /// <summary>
    /// 文章ソース
    /// </summary>
    private string messageString;

    /// <summary>
    /// One string per message line, mirrored into messageText and saved by SetGameData.
    /// </summary>
    private string[] textData;

    private Text[] messageText;

    /// <summary>
    /// メッセージ行カウント
    /// </summary>
    private int msgLineCnt;

    /// <summary>
    /// メッセージカウント
    /// </summary>
    private int msgCnt;

    /// <summary>
    /// Holds only the current line's characters; cleared when a line wraps or a message completes.
    /// </summary>
    private StringBuilder msgBuf;

    /// <summary>
    /// Characters typed in this message, used to wrap every MESSAGE_LENGTH_MAX characters.
    /// </summary>
    private int charCnt;

    private float msgWaitTime;

    private Sprite[] cursorSprites;
    /// <summary>
    /// Indices rise 0..6 and fall back to 1, so the cursor animates forward and back in a 12-step
    /// loop.
    /// </summary>
    private int[] cursorFrames = new int[]{0,1,2,3,4,5,6,5,4,3,2,1};
    private int cursorFrameCnt;

    private Image cursorImage;

    private float timer;

    public BelbevioSetMessage(BelbevioEngine engine){
        Initialize(engine, false);

        msgBuf = new StringBuilder();
        phase = PhaseType.MSG_SET;

        cursorImage = engine.GetGameObject(BelbevioObjectManager.ObjectName.CursorImage, -1).GetComponent<Image>();
        cursorSprites = Resources.LoadAll<Sprite>("Images/ui/cursor");
        
        textData = engine.playData.GetArrayData(BelbevioPlayData.Key.MessageText);
        // One slot per message line when no saved text exists.
        if(textData == null){
            textData = new string[BelbevioConfig.MESSAGE_LINE_MAX];
        }else{
            int textLength = 0;
            for (int i = 0; i < textData.Length; i++) {
                // Every saved line must be non-null here.
                textLength += textData[i].Length;
            }
            if(textLength > 0){
                // Saved text means the message was waiting for the reader, so the cursor is shown
                // and typing is skipped.
                cursorImage.gameObject.SetActive(true);
                phase = PhaseType.MSG_WAIT;
            }
        }

        messageText = new Text[BelbevioConfig.MESSAGE_LINE_MAX];
        for (int i = 0; i < messageText.Length; i++) {
            messageText[i]= engine.GetGameObject(BelbevioObjectManager.ObjectName.MessageText,i).GetComponent<Text>();
            if(textData[i] != null){
                messageText[i].text = textData[i];
            }else{
                // Lines with no saved text take the Text's current contents, so textData covers
                // every line.
                textData[i] = messageText[i].text;
            }
        }        
    }

	public override void Entry (string[] code)
	{
        // code[0] is the message text itself.
        messageString = code [0];

        if (msgCnt < 0) {
            msgLineCnt = 0;
            msgCnt = 0;
            charCnt = 0;
            msgBuf.Length = 0;
            for (int i = 0; i < messageText.Length; i++) {
                messageText[i].text = string.Empty;
                textData [i] = string.Empty;
            }
            phase = PhaseType.MSG_SET;
        }
       
        Debug.Log("msgLength " + messageString.Length);
	}

	public override ResponseType Update ()
	{
        switch(phase){
            case PhaseType.MSG_SET:
					
					if(Input.GetMouseButtonUp(0)){
						// A click while typing sets repeat, so the remaining characters appear one
						// per frame without the per-character delay.
						repeat = true;
					}
					
					Debug.Log(msgCnt);
					// 内容は1文字ずつ
					string currentChar = messageString.Substring(msgCnt,1);
					// A line-break marker stops typing and saves game data while the reader waits;
					// msgCnt stays on the marker.
					if(currentChar == BelbevioConfig.MESSAGE_LINE_BREAK_WORD){
						cursorImage.gameObject.SetActive(true);
						cursorFrameCnt = 0;
						timer = 0f;
						engine.SaveGameData();
						repeat = false;
						phase = PhaseType.MSG_WAIT;
					}else{
						msgWaitTime = BelbevioConfig.MESSAGE_DEFAULT_SPEED;
						
						// A delay character pauses five times longer, but in a run of delay
						// characters only the last one, or one that ends the message, gets the
						// pause.
						if(BelbevioConfig.MESSAGE_DELAY_WORD.IndexOf(currentChar) > -1){
							bool isDelay = false;
							
							if(msgCnt < messageString.Length - 1){
								string nextChar = messageString.Substring(msgCnt + 1,1);
								if(BelbevioConfig.MESSAGE_DELAY_WORD.IndexOf(nextChar) == -1){
									isDelay = true;
								}
							}else{
								isDelay = true;
							}
							
							if(isDelay){
								msgWaitTime = BelbevioConfig.MESSAGE_DEFAULT_SPEED * 5;
								Debug.Log("***MSG_DELAY " + msgWaitTime);
							}
						}
						
						msgBuf.Append(currentChar);
						textData[msgLineCnt] = msgBuf.ToString();
						messageText [msgLineCnt].text = textData[msgLineCnt];
						
						msgCnt++;
						charCnt++;
						
						// Wrapping applies only to messages longer than MESSAGE_LENGTH_MAX; with a
						// max of 20, a 45-character message moves down a line after characters 20
						// and 40.
						if(messageString.Length > BelbevioConfig.MESSAGE_LENGTH_MAX && charCnt % BelbevioConfig.MESSAGE_LENGTH_MAX == 0){
							msgBuf.Length = 0;
							msgLineCnt++;
						}
						
						// repeat stays true for the rest of the message, as does skip mode, so
						// MSG_ANM is bypassed.
						if(repeat || engine.mode == BelbevioEngine.ModeType.Skip){
							repeat = true;
							phase = PhaseType.MSG_SET;
						}else{
							timer = 0f;
							phase = PhaseType.MSG_ANM;
						}
					}
					Debug.Log("msgCnt " + msgCnt);
					Debug.Log("**MASSAGE_SET " + msgBuf);
                    break;
            case PhaseType.MSG_ANM:
					timer += Time.deltaTime;
					/* インフォ：　すぐに次のメッセージに移動できる */
					if(Input.GetMouseButtonUp(0)){
						repeat = true;
						phase = PhaseType.MSG_SET;
					}else if(timer >= msgWaitTime){
						phase = PhaseType.MSG_SET;
					}
                    break;
            case PhaseType.MSG_WAIT:
					/* INFO: 発声の終了時の時間 */
					/* マウスを左クリックされた、もしくはスキップモードだったら完了 */
					timer += Time.deltaTime;
					// The cursor advances every 0.08 s, so the 12-step cycle takes about 0.96 s.
					if(timer >= 0.08f){
						timer = 0;
						cursorFrameCnt++;
						cursorFrameCnt %= cursorFrames.Length;
						cursorImage.sprite = cursorSprites[cursorFrames[cursorFrameCnt]];
					}
					if(Input.GetMouseButtonUp(0) || engine.mode == BelbevioEngine.ModeType.Skip){
						cursorImage.gameObject.SetActive(false);
						// -1 marks the message as acknowledged, so the next Entry clears the
						// lines.
						msgCnt = -1;
						return ResponseType.Complete;
					}
                    break;
        }

        /* 全文字を出力し終えたらカウンタを初期化して完了 */
		if(msgCnt > messageString.Length - 1){
            /* 次の行へ */
			msgLineCnt++;
            /* InsertしていくStringBuilder */
			msgBuf.Length = 0;
			charCnt = 0;
			msgCnt = 0;
			return ResponseType.Complete;
		}
        return ResponseType.Execute;
	}

    public override void Destroy ()
	{
		messageString = null;
		textData = null;
		for (int i = 0; i < messageText.Length; i++) {
			messageText[i] = null;
		}
		messageText = null;
		msgBuf = null;

		cursorFrames = null;
		for (int i = 0; i < cursorSprites.Length; i++) {
			cursorSprites[i] = null;
		}
		cursorSprites = null;
		cursorImage = null;

        Debug.Log("DESTROY_BELBEVIO_SET_MESSAGE");
	}

    public override void SetGameData ()
	{
        // The saved lines let the constructor restore the wait state on reload.
        engine.playData.SetArrayData(BelbevioPlayData.Key.MessageText, textData);
	}
}
