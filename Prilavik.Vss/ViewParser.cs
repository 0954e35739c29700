/*
 * Turns an HTML view file into a ParseResult by reading style rules from its text/vss script
 * blocks and attaching them to the elements they select. Parse loads the document, and
 * applyScripts gathers and removes those scripts, runs @template and @if directives and positions
 * the top-level rule sets. callCommands then passes each marked element's declarations to the
 * supplied DeclarationHandler. Elements are linked to their declarations by an applyRules
 * attribute that holds an index into ParseResult.ElementDeclarations. The result and the handler
 * sit in fields that each Parse call replaces, so one instance should parse one view at a time.
 */
using System;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Prilavik.Vss;
using Prilavik.Vss.Commands;
using Fizzler.Systems.HtmlAgilityPack;
using BoneSoft.CSS;
using Prilavik.Vss.Renderers.General;

namespace Prilavik.Bellevue.Parsing {
	public class ViewParser {
		/// <summary>
		/// Attribute whose integer value is the element's index into result.ElementDeclarations.
		/// </summary>
		private const string elemRulesetAttrName = "applyRules";
		private ParseResult result;
		private DeclarationHandler declarationHandler;

		public ParseResult Parse(string absolutePath, DeclarationHandler declarationHandler) {
			this.declarationHandler = declarationHandler;
			this.result = new ParseResult();

			result.Html = new HtmlDocument();
			result.Html.Load(absolutePath);

			// Must run before callCommands, which finds elements only by the applyRules attributes
			// added here.
			applyScripts();

			callCommands();

			return result;
		}

		private void applyScripts() {
			var html = result.Html.DocumentNode;
			var scriptElems = html.QuerySelectorAll("script").ToList();
			StringBuilder sb = new StringBuilder();
			foreach (var el in scriptElems) {
				// The type check ignores case, and script blocks with no type attribute compare as
				// empty and stay in the page.
				if (el.GetAttributeValue("type", "").ToLower() == "text/vss") {
					// Bodies from all matching blocks are concatenated in document order into one
					// stylesheet.
					sb.Append(el.InnerText);
					// Removing inside the loop works because the matches were copied into a list
					// before it.
					el.ParentNode.RemoveChild(el);
				}
			}
			var cssparser = new CSSParser();
				var cssdoc = cssparser.ParseText(sb.ToString());
			// Directives run before the top-level rule sets, so template elements have already
			// left the document when those selectors run.
			foreach (var directive in cssdoc.Directives) {
				parseDirective(directive, result.Html.DocumentNode);
			}
			positionRuleSets(html, cssdoc, null);
		}

		private void parseDirective(Directive directive, HtmlNode applyToNode) {
			switch (directive.Name) {
				case "@template":
					// With fewer than two terms, the directive only adds a warning and is skipped
					// entirely.
					if (directive.Expression.Terms.Count < 2) {
						result.AddWarning("@Template directive requires two parameters: template ID and selector.");
						break;
					}
					string templateId = directive.Expression.Terms[0].Value;
					var templateFrag = result.Templates.GetNewTemplate(templateId);
					string selector = directive.Expression.Terms[1].Value;
					var templateElems = result.Html.DocumentNode.QuerySelectorAll(selector).ToList();
					// Matched elements move from the page into the template fragment, out of reach
					// of later document selectors.
					foreach (var elem in templateElems) {
						elem.ParentNode.RemoveChild(elem);
						templateFrag.AppendChild(elem);
					}
					foreach (Directive d in directive.Directives) {
						// Nested @if blocks apply to the template fragment, not the page.
						if (d.Name == "@if") parseDirective(d, templateFrag);
						else result.AddWarning("Only @if directives allowed inside @template directive.");
					}
					// Rule sets written directly in the template match only inside its fragment
					// and carry no condition.
					positionRuleSets(templateFrag, directive, null);
					break;
				case "@if":
					if (directive.Expression.Terms.Count < 1) {
						result.AddWarning("@if directive requires a condition.");
						break;
					}
					string condition = directive.Expression.Terms[0].Value;
					foreach (Directive d in directive.Directives) {
						throw new NotImplementedException("Sub-directives inside @if not yet implemented.");
					}
					// Rule sets under @if carry its first term as their condition, which is stored
					// here, not evaluated.
					positionRuleSets(applyToNode, directive, condition);
					break;
				default:
					result.AddWarning("Directive '" + directive.Name + "' not found.");
					break;
			}
		}

		private void positionRuleSets(HtmlNode doc, BoneSoft.CSS.IRuleSetContainer rulesetsContainer, string condition) {
			foreach (RuleSet rs in rulesetsContainer.RuleSets) {
				// A rule set's selectors are joined into one comma-separated group, the same
				// string that ElementDeclarationList stores as Selector.
				var elems = doc.QuerySelectorAll(string.Join(", ", rs.Selectors.Select(s => s.ToString()).ToArray()));
				if (elems.FirstOrDefault() == null) result.AddWarning("Selector matches no elements: " + string.Join(", ", rs.Selectors.Select(s => s.ToString()).ToArray()));
				foreach (HtmlNode elem in elems) {
					ElementDeclarationList eDeclarationList;
					// A first match creates a list, and the attribute takes the list's future
					// index: with 3 lists already present, the element gets "3" and the new list
					// lands at position 3.
					if (elem.Attributes[elemRulesetAttrName] == null) {
						eDeclarationList = new ElementDeclarationList();
						eDeclarationList.Add(rs, condition);
						elem.Attributes.Prepend(doc.OwnerDocument.CreateAttribute(elemRulesetAttrName, result.ElementDeclarations.Count.ToString()));
						result.ElementDeclarations.Add(eDeclarationList);
					} else {
						// Later matches append to the existing list found through that index.
						eDeclarationList = result.ElementDeclarations[elem.GetAttributeValue(elemRulesetAttrName, -1)];
						eDeclarationList.Add(rs, condition);
					}
				}
			}
		}

		private void callCommands() {
			var elems =
				result.Html.DocumentNode.QuerySelectorAll("*[" + elemRulesetAttrName + "]")
				.Union(result.Templates.QuerySelectorAll("*[" + elemRulesetAttrName + "]")).ToList(); //Union is critical; otherwise inner elements get evaluated twice
			foreach (var elem in elems) {
				int eDeclarationIndex = elem.GetAttributeValue(elemRulesetAttrName, -1);
				// Declarations reach the handler in positioning order, so directive rules come
				// before top-level rules for the same element.
				foreach (ElementDeclaration eDeclaration in result.ElementDeclarations[eDeclarationIndex]) {
					string command = eDeclaration.Name.ToLower().Trim();
					try {
						// A false return means no command handled the declaration; it is recorded
						// as a warning and parsing continues.
						if (!declarationHandler.Handle(elem, eDeclaration, result)) {
							result.AddWarning(String.Format("Command '{0}' not found at parse time.", command));
						}
					} catch {
						throw;
					}
				}
			}

			// When all commands are done, a marker naming the Debugger renderer type is appended
			// to the body.
			CommandHelpers.AppendMarkerElement(result.Html.DocumentNode.QuerySelector("body"), typeof(Prilavik.Vss.Renderers.General.Debugger).FullName, null);
		}
	}
}
