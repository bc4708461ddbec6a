/*
 * Collects diagnostics by severity and formats their text. An error record item carries a
 * severity, a context object and an ErrorTextItem whose text is a composite format string filled
 * from further context values. The store routes each item into one of three records (errors,
 * warnings or information) and returns items through NextItem, whose behaviour subclasses define.
 * ErrorUtil writes complaints to standard error and flattens exception chains into message lists.
 */
namespace Vector.DaVinci.Framework.Common
{
  using System.Reflection;
  using System;
  using System.Collections.Generic;
  using System.IO;

  using Trace = System.Diagnostics.Trace;

  public enum ErrorSeverityEnum
  {
    eNothing,
    eFatal,
    eError,
    eWarning,
    eInformation
  }

  public abstract class AbstractErrorRecordItem
  {
    /// <summary>
    /// The first context entry becomes Context; each later entry is converted to a string and added
    /// to Text as a format argument, so text "Missing {0} in {1}" with context [node, "A", "B"]
    /// reads "Missing A in B".
    /// </summary>
    protected AbstractErrorRecordItem(ErrorSeverityEnum sev, IList<object> context, ErrorTextItem text)
    {
      Text = text;
      Severity = sev;
      if ((context == null) || (context.Count == 0))
      {
        return;
      }

      if (context.Count > 0)
      {
        Context = context[0];
      }

      for (var index = 1; index < context.Count; index++)
      {
        Text.AddContext(context[index].ToString());
      }
    }

    protected ErrorTextItem Text { get; private set; }

    protected object Context { get; private set; }

    public ErrorSeverityEnum Severity { get; private set; }

    /// <summary>
    /// Returns the value of a public property whose getter is named get_AsrPath, found by
    /// reflection; if the context is an Exception, its Message is returned instead, and "" when
    /// neither applies.
    /// </summary>
    protected static string ExtractName(object context)
    {
      var result = "";
      foreach (PropertyInfo pi in context.GetType().GetProperties())
      {
        MethodInfo getInvoker = pi.GetGetMethod();
        if (getInvoker.Name.Equals("get_AsrPath"))
        {
          result = (string)getInvoker.Invoke(context, null);
          break;
        }
      }

      var e = context as Exception;
      if (e != null)
      {
        return e.Message;
      }

      return string.IsNullOrEmpty(result) ? "" : result;
    }
  }

  public static class ErrorUtil
  {
    /// <summary>
    /// A null or empty why prints nothing, even when what is set; otherwise both go to standard
    /// error on separate lines, so an empty what leaves a blank line.
    /// </summary>
    public static void Complain(string why, string what = "")
    {
      if (string.IsNullOrEmpty(why))
      {
        return;
      }

      TextWriter errorWriter = Console.Error;
      errorWriter.WriteLine(why);
      errorWriter.WriteLine(what);
      errorWriter.Flush();
    }

    /// <summary>
    /// Appends depth first: this exception's message unless it is empty, then the whole inner
    /// chain, then any fusion log lines, then each loader exception of a
    /// ReflectionTypeLoadException with its own chain.
    /// </summary>
    public static void GetAllErrorInfosFromException(Exception e, List<string> errorList)
    {
      if (e == null)
        return;

      if (e.Message.Length > 0)
        errorList.Add(e.Message);

      if (e.InnerException != null)
      {
        GetAllErrorInfosFromException(e.InnerException, errorList);
      }

      if (e is FileLoadException fileLoadException && (null != fileLoadException.FusionLog))
      {
        // If the log uses CRLF line ends, splitting only on '\n' leaves each line with its
        // trailing '\r'.
        string[] strings = fileLoadException.FusionLog.Split(new[] { '\n' });
        errorList.AddRange(strings);
      }

      if (e is FileNotFoundException fileNotFoundException && (null != fileNotFoundException.FusionLog))
      {
        string[] strings = fileNotFoundException.FusionLog.Split(new[] { '\n' });
        errorList.AddRange(strings);
      }
      if (e is ReflectionTypeLoadException typeLoadException)
      {
        foreach (var loaderException in typeLoadException.LoaderExceptions)
          GetAllErrorInfosFromException(loaderException, errorList);
      }
    }
  }

  public abstract class AbstractErrorRecord
  {
    protected AbstractErrorRecord()
    {
      Items = new Queue<AbstractErrorRecordItem>();
    }

    public void AddItem(AbstractErrorRecordItem item)
    {
      if (item == null)
      {
        return;
      }

      Items.Enqueue(item);
    }

    public int NumberOfItems
    {
      get
      {
        return Items.Count;
      }
    }

    protected Queue<AbstractErrorRecordItem> Items { get; private set; }

    /// <summary>
    /// MainProgramFramework loops while the count is positive, so an implementation has to remove
    /// the item it returns.
    /// </summary>
    public abstract AbstractErrorRecordItem NextItem();
  }

  public abstract class AbstractErrorRecordStore
  {
    protected AbstractErrorRecordStore(AbstractErrorRecord errors, AbstractErrorRecord warnings, AbstractErrorRecord information)
    {
      Errors = errors;
      Warnings = warnings;
      Information = information;
    }

    private AbstractErrorRecord Errors { get; set; }
    private AbstractErrorRecord Warnings { get; set; }
    private AbstractErrorRecord Information { get; set; }

    public void Add(AbstractErrorRecordItem item)
    {
      if (item == null)
      {
        return;
      }

      // Fatal and error items share the Errors record, so either one makes Failed true; eNothing
      // has no case and is dropped.
      switch (item.Severity)
      {
        case ErrorSeverityEnum.eFatal:
          Errors.AddItem(item);
          break;

        case ErrorSeverityEnum.eError:
          Errors.AddItem(item);
          break;

        case ErrorSeverityEnum.eWarning:
          Warnings.AddItem(item);
          break;

        case ErrorSeverityEnum.eInformation:
          Information.AddItem(item);
          break;
      }
    }

    public AbstractErrorRecordItem NextError()
    {
      return Errors.NextItem();
    }

    public AbstractErrorRecordItem NextWarning()
    {
      return Warnings.NextItem();
    }

    public AbstractErrorRecordItem NextInformation()
    {
      return Information.NextItem();
    }

    public int NumberOfErrors
    {
      get
      {
        return Errors.NumberOfItems;
      }
    }

    public int NumberOfWarnings
    {
      get
      {
        return Warnings.NumberOfItems;
      }
    }

    public int NumberOfInformation
    {
      get
      {
        return Information.NumberOfItems;
      }
    }

    public bool Failed()
    {
      return NumberOfErrors > 0;
    }
  }

  public sealed class ErrorTextItem
  {
    public ErrorTextItem(string text, string advise = "")
    {
      m_context = new List<object>();
      Text = text;
      Advice = advise;
    }

    /// <summary>
    /// Context is not copied; the copy holds the text as the item formats it.
    /// </summary>
    public ErrorTextItem(ErrorTextItem item)
    {
      m_text = string.Copy(item.Text);
      m_context = new List<object>();
      Advice = item.Advice;
    }

    private string m_text;

    private readonly List<object> m_context;

    public string Advice { get; private set; }

    public string Text
    {
      get
      {
        if ((m_context == null) || (m_context.Count <= 0))
        {
          return m_text;
        }

        var sb = new System.Text.StringBuilder();
        // Once any context has been added, the text is parsed as a format string: a placeholder
        // index above the number of contexts throws FormatException, and literal braces must be
        // doubled.
        sb.AppendFormat(m_text, Context);
        return sb.ToString();
      }
      private set
      {
        m_text = value;
      }
    }

    public void AddContext(string context)
    {
      m_context.Add(context);
    }

    object[] Context
    {
      get
      {
        return m_context.ToArray();
      }
    }
  }
}
