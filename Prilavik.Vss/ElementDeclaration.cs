/*
 * Holds one parsed style declaration tied to its selector and optional condition; ToString prints
 * it back in a CSS-like form.
 */
namespace Prilavik.Bellevue.Parsing {
	public class ElementDeclaration {
		public string Condition { get; set; }
		private string _Name;
		/// <summary>
		/// Lowercased on assignment; a null name stays null.
		/// </summary>
		public string Name { get { return _Name; } set { _Name = value == null ? null : value.ToLower(); } }
		public string[] Parameters { get; set; }
		public string Selector { get; set; }
		public override string ToString() {
			return Selector + (Condition == null ? "" : " if("+ Condition + ")") + " { " + Name + ": " + string.Join(" ", Parameters) + " }";
		}
	}
}
