using System.Drawing;

namespace Calvovia.EntArch.Repository.Entity.Diagram;

/// <summary>
/// The bend points of a link, stored as "x:y;" pairs with y negative as on the host's diagrams.
/// </summary>
public class LinkPath
{
    private readonly string path;

    public LinkPath(string? path)
    {
        this.path = path ?? "";
    }

    /// <summary>
    /// The bend points in drawing coordinates (y negated); a malformed pair is skipped.
    /// </summary>
    public IEnumerable<Point> Steps()
    {
        foreach (var step in path.Split(';', StringSplitOptions.RemoveEmptyEntries))
        {
            var xy = step.Split(':');
            if (xy.Length == 2 && int.TryParse(xy[0], out var x) && int.TryParse(xy[1], out var y))
                yield return new Point(x, -y);
        }
    }
}
