/*
 * One process-wide, mutable Rect value. A write by any caller is seen by every other caller.
 */
namespace ObveZa.Basic {
  public static class Rect {
    public static UnityEngine.Rect temporary;
  }
}
