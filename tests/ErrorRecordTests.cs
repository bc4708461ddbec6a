/*
 * Checks the error record types: how a store sorts items by severity and decides failure, how an
 * item renders its text and context, and how messages are gathered from an exception chain.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Example;
using Xunit;

namespace Vector.DaVinci.Framework.Common.Tests
{
  public class ErrorRecordTests
  {
    /// <summary>
    /// Gives the context an AsrPath, which the item text shows as the context's name.
    /// </summary>
    private sealed class Element
    {
      public string AsrPath { get; set; }
    }

    [Fact]
    public void StoreSortsItemsBySeverity()
    {
      var store = new ToolErrorStore();
      // Adds one item per severity; fatal and error both count as errors, so four items give the
      // counts 2, 1 and 1.
      foreach (ErrorSeverityEnum severity in Enum.GetValues(typeof(ErrorSeverityEnum)))
      {
        store.Add(new ToolErrorItem(severity, null, new ErrorTextItem(severity.ToString())));
      }

      Assert.Equal(new[] { 2, 1, 1 }, new[] { store.NumberOfErrors, store.NumberOfWarnings, store.NumberOfInformation });
      Assert.True(store.Failed());
      // NextError yields the fatal item before the error item.
      Assert.Equal(new[] { "eFatal", "eError", "eWarning", "eInformation" },
        new[] { store.NextError().ToString(), store.NextError().ToString(), store.NextWarning().ToString(), store.NextInformation().ToString() });

      var warningsOnly = new ToolErrorStore();
      warningsOnly.Add(new ToolErrorItem(ErrorSeverityEnum.eWarning, null, new ErrorTextItem("careful")));
      // A store holding only warnings does not fail.
      Assert.False(warningsOnly.Failed());
    }

    [Fact]
    public void ItemNamesItsContextAndFormatsTheRestIntoItsText()
    {
      var element = new Element { AsrPath = "/Pkg/Swc" };

      Assert.Equal("missing port (/Pkg/Swc)", Item(new ErrorTextItem("missing port"), element));
      // The first context entry is named in parentheses, and the others fill the placeholders, so
      // P1 and 2 replace {0} and {1}.
      Assert.Equal("missing port P1 of 2 (/Pkg/Swc)", Item(new ErrorTextItem("missing port {0} of {1}"), element, "P1", 2));
      Assert.Equal("failed (boom)", Item(new ErrorTextItem("failed"), new InvalidOperationException("boom")));
      // A plain object has no name, so the parentheses stay empty.
      Assert.Equal("unnamed ()", Item(new ErrorTextItem("unnamed"), new object()));
    }

    [Fact]
    public void CollectsMessagesOfTheInnerChainAndLoaderExceptions()
    {
      var loader = new ReflectionTypeLoadException(new Type[0], new[] { new TypeLoadException("no type"), null });
      var errors = new List<string>();

      // The inner exception has an empty message and the loader list holds a null; neither adds an
      // entry, so three messages are collected in chain order.
      ErrorUtil.GetAllErrorInfosFromException(new Exception("outer", new InvalidOperationException("", loader)), errors);

      Assert.Equal(new[] { "outer", loader.Message, "no type" }, errors);
    }

    private static string Item(ErrorTextItem text, params object[] context)
    {
      return new ToolErrorItem(ErrorSeverityEnum.eError, context, text).ToString();
    }
  }
}
