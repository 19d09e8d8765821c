/*
 * Extension methods that follow an element's connectors in its repository and resolve the element
 * at the other end of each one. Each public method picks a connector direction (leading to or from
 * the element) and which end to resolve. It passes both to GetConnectedElements, and the class
 * methods also pass a Generalization type filter.
 */
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Repository.Extensions.Element;

public static class ConnectedElements
{
    public static async Task<IList<EntArchElement>> GetStartElementsAsync(this EntArchElement element)
        => await GetConnectedElements(
            await element.Repository.GetConnectorsThatLeadToAsync(element),
            connector => connector.GetStartElementAsync());

    public static async Task<IList<EntArchElement>> GetEndElementsAsync(this EntArchElement element)
        => await GetConnectedElements(
            await element.Repository.GetConnectorsThatLeadFromAsync(element),
            connector => connector.GetEndElementAsync());

    /// <summary>
    /// Resolves one connector at a time and awaits each selector before moving on, so the list
    /// keeps connector order. An element repeats once for each connector that reaches it, and no
    /// connectors, or all of them filtered out, gives an empty list.
    /// </summary>
    private static async Task<IList<EntArchElement>> GetConnectedElements(
        IEnumerable<EntArchConnector> connectors,
        Func<EntArchConnector, Task<EntArchElement>> elementSelector,
        Func<EntArchConnector, bool>? connectorFilter = null)
    {
        var connectedElements = new List<EntArchElement>();

        foreach (var connector in connectors)
        {
            // A null filter accepts every connector.
            if (connectorFilter != null && !connectorFilter(connector))
                continue;

            connectedElements.Add(await elementSelector(connector));
        }

        return connectedElements;
    }

    /// <summary>
    /// Base classes are the end elements of Generalization connectors leaving this element; leaf
    /// classes below are the start elements of those arriving.
    /// </summary>
    public static async Task<IList<EntArchElement>> GetBaseClassesAsync(this EntArchElement element)
        => await GetConnectedElements(
            await element.Repository.GetConnectorsThatLeadFromAsync(element),
            connector => connector.GetEndElementAsync(),
            connector => connector.Type == "Generalization");

    public static async Task<IList<EntArchElement>> GetLeafClassesAsync(this EntArchElement element)
        => await GetConnectedElements(
            await element.Repository.GetConnectorsThatLeadToAsync(element),
            connector => connector.GetStartElementAsync(),
            connector => connector.Type == "Generalization");
}
