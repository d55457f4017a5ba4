// Stand-in for PoolManager's PoolManager (PathologicalGames): the pools by name; the project uses the types without a using, so they stand in the global namespace.
using System.Collections.Generic;

public static class PoolManager
{
    public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

namespace PathologicalGames
{
    public static class PoolManagerNamespace
    {
    }
}
