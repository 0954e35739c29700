/*
 * Turns a parsed style declaration into a rendering instruction with a lowercase name, an optional
 * position taken from its suffix, and an ordered list of named parameters. Each parameter is
 * either a text value or a function call. Function arguments are converted recursively into
 * nameless parameters. Renderers look parameters up by name through the indexer, and the renderer
 * type is recorded by its full name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prilavik.Bellevue.Parsing;
using BoneSoft.CSS;

namespace Prilavik.Bellevue.Rendering
{
  public class RenderingInstruction
  {
    public RenderingInstruction(ElementDeclaration declaration)
    {
      Position = RelativePosition.Default;
      DeclarationName = declaration.Name.ToLower();
      // A suffix is split off only when it is a known keyword after a hyphen that is not the first
      // character. For example, "repeat-inner" becomes name "repeat" with ReplaceInner, while
      // "apply-template" keeps its whole name and the Default position.
      var posPos = DeclarationName.LastIndexOf("-");
      if (posPos > 0)
      {
        var suffix = DeclarationName.Substring(posPos + 1);
        switch (suffix)
        {
          case "inner":  Position = RelativePosition.ReplaceInner; break;
          case "outer":  Position = RelativePosition.ReplaceOuter; break;
          case "add":    Position = RelativePosition.Append; break;
          case "insert": Position = RelativePosition.Insert; break;
          case "before": Position = RelativePosition.InsertBefore; break;
          case "after":  Position = RelativePosition.InsertAfter; break;
        }
        if (Position != RelativePosition.Default) { DeclarationName = DeclarationName.Substring(0, posPos); }
      }
      
      // The condition is added during construction, so it comes ahead of any parameter that
      // callers add later.
      if (declaration.Condition != null) { AddParameter("condition", declaration.Condition); }
    }

    /// <summary>
    /// Returns the first parameter with that exact, case-sensitive name, or null when none matches.
    /// </summary>
    public RenderingParameter this[string paramName] { get { return _Parameters.Where(p => p.Name == paramName).FirstOrDefault(); } }

    private string _DeclarationName;
    public string DeclarationName { get { return _DeclarationName; } private set { _DeclarationName = value; } }

    private RelativePosition _Position;
    public RelativePosition Position { get { return _Position; } set { _Position = value; } }

    private string _Renderer;
    public string Renderer { get { return _Renderer; } private set { _Renderer = value; } }
    public void SetRenderer(Type type) { Renderer = type.FullName; }


    private List<RenderingParameter> _Parameters = new List<RenderingParameter>();
    public IEnumerable<RenderingParameter> Parameters { get { return _Parameters; } }
    public void AddParameter(string name, string value) { _Parameters.Add(new RenderingParameter(name, value)); }
    public void AddParameter(string name, BoneSoft.CSS.Expression value, int termIndex)
    {
      // A term index past the end still adds the parameter, with a null value, so a later lookup
      // by name finds the parameter instead of returning null.
      if (termIndex >= value.Terms.Count) { _Parameters.Add(new RenderingParameter(name, (string)null)); }
      else { AddParameter(name, value.Terms[termIndex]); }
    }
    public void AddParameter(string name, BoneSoft.CSS.Term term)
    {
      // Function terms keep their structure as a FunctionParameter, and every other term type is
      // stored as its text value.
      if (term.Type == TermType.Function)
      {
        _Parameters.Add(new RenderingParameter(name, term.Function));
      }
      else { _Parameters.Add(new RenderingParameter(name, term.Value)); }
    }
  }

  public class RenderingParameter
  {
    public RenderingParameter(string name, string value)
    {
      Name = name;
      Value = value;
    }
    public RenderingParameter(string name, BoneSoft.CSS.Function sourceFunc)
    {
      Name = name;
      Function = getFunction(sourceFunc);
    }


    private string _Name;
    public string Name { get { return _Name; } private set { _Name = value; } }

    private string _Value;
    public string Value { get { return _Value; } private set { _Value = value; } }

    /// <summary>
    /// The type is derived rather than stored: a parameter is a function exactly when the function
    /// constructor set Function.
    /// </summary>
    public ParameterType Type
    {
      get
      {
        if (Function == null) { return ParameterType.Text; } else return ParameterType.Function;
      }
    }

    private FunctionParameter _Function;
    public FunctionParameter Function { get { return _Function; } private set { _Function = value; } }

    private static FunctionParameter getFunction(BoneSoft.CSS.Function sourceFunc)
    {
      FunctionParameter function = new FunctionParameter() { Name = sourceFunc.Name };

      if (sourceFunc.Expression != null)
      {
        foreach (var term in sourceFunc.Expression.Terms)
        {
          if (term.Type == TermType.Function)
          {
            // Nested function arguments recurse through the function constructor, so an argument
            // list can nest to any depth.
            function.Parameters.Add(new RenderingParameter(null, term.Function)); // There is no name assigned in parameters for functions (!)
          }
          else
          {
            function.Parameters.Add(new RenderingParameter(null, term.Value));
          }
        }
      }
      
        return function;
    }
  }
  public class FunctionParameter
  {
    private string _Name;
    public string Name { get { return _Name; } set { _Name = value; } }

    private List<RenderingParameter> _Parameters = new List<RenderingParameter>();
    public List<RenderingParameter> Parameters { get { return _Parameters; } }
  }
}
