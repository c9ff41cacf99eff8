/*
 * Holds engagement and binder settings as IDREData values in one dictionary whose keys are trimmed
 * and upper-cased, either plain names or "<binderID>_<name>" for binder-scoped entries.
 * SetEngagementData(xml) and SetBinderData fill the dictionary from XML through the private
 * SetEngagementData(name, value), and EnsureMinimumBinderData fills empty binder name and path
 * entries. The GetData overloads and the public getters read entries back through the same key
 * format. The getters read the binder-scoped key and fall back to fields that parsing the
 * engagement XML keeps up to date. Every public member except SetEngagementData(xml) catches
 * exceptions, traces them and returns a default.
 */
using Galdalin.CommonLibrary.Tracing;
using Galdalin.KnowledgeCoach.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Galdalin.KnowledgeCoach.EngagementData
{
    /// <summary>
    /// Entries live for the lifetime of the instance. Every write goes through the private
    /// SetEngagementData or the get-or-create path of GetData, so stored keys are always
    /// upper-case.
    /// </summary>
    public class EngagementDataStore : BaseDREDataStore, IDREEngagementData, IEngagementData
    {
        #region "Variables"

        /// <summary>
        /// Maps upper-cased keys to shared IDREData objects. Callers of GetData receive the stored
        /// object itself, so setting its Value changes what later lookups return.
        /// </summary>
        Dictionary<string, IDREData> m_engagementData;
        /// <summary>
        /// These fields are the fallbacks the getters use when no binder-scoped entry exists. The
        /// display flags start as true and the user fields start as "&lt;NoData&gt;" until the
        /// engagement XML is parsed.
        /// </summary>
        public string m_LoggedInUserID { get; set; }
        string m_LoggedInUserName { get; set; }
        bool m_DisplaySignOffDate { get; set; }
        bool m_DisplayNAInitial { get; set; }
        bool m_DisplayNADate { get; set; }
        bool m_DisplayDataChangeNotification { get; set; }


        public EngagementDataStore()
        {

            m_LoggedInUserID   = "<NoData>";
            m_LoggedInUserName = "<NoData>";
            m_DisplayNADate             = true;
            m_DisplayNAInitial          = true;
            m_DisplaySignOffDate        = true; 
            m_DisplayDataChangeNotification = true;

            // initialize the engagement data dictionary

            this.m_engagementData = new Dictionary<string, IDREData>();
        }
        #endregion

        public void SetBinderData(string binderID, string binderInfoXML)
        {
            try
            {
                String strName = string.Empty;
                String strValue = string.Empty;
                if (!String.IsNullOrEmpty(binderInfoXML))
                {
                    // Throws on malformed XML. The catch below then traces it, and any items
                    // stored before the failure stay stored.
                    XElement elem = XElement.Parse(binderInfoXML);
                    IEnumerable<XElement> dataItems = elem.Elements("data");

                    foreach (var dataItem in dataItems)
                    {
                        // Binder entries are keyed as "<binderID>_<name>", which matches the
                        // binder-scoped lookups in GetData and GetEngagementData; the name is
                        // trimmed as they trim it. Only direct "data" children are read, unlike
                        // the Descendants search for engagement XML.
                        strName = binderID + "_" + dataItem.GetAttribute("name").Trim();
                        // A missing name or value attribute is handled by GetAttribute. The name
                        // is combined and trimmed before SetEngagementData upper-cases it, so
                        // binder "B1" with name "binderpath" is stored as "B1_BINDERPATH".
                        strValue = dataItem.GetAttribute("value");
                        SetEngagementData(strName, strValue);
                        GaldalinTrace.WriteLine("Setting Binder Information : Key:" + strName + " Value:" + strValue);
                    }
                }
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Does nothing for a null store or an empty Name or Path. It never overwrites a value that
        /// is already present.
        /// </summary>
        public void EnsureMinimumBinderData(IBinderDataStore binderDataStore)
        {
            try
            {
                if (binderDataStore == null)
                    return;

                IDREData data = null;

                #region "Binder Name"
                if (!string.IsNullOrEmpty(binderDataStore.Name))
                {
                    // For a non-empty ID, GetData creates an empty entry when the key is missing,
                    // so the following null check only fails when ID is empty and no plain
                    // "BINDERNAME" entry exists.
                    data = this.GetData(binderDataStore.ID, "bindername");
                    if ((data != null) && string.IsNullOrEmpty(data.Value))
                        data.Value = binderDataStore.Name;
                }
                #endregion


                #region "Binder Path"
                if (!string.IsNullOrEmpty(binderDataStore.Path))
                {
                    // The path gets a trailing backslash when it lacks one, so "C:\Binders\A" is
                    // stored as "C:\Binders\A\" while "C:\Binders\A\" is kept unchanged.
                    data = this.GetData(binderDataStore.ID, "binderpath");
                    if ((data != null) && string.IsNullOrEmpty(data.Value))
                        data.Value = binderDataStore.Path.EndsWith(@"\") ? binderDataStore.Path : binderDataStore.Path + @"\";
                }
                #endregion

            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
        }


        /// <summary>
        /// Unlike the other public members, this has no catch, so XElement.Parse errors reach the
        /// caller. The raw XML is stored before parsing, so it stays stored even when parsing
        /// fails.
        /// </summary>
        public void SetEngagementData(string engagementXML)
        {
            if (!string.IsNullOrEmpty(engagementXML))
            {
                SetEngagementData("engagementinformationxml", engagementXML);
                XElement elem = XElement.Parse(engagementXML);

                // Descendants finds "data" elements at any depth. Only the names matched in the
                // switch are stored, without a binder prefix; all other items are ignored.
                IEnumerable<XElement> dataItems = elem.Descendants("data");

                foreach (var dataItem in dataItems)
                {

                    // The name is matched after trimming and lower-casing, so " DisplayNADate "
                    // matches "displaynadate". It is stored under its untrimmed name, which
                    // SetEngagementData then trims and upper-cases.
                    switch (dataItem.GetAttribute("name").Trim().ToLower())
                    {
                        case "loggedinuserid":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            // Writes shared state on CommonFunctions that outlives this instance,
                            // then reads the ID back into the field that GetLoggedInUserID uses as
                            // its fallback.
                            CommonFunctions.LoggedInUserID = dataItem.GetAttribute("value");
                            this.m_LoggedInUserID = Interface.CommonFunctions.LoggedInUserID;
                            break;
                        case "displaysignoffdate":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            // An unparseable value is passed to GetBoolSafely with false as its
                            // default. The getters below use true, so the same bad text can yield
                            // different results depending on the path.
                            this.m_DisplaySignOffDate = Interface.CommonFunctions.GetBoolSafely(dataItem.GetAttribute("value"), false);
                            break;
                        case "displaynainitial":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            this.m_DisplayNAInitial = Interface.CommonFunctions.GetBoolSafely(dataItem.GetAttribute("value"), false);
                            break;
                        case "displaydatachangenotification":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            this.m_DisplayDataChangeNotification = Interface.CommonFunctions.GetBoolSafely(dataItem.GetAttribute("value"), false);
                            break;
                        case "displaynadate":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            this.m_DisplayNADate = Interface.CommonFunctions.GetBoolSafely(dataItem.GetAttribute("value"), false);
                            break;
                        case "logoncomputername":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            CommonFunctions.LoggedComputerName = dataItem.GetAttribute("value");
                            break;
                        case "issharedfileroom":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            CommonFunctions.IsSharedFileRoom   = Interface.CommonFunctions.GetBoolSafely(dataItem.GetAttribute("value"), false);
                            break;
                        case "usecfr":
                            SetEngagementData(dataItem.GetAttribute("name"), dataItem.GetAttribute("value"));
                            CommonFunctions.UseCFR             = Interface.CommonFunctions.GetBoolSafely(dataItem.GetAttribute("value"), false);
                            break;
                        default:
                            break;
                    }
                }
            }
        }


        #region "Public Functions"
        /// <summary>
        /// Read the data from the engagement data store
        /// </summary>
        [Obsolete]
        public override IDREData GetData(IDREParameters dreParameters, params string[] arrParameters)
        {
            // Works like GetData(binderID, dataKey), except that the key comes from
            // DataSourceModel.SourcePath.BindingDataKey. It returns null when the parameters,
            // model, path or key are missing.
            try
            {
                IDREData dreValue = null;
                string key = string.Empty;

                if ((dreParameters != null) && (dreParameters.DataSourceModel != null) && (dreParameters.DataSourceModel.SourcePath != null))
                {
                    String strData = dreParameters.DataSourceModel.SourcePath.BindingDataKey;
                    if (!String.IsNullOrEmpty(strData))
                    {
                        if (!String.IsNullOrEmpty(dreParameters.BinderId))
                        {
                            // Both parts are trimmed and upper-cased, so binder " b1 " and key
                            // "BinderName" give "B1_BINDERNAME".
                            key = dreParameters.BinderId.Trim().ToUpper() + "_" + strData.Trim().ToUpper();
                            if (m_engagementData.TryGetValue(key, out dreValue))
                                return dreValue;
                            else
                            {
                                // A missing binder-scoped key is created with an empty value and
                                // returned. Repeated lookups of that key therefore return the same
                                // object.
                                dreValue = new BaseDREData();
                                dreValue.Value = string.Empty;
                                this.m_engagementData.Add(key.Trim().ToUpper(), dreValue);
                                return dreValue;
                            }
                        }
                        else
                        {
                            // Without a binder ID the lookup only reads. A missing key falls
                            // through to the null return and is not created.
                            key = strData.Trim().ToUpper();
                            if (m_engagementData.TryGetValue(key, out dreValue))
                                return dreValue;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return null;
        }
        /// <summary>
        /// A null dataKey throws inside the try, so it is traced and null is returned.
        /// </summary>
        public IDREData GetData(string binderID, string dataKey)
        {
            try
            {
                string key = string.Empty;
                IDREData dreValue = null;

                if (!String.IsNullOrEmpty(binderID))
                {
                    key = binderID.Trim().ToUpper() + "_" + dataKey.Trim().ToUpper();
                    if (m_engagementData.TryGetValue(key, out dreValue))
                        return dreValue;
                    else
                    {
                        dreValue = new BaseDREData();
                        dreValue.Value = string.Empty;
                        this.m_engagementData.Add(key.Trim().ToUpper(), dreValue);
                        return dreValue;
                    }
                }
                else
                {
                    // Unscoped keys such as "ENGAGEMENTINFORMATIONXML" or "USECFR" are found here,
                    // because SetEngagementData(xml) stores them without a binder prefix.
                    key = dataKey.Trim().ToUpper();
                    if (m_engagementData.TryGetValue(key, out dreValue))
                        return dreValue;
                }

            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return null;
        }
        /// <summary>
        /// Returns the binder-scoped "loggedinuserid" entry if present, otherwise the ID from the
        /// last parsed engagement XML, otherwise "&lt;NoData&gt;".
        /// </summary>
        public string GetLoggedInUserID(string binderID)
        {
            try
            {
                return GetEngagementData(binderID, "loggedinuserid", m_LoggedInUserID);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return string.Empty;
        }
        /// <summary>
        /// Falls back to "&lt;NoData&gt;", because only the constructor assigns m_LoggedInUserName
        /// in this class.
        /// </summary>
        public string GetLoggedInUserName(string binderID)
        {
            try
            {
                return GetEngagementData(binderID, "loggedinusername", m_LoggedInUserName);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return string.Empty;
        }

        public bool GetDisplaySignOffDate(string binderID)
        {
            try
            {
                // The fallback flag is turned into "True" or "False" text and parsed back. If the
                // lookup fails inside GetEngagementData, an empty string is passed to
                // GetBoolSafely with true as its default.
                return Interface.CommonFunctions.GetBoolSafely(GetEngagementData(binderID, "displaysignoffdate", this.m_DisplaySignOffDate.ToString()), true);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return true;
        }

        public bool GetDisplayNAInitial(string binderID)
        {
            try
            {
                return Interface.CommonFunctions.GetBoolSafely(GetEngagementData(binderID, "displaynainitial", this.m_DisplayNAInitial.ToString()), true);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return true;
        }

        public bool GetDisplayNADate(string binderID)
        {
            try
            {
                return Interface.CommonFunctions.GetBoolSafely(GetEngagementData(binderID, "displaynadate", this.m_DisplayNADate.ToString()), true);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return true;
        }

        /// <summary>
        /// Returns the binder-scoped path, which EnsureMinimumBinderData writes with a trailing
        /// backslash, or an empty string when none is stored.
        /// </summary>
        public string GetBinderPath(string binderID)
        {
            try
            {
                return GetEngagementData(binderID, "binderpath", string.Empty);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return string.Empty;
        }
        /// <summary>
        /// Only reads "&lt;binderID&gt;_FILEROOMGUID", which SetBinderData can store. The result is
        /// empty when the entry is absent.
        /// </summary>
        public string GetLFRGuid(string binderID)
        {
            try
            {
                return GetEngagementData(binderID, "fileroomguid", string.Empty);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads "&lt;binderID&gt;_BINDERID" from the binder data, not the binderID argument
        /// itself.
        /// </summary>
        public string GetWMBinderGuid(string binderID)
        {
            try
            {
                return GetEngagementData(binderID, "binderid", string.Empty);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Follows the same lookup and fallback chain as GetDisplaySignOffDate, using the
        /// data-change notification flag.
        /// </summary>
        public bool GetDisplayDataChangeNotification(string binderID)
        {
            try
            {
                return Interface.CommonFunctions.GetBoolSafely(GetEngagementData(binderID, "displaydatachangenotification", this.m_DisplayDataChangeNotification.ToString()), true);
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return true;
        }

        #endregion

        #region "Private Functions"


        /// <summary>
        /// Overwrites the Value of an existing entry in place rather than replacing it. Objects
        /// already handed out by GetData therefore see the new value.
        /// </summary>
        private void SetEngagementData(string strName, string strValue)
        {
            try
            {
                IDREData dreValue = null;

                if (m_engagementData == null)
                    m_engagementData = new Dictionary<string, IDREData>();

                // A null name throws here. The exception is traced and nothing is stored.
                strName = strName.Trim().ToUpper();

                if (m_engagementData.TryGetValue(strName, out dreValue))
                {
                    dreValue.Value = strValue;
                }
                else
                {
                    dreValue = new BaseDREData();
                    dreValue.Value = strValue;
                    m_engagementData.Add(strName, dreValue);
                }
                
            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Never creates entries, unlike GetData. A null binderID or key throws inside the try, so
        /// it is traced and an empty string is returned instead of defaultValue.
        /// </summary>
        private string GetEngagementData(string binderID, string key, string defaultValue)
        {
            try
            {
                // This format has to match the key built in SetBinderData and GetData, or stored
                // binder values are never found and the default is always returned.
                string strName = binderID.Trim().ToUpper() + "_" + key.Trim().ToUpper();
                IDREData dreValue = null;

                if (m_engagementData.TryGetValue(strName, out dreValue))
                    return dreValue.Value;
                else
                    return defaultValue;

            }
            catch (Exception ex)
            {
                GaldalinTrace.WriteException(ex);
            }
            return string.Empty;
        }

        #endregion
    }
}
