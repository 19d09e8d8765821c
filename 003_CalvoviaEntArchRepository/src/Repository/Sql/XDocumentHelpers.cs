/*
 * Reads the Row elements found under Root, Dataset_0 and Data in an XDocument.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Calvovia.EntArch.Repository.Repository.Sql;

public static class XDocumentHelpers
{
    /// <summary>
    /// Returns null if the document or any level is missing, and an empty sequence if Data has no
    /// Row children.
    /// </summary>
    public static IEnumerable<XElement>? DatasetRows(this XDocument document)
        => document
            ?.Root
            ?.Element("Dataset_0")
            ?.Element("Data")
            ?.Elements("Row");
}
