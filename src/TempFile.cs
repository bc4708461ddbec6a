using System;
using System.IO;

namespace Vector.DaVinci.Framework.Common
{
  /// <summary>
  /// Each instance owns its own new directory under the temp path; disposing deletes that directory
  /// with all its content.
  /// </summary>
  public sealed class TempFile : ITempFile
  {
    public TempFile()
    {
      // The Chances that we get a name clash e.g. with a build from another user are
      // pretty low, but it's more robust to check if the generated name already
      // exists.
      var uniquePath = Path.Combine(Path.GetTempPath(), string.Format("DV_{0}", Path.GetFileNameWithoutExtension(Path.GetRandomFileName())));

      var sequenceNumber = 0;

      // Suffixes are appended cumulatively, so repeated clashes give names like DV_x_0_1.
      while (Directory.Exists(uniquePath))
      {
        uniquePath = string.Format("{0}_{1}", uniquePath, sequenceNumber++);
      }
      var tempDirectory = Directory.CreateDirectory(uniquePath);
      // Only the path is produced; the file itself is not created here.
      TempFilePath = Path.Combine(tempDirectory.FullName, Path.GetRandomFileName());
    }

    ~TempFile()
    {
      Dispose(false);
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The same cleanup runs from Dispose and the finalizer; the flag makes repeated calls do
    /// nothing.
    /// </summary>
    void Dispose(bool disposing)
    {
      if (this.m_disposed)
      {
        return;
      }

      // Remove the TEMP folder and its content if it exists.
      var currentTempDirectory = Path.GetDirectoryName(TempFilePath);
      if (!string.IsNullOrEmpty(currentTempDirectory) && Directory.Exists(currentTempDirectory))
      {
        try
        {
          Directory.Delete(currentTempDirectory, true);
        }
        catch (Exception e)
        {
          // We do not want to throw in Dispose.
          // Quoting from "Microsoft Framework Design Guidelines"
          // "Do not throw an exception in a Finalizer. This forces the CLR to shut down the process, and finalization of other objects
          // will not be executed, resulting in resource leaks."
          Console.Error.WriteLine("Fatal error: {0}", e.Message);
        }
      }

      this.m_disposed = true;
    }

    public string TempFilePath { get; private set; }

    private bool m_disposed;
  }
}
