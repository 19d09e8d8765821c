/*
 * Reads an integer InfoView setting for one diagram object from its parent's StyleEx, a list of
 * key=value entries split by semicolons. The entry keyed OPTIONS_ plus the object's InstanceGuid
 * holds a second list split by colons. Returns false when there is no parent, no such entry, or no
 * integer InfoView.
 */
using Calvovia.EntArch.Repository.Entity.Diagram;

using System;
using System.Linq;

namespace Calvovia.EntArch.Canvas.Helpers
{
    public static class DiagramInfoViewExtensions
    {
        private static readonly char[] separatorSemicolon = new char[] { ';' };
        private static readonly char[] separatorColon = new char[] { ':' };
        private static readonly char[] separatorEqual = new char[] { '=' };

        public static bool TryGetInfoViewProperty(this EntArchDiagramObject diagramObject, out InfoViewPropertiesEnum infoViewProperties)
        {
            infoViewProperties = InfoViewPropertiesEnum.None;

            // Only the first '=' splits key from value and the rest is joined back, so
            // "OPTIONS_g=InfoView=3:X=1" gives key "OPTIONS_g" and value "InfoView=3:X=1". A
            // repeated key makes ToDictionary throw.
            var options = ((EntArchDiagramEntity)diagramObject).Parent?
                        .StyleEx
                        .Split(separatorSemicolon, StringSplitOptions.RemoveEmptyEntries)
                        .Select(x => x.Split(separatorEqual))
                        .ToDictionary(x => x[0],
                            y => string.Join(separatorEqual[0], y.Skip(1).ToArray()));

            if (options is null)
                return false;

            if (options.TryGetValue($"OPTIONS_{diagramObject.InstanceGuid}", out var opt))
            {
                var splittedOpt = opt.Split(separatorColon, StringSplitOptions.RemoveEmptyEntries)
                                    .Select(x => x.Split(separatorEqual))
                                    .ToDictionary(x => x[0],
                                        y => string.Join(separatorEqual[0], y.Skip(1).ToArray()));

                if (splittedOpt.TryGetValue("InfoView", out var infoView))
                    if (int.TryParse(infoView, out var value))
                    {
                        // Any integer is cast, including one with no named enum member.
                        infoViewProperties = (InfoViewPropertiesEnum)value;
                        return true;
                    }
            }

            return false;
        }
    }
}
