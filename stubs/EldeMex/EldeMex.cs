// Stand-in for the EldeMex namespace: the game only names it in a using.
namespace EldeMex
{
    internal static class NamespaceDeclaration
    {
    }
}
