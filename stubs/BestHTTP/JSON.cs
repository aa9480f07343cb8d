// Stand-in for BestHTTP's JSON namespace: the game only names it in a using.
namespace BestHTTP.JSON
{
    internal static class NamespaceDeclaration
    {
    }
}
