/*
 * Collects the declarations that apply to one element by flattening parsed CSS rule sets into one
 * entry per declaration.
 */
using System.Collections.Generic;
using System.Linq;
using BoneSoft.CSS;

namespace Prilavik.Bellevue.Parsing {
	public class ElementDeclarationList : List<ElementDeclaration> {
		public override string ToString() {
			return string.Join(", ", this.Select(d => d.ToString()).ToArray());
		}

		/// <summary>
		/// Every entry from this rule set gets the same comma-joined selector string and the same
		/// condition, and each declaration's term values become its parameters in order.
		/// </summary>
		public void Add(RuleSet ruleset, string condition) {
			string selector = string.Join(", ", ruleset.Selectors.Select(s => s.ToString()).ToArray());
			foreach (var decl in ruleset.Declarations) {
				var ed = new ElementDeclaration() {
					Name = decl.Name,
					Condition = condition,
					Parameters = decl.Expression.Terms.Select(t => t.Value).ToArray(),
					Selector = selector
				};
				this.Add(ed);
			}
		}
	}
}
