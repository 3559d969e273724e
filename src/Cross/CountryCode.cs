/*
 * Two country codes with implicit values: JP is 0, US is 1.
 */
namespace Cross {
  public enum CountryCode {
    JP,
    US
  }
}
