/*
 * Names resources; its single value identifies the debugger style sheet.
 */
namespace Prilavik.Bellevue.Resources
{
  public enum Resource { DebuggerStyleSheet }
}
