namespace Calvovia.EntArch.Canvas.Shape;

/// <summary>
/// Represents a command to draw a line to the specified coordinates.
/// </summary>
/// <param name="X">The X-coordinate of the end point of the line.</param>
/// <param name="Y">The Y-coordinate of the end point of the line.</param>
public record CanvasDrawLineTo(int X, int Y) : CanvasDraw;

/// <summary>
/// Represents a rectangle to be drawn on a canvas.
/// </summary>
/// <param name="Left">The X-coordinate of the left edge of the rectangle.</param>
/// <param name="Top">The Y-coordinate of the top edge of the rectangle.</param>
/// <param name="Right">The X-coordinate of the right edge of the rectangle.</param>
/// <param name="Bottom">The Y-coordinate of the bottom edge of the rectangle.</param>
public record CanvasDrawRectangle(int Left, int Top, int Right, int Bottom) : CanvasDraw;

/// <summary>
/// Represents a rounded rectangle draw command with specified dimensions and corner radii.
/// </summary>
/// <param name="Left">The X-coordinate of the left edge of the rounded rectangle.</param>
/// <param name="Top">The Y-coordinate of the top edge of the rounded rectangle.</param>
/// <param name="Right">The X-coordinate of the right edge of the rounded rectangle.</param>
/// <param name="Bottom">The Y-coordinate of the bottom edge of the rounded rectangle.</param>
/// <param name="A">The horizontal radius of the corners.</param>
/// <param name="B">The vertical radius of the corners.</param>
public record CanvasDrawRoundRect(int Left, int Top, int Right, int Bottom, int A, int B) : CanvasDraw;
