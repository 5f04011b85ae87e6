/*
 * Lists game flow event types; UnitManager casts RoundStarted to int to subscribe to new rounds.
 */
namespace Framework.GameCore
{
    public enum BaseGameEventType
    {
        Unknown,
        BattleStarted,
        BattleFinished,
        RoundStarted,
        RoundFinished,
        PlayerTurnStarted,
        PlayerTurnFinished,
        PlayerRoundFinished,
        GameDisposing
    }
}
