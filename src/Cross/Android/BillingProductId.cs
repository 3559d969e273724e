/*
 * Product identifiers with implicit values, from diamond1 = 0 through cat22 = 11.
 */
namespace Cross.Android {
  public enum BillingProductId {
    diamond1,
    diamond2,
    diamond3,
    diamond4,
    diamond5,
    diamond6,
    lifepoint,
    stageunlock,
    continueticket,
    eventcontinueticket,
    itempack,
    cat22,
  }
}
