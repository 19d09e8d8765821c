/*
 * Reads and writes diagram-object rows, which tie a diagram (DiagramId) to an element (ObjectId),
 * and diagram-link rows, which tie to a connector (ConnectorId). Both kinds are keyed by
 * InstanceId: creates copy it back into the entity's Id, and updates and deletes match on it. As
 * in the other parts of EntArchRepoEF, writes return null on success and a message when nothing
 * was saved or deleted.
 */
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Microsoft.EntityFrameworkCore;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;


namespace Calvovia.EntArch.Repository.Repository.EF.Core {
	public partial class EntArchRepoEF {

		public async Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchDiagram diagram) {
			return (await _dbContext.DiagramObjects
					.Where(diaObjects => diaObjects.DiagramId == diagram.Id)
					.ToListAsync()).Select(x => EFPullPutPush.Pull(x, this, diagram));
		}

		public async Task<EntArchDiagramObject?> TryGetDiagramObjectOnDiagramAsync(EntArchElement element, EntArchDiagram diagram) {
			// Matches one element on one diagram; SingleOrDefaultAsync throws if the element has
			// two rows on that diagram.
			return await _dbContext.DiagramObjects.SingleOrDefaultAsync(dO => dO.ObjectId == element.Id && dO.DiagramId == diagram.Id) is { } o
				? EFPullPutPush.Pull(o, this, null, element)
				: null;
		}

		public async Task<string?> CreateAsync(EntArchDiagramObject entity) {

			var put = EFPullPutPush.Put(entity);
			_dbContext.DiagramObjects.Add(put);

			var result = await _dbContext.SaveChangesAsync();

			if (result == 0)
				return "No changes were made to the database!";
			// The instance id stands for the instance GUID the table lacks (see Pull).
			entity.Id = put.InstanceId;
			// Invariant culture keeps the text the same in every locale, so instance id 42 becomes
			// "42".
			entity.InstanceGuid = put.InstanceId.ToString(System.Globalization.CultureInfo.InvariantCulture);
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchDiagramObject entity) {

			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.DiagramObjects.Attach(forUpdate);
			// As in the connector update, the Modified state writes every column of the row.
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}
		public async Task<string?> DeleteAsync(EntArchDiagramObject entity) {

			var res = await _dbContext.DiagramObjects.Where(x => x.InstanceId == entity.Id)
							 .ExecuteDeleteAsync();

			return res == 0
				? $"No entity found with the given ID. {entity}"
				: null;
		}



		public async Task<string?> CreateAsync(EntArchDiagramLink entity) {

			var put = EFPullPutPush.Put(entity);
			_dbContext.DiagramLinks.Add(put);

			var result = await _dbContext.SaveChangesAsync();

			if (result == 0)
				return "No changes were made to the database!";
			// Links take only the instance id back; no GUID is copied.
			entity.Id = put.InstanceId;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchDiagramLink entity) {

			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.DiagramLinks.Attach(forUpdate);
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchDiagramLink entity) {

			var res = await _dbContext.DiagramLinks.Where(x => x.InstanceId == entity.Id)
							 .ExecuteDeleteAsync();

			return res == 0
				? $"No entity found with the given ID. {entity}"
				: null;
		}

		#region Diagram links

		/// <summary>
		/// Returns the connector's links on every diagram. DeleteAsync(EntArchConnector) passes
		/// each of the connector's links to DeleteAsync(EntArchDiagramLink).
		/// </summary>
		public async Task<IEnumerable<EntArchDiagramLink>> GetDiagramLinksAsync(EntArchConnector connector) {
			return (await _dbContext.DiagramLinks.Where(link => link.ConnectorId == connector.Id).ToListAsync())
				.Select(link => EFPullPutPush.Pull(link, this, null, connector));
		}

		public async Task<IEnumerable<(EntArchConnector Connector, EntArchDiagramLink DiagramLink)>> GetDiagramLinksAsync(EntArchDiagram diagram) {
			// The per-diagram form yields each link paired with its connector, as built by
			// JoinDiagramLinkToConnectorAsync.
			return await JoinDiagramLinkToConnectorAsync(diagram);
		}

		#endregion
	}
}
