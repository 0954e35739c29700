/*
 * Lets a Vss handler act on one element declaration found for an HTML node.
 */
using HtmlAgilityPack;
using Prilavik.Bellevue.Parsing;

namespace Prilavik.Vss.Commands
{
    public interface IDeclarationHandler
    {
        bool Handle(HtmlNode node, ElementDeclaration declr, ParseResult parseResult);
    }
}
