using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using Fizzler;

namespace Prilavik.Bellevue.Parsing
{
  /// <summary>
  /// Represents a templates container that permits user to reuse part of pages as templates, with the possibility to
  /// apply this template to any data.
  /// </summary>
  public class TemplateContainer
  {
    /// <summary>
    /// Added both when a template is created and when one is looked up, so callers always pass the
    /// bare id.
    /// </summary>
    private const string internal_id_prefix = "bellevue_internal_template_id_";
    private HtmlDocument doc = new HtmlDocument();

    public TemplateContainer()
    {
      // The document starts with one empty <templates> element; templates created later become its
      // siblings, not its children.
      doc.LoadHtml("<templates></templates>");
    }

    /// <summary>
    /// Retrieves the template with the specified id from the document, returning the root nodes of the template.
    /// </summary>
    public HtmlNodeCollection GetTemplate(string id)
    {
      var templateNode = doc.GetElementbyId(internal_id_prefix + id);
      // Null when no template with that id was created.
      if (templateNode == null) { return null; }

      return templateNode.ChildNodes;
    }

    /// <summary>
    /// Creates an empty template node.
    /// </summary>
    public HtmlNode GetNewTemplate(string id)
    {
      var templateNode = doc.CreateElement("template");
      templateNode.SetAttributeValue("id", internal_id_prefix + id);
      // Appended to the document root, so GetTemplate and QuerySelectorAll can find it at once.
      doc.DocumentNode.AppendChild(templateNode);
      return templateNode;
    }

    public IEnumerable<HtmlNode> QuerySelectorAll(string selector)
    {
      return Fizzler.Systems.HtmlAgilityPack.HtmlNodeSelection.QuerySelectorAll(doc.DocumentNode, selector);
    }
  }
}
