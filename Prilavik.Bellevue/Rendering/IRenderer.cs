/*
 * Contracts for renderers that handle a whole element or a single attribute, each given the
 * instruction, the data and the rendering context.
 */
namespace Prilavik.Bellevue.Rendering
{
  public interface INodeRenderer
  {
    void RenderNode(RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext);
  }

  public interface IAttributeRenderer
  {
    void RenderAttribute(string attributeName, RenderingInstruction parameters, DataContext data, ViewRenderingContext renderContext);
  }
}
