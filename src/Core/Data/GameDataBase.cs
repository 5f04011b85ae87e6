/*
 * Abstract game state that subclasses clone deeply through a MakeClone and CopyParametersTo pair.
 */
using Framework.GameCore.Data.Events;
using Framework.Photon;
using ProtoBuf;


namespace Framework.GameCore.Data
{
    [ProtoContract]
	public abstract class GameDataBase
	{
		public abstract GameDataBase MakeClone();

		protected abstract void CopyParametersTo(GameDataBase target);
    }
}
