/// <summary>
/// Fixed device id and country code string constants.
/// </summary>
public class Test
{
	public const string DEVICE_ID = "123456789";
	public const string COUNTRY = "JP";
}
