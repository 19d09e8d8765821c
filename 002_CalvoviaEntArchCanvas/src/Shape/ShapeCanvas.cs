using System.Collections.Generic;
using System.Drawing;

namespace Calvovia.EntArch.Canvas.Shape
{
    /// <summary>
    /// Preobrazovat rectangle v jine tvary
    /// Pro kazde element schema, rozsah zobrazeni
    /// </summary>
    public class ShapeCanvas
    {
        /// <summary>
        /// A shape node with its layout hints, its child nodes and its ordered drawing commands.
        /// </summary>
        public ShapeLayoutType LayoutType = ShapeLayoutType.None;
        public ShapeLayoutPosition LayoutPosition = ShapeLayoutPosition.None;
        public ShapeHorizontalAlign HorizontalAlign = ShapeHorizontalAlign.None;
        public ShapeVerticalAlign VerticalAlign = ShapeVerticalAlign.None;
        public int PreferredWidth = 0;
        public int PreferredHeight = 0;

        /// <summary>
        /// Child shapes form the nested layout tree.
        /// </summary>
        public List<ShapeCanvas> ShapeCanvases = new List<ShapeCanvas>();
        
        /// <summary>
        /// Commands are kept in order, and path commands rely on that sequence.
        /// </summary>
        public List<CanvasDraw> CanvasDraws = new List<CanvasDraw>();
    }

    /// <summary>
    /// Identifies an svg character will be drawn
    /// </summary>
    public record CanvasDraw;
    public record CanvasDrawStartPath : CanvasDraw;
    public record CanvasDrawEndPath : CanvasDraw;
    public record CanvasDrawFillAndStrokePath : CanvasDraw;
    public record CanvasDrawFillPath : CanvasDraw;
    public record CanvasDrawStrokePath : CanvasDraw;
    /// <summary>
    /// Coordinates are integers, in the same units as the drawer's points.
    /// </summary>
    public record CanvasDrawMoveTo(int X, int Y) : CanvasDraw;
    public record CanvasDrawPrintWrapped(string Text) : CanvasDraw;
    /// <summary>
    /// Style steps apply to the steps replayed after them; arc and Bezier take script coordinates.
    /// </summary>
    public record CanvasDrawSetFillColor(Color Color) : CanvasDraw;
    public record CanvasDrawSetPenWidth(int Width) : CanvasDraw;
    public record CanvasDrawSetLineStyle(string LineStyle) : CanvasDraw;
    public record CanvasDrawArc(int Left, int Top, int Right, int Bottom, int X1, int Y1, int X2, int Y2) : CanvasDraw;
    public record CanvasDrawBezierTo(int Cx, int Cy, int Dx, int Dy, int X, int Y) : CanvasDraw;
    
}
