/*
 * Lists whole-map highlight modes, including ally unit turn and unit placement.
 */
namespace GameVis.Heroes.Map
{
    public enum MapHighlightMode
    {
        NotInit,
        Default,
        AllyUnitTurn,
        UnitPlacement
    }
}
