/*
 * Delegate type for parameterless methods that return a string, usable only inside this assembly.
 */
namespace ObveZa.MonoBehaviour.Profiler {
  internal delegate string DrawScreen();
}
