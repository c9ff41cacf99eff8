namespace Galdalin.KnowledgeCoach.Interface
{
    /// <summary>
    /// A binder as the caller knows it: its ID, name and path.
    /// </summary>
    public interface IBinderDataStore
    {
        string ID { get; }
        string Name { get; }
        string Path { get; }
    }
}
