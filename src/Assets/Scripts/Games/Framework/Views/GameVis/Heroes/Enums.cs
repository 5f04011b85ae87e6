/*
 * Lists highlight modes for hero map cells: unit ownership and turn status, plus move and attack
 * availability.
 */
namespace GameVis.Heroes
{
    public enum CellHighlightMode
    {
        NotInit,
        Default,
        AllyUnit,
        EnemyUnit,
        CurrentAllyUnit,
        InactiveAllyUnit,
        CurrentEnemyUnit,
        AvailableToMove,
        AvailableToMoveOnly,
        AvailableToAttack
    }
}
