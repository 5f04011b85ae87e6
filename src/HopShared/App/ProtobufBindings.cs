/*
 * Registers HopUserData as subtype 2001 of AppUserData in protobuf-net's default model, so user
 * data typed as the base decodes to it. This must run before such data is serialised.
 */
using Games.Duel;
using Games.Duel.Core.Data;
using HopShared.App.Data;
using Framework.Common;
using Framework.GameCore.Data;
using Framework.Photon.Data.Users;
using ProtoBuf;
using ProtoBuf.Meta;

namespace HopShared.App
{
    public static class ProtobufBindings
    {
        public static void Bind()
        {
			// Game
            RuntimeTypeModel.Default[typeof(AppUserData)].AddSubType(2001, typeof(HopUserData));
        }
    }
}
