// Stand-in for the maker's QuaneRen.Globals library: only the members that the library calls.
using System;
using System.Diagnostics;

namespace QuaneRen.Globals
{
   /// <summary>
   /// Writes errors to the trace listeners.
   /// </summary>
   public static class Log
   {
      public static void Write(Exception er, object sender)
      {
         string source = sender == null ? string.Empty : sender.GetType().FullName;
         Trace.WriteLine(string.Format("{0}: {1}", source, er));
      }
   }
}
