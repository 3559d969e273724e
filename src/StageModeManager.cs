using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a stage's rules; here only the clear, which the tutorial hooks into.
/// </summary>
public class StageModeManager : MonoBehaviour {

	public List<CallMethod> clearCallMethodList;
	public bool resultFlag;

	public void Clear(){

		resultFlag = true;
		foreach(CallMethod callMethod in clearCallMethodList){
			callMethod.Send();
		}
	}
}
