namespace Galdalin.KnowledgeCoach.Interface
{
    /// <summary>
    /// Engagement and per-binder settings: the loaders and the per-binder getters.
    /// </summary>
    public interface IEngagementData
    {
        void SetEngagementData(string engagementXML);
        void SetBinderData(string binderID, string binderInfoXML);
        void EnsureMinimumBinderData(IBinderDataStore binderDataStore);

        string GetLoggedInUserID(string binderID);
        string GetLoggedInUserName(string binderID);
        bool GetDisplaySignOffDate(string binderID);
        bool GetDisplayNAInitial(string binderID);
        bool GetDisplayNADate(string binderID);
        bool GetDisplayDataChangeNotification(string binderID);
        string GetBinderPath(string binderID);
        string GetLFRGuid(string binderID);
        string GetWMBinderGuid(string binderID);
    }

    /// <summary>
    /// Engagement data looked up by key for the data retrieval engine.
    /// </summary>
    public interface IDREEngagementData
    {
        IDREData GetData(string binderID, string dataKey);
    }
}
