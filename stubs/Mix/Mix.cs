// Stand-in for the namespace Mix: the game's scripts only name it in a using directive.
namespace Mix
{
    internal static class MixNamespace
    {
    }
}
