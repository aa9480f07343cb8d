// Stand-in for the PlayFab SDK namespaces the game only names in a using directive.
namespace PlayFab.MultiplayerModels
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace PlayFab.Events
{
    internal static class NamespaceDeclaration
    {
    }
}

namespace PlayFab.AuthenticationModels
{
    internal static class NamespaceDeclaration
    {
    }
}
