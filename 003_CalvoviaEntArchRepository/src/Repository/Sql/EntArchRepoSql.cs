/*
 * Reads a model repository through the EA Repository's SQLQuery call: each XML answer is parsed
 * with XDocument, and every row that DatasetRows yields becomes an entity through the matching
 * Pull_ method. Packages, elements, attributes, operations and connectors are read one query at a
 * time. Their child rows (constraints, tagged values, parameters, conditions, efforts, files and
 * the like) come either from a direct query per parent or, when the constructor gets a package
 * guid, from lists loaded once in the constructor and filtered in memory by parent id. The bulk
 * queries are built by nesting small SQL-string helpers into chains of "in (subquery)", so a
 * package id narrows object ids, which in turn narrow attribute, operation, connector or parameter
 * rows. A separate group loads the package tree as id, parent and guid triples and answers which
 * of a set of packages lie under a given package, searching either downward or upward.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;
using System.Xml.Linq;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Operation;
using EA;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using System.Data.Common;

namespace Calvovia.EntArch.Repository.Repository.Sql
{
    /// <summary>
    /// Every task-returning reader wraps a synchronous query in Task.FromResult, so the task is
    /// already complete when returned and all SQL work happens on the calling thread. Only the
    /// constructor writes the cache fields. For cached kinds an instance therefore reflects the
    /// rows as they stood at construction, while uncached kinds such as packages, attributes,
    /// operations and connectors are read afresh on each call.
    /// </summary>
    public class EntArchRepoSql : IEntArchRepo,
        IEntArchRepoCRUD<EntArchPackage>,
        IEntArchRepoCRUD<EntArchElement>,
        IEntArchRepoCRUD<EntArchDiagram>,
        IEntArchRepoCRUD<EntArchAttribute>,
        IEntArchRepoCRUD<EntArchOperation>,
        IEntArchRepoCRUD<EntArchParameter>,
        IEntArchRepoCRUD<EntArchConnector>,
        IEntArchRepoCRUD<EntArchElementTaggedValue>,
        IEntArchRepoCRUD<EntArchAttributeTaggedValue>,
        IEntArchRepoCRUD<EntArchOperationTaggedValue>,
        IEntArchRepoCRUD<EntArchParameterTaggedValue>,
        IEntArchRepoCRUD<EntArchConnectorTaggedValue>,
        IEntArchRepoCRUD<EntArchConnectorConstraint>,
        IEntArchRepoCRUD<EntArchDiagramObject>,
        IEntArchRepoCRUD<EntArchDiagramLink>,
        IEntArchRepoCRUD<EntArchIssue>,
        IEntArchRepoCRUD<EntArchRequirement>,
        IEntArchRepoCRUD<EntArchScenario>,
        IEntArchRepoCRUD<EntArchFile>,
        IEntArchRepoCRUD<EntArchAttributeConstraint>,
        IEntArchRepoCRUD<EntArchElementConstraint>,
        IEntArchRepoCRUD<EntArchOperationPost>,
        IEntArchRepoCRUD<EntArchOperationPre>,
        IEntArchRepoCRUD<EntArchEffort>,
        IEntArchRepoCRUD<EntArchMetric>,
        IEntArchRepoCRUD<EntArchRisk>,
        IEntArchRepoCRUD<EntArchResource>,
        IEntArchRepoCRUD<EntArchTest>,
        IEntArchRepoCRUD<EntArchElementCustomProperty>,
        IEntArchRepoActions, IReadConnectors, IReadElements, IReadDiagrams, IReadPackages, IReadAttributes, IReadOperations,
        IReadElementLeafs, IReadOperationLeafs, IReadAttributeLeafs, IReadConnectorLeafs, IReadOperationParameterLeafs, IReadDiagramsLeafs,
        IEntArchRepoSkeleton
    {
        // Per instance, so constructing a second instance leaves the repository of every existing
        // instance as it was.
        private EA.Repository Repository { get; set; } = null!;

        // These placeholder parents are static, so all instances share them. Every row loaded into
        // a cache is pulled with one of these instead of its real owner. The Get methods later
        // pick cached rows by ParentId, or by ParGuid for parameter tagged values, so an item from
        // the cache carries this placeholder as its parent, while an item from the query path
        // carries the object that was passed in.
        private static readonly EntArchElement dummyCacheElementParent = new EntArchElement((IEntArchRepo)null!, (object)null!, (EntArchBranchEntity)null!);
        private static readonly EntArchAttribute dummyCacheAttributeParent = new EntArchAttribute((IEntArchRepo)null!, (object)null!, (EntArchElement)null!);
        private static readonly EntArchOperation dummyCacheOperationParent = new EntArchOperation((IEntArchRepo)null!, (object)null!, (EntArchBranchEntity)null!);
        private static readonly EntArchConnector dummyCacheConnectorParent = new EntArchConnector(null!, null!);
        private static readonly EntArchParameter dummyCacheOperationParameterParent = new EntArchParameter((IEntArchRepo)null!, (object)null!, (EntArchOperation)null!);

        #region CacheProperties
        // There is one cache list per kind of child row. All stay null when the constructor gets
        // no package guid; otherwise the constructor sets each one to a non-null list, because
        // every Cache method returns an empty sequence rather than null when nothing comes back. A
        // non-null field sends its Get method to the in-memory filter with no SQL. An owner
        // outside the cached package then gets an empty result, since no query runs for it.
        private IEnumerable<EntArchAttributeTaggedValue>? _AttributeTaggedValue = null;
        private IEnumerable<EntArchAttributeConstraint>? _AttributeConstraint = null;
        private IEnumerable<EntArchParameter>? _OperationParameter = null;
        private IEnumerable<EntArchParameterTaggedValue>? _OperationParameterTaggedValues = null;
        private IEnumerable<EntArchOperationPre> _OperationPreCondition = null;
        private IEnumerable<EntArchOperationPost> _OperationPostCondition = null;
        private IEnumerable<EntArchOperationTaggedValue> _OperationTaggedValue = null;
        private IEnumerable<EntArchConnectorConstraint>? _ConnectorConstraint = null;
        private IEnumerable<EntArchConnectorTaggedValue>? _ConnectorTaggedValue = null;
        private IEnumerable<EntArchElementConstraint>? _Constraint = null;
        private IEnumerable<EntArchElementTaggedValue>? _TaggedValue = null;

        // These hold the element-level child rows, cached the same way as the fields above and
        // matched against the owning object's id through ParentId.
        private IEnumerable<EntArchEffort>? _Effort = null;
        private IEnumerable<EntArchFile>? _File = null;
        private IEnumerable<EntArchIssue>? _Issue = null;
        private IEnumerable<EntArchMetric>? _Metric = null;
        private IEnumerable<EntArchRequirement>? _Requirement = null;
        private IEnumerable<EntArchResource>? _Resource = null;
        private IEnumerable<EntArchRisk>? _Risk = null;
        private IEnumerable<EntArchScenario>? _Scenario = null;
        private IEnumerable<EntArchTest>? _Test = null;
        #endregion CacheProperties

        // When packageGuid is not null, the constructor runs twenty bulk queries up front, one per
        // cache field. After that, each per-parent lookup of those kinds costs no SQL. Each cache
        // query stands alone, so the order of the assignments below has no effect on their
        // contents.
        public EntArchRepoSql(EA.Repository repository, string? packageGuid = null)
        {
            Repository = repository;

            // With no guid every cache field stays null, so each Get method falls back to one SQL
            // query per parent object.
            if (packageGuid == null) return;

            // An empty guid, or a lookup that yields no package, gives 0. SqlByPackage(0) then
            // drops the where clause, so the caches hold the rows of every object in the
            // repository rather than of one package.
            int package_id = !String.IsNullOrEmpty(packageGuid)
                ? Repository.GetPackageByGuid(packageGuid)?.PackageID ?? 0
                : 0;

            // Attribute caches cover every attribute owned by the package's objects, matched later
            // by attribute id.
            _AttributeConstraint = CacheAttributeConstraint(package_id);
            _AttributeTaggedValue = CacheAttributeTaggedValue(package_id);

            // The operation caches follow. Parameter tagged values are matched later by parameter
            // guid; the rest are matched by operation id.
            _OperationParameter = CacheOperationParameter(package_id);
            _OperationParameterTaggedValues = CacheOperationParameterTaggedValue(package_id);
            _OperationPreCondition = CacheOperationPreCondition(package_id);
            _OperationPostCondition = CacheOperationPostCondition(package_id);
            _OperationTaggedValue = CacheOperationTaggedValue(package_id);

            // The connector caches include connectors that have either end on one of the package's
            // objects.
            _ConnectorConstraint = CacheConnectorConstraint(package_id);
            _ConnectorTaggedValue = CacheConnectorTaggedValue(package_id);

            _Constraint = CacheConstraint(package_id);
            _TaggedValue = CacheTaggedValue(package_id);

            _Effort = CacheEffort(package_id);
            _File = CacheFile(package_id);
            _Issue = CacheIssue(package_id);
            _Metric = CacheMetric(package_id);
            _Requirement = CacheRequirement(package_id);
            _Resource = CacheResource(package_id);
            _Risk = CacheRisk(package_id);
            _Scenario = CacheScenario(package_id);
            _Test = CacheTest(package_id);
        }

        #region Sql
      
        // Turns a package id into the filter for t_object. 0 gives an empty string, which matches
        // all objects; 7 gives "where package_id = 7". Only objects whose own package_id equals
        // the id match, so objects held in nested packages fall outside this filter.
        private static string SqlByPackage(int packageId) => packageId == 0 ? "" : $"where package_id = {packageId}";
        // This is the innermost subquery of every cache chain. With id 7 it yields "select
        // object_id from t_object where package_id = 7", and the outer helpers wrap it in "in
        // (...)".
        private static string SqlElementsByPackage(string byPackage) => $"select object_id from t_object {byPackage}";
        // Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        // a'b becomes a''b. A null value becomes an empty string.
        private static string SqlText(string? value) => (value ?? "").Replace("'", "''");

        #endregion Sql


        #region IEntArchRepoCRUD<Package>

        public Task<EntArchPackage> GetPackageAsync(string guid) => Task.FromResult(GetPackage(guid));
        // Looks up one package by ea_guid. The row goes through Single, so a guid that matches
        // more than one row throws InvalidOperationException, and a null from DatasetRows throws
        // the ArgumentException below. The package is pulled without a parent.
        private EntArchPackage GetPackage(string guid)
        {
            var docXml = XDocument.Parse(Repository.SQLQuery($"select * from t_package where ea_guid = '{SqlText(guid)}'"));
            var container = docXml.DatasetRows();
            return (container is not null) 
                ? container.Single().Pull_Package(this) 
                : throw new ArgumentException("Repository.GetPackageByGuid(guid) is not EA.Package");
        }

        // Returns only the direct child packages, meaning rows whose parent_id equals the given
        // package's Id; grandchildren are not included. Each child is pulled with the given
        // package as its parent. The SQL runs once here, but the Select is deferred, so every
        // enumeration of the result runs Pull_Package again on the parsed rows.
        public Task<IEnumerable<EntArchPackage>> GetPackagesAsync(EntArchPackage package)
        {
            var docXml = XDocument.Parse(Repository.SQLQuery($"select * from t_package where parent_id = {package.Id}"));
            IEnumerable<EntArchPackage> packages =
                docXml.DatasetRows()
                    ?.Select((pck => pck.Pull_Package(this, package)))
                ?? Array.Empty<EntArchPackage>()
                ;
            return Task.FromResult(packages);
        }

        #endregion IEntArchRepoCRUD<Package>

        #region IEntArchRepoCRUD<EntArchAttribute>

        // This is the second level of the attribute chain: the ids of all attributes whose owning
        // object lies in filterPackage.
        private static string SqlAttributesByPackage(string filterPackage) =>
            $"select id from t_attribute where object_id in ({filterPackage})";
        private static string SqlAttributeConstraintsByPackage(string filter) =>
            $"select * from t_attributeconstraints where object_id in ({filter})";
        private static string SqlAttributeTaggedValuesByPackage(string filter) =>
            $"select * from t_attributetag where elementid in ({filter})";

        // Loads the constraints of every attribute of the filtered objects in one query. For
        // package 7 the SQL reads "select * from t_attributeconstraints where object_id in (select
        // id from t_attribute where object_id in (select object_id from t_object where package_id
        // = 7))", so the constraint's object_id column is matched against attribute ids. ToList
        // pulls each row once, so later filtering does not repeat Pull_AttributeConstraint.
        private List<EntArchAttributeConstraint>? CacheAttributeConstraint(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlAttributeConstraintsByPackage(
                        SqlAttributesByPackage(
                            SqlElementsByPackage(
                                SqlByPackage(packageId)
                            )))));

            // A null result from DatasetRows, or one that is not an IList, yields an empty list,
            // never null.
            return (docXml.DatasetRows() is IList<XElement> container) 
                ? container.Select(taggedValue => taggedValue.Pull_AttributeConstraint(this, dummyCacheAttributeParent)).ToList() 
                : new List<EntArchAttributeConstraint>();
        }

        // Uses the same chain as CacheAttributeConstraint but ends in t_attributetag, whose
        // elementid column is matched against attribute ids.
        private List<EntArchAttributeTaggedValue>? CacheAttributeTaggedValue(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlAttributeTaggedValuesByPackage(
                        SqlAttributesByPackage(
                            SqlElementsByPackage(
                                SqlByPackage(packageId)
                            )))));

            return (docXml.DatasetRows() is IList<XElement> container)
                ? container.Select(taggedValue => taggedValue.Pull_AttributeTaggedValue(this, dummyCacheAttributeParent)).ToList() 
                : new List<EntArchAttributeTaggedValue>();
        }

        // Reads one attribute by id; First takes the first row returned. The parent stays null
        // unless a caller passes one, and GetAttributeAsync passes none. A null row set throws
        // ArgumentException.
        private EntArchAttribute GetAttribute(int id, EntArchElement parent = null)
        {
            var docXml = XDocument.Parse(Repository.SQLQuery($"select * from t_attribute where id = {id}"));
            var container = docXml.DatasetRows();

            return (container is not null)
                ? container.First().Pull_Attribute(this, parent)
                : throw new ArgumentException("Repository.GetAttributeByID(id) is not EA.Attribute");
        }

        // Works like the id overload but keys on ea_guid, with the guid quote-escaped by SqlText.
        private EntArchAttribute GetAttribute(string guid, EntArchElement parent = null)
        {
            var docXml = XDocument.Parse(Repository.SQLQuery($"select * from t_attribute where ea_guid = '{SqlText(guid)}'"));
            var container = docXml.DatasetRows();

            return (container is not null)
                ? container.First().Pull_Attribute(this, parent)
                : throw new ArgumentException("Repository.GetAttributeByID(id) is not EA.Attribute");
        }

        // Reads every attribute of one element with a direct query, since attributes themselves
        // are never cached. Each attribute is pulled with the element as its parent, and the
        // Select stays deferred.
        public Task<IEnumerable<EntArchAttribute>> GetAttributesAsync(EntArchElement element)
        {
            var docXml =
                XDocument.Parse(Repository.SQLQuery($"select * from t_attribute where object_id = {element.Id}"));

            var attributes = (docXml.DatasetRows() is { } container)
                ?           container.Select(attribute => attribute.Pull_Attribute(this, element))
                :           Array.Empty<EntArchAttribute>();

            return Task.FromResult(attributes.AsEnumerable());
        }

        // With the cache set, this filters the cached list by ParentId and runs no query;
        // otherwise it queries t_attributeconstraints by attribute id. Either way the result is
        // deferred: the Where filters again and the Select pulls again on every enumeration.
        public Task<IEnumerable<EntArchAttributeConstraint>> GetConstraintsAsync(EntArchAttribute attribute)
        {
            var constraints = _AttributeConstraint != null
                ? _AttributeConstraint.Where(x => x.ParentId == attribute.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_attributeconstraints where object_id = {attribute.Id}"))
                    .DatasetRows()
                    ?.Select(constraint => constraint.Pull_AttributeConstraint(this, attribute)) ??
                  Array.Empty<EntArchAttributeConstraint>();

            return Task.FromResult(constraints);
        }

        // Follows the same cache-or-query rule as the attribute constraints above, reading
        // t_attributetag rows whose elementid is the attribute id.
        public Task<IEnumerable<EntArchAttributeTaggedValue>> GetTaggedValuesAsync(EntArchAttribute attribute)
        {
            var taggedValues = _AttributeTaggedValue != null
                ? _AttributeTaggedValue.Where(x => x.ParentId == attribute.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_attributetag where elementid = {attribute.Id}"))
                    .DatasetRows()
                    ?.Select(taggedValue => taggedValue.Pull_AttributeTaggedValue(this, attribute)) ??
                  Array.Empty<EntArchAttributeTaggedValue>();

            return Task.FromResult(taggedValues);
        }

        // Both overloads pass no parent, so the attribute they return has a null parent.
        public Task<EntArchAttribute> GetAttributeAsync(int id) => Task.FromResult(GetAttribute(id));
        public Task<EntArchAttribute> GetAttributeAsync(string guid) => Task.FromResult(GetAttribute(guid));

        #endregion IEntArchRepoCRUD<EntArchAttribute>

        #region IEntArchRepoCRUD<EntArchConnector>

        // Selects connector ids that touch the filtered objects at either end. filterPackage is
        // inserted twice, so the object subquery is inlined twice. A connector with only one end
        // among the filtered objects is still included.
        private static string
            SqlConnectorsByPackage(string filterPackage) =>
            $"select distinct(connector_id) from t_connector where start_object_id in({filterPackage}) or end_object_id in({filterPackage})";

        private static string SqlConnectorConstraintsByPackage(string filter) =>
            $"select * from t_connectorconstraint where connectorid in ({filter})";

        private static string SqlConnectorTaggedValuesByPackage(string filter) =>
            $"select * from t_connectortag where elementid in ({filter})";

        // Loads the constraints of every connector in the chain above, matched through
        // t_connectorconstraint.connectorid.
        private List<EntArchConnectorConstraint>? CacheConnectorConstraint(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlConnectorConstraintsByPackage(
                        SqlConnectorsByPackage(
                            SqlElementsByPackage(
                                SqlByPackage(packageId)
                            )))));

            // A null or non-list result gives an empty list, so the field is never left null.
            return (docXml.DatasetRows() is IList<XElement> container)
                ? container.Select(taggedValue => taggedValue.Pull_ConnectorConstraint(this, dummyCacheConnectorParent)).ToList() 
                : new List<EntArchConnectorConstraint>();
        }

        // Loads the tagged values of those connectors from t_connectortag, whose elementid is
        // matched against connector ids. This method only checks for null, so any non-null row set
        // is pulled.
        private List<EntArchConnectorTaggedValue>? CacheConnectorTaggedValue(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlConnectorTaggedValuesByPackage(
                        SqlConnectorsByPackage(
                            SqlElementsByPackage(
                                SqlByPackage(packageId)
                            )))));

            var container = docXml.DatasetRows();
            return (container is not null)
                ? container.Select(taggedValue => taggedValue.Pull_ConnectorTaggedValue(this, dummyCacheConnectorParent)).ToList()
                : new List<EntArchConnectorTaggedValue>();
        }

        // Reads one connector by id, taking the first row, and pulls it with no parent argument.
        // GetConnectorAsync wraps this method.
        public EntArchConnector GetConnector(int id)
        {
            var docXml = XDocument.Parse(Repository.SQLQuery($"select * from t_connector where connector_id = {id}"));
            var container = docXml.DatasetRows();

            return (container is not null)
                ? container.First().Pull_Connector(this)
                : throw new ArgumentException("Repository.GetConnectorByID(id) is not EA.Connector");
        }

        // Returns every connector that starts or ends at the element. A connector from the element
        // to itself is one row, so it comes back once. Connectors are pulled without the element
        // as an argument.
        public Task<IEnumerable<EntArchConnector>> GetConnectorsAsync(EntArchElement element)
        {
            var docXml =
                XDocument.Parse(Repository.SQLQuery(
                    $"select * from t_connector where start_object_id = {element.Id} or end_object_id = {element.Id}"));

            IEnumerable<EntArchConnector> output =
                docXml.DatasetRows()?.Select(connector => connector.Pull_Connector(this))
                ?? Array.Empty<EntArchConnector>();

            return Task.FromResult(output);

        }

        public Task<IEnumerable<EntArchConnectorConstraint>> GetConstraintsAsync(EntArchConnector connector)
        {
            // With the cache set, this filters by ParentId. Otherwise the query result must be an
            // IList to be pulled, and anything else gives an empty array.
            var constraints = _ConnectorConstraint != null
                ? _ConnectorConstraint.Where(x => x.ParentId == connector.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_connectorconstraint where connectorid = {connector.Id}"))
                    .DatasetRows() is IList<XElement> container
                    ? container.Select(constraint => constraint.Pull_ConnectorConstraint(this, connector))
                    : Array.Empty<EntArchConnectorConstraint>();

            return Task.FromResult(constraints);
        }

        public Task<IEnumerable<EntArchConnectorTaggedValue>> GetTaggedValuesAsync(EntArchConnector connector)
        {
            // Follows the same rule for connector tagged values, querying t_connectortag by the
            // connector id in elementid.
            var taggedValues = _ConnectorTaggedValue != null
                ? _ConnectorTaggedValue.Where(x => x.ParentId == connector.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_connectortag where elementid = {connector.Id}"))
                    .DatasetRows()
                    ?.Select(taggedValue => taggedValue.Pull_ConnectorTaggedValue(this, connector)) ??
                  Array.Empty<EntArchConnectorTaggedValue>();

            return Task.FromResult(taggedValues);
        }

        public Task<EntArchConnector> GetConnectorAsync(int id) => Task.FromResult(GetConnector(id));

        #endregion IEntArchRepoCRUD<EntArchConnector>

        #region IEntArchRepoCRUD<EntArchElement>

        // The element-level chains have only two levels. Each helper here wraps the object-id
        // subquery in "object_id in (...)" against one child table of t_object.
        private static string SqlConstraintsByPackage(string filter) => $"select * from t_objectconstraint where object_id in ({filter})";
        private static string SqlTaggedValuesByPackage(string filter) => $"select * from t_objectproperties where object_id in ({filter})";
        private static string SqlEffortByPackage(string filter) => $"select * from t_objecteffort where object_id in ({filter})";
        private static string SqlFileByPackage(string filter) => $"select * from t_objectfiles where object_id in ({filter})";
        private static string SqlIssueByPackage(string filter) => $"select * from t_objectproblems where object_id in ({filter})";
        private static string SqlMetricByPackage(string filter) => $"select * from t_objectmetrics where object_id in ({filter})";
        private static string SqlRequirementByPackage(string filter) => $"select * from t_objectrequires where object_id in ({filter})";
        private static string SqlResourceByPackage(string filter) => $"select * from t_objectresource where object_id in ({filter})";
        private static string SqlRiskByPackage(string filter) => $"select * from t_objectrisks where object_id in ({filter})";
        private static string SqlScenarioByPackage(string filter) => $"select * from t_objectscenarios where object_id in ({filter})";
        private static string SqlTestByPackage(string filter) => $"select * from t_objecttests where object_id in ({filter})";

        // Loads the constraints of all filtered objects in one query. The cache methods that
        // follow have the same shape and differ only in the table and the Pull_ method.
        private IEnumerable<EntArchElementConstraint>? CacheConstraint(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlConstraintsByPackage(
                        SqlElementsByPackage(
                        SqlByPackage(packageId)))));

            // The { } pattern accepts any non-null result. A null falls back to an empty sequence,
            // so the field is still non-null and GetConstraintsAsync stays on the cached path.
            IEnumerable<EntArchElementConstraint> constraints = 
                docXml.DatasetRows() is { } container
                ? container.Select(taggedValue => taggedValue.Pull_Constraint(this, dummyCacheElementParent)).ToList() 
                : System.Linq.Enumerable.Empty<EntArchElementConstraint>();
            return constraints;
        }

        // Loads the tagged values of all filtered objects from t_objectproperties, matched later
        // by ParentId.
        private List<EntArchElementTaggedValue>? CacheTaggedValue(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlTaggedValuesByPackage(
                        SqlElementsByPackage(
                            SqlByPackage(packageId)
                        ))));

            var container = docXml.DatasetRows();
            return (container is not null)
                ? container.Select(taggedValue => taggedValue.Pull_TaggedValue(this, dummyCacheElementParent)).ToList()
                : new List<EntArchElementTaggedValue>();
        }

        // Loads efforts from t_objecteffort for all filtered objects and pulls them against the
        // placeholder element.
        private IEnumerable<EntArchEffort>? CacheEffort(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlEffortByPackage(
                        SqlElementsByPackage(
                            SqlByPackage(packageId)
                        ))));

            IEnumerable<EntArchEffort> efforts = docXml.DatasetRows() is { } container
                ? container.Select(effort => effort.Pull_Effort(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchEffort>();
            return efforts;
        }
        // Loads file rows from t_objectfiles; a null result gives an empty sequence.
        private IEnumerable<EntArchFile>? CacheFile(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlFileByPackage(
                        SqlElementsByPackage(
                            SqlByPackage(packageId)
                        ))));

            IEnumerable<EntArchFile> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_File(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchFile>();
            return efforts;
        }
        // Loads issue rows, which come from t_objectproblems.
        private IEnumerable<EntArchIssue>? CacheIssue(int packageId= 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlIssueByPackage(
                    SqlElementsByPackage(
                        SqlByPackage(packageId)
                    ))));

            IEnumerable<EntArchIssue> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_Issue(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchIssue>();
            return efforts;
        }
        // Loads metric rows from t_objectmetrics.
        private IEnumerable<EntArchMetric>? CacheMetric(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlMetricByPackage(
                    SqlElementsByPackage(
                        SqlByPackage(packageId)
                    ))));

            IEnumerable<EntArchMetric> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_Metric(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchMetric>();
            return efforts;
        }

        // Loads requirement rows from t_objectrequires.
        private IEnumerable<EntArchRequirement>? CacheRequirement(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlRequirementByPackage(
                    SqlElementsByPackage(
                        SqlByPackage(packageId)
                    ))));

            IEnumerable<EntArchRequirement> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_Requirement(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchRequirement>();
            return efforts;
        }
        // Loads resource rows from t_objectresource.
        private IEnumerable<EntArchResource>? CacheResource(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlResourceByPackage(
                    SqlElementsByPackage(
                        SqlByPackage(packageId)
                    ))));

            IEnumerable<EntArchResource> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_Resource(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchResource>();
            return efforts;
        }
        // Loads risk rows from t_objectrisks.
        private IEnumerable<EntArchRisk>? CacheRisk(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlRiskByPackage(
                    SqlElementsByPackage(
                        SqlByPackage(packageId)
                    ))));

            IEnumerable<EntArchRisk> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_Risk(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchRisk>();
            return efforts;
        }
        // Loads scenario rows from t_objectscenarios.
        private IEnumerable<EntArchScenario>? CacheScenario(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlScenarioByPackage(
                    SqlElementsByPackage(
                        SqlByPackage(packageId)
                    ))));

            IEnumerable<EntArchScenario> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_Scenario(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchScenario>();
            return efforts;
        }
        // Loads test rows from t_objecttests; this is the last of the element caches the
        // constructor fills.
        private IEnumerable<EntArchTest>? CacheTest(int packageId  = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlTestByPackage(
                    SqlElementsByPackage(
                        SqlByPackage(packageId)
                    ))));

            IEnumerable<EntArchTest> efforts = docXml.DatasetRows() is { } container
                ? container.Select(file => file.Pull_Test(this, dummyCacheElementParent)).ToList()
                : System.Linq.Enumerable.Empty<EntArchTest>();
            return efforts;
        }

        public Task<IEnumerable<EntArchElementConstraint>> GetConstraintsAsync(EntArchElement element)
        {
            // With the cache set, an element outside the cached package gets an empty sequence,
            // because the filter sees only rows loaded in the constructor and no query runs.
            var constraints = _Constraint != null
                ? _Constraint.Where(x => x.ParentId == element.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectconstraint where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(taggedValue => taggedValue.Pull_Constraint(this, element)) ??
                  Array.Empty<EntArchElementConstraint>();


            return Task.FromResult(constraints);
        }

        public Task<IEnumerable<EntArchElementTaggedValue>> GetTaggedValuesAsync(EntArchElement element)
        {
            // Element tagged values come from t_objectproperties by object_id when uncached, or
            // from the cached list filtered by ParentId.
            var taggedValues = _TaggedValue != null
                ? _TaggedValue.Where(x => x.ParentId == element.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectproperties where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(taggedValue => taggedValue.Pull_TaggedValue(this, element)) ??
                  Array.Empty<EntArchElementTaggedValue>();


            return Task.FromResult(taggedValues);
        }

        // This wrapper completes at once; Efforts makes the cache-or-query choice.
        public Task<IEnumerable<EntArchEffort>> GetEffortsAsync(EntArchElement element) => Task.FromResult(Efforts(element));
        private IEnumerable<EntArchEffort> Efforts(EntArchElement element)
        {
            var efforts = _Effort != null
                ? _Effort.Where(x => x.ParentId == element.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objecteffort where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(effort => effort.Pull_Effort(this, element)) ??
                  Array.Empty<EntArchEffort>();
                return efforts;
        }

        // The result is deferred on both paths, as it is for the efforts.
        public Task<IEnumerable<EntArchFile>> GetFilesAsync(EntArchElement element) => 
            Task.FromResult(Files(element));
        private IEnumerable<EntArchFile> Files(EntArchElement element)
        {
            var files = _File != null
                ? _File.Where(x => x.ParentId == element.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectfiles where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(file => file.Pull_File(this, element)) ??
                  Array.Empty<EntArchFile>();
            return files;
        }

        public Task<IEnumerable<EntArchIssue>> GetIssuesAsync(EntArchElement element) => 
            Task.FromResult(Issues(element));
        // Issues are read from t_objectproblems when uncached.
        private IEnumerable<EntArchIssue> Issues(EntArchElement element)
        {
            var issues = _Issue != null
                ? _Issue.Where(x => x.ParentId == element.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectproblems where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(issue => issue.Pull_Issue(this, element)) ??
                  Array.Empty<EntArchIssue>();
            return issues;
        }

        public Task<IEnumerable<EntArchMetric>> GetMetricsAsync(EntArchElement element) =>
            Task.FromResult(Metrics(element));
        private IEnumerable<EntArchMetric> Metrics(EntArchElement element)
        {
            // Metrics follow the same rule, reading t_objectmetrics when uncached.
            var issues = _Metric != null
                ? _Metric.Where(x => x.ParentId == element.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectmetrics where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(issue => issue.Pull_Metric(this, element)) ??
                  Array.Empty<EntArchMetric>();
            return issues;
        }
        // Unlike the task-returning readers, this method and the four after it are synchronous and
        // call ToList on both paths. The caller therefore gets a snapshot list rather than a
        // deferred filter over the cache.
        public IEnumerable<EntArchRequirement> Requirements(EntArchElement element)
        {
            var issues = _Requirement != null
                ? _Requirement.Where(x => x.ParentId == element.Id).ToList()
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectrequires where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(issue => issue.Pull_Requirement(this, element)).ToList() ??
                  Enumerable.Empty<EntArchRequirement>();
            return issues;
        }

        public IEnumerable<EntArchResource> Resources(EntArchElement element)
        {
            // Returns a snapshot list of resources, cached or from t_objectresource.
            var issues = _Resource != null
                ? _Resource.Where(x => x.ParentId == element.Id).ToList()
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectresource where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(issue => issue.Pull_Resource(this, element)).ToList() ??
                  Enumerable.Empty<EntArchResource>();
            return issues;
        }

        public IEnumerable<EntArchRisk> Risks(EntArchElement element)
        {
            // Returns a snapshot list of risks, cached or from t_objectrisks.
            var issues = _Risk != null
                ? _Risk.Where(x => x.ParentId == element.Id).ToList()
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectrisks where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(issue => issue.Pull_Risk(this, element)).ToList() ??
                  Enumerable.Empty<EntArchRisk>();
            return issues;
        }

        public IEnumerable<EntArchScenario> Scenarios(EntArchElement element)
        {
            // Returns a snapshot list of scenarios, cached or from t_objectscenarios.
            var issues = _Scenario != null
                ? _Scenario.Where(x => x.ParentId == element.Id).ToList()
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objectscenarios where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(issue => issue.Pull_Scenario(this, element)).ToList() ??
                  Enumerable.Empty<EntArchScenario>();
            return issues;
        }

        public IEnumerable<EntArchTest> Tests(EntArchElement element)
        {
            // Returns a snapshot list of tests, cached or from t_objecttests.
            var issues = _Test != null
                ? _Test.Where(x => x.ParentId == element.Id).ToList()
                : XDocument.Parse(Repository.SQLQuery($"select * from t_objecttests where object_id = {element.Id}"))
                    .DatasetRows()
                    ?.Select(issue => issue.Pull_Test(this, element)).ToList() ??
                  Enumerable.Empty<EntArchTest>();
            return issues;
        }

        #endregion IEntArchRepoCRUD<EntArchElement>

        #region IEntArchRepoCRUD<EntArchOperation>

        // Selects the operation ids owned by the filtered objects; this is the second level of
        // every operation cache chain.
        private static string SqlOperationsByPackage(string filter) => $"select operationid from t_operation where object_id in ({filter})";
        // This is the third level for parameter tagged values. It selects each parameter's
        // ea_guid, because the query below matches t_taggedvalue.elementid against guids, not
        // numeric ids.
        private static string SqlOperationParametersGuidByPackage(string filter) => $"select ea_guid from t_operationparams where operationid in ({filter})";
        private static string SqlOperationParametersByPackage(string filter) => $"select * from t_operationparams where operationid in ({filter})";
        // Reads only t_taggedvalue rows whose baseclass is 'OPERATION_PARAMETER'.
        private static string SqlOperationParameterTaggedValuesByPackage(string filter) => $"select * from t_taggedvalue where baseclass = 'OPERATION_PARAMETER' and elementid in ({filter})";
        private static string SqlOperationPreConditionByPackage(string filter) => $"select * from t_operationpres where operationid in ({filter})";
        private static string SqlOperationPostConditionByPackage(string filter) => $"select * from t_operationposts where operationid in ({filter})";
        private static string SqlOperationTaggedValuesByPackage(string filter) => $"select * from t_operationtag where elementid in ({filter})";


        // Loads the parameters of every operation of the filtered objects from t_operationparams,
        // matched later by ParentId.
        private List<EntArchParameter>? CacheOperationParameter(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlOperationParametersByPackage(
                        SqlOperationsByPackage(
                            SqlElementsByPackage(
                                SqlByPackage(packageId)
                            )))));

            var container = docXml.DatasetRows();
            return (container is not null) 
                ? container.Select(taggedValue => taggedValue.Pull_OperationParameter(this, dummyCacheOperationParent)).ToList() 
                : new List<EntArchParameter>();
        }

        // This is the deepest chain, with subqueries nested four levels down: package to object
        // ids, to operation ids, to parameter guids, to tagged values. Rows are pulled against the
        // placeholder parameter, and GetTaggedValuesAsync(EntArchParameter) later matches them by
        // ParGuid.
        private List<EntArchParameterTaggedValue>? CacheOperationParameterTaggedValue(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlOperationParameterTaggedValuesByPackage(
                        SqlOperationParametersGuidByPackage(
                            SqlOperationsByPackage(
                                SqlElementsByPackage(
                                    SqlByPackage(packageId)
                                ))))));

            var container = docXml.DatasetRows();
            return (container is not null)
                ? container.Select(taggedValue => taggedValue.Pull_OperationParameterTaggedValue(this, dummyCacheOperationParameterParent)).ToList() 
                : new List<EntArchParameterTaggedValue>();
        }

        // Loads the preconditions of all those operations from t_operationpres. The IList return
        // type takes the ToList result as it is.
        private IList<EntArchOperationPre>? CacheOperationPreCondition(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlOperationPreConditionByPackage(
                    SqlOperationsByPackage(
                        SqlElementsByPackage(
                            SqlByPackage(packageId)
                        )))));

            return (docXml.DatasetRows() is IList<XElement> container) 
                ? container.Select(taggedValue => taggedValue.Pull_OperationPre(this, dummyCacheOperationParent)).ToList() 
                : new List<EntArchOperationPre>();
        }

        // Loads postconditions from t_operationposts the same way.
        private IList<EntArchOperationPost>? CacheOperationPostCondition(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    SqlOperationPostConditionByPackage(
                        SqlOperationsByPackage(
                            SqlElementsByPackage(
                                SqlByPackage(packageId)
                            )))));

            return (docXml.DatasetRows() is IList<XElement> container) 
                ? container.Select(taggedValue => taggedValue.Pull_OperationPost(this, dummyCacheOperationParent)).ToList() 
                : new List<EntArchOperationPost>();
        }

        // Loads operation tagged values from t_operationtag, whose elementid is matched against
        // operation ids.
        private IList<EntArchOperationTaggedValue>? CacheOperationTaggedValue(int packageId = 0)
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                SqlOperationTaggedValuesByPackage(
                    SqlOperationsByPackage(
                        SqlElementsByPackage(
                            SqlByPackage(packageId)
                        )))));

            return (docXml.DatasetRows() is IList<XElement> container) 
                ? container.Select(taggedValue => taggedValue.Pull_OperationTaggedValue(this, dummyCacheOperationParent)).ToList() 
                : new List<EntArchOperationTaggedValue>();
        }

        // Reads one operation by id, taking the first row. The parent stays null unless given, and
        // GetOperationAsync gives none.
        private EntArchOperation GetOperation(int id, EntArchElement parent = null)
        {
            var docXml = XDocument.Parse(Repository.SQLQuery($"select * from t_operation where operationid = {id}"));
            var container = docXml.DatasetRows();

            return (container is not null)
                ? container.First().Pull_Operation(this, parent)
                : throw new ArgumentException("Repository.GetOperationByID(id) is not EA.Operation");
        }

        // Reads every operation of one element with a direct query, since operations themselves
        // are never cached. Each operation is pulled with the element as its parent.
        public Task<IEnumerable<EntArchOperation>> GetOperationsAsync(EntArchElement element)
        {
            var docXml =
                XDocument.Parse(Repository.SQLQuery($"select * from t_operation where object_id = {element.Id}"));

            IEnumerable<EntArchOperation> output =
                docXml.DatasetRows()?.Select(connector => connector.Pull_Operation(this, element))
                ?? Array.Empty<EntArchOperation>();

            return Task.FromResult(output);
        }

        public Task<IEnumerable<EntArchParameter>> GetParametersAsync(EntArchOperation operation)
        {
            // With the cache set, this filters parameters by ParentId, which holds the operation
            // id; otherwise it queries t_operationparams by operationid.
            var constraints = _OperationParameter != null
                ? _OperationParameter.Where(x => x.ParentId == operation.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_operationparams where operationid = {operation.Id}"))
                    .DatasetRows()
                    ?.Select(constraint => constraint.Pull_OperationParameter(this, operation)) ??
                  Array.Empty<EntArchParameter>();

            return Task.FromResult(constraints);
        }

        public Task<IEnumerable<EntArchParameterTaggedValue>> GetTaggedValuesAsync(EntArchParameter parameter)
        {
            // Parameter tagged values are matched by guid, not id. The cache path compares ParGuid
            // with parameter.Guid, and the query path puts the quote-escaped guid into elementid
            // within the OPERATION_PARAMETER base class.
            var taggedValues = _OperationParameterTaggedValues != null
                ? _OperationParameterTaggedValues.Where(x => x.ParGuid == parameter.Guid)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_taggedvalue where baseclass = 'OPERATION_PARAMETER' and elementid = '{SqlText($"{parameter.Guid}")}'"))
                    .DatasetRows()
                    ?.Select(taggedValue => taggedValue.Pull_OperationParameterTaggedValue(this, parameter)) ??
                  Array.Empty<EntArchParameterTaggedValue>();

            return Task.FromResult(taggedValues);
        }

        public Task<IEnumerable<EntArchOperationPre>> GetPreConditionsAsync(EntArchOperation operation)
        {
            // Reads preconditions by operation id, from the cache or t_operationpres.
            var constraints = _OperationPreCondition != null
                ? _OperationPreCondition.Where(x => x.ParentId == operation.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_operationpres where operationid = {operation.Id}"))
                    .DatasetRows()
                    ?.Select(constraint => constraint.Pull_OperationPre(this, operation)) ??
                  Array.Empty<EntArchOperationPre>();

            return Task.FromResult(constraints);
        }

        public Task<IEnumerable<EntArchOperationPost>> GetPostConditionsAsync(EntArchOperation operation)
        {
            // Reads postconditions by operation id, from the cache or t_operationposts.
            var constraints = _OperationPostCondition != null
                ? _OperationPostCondition.Where(x => x.ParentId == operation.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_operationposts where operationid = {operation.Id}"))
                    .DatasetRows()
                    ?.Select(constraint => constraint.Pull_OperationPost(this, operation)) ??
                  Array.Empty<EntArchOperationPost>();

            return Task.FromResult(constraints);
        }

        public Task<IEnumerable<EntArchOperationTaggedValue>> GetTaggedValuesAsync(EntArchOperation operation)
        {
            // Reads operation tagged values by operation id, from the cache or t_operationtag.
            var taggedValues = _OperationTaggedValue != null
                ? _OperationTaggedValue.Where(x => x.ParentId == operation.Id)
                : XDocument.Parse(Repository.SQLQuery($"select * from t_operationtag where elementid = {operation.Id}"))
                    .DatasetRows()
                    ?.Select(taggedValue => taggedValue.Pull_OperationTaggedValue(this, operation)) ??
                  Array.Empty<EntArchOperationTaggedValue>();

            return Task.FromResult(taggedValues);
        }

        public Task<EntArchOperation> GetOperationAsync(int id) => Task.FromResult(GetOperation(id));

        #endregion IEntArchRepoCRUD<EntArchOperation>


        #region SkeletonForward

        // Loads the whole package tree in one query as flat triples: Id from package_id, Par from
        // parent_id, and Guid parsed from ea_guid. The indexes 0, 1 and 2 follow the column order
        // of the select, so reordering the select changes what each ValueToInt or ValueToString
        // call reads. Guid.Parse throws on a value that is not a guid.
        public List<Pck> PackageSkeleton()
        {
            var docXml = XDocument.Parse(
                Repository.SQLQuery(
                    "select package_id, parent_id, ea_guid from t_package"));

            return (docXml.DatasetRows() is { } container)
                    ? container.Select(package => new Pck()
                    {
                        Id = package.ValueToInt(0),
                        Par = package.ValueToInt(1),
                        Guid = Guid.Parse(package.ValueToString(2))
                    })                    .ToList()
                    : new List<Pck>();
        }
        // Returns the members of find that lie at or below parent, found by walking down from
        // parent. Guids become ids through First, so a guid missing from skeleton throws
        // InvalidOperationException. The output follows the walk's depth-first pre-order, not the
        // order of find, and parent itself is included if it is in find. Example: with packages 1
        // (Par 0), 2 (Par 1), 3 (Par 2) and 4 (Par 0), parent 1 and find {3, 4}, the walk visits
        // 1, 2 and 3 and returns only 3.
        public IEnumerable<Guid> ChildFilterUpDown(Guid parent, List<Guid> find, List<Pck> skeleton)
        {
            List<int> children = new List<int>();

            int idParent = skeleton.First(s => s.Guid == parent).Id;
            List<int> idFind = find.Select(f => skeleton.First(s => s.Guid == f).Id).ToList();

            UpDown(idParent, idFind, children, skeleton);

            List<Guid> output = children.Select(f => skeleton.First(s => s.Id == f).Guid).ToList();

            return output;
        }
        // Records par when it is in find, then recurses into every package whose Par equals par.
        // Each node is recorded at most once per visit, so a duplicate in find still yields one
        // entry. Every call scans the whole skeleton for children, so a full walk of n packages
        // costs about n scans of n entries. The recursion depth equals the depth of the tree.
        public void UpDown(int par, List<int> find, List<int> children, List<Pck> skeleton)
        {
            if (find.Contains(par)) children.Add(par);
            List<int> cs = skeleton.Where(pck => pck.Par == par).Select(pck => pck.Id).ToList();
            foreach (int c in cs)
            {
                UpDown(c, find, children, skeleton);
            }
        }
        // Answers the same question upward: each id in find climbs its parent links until it
        // reaches parent or a root. The results keep the order of find, and a guid listed twice
        // appears twice. The cost depends on the depth of each package in find rather than on the
        // size of the subtree. With the example tree above, 3 climbs 3 to 2 to 1 and matches,
        // while 4 has Par 0 and is dropped.
        public IEnumerable<Guid>? ChildFilterDownUp(Guid parent, List<Guid> find, List<Pck> skeleton)
        {
            List<int> children = new List<int>();

            int idParent = skeleton.First(s => s.Guid == parent).Id;
            List<int> idFind = find.Select(f => skeleton.First(s => s.Guid == f).Id).ToList();

            foreach (int f in idFind)
            {
                if (DownUp(idParent, f, skeleton)) children.Add(f);
            }

            List<Guid> output = children.Select(f => skeleton.First(s => s.Id == f).Guid).ToList();



            return output;
        }
        // Returns true when find is par or has par among its ancestors. The equality check runs
        // first, so a root equal to par still matches. Otherwise the climb stops with false at a
        // package whose Par is 0. Example: for par 1 and find 3, 3 differs from 1 and its parent
        // is 2; 2 differs and its parent is 1; 1 equals 1, so the result is true.
        public bool DownUp(int par, int find, List<Pck> skeleton)
        {
            if (find == par) return true;
            // First throws InvalidOperationException if an id on the way up is missing from
            // skeleton.
            int p = skeleton.First(f => f.Id == find).Par;
            if (p == 0) return false;
            return DownUp(par, p, skeleton);
        }

        #endregion SkeletonForward
    }
}
