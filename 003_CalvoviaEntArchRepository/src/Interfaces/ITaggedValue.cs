/*
 * A named tag with Id, Guid, Notes, a string Value and its owner's ParentId. UpdateAsync is called
 * on the tag itself and returns a string.
 */
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;

namespace Calvovia.EntArch.Repository.Interfaces;

public interface ITaggedValue
{
	public int Id { get; set; }
	
	public string Guid { get; set; }
	
	public string Name { get; set; }
	
	public string Notes { get; set; }
	
	public string Value { get; set; }
	
	public object Self { get; set; }
	
	public int ParentId { get; set; }

	public Task<string> UpdateAsync();
}
