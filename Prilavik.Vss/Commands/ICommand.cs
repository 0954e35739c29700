/*
 * Declares a command contract that renders the same parameters and data either as an element or as
 * an attribute.
 */
using HtmlAgilityPack;
using Prilavik.Vss;
using Prilavik.Vss.Commands;
using System.Dynamic;

namespace Prilavik.Vss.Commands {
	public interface ICommand {
		void RenderElement(string[] parameters, DataContext data, ViewRenderingContext renderContext);
		void RenderAttribute(string[] parameters, DataContext data, ViewRenderingContext renderContext);
	}
}
