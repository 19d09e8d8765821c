/*
 * Creates a new random GUID and formats it as uppercase text wrapped in curly braces.
 */
using global::System;

namespace Calvovia.EntArch.Repository.Extensions;

public static class EaGuid
{
    public static string NewEaGuid()
    {
        var guid = Guid.NewGuid();

        var eaGuid = "{" + guid.ToString().ToUpper() + "}";

        return eaGuid;
    }
}
