/*
 * Maps connector rows and their tagged-value and constraint rows between the EF Core context and
 * domain objects. Reads query _dbContext and turn each row into a domain object through
 * EFPullPutPush.Pull, while writes convert with Put or Push and then save. Every write returns
 * null on success and an error message otherwise, so callers test for a non-null string rather
 * than catch a result code. After a create, the saved row is stored in the entity's Self.
 * DeleteAsync removes a connector's diagram links, tagged values and constraints before the
 * connector row itself.
 */
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Microsoft.EntityFrameworkCore;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;


namespace Calvovia.EntArch.Repository.Repository.EF.Core {
	public partial class EntArchRepoEF {



		/// <summary>
		/// SingleOrDefaultAsync gives null when no row has this id and throws if more than one
		/// does.
		/// </summary>
		public async Task<EntArchConnector?> GetConnectorAsync(int id) {
			return await _dbContext.Connectors.SingleOrDefaultAsync(e => e.ConnectorId == id) is { } o
				? EFPullPutPush.Pull(o, this)
				: null;
		}

		public async Task<EntArchConnector?> GetConnectorAsync(string guid) {
			return await _dbContext.Connectors.SingleOrDefaultAsync(e => e.Ea_Guid == guid) is { } o
				? EFPullPutPush.Pull(o, this)
				: null;
		}
		public async Task<IEnumerable<EntArchConnector>> GetConnectorsAsync(EntArchElement element) {
			// A connector whose start and end are both this element is a single row, so it comes
			// back once. The list is fetched first, but the Select is deferred, so Pull runs again
			// each time the result is enumerated.
			return (await _dbContext.Connectors.Where(conn => conn.Start_ObjectID == element.Id || conn.End_ObjectID == element.Id).ToListAsync())
				.Select(conn => EFPullPutPush.Pull(conn, this));
		}

		public async Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadFromAsync(EntArchElement element) {
			return (await _dbContext.Connectors.Where(conn => conn.Start_ObjectID == element.Id).ToListAsync())
				.Select(conn => EFPullPutPush.Pull(conn, this));
		}

		public async Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadToAsync(EntArchElement element) {
			return (await _dbContext.Connectors.Where(conn => conn.End_ObjectID == element.Id).ToListAsync())
				.Select(conn => EFPullPutPush.Pull(conn, this));
		}

		public async Task<string?> CreateAsync(EntArchConnector entity) {

			var put = EFPullPutPush.Put(entity);
			_dbContext.Connectors.Add(put);

			// SaveChangesAsync returns the number of rows written; a count of 0 is reported as a
			// message rather than thrown.
			var result = await _dbContext.SaveChangesAsync();

			if (result == 0)
				return "No changes were made to the database!";
			// The id and GUID are read back from the row after the save, so any values filled in
			// while saving reach the domain object.
			entity.Id = put.ConnectorId;
			entity.Guid = put.Ea_Guid;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchConnector entity) {

			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.Connectors.Attach(forUpdate);
			// Marking the attached row Modified makes EF Core write every column, not only the
			// changed ones. Attach throws if the context already tracks another instance with the
			// same key.
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchConnector entity) {
			// Each failure is collected and the next step still runs, so one failing child does
			// not stop the connector row from being deleted.
			var errors = new System.Text.StringBuilder();

			// Diagram Links
			foreach (var link in await entity.GetDiagramLinksAsync())
				if (await DeleteAsync(link) is { } result)
					errors.AppendLine(result);

			// TaggedValues
			foreach (var leaf in await entity.GetTaggedValuesAsync(false))
				if (await DeleteAsync(leaf) is { } result)
					errors.AppendLine(result);

			// Constraints
			foreach (var leaf in await entity.GetConstraintsAsync())
				if (await DeleteAsync(leaf) is { } result)
					errors.AppendLine(result);

			// Delete
			var res = await _dbContext.Connectors.Where(x => x.ConnectorId == entity.Id)
							 .ExecuteDeleteAsync();
			// ExecuteDeleteAsync deletes straight in the database without SaveChangesAsync. A miss
			// is added to the same message list, after the children have already been processed.
			if (res == 0) errors.AppendLine($"No entity found with the given ID. {entity}");

			if (errors.Length > 0) return errors.ToString();
			return null;
		}

		#region Connector leaves

		public async Task<IEnumerable<EntArchConnectorTaggedValue>> GetTaggedValuesAsync(EntArchConnector connector) {
			return (await _dbContext.ConnectorTaggedValues.Where(tag => tag.ConnectorID == connector.Id).ToListAsync())
				.Select(tag => EFPullPutPush.Pull(tag, this, connector));
		}

		public async Task<string?> CreateAsync(EntArchConnectorTaggedValue entity) {
			var put = EFPullPutPush.Put(entity);
			_dbContext.ConnectorTaggedValues.Add(put);

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";

			entity.Id = put.PropertyID;
			entity.Guid = put.Guid;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchConnectorTaggedValue entity) {
			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.ConnectorTaggedValues.Attach(forUpdate);
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchConnectorTaggedValue entity) {
			var res = await _dbContext.ConnectorTaggedValues.Where(x => x.PropertyID == entity.Id).ExecuteDeleteAsync();
			return res == 0 ? $"No entity found with the given ID. {entity}" : null;
		}

		public async Task<IEnumerable<EntArchConnectorConstraint>> GetConstraintsAsync(EntArchConnector connector) {
			return (await _dbContext.ConnectorConstraints.Where(cons => cons.ConnectorId == connector.Id).ToListAsync())
				.Select(cons => EFPullPutPush.Pull(cons, this, connector));
		}

		/// <summary>
		/// Put leaves the owner out: the row takes the connector's id here.
		/// </summary>
		public async Task<string?> CreateAsync(EntArchConnectorConstraint entity) {
			var put = EFPullPutPush.Put(entity);
			put.ConnectorId = entity.ParentId;
			_dbContext.ConnectorConstraints.Add(put);

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";

			// Id and Guid are not copied back here; DeleteAsync finds the row by ParentId and Name
			// instead.
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchConnectorConstraint entity) {
			// RemoveStoredRow runs before the pushed row is added. Because Add is used rather than
			// Attach, EF Core saves the row as an insert.
			RemoveStoredRow(entity);
			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.ConnectorConstraints.Add(forUpdate);

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchConnectorConstraint entity) {
			// Every constraint row with this connector id and constraint text is deleted. For
			// parent 7 and name "x", all rows with ConnectorId 7 and Constraint "x" go at once.
			var res = await _dbContext.ConnectorConstraints
				.Where(x => x.ConnectorId == entity.ParentId && x.Constraint == entity.Name)
				.ExecuteDeleteAsync();
			return res == 0 ? $"No entity found with the given ID. {entity}" : null;
		}

		#endregion
	}
}
