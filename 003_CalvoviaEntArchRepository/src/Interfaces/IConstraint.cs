/*
 * A constraint's minimal shape: numeric Id, Name and Notes.
 */
namespace Calvovia.EntArch.Repository.Interfaces;

public interface IConstraint
{
	public int Id { get; set; }
	public string Name { get; set; }
	public string Notes { get; set; }
}
