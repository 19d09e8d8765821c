namespace Calvovia.EntArch.Canvas.Helpers;

/// <summary>
/// What an info view shows, read from the InfoView option of the diagram's StyleEx.
/// </summary>
[Flags]
public enum InfoViewPropertiesEnum
{
    None = 0,
    CapitalizeName = 1,
    Type = 2,
    Stereotype = 4,
    Status = 8,
    Phase = 16,
    Version = 32,
    Author = 64,
    TaggedValues = 128,
    MaintenanceItems = 256,
    Notes = 512
}
