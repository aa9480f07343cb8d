// Stand-in for Facebook.MiniJSON: the game only names the namespace in a using.
namespace Facebook.MiniJSON
{
    internal static class NamespaceDeclaration
    {
    }
}
