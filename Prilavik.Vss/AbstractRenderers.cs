/*
 * Declares renderer contracts for a named attribute or a whole node, each taking parameters, a
 * data context and a rendering context.
 */
using System.Web.Mvc;
using BoneSoft.CSS;
using Prilavik.Vss.Commands;

namespace Prilavik.Vss {
	public interface IAttributeRenderer {
		void RenderAttribute(string attributeName, string[] parameters, DataContext data, ViewRenderingContext renderContext);
	}

	public interface INodeRenderer {
		void RenderNode(string[] parameters, DataContext data, ViewRenderingContext renderContext);
	}
}
