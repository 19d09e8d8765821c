using System.Drawing;

namespace Calvovia.EntArch.Canvas.Shape;

/// <summary>
/// Shape implementation for SVG (Scalable Vector Graphics) notation.
/// </summary>
public class ShapeSvg : IShape
{
    /// <summary>
    /// Holds no state of its own; ShapeScript creates one per instance as its shape drawer.
    /// </summary>
    public ShapeSvg()
    {
    }
}
