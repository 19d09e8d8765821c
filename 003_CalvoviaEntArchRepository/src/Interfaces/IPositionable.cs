/*
 * Internal read-only shape for items carrying a TreePos and a Name.
 */
namespace Calvovia.EntArch.Repository.Interfaces;

internal interface IPositionable
{
	public int TreePos { get; }
	public string Name { get; }
}
