/*
 * Runs the tool and the exit and complaint helpers with standard output and error sent into two
 * string writers, and checks what they write and return. The writers are set once in the static
 * constructor and emptied in the instance constructor, so each test sees only its own output.
 * Deriving from MainProgramFramework lets the tests set ErrorHandling and call ExitProgram and
 * ExitProgramWithoutSuccess directly. Schema lookup is tried on small XML files, including whether
 * the file is released after a result and after a parse failure.
 */
using System;
using System.IO;

using Example;
using Xunit;

namespace Vector.DaVinci.Framework.Common.Tests
{
  /// <summary>
  /// Holds every test that writes to the console, so that they run one after another.
  /// </summary>
  public class ToolTests : MainProgramFramework
  {
    private const string AutosarLocation = "http://autosar.org/schema/r4.0 AUTOSAR_00046.xsd";

    private static readonly StringWriter m_out = new StringWriter();

    private static readonly StringWriter m_error = new StringWriter();

    static ToolTests()
    {
      // Set before MainProgramFramework keeps Console.Out as its writer.
      Console.SetOut(m_out);
      Console.SetError(m_error);
    }

    public ToolTests()
    {
      // xUnit builds a new instance for each test, so this empties the shared writers before every
      // test.
      m_out.GetStringBuilder().Clear();
      m_error.GetStringBuilder().Clear();
    }

    [Fact]
    public void ExampleToolPrintsSchemaVersionsAndFailsWithoutFile()
    {
      using (var temp = new TempFile())
      {
        // The second file sits in the temporary file's own directory, which is removed with it on
        // dispose.
        var second = Path.Combine(Path.GetDirectoryName(temp.TempFilePath), "second.arxml");
        WriteXml(temp.TempFilePath, AutosarLocation);
        WriteXml(second, AutosarLocation);

        // Both option forms are accepted; on success the tool prints one line per file and returns
        // 0.
        Assert.Equal(0, Program.Main(new[] { "-f", temp.TempFilePath, "--file=" + second }));
        Assert.Equal(temp.TempFilePath + ": 00046" + Environment.NewLine + second + ": 00046" + Environment.NewLine, m_out.ToString());

        // With no arguments --file is missing, so Main returns 1 and writes only that error,
        // followed by an empty line.
        Assert.Equal(1, Program.Main(new string[0]));
        Assert.Equal("wrong number of --file" + Environment.NewLine + Environment.NewLine, m_error.ToString());
      }
    }

    [Fact]
    public void ExitWritesErrorsAndWarningsAndInVerboseModeTheirCounts()
    {
      var store = new ToolErrorStore();
      store.Error("broken");
      store.Add(new ToolErrorItem(ErrorSeverityEnum.eWarning, null, new ErrorTextItem("careful")));
      store.Add(new ToolErrorItem(ErrorSeverityEnum.eInformation, null, new ErrorTextItem("note")));
      ErrorHandling = store;

      // Errors and warnings go to standard error, each followed by an empty line, and the
      // information item is not written; with the first argument true, the counts go to standard
      // output.
      Assert.Equal(1, ExitProgramWithoutSuccess(true, false));
      Assert.Equal(string.Join(Environment.NewLine, "broken", "", "careful", "", ""), m_error.ToString());
      Assert.Equal("1 error(s), 1 warning(s)" + Environment.NewLine, m_out.ToString());

      ErrorHandling = new ToolErrorStore();
      // An empty store with both flags false returns 0 and adds nothing to standard output.
      Assert.Equal(0, ExitProgram(false, false));
      Assert.Equal("1 error(s), 1 warning(s)" + Environment.NewLine, m_out.ToString());
    }

    [Fact]
    public void ComplainWritesToStandardErrorUnlessTheTextIsEmpty()
    {
      // An empty text writes nothing; otherwise each argument goes on its own line.
      ErrorUtil.Complain("");
      ErrorUtil.Complain("why", "what");

      Assert.Equal("why" + Environment.NewLine + "what" + Environment.NewLine, m_error.ToString());
    }

    [Fact]
    public void SchemaVersionIsTheVersionPieceOfTheFirstFittingLocation()
    {
      using (var temp = new TempFile())
      {
        // The root's location has no version piece, so the version comes from the nested element's
        // location.
        File.WriteAllText(temp.TempFilePath, "<a xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='x y.xsd'>"
          + "<b xsi:schemaLocation='" + AutosarLocation + "'/></a>");
        Assert.Equal("00046", SchemaVersionFinder.FindSchemaVersion(temp.TempFilePath));

        // A location whose file name carries no version piece gives null, not an exception.
        WriteXml(temp.TempFilePath, "http://autosar.org/schema/r4.0 AUTOSAR.xsd");
        Assert.Null(SchemaVersionFinder.FindSchemaVersion(temp.TempFilePath));
        // The reader is closed, so the file can be opened exclusively.
        new FileStream(temp.TempFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

        File.WriteAllText(temp.TempFilePath, "<a><b></a>");
        // Malformed XML raises XmlException out of the finder, and the exclusive open after it
        // shows the file was released anyway.
        Assert.Throws<System.Xml.XmlException>(() => SchemaVersionFinder.FindSchemaVersion(temp.TempFilePath));
        new FileStream(temp.TempFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
      }
    }

    /// <summary>
    /// Writes a minimal document whose root declares the given schema location.
    /// </summary>
    private static void WriteXml(string path, string schemaLocation)
    {
      File.WriteAllText(path, "<?xml version='1.0' encoding='UTF-8'?>" + Environment.NewLine
        + "<AUTOSAR xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='" + schemaLocation + "'/>");
    }
  }
}
