/*
 * Parses a link's Geometry text into keyed entries and reads the LMB entry as two sizes. The text
 * is ';'-separated key=value pairs, and LMB's value is itself ':'-separated name=number pairs
 * whose OX/OY and CX/CY numbers form the two returned sizes.
 */
using System.Drawing;
using System.Linq;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.Helpers;

public class DiagramLinkGeometry
{
    private static readonly char[] separatorSemicolon = new[] { ';' };
    private static readonly char[] separatorColon = new[] { ':' };
    private static readonly char[] separatorEqual = new[] { '=' };
    private readonly System.Collections.Generic.Dictionary<string, string> geometry;

    public DiagramLinkGeometry(EntArchDiagramLink dialnk)
    {
        // Only the first '=' splits key from value, so "LMB=OX=5:OY=-3" keeps "OX=5:OY=-3" whole
        // for LMB to split again. A repeated key makes ToDictionary throw.
        geometry = dialnk.Geometry
                         .Split(separatorSemicolon, System.StringSplitOptions.RemoveEmptyEntries)
                         .Select(x => x.Split(separatorEqual))
                         .ToDictionary(x => x[0], y => string.Join(separatorEqual[0].ToString(), y.Skip(1).ToArray()));
    }

    public (Size, Size, bool) LMB()
    {
        var LMB = geometry["LMB"]
                  .Split(separatorColon, System.StringSplitOptions.RemoveEmptyEntries)
                  .Select(x => x.Split(separatorEqual))
                  .ToDictionary(x => x[0], x => x[1]);

        var OX = new Size(int.Parse(LMB["OX"]), int.Parse(LMB["OY"]));
        var CX = new Size(int.Parse(LMB["CX"]), int.Parse(LMB["CY"]));

        return (OX, CX, false);
    }
    
}
