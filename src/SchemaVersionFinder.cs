/*
 * Reads an XML file node by node and returns one part of the first xsi:schemaLocation attribute
 * that splits into exactly six pieces, or null when no such attribute exists.
 */
using System;
using System.Xml;

namespace Vector.DaVinci.Framework.Common
{
  public static class SchemaVersionFinder
  {
    public static string FindSchemaVersion(string file)
    {
      using var xtr = new XmlTextReader(file);
      // A null resolver stops the reader from fetching external resources such as DTDs.
      xtr.XmlResolver = null;

      while (xtr.Read())
      {
        switch (xtr.NodeType)
        {
          case XmlNodeType.Element:
            {
              if (!xtr.HasAttributes)
              {
                break;
              }

              for (var i = 0; i < xtr.AttributeCount; i++)
              {
                xtr.MoveToAttribute(i);
                if (!xtr.Name.Equals("xsi:schemaLocation"))
                {
                  continue;
                }
                // Splits at spaces, underscores and dots, so "ns a_b_c_d.xsd" gives ns, a, b, c,
                // d, xsd and returns "d".
                var tokens = xtr.Value.Split(new[] { ' ', '_', '.' });
                if (6 != tokens.Length)
                {
                  continue;
                }
                var schemaVersion = tokens[4];
                return schemaVersion;
              }
              break;
            }
          case XmlNodeType.XmlDeclaration:
            {
              if (!xtr.HasAttributes)
              {
                break;
              }
              for (var i = 0; i < xtr.AttributeCount; i++)
              {
                xtr.MoveToAttribute(i);
              }

              xtr.MoveToElement();
              break;
            }
        }
      }

      return null;
    }
  }
}
