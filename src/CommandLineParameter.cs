/*
 * Describes declared command-line options and collects the values given for them.
 * CommandLineParameterInstance builds a CommandLineParameter, which pairs an occurrence rule with
 * a CommandLineParameterId holding the short and long names, whether a value follows, and the
 * default. Add appends values without any check, and the count is tested against the occurrence
 * rule only when MatchesMultiplicity is read.
 */
using System.Collections.Generic;

namespace Vector.DaVinci.Framework.Common
{
  public sealed class CommandLineParameter
  {
    public CommandLineParameter(string shortName, string longName, CommandLineParameterOccurrenceType occurence, bool expectsValue,
      object defaultValue = null)
    {
      Default = defaultValue;
      Occurrence = occurence;
      Id = new CommandLineParameterId(shortName, longName, expectsValue, Default);
    }

    private object Default { get; set; }

    public CommandLineParameterOccurrenceType Occurrence { get; private set; }

    public CommandLineParameterId Id { get; private set; }
  }

  public sealed class CommandLineParameterId
  {
    public CommandLineParameterId(string shortName, string longName, bool expectsValue, object defaultValue)
    {
      ShortName = shortName;
      LongName = longName;
      DefaultValue = defaultValue;
      ExpectsValue = expectsValue;
    }

    /// <summary>
    /// Without a default this constructor stores an empty string, whereas the instance constructor
    /// without a default passes null, so DefaultValue depends on which path created the id.
    /// </summary>
    public CommandLineParameterId(string shortName, string longName, bool expectsValue)
      : this(shortName, longName, expectsValue, "")
    {
    }

    public string LongName { get; private set; }

    public string ShortName { get; private set; }

    public object DefaultValue { get; private set; }

    public bool ExpectsValue { get; private set; }
  }

  /// <summary>
  /// Allowed value counts, in order: exactly one, zero or one, any number, and one or more;
  /// MatchesMultiplicity maps each to its test.
  /// </summary>
  public enum CommandLineParameterOccurrenceType
  {
    eOne,
    eZeroToOne,
    eZeroToStar,
    eOneToStar
  }

  public sealed class CommandLineParameterInstance
  {
    private readonly CommandLineParameter m_param;

    public List<object> Values { get; private set; }

    public CommandLineParameterInstance(string shortName, string longName, CommandLineParameterOccurrenceType occurrence, bool expectsValue)
      : this(shortName, longName, occurrence, expectsValue, null)
    {
    }

    public CommandLineParameterInstance(string shortName, string longName, CommandLineParameterOccurrenceType occurrence,
      bool expectsValue, object defaultValue)
    {
      m_param = new CommandLineParameter(shortName, longName, occurrence, expectsValue, defaultValue);
      Values = new List<object>();
    }

    public void Add(object item)
    {
      Values.Add(item);
    }

    public CommandLineParameterId Id
    {
      get
      {
        return m_param.Id;
      }
    }

    /// <summary>
    /// Example: an eZeroToOne option given twice holds two values, so Count &lt;= 1 fails and this
    /// returns false; a value outside the enum also yields false.
    /// </summary>
    public bool MatchesMultiplicity
    {
      get
      {
        switch (m_param.Occurrence)
        {
          case CommandLineParameterOccurrenceType.eOne:
            {
              return Values.Count == 1;
            }
          case CommandLineParameterOccurrenceType.eZeroToOne:
            {
              return Values.Count <= 1;
            }
          case CommandLineParameterOccurrenceType.eZeroToStar:
            {
              return true;
            }
          case CommandLineParameterOccurrenceType.eOneToStar:
            {
              return Values.Count >= 1;
            }
          default:
            {
              return false;
            }
        }
      }
    }

    /// <summary>
    /// Non-string values are skipped and duplicates collapse, so the values "a", 3, "a" give a set
    /// holding only "a".
    /// </summary>
    public HashSet<string> StringCollection()
    {
      var group = new HashSet<string>();
      foreach (var item in Values)
      {
        var str = item as string;
        if (str != null)
        {
          group.Add(str);
        }
      }
      return group;
    }
  }
}
