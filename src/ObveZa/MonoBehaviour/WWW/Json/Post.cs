/*
 * Constant snake_case names for the fields posted in web requests, together with the app version
 * values sent with them. Most members are keys, but AppVer and AppVerCode are values. Several keys
 * exist under two member names that resolve to the same string.
 */
using UnityEngine;

namespace ObveZa.MonoBehaviour.WWW.Json {
  public static class Post {
  	public const string DeviceID       = "device_id";
  	public const string CountryCode    = "country_code";
  	public const string UserName       = "user_name";
  	public const string UserValue01    = "user_value01";
  	public const string UserValue02    = "user_value02";
    public const string UserValue03    = "user_value03";
    public const string UserValue04    = "user_value04";
  	public const string Period         = "period";
  	public const string SortType	     = "sort_type";
    public const string TotalPlaytime	 = "total_playtime";
    public const string UserState1     = "user_state01";
    public const string UserState2     = "user_state02";
    public const string UserState3     = "user_state03";
    public const string UserState4     = "user_state04";
    public const string UserState5     = "user_state05";
    public const string ActionCategory = "action_category";
    public const string ActionState01  = "action_state01";
    public const string ActionState02  = "action_state02";
    public const string ActionState03  = "action_state03";
    public const string DispType       = "disp_type";
    public const string AppVerStr      = "app_ver";
  	/// <summary>
  	/// AppVer and AppVerCode are values, not keys: AppVer is the text "2" and AppVerCode is the
  	/// number 20. The key that labels the version is AppVerStr ("app_ver"). Because these are
  	/// const, callers in other assemblies keep the old numbers until they are recompiled.
  	/// </summary>
  	public const string AppVer         = "2";
  	public const int    AppVerCode     = 20;
    public const string ItemCategory   = "item_category";
    public const string ItemRank       = "item_rank";
  	public const string ItemBefore     = "item_before";
    public const string ItemAfter      = "item_after";
    public const string CompleteStatus = "complete_status";
    /// <summary>
    /// The member name and its string both read "pruduct" as written. Code that posts this field
    /// must use exactly this string.
    /// </summary>
    public const string PruductId      = "pruduct_id";
    public const string CashValue      = "cash_value";
    public const string OrderNumber    = "order_number";
    public const string Id             = "id";
    public const string ItemId         = "item_id";
    public const string CoinType       = "coin_type";
    public const string CoinUsage      = "coin_usage";
    public const string CoinBefore     = "coin_before";
    public const string CoinAfter      = "coin_after";
    public const string PresentId      = "present_id";
    public const string EventId        = "event_id";
    public const string TypeId         = "type_id";
    /// <summary>
    /// UserValue1 to UserValue4 give the same strings as UserValue01 to UserValue04 above, so
    /// either name writes the same field; for example, UserValue1 and UserValue01 are both
    /// "user_value01". Only UserValue5 to UserValue7 add new keys.
    /// </summary>
    public const string UserValue1     = "user_value01";
    public const string UserValue2     = "user_value02";
    public const string UserValue3     = "user_value03";
    public const string UserValue4     = "user_value04";
    public const string UserValue5     = "user_value05";
    public const string UserValue6     = "user_value06";
    public const string UserValue7     = "user_value07";
    public const string LoginDateTime  = "login_datetime";
  }
}
