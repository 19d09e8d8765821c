using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Microsoft.EntityFrameworkCore;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;


namespace Calvovia.EntArch.Repository.Repository.EF.Core {
	public partial class EntArchRepoEF {

		/// <summary>
		/// Runs the SQL on the context's connection and returns the rows in the host's form,
		/// &lt;EADATA&gt;&lt;Dataset_0&gt;&lt;Data&gt;&lt;Row&gt;&lt;column&gt;value&lt;/column&gt;…, columns in query order.
		/// </summary>
		public string SQLQuery(string sql) {
			_dbContext.Database.OpenConnection();
			try {
				using var command = _dbContext.Database.GetDbConnection().CreateCommand();
				command.CommandText = sql;
				using var reader = command.ExecuteReader();
				var data = new XElement("Data");
				while (reader.Read())
					data.Add(new XElement("Row", Enumerable.Range(0, reader.FieldCount).Select(i =>
						new XElement(XmlConvert.EncodeLocalName(reader.GetName(i)),
							reader.IsDBNull(i) ? "" : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture)))));
				return new XElement("EADATA", new XElement("Dataset_0", data)).ToString(SaveOptions.DisableFormatting);
			}
			finally {
				_dbContext.Database.CloseConnection();
			}
		}

		#region Actions

		/// <summary>
		/// Copies the package with its sub-packages and elements into the target; null text on success.
		/// </summary>
		public async Task<(string, EntArchPackage)> CopyIntoAsync(EntArchPackage package, EntArchPackage targetPackage) {
			var errors = new StringBuilder();
			await package.GetAssociatedElementAsync();
			var copy = (EntArchPackage)package.Clone();
			if (await targetPackage.InsertAsync(copy) is { } result)
				return (result, copy);

			foreach (var child in await package.GetPackagesAsync(false))
				if ((await CopyIntoAsync(child, copy)).Item1 is { } childResult)
					errors.AppendLine(childResult);
			foreach (var element in await package.GetElementsAsync(false))
				if ((await CopyIntoAsync(element, copy)).Item1 is { } elementResult)
					errors.AppendLine(elementResult);

			return (errors.Length > 0 ? errors.ToString() : null, copy);
		}

		/// <summary>
		/// Copies the element with its attributes, operations (with parameters), tagged values and
		/// child elements into the target package; null text on success.
		/// </summary>
		public async Task<(string, EntArchElement)> CopyIntoAsync(EntArchElement element, EntArchPackage targetPackage) {
			var copy = (EntArchElement)element.Clone();
			if (await targetPackage.InsertAsync(copy) is { } result)
				return (result, copy);
			return (await CopyChildrenAsync(element, copy), copy);
		}

		private async Task<string?> CopyChildrenAsync(EntArchElement element, EntArchElement copy) {
			var errors = new StringBuilder();

			foreach (var attribute in await element.GetAttributesAsync(false))
				if (await copy.InsertAsync((EntArchAttribute)attribute.Clone()) is { } result)
					errors.AppendLine(result);

			foreach (var operation in await element.GetOperationsAsync(false)) {
				var operationCopy = (EntArchOperation)operation.Clone();
				if (await copy.InsertAsync(operationCopy) is { } result) {
					errors.AppendLine(result);
					continue;
				}
				foreach (var parameter in await operation.GetParametersAsync(false))
					if (await operationCopy.InsertAsync((EntArchParameter)parameter.Clone()) is { } parameterResult)
						errors.AppendLine(parameterResult);
			}

			foreach (var tag in await element.GetTaggedValuesAsync(false))
				if (await copy.InsertAsync((EntArchElementTaggedValue)tag.Clone()) is { } result)
					errors.AppendLine(result);

			foreach (var child in await element.GetElementsAsync(false)) {
				var childCopy = (EntArchElement)child.Clone();
				if (await copy.InsertAsync(childCopy) is { } result)
					errors.AppendLine(result);
				else if (await CopyChildrenAsync(child, childCopy) is { } childResult)
					errors.AppendLine(childResult);
			}

			return errors.Length > 0 ? errors.ToString() : null;
		}

		/// <summary>
		/// The package goes under the target, its element row into the target package.
		/// </summary>
		public async Task<string> MoveIntoAsync(EntArchPackage package, EntArchPackage targetPackage) {
			var row = (TPackage)package.Self!;
			row.ParentId = targetPackage.Id;
			if (await package.GetAssociatedElementAsync() is { Self: TObject element })
				element.PackageID = targetPackage.Id;

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";
			package.Parent = targetPackage;
			return null;
		}

		/// <summary>
		/// The element leaves its parent element and sits directly in the target package.
		/// </summary>
		public async Task<string> MoveIntoAsync(EntArchElement element, EntArchPackage targetPackage) {
			var row = (TObject)element.Self!;
			row.PackageID = targetPackage.Id;
			row.ParentId = 0;

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";
			element.Parent = targetPackage;
			return null;
		}

		#endregion

		#region Attribute

		public async Task<IEnumerable<EntArchAttribute>> GetAttributesAsync(EntArchElement element) {
			return (await _dbContext.Attributes.Where(att => att.ObjectId == element.Id).ToListAsync())
				.Select(att => EFPullPutPush.Pull(att, this, element));
		}

		public async Task<EntArchAttribute?> GetAttributeAsync(int id) {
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

			entity.Id = put.AttributeID;
			entity.Guid = put.AttributeGUID;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchAttribute entity) {
			var forUpdate = EFPullPutPush.Push(entity);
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

			foreach (var leaf in await entity.GetTaggedValuesAsync(false))
				if (await DeleteAsync(leaf) is { } result)
					errors.AppendLine(result);

			foreach (var leaf in await entity.GetConstraintsAsync(false))
				if (await DeleteAsync(leaf) is { } result)
					errors.AppendLine(result);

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
			put.ObjectId = entity.Parent?.ParentId;
			_dbContext.AttributeConstraints.Add(put);

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";

			entity.Id = put.Id;
			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchAttributeConstraint entity) {
			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.AttributeConstraints.Attach(forUpdate);
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchAttributeConstraint entity) {
			var res = await _dbContext.AttributeConstraints
				.Where(x => x.Id == entity.Id && x.Constraint == entity.Name)
				.ExecuteDeleteAsync();
			return res == 0 ? $"No entity found with the given ID. {entity}" : null;
		}

		#endregion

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

			entity.Self = put;
			return null;
		}

		public async Task<string?> UpdateAsync(EntArchConnectorConstraint entity) {
			var forUpdate = EFPullPutPush.Push(entity);
			_dbContext.ConnectorConstraints.Attach(forUpdate);
			_dbContext.Entry(forUpdate).State = EntityState.Modified;

			var result = await _dbContext.SaveChangesAsync();
			return result == 0 ? "No changes were made to the database!" : null;
		}

		public async Task<string?> DeleteAsync(EntArchConnectorConstraint entity) {
			var res = await _dbContext.ConnectorConstraints
				.Where(x => x.ConnectorId == entity.ParentId && x.Constraint == entity.Name)
				.ExecuteDeleteAsync();
			return res == 0 ? $"No entity found with the given ID. {entity}" : null;
		}

		#endregion

		#region Diagram links

		public async Task<IEnumerable<EntArchDiagramLink>> GetDiagramLinksAsync(EntArchConnector connector) {
			return (await _dbContext.DiagramLinks.Where(link => link.ConnectorId == connector.Id).ToListAsync())
				.Select(link => EFPullPutPush.Pull(link, this, null, connector));
		}

		public async Task<IEnumerable<(EntArchConnector Connector, EntArchDiagramLink DiagramLink)>> GetDiagramLinksAsync(EntArchDiagram diagram) {
			return await JoinDiagramLinkToConnectorAsync(diagram);
		}

		#endregion
	}
}
