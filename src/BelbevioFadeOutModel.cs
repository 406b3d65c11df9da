/*
 * Fades the first child of the model object from opaque to transparent, then destroys it. Entry
 * finds the model, resets its material to opaque white and reads the duration from code[1] or the
 * default. Update lowers alpha each frame and returns Complete at zero. A mouse-button release
 * skips straight to zero.
 */
using UnityEngine;

class BelbevioFadeOutModel : BelbevioCommand {

	private GameObject modelObject;
	private BelbevioModelBase model;
	private Material material;
	private float fadeTime;

	public BelbevioFadeOutModel(BelbevioEngine engine){
		Initialize(engine,false);
		modelObject = engine.GetGameObject(BelbevioObjectManager.ObjectName.ModelObject,-1);
	}
	
	public override void Entry(string[] code){
		model = modelObject.transform.GetChild(0).GetComponent<BelbevioModelBase>();
		if(model != null){
			material = model.GetMaterial();
			material.color = new Color(1f,1f,1f,1f);
			fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;
			if(code.Length > 1){
				fadeTime = float.Parse(code[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			Debug.Log("**MODEL_FADE_OUT " + fadeTime);
		}
	}

	public override void Destroy(){
		modelObject = null;
		model = null;
		material = null;
		Debug.Log("DESTROY_BELBEVIO_FADE_OUT_MODEL");
	}
	
	public override ResponseType Update(){
		
		// No model was found by Entry: nothing to fade.
		if (material == null) return ResponseType.Complete;
		Color color = material.color;
		
		if (Input.GetMouseButtonUp(0)){
			color.a = 0;
		}else{
			// Lerp(0,1,t) is t clamped to 0..1, so each frame removes deltaTime/fadeTime; with
			// fadeTime 2 and 0.02 s frames that is 0.01, about 100 frames.
			color.a -= Mathf.Lerp (0, 1, Time.deltaTime / fadeTime);
			color.a = Mathf.Max (color.a, 0);
		}
		
		material.color = color;
		
		if (color.a <= 0)
		{
			Object.Destroy(model.gameObject);
			model = null;
			material = null;
			return ResponseType.Complete;
		}
		return ResponseType.Execute;
	}
	
}
