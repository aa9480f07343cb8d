// Stand-in for Anti-Cheat Toolkit's CodeStage.AntiCheat.ObscuredTypes: the game only names the namespace in a using.
namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class NamespaceDeclaration
    {
    }
}
