/*
 * Places a 3D model prefab under the model object. With a model ID in code[1], it destroys any
 * current model and instantiates the prefab that preset data names from Resources/Models. Without
 * an argument, it only hides the current model, which a later ID replaces.
 */
using UnityEngine;

class BelbevioSetModel : BelbevioCommand {
    private Transform modelTransform;
    private BelbevioModelBase model;

    public BelbevioSetModel(BelbevioEngine engine){
        Initialize(engine, true);

        GameObject modelObject = engine.GetGameObject(BelbevioObjectManager.ObjectName.ModelObject, -1);
        modelTransform = modelObject.transform;
    }

	public override void Entry (string[] code)
	{
        if(code.Length > 1){
            if(model != null){
                if(!model.gameObject.activeSelf){
                    model.gameObject.SetActive(true);
                }
                Object.Destroy(model.gameObject);
                model = null;
            
                Debug.Log("**MODEL_DELETE");
            }

            // 立ち絵の3Dオブジェクト名
			string prefabName = engine.presetData.GetModelName(code[1]);
            // Load（リソースから）して格納
			if(prefabName != null){
				model = Object.Instantiate(Resources.Load<BelbevioModelBase>("Models/" + prefabName));
				// The fade-out model command finds the model as the first child of this object.
				model.transform.SetParent(modelTransform);
				
				Debug.Log("**MODEL " + code[1]);
			}
		}else{
			if(model != null){
				model.gameObject.SetActive(false);
				Debug.Log("**MODEL_DELETE");
			}
		}
	}

    public override void Destroy(){
		modelTransform = null;
		model = null;
		Debug.Log("DESTROY_BELBEVIO_SET_MODEL");
    }
	
}
