using UnityEngine;

public class WorldManager : MonoBehaviour {

	public enum WORLD_MODE {
		NORMAL,
		DIFFICULT,
		WEDNESDAY_EVENT,
	}

	// A debug user never reports its status.
	public static bool debugUser;

	public static WORLD_MODE worldMode;

	/// <summary>
	/// All stars of the normal and the difficult stages.
	/// </summary>
	public static int getStageStarsNumAll(){

		int total = 0;
		foreach(int stars in SaveData.instance.data.stageStars){
			total += stars;
		}
		foreach(int stars in SaveData.instance.stageStarsData.difficult){
			total += stars;
		}
		return total;
	}
}
