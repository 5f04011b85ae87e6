/*
 * Lists highlight modes for duel map cells, such as move and attack targets.
 */
namespace GameVis.Duel
{
    public enum CellHighlightMode
    {
        NotInit,
        Default,
        AvailableToMove,
        AvailableToAttack,
        AvailableToBeingAttacked
    }
}
