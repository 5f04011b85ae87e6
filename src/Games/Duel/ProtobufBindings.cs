/*
 * Registers the duel types with protobuf-net's default runtime model as subtypes of the shared
 * framework bases. Data typed as a base then serialises and decodes as the duel class. Bind has to
 * run before any of these bases is serialised.
 */
using Framework.Common;
using Framework.GameCore.Data;
using Games.Duel.Core.Data;
using Games.Duel.Core.Data.Commands;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Games.Duel
{
    public static class ProtobufBindings
    {
        public static void Bind()
        {
            // Game
            RuntimeTypeModel.Default[typeof(GameDataBase)]          .AddSubType(3001, typeof(GameData));
            RuntimeTypeModel.Default[typeof(BattleResultBase)]      .AddSubType(3001, typeof(GameResult));
            RuntimeTypeModel.Default[typeof(BattleRulesBase)]       .AddSubType(3001, typeof(BattleRules));
            RuntimeTypeModel.Default[typeof(PlayerDataBase)]        .AddSubType(3001, typeof(PlayerData));
            RuntimeTypeModel.Default[typeof(PlayerTurnResultBase)]  .AddSubType(3001, typeof(PlayerTurnResult));

            // Game commands
            RuntimeTypeModel.Default[typeof(GameCommandBase)].AddSubType(3001, typeof(AttackGameCommand));
            RuntimeTypeModel.Default[typeof(GameCommandBase)].AddSubType(3002, typeof(MoveGameCommand));
            RuntimeTypeModel.Default[typeof(GameCommandBase)].AddSubType(3003, typeof(SurrenderGameCommand));
        }
    }
}
