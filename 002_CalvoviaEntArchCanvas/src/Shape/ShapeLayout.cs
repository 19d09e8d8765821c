/*
 * Layout kinds, positions and alignments for shapes; each enumeration's first member, None, is its
 * default value.
 */
namespace Calvovia.EntArch.Canvas.Shape;

public enum ShapeLayoutType { None, Border, TopDown, LeftRight }

public enum ShapeLayoutPosition { None, North, West, East, South, Center }

public enum ShapeHorizontalAlign { None, Left, Right, Center }

public enum ShapeVerticalAlign { None, Top, Bottom, Center }
