// Stand-in for the PathologicalGames plug-in: the game imports its namespace and calls nothing of it.
namespace PathologicalGames
{
    internal static class Namespace { }
}
