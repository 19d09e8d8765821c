/*
 * Parses an object's Style text into keyed entries and reads the LBL entry as two sizes. The text
 * is ';'-separated key=value pairs, and LBL's value holds ':'-separated OX, OY, CX and CY numbers.
 */
using System.Drawing;
using System.Linq;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Canvas.Helpers;

public class DiagramObjectStyle
{
    private static readonly char[] separatorSemicolon = new[] { ';' };
    private static readonly char[] separatorColon = new[] { ':' };
    private static readonly char[] separatorEqual = new[] { '=' };
    private readonly System.Collections.Generic.Dictionary<string, string> styles;

    public DiagramObjectStyle(EntArchDiagramObject diaobj)
    {
        // Everything after a key's first '=' is kept as its value, and duplicate keys make
        // ToDictionary throw.
        styles = diaobj.Style
                         .Split(separatorSemicolon, System.StringSplitOptions.RemoveEmptyEntries)
                         .Select(x => x.Split(separatorEqual))
                         .ToDictionary(x => x[0], y => string.Join(separatorEqual[0].ToString(), y.Skip(1).ToArray()));
    }

    public (Size, Size, bool) LBL()
    {
        var label = styles["LBL"]
                  .Split(separatorColon, System.StringSplitOptions.RemoveEmptyEntries)
                  .Select(x => x.Split(separatorEqual))
                  .ToDictionary(x => x[0], x => x[1]);

        // "CX=40:CY=12:OX=5:OY=-3" gives OX (5,-3) and CX (40,12). A missing name throws
        // KeyNotFoundException, and a non-integer makes int.Parse throw.
        var OX = new Size(int.Parse(label["OX"]), int.Parse(label["OY"]));
        var CX = new Size(int.Parse(label["CX"]), int.Parse(label["CY"]));

        return (OX, CX, false);
    }
    
}
