namespace Calvovia.EntArch.Canvas.Shape;

/// <summary>
/// Marks a shape notation (see ShapeSvg).
/// </summary>
public interface IShape
{
}
