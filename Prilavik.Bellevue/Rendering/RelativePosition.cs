namespace Prilavik.Bellevue.Rendering
{
  /// <summary>
  /// Set by RenderingInstruction from the declaration name's suffix; Default when the suffix is not
  /// recognised.
  /// </summary>
  public enum RelativePosition
  {
    /// <summary>Replace the content of a specified HTML element</summary>
    ReplaceInner,
    
    /// <summary>Replace a specified HTML element and its content</summary>
    ReplaceOuter,

    /// <summary>Insert content at the end of the selected HTML element</summary>
    Append,

    /// <summary>Insert content at the beginning of the selected HTML element</summary>
    Insert,

    /// <summary>Insert content before the selected HTML element</summary>
    InsertBefore,

    /// <summary>Insert content after the selected HTML element</summary>
    InsertAfter,

    /// <summary>Define nothing, so the framework can choose the default position</summary>
    Default,
  }

  /// <summary>
  /// Text for a plain value, Function when the parameter holds a CSS function term.
  /// </summary>
  public enum ParameterType
  {
    Text,
    Function
  }

}
