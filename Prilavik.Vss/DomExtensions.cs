/*
 * Declares an empty static helper class and a class holding two private integer fields.
 */
namespace Prilavik.Vss
{
    public static class DomExtensionsHelper
    {
    }

    public class BellevueDomExtensions
    {
        private int Renderer;
        private int RuleSets;
    }
}
