/*
 * Produces the links drawn on a diagram for its connectors, reusing stored links and building new
 * ones where none exist. GetWrappedEntArchDiagramLinks fetches the connector/link pairs, then
 * drains the async iterator into a list that keeps their order.
 */
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;

namespace Calvovia.EntArch.Repository.Extensions.Repository;

public static class DiagramLinks
{
    public static async Task<IList<EntArchDiagramLink>> GetWrappedEntArchDiagramLinks(this IReadDiagramsLeafs readDiagramsLeafs, EntArchDiagram diagram)
    {
        var diagramLinksTuple = await readDiagramsLeafs.GetDiagramLinksAsync(diagram);

        var links = new List<EntArchDiagramLink>();
        await foreach (var link in WrappedEntArchDiagramLinks(diagramLinksTuple, diagram))
        {
            links.Add(link);
        }

        return links;
    }

    private static async IAsyncEnumerable<EntArchDiagramLink> WrappedEntArchDiagramLinks(IEnumerable<(EntArchConnector connector, EntArchDiagramLink? link)> diagramLinksTuple, EntArchDiagram diagram)
    {
        foreach (var (connector, link) in diagramLinksTuple)
        {
            // A stored link is passed through unchanged.
            if (link != null)
            {
                yield return link;
                continue;
            }

            // A missing link is built from the diagram objects of both connector ends. If either
            // end is not placed on this diagram, the whole call throws InvalidOperationException
            // and no partial list is returned.
            var start = await connector.StartElement.TryGetDiagramObject(diagram) ?? throw new InvalidOperationException("Start cannot be null!");
            var end = await    connector.EndElement.TryGetDiagramObject(diagram)   ?? throw new InvalidOperationException("End cannot be null!");

            yield return new EntArchDiagramLink(diagram, connector)
            {
                SourceInstanceUID = start.InstanceGuid,
                TargetInstanceUID = end.InstanceGuid
            };
        }
    }
}
