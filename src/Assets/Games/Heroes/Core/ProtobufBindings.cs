/*
 * Registers this game's concrete data classes as subtypes of the framework's base types in
 * protobuf-net's default model, so that values held through a base reference serialize and
 * deserialize as the right class. Bind has to run before any of these base types goes through the
 * serializer, because a payload's subtype tag can only be resolved through these registrations.
 * Tags are scoped per base type. That is why 2001 recurs across different bases, while the
 * commands under GameCommandBase take 2001 to 2005.
 */
using Framework.GameCore.Data;

namespace Games.Heroes
{
    public static class ProtobufBindings
    {
        public static void Bind()
        {
            #region GameEventBase

            // The round-finished event class comes from the shared Games.Common namespace, not
            // from this game's data.
            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(GameEventBase)]
                .AddSubType(2001,
                    typeof (Games.Common.Data.Events.PlayerRoundFinishedGameEvent));

            #endregion
            
            #region GameData

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(GameDataBase)]
                .AddSubType(2001, typeof (Games.Heroes.Core.Data.GameData));

            #endregion

            #region GameResult

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(BattleResultBase)]
                .AddSubType(2001, typeof(Games.Heroes.Core.Data.GameResult));

            #endregion

            #region BattleRuleSet

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(BattleRulesBase)]
                .AddSubType(2001, typeof(Games.Heroes.Core.Data.BattleRules));

            #endregion

            #region BattleDescription

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(Framework.Photon.Data.Battle.BattleDescriptionBase)]
                .AddSubType(2001, typeof (Games.Heroes.Core.Data.BattleDescription));

            #endregion

            #region Player

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(PlayerDataBase)]
                .AddSubType(2001, typeof (Games.Heroes.Core.Data.PlayerData));

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(PlayerTurnResultBase)]
                .AddSubType(2001, typeof (Games.Heroes.Core.Data.PlayerTurnResult));

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(Framework.Photon.Data.Battle.PlayerDescriptionBase)]
                .AddSubType(2001, typeof (Games.Heroes.Core.Data.PlayerDescription));

            #endregion

            #region GameCommand

            // Each command subtype needs its own tag under GameCommandBase. Changing a tag changes
            // the wire format, so data written with the old number no longer maps to this class.
            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(GameCommandBase)]
                .AddSubType(2001,
                    typeof (Games.Heroes.Core.Data.Commands.EndTurnGameCommand));

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(GameCommandBase)]
                .AddSubType(2002,
                    typeof (Games.Heroes.Core.Data.Commands.PlaceUnitGameCommand));

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(GameCommandBase)]
                .AddSubType(2003,
                    typeof (Games.Heroes.Core.Data.Commands.SurrenderGameCommand));

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(GameCommandBase)]
                .AddSubType(2004,
                    typeof (Games.Heroes.Core.Data.Commands.UnitDefendGameCommand));

            ProtoBuf.Meta.RuntimeTypeModel.Default[typeof(GameCommandBase)]
                .AddSubType(2005,
                    typeof (Games.Heroes.Core.Data.Commands.UnitTurnGameCommand));
            #endregion
        }
    }
}
