/*
 * Holds the full address of each web API endpoint as a compile-time constant string. Each endpoint
 * is the Main base, then a group segment (user, battle or history), then an action name. The user
 * group holds account, ad, flag and present calls. The battle group holds scores, rankings, server
 * time and events. The history group holds logged logins, actions, purchases and items.
 */
namespace ObveZa.MonoBehaviour.WWW.Json {

  public static class URL {
    /// <summary>
    /// The other constants do not build on Main; each one repeats the base in full. Moving the host
    /// therefore means editing every entry. Because these are const, assemblies compiled against
    /// them keep the old strings until they are recompiled.
    /// </summary>
    public const string Main = "https://api.game.example/bubbleshooter3web/rest";
    public const string UpdateUserStatus = "https://api.game.example/bubbleshooter3web/rest/user/updateUserStatus";
    public const string InsertUserScore = "https://api.game.example/bubbleshooter3web/rest/battle/insertUserScore";
    public const string LoadRankingList = "https://api.game.example/bubbleshooter3web/rest/battle/loadRankingList";
    public const string InsertUserLogin = "https://api.game.example/bubbleshooter3web/rest/history/insertUserLogin";
    public const string InsertUserAction = "https://api.game.example/bubbleshooter3web/rest/history/insertUserAction";
    public const string LoadAdStatus = "https://api.game.example/bubbleshooter3web/rest/user/loadAdStatus";
    public const string LoadAdStatusById = "https://api.game.example/bubbleshooter3web/rest/user/loadAdStatusById";
    public const string LoadIncentiveFlgResource = "https://api.game.example/bubbleshooter3web/rest/user/loadIncentiveFlgResource";
    /// <summary>
    /// A constant's name does not always match its action segment: UtilFlags points at checkUtil,
    /// not at a path named after the flags.
    /// </summary>
    public const string UtilFlags = "https://api.game.example/bubbleshooter3web/rest/user/checkUtil";
    public const string InsertUserPurchase = "https://api.game.example/bubbleshooter3web/rest/history/insertUserPurchase";
    public const string InsertUserItems = "https://api.game.example/bubbleshooter3web/rest/history/insertUserItems";
    public const string LoadStarRankingList = "https://api.game.example/bubbleshooter3web/rest/battle/loadStarRankingList";
    public const string RequestPresentList = "https://api.game.example/bubbleshooter3web/rest/user/requestPresentList";
    public const string RequestPresentHistory = "https://api.game.example/bubbleshooter3web/rest/user/requestPresentHistory";
    public const string RequestPresentItem = "https://api.game.example/bubbleshooter3web/rest/user/requestPresentItem";
    public const string LoadDateTime = "https://api.game.example/bubbleshooter3web/rest/battle/loadDateTime";
    public const string LoadCurrentEvent = "https://api.game.example/bubbleshooter3web/rest/battle/LoadCurrentEvent";
    public const string LoadEventRewards = "https://api.game.example/bubbleshooter3web/rest/battle/LoadEventRewards";
    public const string LoadEventUserRank = "https://api.game.example/bubbleshooter3web/rest/battle/LoadEventUserRank";
    public const string InsertEventUserScore = "https://api.game.example/bubbleshooter3web/rest/battle/insertEventUserScore";
    public const string DeleteUserEvent = "https://api.game.example/bubbleshooter3web/rest/battle/deleteUserEvent";
  }
}
