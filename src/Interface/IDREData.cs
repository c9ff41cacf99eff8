namespace Galdalin.KnowledgeCoach.Interface
{
    /// <summary>
    /// One value held by a data store for the data retrieval engine.
    /// </summary>
    public interface IDREData
    {
        string Value { get; set; }
    }

    public class BaseDREData : IDREData
    {
        public string Value { get; set; }
    }
}
