/*
 * Disposable handle exposing a temporary file's path; TempFile implements it by deleting the
 * file's directory on Dispose.
 */
using System;

namespace Vector.DaVinci.Framework.Common
{
  public interface ITempFile : IDisposable
  {
    string TempFilePath { get; }
  }
}
