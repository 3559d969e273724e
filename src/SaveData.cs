using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's saved state, read from a JSON file under Application.persistentDataPath the first
/// time it is asked for; Save writes all of it back.
/// </summary>
public class SaveData {

	[System.Serializable]
	public class Data {
		public int diamondPoint;
		public int continuePoint;
		public int chancePoint = 5;
		public int chanceMax = 5;
		public int user_id;
		public string deviceId;
		public string userName;
		public bool muteFlag;
		public bool notificationFlag;
		public int loginTotal;
		public double playTime;
		public long logoutTime;
		public float addChanceTimer = 600;
		// One entry per cleared stage: its stars.
		public List<int> stageStars = new List<int>();
	}

	[System.Serializable]
	public class StageStarsData {
		public List<int> difficult = new List<int>();
	}

	static SaveData loaded;

	public static SaveData instance {
		get {
			if(loaded == null){
				loaded = File.Exists(FilePath) ? JsonConvert.DeserializeObject<SaveData>(File.ReadAllText(FilePath)) : new SaveData();
			}
			return loaded;
		}
	}

	static string FilePath {
		get { return Path.Combine(Application.persistentDataPath, "SaveData.json"); }
	}

	public Data data = new Data();
	public StageStarsData stageStarsData = new StageStarsData();
	public int incentiveParam { get; set; }
	public List<int> dialogOkIdList = new List<int>();
	public List<int> dialogNoIdList = new List<int>();
	public List<Tbl_Score> scores = new List<Tbl_Score>();

	// The life refill period in seconds.
	[JsonIgnore]
	public float addChanceTime = 600;

	public void SaveDialogOkIdList(int id, bool flag){
		dialogOkIdList.Remove(id);
		if(flag){
			dialogOkIdList.Add(id);
		}
	}

	public void SaveDialogNoIdList(int id){
		if(!dialogNoIdList.Contains(id)){
			dialogNoIdList.Add(id);
		}
	}

	public bool GetDialogOkIdList(int id){
		return dialogOkIdList.Contains(id);
	}

	public bool GetDialogNoIdList(int id){
		return dialogNoIdList.Contains(id);
	}

	/// <summary>
	/// The kept scores, best first.
	/// </summary>
	public List<Tbl_Score> GetScore(){
		scores.Sort((a, b) => b.Score.CompareTo(a.Score));
		return scores;
	}

	public void Save(){
		File.WriteAllText(FilePath, JsonConvert.SerializeObject(this));
	}
}

/// <summary>
/// One saved score.
/// </summary>
public class Tbl_Score {
	public string Name;
	public int Score;
	public string CountryCode;
	public string InsertTime;
}
