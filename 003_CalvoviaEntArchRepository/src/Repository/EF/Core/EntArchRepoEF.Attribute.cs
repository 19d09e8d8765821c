using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Microsoft.EntityFrameworkCore;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;


namespace Calvovia.EntArch.Repository.Repository.EF.Core {
	public partial class EntArchRepoEF {

		public string SQLQuery(string sql) => throw new NotImplementedException();
		public Task<(string, EntArchPackage)> CopyIntoAsync(EntArchPackage package, EntArchPackage targetPackage) => throw new NotImplementedException();
		public Task<(string, EntArchElement)> CopyIntoAsync(EntArchElement element, EntArchPackage targetPackage) => throw new NotImplementedException();
		public Task<string> MoveIntoAsync(EntArchPackage package, EntArchPackage targetPackage) => throw new NotImplementedException();
		public Task<string> MoveIntoAsync(EntArchElement element, EntArchPackage targetPackage) => throw new NotImplementedException();
		public Task<string?> CreateAsync(EntArchAttribute entity) => throw new NotImplementedException();
		public Task<string?> UpdateAsync(EntArchAttribute entity) => throw new NotImplementedException();
		public Task<string?> DeleteAsync(EntArchAttribute entity) => throw new NotImplementedException();
		public Task<string?> CreateAsync(EntArchAttributeTaggedValue entity) => throw new NotImplementedException();
		public Task<string?> UpdateAsync(EntArchAttributeTaggedValue entity) => throw new NotImplementedException();
		public Task<string?> DeleteAsync(EntArchAttributeTaggedValue entity) => throw new NotImplementedException();
		public Task<string?> CreateAsync(EntArchAttributeConstraint entity) => throw new NotImplementedException();
		public Task<string?> UpdateAsync(EntArchAttributeConstraint entity) => throw new NotImplementedException();
		public Task<string?> DeleteAsync(EntArchAttributeConstraint entity) => throw new NotImplementedException();
		public Task<string?> CreateAsync(EntArchConnectorTaggedValue entity) => throw new NotImplementedException();
		public Task<string?> UpdateAsync(EntArchConnectorTaggedValue entity) => throw new NotImplementedException();
		public Task<string?> DeleteAsync(EntArchConnectorTaggedValue entity) => throw new NotImplementedException();
		public Task<string?> CreateAsync(EntArchConnectorConstraint entity) => throw new NotImplementedException();
		public Task<string?> UpdateAsync(EntArchConnectorConstraint entity) => throw new NotImplementedException();
		public Task<string?> DeleteAsync(EntArchConnectorConstraint entity) => throw new NotImplementedException();
		public Task<IEnumerable<EntArchAttribute>> GetAttributesAsync(EntArchElement element) => throw new NotImplementedException();
		public Task<EntArchAttribute?> GetAttributeAsync(int id) => throw new NotImplementedException();
		public Task<EntArchAttribute?> GetAttributeAsync(string guid) => throw new NotImplementedException();
		public Task<IEnumerable<EntArchAttributeTaggedValue>> GetTaggedValuesAsync(EntArchAttribute attribute) => throw new NotImplementedException();
		public Task<IEnumerable<EntArchAttributeConstraint>> GetConstraintsAsync(EntArchAttribute attribute) => throw new NotImplementedException();
		public Task<IEnumerable<EntArchConnectorTaggedValue>> GetTaggedValuesAsync(EntArchConnector connector) => throw new NotImplementedException();
		public Task<IEnumerable<EntArchConnectorConstraint>> GetConstraintsAsync(EntArchConnector connector) => throw new NotImplementedException();
		public Task<IEnumerable<EntArchDiagramLink>> GetDiagramLinksAsync(EntArchConnector connector) => throw new NotImplementedException();
		public Task<IEnumerable<(EntArchConnector Connector, EntArchDiagramLink DiagramLink)>> GetDiagramLinksAsync(EntArchDiagram diagram) => throw new NotImplementedException();
	}
}
