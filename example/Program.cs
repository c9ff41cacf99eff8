/*
 * Reads five command-line arguments, loads an engagement XML file and a binder XML file into one
 * EngagementDataStore, and prints the binder's settings along with the process-wide
 * CommonFunctions values. The store is used through two interfaces: IEngagementData for loading
 * and typed getters, and IDREEngagementData for key lookup. The calls run in a fixed order:
 * engagement data, then binder data, then EnsureMinimumBinderData, then the reads. The program
 * exits with 1 on a wrong argument count or a failed load, and with 0 otherwise.
 */
using Galdalin.KnowledgeCoach.EngagementData;
using Galdalin.KnowledgeCoach.Interface;
using System;
using System.IO;

namespace Galdalin.KnowledgeCoach.Example
{
    /// <summary>
    /// Loads an engagement XML file and a binder XML file into an EngagementDataStore and prints
    /// the binder's settings.
    /// </summary>
    class Program
    {
        /// <summary>
        /// A minimal IBinderDataStore built from the last three arguments; settable properties let
        /// the object initializer fill it.
        /// </summary>
        class Binder : IBinderDataStore
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Path { get; set; }
        }

        static int Main(string[] args)
        {
            // Any count other than five prints the usage line and exits with 1, before any file is
            // read.
            if (args.Length != 5)
            {
                Console.Error.WriteLine("usage: Example <engagement.xml> <binder.xml> <binderID> <binderName> <binderPath>");
                return 1;
            }

            EngagementDataStore store = new EngagementDataStore();
            // Both variables refer to the same store object, so data loaded through one is visible
            // through the other.
            IEngagementData engagementData = store;
            IDREEngagementData dreEngagementData = store;
            Binder binder = new Binder { ID = args[2], Name = args[3], Path = args[4] };
            try
            {
                engagementData.SetEngagementData(File.ReadAllText(args[0]));
                engagementData.SetBinderData(binder.ID, File.ReadAllText(args[1]));
            }
            catch (Exception ex)
            {
                // This catches both a failure to read a file and any exception thrown by the
                // store's loaders.
                Console.Error.WriteLine("Cannot load the XML files: " + ex.Message);
                return 1;
            }
            // Fills in the binder name and path from the arguments where the binder XML supplied
            // none.
            engagementData.EnsureMinimumBinderData(binder);

            Console.WriteLine("LoggedInUserID: " + engagementData.GetLoggedInUserID(binder.ID));
            Console.WriteLine("LoggedInUserName: " + engagementData.GetLoggedInUserName(binder.ID));
            Console.WriteLine("DisplaySignOffDate: " + engagementData.GetDisplaySignOffDate(binder.ID));
            Console.WriteLine("DisplayNAInitial: " + engagementData.GetDisplayNAInitial(binder.ID));
            Console.WriteLine("DisplayNADate: " + engagementData.GetDisplayNADate(binder.ID));
            Console.WriteLine("DisplayDataChangeNotification: " + engagementData.GetDisplayDataChangeNotification(binder.ID));
            Console.WriteLine("BinderPath: " + engagementData.GetBinderPath(binder.ID));
            Console.WriteLine("LFRGuid: " + engagementData.GetLFRGuid(binder.ID));
            Console.WriteLine("WMBinderGuid: " + engagementData.GetWMBinderGuid(binder.ID));
            // The name is read by the lower-case key "bindername" through the key-lookup
            // interface.
            Console.WriteLine("BinderName: " + dreEngagementData.GetData(binder.ID, "bindername").Value);
            // These statics are set as a side effect of SetEngagementData, so they print the
            // loaded engagement values.
            Console.WriteLine("CommonFunctions.LoggedInUserID: " + CommonFunctions.LoggedInUserID);
            Console.WriteLine("CommonFunctions.LoggedComputerName: " + CommonFunctions.LoggedComputerName);
            Console.WriteLine("CommonFunctions.IsSharedFileRoom: " + CommonFunctions.IsSharedFileRoom);
            Console.WriteLine("CommonFunctions.UseCFR: " + CommonFunctions.UseCFR);
            return 0;
        }
    }
}
