/*
 * Contract for a disposable, event-raising game simulation: start it, update it, feed it commands
 * with a completion callback that receives a bool, and read its battle id, game data and battle
 * result.
 */
using System;
using Framework.Common;
using Framework.GameCore.Data;

namespace Framework.GameCore
{
    public interface IGameSimulation : IDisposable, IHaveEvents
    {
        string battleId { get; }

        GameDataBase GetGameData();

        BattleResultBase battleResult { get; }

        void Start();

        void Update();

        void AddGameCommand(GameCommandBase commandData, Action<bool> onCompleteCallback);
    }
}
