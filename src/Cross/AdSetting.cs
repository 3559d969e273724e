/*
 * Numbered ad placement slots backed by int. None is -1, values 1 to 15 are all taken, and they do
 * not follow declaration order.
 */
namespace Cross {
  public enum AdSetting : int {
    None = -1,
    Mediation = 1,
    ExitDialog = 2,
    ResultIcon1 = 3,
    ResultIcon2 = 4,
    ResultIcon3 = 5,
    ResultIcon4 = 14,
    ResultInterstitical = 6,
    ReadyIcon = 7,
    TitleInterstitical = 8,
    TitleIcon1 = 9,
    TitleIcon2 = 10,
    TitleIcon3 = 15,
    ModeSelectMore = 11,
    ModeSelectIcon1 = 12,
    ModeSelectIcon2 = 13,
  }
}
