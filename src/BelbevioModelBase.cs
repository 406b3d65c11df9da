/*
 * Base for a 3D character's behaviour. Up to ten numbered actions run through a state manager, and
 * slot 0 holds a looping idle shake. Awake fills the slots, starts the idle action, then calls the
 * subclass Initialize, which can register more actions with RegistAction for later StartAction
 * calls. Every action switch first stops the object's iTween animations.
 */
using UnityEngine;
using System.Collections.Generic;


/**
 * BelbevioModelBase.cs
 * モデルで使用する処理のベースクラス
 */

// モデルベースクラス
public abstract class BelbevioModelBase : MonoBehaviour {

    // ステートマネージャ
    private StateManager stateManager;
    // アクションリスト
    private List<System.Action<bool>> actionList;
    // マテリアル
    private Material material;
    // アクションの個数
    private static readonly int ActionNum = 10;


    // 初期化：アクションリストの作成、アクションの開始
    private void Awake() {

        stateManager = new StateManager();

        // アクションリストを生成
        actionList = new List<System.Action<bool>>();
        for(int i=0; i<ActionNum; i++) {
            actionList.Add(null);
        }
        actionList[0] = ActionIdle;

        // アニメーションを開始
        StartAction(0);
        
        Initialize();
    }

    // 開始
    private void Start() {
    }

    // 更新
    private void Update() {

        // ステートマネージャの更新
        stateManager.Update();
    }

    // 破棄
    private void OnDestroy() {

        // アニメーションをすべて停止
        iTween.Stop(gameObject);
        
        // マテリアルの破棄
        if(material != null) {
            Destroy(material);
            material = null;
        }

        actionList.Clear();
        actionList = null;
        stateManager = null;

        Debug.Log("DESTROY_BELBEVIO_MODEL");
    }

    // アクション開始
    public void StartAction(int id) {

        iTween.Stop(gameObject);

        // Ids of ten or more are ignored after the animations stop, an empty slot falls back to
        // idle, and negative ids are not checked.
        if(id < ActionNum) {
            if(actionList[id] != null) {
                stateManager.Goto(actionList[id]);
            }
            else {
                stateManager.Goto(actionList[0]);
            }
        }
    }

    // アクション登録
    protected void RegistAction(int id, System.Action<bool> action) {
        if(id < ActionNum) {
            actionList[id] = action;
        }
    }

    // マテリアル取得
    public Material GetMaterial() {

        if(material == null) {
            // Reading Renderer.material gives this object its own material instance, which is why
            // OnDestroy destroys it.
            material = transform.GetChild(0).GetComponent<Renderer>().material;
        }
        return material;
    }

    // Idle アクション
    private void ActionIdle(bool first) {
        if(first) {
            // When called with first set, this starts a yaw shake of 10 over one second that
            // ping-pongs until iTween.Stop ends it.
            iTween.ShakeRotation(gameObject, iTween.Hash(
                "y", 10.0f,
                "time", 1.0f,
                "looptype", iTween.LoopType.pingPong));
        }
    }

    // 初期化処理
    protected abstract void Initialize();
}
