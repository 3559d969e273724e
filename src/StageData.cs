using UnityEngine;

public class StageData : MonoBehaviour {

	// -1 while no stage is selected.
	public static int stageNumber = -1;
}
