/*
 * Generic contract for objects exposing a read-only identifier of type TID.
 */
namespace Framework.Common
{
    public interface IHaveID<TID>
    {
        TID id { get; }
    }
}
