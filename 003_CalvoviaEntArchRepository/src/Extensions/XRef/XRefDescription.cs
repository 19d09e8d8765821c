/*
 * Converts between a semicolon-delimited marker string of element custom properties and a list of
 * name, type and values records. The parser walks the tokens in order, carrying the property being
 * built and its values list across iterations, and adds a record only when @ENDPROP arrives; the
 * writer emits the marker layout that the parser reads.
 */
using System.Collections.Generic;
using System.Linq;

namespace Calvovia.EntArch.Repository.Extensions.XRef;

public static class XRefDescription
{
    public record XRefElementCustomProperty(string Type, string Name, string[] Values);

    public static List<XRefElementCustomProperty> ToElementCustomProperies(this string? description)
    {
        var props = new List<XRefElementCustomProperty>();

        var elems = (description ?? string.Empty).Split(';', System.StringSplitOptions.RemoveEmptyEntries);

        XRefElementCustomProperty? current = null;
        List<string> values = null;
        List<string> parameters = null;

        foreach (var t in elems)
        {
            if(t.StartsWith("@PROP="))
            {
                // A new @PROP token starts a fresh property and drops any values gathered for the
                // previous one.
                current = new XRefElementCustomProperty(string.Empty, t.Replace("@PROP=@NAME=", string.Empty).Replace("@ENDNAME", string.Empty), Array.Empty<string>());
                values = null;
                parameters?.Clear();
                continue;
            }
            if(t.StartsWith("@TYPE=") && current != null) current = current with {Type = t.Replace("@TYPE=", string.Empty).Replace("@ENDTYPE", string.Empty)};
            else if(t.StartsWith("@VALU=") && current != null)
            {
                values = new List<string>();
                values.Add(t.Replace("@VALU=", string.Empty).Replace("@ENDVALU", string.Empty));
            }else if(t.StartsWith("@ENDVALU") && current != null) continue;
            else if(t.StartsWith("@PRMT=") && current != null) parameters?.Add(t.Replace("@PRMT=", string.Empty).Replace("@ENDPRMT", string.Empty));
            else if(t == "@ENDPROP" && current != null)
            {
                current = current with {Values = values == null? Array.Empty<string>() : values.ToArray()};
                props.Add(current);
            } else
            {
                // Tokens that match no marker are extra values after a @VALU token, because values
                // are joined with ';'; before any @VALU they are ignored.
                if(values == null) continue;
                values.Add(t);
            } 
        }

        return props;
    }

    public static string ToXRefDescription(this List<XRefElementCustomProperty> properties)
    {
        // For Name A, Type T and Values x, y this gives
        // @PROP=@NAME=A@ENDNAME;@TYPE=T@ENDTYPE;@VALU=x;y;@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP; and
        // null values are written as empty text.
        var value = string.Join("",
            properties.Select(x => $"@PROP=@NAME={x.Name}@ENDNAME;@TYPE={x.Type}@ENDTYPE;@VALU={string.Join(";", x.Values.Select(y=>y??"")) + (x.Values.Length > 1 ? ";" : "")}@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;"));
        return value;
    }

}
