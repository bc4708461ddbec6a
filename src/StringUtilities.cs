/*
 * Builds code-like strings from parts: quoting with escapes, joining with a separator, subscripts,
 * return statements, brackets, changing the case of the first character, and hex literals. Most
 * joiners delegate to one AppendWith overload per part count, which fills a composite format whose
 * placeholder 0 is the separator. Because the parts are passed as format arguments, braces inside
 * them are copied verbatim and a null part becomes an empty string.
 */
namespace Vector.DaVinci.Framework.Common
{
  using System.Globalization;
  using System;
  using System.Text;

  public static class StringUtilities
  {
    /// <summary>
    /// Generates a string enclosed in quotes. If the string contains a quote, any embedded special characters
    /// are transformed to their C++ character equivalents. E.g. "quote \"" -> "quote \\\""
    /// </summary>
    /// <param name="what">The string that needs quoting.</param>
    /// <returns>The resulting string. Never returns null.</returns>
    public static string Quote(string what)
    {
      if (what == null)
      {
        return "\"\"";
      }

      // Escaping happens only when the text contains a double quote, so backslashes and newlines
      // in quote-free text pass through unchanged.
      if (what.LastIndexOf("\"", StringComparison.Ordinal) >= 0)
      {
        // Backslashes are doubled first so the backslashes added for quotes and control characters
        // are not doubled again: a\"b becomes a\\\"b.
        what = what.Replace("\\", "\\\\");
        what = what.Replace("\"", "\\\"");
        what = what.Replace("'", "\\'");
        what = what.Replace("\n", "\\n");
        what = what.Replace("\r", "\\r");
        what = what.Replace("\t", "\\t");
      }

      var sb = new StringBuilder("");
      sb.AppendFormat("\"{0}\"", what);
      return sb.ToString();
    }

    public static string AppendWith(string first, string second, string between)
    {
      var sb = new StringBuilder();
      // The separator is argument 0 and the parts follow, so AppendWith("a", "b", "::") yields
      // "a::b".
      sb.AppendFormat(CultureInfo.InvariantCulture, "{1}{0}{2}", between, first, second);
      return sb.ToString();
    }

    public static string AppendWith(string first, string second, string third, string between)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(CultureInfo.InvariantCulture, "{1}{0}{2}{0}{3}", between, first, second, third);
      return sb.ToString();
    }

    public static string AppendWith(string first, string second, string third, string fourth, string between)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(CultureInfo.InvariantCulture, "{1}{0}{2}{0}{3}{0}{4}", between, first, second, third, fourth);
      return sb.ToString();
    }

    public static string AppendWith(string first, string second, string third, string fourth, string fifth, string between)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(CultureInfo.InvariantCulture, "{1}{0}{2}{0}{3}{0}{4}{0}{5}", between, first, second, third, fourth, fifth);
      return sb.ToString();
    }

    public static string AppendWith(string first, string second, string third, string fourth, string fifth, string sixth, string between)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(CultureInfo.InvariantCulture, "{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}", between, first, second, third, fourth, fifth, sixth);
      return sb.ToString();
    }

    /// <summary>
    /// AppendWithDot("ns", "Type") yields "ns.Type"; the three-part form puts a dot between each
    /// pair.
    /// </summary>
    public static string AppendWithDot(string first, string second)
    {
      return AppendWith(first, second, ".");
    }

    public static string AppendWithDot(string first, string second, string third)
    {
      return AppendWith(first, second, third, ".");
    }

    /// <summary>
    /// Joins with underscores, so "a", "b" gives "a_b"; the overloads up to six parts behave the
    /// same way.
    /// </summary>
    public static string AppendWithUnderline(string first, string second)
    {
      return AppendWith(first, second, "_");
    }

    public static string AppendWithUnderline(string first, string second, string third)
    {
      return AppendWith(first, second, third, "_");
    }


    public static string AppendWithUnderline(string first, string second, string third, string fourth)
    {
      return AppendWith(first, second, third, fourth, "_");
    }

    public static string AppendWithUnderline(string first, string second, string third, string fourth, string fifth)
    {
      return AppendWith(first, second, third, fourth, fifth, "_");
    }

    public static string AppendWithUnderline(string first, string second, string third, string fourth, string fifth, string sixth)
    {
      return AppendWith(first, second, third, fourth, fifth, sixth, "_");
    }

    /// <summary>
    /// Concatenates with an empty separator, giving "ab" for "a" and "b".
    /// </summary>
    public static string Append(string first, string second)
    {
      return AppendWith(first, second, "");
    }

    public static string Append(string first, string second, string third)
    {
      return AppendWith(first, second, third, "");
    }

    public static string Append(string first, string second, string third, string fourth)
    {
      return AppendWith(first, second, third, fourth, "");
    }

    public static string Append(string first, string second, string third, string fourth, string fifth)
    {
      return AppendWith(first, second, third, fourth, fifth, "");
    }

    /// <summary>
    /// Joins with a single backslash: "dir", "file" gives "dir\file".
    /// </summary>
    public static string AppendWithBackslash(string first, string second)
    {
      return AppendWith(first, second, @"\");
    }

    public static string AppendWithBackslash(string first, string second, string third)
    {
      return AppendWith(first, second, third, @"\");
    }

    /// <summary>
    /// Produces a subscript expression: "arr", "i" gives "arr[i]".
    /// </summary>
    public static string ArrayByIndex(string arrayName, string index)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(CultureInfo.InvariantCulture, "{0}[{1}]", arrayName, index);
      return sb.ToString();
    }

    /// <summary>
    /// Joins with one space: "int", "x" gives "int x".
    /// </summary>
    public static string AppendWithSpace(string first, string second)
    {
      return AppendWith(first, second, " ");
    }

    public static string AppendWithSpace(string first, string second, string third)
    {
      return AppendWith(first, second, third, " ");
    }

    public static string AppendWithSpace(string first, string second, string third, string fourth)
    {
      return AppendWith(first, second, third, fourth, " ");
    }

    public static string AppendWithSpace(string first, string second, string third, string fourth, string fifth)
    {
      return AppendWith(first, second, third, fourth, fifth, " ");
    }

    /// <summary>
    /// Joins with "::", so "Ns", "Name" gives "Ns::Name".
    /// </summary>
    public static string AppendWithDoubleColon(string first, string second)
    {
      return AppendWith(first, second, "::");
    }

    /// <summary>
    /// Adds a trailing '*' after the joined name: "Ns", "Name" gives "Ns::Name*".
    /// </summary>
    public static string AppendWithDoubleColonRef(string first, string second)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(CultureInfo.InvariantCulture, "{0}::{1}*", first, second);
      return sb.ToString();
    }

    /// <summary>
    /// Joins with a comma and no space: "a", "b" gives "a,b".
    /// </summary>
    public static string AppendWithComma(string first, string second)
    {
      return AppendWith(first, second, ",");
    }

    public static string AppendWithComma(string first, string second, string third)
    {
      return AppendWith(first, second, third, ",");
    }

    public static string AppendWithComma(string first, string second, string third, string fourth)
    {
      return AppendWith(first, second, third, fourth, ",");
    }

    public static string AppendWithComma(string first, string second, string third, string fourth, string fifth)
    {
      return AppendWith(first, second, third, fourth, fifth, ",");
    }

    public static string AppendWithComma(string first, string second, string third, string fourth, string fifth, string sixth)
    {
      return AppendWith(first, second, third, fourth, fifth, sixth, ",");
    }

    /// <summary>
    /// Joins with "-&gt;": "p", "field" gives "p-&gt;field".
    /// </summary>
    public static string DeReference(string first, string second)
    {
      return AppendWith(first, second, @"->");
    }

    /// <summary>
    /// Wraps an expression as a statement: "x" gives "return x;".
    /// </summary>
    public static string AppendReturnWithExpr(string expr)
    {
      var sb = new StringBuilder();
      sb.AppendFormat(CultureInfo.InvariantCulture, "return {0};", expr);
      return sb.ToString();
    }

    /// <summary>
    /// Wraps in parentheses: "a + b" gives "(a + b)".
    /// </summary>
    public static string InParenthesis(string expr)
    {
      var sb = new StringBuilder();
      sb.AppendFormat("({0})", expr);
      return sb.ToString();
    }

    public static string InAngleBrackets(string expr)
    {
      var sb = new StringBuilder();
      sb.AppendFormat("<{0}>", expr);
      return sb.ToString();
    }

    /// <summary>
    /// An empty string throws ArgumentOutOfRangeException from Substring, and a null one throws
    /// NullReferenceException; "fooBar" becomes "FooBar", and only the first character changes.
    /// </summary>
    public static string FirstCharCapitalized(string item)
    {
      if (item.Length == 1)
      {
        return item.ToUpperInvariant();
      }
      var head = item.Substring(0, 1);
      var tail = item.Substring(1, item.Length - 1);
      return Append(head.ToUpperInvariant(), tail);
    }

    /// <summary>
    /// Mirrors FirstCharCapitalized with the same empty and null behaviour: "FooBar" becomes
    /// "fooBar".
    /// </summary>
    public static string FirstCharUncapitalized(string item)
    {
      if (item.Length == 1)
      {
        return item.ToLowerInvariant();
      }
      var head = item.Substring(0, 1);
      var tail = item.Substring(1, item.Length - 1);
      return Append(head.ToLowerInvariant(), tail);
    }

    /// <summary>
    /// Generates a string representing the parameter in hexadecimal, prefixed with "0x"
    /// and padded with leading zeros.
    /// </summary>
    /// <param name="number">The number to be converted to hex.</param>
    /// <param name="padding">The minimum string length of the hexadecimal digits.</param>
    /// <returns>Returns a hexadecimal representation of the parameter. Never returns null.</returns>
    [CLSCompliant(false)]
    public static string AsHex(UInt64 number, int padding)
    {
      var sb = new StringBuilder();
      // Conversion.Hex gives upper-case digits without a prefix, and PadLeft only pads, so
      // AsHex(255, 4) is "0x00FF" while AsHex(0x12345, 2) keeps all five digits as "0x12345".
      sb.AppendFormat("0x{0}", Microsoft.VisualBasic.Conversion.Hex(number).PadLeft(padding, '0'));
      return sb.ToString();
    }
  }
}
