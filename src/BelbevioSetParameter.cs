using UnityEngine;

/// <summary>
/// Changes an integer script variable: code[1] is its id, code[2] the operator, code[3] the value.
/// </summary>
class BelbevioSetParameter : BelbevioCommand {

	public BelbevioSetParameter(BelbevioEngine engine){
		Initialize(engine,true);
	}

	public override void Entry(string[] code){
		string framentID = code[1];
		string mathematicsType = code[2];
		int framentValue = int.Parse(code[3]);
		
		int val = engine.parameter.GetValue(framentID);
		
		// An unknown operator leaves the value unchanged, and it is written back as it was.
		switch(mathematicsType){
			case "=" : val = framentValue;
				break;
			case "+" : val += framentValue;
				break;
			case "-" : val -= framentValue;
				break;
			// A value of 0 with "/" or "%" throws DivideByZeroException.
			case "/" : val /= framentValue;
				break;
			case "%" : val %= framentValue;
				break;
		}
		
		engine.parameter.SetValue(framentID,val);
		
		Debug.Log("**PARAM[" + framentID + "] <- " + val);
	}
}
