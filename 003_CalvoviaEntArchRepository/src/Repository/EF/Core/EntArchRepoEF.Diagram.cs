/*
 * Loads diagram rows by GUID or id, lists the diagrams under a package or an element, and inserts
 * new diagrams. Rows become domain objects through EFPullPutPush.Pull, and a create reads the
 * saved id and GUID back into the entity.
 */
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Microsoft.EntityFrameworkCore;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;
using Calvovia.EntArch.Repository.Entity;

namespace Calvovia.EntArch.Repository.Repository.EF.Core {
	public partial class EntArchRepoEF {
		public async Task<EntArchDiagram?> GetDiagramAsync(string guid) {

			return await _dbContext.Diagrams.SingleOrDefaultAsync(e => e.DiagramGUID == guid) is { }
					o
				? EFPullPutPush.Pull(o, this)
				: null;
		}

		public async Task<EntArchDiagram?> GetDiagramAsync(int id) {
			return await _dbContext.Diagrams.SingleOrDefaultAsync(e => e.DiagramId == id) is { } o
				? EFPullPutPush.Pull(o, this)
				: null;
		}

		public async Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchPackage package) {
			// ParentId 0 keeps only diagrams not owned by an element. A diagram under an element
			// in this package is left out here and is found through the element overload.
			return (await _dbContext.Diagrams.Where(dia => dia.ParentId == 0 && dia.PackageID == package.Id).ToListAsync())
				.Select(d => EFPullPutPush.Pull(d, this, package));
		}

		public async Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchElement element) {

			// The ! only silences the nullable warning on Pull's result; it does not filter out
			// nulls.
			return (await _dbContext.Diagrams.Where(dia => dia.ParentId == element.Id)
				.ToListAsync()).Select(d => EFPullPutPush.Pull(d, this, element)!);
		}

		public async Task<string?> CreateAsync(EntArchDiagram entity) {

			var put = EFPullPutPush.Put(entity);
			_dbContext.Diagrams.Add(put);

			var result = await _dbContext.SaveChangesAsync();

			if (result == 0)
				return "No changes were made to the database!";

			entity.Id = put.DiagramId;
			entity.Guid = put.DiagramGUID;
			entity.Self = put;
			return null;
		}
	}
}
