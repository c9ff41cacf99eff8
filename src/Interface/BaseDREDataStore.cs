namespace Galdalin.KnowledgeCoach.Interface
{
    /// <summary>
    /// A store that the data retrieval engine reads values from.
    /// </summary>
    public abstract class BaseDREDataStore
    {
        public abstract IDREData GetData(IDREParameters dreParameters, params string[] arrParameters);
    }
}
