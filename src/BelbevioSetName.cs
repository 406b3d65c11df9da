/*
 * Shows the speaker name from code[1], or clears it when none is given. The constructor restores
 * the saved name, and SetGameData stores the current one.
 */
using UnityEngine;
using UnityEngine.UI;

class BelbevioSetName : BelbevioCommand {

    private Text nameText;

    public BelbevioSetName(BelbevioEngine engine){
        Initialize(engine, true); 

		GameObject nameTextObject = engine.GetGameObject(BelbevioObjectManager.ObjectName.NameText,-1);

		nameText = nameTextObject.GetComponent<Text>();
		
		string name = engine.playData.GetData<string>(BelbevioPlayData.Key.NameText);
		if(name != null){
			nameText.text = name;
		}
    }

    public override void Entry(string[] code){
		// Clearing first means a command without an argument blanks the name.
		nameText.text = string.Empty;
		if(code.Length > 1){
			
			nameText.text = code[1];
		}
		
		Debug.Log("**NAME " + nameText.text);
    }

	public override void Destroy(){
		nameText = null;
		Debug.Log("DESTROY_BELBEVIO_SET_NAME");
	}

	public override void SetGameData(){
		engine.playData.SetData<string>(BelbevioPlayData.Key.NameText,nameText.text);
	}
}
