/*
 * Enumerations for bake scope, combine target (scene or prefab) and automatic or user search.
 */
namespace ELVIVEX.SuperLevelOptimizer
{
    public enum BakeType
    {
        FullScene,
        Zonal,
    }

    public enum CombineState
    {
        CombineToScene,
        CombineToPrefab,
    }

    public enum SearchState
    {
        Automatical,
        User,
    }
}
