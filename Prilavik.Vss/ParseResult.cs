/*
 * Carries what a view parse produces: the loaded HTML, per-element declaration lists, extracted
 * templates, warnings and a duration value.
 */
using System.Collections.Generic;
using System.Web;
using Prilavik.Bellevue.Parsing;
using HtmlAgilityPack;

namespace Prilavik.Bellevue.Parsing {
	public class ParseResult {
		/// <summary>
		/// ViewParser only appends here, so the index an element stores in its applyRules attribute
		/// keeps pointing at its own list.
		/// </summary>
		private List<ElementDeclarationList> _ElementDeclarations = new List<ElementDeclarationList>();
		public List<ElementDeclarationList> ElementDeclarations { get { return _ElementDeclarations; } }
		public HtmlDocument Html { get; set; }

		public long ParseDuration { get; set; }

		private List<string> _Warnings = new List<string>();
		/// <summary>
		/// Exposed read-only; warnings are added through AddWarning.
		/// </summary>
		public IEnumerable<string> Warnings { get { return _Warnings; } }

		private Vss.TemplateContainer _Templates = new Vss.TemplateContainer();
		public Vss.TemplateContainer Templates { get { return _Templates; } }

		public void AddWarning(string warning) {
			_Warnings.Add(warning);
		}
	}
}
