using System.Drawing;

namespace Calvovia.EntArch.Repository.Entity.Diagram;

/// <summary>
/// The host's connector geometry: "key=value;" pairs such as SX=0;SY=0;EX=0;EY=0;EDGE=2; and the
/// six labels, each "CX=..:CY=..:OX=..:OY=..". A missing or unreadable value counts as 0.
/// </summary>
public class Geometry
{
    private readonly Dictionary<string, string> values;

    public Geometry(string? geometry)
    {
        values = Pairs(geometry, ';');
    }

    /// <summary>
    /// Edge of the start object the line leaves from (1 top, 2 right, 3 bottom, 4 left).
    /// </summary>
    public int Edge => Number(values, "EDGE");

    public Size StartShift => new(Number(values, "SX"), Number(values, "SY"));

    public Size EndShift => new(Number(values, "EX"), Number(values, "EY"));

    public (Size size, Size offset) LLB => Label("LLB");
    public (Size size, Size offset) LLT => Label("LLT");
    public (Size size, Size offset) LMB => Label("LMB");
    public (Size size, Size offset) LMT => Label("LMT");
    public (Size size, Size offset) LRB => Label("LRB");
    public (Size size, Size offset) LRT => Label("LRT");

    private (Size size, Size offset) Label(string key)
    {
        var label = Pairs(values.GetValueOrDefault(key), ':');
        return (new Size(Number(label, "CX"), Number(label, "CY")), new Size(Number(label, "OX"), Number(label, "OY")));
    }

    /// <summary>
    /// Splits on the separator, then each part on its first '='; a leading '$' is dropped from the
    /// key and the first of a repeated key is kept.
    /// </summary>
    private static Dictionary<string, string> Pairs(string? text, char separator)
    {
        var pairs = new Dictionary<string, string>();
        foreach (var part in (text ?? "").Split(separator, StringSplitOptions.RemoveEmptyEntries))
        {
            var at = part.IndexOf('=');
            if (at > 0) pairs.TryAdd(part[..at].TrimStart('$'), part[(at + 1)..]);
        }
        return pairs;
    }

    private static int Number(Dictionary<string, string> pairs, string key) =>
        int.TryParse(pairs.GetValueOrDefault(key), out var number) ? number : 0;
}
