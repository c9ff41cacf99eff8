namespace Galdalin.KnowledgeCoach.Interface
{
    /// <summary>
    /// What the data retrieval engine asks a store for: the binder and the data source model.
    /// </summary>
    public interface IDREParameters
    {
        string BinderId { get; }
        DataSourceModel DataSourceModel { get; }
    }

    public class DataSourceModel
    {
        public SourcePath SourcePath { get; set; }
    }

    public class SourcePath
    {
        public string BindingDataKey { get; set; }
    }
}
