/*
 * Lists four collection change event kinds with explicit consecutive integer values.
 */
namespace Framework.Common.Collections
{
    public enum CollectionEvents
    {
        ItemAdded = 20101,
        ItemRemoved = 20102,
        ItemChanged = 20103,
        ValueChanged = 20104
    }
}
