// Stand-in for the maker's common tracing library, which can't be had here: it writes each
// message and exception to System.Diagnostics.Trace.
using System;
using System.Diagnostics;

namespace Galdalin.CommonLibrary.Tracing
{
    public static class GaldalinTrace
    {
        public static void WriteLine(string message)
        {
            Trace.WriteLine(message);
        }

        public static void WriteException(Exception ex)
        {
            Trace.WriteLine(ex.ToString(), "Error");
        }
    }
}
