/*
 * Sorts positionable items by tree position and then by the first number found in each name, and
 * formats an element name followed by its classifier name.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using System.Text;
using System.Text.RegularExpressions;
using Calvovia.EntArch.Repository.Interfaces;

namespace Calvovia.EntArch.Repository.Extensions;

internal static class Positionables
{
    internal static IOrderedEnumerable<T> PositionByEA<T>(this IEnumerable<T> positionables)
        where T: IPositionable
    {
        if (!positionables.Any())
            return Enumerable.Empty<T>().OrderBy(x => 0);

        // When more than one item has TreePos 0, every item gets key 0 and only the name numbers
        // order them; for example TreePos 0, 0, 2 with names B3, A1, C2 sorts to A1, C2, B3.
        var hasTposZero = positionables.Count(p => p.TreePos == 0) > 1;

        return positionables
            .OrderBy(e => !hasTposZero ? e.TreePos : 0)
            .ThenBy(e => NaturalSortKey(e.Name));
    }

    private static int NaturalSortKey(string name)
    {
        var match = Regex.Match(name, @"\d+");
        // Names without digits, or with a digit run too large for int, sort after all numbered names.
        return match.Success && int.TryParse(match.Value, out var number) ? number : int.MaxValue;
    }
}

public static class Simple
{
    public static async Task<string> GetNameWithClassifier(this EntArchElement element)
    {
        // The classifier lookup runs only when ClassifierName is empty, and the plain name is
        // returned only if that lookup also finds nothing.
        if(string.IsNullOrEmpty(element.ClassifierName) && await element.GetClassifierAsync(false) == null)
            return element.Name;
        
        var sb = new StringBuilder();
        sb.Append(element.Name);
        sb.Append(" :");
        sb.Append(element.ClassifierName);
        
        return sb.ToString();
    }
}
