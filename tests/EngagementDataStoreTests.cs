/*
 * xUnit tests that drive EngagementDataStore through its loaders, typed getters, key lookup, and
 * the BaseDREDataStore GetData used by the data retrieval engine. Small nested classes implement
 * the binder and parameter interfaces with settable properties. GetDREData builds the
 * engagement-side request, and Traced captures Trace output so tests can check what a call logged.
 * The tests share the process-wide CommonFunctions statics and Trace listeners, so they stay in
 * one class and run one at a time.
 */
using Galdalin.KnowledgeCoach.EngagementData;
using Galdalin.KnowledgeCoach.Interface;
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Galdalin.KnowledgeCoach.EngagementData.Tests
{
    // CommonFunctions and Trace are process-wide; xunit runs the tests of one class one at a
    // time, so all tests stay in this class.
    public class EngagementDataStoreTests
    {
        class Binder : IBinderDataStore
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Path { get; set; }
        }

        class Parameters : IDREParameters
        {
            public string BinderId { get; set; }
            public DataSourceModel DataSourceModel { get; set; }
        }

        /// <summary>
        /// Wraps the key in a DataSourceModel and SourcePath, then calls GetData with no extra
        /// string parameters.
        /// </summary>
        static IDREData GetDREData(BaseDREDataStore store, string binderID, string bindingDataKey)
        {
            var model = new DataSourceModel { SourcePath = new SourcePath { BindingDataKey = bindingDataKey } };
            return store.GetData(new Parameters { BinderId = binderID, DataSourceModel = model });
        }

        /// <summary>
        /// Collects into a string whatever the action writes to Trace; the listener is removed in
        /// finally so it does not linger into later tests, even if the action throws.
        /// </summary>
        static string Traced(Action action)
        {
            var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                action();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            return writer.ToString();
        }

        [Fact]
        public void SetEngagementData_ReadsKnownNamesAtAnyDepth()
        {
            // Names differ in case, one has surrounding spaces, and several sit inside a nested
            // element, so matching must be case-insensitive, trimmed and at any depth; "other" is
            // no known name, so a lookup without a binder returns null.
            const string xml = "<e><data name='LoggedInUserID' value='u1'/><data name='logoncomputername' value='PC1'/>"
                + "<s><data name=' DisplaySignOffDate ' value='false'/><data name='issharedfileroom' value='true'/>"
                + "<data name='usecfr' value='true'/><data name='other' value='x'/></s></e>";
            var store = new EngagementDataStore();

            store.SetEngagementData(xml);

            Assert.Equal("u1", store.GetLoggedInUserID("B1"));
            Assert.False(store.GetDisplaySignOffDate("B1"));
            Assert.Equal("u1", CommonFunctions.LoggedInUserID);
            Assert.Equal("PC1", CommonFunctions.LoggedComputerName);
            Assert.True(CommonFunctions.IsSharedFileRoom);
            Assert.True(CommonFunctions.UseCFR);
            // The whole engagement XML string is kept under the key "engagementinformationxml".
            Assert.Equal(xml, store.GetData(null, "engagementinformationxml").Value);
            Assert.Null(store.GetData(null, "other"));
        }

        [Fact]
        public void SetBinderData_BinderValueWinsAndOnlyDirectChildrenAreRead()
        {
            var store = new EngagementDataStore();
            store.SetEngagementData("<e><data name='displaynainitial' value='false'/></e>");

            // The binder's true overrides the engagement false for B1 only, B2 falls back to the
            // engagement value, and binderpath inside nested x is ignored, leaving an empty
            // string.
            store.SetBinderData("B1", "<b><data name='DisplayNAInitial' value='true'/><data name=' FileRoomGuid ' value='G1'/><x><data name='binderpath' value='P'/></x></b>");

            Assert.True(store.GetDisplayNAInitial("B1"));
            Assert.False(store.GetDisplayNAInitial("B2"));
            Assert.Equal("G1", store.GetLFRGuid("B1"));
            Assert.Equal(string.Empty, store.GetBinderPath("B1"));
        }

        [Fact]
        public void SetBinderData_BadXmlIsCaughtAndTraced()
        {
            var store = new EngagementDataStore();

            // Malformed XML does not throw out of SetBinderData; the XmlException is written to
            // Trace instead.
            string trace = Traced(() => store.SetBinderData("B1", "<b><data"));

            Assert.Contains("XmlException", trace);
        }

        [Fact]
        public void EnsureMinimumBinderData_FillsEmptyNameAndPathWithTrailingBackslash()
        {
            var store = new EngagementDataStore();

            // "C:\Binders\A" gains a trailing backslash, while "C:\Binders\T\" already ends in one
            // and stays as it is.
            store.EnsureMinimumBinderData(new Binder { ID = "B1", Name = "Audit", Path = @"C:\Binders\A" });
            store.EnsureMinimumBinderData(new Binder { ID = "B2", Name = "Tax", Path = @"C:\Binders\T\" });

            Assert.Equal("Audit", store.GetData("B1", "bindername").Value);
            Assert.Equal(@"C:\Binders\A\", store.GetBinderPath("B1"));
            Assert.Equal(@"C:\Binders\T\", store.GetBinderPath("B2"));
        }

        [Fact]
        public void EnsureMinimumBinderData_KeepsNameAndPathFromBinderXml()
        {
            var store = new EngagementDataStore();
            store.SetBinderData("B1", "<b><data name='bindername' value='Loaded'/><data name='binderpath' value='D:\\Loaded\\'/></b>");

            // Name and path already loaded from binder XML are not replaced by the binder object's
            // values.
            store.EnsureMinimumBinderData(new Binder { ID = "B1", Name = "Audit", Path = @"C:\Binders\A" });

            Assert.Equal("Loaded", store.GetData("B1", "bindername").Value);
            Assert.Equal(@"D:\Loaded\", store.GetBinderPath("B1"));
        }

        [Fact]
        public void EnsureMinimumBinderData_SkipsNullNameAndPath()
        {
            var store = new EngagementDataStore();

            // Null name and path leave bindername empty and log no exception.
            string trace = Traced(() => store.EnsureMinimumBinderData(new Binder { ID = "B1" }));

            Assert.Equal(string.Empty, store.GetData("B1", "bindername").Value);
            Assert.DoesNotContain("Exception", trace);
        }

        [Fact]
        public void Getters_ReadBinderValuesOrFallBackToDefaults()
        {
            var store = new EngagementDataStore();
            // fileroomguid feeds GetLFRGuid and binderid feeds GetWMBinderGuid.
            store.SetBinderData("B1", "<b><data name='loggedinuserid' value='u2'/><data name='loggedinusername' value='Jane'/>"
                + "<data name='displaynadate' value='false'/><data name='displaydatachangenotification' value='false'/>"
                + "<data name='binderpath' value='P\\'/><data name='fileroomguid' value='G1'/><data name='binderid' value='G2'/></b>");

            Assert.Equal("u2", store.GetLoggedInUserID("B1"));
            Assert.Equal("Jane", store.GetLoggedInUserName("B1"));
            Assert.False(store.GetDisplayNADate("B1"));
            Assert.False(store.GetDisplayDataChangeNotification("B1"));
            Assert.Equal("P\\", store.GetBinderPath("B1"));
            Assert.Equal("G1", store.GetLFRGuid("B1"));
            Assert.Equal("G2", store.GetWMBinderGuid("B1"));

            // B2 has no binder data: the user getters return "<NoData>", DisplayNADate defaults to
            // true, and LFRGuid defaults to empty.
            Assert.Equal("<NoData>", store.GetLoggedInUserID("B2"));
            Assert.Equal("<NoData>", store.GetLoggedInUserName("B2"));
            Assert.True(store.GetDisplayNADate("B2"));
            Assert.Equal(string.Empty, store.GetLFRGuid("B2"));
        }

        [Fact]
        public void TextThatIsNoBool_TurnsEngagementFlagOffButBinderFlagOn()
        {
            var store = new EngagementDataStore();
            store.SetEngagementData("<e><data name='displaydatachangenotification' value='maybe'/></e>");
            store.SetBinderData("B1", "<b><data name='displaysignoffdate' value='maybe'/></b>");

            // For the same text "maybe", the engagement-level flag reads as false while the
            // binder-level flag reads as true.
            Assert.False(store.GetDisplayDataChangeNotification("B1"));
            Assert.True(store.GetDisplaySignOffDate("B1"));
        }

        [Fact]
        public void GetData_CreatesMissingKeyOnlyWithBinder()
        {
            var store = new EngagementDataStore();

            // With a binder, a missing key creates a live entry: setting Value is seen by
            // GetBinderPath, and " b1 "/" BinderPath " find the same object. With a null or empty
            // binder, a missing key returns null.
            IDREData data = store.GetData("B1", "binderpath");
            data.Value = "P";

            Assert.Same(data, store.GetData(" b1 ", " BinderPath "));
            Assert.Equal("P", store.GetBinderPath("B1"));
            Assert.Null(store.GetData(null, "binderpath"));
            Assert.Null(store.GetData(string.Empty, "missing"));
        }

        [Fact]
        public void GetDataForDRE_ReadsByBinderAndBindingDataKey()
        {
            var store = new EngagementDataStore();
            store.SetEngagementData("<e><data name='loggedinuserid' value='u1'/></e>");
            store.SetBinderData("B1", "<b><data name='fileroomguid' value='G1'/></b>");

            Assert.Equal("G1", GetDREData(store, "B1", "FileRoomGuid").Value);
            // Different case in the binding key yields the same created object, and a null binder
            // reads engagement values.
            Assert.Same(GetDREData(store, "B1", "missing"), GetDREData(store, "B1", "MISSING"));
            Assert.Equal("u1", GetDREData(store, null, "LoggedInUserID").Value);
            Assert.Null(GetDREData(store, null, "missing"));
        }

        [Fact]
        public void GetDataForDRE_TrimsBindingDataKeyWithoutBinder()
        {
            var store = new EngagementDataStore();
            store.SetEngagementData("<e><data name='loggedinuserid' value='u1'/></e>");

            // Without a binder, the binding key is trimmed before lookup.
            Assert.Equal("u1", GetDREData(store, null, " LoggedInUserID ").Value);
        }
    }
}
