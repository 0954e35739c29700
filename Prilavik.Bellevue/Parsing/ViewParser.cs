using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using Fizzler.Systems.HtmlAgilityPack;
using HtmlAgilityPack;
using BoneSoft.CSS;

namespace Prilavik.Bellevue.Parsing
{
    /// <summary>
    /// Parses one view, partial or master file. It loads the HTML, turns text/bellevue script
    /// blocks into rules, tags matched elements with an applyRules index, then hands each tagged
    /// element to the declaration handler. Each Parse call replaces the result field.
    /// </summary>
    public class ViewParser
    {
        /// <summary>
        /// This is added to any html elements that have at least one ruleset that applies to them,
        /// and the value points to an index of the element declaration collection.
        /// </summary>
        private const string elemRulesetAttrName = "applyRules";

        /// <summary>
        /// If not already specified, create a new instance of the view.
        /// </summary>
        private ParsedViewBase result;

		private ControllerContext controllerContext;
        private BellevueViewEngine viewEngine;

        /// <summary>
        /// Physical file path of current view.
        /// </summary>
        private string absolutePath;

        /// <summary>
        /// The one class that handles declarations in css rulesets.
        /// </summary>
        DeclarationHandler declarationHandler = new DeclarationHandler();
        
        public ViewParser(ControllerContext controllerContext, BellevueViewEngine engine, string absolutePath)
        {
			this.controllerContext = controllerContext;
            this.viewEngine = engine;
            this.absolutePath = absolutePath;
        }

        /// <summary>
        /// Reads from the stream and analyzes the contents.
        /// </summary>
        public ParsedView ParseView()
        {
            result = new ParsedView();

            commonStuff();

            return (ParsedView)result;
        }

        public ParsedPartialView ParsePartial()
        {
            result = new ParsedPartialView();

            commonStuff();
            
            return (ParsedPartialView)result;
        }

        public ParsedMasterPage ParseMaster()
        {
            result = new ParsedMasterPage();

            commonStuff();

            return (ParsedMasterPage)result;
        }

        /// <summary>
        /// Scripts must be applied before callCommands, which only finds elements that applyScripts
        /// tagged with the applyRules attribute.
        /// </summary>
        private void commonStuff()
        {
            result.Html = new HtmlDocument();
            result.Html.Load(this.absolutePath);

            applyScripts();

            callCommands();
        }

        private void applyScripts()
        {
            var root = result.Html.DocumentNode;
            var items = root.QuerySelectorAll("script").ToList();
            
            // collect script content from all bellevue type script tags
            StringBuilder content = new StringBuilder();
            foreach (var item in items)
            {
                // Only script tags of type text/bellevue, in any case, are consumed; other scripts
                // stay in the document.
                if (item.GetAttributeValue("type", "").ToLower() == "text/bellevue")
                {
                    // contains a reference to external file?
                    if (item.GetAttributeValue("src", "") != "")
                    {
                        var refUrl = item.GetAttributeValue("src", "");
                        // The src is resolved through the include formats, so a relative name maps
                        // to a .bvue file under Views.
                        content.Append(this.viewEngine.GetIncludeFileText(controllerContext, refUrl));
                    }
                    else
                    {
                        content.Append(item.InnerText);
                    }
                    // Removed so the rules are not rendered. The list was copied with ToList, so
                    // removing nodes does not disturb this loop.
                    item.ParentNode.RemoveChild(item);
                }
            }

            var parser = new CSSParser();
            // All blocks are concatenated in tag order and parsed as one stylesheet.
            var doc = parser.ParseText(content.ToString());
            foreach (Directive directive in doc.Directives)
            {
                // Directives run before the top-level rulesets, so a @template has already moved
                // its elements out of the document and top-level selectors no longer reach them.
                parseDirective(directive, result.Html.DocumentNode);
            }

            positionRuleSets(root, doc, null);
        }

        /// <summary>
        /// Bellevue directives have several functions, so this is just a conduit sending them off
        /// to separate instance of different classes that do the directive's work.
        /// </summary>
        private void parseDirective(Directive directive, HtmlNode applyToNode)
        {
            switch (directive.Name)
            {
                case "@template":
                    // Expects the template ID first and the selector second.
                    if (directive.Expression.Terms.Count < 2)
                    {
                        result.AddWarning("@Template directive requires two parameters: template ID and selector.");
                        return;
                    }

                    string templateId = directive.Expression.Terms[0].Value;
                    var root = result.Templates.GetNewTemplate(templateId);
                    
                    // rulesets can add more instructions, but they are necessary for us to address which element to clone
                    string search = directive.Expression.Terms[1].Value;
                    var foundElements = result.Html.DocumentNode.QuerySelectorAll(search).ToList();

                    foreach (var elem in foundElements)
                    {
                        // Matched elements are moved into the template root, not copied.
                        elem.ParentNode.RemoveChild(elem);
                        root.AppendChild(elem);
                    }

                    // encapsulated section inside directive, parse it as code inside this directive
                    foreach (Directive sub in directive.Directives)
                    {
                        if (sub.Name == "@if")
                        {
                            // An @if inside a template is applied against the template root rather
                            // than the document.
                            parseDirective(sub, root);
                        }
                        else
                        {
                            result.AddWarning("Only @if directives allowed inside @template directive.");
                        }
                    }

                    // also parse rulesets inside directive, providing the root object of this template
                    // as the entry point for any querySelectorAll calls
                    positionRuleSets(root, directive, null);
                    break;

				case "@if":
					if (directive.Expression.Terms.Count < 1)
					{
						result.AddWarning("@if directive requires a condition.");
						return;
					}

					foreach (Directive sub in directive.Directives)
					{
						// Any sub-directive inside @if throws; an @if may only contain rulesets.
						throw new NotImplementedException("Sub-directives inside @if not yet implemented.");
					}
					// The first term is stored as the condition with every ruleset applied to the
					// matched elements.
					positionRuleSets(applyToNode, directive, directive.Expression.Terms[0]);
					break;

                case "@master":
                    if (!(this.result is ParsedMasterPage))
                        throw new NotSupportedException("@master directive is only supported when calling master pages");

					positionRuleSets(applyToNode, directive, directive.Expression.Terms[0]);
					foreach (Directive sub in directive.Directives)
					{
						if (sub.Name == "@if")
						{
							parseDirective(sub, result.Html.DocumentNode);
						}
						else
						{
							result.AddWarning("Only @if directives allowed inside @template directive.");
						}
					}
					break;

                case "@master-is":
                    var viewResult = this.result as ParsedView;
                    if (viewResult == null)
                        throw new NotSupportedException("@master-is directive is only supported for views (not partials or masters).");

                    string masterPageName = directive.Expression.Terms[0].Value;
                    viewResult.MasterPageName = masterPageName;

                    foreach (RuleSet set in directive.RuleSets)
                    {
                        // Each ruleset must hold exactly one declaration named placeholder, in any
                        // case. Its first term is the placeholder id, and the elements matching
                        // the selectors become that placeholder's content.
                        if (set.Declarations.Count != 1 || set.Declarations[0].Name.ToLower() != "placeholder")
                            throw new NotSupportedException("At this point, exactly one declaration with name 'placeholder' is expected within rulesets in @master-is.");

                        string placeholderId = set.Declarations[0].Expression.Terms[0].Value;
                        var found = result.Html.DocumentNode.QuerySelectorAll(string.Join(", ", set.Selectors.Select(s => s.ToString()).ToArray()));

                        viewResult.SetContentForMasterPage(placeholderId, found);
                    }
                    break;

                default:
                    result.AddWarning("Directive '" + directive.Name + "' not found.");
                    break;
            }
        }

        /// <summary>
        /// Takes found html elements and sets those that are supposed to have specific rules applied to them.
        /// </summary>
        private void positionRuleSets(HtmlNode doc, IRuleSetContainer rulesetsContainer, Term condition)
        {
            foreach (RuleSet set in rulesetsContainer.RuleSets)
            {
                // The selectors are joined with commas, so one query returns the elements matching
                // any of them.
                var foundItems = doc.QuerySelectorAll(string.Join(", ", set.Selectors.Select(s => s.ToString()).ToArray()));

                // make sure something was found
                if (foundItems.FirstOrDefault() == null)
                {
                    result.AddWarning("Selector matches no elements: " +
                        string.Join(", ", set.Selectors.Select(s => s.ToString()).ToArray()));
                }

                foreach (HtmlNode item in foundItems)
                {
                    ElementDeclarationList edl;

                    // this does not have an id for an ruleset yet.
                    if (item.Attributes[elemRulesetAttrName] == null)
                    {
                        // For an element's first ruleset, a new list is appended and its index,
                        // which is the count before adding, is written into the attribute. For
                        // example, with three lists already stored, the element gets
                        // applyRules="3".
                        edl = new ElementDeclarationList();
                        edl.Add(set, condition);

                        item.Attributes.Prepend(doc.OwnerDocument.CreateAttribute(elemRulesetAttrName, result.ElementDeclarations.Count.ToString()));
                        result.ElementDeclarations.Add(edl);
                    }
                    else
                    {
                        // Later rulesets for the same element are added to the list the attribute
                        // already points to, in ruleset order.
                        edl = result.ElementDeclarations[item.GetAttributeValue(elemRulesetAttrName, -1)];
                        edl.Add(set, condition);
                    }
                }
            }
        }

        /// <summary>
        /// Finds rulesets that are applicable to html elements and passes them to the declaration handler 
        /// which will do its work when the render action is invoked.
        /// </summary>
        private void callCommands()
        {
            // Templates are searched too, because @template moved their elements out of the
            // document.
            var foundElements = result.Html.DocumentNode.QuerySelectorAll("*[" + elemRulesetAttrName + "]");
            var foundTemplates = result.Templates.QuerySelectorAll("*[" + elemRulesetAttrName + "]");

            // Union drops duplicates, so an element found by both queries is handled once.
            var finds = foundElements.Union(foundTemplates).ToList();

            foreach (var find in finds)
            {
                var id = find.GetAttributeValue(elemRulesetAttrName, -1);

                // Each entry goes to the handler separately. A false return only adds a warning,
                // and parsing continues.
                foreach (var edl in result.ElementDeclarations[id])
                {
                    var name = edl.Name.ToLower().Trim();

                    try
                    {
                        // this method return false if ruleset was not found.
                        if (declarationHandler.Handle(find, edl, result) == false)
                        {
                            result.AddWarning(string.Format("Command '{0}' not found at parse time.", name));
                        }
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
        }
    }
}
