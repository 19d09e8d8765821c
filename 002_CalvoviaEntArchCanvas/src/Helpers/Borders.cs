namespace Calvovia.EntArch.Canvas.Helpers;

/// <summary>
/// The sides of a rectangle a point lies on; a corner sets two.
/// </summary>
[Flags]
public enum Borders
{
    None = 0,
    Left = 1,
    Right = 2,
    Top = 4,
    Bottom = 8
}
