using System.Globalization;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Microsoft.EntityFrameworkCore;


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
		/// The children are read before the copy is made, so a package copied into itself is not
		/// copied again.
		/// </summary>
		public async Task<(string, EntArchPackage)> CopyIntoAsync(EntArchPackage package, EntArchPackage targetPackage) {
			var errors = new StringBuilder();
			var packages = (await package.GetPackagesAsync(false)).ToList();
			var elements = (await package.GetElementsAsync(false)).ToList();
			await package.GetAssociatedElementAsync();
			var copy = (EntArchPackage)package.Clone();
			if (await targetPackage.InsertAsync(copy) is { } result)
				return (result, copy);

			foreach (var child in packages)
				if ((await CopyIntoAsync(child, copy)).Item1 is { } childResult)
					errors.AppendLine(childResult);
			foreach (var element in elements)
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
		/// The element leaves its parent element and sits directly in the target package; the
		/// elements and diagrams it owns, at any depth, move into that package with it.
		/// </summary>
		public async Task<string> MoveIntoAsync(EntArchElement element, EntArchPackage targetPackage) {
			var row = (TObject)element.Self!;
			row.PackageID = targetPackage.Id;
			row.ParentId = 0;
			await MoveOwnedAsync(element, targetPackage.Id);

			var result = await _dbContext.SaveChangesAsync();
			if (result == 0)
				return "No changes were made to the database!";
			element.Parent = targetPackage;
			return null;
		}

		private async Task MoveOwnedAsync(EntArchElement element, int packageId) {
			foreach (var diagram in await element.GetDiagramsAsync(false))
				((TDiagram)diagram.Self!).PackageID = packageId;
			foreach (var child in await element.GetElementsAsync(false)) {
				((TObject)child.Self!).PackageID = packageId;
				await MoveOwnedAsync(child, packageId);
			}
		}

		#endregion
	}
}
