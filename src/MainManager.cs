/*
 * Runs the game's session bookkeeping as a single live instance. It starts the background music,
 * refills chance points for time spent away and for time spent playing, and tracks play time. It
 * also sends user status, login and first-login reports to web endpoints through JsonManager
 * operations. At start it loads an ad list, whose entries are looked up by id, and an incentive
 * record that decides whether a message window with up to two buttons appears and what the
 * positive button grants. Pausing saves play and logout time, sends both reports and may schedule
 * a local notification; resuming restarts the timers and cancels notifications. Most state lives
 * in SaveData.instance.data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

/// <summary>
/// Awake keeps the first instance in the static instance property and removes any later copy, so
/// other code reaches this object through MainManager.instance.
/// </summary>
public class MainManager : MonoBehaviour {

    const long PlayNowTime = 259200000L;
    const long MorePlayNowTime = 604800000L;

    /// <summary>
    /// Static so other code can reach the music; Start assigns it from the AudioSource on this
    /// GameObject.
    /// </summary>
    public static AudioSource bgm;
    /// <summary>
    /// Overwritten by string02 of the ad entry with id 4 when the ad list loads; until then this
    /// default stays.
    /// </summary>
    public string moreUrl = "http://links.example/UK/S/dxez";

    /// <summary>
    /// Requests here run one at a time: the entry at index 0 is the running operation, and those
    /// behind it wait until JsonOperationFinish removes it.
    /// </summary>
    List<JsonOperation> operationList = new List<JsonOperation>();

    UserStatus userStatus;
    JsonOperation userStatusOperation;
    /// <summary>
    /// True from SaveUserStatus until its success or failure callback; Wait polls it before
    /// quitting.
    /// </summary>
    bool sendUserStatus;

    public AdList adList;//広告リスト
    JsonOperation adStatusOperation;
    [System.Serializable]
    public class AdList {
        public Ad[] adList;
        [System.Serializable]
        public class Ad {
            /// <summary>
            /// The key GetAdFlag matches on.
            /// </summary>
            public int id;
            public int appearanceId;//どの場所で出るのかID　１〜
            public int percentage;
            public int state01;
            public int state02;
            public int state03;
            public int state04;
            public int state05;
            public int state06;
            public string string01;
            public string string02;
        }
    }

    Cross.Android.AndroidBackButton androidBackButton;
    /// <summary>
    /// Opened by AndroidBackButtonNeutral.
    /// </summary>
    [HideInInspector]public string backButtonNeutralUrl;

    /// <summary>
    /// Each entry is sent every time the ad list loads successfully.
    /// </summary>
    public List<CallMethod> initTitleCallMethodList;
    /// <summary>
    /// Set only after a successful ad load, once the title callbacks have been sent; a failed load
    /// leaves it false.
    /// </summary>
    public bool loadAdvertisementSuccessFlag;

    public static MainManager instance {
        get;
        private set;
    }

    /// <summary>
    /// The duplicate check runs in Awake so a second copy is removed before its Start can begin any
    /// requests or music.
    /// </summary>
    void Awake() {

        InitInstance();
    }

    /// <summary>
    /// Order matters: InitChancePoint uses the logoutTime saved at the last pause, and
    /// InitFirstLogin reads loginTotal before the increment below, so it sees the count from
    /// earlier starts.
    /// </summary>
    void Start(){

        InitBGM();

        InitChancePoint();
        InitPlayTime();

        InitUserStatus();

        InitAdvertisement();

        InitFirstLogin();
        InitUserLogin();

        SaveData.instance.data.loginTotal ++;

		InitInformationDailog ();
		// 3 is IncentiveParamsType.TitleVerCheck; its reply arrives later, after loginTotal has
		// been incremented.
		OpenInformationDialog (3);
	}

    void Update(){

        // Both advance by frame time only while the app runs; time away is credited by
        // InitChancePoint on start and resume.
        UpdatePlayTime();
        UpdateChancePoint();
    }

    void LateUpdate(){

    }

    void FixedUpdate(){

    }

    void OnDestroy(){

    }

    void OnEnable(){

    }

    void OnDisable(){

    }

    /// <summary>
    /// Pausing stores play and logout time and sends both reports; resuming restarts the session
    /// clock, reloads playTimeTotal from the playTime just saved, credits chance points for the
    /// time away and cancels what was scheduled at pause.
    /// </summary>
    void OnApplicationPause(bool pause){

        if(pause){

            SaveUserStatus();
            SaveUserLogin();
            SetNotification();

        }

        else{

            InitUserLogin();

            InitPlayTime();
            InitChancePoint();
            InitNotification();
        }
    }

    void OnApplicationFocus(bool focus){

    }

    void OnApplicationQuit(){

    }

    void InitInstance(){

        if(instance != null){

            // Deactivated first because Destroy takes effect only at the end of the frame, and an
            // inactive object gets no Start or Update in between.
            this.gameObject.SetActive(false);
            Destroy(this.gameObject);
            return;
        }

        instance = this;
    }

    void InitBGM(){

        // Needs an AudioSource on this GameObject; music starts only when muteFlag is false.
        bgm = this.gameObject.GetComponent<AudioSource>();

        if(!SaveData.instance.data.muteFlag){

            bgm.Play();
        }

    }

    /// <summary>
    /// Both Save calls start network requests; quitting is left to Wait so those requests can
    /// report back first.
    /// </summary>
    public void ApplicationQuit(){

        SaveUserStatus();
        SaveUserLogin();
        SetNotification();

        StartCoroutine(Wait());
    }

    public IEnumerator Wait(){

        // Checks once per frame; the success or failure callbacks of the two requests clear these
        // flags.
        while(sendUserStatus || sendUserLogin){
            yield return null;
        }

        Application.Quit();
    }

    void InitChancePoint(){

        // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds since
        // logoutTime. With addChanceTime 300, chanceMax 10, 3 points and 100 s left, 650 s away
        // gives -550, then 4 points at -250 and 5 at 50, leaving 50 s.
        SaveData.instance.data.addChanceTimer -= (System.DateTime.Now.Ticks - SaveData.instance.data.logoutTime)/10000000;

        // While the timer is negative, each pass adds one chance point and one refill period. Once
        // chanceMax is reached the timer is reset to a full period and the loop ends.
        while(SaveData.instance.data.addChanceTimer < 0){

            if(SaveData.instance.data.chancePoint < SaveData.instance.data.chanceMax){

                SaveData.instance.data.chancePoint ++;
                SaveData.instance.data.addChanceTimer += SaveData.instance.addChanceTime;
            }

            else{

                SaveData.instance.data.addChanceTimer = SaveData.instance.addChanceTime;
                break;
            }
        }
    }

    void UpdateChancePoint(){

        // Below the cap the timer counts down in seconds; crossing zero adds one point and
        // restarts a full period, dropping whatever went below zero.
        if(SaveData.instance.data.chancePoint < SaveData.instance.data.chanceMax){

            SaveData.instance.data.addChanceTimer -= Time.deltaTime;

            if(SaveData.instance.data.addChanceTimer < 0){
                SaveData.instance.data.chancePoint ++;
                SaveData.instance.data.addChanceTimer = SaveData.instance.addChanceTime;
            }
        }

        else{

            // At the cap the timer is held at a full period, so the first refill after a point is
            // spent takes the whole addChanceTime.
            SaveData.instance.data.addChanceTimer = SaveData.instance.addChanceTime;
        }
    }

    void InitPlayTime(){

        // Starts from the saved playTime in seconds; UpdatePlayTime adds frame time, but this
        // value is not written back to SaveData here.
        playTimeTotal = SaveData.instance.data.playTime;
    }

    void UpdatePlayTime(){

        playTimeTotal += Time.deltaTime;
    }

    void AddJsonOperation(JsonOperation operation){

        // Missing callback lists are created so JsonOperationFinish can join both; the queue then
        // advances whether the request succeeds or fails.
        if(operation.success == null){
            operation.success = new List<System.Action>();
        }

        if(operation.failure == null){
            operation.failure = new List<System.Action>();
        }

        operation.success.Add(JsonOperationFinish);
        operation.failure.Add(JsonOperationFinish);

        operationList.Add(operation);

        // An operation that arrives at an empty queue is started immediately. It stays first in
        // the list until it finishes, so later ones wait behind it.
        if(operationList.Count == 1){

            operationList[0].Start();
        }
    }

    /// <summary>
    /// Takes the finished operation, the first in the list, off it and starts the oldest waiting
    /// one, if any.
    /// </summary>
    void JsonOperationFinish(){

        operationList.Remove(operationList[0]);

        if(operationList.Count > 0){

            operationList[0].Start();
        }
    }

    /// <summary>
    /// Seconds of play as a double, readable by other code.
    /// </summary>
    public double playTimeTotal {
        get;
        private set;
    }

    public void InitUserStatus(){

        SaveUserStatus();
    }

    void SaveUserStatus(){
		// For the debug user no request is sent and sendUserStatus is not set, so Wait does not
		// wait on it.
		if (WorldManager.debugUser) {
			return;
		}

        userStatusOperation = JsonManager.Create(
            "https://api.example/bubbleshooter3web/rest/user/updateUserStatus",
            SaveUserStatusFinish,
            SaveUserStatusFailure,
            "device_id", Global.deviceId,
            "country_code", Global.country,
            "user_name", SaveData.instance.data.userName,
            "user_state01", SaveData.instance.data.stageStars.Count.ToString(),//単純ならいっきに取ると重い
            "user_state02", SaveData.instance.data.playTime.ToString(),
            "user_state03", SaveData.instance.stageStarsData.difficult.Count.ToString(),
            "user_state04", WorldManager.getStageStarsNumAll().ToString(),
            "app_ver","2"
            );
        // Started directly rather than through AddJsonOperation, so it runs alongside other
        // requests.
        userStatusOperation.Start();

        sendUserStatus = true;
    }

    void SaveUserStatusFinish(){

        // Only when no deviceId is stored yet and a response parsed: the server's user_id and
        // deviceId are copied into the save data and Global and saved, so later runs send the
        // stored id.
        if(string.IsNullOrEmpty(SaveData.instance.data.deviceId) && userStatusOperation.GetJson<UserStatus>() != null){

            SaveData.instance.data.user_id = userStatusOperation.GetJson<UserStatus>().user_id;
            SaveData.instance.data.deviceId = userStatusOperation.GetJson<UserStatus>().deviceId;
            Global.deviceId = SaveData.instance.data.deviceId;
            SaveData.instance.Save();
        }

        sendUserStatus = false;

    }

    void SaveUserStatusFailure(){

        sendUserStatus = false;
    }

    void InitAdvertisement(){

        // Sent directly, not queued; the Android back button component is looked up from the
        // Android manager singleton afterwards.
        adStatusOperation = JsonManager.Create(
            "https://api.example/bubbleshooter3web/rest/user/loadAdStatus", LoadAdvertisementFlagSuccess, LoadAdvertisementFlagFailure,
            "device_id", Global.deviceId,
            "country_code", Global.country
        );


        adStatusOperation.Start();

        androidBackButton = Cross.Singleton<Cross.Android.AndroidManager>.Instance.GetComponent<Cross.Android.AndroidBackButton>();
    }

    void LoadAdvertisementFlagSuccess(){

        adList = adStatusOperation.GetJson<MainManager.AdList>();

        MainManager.AdList.Ad ad = null;


        // Entry id 4 carries the More button target in string02.
        ad = GetAdFlag (4);
        if (ad != null) {
            moreUrl = ad.string02;//Moreボタンを押すと飛ぶ
        }

        // Sent only here, so after a failed ad load none of these callbacks run.
        for(int i=0;i<initTitleCallMethodList.Count;i++){

            initTitleCallMethodList[i].Send();
        }

        loadAdvertisementSuccessFlag = true;
    }

    public AdList.Ad GetAdFlag(int id){

        // Linear search returning the first entry with a matching id; null when the list has not
        // loaded or no id matches.
        if(adList != null){
            for(int i=0;i<adList.adList.Length;i++){

                if(adList.adList[i].id == id){
                    return adList.adList[i];
                }
            }
        }

        return null;
    }

    void LoadAdvertisementFlagFailure(){

        // Only logs; adList keeps its previous value, which is null if no load has succeeded.
        Debug.Log("LoadAdvertisementFlagFailure");

        adStatusOperation.DebugLog();
    }


    void AndroidBackButtonNeutral(){

        Application.OpenURL(backButtonNeutralUrl);
    }

    JsonOperation firstLoginOperation;

    void InitFirstLogin(){

        // No callbacks are passed, so nothing reacts to the reply.
        if(SaveData.instance.data.loginTotal == 1){
            firstLoginOperation = JsonManager.Create(
                "https://api.example/bubbleshooter3web/rest/history/insertUserAction",
                "device_id", Global.deviceId,
                "action_category", 0.ToString()
                );

            firstLoginOperation.Start();
        }
    }

    /// <summary>
    /// Whole seconds of realtimeSinceStartup at launch or last resume; SaveUserLogin measures the
    /// session from here.
    /// </summary>
    public int startTime {
        get;
        private set;
    }

    JsonOperation userLoginOperation;

    void InitUserLogin(){

        startTime = (int)Time.realtimeSinceStartup;
    }

    void SaveUserLogin(){

        // Set before the request so Wait holds the quit until SaveUserLoginSuccess or
        // SaveUserLoginFailure clears it.
        sendUserLogin = true;

        // Session length in whole seconds: with startTime 120 and realtimeSinceStartup 300.7, 180
        // is added. Saving before the request keeps the time locally even if the request fails.
        SaveData.instance.data.playTime += (int)Time.realtimeSinceStartup - startTime;
        SaveData.instance.data.logoutTime = System.DateTime.Now.Ticks;
        SaveData.instance.Save();

        // The same session length is sent as total_playtime.
        userLoginOperation = JsonManager.Create(
            "https://api.example/bubbleshooter3web/rest/history/insertUserLogin",
            SaveUserLoginSuccess,
            SaveUserLoginFailure,
            "device_id", Global.deviceId,
            "total_playtime", ((int)Time.realtimeSinceStartup - startTime).ToString()
            );
        userLoginOperation.Start();
    }

    void SaveUserLoginSuccess(){

        sendUserLogin = false;
    }

    void SaveUserLoginFailure(){

        sendUserLogin = false;
    }

    //--------------------------------------------------------------
    //インセンティブメッセージ制御
    //--------------------------------------------------------------
	public MessageWindow informationDialog;
	public UILabel informationDialogTitle;
    public TouchMessage positiveMessage;
    public TouchMessage positiveMessageVerCheck;
    public GameObject informationDialogPositiveObject;
    public GameObject informationDialogNegativeObject;
	public UILabel informationDialogPositiveLabel;
	public UILabel informationDialogNegativeLabel;

	public Vector3 positivePos;
	public Vector3 negativePos;

	JsonOperation incentiveFlagOperation;
	IncentiveFlag incentiveFlag;

	/// <summary>
	/// One flag per IncentiveParamsType value below Max; each dispType is requested at most once
	/// per run.
	/// </summary>
	bool[] incentiveMessageEndFlags = new bool[(int)IncentiveParamsType.Max];
	int incentiveDispType;
	/// <summary>
	/// Counts down in UpdateInformationDialog, which opens the window when it reaches zero.
	/// </summary>
	float dialogOpenTimer;



	/// <summary>
	/// Index of the active entry chosen by LoadIncentiveFlagSuccess; the button handlers read the
	/// attribute at this index.
	/// </summary>
	int attributeIndex;

    void InitInformationDailog(){

		// The scene positions are kept so each dialog can restore them after centring one button.
		positivePos = informationDialogPositiveObject.transform.localPosition;
		negativePos = informationDialogNegativeObject.transform.localPosition;
	}

	/// <summary>
	/// Used both as the PlayerPrefs value for Japanese and as a row index into spriteTable.
	/// </summary>
	public static readonly int languageJapanese = 0;

	public void OpenInformationDialog(int dispType){

        Debug.Log("OpenInformationDialog");

		// dispType indexes the flag array, so it must be 0 to 3. The flag is set before the
		// request, so a failed or empty reply is not retried this run.
		if(incentiveMessageEndFlags[dispType]){
			return;
		}
		//一回開いたら確率は通さない

		incentiveMessageEndFlags [dispType] = true;

		incentiveDispType = dispType;

		incentiveFlagOperation = JsonManager.Create(
			"https://api.example/bubbleshooter3web/rest/user/loadIncentiveFlgResource",
			LoadIncentiveFlagSuccess, LoadIncentiveFlagFailure,
			"device_id", Global.deviceId,
			"country_code", Global.country.ToLower(),
			"disp_type", incentiveDispType.ToString()
		);

		incentiveFlagOperation.Start();
	}

	void UpdateInformationDialog(){

		if(dialogOpenTimer > 0){

			dialogOpenTimer -= Time.deltaTime;

			if(dialogOpenTimer <= 0){
				informationDialog.Open();
			}
		}
	}

	void LoadIncentiveFlagSuccess(){

        Debug.Log("LoadIncentiveFlagSuccess");

		incentiveFlag = incentiveFlagOperation.GetJson<IncentiveFlag>();

        // With no list nothing is shown and no version-check fallback follows.
        if(incentiveFlag == null || incentiveFlag.incentive_list == null || incentiveFlag.incentive_list.Length <= 0){
            return;
        }

        //認証されているものは一つだけにしているためサーバで制御すること

        attributeIndex = -1;
        for(int i=0;i<incentiveFlag.incentive_list.Length;i++){
            if(incentiveFlag.incentive_list[i].activeFlg == 1){
                attributeIndex = i;
                break;
            }
        }

        if(attributeIndex == -1){//認証されている広告が無かった
            return;
        }

		IncentiveFlag.Attribute attribute = incentiveFlag.incentive_list[attributeIndex];

        // Every early return below passes through CheckLatestVersion, which does nothing for other
        // types and for the version check opens dispType 0; that type's flag stops the chain after
        // one step.
        bool isTitleVerCheck = (attribute.dispType == (int)IncentiveParamsType.TitleVerCheck);

		//インターバルタイプによって判定
		if(attribute.intervalVolume > 0 && SaveData.instance.data.loginTotal % attribute.intervalVolume != 0){

            CheckLatestVersion(isTitleVerCheck);
            return;
        }

		//一度だけ表示かの判定
		if(attribute.isOneTimeOnly == -1){

			if(SaveData.instance.GetDialogOkIdList(attribute.id)){
                CheckLatestVersion(isTitleVerCheck);
                return;
            }

			if(SaveData.instance.GetDialogNoIdList(attribute.id)){
                CheckLatestVersion(isTitleVerCheck);
                return;
            }
		}

        if(!isTitleVerCheck){

            // incentiveParam is read as decimal digits, digit id-1 being 1 once that reward was
            // claimed. For id 3, powNum is 100: 101 / 100 = 1 ends in 1, so it is skipped; 10 is
            // below 100, so it shows.
            int incentiveParam = SaveData.instance.incentiveParam;
            int incentiveId = attribute.id - 1;
            int powNum = 1;
            if(attribute.isOneTimeOnly == -1 && incentiveId >= 0){

                for(int n=0;n<incentiveId;n++){
                    powNum *= 10;
                }

                if(incentiveParam >= powNum){

                    incentiveParam /= powNum;

                    if((incentiveParam % 10 == 1)){
                        CheckLatestVersion(isTitleVerCheck);
                        return;
                    }
                }
            }
        }

        if(isTitleVerCheck){
            
            // Version-check dialogs need intervalType above 20, and the click goes to
            // positiveMessageVerCheck instead of positiveMessage.
            if(20 >= attribute.intervalType){
                CheckLatestVersion(isTitleVerCheck);
                return;
            }
            
            positiveMessage.onClickFlag = false;
            positiveMessageVerCheck.onClickFlag = true;
        }

        else{
            // Other dialogs need more stageStars entries than intervalType, e.g. intervalType 10
            // needs at least 11.
            if (attribute.intervalType >= SaveData.instance.data.stageStars.Count) {
                CheckLatestVersion(isTitleVerCheck);
                return;
            }

            positiveMessage.onClickFlag = true;
            positiveMessageVerCheck.onClickFlag = false;
        }

		informationDialogTitle.text = attribute.title;
		informationDialog.text = attribute.message;

		// Both buttons are shown again and their positions restored first because an earlier
		// dialog may have hidden or centred one of them.
		informationDialogPositiveObject.SetActive(true);
		informationDialogNegativeObject.SetActive(true);
		informationDialogPositiveObject.transform.localPosition = positivePos;
		informationDialogNegativeObject.transform.localPosition = negativePos;

		// Missing OK text or textCode 2 hides the positive button and centres the negative one;
		// missing NG text or textCode 1 does the reverse.
		if(string.IsNullOrEmpty(attribute.textOk) || attribute.textCode == 2){

			informationDialogPositiveObject.SetActive(false);

			Vector3 pos = informationDialogNegativeObject.transform.localPosition;
			pos.x = 0;//中央へ

			informationDialogNegativeObject.transform.localPosition = pos;
		}
		else{

			informationDialogPositiveLabel.text = attribute.textOk;
		}

		if(string.IsNullOrEmpty(attribute.textNg) || attribute.textCode == 1){

			informationDialogNegativeObject.SetActive(false);

			Vector3 pos = informationDialogPositiveObject.transform.localPosition;
			pos.x = 0;//中央へ

			informationDialogPositiveObject.transform.localPosition = pos;
		}
		else{
			informationDialogNegativeLabel.text = attribute.textNg;
		}

		// Opens only when at least one button stayed visible, using the same tests that kept each
		// one.
		if((!string.IsNullOrEmpty(attribute.textOk) && attribute.textCode != 2) ||
			(!string.IsNullOrEmpty(attribute.textNg) && attribute.textCode != 1)){

			informationDialog.Open();
		}
	}

	void LoadIncentiveFlagFailure(){

        Debug.Log("LoadIncentiveFlagFailure");
	}

    /// <summary>
    /// A version-check reply that showed nothing falls back to the TitleRate dialog here.
    /// </summary>
    void CheckLatestVersion(bool verCheck){

        if (!verCheck) {
            return ;
        }

        OpenInformationDialog(0);
    }

	void InformationDialogPositive(){

		// Relies on incentiveFlag and attributeIndex from the last successful
		// LoadIncentiveFlagSuccess.
		IncentiveFlag.Attribute attribute = incentiveFlag.incentive_list[attributeIndex];

		if(attribute.isOneTimeOnly == -1){
			SaveData.instance.SaveDialogOkIdList(attribute.id, true);
		}

		//インセンティブ処理
		int incentiveParam = SaveData.instance.incentiveParam;
		// Sets digit id-1 of incentiveParam to 1 if it is 0. For id 2, powNum is 10: 100 / 10 = 10
		// ends in 0, so 10 is added to give 110; a value below powNum gets powNum added directly.
		int incentiveId = attribute.id - 1;
		int powNum = 1;
		if(incentiveId >= 0){

			for(int i=0;i<incentiveId;i++){
				powNum *= 10;
			}

			if(incentiveParam >= powNum){

				incentiveParam /= powNum;

				if((incentiveParam % 10) == 0){
					SaveData.instance.incentiveParam += powNum;
				}
			}
			else{
				SaveData.instance.incentiveParam += powNum;
			}
		}

		// The reward is added on every call regardless of the digit; incentiveType 1 adds continue
		// points, 3 chance points, 21 diamond points, and other values add nothing.
		switch(attribute.incentiveType){

			case 1:
			SaveData.instance.data.continuePoint += attribute.incentiveVolume;
			break;

			case 3:
			SaveData.instance.data.chancePoint += attribute.incentiveVolume;
			break;

			case 21:
			SaveData.instance.data.diamondPoint += attribute.incentiveVolume;
			break;
		}

		Application.OpenURL(attribute.url);
	}

	void InformationDialogNeutral(){

	}

	void InformationDialogNegative(){

		IncentiveFlag.Attribute attribute = incentiveFlag.incentive_list[attributeIndex];

		// Recording No keeps a one-time dialog from showing again.
		if(attribute.isOneTimeOnly == -1){
			SaveData.instance.SaveDialogNoIdList(attribute.id);
		}
	}

    [System.Serializable]
    public class UserStatus {

        public int user_id;
        public string deviceId;
        public string user_state01;
        public string user_state02;
        public string user_state03;
        public string user_state04;
        public string user_state05;
        public bool status;
        public bool eof;
    }

    [System.Serializable]
    public class IncentiveFlag {

        public Attribute[] incentive_list;

        [System.Serializable]
        public class Attribute {
            public int id;
            public int activeFlg;
            public string startDatetime;
            public string endDatetime;
            public int dispType;
            public int intervalType;
            public int intervalVolume;
            public int stateCode;
            public int textCode;
            public int isOneTimeOnly;
            public int incentiveType;
            public int incentiveVolume;
            public string title;
            public string message;
            public string textOk;
            public string textNg;
            public string imageName;
            public string url;
        }
    }

    /// <summary>
    /// The numeric values are sent as disp_type and index incentiveMessageEndFlags; Max sizes that
    /// array.
    /// </summary>
    public enum IncentiveParamsType {
        TitleRate,
        StageStartRate,
        StageResultRate,
        TitleVerCheck,
        Max,
    }

    /// <summary>
    /// True from SaveUserLogin until its success or failure callback.
    /// </summary>
    bool sendUserLogin;

    void SetNotification(){

        if(Parameters == null && Parameters.Length <= 0){
            return;
        }

        // Entry 0 is used when Global.country is JP and entry 1 otherwise; it is scheduled only
        // below the cap while notificationFlag is false.
        Cross.Android.Notification.Parameter p = Parameters[0];

        if(Global.country != "JP" && Parameters.Length >= 1){
            p = Parameters[1];
        }

        if(p != null && !SaveData.instance.data.notificationFlag && SaveData.instance.data.chancePoint < SaveData.instance.data.chanceMax){

            // Seconds until full: each point after the one in progress takes a full period, plus
            // what is left of the current one. With chanceMax 5, 2 points, addChanceTime 300 and
            // timer 120, (5-2-1)*300+120 = 720 s, so 720000 ms.
            long whenMilliSec = (long)((SaveData.instance.data.chanceMax - SaveData.instance.data.chancePoint - 1)
                * SaveData.instance.addChanceTime + SaveData.instance.data.addChanceTimer);

            whenMilliSec *= 1000;

            Cross.Android.Notification.SetNotificationSchedule(p.id, p.ticker,  p.title, p.text, whenMilliSec);
        }

        if(Parameters.Length <= 2){
            return;
        }

        p = Parameters[2];

        if(Global.country != "JP" && Parameters.Length >= 3){
            p = Parameters[3];
        }

        if(p != null && !SaveData.instance.data.notificationFlag){

            Cross.Android.Notification.SetNotificationSchedule(p.id, p.ticker, p.title, p.text, p.when, p.time);
        }

        if(Parameters.Length <= 4){
            return;
        }

        p = Parameters[4];

        if(Global.country != "JP" && Parameters.Length >= 5){
            p = Parameters[5];
        }

        if(p != null && !SaveData.instance.data.notificationFlag){

            Cross.Android.Notification.SetNotificationSchedule(p.id, p.ticker,  p.title, p.text, p.when, p.time);
        }
    }

    /// <summary>
    /// Entry 0 is for players in JP and entry 1 for everyone else; both use notification id 0.
    /// </summary>
    readonly Cross.Android.Notification.Parameter[] Parameters =new Cross.Android.Notification.Parameter[]{

        new Cross.Android.Notification.Parameter(0,"体力が全回復しました。","バブルオーシャン","体力が全回復しました。",0L),
        new Cross.Android.Notification.Parameter(0,"Life was all recovered.","Bubble Ocean","Life was all recovered.",0L),
    };

    void InitNotification(){

        // Clears everything set at pause, then each schedule id from 0 up to the number of
        // entries.
        Cross.Android.Notification.CancelNotificationAll();

        for (int i = 0, max = Parameters.Length; i < max; i++) {
            Cross.Android.Notification.CancelNotificationSchedule(i);
        }
    }

	/// <summary>
	/// Public path to the same save-and-quit as ApplicationQuit.
	/// </summary>
	public void Finish(){

		ApplicationQuit ();
	}

	void SetRankingToStage(){

		stageSelectToRankingFlag = true;
	}

    public void SetAsterAndGameFeat(GameObject target,int type){

    }


    /// <summary>
    /// PlayerPrefs keys for the general and the button language; their values are languageJapanese
    /// or languageEnglish.
    /// </summary>
    public static readonly string settingLanguageKey = "Setting_Language_Key";
	public static readonly int languageEnglish = 1;

	public static readonly string settingButtonLanguageKey = "Setting_Language_Button_Key";
	[HideInInspector]public bool stageSelectToRankingFlag;

	/// <summary>
	/// Column j names the same sprite in both rows; row languageJapanese (0) holds plain names and
	/// row languageEnglish (1) names ending in _jp.
	/// </summary>
	string[,] spriteTable = new string[,]{

		{
			"back_2","back","diamond_shop","logo_1",
			"logo_2","logo_4","logo_13","logo_14",
			"logo_15","logo_19","logo_20","logo_21",
			"logo_24","logo_28","logo_29","logo_30",
			"logo_31","menu_help_2","menu","menu_shop",
			"next","prev","setting","shop_2",
			"sound","sound_off","ranking","record"
		},
		{
			"back_2_jp","back_jp","diamond_shop_jp","logo_1_jp",
			"logo_2_jp","logo_4_jp","logo_13_jp","logo_14_jp",
			"logo_15_jp","logo_19_jp","logo_20_jp","logo_21_jp",
			"logo_24_jp","logo_28_jp","logo_29_jp","logo_30_jp",
			"logo_31_jp","menu_help_2_jp","menu_jp","menu_shop_jp",
			"next_jp","prev_jp","setting_jp","shop_2_jp",
			"sound_jp","sound_off_jp","ranking_jp","record_jp"
		}
	};

	string[,] spriteButtonTable = new string[,]{

		{
			"back_2","back","diamond_shop","logo_1",
			"logo_2","logo_4","logo_13","logo_14",
			"logo_15","logo_19","logo_20","logo_21",
			"logo_24","logo_28","logo_29","logo_30",
			"logo_31","menu_help_2","menu","menu_shop",
			"next","prev","setting","shop_2",
			"sound","sound_off","ranking","record"
		},
		{
			"back_2_jp","back_jp","diamond_shop_jp","logo_1_jp",
			"logo_2_jp","logo_4_jp","logo_13_jp","logo_14_jp",
			"logo_15_jp","logo_19_jp","logo_20_jp","logo_21_jp",
			"logo_24_jp","logo_28_jp","logo_29_jp","logo_30_jp",
			"logo_31_jp","menu_help_2_jp","menu_jp","menu_shop_jp",
			"next_jp","prev_jp","setting_jp","shop_2_jp",
			"sound_jp","sound_off_jp","ranking_jp","record_jp"
		}
	};

    public AudioSource touchSound;

	public void AllSpriteTranslationJapanese(){

		// Unset settings default from Global.country for the general language and to
		// languageEnglish for the button language.
		if(! PlayerPrefs.HasKey (settingLanguageKey)){

			if(Global.country == "JP"){
				PlayerPrefs.SetInt (settingLanguageKey, languageJapanese);
			}
			else{
				PlayerPrefs.SetInt (settingLanguageKey, languageEnglish);
			}
		}


		if(! PlayerPrefs.HasKey (settingButtonLanguageKey)){
			PlayerPrefs.SetInt (settingButtonLanguageKey, languageEnglish);
		}
			
		// && binds before ||, so the test passes whenever the button setting equals
		// languageJapanese.
		if(PlayerPrefs.GetInt(settingLanguageKey) == languageJapanese &&
			PlayerPrefs.GetInt(settingButtonLanguageKey) == languageJapanese ||
			PlayerPrefs.GetInt(settingButtonLanguageKey) == languageJapanese){

			// Includes sprites on inactive objects and in assets; each name matching row
			// languageJapanese becomes the same column of row languageEnglish, stopping at the
			// first match.
			UISprite[] sprites = FindObjectsOfTypeIncludingAssets(typeof(UISprite)) as UISprite[];
			for(int i=0;i<sprites.Length;i++){

				for(int j=0;j<spriteTable.GetLength(1);j++){

					if(sprites[i].spriteName == spriteTable[languageJapanese, j]){
						sprites[i].spriteName = spriteTable[languageEnglish, j];
						break;
					}
				}
			}
		}
	}

	public void AllSpriteTranslationEnglish(){

		// The button key gets no default here; PlayerPrefs.GetInt returns 0 for a missing key,
		// which equals languageJapanese, so nothing is renamed then.
		if(! PlayerPrefs.HasKey (settingLanguageKey)){

			if(Global.country == "JP"){
				PlayerPrefs.SetInt (settingLanguageKey, languageJapanese);
			}
			else{
				PlayerPrefs.SetInt (settingLanguageKey, languageEnglish);
			}
		}

		// Passes whenever the button setting equals languageEnglish; matching sprites are renamed
		// from row languageEnglish to row languageJapanese.
		if(PlayerPrefs.GetInt(settingLanguageKey) == languageEnglish &&
			PlayerPrefs.GetInt(settingButtonLanguageKey) == languageEnglish ||
			PlayerPrefs.GetInt(settingButtonLanguageKey) == languageEnglish){
			
			UISprite[] sprites = FindObjectsOfTypeIncludingAssets(typeof(UISprite)) as UISprite[];

			for(int i=0;i<sprites.Length;i++){

				for(int j=0;j<spriteTable.GetLength(1);j++){
					
					if(sprites[i].spriteName == spriteTable[languageEnglish, j]){
						sprites[i].spriteName = spriteTable[languageJapanese, j];
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// True selects the button-language setting, false (the default) the general language setting.
	/// </summary>
	public bool GetLanguageIsJapanese(bool buttonCheckFlag = false){

		// A missing key reads as 0, which equals languageJapanese, so an unset setting reports
		// Japanese.
		if(buttonCheckFlag){
			return (PlayerPrefs.GetInt (settingButtonLanguageKey) == languageJapanese) ? true : false;
		}
		else{
			return (PlayerPrefs.GetInt (settingLanguageKey) == languageJapanese) ? true : false;
		}
	}

}
