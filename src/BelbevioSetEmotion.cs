/*
 * Shows an emotion icon in a speech balloon that pops in and out. The constructor builds the list
 * of emotion names, finds the balloon and its icon child, loads every emotion sprite and hides the
 * balloon. Entry maps the name in code[1] to a sprite, shows the balloon and queues two iTween
 * scale tweens: grow, then shrink.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

class BelbevioSetEmotion : BelbevioCommand {

	private Image balloon;
	private Image icon;
    private List<string> emotionNameList;

	private Sprite[] icons;

	public BelbevioSetEmotion(BelbevioEngine engine){
        emotionNameList = new List<string>();
        // キャラクターの表情（怒り、喜び）
        emotionNameList.Add("音符");
        emotionNameList.Add("ハート");
        emotionNameList.Add("モヤモヤ");
        emotionNameList.Add("キラキラ");
        emotionNameList.Add("怒り");
        emotionNameList.Add("照れ");
        emotionNameList.Add("沈黙");
        emotionNameList.Add("花");
        emotionNameList.Add("汗");
        emotionNameList.Add("！");
        emotionNameList.Add("！！！");

		Initialize(engine,false);
		balloon = engine.GetGameObject(BelbevioObjectManager.ObjectName.EmotionBalloon,-1).GetComponent<Image>();
        // 表情アイコン
		icon = balloon.transform.FindChild("EmotionIcon").GetComponent<Image>();
        // 表情の設定
		icons = Resources.LoadAll<Sprite>("Images/icon/emotion");
		
		balloon.gameObject.SetActive(false);
	}

    /// <summary>
    /// 表情アイコンの表示
    /// </summary>
    /// <param name="code"></param>
	public override void Entry(string[] code){

        // 表情の指定があるか
        if (code.Length > 1){
            // リストの位置を取得
			int index = emotionNameList.IndexOf(code[1]) + 1;
			
			Debug.Log(index);
			Debug.Log(icons.Length);
			// 値を渡す
			icon.sprite = icons[index];

			balloon.gameObject.SetActive(true);
			
			// Starting from zero scale makes the first tween grow from nothing.
			balloon.transform.localScale = Vector3.zero;
            // 吹き出しを拡大して表示
			iTween.ScaleTo(balloon.gameObject,iTween.Hash(
				"scale", Vector3.one,
				"time", 0.3f));
            // 少し待ってから縮小して消す

			iTween.ScaleTo(balloon.gameObject,iTween.Hash(
				"scale", Vector3.zero,
				"delay", 0.7f,
				"time", 0.3f));
			Debug.Log ("**SET_EMOTION " + code [1]);
		}
	}

	public override void Destroy(){
        emotionNameList.Clear();
        emotionNameList = null;

		balloon = null;
		if (icon != null) {
			icon.sprite = null;
			icon = null;
		}
		for (int i = 0; i < icons.Length; i++) {
			icons[i] = null;		
		}
		icons = null;
		Debug.Log ("DESTROY_SET_EMOTION_ICON");
	}
}
