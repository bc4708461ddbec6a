/*
 * Prints, for each file given with -f or --file, the schema version read from that file, and
 * reports every problem through one shared error store. Main registers the store as ErrorHandling
 * and hands it to the parser, so parser errors and per-file errors land in the same place. Check
 * fills the Files and Verbose parameters from the tokens and turns unknown, valueless and wrongly
 * counted parameters into errors. Each file is handled on its own, so a failing file adds an error
 * and the loop goes on. The exit code comes from whether the store holds an error at the end.
 */
using System;
using System.Collections.Generic;

using Vector.DaVinci.Framework.Common;

namespace Example
{
  /// <summary>
  /// A small tool that prints the schema version of each XML file given with --file.
  /// </summary>
  public sealed class Program : MainProgramFramework
  {
    public static int Main(string[] args)
    {
      Start("SchemaVersion", "1.0");
      var store = new ToolErrorStore();
      // Setting ErrorHandling to the store lets the exit calls at the end write these same errors
      // to standard error.
      ErrorHandling = store;
      var parser = new ToolCmdLineParser(args, store);
      // Check returns false once any error is stored; files are then skipped, but Verbose is still
      // read from the parsed tokens.
      var valid = parser.Check();
      // Verbose counts as given when at least one true value was added for -v or --verbose.
      var verbose = parser.Verbose.Values.Count > 0;
      if (verbose)
      {
        OutputStartTime();
      }

      if (valid)
      {
        foreach (string file in parser.Files.Values)
        {
          try
          {
            var version = SchemaVersionFinder.FindSchemaVersion(file);
            if (version == null)
            {
              // A null result means the file was read but no fitting schema location was found;
              // this counts as an error and makes the exit code 1.
              store.Error(file + ": no schema version found");
            }
            else
            {
              Tw.WriteLine("{0}: {1}", file, version);
            }
          }
          catch (Exception e)
          {
            var infos = new List<string>();
            // Gathers the non-empty messages of the whole exception chain, including loader
            // exceptions, and joins them with spaces into one error line.
            ErrorUtil.GetAllErrorInfosFromException(e, infos);
            store.Error(file + ": " + string.Join(" ", infos));
          }
        }
      }

      // Failed is true once an error or fatal item is stored, but not for warnings alone; the
      // failing exit returns 1 and the other returns 0.
      return store.Failed() ? ExitProgramWithoutSuccess(verbose, verbose) : ExitProgram(verbose, verbose);
    }
  }

  public sealed class ToolCmdLineParser : AbstractCmdLineParser
  {
    private readonly ToolErrorStore m_store;

    public ToolCmdLineParser(string[] args, ToolErrorStore store)
      : base(args)
    {
      m_store = store;
      // Files takes a value and must occur one or more times; Verbose takes no value and may occur
      // at most once. Check reads the last argument, ExpectsValue, to decide whether the next
      // token is consumed.
      Files = new CommandLineParameterInstance("-f", "--file", CommandLineParameterOccurrenceType.eOneToStar, true);
      Verbose = new CommandLineParameterInstance("-v", "--verbose", CommandLineParameterOccurrenceType.eZeroToOne, false);
    }

    public CommandLineParameterInstance Files { get; private set; }

    public CommandLineParameterInstance Verbose { get; private set; }

    public override bool Check()
    {
      // ParseCmdLine fills Tokens, splitting --name=value forms and reading @file response files.
      // A response file that does not exist is passed over, but one that exists and can't be read
      // reaches this delegate with the exception as context.
      ParseCmdLine((file, e) => m_store.Error("cannot read response file " + file, e));
      var parameters = new[] { Files, Verbose };
      for (var i = 0; i < Tokens.Count; i++)
      {
        // Tokens are compared exactly with both names, so a stray value that follows no
        // value-taking parameter is reported as an unknown parameter.
        var parameter = Array.Find(parameters, p => Tokens[i] == p.Id.ShortName || Tokens[i] == p.Id.LongName);
        if (parameter == null)
        {
          m_store.Error("unknown parameter " + Tokens[i]);
        }
        else if (!parameter.Id.ExpectsValue)
        {
          // Flags add true, so Verbose.Values holds one entry per occurrence.
          parameter.Add(true);
        }
        else if (i + 1 < Tokens.Count)
        {
          // The pre-increment consumes the value, so the loop doesn't read it as a name; for
          // example, the tokens -f and a.xml add a.xml and the loop goes on after it.
          parameter.Add(Tokens[++i]);
        }
        else
        {
          // A value-taking parameter that is the last token has nothing to consume.
          m_store.Error(Tokens[i] + " needs a value");
        }
      }

      foreach (var parameter in parameters)
      {
        // This runs after all tokens are read, so the counts cover every occurrence; with no
        // --file at all, eOneToStar fails and gives "wrong number of --file".
        if (!parameter.MatchesMultiplicity)
        {
          m_store.Error("wrong number of " + parameter.Id.LongName);
        }
      }
      // True only when the store holds no error at all, including errors stored through it before
      // Check.
      return !m_store.Failed();
    }
  }

  public sealed class ToolErrorStore : AbstractErrorRecordStore
  {
    public ToolErrorStore()
      : base(new ToolErrorRecord(), new ToolErrorRecord(), new ToolErrorRecord())
    {
    }

    public void Error(string text, object context = null)
    {
      // A non-null context is wrapped in a one-element array, which ToString then names in
      // parentheses after the text.
      Add(new ToolErrorItem(ErrorSeverityEnum.eError, context == null ? null : new[] { context }, new ErrorTextItem(text)));
    }
  }

  public sealed class ToolErrorRecord : AbstractErrorRecord
  {
    public override AbstractErrorRecordItem NextItem()
    {
      // Each call removes the item it returns from Items, so repeated calls walk through the
      // record.
      return Items.Dequeue();
    }
  }

  public sealed class ToolErrorItem : AbstractErrorRecordItem
  {
    public ToolErrorItem(ErrorSeverityEnum sev, IList<object> context, ErrorTextItem text)
      : base(sev, context, text)
    {
    }

    public override string ToString()
    {
      // ExtractName names the first context entry: an object's AsrPath, an exception's message, or
      // nothing for a plain object. The remaining entries fill the text's placeholders.
      return (Context == null) ? Text.Text : string.Format("{0} ({1})", Text.Text, ExtractName(Context));
    }
  }
}
