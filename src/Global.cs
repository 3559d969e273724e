/// <summary>
/// Values every screen shares.
/// </summary>
public static class Global {

	public static string deviceId = SaveData.instance.data.deviceId;

	public static string country = Cross.Android.UserData.CountryCode.ToUpper();

	// Set by SceneManager.Awake.
	public static SceneManager scene;
}
