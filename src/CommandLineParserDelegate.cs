/*
 * Callback that receives the response file name and the exception raised while reading it.
 */
namespace Vector.DaVinci.Framework.Common
{
  using System;

  public delegate void ComandLineParserDelegate(string filename, Exception e);
}
