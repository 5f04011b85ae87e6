/*
 * A game simulation that lives on the server rather than locally. It keeps only the battle id and
 * the BattleMediator, and forwards its work to the mediator's server proxy. Start joins the battle
 * through Connect, and AddGameCommand sends commands after checking that they target this battle.
 * Dispose leaves the battle and disposes the simulation's own EventMessenger.
 */
using Framework.Common;
using Framework.GameCore;
using Framework.GameCore.Data;
using Framework.Photon;
using Framework.Photon.Events.Common;
using ClientFramework.App;
using System;

namespace ClientFramework.Battles
{
    public class RemoteGameSimulation : IDisposable, IHaveEvents, IGameSimulation
    {
        private BattleMediator _battleMediator;

        public RemoteGameSimulation(BattleMediator battleMediator, string battleId)
        {
            _battleMediator = battleMediator;
            this.battleId = battleId;
            eventMessenger = new EventMessenger();
        }

        public string battleId { get; private set; }

        public BattleResultBase battleResult
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public bool isDisposed { get; private set; }

        public EventMessenger eventMessenger { get; private set; }

        public void Connect()
        {
            _battleMediator.server.JoinBattle(battleId, OnJoinComplete);
        }

        public GameDataBase GetGameData()
        {
            throw new NotImplementedException();
        }

        public void Start()
        {
            Connect();
        }

        public void Update()
        {
        }

        /// <summary>
        /// A failed join shows a message window whose callback disposes the mediator's current
        /// battle. Once this simulation is disposed, a failure is only logged.
        /// </summary>
        private void OnJoinComplete(bool success, string battleId)
        {
            DebugUtils.Log("RemoteGameSimulation.OnJoinComplete " + success + " " + battleId, DebugType.Net);
            if (!success && !isDisposed)
            {
                ClientApplication.instance.ShowMessageWindow("Битва", "Ошибка подключения к битве", _battleMediator.currentBattle.Dispose);
            }
        }

        public void AddGameCommand(GameCommandBase command, Action<bool> onCompleteCallback)
        {
            // Commands have to carry this battle's room id; on a mismatch the method throws, with
            // the room id and the command in the message, instead of sending the command.
            if (command.roomId != battleId)
            {
                throw new Exception(command.roomId + " " + command);
            }
            _battleMediator.server.SendGameCommand(command, onCompleteCallback);
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            // The flag is set before teardown, so a repeated Dispose returns early and a late
            // OnJoinComplete no longer shows an error window.
            isDisposed = true;
            if (_battleMediator != null)
            {
                _battleMediator.server.LeaveBattle(battleId, null);
                _battleMediator = null;
            }
            if (eventMessenger != null)
            {
                eventMessenger.Dispose();
                eventMessenger = null;
            }
        }
    }
}
