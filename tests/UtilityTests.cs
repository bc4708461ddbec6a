/*
 * Checks the string helpers that build text for generated code and the temporary file helper,
 * which gives each instance its own directory under the system temp path and removes it on
 * dispose.
 */
using System.IO;

using Xunit;

namespace Vector.DaVinci.Framework.Common.Tests
{
  public class UtilityTests
  {
    [Fact]
    public void QuoteEscapesOnlyWhenTheStringHoldsAQuote()
    {
      // Null is quoted as an empty pair of quotes.
      Assert.Equal("\"\"", StringUtilities.Quote(null));
      // Without a double quote in the string, the backslash stays as it is.
      Assert.Equal("\"a\\b\"", StringUtilities.Quote("a\\b"));
      // Once a double quote is present, quotes, single quotes, newline, return, tab and backslash
      // are all escaped.
      Assert.Equal("\"say \\\"hi\\\" \\'\\n\\r\\t\\\\\"", StringUtilities.Quote("say \"hi\" '\n\r\t\\"));
    }

    [Fact]
    public void AppendFamilyJoinsPartsForGeneratedCode()
    {
      Assert.Equal("a,b", StringUtilities.AppendWithComma("a", "b"));
      Assert.Equal("a,b,c", StringUtilities.AppendWithComma("a", "b", "c"));
      Assert.Equal("a,b,c,d", StringUtilities.AppendWithComma("a", "b", "c", "d"));
      Assert.Equal("a,b,c,d,e", StringUtilities.AppendWithComma("a", "b", "c", "d", "e"));
      Assert.Equal("a,b,c,d,e,f", StringUtilities.AppendWithComma("a", "b", "c", "d", "e", "f"));
      Assert.Equal("ns::T*", StringUtilities.AppendWithDoubleColonRef("ns", "T"));
      Assert.Equal("p->x", StringUtilities.DeReference("p", "x"));
      Assert.Equal("return a[1];", StringUtilities.AppendReturnWithExpr(StringUtilities.ArrayByIndex("a", "1")));
      Assert.Equal("(<T>)", StringUtilities.InParenthesis(StringUtilities.InAngleBrackets("T")));
    }

    [Fact]
    public void HexIsPaddedAndFirstCharacterCaseChanges()
    {
      // 255 is padded with zeros to four uppercase hex digits.
      Assert.Equal("0x00FF", StringUtilities.AsHex(255, 4));
      // The width is only a minimum, so 0x12345 keeps all five digits with width 2.
      Assert.Equal("0x12345", StringUtilities.AsHex(0x12345, 2));
      Assert.Equal(new[] { "Abc", "A", "aBC", "a" }, new[]
      {
        StringUtilities.FirstCharCapitalized("abc"), StringUtilities.FirstCharCapitalized("a"),
        StringUtilities.FirstCharUncapitalized("ABC"), StringUtilities.FirstCharUncapitalized("A")
      });
    }

    [Fact]
    public void TempFileOwnsANewDirectoryThatDisposeRemoves()
    {
      // Created without using, so that it can be disposed twice below.
      var temp = new TempFile();
      var directory = Path.GetDirectoryName(temp.TempFilePath);
      using (var other = new TempFile())
      {
        // Each instance gets a directory of its own.
        Assert.NotEqual(directory, Path.GetDirectoryName(other.TempFilePath));
      }
      Assert.Equal(Path.TrimEndingDirectorySeparator(Path.GetTempPath()), Path.GetDirectoryName(directory));
      // Only the path is chosen; the file itself is not created.
      Assert.False(File.Exists(temp.TempFilePath));

      File.WriteAllText(temp.TempFilePath, "content");
      Directory.CreateDirectory(Path.Combine(directory, "sub"));
      // Dispose removes the directory with its file and subdirectory, and a second Dispose does
      // not throw.
      temp.Dispose();
      Assert.False(Directory.Exists(directory));
      temp.Dispose();
    }
  }
}
