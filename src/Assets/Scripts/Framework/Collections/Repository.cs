namespace Framework.Common.Collections
{
    // The user's collections by their ids.
    public class Repository : ItemCollection<string, IHaveID<string>>
    {
    }
}
