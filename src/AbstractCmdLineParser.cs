/*
 * Expands the program's arguments into a flat token list that derived parsers read through Tokens
 * after calling ParseCmdLine, and then validate in Check. An argument starting with "@" names a
 * response file whose lines are split and fed to the shared Lexer; any other argument is lexed as
 * given. Out-of-memory or I/O exceptions while reading a response file go to the report callback
 * instead of escaping, and a response file that does not exist is skipped without a report.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Vector.DaVinci.Framework.Common
{
  public abstract class AbstractCmdLineParser
  {
    protected AbstractCmdLineParser(string[] args)
    {
      Lexer = new Lexer();
      Args = args;
    }

    protected void ParseCmdLine(ComandLineParserDelegate report)
    {
      Tokens = new List<string>();
      foreach (string cmdLineParm in Args)
      {
        if (cmdLineParm.StartsWith("@", StringComparison.OrdinalIgnoreCase))
        {
          var argsFileName = cmdLineParm.Substring(1);
          if (File.Exists(argsFileName))
          {
            try
            {
              using (var sr = new StreamReader(argsFileName))
              {
                string line;
                // read file items (at most one CLI parameter per line) and hand them one after another to the lexer
                while ((line = sr.ReadLine()) != null)
                {
                  // we put extra seperation characters between each line, in case '"' is used to extract file names
                  // containing spaces.
                  if (line.Contains(@""""))
                  {
                    // On a line containing a quote, only '"' separates items, so text outside
                    // quotes is not split at spaces: -a -b "my file" gives the tokens "-a -b" and
                    // "my file" once the Lexer trims each piece.
                    string[] tokens = line.Split('"');
                    foreach (string item in tokens)
                    {
                      Lexer.Lex(item);
                    }
                  }
                  else
                  {
                    // Runs of spaces or tabs yield empty pieces, which the Lexer turns into no
                    // token.
                    var lexArgs = line.Split(' ', '\t');
                    foreach (var item in lexArgs)
                    {
                      Lexer.Lex(item);
                    }
                  }
                }
              }
            }
            catch (OutOfMemoryException outOfMemoryException)
            {
              report(argsFileName, outOfMemoryException);
            }
            catch (IOException ioException)
            {
              report(argsFileName, ioException);
            }
          }
        }
        else
        {
          Lexer.Lex(cmdLineParm);
        }
      }
      // The Lexer keeps its tokens between calls, so Tokens holds everything lexed since
      // construction, not only this call's input.
      Tokens.AddRange(Lexer.Tokens);
    }

    public abstract bool Check();

    private Lexer Lexer { get; set; }

    private string[] Args { get; set; }

    protected List<string> Tokens { get; private set; }
  }
}
