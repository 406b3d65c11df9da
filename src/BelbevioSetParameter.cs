/*
 * Updates a script parameter: reads the value of code[1], applies operator code[2] with the
 * integer in code[3], and stores the result.
 */
using UnityEngine;

class BelbevioSetParameter : BelbevioCommand {

	public BelbevioSetParameter(BelbevioEngine engine){
		Initialize(engine,true);
	}

	public override void Entry(string[] code){
		string parameterID = code[1];
		string operatorType = code[2];
		int operandValue = int.Parse(code[3]);
		
		int val = engine.parameter.GetValue(parameterID);
		
		// Integer arithmetic: 7 "/" 2 gives 3 and 7 "%" 2 gives 1. An unknown operator stores the
		// value unchanged.
		switch(operatorType){
			case "=" : val = operandValue;
				break;
			case "+" : val += operandValue;
				break;
			case "-" : val -= operandValue;
				break;
			case "/" : val /= operandValue;
				break;
			case "%" : val %= operandValue;
				break;
		}
		
		engine.parameter.SetValue(parameterID,val);
		
		Debug.Log("**PARAM[" + parameterID + "] <- " + val);
	}
}
