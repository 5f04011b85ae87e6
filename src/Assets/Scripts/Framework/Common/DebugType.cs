/*
 * Lists three debug categories: Default, Net and NetFull.
 */
namespace Framework.Common
{
    public enum DebugType
    {
        Default,
        Net,
        NetFull
    }
}
