/*
 * Sorts an element's connectors by stereotype and direction into four lists of neighbouring
 * elements and returns them together as a ToDecorateElements record.
 */
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Repository.Extensions.Element;

public static class ArchimateElementDecoration
{
    public static async Task<ToDecorateElements> GetDecoratedElementsAsync(this EntArchElement element)
    {
        var connectors = await element.GetConnectorsAsync();

        // Serving connectors that end at this element give their start elements.
        var supported = connectors
            .Where(x => x.Stereotype == "ArchiMate_Serving")
            .Where(x => x.EndId == element.Id)
            .Select(x => x.StartElement)
            .ToList();

        var input = connectors
            .Where(x => x.Stereotype == "ArchiMate_Access")
            .Where(x => x.EndId == element.Id)
            .Select(x => x.StartElement)
            .ToList();

        // Access connectors are split by direction: arriving ones give input, leaving ones give
        // output. A connector from the element to itself would appear in both lists.
        var output = connectors
            .Where(x => x.Stereotype == "ArchiMate_Access")
            .Where(x => x.StartId == element.Id)
            .Select(x => x.EndElement)
            .ToList();

        // Only this list is deduplicated by Id, so an element reached through both an Association
        // and an unstereotyped Dependency appears once; the other lists keep duplicates.
        var referenced = connectors
            .Where(x => x.Stereotype == "ArchiMate_Association" || (x.Type == "Dependency" && x.Stereotype == ""))
            .Where(x => x.StartId == element.Id)
            .Select(x => x.EndElement)
            .DistinctBy(x => x.Id)
            .ToList();

        return new ToDecorateElements(
            supported,
            input,
            output,
            referenced);
    }
}

public record ToDecorateElements(
    List<EntArchElement> Supported,
    List<EntArchElement> Input,
    List<EntArchElement> Output,
    List<EntArchElement> Referenced);
