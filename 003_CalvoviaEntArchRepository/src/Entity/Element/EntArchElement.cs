using System.Collections;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Own;
using Microsoft.EntityFrameworkCore;

namespace Calvovia.EntArch.Repository.Entity.Element
{
    /// <summary>
    /// A model element that owns child elements, attributes, operations and diagrams, and whose
    /// other child items are read on demand through Repository. When Repository is null, each
    /// Get...Async collection method returns an empty collection (or, for children the cloner fills,
    /// those inserted while detached) instead of querying. The force
    /// parameter on those methods is accepted but not passed to the repository, so every call goes
    /// back to Repository.
    /// </summary>
    public class EntArchElement : EntArchBranchEntity,
        IEnumerable<EntArchBranchEntity>,
        IEnumerable,
        ICloneable,
        IOwnElements,
        IOwnDiagrams,
        IOwnAttributes,
        IOwnOperations
    {
        #region Element table properties

        /// <summary>
        ///     Defines the abstraction level of a Class object and determines whether the object can be   
        ///     instantiated.   
        ///     Use this for defining high-level concepts that can be included in a model, without  
        ///     worrying about how they are implemented in the most suitable language of choice.
        /// </summary>
        public bool Abstract { get; set; } = false;

        /// <summary>
        ///     Not used.
        /// </summary>
        public string ActionFlags { get; set; } = null;

        /// <summary>
        ///     Alias under which the object appears in the Project Browser.
        /// </summary>   
        public string Alias { get; set; } = null;

        /// <summary>
        ///     Method actions performed when the represented entity is called within a program.   
        ///     Used for UML State Models.
        /// </summary>
        public int AssociationClassConnectorID { get; set; } = 0;

        /// <summary>
        ///     Specifies the person or persons responsible for creating this model.
        /// </summary>
        public string Author { get; set; } = null;

        /// <summary>
        ///     Defines the complexity of coding the element.   
        ///     This feature enables you to determine cost and other estimates associated with developing the methods for this class.
        /// </summary>
        public string Complexity { get; set; } = null;

        /// <summary>
        ///     Collection of type EntArchElementAttribute.
        ///     The collection contains all attributes childs of this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IOrderedEnumerable<EntArchAttribute>> GetAttributesAsync(bool force = false) => DetachedChildren<EntArchAttribute>() ?? (this.Repository == null ? new List<EntArchAttribute>().OrderBy(x => 0) : await Repository.GetPositionedAttributesAsync(this));

        /// <summary>
        ///     Will be removed as is not used by Enterprise Architect.
        /// </summary>
        public string CompositeDiagram { get; set; } = null;

        /// <summary>
        ///     Collection of type EntArchConnector.
        ///     The collection contains all connectors where this element is the source or the target.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchConnector>> GetConnectorsAsync(bool force = false) => this.Repository == null ? new List<EntArchConnector>() : await Repository.GetConnectorsAsync(this);

        /// <summary>
        ///     Date the object was created.   
        ///     This value is read-only.
        /// </summary>
        public DateTime Created { get; set; }

        /// <summary>
        ///     Collection of type EntArchElementCustomProperty.
        ///     The collection contains all custom properties in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchElementCustomProperty>> GetCustomPropertiesAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchElementCustomProperty>() : await Repository.GetCustomPropertiesAsync(this);

        /// <summary>
        ///     Defines the level of difficulty involved in writing the methods and processing required by the   
        ///     class, being one of Easy, Medium, or Hard .   
        ///     This feature enables you to determine cost and other estimates associated with developing the methods for this element.
        /// </summary>
        public string Difficulty { get; set; } = null;

        /// <summary>
        ///     Collection of type EntArchDiagram.
        ///     The collection contains all diagrams in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IOrderedEnumerable<EntArchDiagram>> GetDiagramsAsync(bool force = false) => DetachedChildren<EntArchDiagram>() ?? (this.Repository == null ? new List<EntArchDiagram>().OrderBy(x => 0) : await Repository.GetPositionedDiagramsAsync(this));

        /// <summary>
        ///     Collection of type EntArchEffort.
        ///     The collection contains all efforts in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchEffort>> GetEffortsAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchEffort>() : await Repository.GetEffortsAsync(this);

        /// <summary>
        ///     Collection of type EntArchElement.
        ///     The collection contains all elements childs of this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IOrderedEnumerable<EntArchElement>> GetElementsAsync(bool force = false) => DetachedChildren<EntArchElement>() ?? (this.Repository == null ? new List<EntArchElement>().OrderBy(x => 0) : await Repository.GetPositionedElementsAsync(this));

        /// <summary>
        ///     Obsolete feature that was formerly handled by the Roles in the Task/Scope page.
        /// </summary>
        public string EventFlags { get; set; } = null;

        /// <summary>
        ///     List of use cases defined as extension points within this element.    
        ///     <para>The ExtensionPoints string contains a list of use case extension points.  
        ///     These points indicate the location at which a use case can be extended by other use cases, and  
        ///     are usually expressed in use case text. You need to enter into the ExtensionPoints field only those  
        ///     extension points that you modify; the other extension points are derived from business rules   
        ///     which you have defined or from connector types.</para>  
        ///     <para>You enter use case extension points within an element property using the form:  
        ///     &lt;Extension Point Name&gt;&lt;Line Feed&gt;Use Case Text</para>
        /// </summary>
        public string ExtensionPoints { get; set; } = null;

        /// <summary>
        ///     Collection of type EntArchFile.
        ///     The collection contains all files in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchFile>> GetFilesAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchFile>() : await Repository.GetFilesAsync(this);

        /// <summary>
        ///     Fully qualified object name.   
        ///     This value is read-only
        /// </summary>
        public string FQName { get; set; } = null;

        /// <summary>
        ///     The fully-qualified stereotype of this element, including its profile name and stereotype name.   
        ///     This value is read-only.
        /// </summary>
        public string FQStereotype { get; set; } = null;

        /// <summary>
        ///     File containing the automatically generated or synchronized source code for the object.   
        ///     Use SynchronizeFile() to request a source code file read and update.
        /// </summary>
        public string GenFile { get; set; } = null;

        /// <summary>
        ///     String built field that contains a line-delimited list of the following connector fields:   
        ///     Direction (as source or target)   
        ///     Resolved direction (source or target)   
        ///     Generalization (a/k/a subclass, yes or no)   
        ///     Line Style   
        ///     Sequence no.   
        ///     Supplier   
        ///     Name.   
        ///     This value is read-only.
        /// </summary>
        public string Genlinks { get; set; } = null;

        /// <summary>
        ///     Language for automatically generated/synchronized source file associated with the object (e.g.   
        ///     C#, VBNET, XMI, Delphi, Python, Java, C++, PHP, VBVBNET, and so on).
        /// </summary>
        public string GenType { get; set; } = null;

        /// <summary>
        ///     The list of elements and other write-up items that have been added to the document.
        /// </summary>
        public object Header1 { get; set; } = null;

        /// <summary>
        ///     Current deployment state of the object.   
        ///     This field is used during a process which models the stages an instance usually undergoes during   
        ///     its lifetime:   
        ///     analysis, design, coding, testing, packaging, implementation, retirement. You define each per-   
        ///     sistence state against a system phase using attributes of this type.
        /// </summary>
        public object Header2 { get; set; } = null;

        /// <summary>
        ///     Indicates whether the element is active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        ///     Indicates whether the element is composite.
        /// </summary>
        public bool IsComposite { get; set; }

        /// <summary>
        ///     Indicates whether the element is a leaf.
        /// </summary>
        public bool IsLeaf { get; set; }

        /// <summary>
        ///     Indicates whether the element is new.
        /// </summary>
        public bool IsNew { get; set; }

        /// <summary>
        ///     Indicates whether the element is a root.
        /// </summary>
        public bool IsRoot { get; set; }

        /// <summary>
        ///     Indicates whether the element is a specification.
        /// </summary>
        public bool IsSpec { get; set; }

        /// <summary>
        ///     Collection of type EntArchIssue.
        ///     The collection contains all issues in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchIssue>> GetIssuesAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchIssue>() : await Repository.GetIssuesAsync(this);

        /// <summary>
        ///     Indicates whether the element is locked.
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        ///     The multiplicity of the element.   
        ///     <para>The multiplicity of the element. Applies only to Actor elements used in UML Activity   
        ///     diagrams, and only to Actors used as a Performer action.   
        ///     Empty or null indicates single multiplicity.   
        ///     <para>1..* to indicate that one or more entities may be organized together.</para>
        ///     <para>0..* to indicate that zero or more entities may be organized together.</para>
        ///     <para>A comma separated list such as 3, 6, 9 to indicate the number of entities in an organized group.</para>   
        ///     <para>A real number such as 6.28 to indicate an arbitrary precision simulation.</para>
        ///     <para>A single hyphen such as - to indicate an organized group in which the number of entities   
        ///     is unknown.</para>
        ///     </para>
        /// </summary>   
        public string Multiplicity { get; set; } = null;

        /// <summary>
        ///     Gets the element whose GUID is stored in MiscData.
        /// </summary>
        public EntArchElement ElementByMiscData1Guid()
        {
            // MiscData is used as the GUID to look up. A null or empty value is passed through to
            // GetElementAsync as it is.
            string guid = MiscData;
            // This blocks on the async lookup with .Result, so any failure surfaces wrapped in an
            // AggregateException. It also throws NullReferenceException when Repository is null,
            // unlike the collection getters, which return empty.
            EntArchElement eae = Repository.GetElementAsync(guid).Result;
            return eae;
        }

        /// <summary>
        ///     Not used.
        /// </summary>
        public string MetaType { get; set; } = null;

        /// <summary>
        ///     Supplemental data field for model generation / importing.
        /// </summary>
        public string MiscData { get; set; } = null;

        /// <summary>
        ///     Date the object was last modified.   
        ///     This value is read-only.
        /// </summary>
        public DateTime Modified { get; set; }

        /// <summary>
        ///     Collection of type EntArchMetric.
        ///     The collection contains all metrics in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchMetric>> GetMetricsAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchMetric>() : await Repository.GetMetricsAsync(this);

        /// <summary>
        ///     Type of object for an attribute, stored procedure parameter, or Local param in a method
        /// </summary>
        public string PDATA1 { get; set; } = null;

        /// <summary>
        ///     Persistence state results for a system phase.
        /// </summary>
        public string Persistence { get; set; } = null;

        /// <summary>
        ///     System phase corresponding to a persistence result state.
        /// </summary>
        public string Phase { get; set; } = null;

        /// <summary>
        ///     Priority of this element.   
        ///     <para>Used for general purposes by some users.   
        ///     The Priority field may be used to indicate, for example, the execution priority of a behaviour   
        ///     or task.</para>
        /// </summary> 
        public string Priority { get; set; } = null;
        
        /// <summary>
        ///     Type by which this Attribute/Parameter is identified.   
        ///     The type must exist within the model.
        /// </summary>
        /// <remarks>
        ///     This also gets set, when PropertyType is assigned to an EntArchElement object.
        ///     EntArchElement has PropertyType set to be equal with Type
        /// </remarks>
        public int PropertyType { get; set; } = 0;

        /// <summary>
        ///     Not used.
        /// </summary>
        public string PropertyTypeName { get; set; } = null;

        /// <summary>
        ///     Operating state that this object is in, if it has one.
        /// </summary>
        public string RunState { get; set; } = null;

        /// <summary>
        ///     Collection of type EntArchRequirement.
        ///     The collection contains all requirements in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchRequirement>> GetRequirementsAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchRequirement>() : await Repository.GetRequirementsAsync(this);

        /// <summary>
        ///     Work resources from the Resource Management table assigned to this object.
        /// </summary>
        public async Task<IEnumerable<EntArchResource>> GetResourcesAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchResource>() : await Repository.GetResourcesAsync(this);

        /// <summary>
        ///     Collection of type EntArchRisk.
        ///     The collection contains all risks in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchRisk>> GetRisksAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchRisk>() : await Repository.GetRisksAsync(this);

        /// <summary>
        ///     Collection of type EntArchScenario.
        ///     The collection contains all scenarios in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchScenario>> GetScenariosAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchScenario>() : await Repository.GetScenariosAsync(this);

        /// <summary>
        ///     Specifies the exact metatype of some elements or their context.   
        ///     See LibraryManager and MetaTypes.
        ///     <para>To set Subtype to some meta type you can use this queyr: </para>
        ///     <para>UPDATE t_object SET Subtype = '101025' WHERE t_object.Object_Type = 'Class';</para>
        /// </summary>
        public int Subtype { get; set; } = 0;

        /// <summary>
        ///     Status of the object from an analytical (e.g.   
        ///     analysis; incomplete, analyzed, done, proposed...)
        /// </summary>
        public string Status { get; set; } = null;

        /// <summary>
        ///     Collection of type EntArchElementTaggedValue.
        ///     The collection contains all tagged values in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchElementTaggedValue>> GetTaggedValuesAsync(bool force = false) => DetachedChildren<EntArchElementTaggedValue>() ?? (this.Repository == null ? Array.Empty<EntArchElementTaggedValue>() : await ((IReadElementLeafs)this.Repository).GetTaggedValuesAsync(this));

        /// <summary>
        ///     Collection of type EntArchElementConstraint.
        ///     The collection contains all constraints in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchElementConstraint>> GetConstraintsAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchElementConstraint>() : await ((IReadElementLeafs)this.Repository).GetConstraintsAsync(this);

        /// <summary>
        ///     Collection of type EntArchTest.
        ///     The collection contains all tests in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchTest>> GetTestsAsync(bool force = false) => this.Repository == null ? Array.Empty<EntArchTest>() : await Repository.GetTestsAsync(this);

        /// <summary>
        ///     String containing some user notes.   
        ///     For classes and interfaces this is called Detail, for packages it is Phase.
        /// </summary>
        public string StereotypeEx { get; set; } = null;

        /// <summary>
        ///     Not used.
        /// </summary>
        public string StyleEx { get; set; } = null;

        /// <summary>
        ///     Database tablespace in which the table that represents this object is stored.
        /// </summary>
        public string Tablespace { get; set; } = null;

        /// <summary>
        ///     Used to store the protocol transactions that can occur between a pair of objects and   
        ///     the propagation of control within the object.
        /// </summary>
        public string Tag { get; set; } = null;

        /// <summary>
        ///     The implementation position of an object in the Product Backlog   
        ///     columns (sprints)   
        ///     Where applicable, this property may be stored as a bookmark or branch label; but in any case   
        ///     the value is read/write using TaggedValue with name backlogVersion.
        /// </summary>
        public string Version { get; set; } = null;

        /// <summary>
        ///     Access modifier; determines if public, private, protected or package.   
        ///     Elements derived from a different element that implements an interface may inherit this semantic   
        ///     visibility attribute.
        /// </summary>
        public Visibility Visibility { get; set; } = Visibility.Public;

        /// <summary>
        ///     Collection of type EntArchOperation.
        ///     The collection contains all operations in this element.
        ///     The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IOrderedEnumerable<EntArchOperation>> GetOperationsAsync(bool force = false) => DetachedChildren<EntArchOperation>() ?? (this.Repository == null ? new List<EntArchOperation>().OrderBy(x => 0) : await Repository.GetPositionedOperationsAsync(this));

        #endregion

        #region "ClassifierName"

        /// <summary>
        /// Generalized
        /// </summary>
        public string ClassifierName { get; internal set; } = null;

        /// <summary>
        /// This is filled from the resolved classifier whenever Classifier or GetClassifierAsync
        /// finds an element.
        /// </summary>
        public string ClassifierType { get; set; } = null;
        /// <summary>
        /// The key that Classifier and GetClassifierAsync use to resolve the classifier element.
        /// Null or empty means the element has no classifier and nothing is looked up.
        /// </summary>
        public string ClassifierGuid { get; set; } = null;

        /// <summary>
        /// This caches the resolved classifier. It is only replaced when GetClassifierAsync is
        /// called with force, or on the first successful lookup.
        /// </summary>
        private EntArchElement _classifier;

        /// <summary>
        /// A synchronous, blocking counterpart of GetClassifierAsync with the same caching rules,
        /// except that the cache can never be bypassed.
        /// </summary>
        public EntArchElement Classifier
        {
            get
            {
                // Once the classifier is cached, later changes to ClassifierGuid are ignored here.
                if (_classifier != null) return _classifier;
                if (String.IsNullOrEmpty(ClassifierGuid)) return null;

                // see if we have a valid element with that guid
                var possibleClassifier = Repository.TryGetElementAsync(ClassifierGuid).Result;
                // An unknown GUID leaves the cache empty, so the next access queries the
                // repository again.
                if (possibleClassifier == null) return null;

                _classifier = possibleClassifier;
                // The cached classifier's Name and Type overwrite the stored ClassifierName and
                // ClassifierType.
                ClassifierName = _classifier.Name;
                ClassifierType = _classifier.Type;

                return _classifier;
            }
        }

        /// <summary>
        /// force skips the cache and re-reads the classifier. If that lookup finds nothing, null is
        /// returned but the old cached value stays.
        /// </summary>
        public async Task<EntArchElement> GetClassifierAsync(bool force = false)
        {
            // When force is false, a cached classifier is returned even if ClassifierGuid has
            // changed since it was resolved.
            if (!force && _classifier != null) return _classifier;
            if (String.IsNullOrEmpty(ClassifierGuid)) return null;

            // see if we have a valid element with that guid
            var possibleClassifier = await Repository.TryGetElementAsync(ClassifierGuid);
            if (possibleClassifier == null) return null;

            _classifier = possibleClassifier;
            ClassifierName = _classifier.Name;
            ClassifierType = _classifier.Type;

            return _classifier;
        }

        /// <summary>
        /// This is not read or written by the classifier resolution above, which uses
        /// ClassifierGuid alone.
        /// </summary>
        public int ClassifierID { get; set; } = 0;

        #endregion

        #region "Package"

        /// <summary>
        /// This caches the owning package. It is set by the Package setter and by SetParent, or
        /// loaded lazily from PackageId.
        /// </summary>
        private EntArchPackage _package;

        /// <summary>
        /// Generalized
        /// </summary>
        public int PackageId { get; set; } = 0;

        /// <summary>
        /// The getter blocks on the repository the first time it runs, and it does not reload when
        /// PackageId changes after caching. The setter dereferences value, so assigning null
        /// throws.
        /// </summary>
        public EntArchPackage Package
        {
            get
            {
                // A PackageId of 0, the default, is still passed to GetPackageAsync.
                if (_package == null) _package = Repository.GetPackageAsync(PackageId).Result;
                return _package;
            }

            set
            {
                _package = value;
                // PackageId is kept in step with the cached package so that a later save writes
                // the matching foreign key.
                PackageId = value.Id;
            }
        }

        /// <summary>
        /// A ParentId of 0 marks an element that sits directly in a package. Any other value is the
        /// id of the parent element.
        /// </summary>
        protected override EntArchBranchEntity GetParent()
        {
            if (ParentId == 0)
            {
                Parent = Package;
                return Parent;
            }
            // This blocks on the repository lookup each time the parent is resolved.
            var found = Repository.GetElementAsync(ParentId).Result;
            Parent = found;
            return Parent;
        }

        /// <summary>
        /// Putting the element under a package clears ParentId to 0, which is the marker GetParent
        /// uses to fall back to Package. Other parents are handled by the base class.
        /// </summary>
        protected override void SetParent(EntArchBranchEntity parent)
        {
            if (parent is EntArchPackage eap)
            {
                this.parent = parent;
                ParentId = 0;
                _package = eap;
                PackageId = eap.Id;
                return;
            }
            base.SetParent(parent);
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// The package is not copied from the parent here, unlike the three-argument constructor.
        /// </summary>
        public EntArchElement(EntArchBranchEntity parent) : base(parent) { }

        public EntArchElement(IEntArchRepo repository = null, object self = null) : base(repository, self) { }

        /// <summary>
        /// A nested element takes its parent element's package, and reading eae.Package may load it
        /// from the repository. For a package parent, the base constructor is expected to route
        /// through SetParent.
        /// </summary>
        public EntArchElement(IEntArchRepo repository, object self, EntArchBranchEntity parent) : base(repository, self, parent)
        {
            // If the parent element has no repository, reading its Package throws when the package
            // is not yet cached.
            if (parent is EntArchElement eae) Package = eae.Package;
        }

        #endregion

        #region Enumerator

        /// <summary>
        /// Enumerating yields child elements, then attributes, operations and diagrams, each in
        /// repository position order. Each group blocks on its load as the iteration reaches it, so
        /// stopping early skips the later queries.
        /// </summary>
        public IEnumerator<EntArchBranchEntity> GetEnumerator()
        {
            foreach (var item in GetElementsAsync().Result) yield return item;
            foreach (var item in GetAttributesAsync().Result) yield return item;
            foreach (var item in GetOperationsAsync().Result) yield return item;
            foreach (var item in GetDiagramsAsync().Result) yield return item;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        #region Common

        /// <summary>
        /// Performs a shallow copy of the element.
        /// <para>ID and GUID is reset.</para>
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone is shallow, so reference fields such as the cached _classifier,
            // _package and _diagramObject are shared with the source.
            EntArchElement clone = (EntArchElement)MemberwiseClone();
            // The clone is detached from the interop object and the repository. Its Get...Async
            // methods return empty collections (or the children inserted into it) until attached.
            clone.Self = null;
            clone.Repository = null;
            //Empty important ID's
            clone.ParentId = 0;
            // _package is still the cached source package, so the Package getter returns it even
            // though PackageId is 0.
            clone.PackageId = 0;

            clone.Parent = null;

            // Zero out entity ID's so the new element is written as a new record to EA and not updated.
            clone.Id = 0;
            clone.Guid = null;

            return clone;
        }

        /// <summary>
        /// Move the current EntArchElement into another EntArchPackage.
        /// </summary>
        /// <param name="target">The package EntArchPackage object to move into.</param>
        public async Task<string> MoveIntoAsync(EntArchPackage target) => await Repository.MoveIntoAsync(this, target);

        #endregion

        #region CRUD

        /// <summary>
        /// This fails with NullReferenceException when Repository is null, for example on an
        /// unattached clone.
        /// </summary>
        public override Task<string> UpdateAsync() => Repository.UpdateAsync(this);

        /// <summary>
        /// A child element is placed in this element's package before it is inserted, so the two
        /// stay in the same package.
        /// </summary>
        public async Task<string> InsertAsync(EntArchElement entity)
        {
            entity.Package = this.Package;
            return await ProtectedInsertAsync(entity);
        }

        // ========== Diagrams ==========

        public async Task<string> InsertAsync(EntArchDiagram entity)
        {
            // Diagrams owned by an element also carry the owning element's package.
            entity.Package = Package;
            return await ProtectedInsertAsync(entity);
        }

        // ========== Attributes ==========

        public async Task<string> InsertAsync(EntArchAttribute entity) => await ProtectedInsertAsync(entity);

        // ========== Operations ==========

        public async Task<string> InsertAsync(EntArchOperation entity) => await ProtectedInsertAsync(entity);

        // ========== EntArchElementTaggedValue ==========

        public async Task<string> InsertAsync(EntArchElementTaggedValue entity) => await ProtectedInsertAsync(entity);

        // ========== EntArchIssue ==========

        public async Task<string> InsertAsync(EntArchIssue entity) => await ProtectedInsertAsync(entity);

        // ========== EntArchRequirement ==========

        public async Task<string> InsertAsync(EntArchRequirement entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchRequirement entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchElementConstraint ==========

        public async Task<string> InsertAsync(EntArchElementConstraint entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchElementConstraint entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchScenario ==========

        public async Task<string> InsertAsync(EntArchScenario entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchScenario entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchFile ==========

        public async Task<string> InsertAsync(EntArchFile entity) => await ProtectedInsertAsync(entity);

        public async Task<string> DeleteAsync(EntArchFile entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchEffort ==========

        public async Task<string> InsertAsync(EntArchEffort entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchEffort entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchMetric ==========

        public async Task<string> InsertAsync(EntArchMetric entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchMetric entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchRisk ==========

        public async Task<string> InsertAsync(EntArchRisk entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchRisk entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchResource ==========

        public async Task<string> InsertAsync(EntArchResource entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchResource entity) => await ProtectedRemoveAsync(entity);

        // ========== EntArchTest ==========

        public async Task<string> InsertAsync(EntArchTest entity) => await ProtectedInsertAsync(entity);
        public async Task<string> DeleteAsync(EntArchTest entity) => await ProtectedRemoveAsync(entity);

        #endregion

        #region Deletion

        /// <summary>
        /// The parent decides how removal happens. Parent is resolved through GetParent, which may
        /// block on the repository.
        /// </summary>
        public override Task<string> DeleteAsync()
        {
            if (Parent == null) throw new InvalidOperationException("Parent cannot be null!");
            // A parent of any other type throws. This includes a parent that is neither an element
            // nor a package.
            if (Parent is EntArchElement element) return element.InternalRemoveAsync(this);
            else if (Parent is EntArchPackage package) return package.InternalRemoveAsync(this);

            else throw new InvalidOperationException("Parent is wrong type! " + Parent.Type);
        }

        /// <summary>
        /// These are internal, so that children route deletion through their parent's DeleteAsync
        /// instead of calling the parent directly.
        /// </summary>
        internal async Task<string> InternalRemoveAsync(EntArchElement entity) => await ProtectedRemoveAsync(entity);

        internal async Task<string> InternalRemoveAsync(EntArchAttribute entity) => await ProtectedRemoveAsync(entity);

        internal async Task<string> InternalRemoveAsync(EntArchConnector entity) => await ProtectedRemoveAsync(entity);

        internal async Task<string> InternalRemoveAsync(EntArchDiagram entity) => await ProtectedRemoveAsync(entity);

        internal async Task<string> InternalRemoveAsync(EntArchOperation entity) => await ProtectedRemoveAsync(entity);

        internal async Task<string> InternalRemoveAsync(EntArchElementTaggedValue entity) => await ProtectedRemoveAsync(entity);

        #endregion

        /// <summary>
        /// The result is also kept in _diagramObject, so each call overwrites the object stored for
        /// the previous diagram. It may be null when the element is not on that diagram.
        /// </summary>
        public async Task<EntArchDiagramObject> TryGetDiagramObject(EntArchDiagram diagram)
        {
            _diagramObject = await Repository.TryGetDiagramObjectOnDiagramAsync(this, diagram);
            return _diagramObject;
        }

        private EntArchDiagramObject _diagramObject;

        /// <summary>
        /// Collection of type EntArchDiagramObject.
        /// The collection contains all diagramobjects on diagrams in this element.
        /// The collection will be lazy loaded when accessed.
        /// </summary>
        public async Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjects(bool force = false) => this.Repository == null ? Array.Empty<EntArchDiagramObject>() : await ((IReadElementLeafs)Repository).GetDiagramObjectsAsync(this);

    }
}
