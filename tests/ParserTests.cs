/*
 * Checks the command-line parts: how arguments and response files become tokens and values, how an
 * unreadable response file is reported, how each occurrence type judges a count of values, and how
 * an instance stores its values and definition.
 */
using System.Collections.Generic;
using System.IO;

using Example;
using Xunit;

namespace Vector.DaVinci.Framework.Common.Tests
{
  public class ParserTests
  {
    [Fact]
    public void LexesArgumentsAndResponseFiles()
    {
      using (var temp = new TempFile())
      {
        // The quotes keep "my file.xml" as one token despite its space, and the blanks around
        // --verbose are trimmed.
        File.WriteAllLines(temp.TempFilePath, new[] { "-f \"my file.xml\"", " --verbose " });
        var store = new ToolErrorStore();
        // Only the first equals sign splits a token, so -f=b=c.xml gives b=c.xml, and @missing.rsp
        // names no existing file yet still leaves Check true.
        var parser = new ToolCmdLineParser(new[] { " --file=a.xml ", "-f=b=c.xml", "@" + temp.TempFilePath, "@missing.rsp" }, store);

        Assert.True(parser.Check());
        // Response file values take the place of the @ argument in the order of the values.
        Assert.Equal(new object[] { "a.xml", "b=c.xml", "my file.xml" }, parser.Files.Values);
        Assert.Single(parser.Verbose.Values);
      }
    }

    [Fact]
    public void UnreadableResponseFileReachesTheDelegate()
    {
      using (var temp = new TempFile())
      {
        File.WriteAllText(temp.TempFilePath, "-f a.xml");
        var store = new ToolErrorStore();
        // Holding the file open exclusively makes reading it fail, so the parse reports the
        // failure through the delegate.
        using (new FileStream(temp.TempFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
          Assert.False(new ToolCmdLineParser(new[] { "@" + temp.TempFilePath }, store).Check());
        }

        // One error is the read failure, with the exception message as context, and the other is
        // the --file that then never appears.
        Assert.Equal(2, store.NumberOfErrors);
        Assert.StartsWith("cannot read response file " + temp.TempFilePath + " (The process cannot access", store.NextError().ToString());
        Assert.Equal("wrong number of --file", store.NextError().ToString());
      }
    }

    [Theory]
    [InlineData(CommandLineParameterOccurrenceType.eOne, false, true, false)]
    [InlineData(CommandLineParameterOccurrenceType.eZeroToOne, true, true, false)]
    [InlineData(CommandLineParameterOccurrenceType.eZeroToStar, true, true, true)]
    [InlineData(CommandLineParameterOccurrenceType.eOneToStar, false, true, true)]
    [InlineData((CommandLineParameterOccurrenceType)99, false, false, false)]
    public void MultiplicityFollowsTheOccurrenceType(CommandLineParameterOccurrenceType occurrence, bool none, bool one, bool two)
    {
      // Records MatchesMultiplicity before each Add, that is for 0, 1 and 2 values; the unknown
      // occurrence value 99 matches no count.
      var instance = new CommandLineParameterInstance("-x", "--x", occurrence, true);
      var matches = new List<bool>();
      for (var count = 0; count < 3; count++)
      {
        matches.Add(instance.MatchesMultiplicity);
        instance.Add("value");
      }

      Assert.Equal(new[] { none, one, two }, matches);
    }

    [Fact]
    public void StringCollectionKeepsEachStringOnceAndIdCarriesTheDefinition()
    {
      var instance = new CommandLineParameterInstance("-o", "--out", CommandLineParameterOccurrenceType.eZeroToStar, true, "a.out");
      foreach (var value in new object[] { "a", 1, "b", "a", true })
      {
        instance.Add(value);
      }

      // StringCollection keeps only string values, each once, so 1, true and the second "a" drop
      // out.
      Assert.Equal(new[] { "a", "b" }, instance.StringCollection());
      Assert.Equal(new object[] { "-o", "--out", true, "a.out" }, new[] { instance.Id.ShortName, instance.Id.LongName, instance.Id.ExpectsValue, instance.Id.DefaultValue });
      // Without a default value argument, the default is an empty string.
      Assert.Equal("", new CommandLineParameterId("-v", "--verbose", false).DefaultValue);
    }
  }
}
