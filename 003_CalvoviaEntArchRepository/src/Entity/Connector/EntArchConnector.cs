using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;
using System.ComponentModel.DataAnnotations.Schema;

namespace Calvovia.EntArch.Repository.Entity.Connector
{

    /// <summary>
    /// Connector between two model elements. The start and end elements are loaded from the
    /// repository on first access and then cached, so a later change to StartId or EndId does not
    /// reload them.
    /// </summary>
    public class EntArchConnector
        : EntArchWhatever, ICloneable, IHaveName, IHaveGuid
    {
        #region Private fields
        private EntArchElement startElement;
        private EntArchElement endElement;

        #endregion

        #region EATableDefinition
        /// <summary>
        /// Unique identifier
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Unique identifier for ea_guid
        /// </summary>
        public string Guid { get; set; } = null;

        /// <summary>
        /// The start element
        /// </summary>
        public int StartId { get; set; }

        /// <summary>
        /// The start position of the connector
        /// </summary>
        public int StartPointX { get; set; }

        /// <summary>
        /// The falue of the start psoition of the connector
        /// </summary>
        public int StartPointY { get; set; }

        /// <summary>
        /// Alternative name for the element
        /// </summary>
        public string Alias { get; set; } = null;

        /// <summary>
        /// Color of the connector
        /// </summary>
        public int Color { get; set; }

        /// <summary>
        /// Direction of the connector
        /// </summary>
        public string Direction { get; set; } = null;

        /// <summary>
        /// The ID of the diagram the connector is in
        /// </summary>
        public int DiagramId { get; set; }

        /// <summary>
        /// Ending point of the connector
        /// </summary>
        public int EndPointX { get; set; }

        /// <summary>
        /// Ending point of the connector y value
        /// </summary>
        public int EndPointY { get; set; }

        /// <summary>
        /// Source type Used on output of events
        /// </summary>
        public string EventFlags { get; set; } = null;

        /// <summary>
        /// Flag that indicates if the connector is a leaf
        /// </summary>
        public bool IsLeaf { get; set; }

        /// <summary>
        /// Flag that indicates if the connector is a root
        /// </summary>
        public bool IsRoot { get; set; }

        /// <summary>
        /// Flag that indicates if the diagram item represents a specification object (used in relationship charts)
        /// </summary>
        public bool IsSpec { get; set; }

        /// <summary>
        /// Used on output of events
        /// </summary>
        public string MessageArguments { get; set; } = null;

        /// <summary>
        /// Semantic Model ID
        /// </summary>
        public string MetaType { get; init; } = null;

        /// <summary>
        /// Holds Key information about the connector
        /// </summary>
        public string MiscData { get; } = null;

        /// <summary>
        /// The optional connector name
        /// </summary>
        public string Name { get; set; } = null;

        /// <summary>
        /// Notes associated with the connector
        /// </summary>
        public string Notes { get; set; } = null;

        /// <summary>
        /// Routing style of the connector
        /// </summary>
        public int RouteStyle { get; set; }

        /// <summary>
        /// Used on output of events
        /// </summary>
        public string ReturnValueAlias { get; set; } = null;

        /// <summary>
        /// Stored in PData4: true only when PData4 parses as the integer 1. Setting it writes "1"
        /// or "0", so null, "" or "2" all read as false.
        /// </summary>
        public bool IsReturn { get { return int.TryParse(PData4, out int rv4) && rv4 == 1; } set { PData4 = value ? "1" : "0"; } }

        /// <summary>
        /// Sequence Number for ordering in the Project Browser
        /// </summary>
        public int SequenceNo { get; set; }

        /// <summary>
        /// Edge profile, Length, midpoint values
        /// </summary>
        public string Geometry { get { return PData5; } set { PData5 = value; } }

        /// <summary>
        /// Cache for ParseGeometry. It is built once and not cleared when Geometry or PData5
        /// changes, so it can hold stale values after a write.
        /// </summary>
        Geometry _ParseGeometry = null;

        /// <summary>
        /// Parses the Geometry string on first access and returns the same instance on every later
        /// call.
        /// </summary>
        public Geometry ParseGeometry { get { if (_ParseGeometry == null) _ParseGeometry = new Geometry(Geometry); return _ParseGeometry; } }

        /// <summary>
        /// The end element
        /// </summary>
        public int EndId { get; set; }

        /// <summary>
        /// Terminator display controls of the connector
        /// </summary>
        public string StateFlags { get; set; } = null;

        /// <summary>
        /// Additional display controls
        /// </summary>
        public string StyleEx { get; set; } = null;

        /// <summary>
        /// Text defining the FK properties
        /// </summary>
        public string ForeignKeyInformation { get; } = null;

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        public int Width { get; set; } = 0;

        #region EA Properties (Needs to be here?)

        /// <summary>
        /// Initialized to a fresh end object per instance. A MemberwiseClone shares this instance
        /// with the clone.
        /// </summary>
        public EntArchConnectorEnd ClientEnd { get; } = new();

        public EntArchElement AssociationClass { get; } = null;

        public string FQStereotype { get; } = null;

        public string Stereotype { get; set; } = null;

        public string StereotypeEx { get; set; } = null;

        public string Subtype { get; set; } = null;

        public string SupplierRole { get; set; } = null;

        public string SupplierCardinality { get; set; } = null;

        /// <summary>
        /// Same sharing rule as ClientEnd: a clone refers to the same end object.
        /// </summary>
        public EntArchConnectorEnd SupplierEnd { get; } = new();

        public string TransitionAction { get; set; } = null;

        public string TransitionEvent { get; set; } = null;

        public string TransitionGuard { get; set; } = null;

        public string Type { get; set; } = null;

        public string VirtualInheritance { get; set; } = null;

        public string PData4 { get; set; } = null;

        public string PData5 { get; set; } = null;

        public string ClientRole { get; set; } = null;

        public string ClientCardinality { get; set; } = null;

        #endregion

        #endregion

        /// <summary>
        /// Touches StartElement and EndElement, so it may block on repository loads. It throws when
        /// the repository is null and the elements are not cached.
        /// </summary>
        public override string ToString() => $"C:{Name}[{MetaType}]{Guid}<{Id}> {StartElement.Guid}-->{EndElement.Guid} {StartElement.Name}-->{EndElement.Name}";

        #region Constructors

        /// <summary>
        /// Both arguments default to null. A connector made this way cannot lazy-load its elements
        /// until Repository is set, for example through ConnectAsync.
        /// </summary>
        public EntArchConnector(IEntArchRepo repository = null, object self = null) : base(repository, self)
        {
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// MemberwiseClone than null all the self reference fields and the Id's.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Shallow copy: cached start and end elements, the end objects and the parsed geometry
            // stay shared with the original.
            EntArchConnector clone = (EntArchConnector)MemberwiseClone();

            // Detaches the clone from the repository and its wrapped object, so it can be inserted
            // as a new record.
            clone.Self = null;
            clone.Repository = null;

            // Id 0 and a null Guid mark the clone as having no identity yet.
            clone.Id = 0;
            clone.Guid = null;

            return clone;
        }

        #endregion

        #region Connection

        public EntArchElement StartElement
        {
            // Blocks on the async load through .Result. A null result is not cached, so each
            // access queries again.
            get { if (startElement == null) startElement = Repository.GetElementAsync(StartId).Result; return startElement; }
            // Keeps StartId in step with the element. A null value throws here.
            set { startElement = value; StartId = startElement.Id; }
        }

        /// <summary>
        /// Non-blocking counterpart of the getter. It stores the loaded element in the same cache
        /// field.
        /// </summary>
        public async Task<EntArchElement> GetStartElementAsync()
            => startElement ??= await Repository.GetElementAsync(StartId);

        public EntArchElement EndElement
        {
            // Same blocking lazy load as StartElement, keyed by EndId.
            get { if (endElement == null) endElement = Repository.GetElementAsync(EndId).Result; return endElement; }
            set { endElement = value; EndId = endElement.Id; }
        }

        public async Task<EntArchElement> GetEndElementAsync()
            => endElement ??= await Repository.GetElementAsync(EndId);

        /// <summary>
        /// Links both ends and then creates the record. Both elements must be non-null.
        /// </summary>
        public async Task<string> ConnectAsync(EntArchElement start, EntArchElement end)
        {
            startElement = start;
            StartId = start.Id;
            endElement = end;
            EndId = end.Id;
            // The connector takes the start element's repository, so the end is expected to come
            // from the same repository.
            Repository = start.Repository;

            return await Repository.CreateAsync(this);
        }

        #endregion

        #region Async Methods

        public override async Task<string> UpdateAsync() => await Repository.UpdateAsync(this);

        public override async Task<string> DeleteAsync()
        {
            return await Repository.DeleteAsync(this);
        }

        /// <summary>
        /// Returns an empty sequence when detached, for example after Clone. The force flag is not
        /// used.
        /// </summary>
        public async Task<IEnumerable<EntArchConnectorTaggedValue>> GetTaggedValuesAsync(bool force = false)
            => Repository == null ? [] : await Repository.GetTaggedValuesAsync(this);

        /// <summary>
        /// Empty when there is no repository.
        /// </summary>
        public async Task<IEnumerable<EntArchConnectorConstraint>> GetConstraintsAsync()
            => Repository == null ? [] : await Repository.GetConstraintsAsync(this);

        /// <summary>
        /// Empty when there is no repository.
        /// </summary>
        public async Task<IEnumerable<EntArchDiagramLink>> GetDiagramLinksAsync()
            => Repository == null ? [] : await Repository.GetDiagramLinksAsync(this);

        /// <summary>
        /// Sets the parent first, so the tagged value's ParentId takes this connector's Id before
        /// insertion.
        /// </summary>
        public Task<string> InsertAsync(EntArchConnectorTaggedValue entity)
        {
            entity.Parent = this;
            return ProtectedInsertAsync(entity);
        }

        /// <summary>
        /// Called from the tagged value's DeleteAsync, so deletion always goes through the owning
        /// connector.
        /// </summary>
        internal Task<string> InternalRemoveAsync(EntArchConnectorTaggedValue entity)
        {
            return ProtectedRemoveAsync(entity);
        }

        /// <summary>
        /// Binds the constraint to this connector before inserting it.
        /// </summary>
        public Task<string> InsertAsync(EntArchConnectorConstraint entity)
        {
            entity.Parent = this;
            return ProtectedInsertAsync(entity);
        }

        internal Task<string> InternalRemoveAsync(EntArchConnectorConstraint entity)
        {
            return ProtectedRemoveAsync(entity);
        }

        #endregion
    }
}
