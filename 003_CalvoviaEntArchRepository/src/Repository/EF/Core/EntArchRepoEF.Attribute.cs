/*
 * Reads, creates, updates and deletes attribute rows, their tagged values and their constraints
 * through the EF context, using EFPullPutPush to map between rows and entities. Pull turns a row
 * into an entity, Put builds a new row from an entity, and Push builds a detached row for an
 * update. Each write calls SaveChangesAsync or ExecuteDeleteAsync at once and returns error text,
 * or null on success. Deleting an attribute removes its tagged values and constraints first.
 */
using System.Text;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Element;
using Microsoft.EntityFrameworkCore;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;


namespace Calvovia.EntArch.Repository.Repository.EF.Core {
	public partial class EntArchRepoEF {

		#region Attribute

		public async Task<IEnumerable<EntArchAttribute>> GetAttributesAsync(EntArchElement element) {
			// The rows are loaded with ToListAsync and then mapped in memory; the Select is lazy,
			// so each enumeration of the result calls Pull again and yields new entity objects.
			return (await _dbContext.Attributes.Where(att => att.ObjectId == element.Id).ToListAsync())
				.Select(att => EFPullPutPush.Pull(att, this, element));
		}

		public async Task<EntArchAttribute?> GetAttributeAsync(int id) {
			// SingleOrDefaultAsync gives null when no row matches and throws when more than one
			// does; unlike the list reads, Pull gets no owner here.
			return await _dbContext.Attributes.SingleOrDefaultAsync(e => e.AttributeID == id) is { } o
				? EFPullPutPush.Pull(o, this)
				: null;
		}

		public async Task<EntArchAttribute?> GetAttributeAsync(string guid) {
			return await _dbContext.Attributes.SingleOrDefaultAsync(e => e.AttributeGUID == guid) is { } o
				? EFPullPutPush.Pull(o, this)
				: null;
		}

		public async Task<string?> CreateAsync(EntArchAttribute entity) {
			var put = EFPullPutPush.Put(entity);
			_dbContext.Attributes.Add(put);

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";

			// Once SaveChanges has run, the id, guid and row are copied back from the saved row,
			// so the entity is tied to it for later updates.
			entity.Id = put.AttributeID;
			entity.Guid = put.AttributeGUID;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchAttribute entity) {
			var forUpdate = EFPullPutPush.Push(entity);
			// Attach followed by the Modified state marks every column for writing, not only
			// changed ones; Attach throws if the context already tracks another instance with the
			// same key.
			_dbContext.Attributes.Attach(forUpdate);
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		/// <summary>
		/// Tagged values and constraints go before the attribute row.
		/// </summary>
		public async Task<string?> DeleteAsync(EntArchAttribute entity) {
			var errors = new StringBuilder();

			// If deleting a child fails, the text is collected and the attribute row is still
			// deleted.
			foreach (var leaf in await entity.GetTaggedValuesAsync(false))
				if (await DeleteAsync(leaf) is { } result)
					errors.AppendLine(result);

			foreach (var leaf in await entity.GetConstraintsAsync(false))
				if (await DeleteAsync(leaf) is { } result)
					errors.AppendLine(result);

			// ExecuteDeleteAsync runs straight against the database and bypasses the change
			// tracker, so any tracked copy of the row stays in the context.
			var res = await _dbContext.Attributes.Where(x => x.AttributeID == entity.Id).ExecuteDeleteAsync();
			if (res == 0) errors.AppendLine($"No entity found with the given ID. {entity}");

			return errors.Length > 0 ? errors.ToString() : null;
		}

		public async Task<IEnumerable<EntArchAttributeTaggedValue>> GetTaggedValuesAsync(EntArchAttribute attribute) {
			return (await _dbContext.AttributeTaggedValues.Where(tag => tag.ElementId == attribute.Id).ToListAsync())
				.Select(tag => EFPullPutPush.Pull(tag, this, attribute));
		}

		public async Task<string?> CreateAsync(EntArchAttributeTaggedValue entity) {
			var put = EFPullPutPush.Put(entity);
			_dbContext.AttributeTaggedValues.Add(put);

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";

			entity.Id = put.PropertyId;
			entity.Guid = put.EaGuid;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchAttributeTaggedValue entity) {
			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.AttributeTaggedValues.Attach(forUpdate);
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchAttributeTaggedValue entity) {
			var res = await _dbContext.AttributeTaggedValues.Where(x => x.PropertyId == entity.Id).ExecuteDeleteAsync();
			return res == 0 ? $"No entity found with the given ID. {entity}" : null;
		}

		/// <summary>
		/// Constraint rows carry the attribute's id in Id.
		/// </summary>
		public async Task<IEnumerable<EntArchAttributeConstraint>> GetConstraintsAsync(EntArchAttribute attribute) {
			return (await _dbContext.AttributeConstraints.Where(cons => cons.Id == attribute.Id).ToListAsync())
				.Select(cons => EFPullPutPush.Pull(cons, this, attribute));
		}

		/// <summary>
		/// Put leaves the owner out: the row takes the attribute's id and its element's id here.
		/// </summary>
		public async Task<string?> CreateAsync(EntArchAttributeConstraint entity) {
			var put = EFPullPutPush.Put(entity);
			put.Id = entity.ParentId;
			// An attribute with no Parent gets a null ObjectId.
			put.ObjectId = entity.Parent?.ParentId;
			_dbContext.AttributeConstraints.Add(put);

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";

			// The constraint takes the attribute's id, so all constraints of one attribute share
			// it; DeleteAsync tells them apart by name.
			entity.Id = put.Id;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchAttributeConstraint entity) {
			RemoveStoredRow(entity);
			var forUpdate = EFPullPutPush.Push(entity);
			// Add rather than Attach, so SaveChanges inserts the pushed row instead of updating
			// one.
			_dbContext.AttributeConstraints.Add(forUpdate);

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchAttributeConstraint entity) {
			// Every constraint of that attribute with this name is deleted; two constraints
			// sharing a name go together.
			var res = await _dbContext.AttributeConstraints
				.Where(x => x.Id == entity.Id && x.Constraint == entity.Name)
				.ExecuteDeleteAsync();
			return res == 0 ? $"No entity found with the given ID. {entity}" : null;
		}

		#endregion
	}
}
