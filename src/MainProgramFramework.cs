/*
 * Static base for console programs. Start records the name, version and process start time, and
 * OutputStartTime prints a banner. ExitProgram or ExitProgramWithoutSuccess print queued errors
 * and warnings from ErrorHandling to standard error and return exit code 0 or 1. All state is
 * static and shared across the process, so Start has to run before any banner or timing output.
 */
using System;
using System.IO;

using CultureInfo = System.Globalization.CultureInfo;

namespace Vector.DaVinci.Framework.Common
{
  public abstract class MainProgramFramework
  {
    protected static void Start(string programName, string programVersion)
    {
      StartTime = System.Diagnostics.Process.GetCurrentProcess().StartTime;
      ProgramName = programName;
      ProgramVersion = programVersion;
    }

    protected static void OutputStartTime()
    {
      Tw.WriteLine(GetProcessTimeStamp(StartTime, ProgramSymbols.Started));
      Tw.WriteLine();
    }

    private static string GetProcessTimeStamp(System.DateTime time, string hint)
    {
      var programStamp = new System.Text.StringBuilder();
      programStamp.AppendFormat(CultureInfo.InvariantCulture, "{0}", ProgramName);
      programStamp.AppendFormat(CultureInfo.InvariantCulture, " (V{0}) {1} ", ProgramVersion, hint);
      // Each time field is zero-padded to two digits, giving a stamp shaped like name (Vversion)
      // started at HH:MM:SS YYYY-MM-DD.
      programStamp.AppendFormat(CultureInfo.InvariantCulture, "{0,2:D2}", time.Hour);
      programStamp.AppendFormat(CultureInfo.InvariantCulture, ":{0,2:D2}", time.Minute);
      programStamp.AppendFormat(CultureInfo.InvariantCulture, ":{0,2:D2}", time.Second);
      programStamp.AppendFormat(CultureInfo.InvariantCulture, " {0}", time.Year);
      programStamp.AppendFormat(CultureInfo.InvariantCulture, "-{0,2:D2}", time.Month);
      programStamp.AppendFormat(CultureInfo.InvariantCulture, "-{0,2:D2}", time.Day);
      return programStamp.ToString();
    }

    protected static int ExitProgramWithoutSuccess(bool verbose, bool outputTimeStamp)
    {
      OutputMessages(verbose, outputTimeStamp);
      return 1;
    }

    protected static int ExitProgram(bool verbose, bool outputTimeStamp)
    {
      OutputMessages(verbose, outputTimeStamp);
      return 0;
    }

    private static void OutputMessages(bool verbose, bool outputTimeStamp)
    {
      if (ErrorHandling == null)
      {
        return;
      }

      // Counts are taken before draining, since each NextError or NextWarning lowers them, so the
      // summary reports the original numbers; information items are never printed.
      var errorsReported = ErrorHandling.NumberOfErrors;
      var warningsReported = ErrorHandling.NumberOfWarnings;

      // The loop ends only if NextError removes the item from the store; each item is printed
      // through its ToString.
      while ((ErrorHandling != null) && (ErrorHandling.NumberOfErrors > 0))
      {
        Complain(ErrorHandling.NextError().ToString());
      }

      while ((ErrorHandling != null) && (ErrorHandling.NumberOfWarnings > 0))
      {
        Complain(ErrorHandling.NextWarning().ToString());
      }

      // The summary line and elapsed time appear only in verbose mode; outputTimeStamp is ignored
      // otherwise.
      if (!verbose)
      {
        return;
      }

      Tw.Write(errorsReported.ToString(CultureInfo.InvariantCulture));
      Tw.Write(" error(s), ");
      Tw.Write(warningsReported.ToString(CultureInfo.InvariantCulture));
      Tw.WriteLine(" warning(s)");

      if (outputTimeStamp)
      {
        OutputTimeConsumption();
      }
    }

    private static void OutputTimeConsumption()
    {
      // Elapsed time is measured from the process start, so it includes time spent before Start
      // was called.
      System.DateTime endTime = System.DateTime.Now;
      Tw.WriteLine();
      Tw.WriteLine(GetProcessTimeStamp(endTime, ProgramSymbols.Stopped));
      Tw.WriteLine();
      Tw.Write("Time consumption: ");
      Tw.WriteLine(endTime - StartTime);
    }

    /// <summary>
    /// Unlike ErrorUtil.Complain, an empty why still prints, so two empty strings give two blank
    /// lines.
    /// </summary>
    private static void Complain(string why, string what = "")
    {
      TextWriter errorWriter = Console.Error;
      errorWriter.WriteLine(why);
      errorWriter.WriteLine(what);
      errorWriter.Flush();
    }

    protected static TextWriter Tw
    {
      get
      {
        return m_tw;
      }
    }

    protected static AbstractErrorRecordStore ErrorHandling { get; set; }

    private static System.DateTime StartTime { get; set; }

    private static string ProgramName { get; set; }

    private static string ProgramVersion { get; set; }

    private static readonly TextWriter m_tw = Console.Out;
  }

  internal static class ProgramSymbols
  {
    internal static string Started
    {
      get { return "started at"; }
    }
    internal static string Stopped
    {
      get { return "stopped at"; }
    }
  }
}
