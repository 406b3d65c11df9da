/*
 * Fades a full-screen overlay in from transparent to opaque. Entry activates the fade layer,
 * zeroes its alpha and reads the duration from code[1] or the default. Update raises alpha by
 * deltaTime/fadeTime, or sets it to 1 on a mouse release, and returns Complete once opaque. The
 * layer is left active and opaque.
 */
using UnityEngine;
using UnityEngine.UI;

class BelbevioFadeOutScreen : BelbevioCommand {

	private Image targetLayer;
	private float fadeTime;

	public BelbevioFadeOutScreen(BelbevioEngine engine){
		Initialize(engine,false);
		targetLayer = engine.GetGameObject(BelbevioObjectManager.ObjectName.FadeLayer,-1).GetComponent<Image>();
	}

	public override void Entry(string[] code){
		targetLayer.gameObject.SetActive(true);
		SetImageAlpha(0);
		if(code.Length > 1){
			fadeTime = float.Parse(code[1], System.Globalization.CultureInfo.InvariantCulture);
		}else{
			fadeTime = BelbevioConfig.DEFAULT_FADE_TIME;
		}
		Debug.Log(targetLayer.color.ToString());
		Debug.Log("**FADE_OUT " + fadeTime);
	}
	
	public override void Destroy(){
		targetLayer = null;
		Debug.Log("DESTROY_BELBEVIO_FADE_OUT_SCREEN");
	}

	public override ResponseType Update(){
		
		float alpha = targetLayer.color.a;
		
		if (Input.GetMouseButtonUp(0)){
			alpha = 1;
		}else{
			alpha += Mathf.Lerp (0, 1, Time.deltaTime / fadeTime);
			alpha = Mathf.Min (alpha, 1);
		}
		
		SetImageAlpha(alpha);
		
		if (alpha >= 1)
		{
			return ResponseType.Complete;
		}
		return ResponseType.Execute;
	}
	
	/// <summary>
	/// Color is a struct, so the copy is edited and assigned back for the change to reach the
	/// Image.
	/// </summary>
	private void SetImageAlpha(float alpha){
		Color color = targetLayer.color;
		color.a = alpha;
		targetLayer.color = color;
	}
	
}
