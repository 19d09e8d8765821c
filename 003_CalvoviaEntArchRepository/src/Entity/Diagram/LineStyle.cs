/*
 * Routing styles for diagram lines, numbered 1 to 9, so a zero value names no style.
 */
namespace Calvovia.EntArch.Repository.Entity.Diagram;

public enum LineStyle
{
	Direct            = 1, // 0001
	AutoRouting       = 2, // 0010
	CustomLine        = 3, // 0011
	TreeVertical      = 4, // 0100
	TreeHorizontal    = 5, // 0101
	LateralVertical   = 6, // 0110
	LateralHorizontal = 7, // 0111
	OrthogonalSquare  = 8, // 1000
	OrthogonalRounded = 9  // 1001
}
