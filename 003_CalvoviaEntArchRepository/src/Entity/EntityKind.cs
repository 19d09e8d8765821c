/*
 * Combinable kind flags; All sets all eight bits, not just the six named ones.
 */
namespace Calvovia.EntArch.Repository.Entity;

[Flags]
public enum EntityKind : byte
{
	None			= 0,
	Packages		= 1 << 0,
	Elements		= 1 << 1,
	Diagrams		= 1 << 2,
	Attributes		= 1 << 3,
	Operations		= 1 << 4,
	Parameters		= 1 << 5,
	
	All = byte.MaxValue
}
