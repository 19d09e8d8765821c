/*
 * Adapts a live EA repository object to the repository interfaces: reads turn tool objects into
 * entity objects through DcomPushPull.Pull, and writes copy entity fields onto tool objects
 * through DcomPushPull.Push, then call Update and usually Refresh on the owning collection. All
 * instances share one static tool repository, so the latest constructor call decides which
 * repository every instance uses. The Async methods wrap synchronous calls in Task.FromResult, so
 * the work runs on the caller's thread, and the sequences from the Get methods are lazy queries
 * that touch the tool only when enumerated. Writes return null on success and a message on
 * failure, though some throw instead.
 */
using System.Collections;
using System.Drawing;
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;
using Calvovia.EntArch.Repository.Repository.EF.Core;
using Calvovia.EntArch.Repository.Validations;
using EA;
using Attribute = EA.Attribute;

namespace Calvovia.EntArch.Repository.Repository.Dcom
{
    public partial class EntArchRepoDcom : IEntArchRepo, IEntArchRepoSkeleton
    {
        /// <summary>
        /// Static, so it is shared by every instance: constructing a second EntArchRepoDcom
        /// replaces the tool repository that all earlier instances and every method of this class
        /// use.
        /// </summary>
        internal static EA.Repository Repository { get; set; }
        
        /// <summary>
        /// Adopts a tool repository that the caller has already opened; this constructor neither
        /// opens nor closes it.
        /// </summary>
        public EntArchRepoDcom(EA.Repository repository)
        {
            Repository = repository;
        }
        
        /// <summary>
        /// Creates a new tool repository object and opens the model named by the connection string
        /// with the given credentials through OpenFile2; that object becomes the shared static
        /// Repository.
        /// </summary>
        public EntArchRepoDcom(string connect, string username, string password)
        {
            Repository = new RepositoryClass();
            Repository.OpenFile2(connect, username, password);
        }



        /// <summary>
        /// Passes the SQL text straight to the tool and returns its result string unchanged;
        /// nothing is parsed or checked here.
        /// </summary>
        public string SQLQuery(string sql)
        {
            return Repository.SQLQuery(sql);
        }

        // interface EntArchPackageClasses
        public Task<string> MoveIntoAsync(EntArchElement element, EntArchPackage targetPackage) => Task.FromResult(MoveInto(element, targetPackage));


        /// <summary>
        /// Moves an element to the top level of the target package by rewriting PackageID and
        /// clearing ParentID on the tool object found in its current parent's Elements collection.
        /// Returns null or the tool's error text, and the '???' marker when the parent collection
        /// cannot be read.
        /// </summary>
        private string MoveInto(EntArchElement element, EntArchPackage targetPackage)
        {
            // The current parent decides which collection holds the element: an owning element's
            // Elements or a package's Elements. A parent that resolves to anything else, including
            // null, falls to the last arm and throws ArgumentException.
            Collection? collection = ParentDcom(element) switch
            {
                Element e    => e.Elements,
                Package p    => p.Elements,
                _           => throw new ArgumentException($"{element} is invalid!")
            };
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var dcomElectOrPackage = collection.GetAt(i);
                if (dcomElectOrPackage is Element child && child.ElementID == element.Id)
                {
                    child.PackageID = targetPackage.Id;
                    // ParentID 0 detaches the element from any owning element, so it sits directly
                    // in the target package; ParentDcom reads the same rule back, choosing the
                    // package whenever ParentId is 0.
                    child.ParentID = 0;
                    bool b = child.Update();
                    // On a failed save the tool's error is returned at once, skipping the Refresh
                    // and leaving the entity's placement fields as they were.
                    if (b) break;
                    return child.GetLastError();
                }
            }

            // Reached after a successful save or when no child matched. Refresh reloads the
            // collection, and the entity is then given the target package and no parent element so
            // it mirrors the tool.
            collection.Refresh();
            element.PackageId = targetPackage.Id;
            element.Package = targetPackage;
            element.ParentId = 0;
            element.Parent = null;
            return null;
        }

        public Task<string> MoveIntoAsync(EntArchPackage package, EntArchPackage targetPackage) => Task.FromResult(MoveInto(package, targetPackage));

        /// <summary>
        /// Moves a package under another package by setting its parent id on the tool object, in
        /// the same way as the element move.
        /// </summary>
        private string MoveInto(EntArchPackage package, EntArchPackage targetPackage)
        {
            // ParentDcom for a package yields only a tool Package, so only its Packages collection
            // is searched; an unresolved parent gives a null collection and the '???' result.
            var collection = ParentDcom(package)?.Packages;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                if (collection.GetAt(i) is Package child && child.PackageID == package.Id)
                {
                    // For a package, ParentID names the owning package, so setting it to the
                    // target's id is the whole move; a failed save returns the tool error before
                    // any Refresh.
                    child.ParentID = targetPackage.Id;
                    if (child.Update()) break;
                    return child.GetLastError();
                }
            }
            // Refresh reloads the old parent's collection; the entity's Parent then points at the
            // target so later ParentDcom calls resolve the new owner.
            collection.Refresh();
            package.Parent = targetPackage;
            return null;
        }

        public Task<(string, EntArchPackage)> CopyIntoAsync(EntArchPackage package, EntArchPackage targetPackage) => Task.FromResult(CopyInto(package, targetPackage));

        /// <summary>
        /// Copies the package with its packages and elements into the target, through the same
        /// creates as new entities. The children are read before the copy is made, so a package
        /// copied into itself is not copied again. The first error stops the copy.
        /// </summary>
        private (string, EntArchPackage) CopyInto(EntArchPackage package, EntArchPackage targetPackage)
        {
            var packages = GetPackages(package).ToList();
            var elements = GetElements(package).ToList();
            // The clone gets the target as Parent, and Create reads the target's Self directly, so
            // the target must hold a tool Package in Self or Create throws InvalidCastException.
            var copy = (EntArchPackage)package.Clone();
            // Marking the copy as belonging to this repository makes ParentDcom take the copy's
            // Self when child elements are created under it, instead of looking the package up
            // again by Id.
            copy.Repository = this;
            copy.Parent = targetPackage;
            // On success Create fills the copy's Self, Id and Guid from the new tool package,
            // which the child copies below depend on.
            var message = Create(copy);
            // With ??= the right side runs only while message is null, so after a failure no
            // further CopyInto call is made. Example: children A and B; if copying A returns an
            // error, B is never visited and A's error is returned.
            foreach (var child in packages) message ??= CopyInto(child, copy).Item1;
            foreach (var element in elements) message ??= CopyInto(element, copy).Item1;
            // The copy is returned even when message holds an error, so callers must check the
            // message before relying on the copy's Id or Self.
            return (message, copy);
        }

        public Task<(string, EntArchElement)> CopyIntoAsync(EntArchElement element, EntArchPackage targetPackage) => Task.FromResult(CopyInto(element, targetPackage));

        /// <summary>
        /// Copies the element with its attributes, operations (with their parameters) and child
        /// elements into the target package or element.
        /// </summary>
        private (string, EntArchElement) CopyInto(EntArchElement element, EntArchBranchEntity target)
        {
            // Children are pulled and materialised before the copy exists, so an element copied
            // into itself does not meet its own copy among its children. The operations task is
            // already complete, so .Result does not block.
            var attributes = GetAttributes(element).ToList();
            var operations = GetOperationsAsync(element).Result.ToList();
            var elements = GetElements(element).ToList();
            // The clone keeps the source's fields; pointing it at the target lets ParentDcom pick
            // the target's Elements collection, whether the target is an element or a package,
            // when Create runs.
            var copy = (EntArchElement)element.Clone();
            // Because the copy now reports this repository, the attribute, operation and
            // child-element creates below take its Self straight as their tool parent.
            copy.Repository = this;
            copy.Parent = target;
            // Create fills the copy's Self and Id only when the tool save succeeds; a failure
            // leaves message set, which turns every later create in this method into a no-op.
            var message = Create(copy);
            foreach (var attribute in attributes)
            {
                // Each attribute clone is re-parented to the new element so that Create adds it to
                // the copy's Attributes collection rather than the source's.
                var attributeCopy = (EntArchAttribute)attribute.Clone();
                attributeCopy.Parent = copy;
                // Create is skipped once message is set, so attributes after a failed one are not
                // copied and the first error is kept.
                message ??= Create(attributeCopy);
            }
            foreach (var operation in operations)
            {
                var operationCopy = (EntArchOperation)operation.Clone();
                ((EntArchTreeEntity)operationCopy).Parent = copy;
                message ??= Create(operationCopy);
                // Parameters are read from the source operation, not the copy, and each clone is
                // attached to the copied operation so Create adds it to the new method's
                // Parameters; GetParameters throws if the source operation has no tool Method in
                // Self.
                foreach (var parameter in GetParameters(operation).ToList())
                {
                    var parameterCopy = (EntArchParameter)parameter.Clone();
                    parameterCopy.Parent = operationCopy;
                    message ??= Create(parameterCopy);
                }
            }
            // Child elements are copied recursively into the new element; each returns its own
            // message, which ??= keeps only while no earlier error exists.
            foreach (var child in elements) message ??= CopyInto(child, copy).Item1;
            return (message, copy);
        }

        // interface EntArchAttributeConstraint
        public Task<IEnumerable<EntArchAttributeConstraint>> GetConstraintsAsync(EntArchAttribute attribute) => Task.FromResult(GetConstraints(attribute));

        /// <summary>
        /// Lazy: the constraints are read and pulled only when the caller enumerates. An attribute
        /// whose Self is not a tool Attribute throws at call time, before any Task exists.
        /// </summary>
        private IEnumerable<EntArchAttributeConstraint> GetConstraints(EntArchAttribute attribute)
        {
            return attribute.Self is Attribute dcomAttribute
                ? dcomAttribute.Constraints.Cast<AttributeConstraint>().Select(attributeConstraint => DcomPushPull.Pull(attributeConstraint, this, attribute))
                : throw new ArgumentException($"{0}.Self is not EA.Attribute dcomAttribute", nameof(attribute));
        }

        // interface EntArchAttributeTaggedValue
        public Task<IEnumerable<EntArchAttributeTaggedValue>> GetTaggedValuesAsync(EntArchAttribute attribute) => Task.FromResult(GetTaggedValues(attribute));

        /// <summary>
        /// Same pattern as the constraints: a lazy pull of the attribute's tool tags, each given
        /// the attribute as its parent entity.
        /// </summary>
        private IEnumerable<EntArchAttributeTaggedValue> GetTaggedValues(EntArchAttribute attribute)
        {
            return attribute.Self is Attribute dcomAttribute
                ? dcomAttribute.TaggedValues.Cast<AttributeTag>().Select(taggedValue => DcomPushPull.Pull(taggedValue, this, attribute))
                : throw new ArgumentException($"{0}.Self is not EA.Attribute", nameof(attribute));
        }

        // interface EntArchAttributeTaggedValue
        public Task<string> CreateAsync([ParentNotNull]EntArchAttributeTaggedValue entity) => Task.FromResult(AddPushTaggedValue(ParentDcom(entity.Parent), entity));

        /// <summary>
        /// Dispatches on the tool tag type held in Self, as AddPushTaggedValue sets it; a tag
        /// without one throws from UpdatePushTaggedValue.
        /// </summary>
        public Task<string> UpdateAsync(EntArchAttributeTaggedValue entity) => Task.FromResult(UpdatePushTaggedValue(entity));

        public Task<string> DeleteAsync(EntArchAttributeTaggedValue entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Finds the owning tool attribute three ways: the parent entity's own Self when it belongs
        /// to this repository, a fresh lookup by the parent's Id when it belongs to another, or a
        /// lookup by the tag's ParentId when no parent entity is attached. Looking up an unknown id
        /// throws from GetAttribute.
        /// </summary>
        private string Delete(EntArchAttributeTaggedValue entity)
        {
            Attribute? dcomAttribute = entity.Parent is EntArchAttribute attribute
                ? attribute.Repository is EntArchRepoDcom 
                    ? attribute.Self as Attribute
                    : GetAttribute(attribute.Id).Self as Attribute
                : GetAttribute(entity.ParentId).Self as Attribute
            ;
            // Tags are matched by TagID and only the first match is deleted. No Refresh follows,
            // and the result is null whether or not a tag matched.
            Collection? collection = dcomAttribute?.TaggedValues;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                object dcomItem = collection.GetAt(i);

                if (dcomItem is AttributeTag taggedValue && taggedValue.TagID == entity.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            return null;
        }

        // interface EntArchAttribute
        public Task<IEnumerable<EntArchAttribute>> GetAttributesAsync(EntArchElement element) => Task.FromResult(GetAttributes(element));

        /// <summary>
        /// Pulls each tool attribute with the element as its parent entity; nothing is read until
        /// the sequence is enumerated, and each enumeration reruns the Cast and Select over the
        /// tool collection.
        /// </summary>
        private IEnumerable<EntArchAttribute> GetAttributes(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.Attributes.Cast<Attribute>().Select(attribute => DcomPushPull.Pull(attribute, this, element))
                : throw new ArgumentException($"{0}.Self is not EA.Element", nameof(element));
        }

        public Task<EntArchAttribute> GetAttributeAsync(int id) => Task.FromResult(GetAttribute(id));
        public Task<EntArchAttribute> GetAttributeAsync(string guid) => Task.FromResult(GetAttribute(guid));

        /// <summary>
        /// Looks up by id across the whole repository; anything other than a tool Attribute,
        /// including a null result, raises ArgumentException. The optional parent is handed to Pull
        /// and stays null when omitted.
        /// </summary>
        private EntArchAttribute GetAttribute(int id, EntArchElement parent = null)
        {
            if (Repository.GetAttributeByID(id) is Attribute dcomAttribute)
            {
                return DcomPushPull.Pull(dcomAttribute, this, parent);
            }

            throw new ArgumentException($"Repository.GetAttribute {id} : is not EA.Attribute dcom");
        }

        /// <summary>
        /// Guid variant of the lookup, with the same exception when the tool returns no Attribute.
        /// </summary>
        private EntArchAttribute GetAttribute(string guid, EntArchElement parent = null)
        {
            if (Repository.GetAttributeByGuid(guid) is Attribute dcomAttribute)
            {
                return DcomPushPull.Pull(dcomAttribute, this, parent);
            }

            throw new ArgumentException("Repository.GetAttribute " + guid + " : is not EA.Attribute dcom");
        }

        public Task<string> CreateAsync(EntArchAttribute entity) => Task.FromResult(Create(entity));
        /// <summary>
        /// Adds the attribute to its owning element's Attributes collection, pushes the entity's
        /// fields, saves, and on a successful save copies the tool's id, guid and object back onto
        /// the entity.
        /// </summary>
        private string Create(EntArchAttribute attribute)
        {
            var targetComElement = ParentDcom(attribute);
            var attributes = targetComElement?.Attributes;
            
            if (attributes == null)
            {
                // Unlike the other failures in this method, an unresolved owner throws rather than
                // returning a message; through CreateAsync the exception leaves the call itself,
                // not the task.
                throw new InvalidOperationException("The Attributes collection could not be retrieved from Dcom");
            }
            
            // AddNew takes the entity's Name and Type; Push then writes the entity's fields onto
            // the new object before the first save.
            var dcomAttribute = attributes.AddNew(attribute.Name, attribute.Type);
            
            if (dcomAttribute is Attribute a)
            {
                DcomPushPull.Push(attribute, a);
                if (a.Update()) 
                {
                    attribute.Id = a.AttributeID;
                    attribute.Guid = a.AttributeGUID;
                    attribute.Self = dcomAttribute;
                }
                // The collection is reloaded whether or not the save worked.
                attributes.Refresh();
                // Success is detected by whether Self now refers to the new tool object: a good
                // save set it above, so null is returned; a failed save left Self unchanged, so
                // the tool's last error is returned.
                return attribute.Self == dcomAttribute ? null : a.GetLastError();
            }

            // Reached when AddNew returns something other than a tool Attribute.
            return "DcomError";
        }

        public Task<string> UpdateAsync(EntArchAttribute entity) => Task.FromResult(Update(entity));
        /// <summary>
        /// Finds the tool attribute by AttributeID in the owner's collection instead of relying on
        /// Self, pushes the fields and saves. A failed save returns the tool error before Refresh;
        /// no match still returns null.
        /// </summary>
        private string Update(EntArchAttribute attribute)
        {
            var collection = ParentDcom(attribute)?.Attributes;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var it = collection.GetAt(i);
                if (it is Attribute a && a.AttributeID == attribute.Id)
                {
                    DcomPushPull.Push(attribute, a);
                    bool b = a.Update();
                    if (b) break;
                    return a.GetLastError();
                }
            }
            collection.Refresh();
            return null;
        }

        public Task<string> DeleteAsync(EntArchAttribute entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Deletes the first attribute with a matching AttributeID from the owner's collection,
        /// then reloads it; the result is null whether or not one matched, and '???' only when the
        /// owner cannot be resolved.
        /// </summary>
        private string Delete(EntArchAttribute attribute)
        {
            var collection = ParentDcom(attribute)?.Attributes;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var it = collection.GetAt(i);
                if (it is Attribute a && a.AttributeID == attribute.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            collection.Refresh();
            return null;
        }
        
        /// <summary>
        /// Resolves the owning tool element: the parent entity's Self when the parent was loaded by
        /// this repository, otherwise a fresh lookup by the parent's Id, and with no parent entity
        /// a lookup by the attribute's ParentId. GetElement throws for an unknown id.
        /// </summary>
        private Element? ParentDcom(EntArchAttribute attribute) =>
            attribute.Parent is EntArchElement parent
                ? parent.Repository is EntArchRepoDcom 
                    ? parent.Self as Element 
                    : GetElement(parent.Id).Self as Element
                : GetElement(attribute.ParentId).Self as Element; 

        // interface EntArchConnectorTaggedValue
        public Task<IEnumerable<EntArchConnectorTaggedValue>> GetTaggedValuesAsync(EntArchConnector connector) => Task.FromResult(GetTaggedValues(connector));

        /// <summary>
        /// Lazy pull of the connector's tool tags with the connector as parent entity; a connector
        /// without a tool Connector in Self throws at call time.
        /// </summary>
        private IEnumerable<EntArchConnectorTaggedValue> GetTaggedValues(EntArchConnector connector)
        {
            return connector.Self is Connector dcomConnector
                ? dcomConnector.TaggedValues.Cast<ConnectorTag>().Select(taggedValue => DcomPushPull.Pull(taggedValue, this, connector))
                : throw new ArgumentException($"{0}.Self is not EA.Connector", nameof(connector));
        }

        // interface EntArchConnectorTaggedValue
        public async Task<string> CreateAsync([ParentNotNull]EntArchConnectorTaggedValue entity) => 
            await Task.FromResult(AddPushTaggedValue(ParentDcom(await entity.GetParentConnectorAsync()), entity));

        /// <summary>
        /// As for the other tag kinds, the update writes through the tool object kept in Self.
        /// </summary>
        public Task<string> UpdateAsync(EntArchConnectorTaggedValue entity) => Task.FromResult(UpdatePushTaggedValue(entity));

        public Task<string> DeleteAsync(EntArchConnectorTaggedValue entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// The owning connector is always looked up again by the tag's ParentId, even when a parent
        /// entity is attached; tags are matched by TagID, only the first match is deleted, and no
        /// Refresh follows.
        /// </summary>
        private string Delete(EntArchConnectorTaggedValue entity)
        {
            var dcomConnector = GetConnector(entity.ParentId).Self as Connector;
            var collection = dcomConnector?.TaggedValues;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                object dcomItem = collection.GetAt(i);

                if (dcomItem is ConnectorTag taggedValue && taggedValue.TagID == entity.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            return null;
        }

        // interface EntArchConnector
        public Task<IEnumerable<EntArchConnector>> GetConnectorsAsync(EntArchElement element) => Task.FromResult(GetConnectors(element));

        /// <summary>
        /// Returns every connector in the element's Connectors collection, pulled without a parent
        /// entity; the From and To variants below filter this same collection by end.
        /// </summary>
        private IEnumerable<EntArchConnector> GetConnectors(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.Connectors.Cast<Connector>().Select(dcomConnector => DcomPushPull.Pull(dcomConnector, this))
                : throw new ArgumentException("{0}.Self is not EA.Element dcomElement", nameof(element));
        }
        
        public Task<EntArchConnector> GetConnectorAsync(int id) => Task.FromResult(GetConnector(id));
        public Task<EntArchConnector> GetConnectorAsync(string guid) => Task.FromResult(GetConnector(guid));

        /// <summary>
        /// Repository-wide lookup by ConnectorID; a missing connector raises ArgumentException
        /// instead of returning null.
        /// </summary>
        public EntArchConnector GetConnector(int id)
        {
            return Repository.GetConnectorByID(id) is Connector dcomConnector
                ? DcomPushPull.Pull(dcomConnector, this)
                : throw new ArgumentException("Repository.GetConnectorByID(id) is not EA.Connector");
        }

        public EntArchConnector GetConnector(string guid)
        {
            return Repository.GetConnectorByGuid(guid) is Connector dcomConnector
                ? DcomPushPull.Pull(dcomConnector, this)
                : throw new ArgumentException("Repository.GetConnectorByGuid(guid) is not EA.Connector");
        }

        public Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadFromAsync(EntArchElement element) => Task.FromResult(GetConnectorsThatLeadFrom(element));
        public Task<IEnumerable<EntArchConnector>> GetConnectorsThatLeadToAsync(EntArchElement element) => Task.FromResult(GetConnectorsThatLeadTo(element));

        /// <summary>
        /// Keeps only connectors whose ClientID is this element; the To variant keeps those whose
        /// SupplierID is this element. A connector from the element to itself matches both.
        /// </summary>
        private IEnumerable<EntArchConnector> GetConnectorsThatLeadFrom(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.Connectors.Cast<Connector>().Where((conn) => conn.ClientID == element.Id).Select(dcomConnector => DcomPushPull.Pull(dcomConnector, this))
                : throw new ArgumentException("{0}.Self is not EA.Element dcomElement", nameof(element));
        }
                    
        
        private IEnumerable<EntArchConnector> GetConnectorsThatLeadTo(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.Connectors.Cast<Connector>().Where((conn) => conn.SupplierID == element.Id).Select(dcomConnector => DcomPushPull.Pull(dcomConnector, this))
                : throw new ArgumentException("{0}.Self is not EA.Element dcomElement", nameof(element));
        }


        public Task<string> CreateAsync(EntArchConnector connector) => Task.FromResult(Create(connector));
        /// <summary>
        /// Adds the connector to its start element's Connectors collection, pushes the fields,
        /// saves, and copies the tool's id, guid and object back on a successful save. Exceptions,
        /// including a start element that cannot be resolved, are caught and returned as their
        /// message.
        /// </summary>
        private string Create(EntArchConnector connector)
        {
            try
            {
                var targetComElement = (Element)StartElementDcom(connector);
                var connectors = targetComElement?.Connectors;

                if (connectors == null)
                {
                    throw new InvalidOperationException("The Connectors collection could not be retrieved from Dcom");
                }

                // AddNew takes the connector's Name and Type; the remaining fields come from Push
                // before the save.
                var dcomConnector = connectors.AddNew(connector.Name, connector.Type);
                if (dcomConnector is Connector c)
                {
                    DcomPushPull.Push(connector, c);
                    if (c.Update()) 
                    {
                        connector.Id = c.ConnectorID;
                        connector.Guid = c.ConnectorGUID;
                        connector.Self = dcomConnector;
                    }
                    connectors.Refresh();
                    return null;
                }

                return "DcomError";
            } catch (Exception e)
            {
                return e.Message;
            }
        }

        public Task<string> UpdateAsync(EntArchConnector entity) => Task.FromResult(Update(entity));
        /// <summary>
        /// Writes straight through Self without searching any collection; only an entity whose Self
        /// is a tool Connector is written, and any other Self returns null without contacting the
        /// tool.
        /// </summary>
        private string Update(EntArchConnector entity)
        {
            if (entity.Self is Connector dcomConnector)
            {
                DcomPushPull.Push(entity, dcomConnector);
                if (!dcomConnector.Update()) return dcomConnector.GetLastError();
            }
            return null;
        }

        public Task<string> DeleteAsync(EntArchConnector entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// The connector is removed from its start element's Connectors, found by ConnectorID.
        /// </summary>
        private string Delete(EntArchConnector connector)
        {
            // The start element is resolved through StartElementDcom, and an unresolved one ends
            // in an exception, as this method has no message path for it. After the first match is
            // deleted the collection is reloaded, and null is returned either way.
            var collection = ((Element)StartElementDcom(connector)).Connectors;
            for (short i = 0; i < collection.Count; i++)
            {
                if (collection.GetAt(i) is Connector c && c.ConnectorID == connector.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            collection.Refresh();
            return null;
        }

        // interface EntArchConnector: diagram links
        /// <summary>
        /// The tool has no lookup of links by connector, so every diagram of the model is visited.
        /// </summary>
        public Task<IEnumerable<EntArchDiagramLink>> GetDiagramLinksAsync(EntArchConnector connector) => Task.FromResult(AllDiagrams()
            .SelectMany(d => d.DiagramLinks.Cast<DiagramLink>().Where(x => x.ConnectorID == connector.Id).Select(x => DcomPushPull.Pull(x, this, DcomPushPull.Pull(d, this), connector))));

        // interface EntArchDiagramLink
        public Task<IEnumerable<ValueTuple<EntArchConnector, EntArchDiagramLink>>> GetDiagramLinksAsync(EntArchDiagram diagram) => Task.FromResult(GetDiagramLinks(diagram));
        /// <summary>
        /// Returns every connector whose two ends are both on the diagram, each paired with its
        /// diagram link, or with null when the diagram does not draw it.
        /// </summary>
        private IEnumerable<ValueTuple<EntArchConnector, EntArchDiagramLink>> GetDiagramLinks(EntArchDiagram diagram)
        {
            // A diagram entity without a tool Diagram in Self throws before any work is done.
            if (diagram.Self is not Diagram d) throw new ArgumentException("{0} is not EA.Diagram", nameof(diagram));
            // Both sequences stay lazy; diagramLinks is read from the tool again for every
            // connector looked up below.
            var diagramLinks = d.DiagramLinks.Cast<DiagramLink>();
            var diagramObjects = d.DiagramObjects.Cast<DiagramObject>();
            // Element ids of everything drawn on the diagram, materialised so Contains can test
            // both ends of each connector.
            var elementIds = diagramObjects.Select(x => x.ElementID).ToList();
            var connectors = new List<Connector>();
            foreach (DiagramObject diagramObject in diagramObjects)
            {
                // Each drawn element is fetched again from the whole repository to reach its
                // connectors.
                var element = Repository.GetElementByID(diagramObject.ElementID);
                foreach (var connector in element.Connectors.Cast<Connector>())
                {
                    // A connector between two drawn elements is met once from each end, and the
                    // ConnectorID check keeps only the first. Example: A to B on a diagram showing
                    // A and B is added when A is visited and skipped when B is.
                    if (connectors.Any(x => x.ConnectorID == connector.ConnectorID)) continue;
                    // Connectors with either end off the diagram are left out.
                    if (!elementIds.Contains(connector.ClientID) || !elementIds.Contains(connector.SupplierID)) continue;
                    connectors.Add(connector);
                }
            }

            // Lazy again: each enumeration pulls the connectors afresh. SingleOrDefault throws
            // InvalidOperationException when the diagram holds two links for the same connector.
            var connectorLinks = connectors.Select(x =>
            {
                var pulledConnector = DcomPushPull.Pull(x, this);
                var diagramLink = diagramLinks.SingleOrDefault(y => y.ConnectorID == x.ConnectorID);
                return new ValueTuple<EntArchConnector, EntArchDiagramLink>(pulledConnector, diagramLink != null ? DcomPushPull.Pull(diagramLink, this, diagram, pulledConnector) : null);
            });
            return connectorLinks;
        }
        
        /// <summary>
        /// Pulls every object drawn on the diagram, each with the diagram as parent; lazy like the
        /// other reads.
        /// </summary>
        public Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchDiagram diagram) => Task.FromResult(diagram.Self is Diagram d
            ? d.DiagramObjects.Cast<DiagramObject>().Select(x => DcomPushPull.Pull(x, this, diagram))
            : throw new ArgumentException("{0} is not EA.Diagram", nameof(diagram)));

        /// <summary>
        /// The first object on the diagram that shows the element, or null when the element is not
        /// drawn; an element drawn twice yields only its first object.
        /// </summary>
        public Task<EntArchDiagramObject?> TryGetDiagramObjectOnDiagramAsync(EntArchElement element, EntArchDiagram diagram) => Task.FromResult(diagram.Self is Diagram d
            ? d.DiagramObjects.Cast<DiagramObject>().Where(x => x.ElementID == element.Id).Select(x => DcomPushPull.Pull(x, this, diagram, element)).FirstOrDefault()
            : throw new ArgumentException("{0} is not EA.Diagram", nameof(diagram)));

        /// <summary>
        /// The tool has no lookup of diagram objects by element, so every diagram of the model is
        /// visited.
        /// </summary>
        public Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchElement element) => Task.FromResult(AllDiagrams()
            .SelectMany(d => d.DiagramObjects.Cast<DiagramObject>().Where(x => x.ElementID == element.Id).Select(x => DcomPushPull.Pull(x, this, DcomPushPull.Pull(d, this), element))));

        public Task<string> CreateAsync(EntArchDiagramObject entity) => Task.FromResult(Create(entity));
        /// <summary>
        /// Adds a new object to the parent diagram and fills it through Push. The parent's Self
        /// must be a tool Diagram; a wrong type or a missing parent throws inside the try and comes
        /// back as the exception message.
        /// </summary>
        private string Create(EntArchDiagramObject diaobj)
        {
            try
            {
                // AddNew gets empty name and type arguments; the object's fields come from Push.
                var dcomDiaobj = ((Diagram) diaobj.Parent.Self).DiagramObjects.AddNew("","") as DiagramObject;

                if (dcomDiaobj is DiagramObject d)
                {
                    DcomPushPull.Push(diaobj, d);
                    if (d.Update()) 
                    {
                        // A diagram object is identified by its InstanceID, which becomes the
                        // entity's Id; its InstanceGUID is cast to string.
                        diaobj.Id = d.InstanceID;
                        diaobj.InstanceGuid = (string)d.InstanceGUID;
                        diaobj.Self = dcomDiaobj;
                    }
                    return null;
                }

                return "DcomError";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public Task<string> UpdateAsync(EntArchDiagramObject entity) => Task.FromResult(Update(entity));

        /// <summary>
        /// Writes through Self; the result starts as Error and stays so when Self is not a tool
        /// DiagramObject, becomes null after a successful save, or the tool's error after a failed
        /// one.
        /// </summary>
        private string Update(EntArchDiagramObject diagramObject)
        {
            var message = "Error";
            if (diagramObject.Self is DiagramObject d)
            {
                DcomPushPull.Push(diagramObject, d);
                var b = d.Update();
                if (b) 
                    message = null;
                else
                    message = d.GetLastError();
            }

            return message;
        }

        public Task<string> DeleteAsync(EntArchDiagramObject entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Removes the object from its parent diagram by InstanceID and then saves the diagram. A
        /// parent that is not a diagram entity, or whose Self is not a tool Diagram, throws
        /// ArgumentException; when no object matches, the result stays Error.
        /// </summary>
        private string Delete(EntArchDiagramObject diagramObject)
        {
            var message = "Error";
            if (diagramObject.Parent is not EntArchDiagram thisDiagram) throw new ArgumentException("{0}.Parent is not EntArchDiagram", nameof(diagramObject));
            if (thisDiagram.Self is not Diagram dcomDiagram) throw new ArgumentException("{0}.Parent.Self is not EA.Diagram");
            for (short i = 0; i < dcomDiagram.DiagramObjects.Count; i++)
            {
                var obj = dcomDiagram.DiagramObjects.GetAt(i);
                if (obj is DiagramObject dcomDiagramObject && dcomDiagramObject.InstanceID == diagramObject.Id)
                {
                    // DeleteAt removes the matching entry; the diagram is then saved, and its
                    // object collection reloaded even when the save failed.
                    dcomDiagram.DiagramObjects.DeleteAt(i, false);
                    var b = dcomDiagram.Update();
                    if (b) message = null;
                    else message = dcomDiagram.GetLastError();
                    dcomDiagram.DiagramObjects.Refresh();
                    break;
                }
            }

            return message;
        }

        // interface EntArchDiagramLink
        public Task<string> CreateAsync(EntArchDiagramLink diagramLink) => Task.FromResult(Create(diagramLink));
        /// <summary>
        /// Mirrors the diagram object create: a new link is added to the parent diagram, filled by
        /// Push and saved, and only InstanceID and the tool object are copied back.
        /// </summary>
        private string Create(EntArchDiagramLink diagramLink)
        {
            try
            {
                var dcomDiaobj = ((Diagram) diagramLink.Parent.Self).DiagramLinks.AddNew("","") as DiagramLink;

                if (dcomDiaobj is DiagramLink d)
                {
                    DcomPushPull.Push(diagramLink, d);
                    if (d.Update()) 
                    {
                        diagramLink.Id = d.InstanceID;
                        diagramLink.Self = dcomDiaobj;
                    }
                    return null;
                }

                return "DcomError";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public Task<string> UpdateAsync(EntArchDiagramLink diagramLink) => Task.FromResult(Update(diagramLink));

        /// <summary>
        /// The link is found by InstanceID, given the entity's fields and saved. Returns null on a
        /// successful save and the tool error otherwise.
        /// </summary>
        public string Update(EntArchDiagramLink diagramLink)
        {
            // The parent's Self is cast directly to a tool Diagram, and each entry of its links to
            // DiagramLink, so a wrong type throws InvalidCastException instead of yielding a
            // message.
            var d = (Diagram) diagramLink.Parent.Self;
            var collection = d.DiagramLinks;
            DiagramLink? originalDL = null;
            for (short j = 0; j < collection.Count; j++)
            {
                var candidate = (DiagramLink) collection.GetAt(j);
                if (candidate.InstanceID == diagramLink.Id)
                {
                    originalDL = candidate;
                    break;
                }
            }

            // Only this case produces a message of its own; a failed save returns the tool's error
            // below.
            if (originalDL == null) return "Diagram link not found";
            
            DcomPushPull.Push(diagramLink, originalDL);
            return originalDL.Update() ? null : originalDL.GetLastError();
        }

        public Task<string> DeleteAsync(EntArchDiagramLink entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Same shape as deleting a diagram object, on the diagram's links: match by InstanceID,
        /// remove, save the diagram, reload the links; no match leaves the result as Error.
        /// </summary>
        private string Delete(EntArchDiagramLink diagramLink)
        {
            var message = "Error";
            if (diagramLink.Parent is not EntArchDiagram thisDiagram) throw new ArgumentException("{0}.Parent is not EntArchDiagram", nameof(diagramLink));
            if (thisDiagram.Self is not Diagram dcomDiagram) throw new ArgumentException("{0}.Parent.Self is not EA.Diagram");

            for (short i = 0; i < dcomDiagram.DiagramLinks.Count; i++)
            {
                var obj = dcomDiagram.DiagramLinks.GetAt(i);
                if (obj is DiagramLink dcomDiagramLink && dcomDiagramLink.InstanceID == diagramLink.Id)
                {
                    dcomDiagram.DiagramLinks.DeleteAt(i, false);
                    var b = dcomDiagram.Update();
                    if (b) message = null;
                    else message = dcomDiagram.GetLastError();
                    dcomDiagram.DiagramLinks.Refresh();
                    break;
                }
            }

            return message;
        }

        // interface EntArchDiagram
        public Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchPackage package)
        {
            // Reads the package's own diagrams, each pulled with the package as parent; when Self
            // is not a tool Package the exception is thrown by the call itself rather than stored
            // in a task.
            return package.Self is Package dcomPackage
                ? Task.FromResult(dcomPackage.Diagrams.Cast<Diagram>().Select(diagram => DcomPushPull.Pull(diagram, this, package)))
                : throw new ArgumentException("{0}.Self is not EA.Package", nameof(package));
        }

        /// <summary>
        /// Element counterpart, pulling each diagram with the element as parent.
        /// </summary>
        public Task<IEnumerable<EntArchDiagram>> GetDiagramsAsync(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? Task.FromResult(dcomElement.Diagrams.Cast<Diagram>().Select(diagram => DcomPushPull.Pull(diagram, this, element)))
                : throw new ArgumentException("{0}.Self is not EA.Element", nameof(element));
        }
        
        /// <summary>
        /// Repository-wide lookup by DiagramID; a missing diagram throws ArgumentException from the
        /// call itself.
        /// </summary>
        public Task<EntArchDiagram> GetDiagramAsync(int id)
        {
            return Repository.GetDiagramByID(id) is Diagram dcomDiagram
                ? Task.FromResult(DcomPushPull.Pull(dcomDiagram, this))
                : throw new ArgumentException("Repository.GetDiagramByID(id) is not EA.Diagram dcomDiagram");
        }

        /// <summary>
        /// Guid lookup with the same behaviour on a miss.
        /// </summary>
        public Task<EntArchDiagram> GetDiagramAsync(string guid)
        {
            return Repository.GetDiagramByGuid(guid) is Diagram dcomDiagram
                ? Task.FromResult(DcomPushPull.Pull(dcomDiagram, this))
                : throw new ArgumentException("Repository.GetDiagramByID(id) is not EA.Diagram dcomDiagram");
        }

        /// <summary>
        /// Wraps a tool Diagram that the caller already holds into an entity belonging to this
        /// repository.
        /// </summary>
        public EntArchDiagram GetDiagram(Diagram dcom) => DcomPushPull.Pull(dcom, this);

        public Task<string> CreateAsync(EntArchDiagram diagram) => Task.FromResult(Create(diagram));

        /// <summary>
        /// The parent is resolved to a tool element or package, and AddPushDiagram adds the diagram
        /// to that parent's Diagrams.
        /// </summary>
        private string Create(EntArchDiagram diagram)
        {
            object dcomParent = ParentDcom(diagram);
            return AddPushDiagram(dcomParent, diagram);
        }

        public Task<string> UpdateAsync(EntArchDiagram diagram) => Task.FromResult(Update(diagram));

        /// <summary>
        /// Two paths: an entity that has a repository and a Self is written straight through Self,
        /// which must then be a tool Diagram or the cast throws; otherwise the diagram is found by
        /// DiagramID in its parent's Diagrams collection.
        /// </summary>
        private string Update(EntArchDiagram diagram)
        {
            // Any non-null Repository qualifies here, not only this class.
            if (diagram.Repository != null && diagram.Self != null)
            {
                Diagram dcomDiagram = (Diagram)diagram.Self;
                DcomPushPull.Push(diagram, dcomDiagram);
                if (!dcomDiagram.Update()) return dcomDiagram.GetLastError(); 
            }
            else
            {
                // The parent element or package decides which Diagrams collection to search; any
                // other parent result throws ArgumentException.
                Collection? collection = ParentDcom(diagram) switch
                {
                    Element e    => e.Diagrams,
                    Package p    => p.Diagrams,
                    _           => throw new ArgumentException($"{diagram} is invalid!")
                };
                if (collection == null) return "???";
                for (short i = 0; i < collection.Count; i++)
                {
                    var dcomDiagram = collection.GetAt(i);
                    if (dcomDiagram is Diagram d && d.DiagramID == diagram.Id)
                    {
                        DcomPushPull.Push(diagram, d);
                        // A failed save returns the tool error at once and skips the Refresh; no
                        // match falls through to Refresh and null.
                        if (!d.Update()) return d.GetLastError();
                        break;
                    }
                }
                collection.Refresh();
            }

            return null;
        }
        
        public Task<string> DeleteAsync(EntArchDiagram entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Deletes the first diagram with a matching DiagramID from its parent's Diagrams and
        /// reloads the collection; the result is null whether or not a diagram matched.
        /// </summary>
        private string Delete(EntArchDiagram diagram)
        {
            Collection? collection = ParentDcom(diagram) switch
            {
                Element e    => e.Diagrams,
                Package p    => p.Diagrams,
                _           => throw new ArgumentException($"{diagram} is invalid!")
            };
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                if (collection.GetAt(i) is Diagram d && d.DiagramID == diagram.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            collection.Refresh();
            return null;
        }

        /// <summary>
        /// Resolves the owning tool object from the parent entity when one is attached, re-fetching
        /// by Id when that entity came from another repository. Without a parent entity, ParentId 0
        /// means the diagram sits in its package. Example: ParentId 0 with PackageId 12 selects
        /// package 12; ParentId 40 selects element 40 whatever PackageId holds.
        /// </summary>
        private object ParentDcom(EntArchDiagram diagram) => diagram.Parent switch
        {
            EntArchElement e => (e.Repository is EntArchRepoDcom ? (Element)e.Self : (Element)GetElement(e.Id).Self),
            EntArchPackage p => (p.Repository is EntArchRepoDcom ? (Package)p.Self : (Package)GetPackage(p.Id).Self),
            _ => (diagram.ParentId == 0
                ? (Package)GetPackage(diagram.PackageId).Self
                : (Element)GetElement(diagram.ParentId).Self)
        };

        /// <summary>
        /// Both branches add the diagram through the parent's Diagrams.AddNew with the entity's
        /// Name and Type, push the fields and save; after a successful save the entity takes the
        /// tool's ids, including the ParentID and PackageID the tool assigned.
        /// </summary>
        private static string AddPushDiagram(object parent, EntArchDiagram Diagram)
        {
            switch (parent)
            {
                case Element element:
                {
                    var dcomDiagram = element.Diagrams.AddNew(Diagram.Name, Diagram.Type) as Diagram;
                    // A null here means AddNew returned something other than a tool Diagram,
                    // reported as DcomError.
                    if (dcomDiagram != null)
                    {
                        DcomPushPull.Push(Diagram, dcomDiagram);
                        if (dcomDiagram.Update()) 
                        {
                            Diagram.Self = dcomDiagram;
                            Diagram.Id = dcomDiagram.DiagramID;
                            Diagram.Guid = dcomDiagram.DiagramGUID;
                            Diagram.ParentId = dcomDiagram.ParentID;
                            Diagram.PackageId = dcomDiagram.PackageID;
                        }
                        return null;
                    }

                    return "DcomError";
                }
                case Package package:
                {
                    var dcomDiagram = package.Diagrams.AddNew(Diagram.Name, Diagram.Type) as Diagram;
                    if (dcomDiagram != null)
                    {
                        DcomPushPull.Push(Diagram, dcomDiagram);
                        if (dcomDiagram.Update()) 
                        {
                            Diagram.Self = dcomDiagram;
                            Diagram.Id = dcomDiagram.DiagramID;
                            Diagram.Guid = dcomDiagram.DiagramGUID;
                            Diagram.ParentId = dcomDiagram.ParentID;
                            Diagram.PackageId = dcomDiagram.PackageID;
                        }
                        return null;
                    }

                    return "DcomError";
                }
                default:
                    // A parent that is neither a tool Element nor a tool Package, including null,
                    // is rejected.
                    throw new ArgumentException($"{parent} is invalid!");
            }
        }

        [Obsolete("Tohle by mělo být nově v obecné extension metodě")]
        public string AddObjectIntoDiagram(EntArchDiagram diagram, EntArchElement element, int sequence, Rectangle rectangle, string style)
        {
            // Adds a tool object showing the element to the diagram, setting only its ElementID;
            // the object is saved first and the diagram second, and either failure reports the
            // diagram's last error.
            if (diagram.Self is not Diagram dcomDiagram)
            {
                throw new ArgumentException("{0}.Parent.Self is not EA.Diagram");
            }

            var o = (DiagramObject) dcomDiagram.DiagramObjects.AddNew("", "");
            o.ElementID = element.Id;
            return o.Update() ? (dcomDiagram.Update() ? null : dcomDiagram.GetLastError()) : dcomDiagram.GetLastError();
        }

        [Obsolete("Tohle by mělo být nově v obecné extension metodě")]
        public string AddLinkIntoDiagram(EntArchDiagram diagram, EntArchConnector connector, bool hidden, string geometry, string style, string path)
        {
            // Same as the object variant but for a link, setting only its ConnectorID.
            if (diagram.Self is not Diagram dcomDiagram)
            {
                throw new ArgumentException("{0}.Parent.Self is not EA.Diagram");
            }

            var o = (DiagramLink) dcomDiagram.DiagramLinks.AddNew("", "");
            o.ConnectorID = connector.Id;
            return o.Update() ? (dcomDiagram.Update() ? null : dcomDiagram.GetLastError()) : dcomDiagram.GetLastError();
        }

        /// <summary>
        /// Asks the tool's project interface to lay out the diagram, identified by its Guid, with
        /// fixed layout arguments; a false result reports the diagram's last error.
        /// </summary>
        public string LayoutDiagram(EntArchDiagram diagram)
        {
            if (diagram.Self is not Diagram dcomDiagram)
            {
                throw new ArgumentException("{0}.Parent.Self is not EA.Diagram");
            }

            return Repository.GetProjectInterface().LayoutDiagramEx(diagram.Guid, 0, 4, 20, 20, false) ? null : dcomDiagram.GetLastError();
        }

        /// <summary>
        /// Asks the tool to refresh the diagrams it has open, so changes made through this class
        /// show there.
        /// </summary>
        public void RefreshOpenDiagrams() => Repository.RefreshOpenDiagrams(true);

        // interface EntArchElementTaggedValue
        public Task<string> CreateAsync([ParentNotNull]EntArchElementTaggedValue entity) => Task.FromResult(AddPushTaggedValue(ParentDcom(entity.Parent), entity));

        /// <summary>
        /// Element tags are written through Self like the other tag kinds.
        /// </summary>
        public Task<string> UpdateAsync(EntArchElementTaggedValue entity) => Task.FromResult(UpdatePushTaggedValue(entity));

        public Task<string> DeleteAsync(EntArchElementTaggedValue entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// The owning element is resolved the same three ways as an attribute's owner. Element tags
        /// are matched by PropertyID, the first match is deleted without a Refresh, and the result
        /// is null whether or not one matched.
        /// </summary>
        private string? Delete(EntArchElementTaggedValue entity)
        {
            Element? dcomElement = entity.Parent is EntArchElement element
                ? element.Repository is EntArchRepoDcom 
                    ? element.Self as Element
                    : GetElement(element.Id).Self as Element
                : GetElement(entity.ParentId).Self as Element;
            Collection? collection = dcomElement?.TaggedValues;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                object dcomItem = collection.GetAt(i);

                if (dcomItem is TaggedValue taggedValue && taggedValue.PropertyID == entity.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            return null;
        }

        // interface EntArchCustomProperty
        public Task<IEnumerable<EntArchElementCustomProperty>> GetCustomPropertiesAsync(EntArchElement element) => Task.FromResult(GetCustomProperties(element));

        /// <summary>
        /// Lazy pull of the element's custom properties, each with the element as parent; a Self
        /// that is not a tool Element throws at call time.
        /// </summary>
        private IEnumerable<EntArchElementCustomProperty> GetCustomProperties(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.CustomProperties.Cast<CustomProperty>().Select(custProperty => DcomPushPull.Pull(custProperty, this, element))
                : throw new ArgumentException($"{0}.Self is not EA.Element", nameof(element));
        }
        
        // interface EntArchElementIssue
        public Task<IEnumerable<EntArchIssue>> GetIssuesAsync(EntArchElement element) => Task.FromResult(GetIssues(element));

        /// <summary>
        /// Lazy pull of the element's issues, following the same pattern.
        /// </summary>
        private IEnumerable<EntArchIssue> GetIssues(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.Issues.Cast<Issue>().Select(issue => DcomPushPull.Pull(issue, this, element))
                : throw new ArgumentException($"{0}.Self is not EA.Element", nameof(element));
        }

        // interface EntArchElementTaggedValue
        public Task<IEnumerable<EntArchElementTaggedValue>> GetTaggedValuesAsync(EntArchElement element) => Task.FromResult(GetTaggedValues(element));

        /// <summary>
        /// Lazy pull of the element's own tags, each with the element as parent.
        /// </summary>
        private IEnumerable<EntArchElementTaggedValue> GetTaggedValues(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.TaggedValues.Cast<TaggedValue>().Select(taggedValue => DcomPushPull.Pull(taggedValue, this, element))
                : throw new ArgumentException($"{0}.Self is not EA.Element", nameof(element));
        }

        // interface EntArchPackageClasses
        public Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchPackage package) => Task.FromResult(GetElements(package));

        /// <summary>
        /// Reads the package's Elements collection only; elements nested under an element come from
        /// the element overload below.
        /// </summary>
        private IEnumerable<EntArchElement> GetElements(EntArchPackage package)
        {
            return package.Self is Package dcomPackage
                ? dcomPackage.Elements.Cast<Element>().Select(element => DcomPushPull.Pull(element, this, package))
                : throw new ArgumentException("{0}.Self is not EA.Package", nameof(package));
        }

        public Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchElement element)
        {
            return Task.FromResult(GetElements(element));
        }

        /// <summary>
        /// Child elements of an element, each pulled with that element as parent.
        /// </summary>
        private IEnumerable<EntArchElement> GetElements(EntArchElement element)
        {
            return element.Self is Element dcomElement
                ? dcomElement.Elements.Cast<Element>().Select(childElement => DcomPushPull.Pull(childElement, this, element))
                : throw new ArgumentException("{0}.Self is not EA.Element", nameof(element));
        }

        public Task<EntArchElement> GetElementAsync(int id) => Task.FromResult(GetElement(id));

        /// <summary>
        /// Public synchronous lookup by ElementID, also used by the ParentDcom helpers to re-fetch
        /// owners that came from other repositories; a missing element throws ArgumentException.
        /// </summary>
        public EntArchElement GetElement(int id)
        {
            return Repository.GetElementByID(id) is Element dcomElement
                ? DcomPushPull.Pull(dcomElement, this)
                : throw new ArgumentException("Repository.GetElementByID(id) is not EA.Element dcomElement");
        }

        public Task<EntArchElement> GetElementAsync(string guid) => Task.FromResult(GetElement(guid));

        /// <summary>
        /// Guid lookup with the same exception on a miss.
        /// </summary>
        public EntArchElement GetElement(string guid)
        {
            return Repository.GetElementByGuid(guid) is Element dcomElement
                ? DcomPushPull.Pull(dcomElement, this)
                : throw new ArgumentException("Repository.GetElement " + guid + " : is not EA.Element dcomElement");
        }

        /// <summary>
        /// Wraps a tool Element the caller already holds into an entity of this repository.
        /// </summary>
        public EntArchElement GetElement(Element dcom) => DcomPushPull.Pull(dcom, this);

        /// <summary>
        /// Non-throwing guid lookup: any result that is not a tool Element yields null.
        /// </summary>
        public Task<EntArchElement?> TryGetElementAsync(string guid) => Task.FromResult(Repository.GetElementByGuid(guid) is Element dcomElement ? DcomPushPull.Pull(dcomElement, this) : null);

        /// <summary>
        /// The element that stands for the package in the tool, or null when there is none.
        /// </summary>
        public Task<EntArchElement?> TryGetAssociatedElementAsync(int packageId) => Task.FromResult(Repository.GetPackageByID(packageId)?.Element is Element dcomElement ? DcomPushPull.Pull(dcomElement, this) : null);

        public Task<string> CreateAsync(EntArchElement element) => Task.FromResult(Create(element));
        /// <summary>
        /// The element goes under its owning element or package, chosen by ParentDcom, and
        /// AddPushElement does the add and the save.
        /// </summary>
        private string Create(EntArchElement element)
        {
            var parentDcom = ParentDcom(element);
            return AddPushElement(parentDcom, element);
        }

        public Task<string> UpdateAsync(EntArchElement element) => Task.FromResult(Update(element));
        /// <summary>
        /// Finds the element by ElementID in its parent's Elements rather than relying on Self,
        /// pushes and saves; a failed save returns the tool error before Refresh, and no match
        /// returns null after it.
        /// </summary>
        private string Update(EntArchElement element)
        {
            Collection? collection = ParentDcom(element) switch
            {
                Element e    => e.Elements,
                Package p    => p.Elements,
                _           => throw new ArgumentException($"{element} is invalid!")
            };
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var dcomElectOrPackage = collection.GetAt(i);
                if (dcomElectOrPackage is Element dcomElement && dcomElement.ElementID == element.Id)
                {
                    DcomPushPull.Push(element, dcomElement);
                    bool b = dcomElement.Update();
                    if (b) break;
                    return dcomElement.GetLastError();
                }
            }
            collection.Refresh();
            return null;
        }

        public Task<string> DeleteAsync(EntArchElement entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Deletes the first child with a matching ElementID from the parent's Elements and reloads
        /// the collection; null is returned whether or not one matched.
        /// </summary>
        private string Delete(EntArchElement element)
        {
            Collection? collection = ParentDcom(element) switch
            {
                Element e    => e.Elements,
                Package p    => p.Elements,
                _           => throw new ArgumentException($"{element} is invalid!")
            };
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var dcomElectOrPackage = collection.GetAt(i);
                if (dcomElectOrPackage is Element dcomElement && dcomElement.ElementID == element.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            collection.Refresh();
            return null;
        }

        /// <summary>
        /// Same parent rule as for diagrams: an attached parent entity wins, and otherwise ParentId
        /// 0 selects the package by PackageId while any other ParentId selects that element.
        /// Example: ParentId 0 with PackageId 7 gives package 7.
        /// </summary>
        private object ParentDcom(EntArchElement element) => element.Parent switch
        {
            EntArchElement e => (e.Repository is EntArchRepoDcom ? (Element)e.Self : (Element)GetElement(e.Id).Self),
            EntArchPackage p => (p.Repository is EntArchRepoDcom ? (Package)p.Self : (Package)GetPackage(p.Id).Self),
            _ => (element.ParentId == 0
                ? (Package)GetPackage(element.PackageId).Self
                : (Element)GetElement(element.ParentId).Self)
        };

        /// <summary>
        /// Both branches add through the parent's Elements.AddNew with Name and Type, push and
        /// save, copy the tool's ids back on success, reload the collection, and report success
        /// only when Self now holds the new tool object.
        /// </summary>
        private static string AddPushElement(object parent, EntArchElement element)
        {
            switch (parent)
            {
                case Element elementOrItsParent:
                {
                    var dcomElement = elementOrItsParent.Elements.AddNew(element.Name, element.Type) as Element;
                    if (dcomElement != null)
                    {
                        DcomPushPull.Push(element, dcomElement);
                        if (dcomElement.Update()) 
                        {
                            element.Self = dcomElement;
                            element.Id = dcomElement.ElementID;
                            element.Guid = dcomElement.ElementGUID;
                            element.ParentId = dcomElement.ParentID;
                            element.PackageId = dcomElement.PackageID;
                        }
                        elementOrItsParent.Elements.Refresh();
                        // Example: a successful save set Self to dcomElement, so null is returned;
                        // a failed save left Self as before, so the tool's last error is returned.
                        return element.Self == dcomElement ? null : dcomElement.GetLastError();
                    }

                    return "DcomError";
                }
                case Package packageOrItsParent:
                {
                    var dcomElement = packageOrItsParent.Elements.AddNew(element.Name, element.Type) as Element;
                    if (dcomElement != null)
                    {
                        DcomPushPull.Push(element, dcomElement);
                        if (dcomElement.Update()) 
                        {
                            element.Self = dcomElement;
                            element.Id = dcomElement.ElementID;
                            element.Guid = dcomElement.ElementGUID;
                            element.ParentId = dcomElement.ParentID;
                            element.PackageId = dcomElement.PackageID;
                        }
                        packageOrItsParent.Elements.Refresh();
                        return element.Self == dcomElement ? null : dcomElement.GetLastError();
                    }

                    return "DcomError";
                }
                default:
                    // Any parent other than a tool Element or Package, including null, is
                    // rejected.
                    throw new ArgumentException($"{parent} is invalid!");
            }
        }

        // interface EntArchParameter
        public Task<IEnumerable<EntArchParameter>> GetParametersAsync(EntArchOperation operation) => Task.FromResult(GetParameters(operation));

        /// <summary>
        /// Lazy pull of the operation's parameters, each with the operation as parent; the
        /// operation's Self must be a tool Method or the call throws.
        /// </summary>
        private IEnumerable<EntArchParameter> GetParameters(EntArchOperation operation)
        {
            return operation.Self is Method dcomMethod
                ? dcomMethod.Parameters.Cast<Parameter>().Select(parameter => DcomPushPull.Pull(parameter, this, operation))
                : throw new ArgumentException("element.Self is not EA.Element dcomElement operation");
        }

        // interface EntArchOperationTaggedValue
        public Task<IEnumerable<EntArchOperationTaggedValue>> GetTaggedValuesAsync(EntArchOperation operation) => Task.FromResult(GetTaggedValues(operation));

        /// <summary>
        /// Lazy pull of the operation's tags, each with the operation as parent.
        /// </summary>
        private IEnumerable<EntArchOperationTaggedValue> GetTaggedValues(EntArchOperation operation)
        {
            return operation.Self is Method dcomMethod
                ? dcomMethod.TaggedValues.Cast<MethodTag>().Select(taggedValue => DcomPushPull.Pull(taggedValue, this, operation))
                : throw new ArgumentException("attribute.Self is not EA.Method", nameof(operation));
        }

        // interface EntArchOperationTaggedValue
        public Task<string> CreateAsync([ParentNotNull]EntArchOperationTaggedValue entity) => Task.FromResult(AddPushTaggedValue(ParentDcom(entity.Parent), entity));

        /// <summary>
        /// Written through the tag's Self like the other tag kinds.
        /// </summary>
        public Task<string> UpdateAsync(EntArchOperationTaggedValue entity) => Task.FromResult(UpdatePushTaggedValue(entity));

        public Task<string> DeleteAsync(EntArchOperationTaggedValue entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// The owning method is resolved from the parent entity's Self, by the parent's Id, or by
        /// the tag's ParentId, the same three ways as for attributes. Matching is by TagID; the
        /// first match is deleted without a Refresh, and null is returned either way.
        /// </summary>
        private string Delete(EntArchOperationTaggedValue entity)
        {
            var dcomMethod = entity.Parent is EntArchOperation operation
                ? operation.Repository is EntArchRepoDcom 
                    ? operation.Self as Method
                    : GetOperation(operation.Id).Self as Method
                : GetOperation(entity.ParentId).Self as Method;
            var collection = dcomMethod?.TaggedValues;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                object dcomItem = collection.GetAt(i);

                if (dcomItem is MethodTag taggedValue && taggedValue.TagID == entity.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            return null;
        }

        // interface EntArchOperation
        public Task<IEnumerable<EntArchOperation>> GetOperationsAsync(EntArchElement element)
        {
            // Operations of the element, pulled lazily with the element as parent; a Self that is
            // not a tool Element throws before any task is made.
            return element.Self is Element dcomElement
                ? Task.FromResult(dcomElement.Methods.Cast<Method>().Select(operation => DcomPushPull.Pull(operation, this, element)))
                : throw new ArgumentException($"{0}.Self is not EA.Element", nameof(element));
        }
        
        public Task<EntArchOperation> GetOperationAsync(int id) => Task.FromResult(GetOperation(id));
        
        /// <summary>
        /// Repository-wide lookup by MethodID; a miss throws ArgumentException, and the result
        /// carries no parent entity.
        /// </summary>
        private EntArchOperation GetOperation(int id)
        {
            if (Repository.GetMethodByID(id) is Method dcomAttribute)
            {
                return DcomPushPull.Pull(dcomAttribute, this);
            }
        
            throw new ArgumentException($"Repository.GetMethod {id} : is not EA.Attribute dcom");
        }

        /// <summary>
        /// Guid lookup, throwing from the call itself on a miss.
        /// </summary>
        public Task<EntArchOperation> GetOperationAsync(string guid)
        {
            if (Repository.GetMethodByGuid(guid) is Method dcomAttribute)
            {
                return Task.FromResult(DcomPushPull.Pull(dcomAttribute, this));
            }

            throw new ArgumentException("Repository.GetMethod " + guid + " : is not EA.Method dcom");
        }

        public Task<string> CreateAsync(EntArchOperation operation) => Task.FromResult(Create(operation));
        /// <summary>
        /// Adds the operation to its owning element's Methods collection, pushes and saves, and
        /// copies id, guid and object back on a successful save. Any exception, including an
        /// unresolved owner, is returned as its message.
        /// </summary>
        private string Create(EntArchOperation operation)
        {
            try
            {
                var targetComElement = ParentDcom(operation);
                var operations = targetComElement?.Methods;

                if (operations == null)
                {
                    throw new InvalidOperationException("The Operations collection could not be retrieved from Dcom");
                }

                var dcomOperation = operations.AddNew(operation.Name, operation.Type);

                if (dcomOperation is Method m)
                {
                    DcomPushPull.Push(operation, m);
                    if (m.Update()) 
                    {
                        operation.Id = m.MethodID;
                        operation.Guid = m.MethodGUID;
                        operation.Self = dcomOperation;
                    }
                    operations.Refresh();
                    return null;
                }

                return "DcomError";
            } catch (Exception e)
            {
                return e.Message;
            }
        }

        public Task<string> UpdateAsync(EntArchOperation operation) => Task.FromResult(Update(operation));
        /// <summary>
        /// Finds the tool method by MethodID in the owner's collection, pushes and saves; a failed
        /// save returns its error before Refresh.
        /// </summary>
        private string Update(EntArchOperation operation)
        {
            var collection = ParentDcom(operation)?.Methods;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var it = collection.GetAt(i);
                if (it is Method m && m.MethodID == operation.Id)
                {
                    DcomPushPull.Push(operation, m);
                    bool b = m.Update();
                    if (b) break;
                    return m.GetLastError();
                }
            }
            collection.Refresh();
            return null;
        }

        public Task<string> DeleteAsync(EntArchOperation entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Deletes the first method with a matching MethodID and reloads the collection; null is
        /// returned whether or not one matched.
        /// </summary>
        private string Delete(EntArchOperation operation)
        {
            var collection = ParentDcom(operation)?.Methods;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var it = collection.GetAt(i);
                if (it is Method m && m.MethodID == operation.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            collection.Refresh();
            return null;
        }
        
        /// <summary>
        /// Owner resolution for operations, with the same three cases as for attributes.
        /// </summary>
        private Element? ParentDcom(EntArchOperation operation) =>
            operation.Parent is EntArchElement parent
                ? parent.Repository is EntArchRepoDcom 
                    ? parent.Self as Element 
                    : GetElement(parent.Id).Self as Element
                : GetElement(operation.ParentId).Self as Element; 
        
        // interface EntArchPackage
        public Task<IEnumerable<EntArchPackage>> GetModelsAsync() => Task.FromResult(GetModels());
        /// <summary>
        /// The root packages of the repository, each pulled without a parent.
        /// </summary>
        private IEnumerable<EntArchPackage> GetModels() => Repository.Models.Cast<Package>().Select(model => DcomPushPull.Pull(model, this));

        public Task<IEnumerable<EntArchPackage>> GetPackagesAsync(EntArchPackage package) => Task.FromResult(GetPackages(package));

        /// <summary>
        /// Child packages, each pulled with the given package as parent; a Self that is not a tool
        /// Package throws at call time.
        /// </summary>
        private IEnumerable<EntArchPackage> GetPackages(EntArchPackage package)
        {
            return package.Self is Package dcomPackage
                ? dcomPackage.Packages.Cast<Package>().Select(childPackage => DcomPushPull.Pull(childPackage, this, package))
                : throw new ArgumentException("{0}.Self is not EA.Package", nameof(package));
        }

        public Task<EntArchPackage> GetPackageAsync(int id) => Task.FromResult(GetPackage(id));

        /// <summary>
        /// Lookup by PackageID used by the ParentDcom helpers; a miss throws ArgumentException.
        /// </summary>
        private EntArchPackage GetPackage(int id)
        {
            return Repository.GetPackageByID(id) is Package dcomPackage
                ? DcomPushPull.Pull(dcomPackage, this)
                : throw new ArgumentException("Repository.GetPackageByID(id) is not EA.Package dcomPackage");
        }

        public Task<EntArchPackage> GetPackageAsync(string guid) => Task.FromResult(GetPackage(guid));

        /// <summary>
        /// Guid variant, with the same exception on a miss.
        /// </summary>
        private EntArchPackage GetPackage(string guid)
        {
            return Repository.GetPackageByGuid(guid) is Package dcomPackage
                ? DcomPushPull.Pull(dcomPackage, this)
                : throw new ArgumentException("Repository.GetPackageByID(id) is not EA.Package dcomPackage");
        }

        /// <summary>
        /// Wraps a tool Package the caller already holds into an entity of this repository.
        /// </summary>
        public EntArchPackage GetPackage(Package dcom) => DcomPushPull.Pull(dcom, this);

        public Task<string> CreateAsync(EntArchPackage package) => Task.FromResult(Create(package));

        /// <summary>
        /// Adds the package under its parent package: the parent entity must be an EntArchPackage
        /// holding a tool Package, otherwise InvalidCastException is thrown. The new package is
        /// saved once as created, then again after Push, and the entity takes the tool's object, id
        /// and guid only after the second save succeeds.
        /// </summary>
        private string Create(EntArchPackage package)
        {
            if (package.Parent is not EntArchPackage parent) throw new InvalidCastException();
            if (parent.Self is not Package parentDcom) throw new InvalidCastException();
            if (parentDcom.Packages.AddNew(package.Name, package.Type) is not Package dcomPackage) throw new InvalidCastException();
            var b1 = dcomPackage.Update();
            if (b1)
            {
                DcomPushPull.Push(package, dcomPackage);
                var b2 = dcomPackage.Update();
                if (b2)
                {
                    package.Self = dcomPackage;
                    package.Id = dcomPackage.PackageID;
                    package.Guid = dcomPackage.PackageGUID;
                    // The parent's package collection is reloaded only on success; both failure
                    // paths return the repository's last error rather than the package's.
                    parentDcom.Packages.Refresh();
                    return null;
                }
                return Repository.GetLastError();
            }

            return Repository.GetLastError();
        }

        public Task<string> UpdateAsync(EntArchPackage package) => Task.FromResult(Update(package));

        /// <summary>
        /// Same two paths as for diagrams: write through Self when the entity has any repository
        /// and a Self, otherwise search the parent's Packages by PackageID.
        /// </summary>
        private string Update(EntArchPackage package)
        {
            if (package.Repository != null && package.Self != null)
            {
                var dcomPackage = (Package) package.Self;
                DcomPushPull.Push(package, dcomPackage);
                if (!dcomPackage.Update()) return dcomPackage.GetLastError(); 
            }
            else
            {
                var collection = ParentDcom(package)?.Packages;
                if (collection == null) return "???";
                for (short i = 0; i < collection.Count; i++)
                {
                    var dcomChildPackage = collection.GetAt(i);
                    if (dcomChildPackage is Package childPackage && childPackage.PackageID == package.Id)
                    {
                        DcomPushPull.Push(package, childPackage);
                        // A failed save returns the tool error and skips the Refresh.
                        if (!childPackage.Update()) return childPackage.GetLastError(); 
                        break;
                    }
                }
                collection.Refresh();
            }

            return null;
        }
        
        public Task<string> DeleteAsync(EntArchPackage entity) => Task.FromResult(Delete(entity));
        
        /// <summary>
        /// Deletes the first child package with a matching PackageID from the parent's Packages and
        /// reloads; null either way, and '???' only when the parent cannot be resolved.
        /// </summary>
        private string Delete(EntArchPackage package)
        {
            var collection = ParentDcom(package)?.Packages;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var dcomChildPackage = collection.GetAt(i);
                if (dcomChildPackage is Package childPackage && childPackage.PackageID == package.Id)
                {
                    collection.Delete(i);
                    break;
                }
            }
            collection.Refresh();
            return null;
        }
        
        /// <summary>
        /// A parent package entity from this repository supplies its Self; one from another
        /// repository is re-fetched by Id; with no parent entity the package's ParentId is looked
        /// up.
        /// </summary>
        private Package? ParentDcom(EntArchPackage package) => package.Parent switch
        {
            EntArchPackage parent => (parent.Repository is EntArchRepoDcom ? parent.Self as Package : GetPackage(parent.Id).Self as Package),
            _ => GetPackage(package.ParentId).Self as Package
        };

        // interface EntArchParameter
        public Task<string> CreateAsync(EntArchParameter parameter) => Task.FromResult(Create(parameter));
        /// <summary>
        /// Adds the parameter to its owning method's Parameters. Only the Guid and the tool object
        /// are copied back, as Update and Delete find parameters again by GUID.
        /// </summary>
        private string Create(EntArchParameter parameter)
        {
            try
            {
                var dcomMethod = ParentDcom(parameter);
                
                // With an unresolved method the null-conditional chain yields null, which falls
                // through to DcomError; exceptions are returned as their message.
                var dcomParameter = dcomMethod?.Parameters?.AddNew(parameter.Name, parameter.Type);

                if (dcomParameter is Parameter p)
                {
                    DcomPushPull.Push(parameter, p);
                    var update = p.Update();
                    if (update) 
                    {
                        parameter.Guid = p.ParameterGUID;
                        parameter.Self = dcomParameter;
                    }
                    return null;
                }

                return "DcomError";
            } catch (Exception e)
            {
                return e.Message;
            }
        }

        public Task<string> UpdateAsync(EntArchParameter entity) => Task.FromResult(Update(entity));
        /// <summary>
        /// Finds the tool parameter by ParameterGUID, pushes and saves; a failed save returns its
        /// error before Refresh.
        /// </summary>
        private string Update(EntArchParameter parameter)
        {
            var collection = ParentDcom(parameter)?.Parameters;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var it = collection.GetAt(i);
                if (it is Parameter a && a.ParameterGUID == parameter.Guid)
                {
                    DcomPushPull.Push(parameter, a);
                    bool b = a.Update();
                    if (b) break;
                    return a.GetLastError();
                }
            }
            collection.Refresh();
            return null;
        }

        public Task<string> DeleteAsync(EntArchParameter entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Deletes the first parameter whose GUID matches and reloads the collection; null either
        /// way.
        /// </summary>
        private string Delete(EntArchParameter parameter)
        {
            var collection = ParentDcom(parameter)?.Parameters;
            if (collection == null) return "???";
            for (short i = 0; i < collection.Count; i++)
            {
                var it = collection.GetAt(i);
                if (it is Parameter a && a.ParameterGUID == parameter.Guid)
                {
                    collection.Delete(i);
                    break;
                }
            }
            collection.Refresh();
            return null;
        }

        // interface EntArchParameterTaggedValue
        public Task<IEnumerable<EntArchParameterTaggedValue>> GetTaggedValuesAsync(EntArchParameter parameter) => Task.FromResult(GetTaggedValues(parameter));

        /// <summary>
        /// Lazy pull of the parameter's tags, each with the parameter as parent.
        /// </summary>
        private IEnumerable<EntArchParameterTaggedValue> GetTaggedValues(EntArchParameter parameter)
        {
            return parameter.Self is Parameter dcomParameter
                ? dcomParameter.TaggedValues.Cast<ParamTag>().Select(taggedValue => DcomPushPull.Pull(taggedValue, this, parameter))
                : throw new ArgumentException("attribute.Self is not EA.Parameter", nameof(parameter));
        }
        
        // interface EntArchParameterTaggedValue
        /// <summary>
        /// The tag's Parent is the operation; the parameter is named by ParGuid.
        /// </summary>
        public Task<string> CreateAsync([ParentNotNull]EntArchParameterTaggedValue entity) => Task.FromResult(AddPushTaggedValue(ParameterDcom(entity.ParGuid), entity));

        /// <summary>
        /// Written through Self like the other tag kinds.
        /// </summary>
        public Task<string> UpdateAsync(EntArchParameterTaggedValue entity) => Task.FromResult(UpdatePushTaggedValue(entity));

        public Task<string> DeleteAsync(EntArchParameterTaggedValue entity) => Task.FromResult(Delete(entity));

        /// <summary>
        /// Parameter tags have no id in the tool, so they are matched by GUID.
        /// </summary>
        private string Delete(EntArchParameterTaggedValue entity)
        {
            // ParameterDcom searches the methods of every element and throws ArgumentException
            // when no parameter has that GUID; the first matching tag is deleted without a
            // Refresh.
            var collection = ParameterDcom(entity.ParGuid).TaggedValues;
            for (short i = 0; i < collection.Count; i++)
            {
                if (collection.GetAt(i) is ParamTag taggedValue && taggedValue.PropertyGUID == entity.Guid)
                {
                    collection.Delete(i);
                    break;
                }
            }
            return null;
        }
        
        
        /// <summary>
        /// Owner resolution for parameters: the parent operation's Self, a re-fetch by the
        /// operation's Id, or a lookup by the parameter's ParentId.
        /// </summary>
        private Method? ParentDcom(EntArchParameter parameter) =>
            parameter.Parent is EntArchOperation parent
                ? parent.Repository is EntArchRepoDcom
                    ? parent.Self as Method
                    : GetOperation(parent.Id).Self as Method
                : GetOperation(parameter.ParentId).Self as Method;
        
        /// <summary>
        /// Resolves the tool owner of a new tag for each owner kind; an owner from another
        /// repository is re-fetched by Id, except a parameter, which this branch cannot re-fetch
        /// and so throws InvalidOperationException. The casts throw InvalidCastException when Self
        /// holds a different tool type.
        /// </summary>
        private object ParentDcom(EntArchWhatever parentOfTaggedValue) => parentOfTaggedValue switch
        {
            EntArchElement element => (element.Repository is EntArchRepoDcom ? (Element)element.Self : (Element)GetElement(element.Id).Self),
            EntArchAttribute attribute => (attribute.Repository is EntArchRepoDcom ? (Attribute)attribute.Self : (Attribute)GetAttribute(attribute.Id).Self),
            EntArchConnector connector => (connector.Repository is EntArchRepoDcom ? (Connector)connector.Self : (Connector)GetConnector(connector.Id).Self),
            EntArchOperation operation => (operation.Repository is EntArchRepoDcom ? (Method)operation.Self : (Method)GetOperation(operation.Id).Self),
            EntArchParameter parameter => (parameter.Repository is EntArchRepoDcom ? (Parameter)parameter.Self : throw new InvalidOperationException("Parameter error")),
            _ => throw new ArgumentException($"{parentOfTaggedValue} is invalid!")
        };

        /// <summary>
        /// Adds the tag through the owner's TaggedValues.AddNew with Name and Value, pushes, saves,
        /// and on a successful save copies back the tool object and ids. Element tags take
        /// PropertyID and ElementID; connector, attribute and method tags take TagID and their
        /// owner's id; parameter tags take only PropertyGUID.
        /// </summary>
        private static string AddPushTaggedValue(object parent, ITaggedValue taggedValue)
        {
            switch (parent)
            {
                case Element element:
                {
                    var dcomTaggedValue = element.TaggedValues.AddNew(taggedValue.Name, taggedValue.Value) as TaggedValue;
                    if (dcomTaggedValue != null)
                    {
                        DcomPushPull.Push(taggedValue, dcomTaggedValue);
                        if (dcomTaggedValue.Update()) 
                        {
                            taggedValue.Self = dcomTaggedValue;
                            taggedValue.Id = dcomTaggedValue.PropertyID;
                            taggedValue.Guid = dcomTaggedValue.PropertyGUID;
                            taggedValue.ParentId = dcomTaggedValue.ElementID;
                        }
                        // The owner's tag collection is reloaded whether or not the save
                        // succeeded.
                        element.TaggedValues.Refresh();
                        return null;
                    }
                    return "DcomError";
                }
                case Connector connector:
                {
                    var dcomTaggedValue = connector.TaggedValues.AddNew(taggedValue.Name, taggedValue.Value) as ConnectorTag;
                    if (dcomTaggedValue != null)
                    {
                        DcomPushPull.Push(taggedValue, dcomTaggedValue);
                        if (dcomTaggedValue.Update()) 
                        {
                            taggedValue.Self = dcomTaggedValue;
                            taggedValue.Id = dcomTaggedValue.TagID;
                            taggedValue.Guid = dcomTaggedValue.TagGUID;
                            taggedValue.ParentId = dcomTaggedValue.ConnectorID;
                        }
                        connector.TaggedValues.Refresh();
                        return null;
                    }
                    return "DcomError";
                }
                case Attribute attribute:
                {
                    var dcomTaggedValue = attribute.TaggedValues.AddNew(taggedValue.Name, taggedValue.Value) as AttributeTag;
                    if (dcomTaggedValue != null)
                    {
                        DcomPushPull.Push(taggedValue, dcomTaggedValue);
                        if (dcomTaggedValue.Update()) 
                        {
                            taggedValue.Self = dcomTaggedValue;
                            taggedValue.Id = dcomTaggedValue.TagID;
                            taggedValue.Guid = dcomTaggedValue.TagGUID;
                            taggedValue.ParentId = dcomTaggedValue.AttributeID;
                        }
                        attribute.TaggedValues.Refresh();
                        return null;
                    }
                    return "DcomError";
                }
                case Method method:
                {
                    var dcomTaggedValue = method.TaggedValues.AddNew(taggedValue.Name, taggedValue.Value) as MethodTag;
                    if (dcomTaggedValue != null)
                    {
                        DcomPushPull.Push(taggedValue, dcomTaggedValue);
                        if (dcomTaggedValue.Update()) 
                        {
                            taggedValue.Self = dcomTaggedValue;
                            taggedValue.Id = dcomTaggedValue.TagID;
                            taggedValue.Guid = dcomTaggedValue.TagGUID;
                            taggedValue.ParentId = dcomTaggedValue.MethodID;
                        }
                        method.TaggedValues.Refresh();
                        return null;
                    }
                    return "DcomError";
                }
                case Parameter parameter:
                {
                    var dcomTaggedValue = parameter.TaggedValues.AddNew(taggedValue.Name, taggedValue.Value) as ParamTag;
                    if (dcomTaggedValue != null)
                    {
                        DcomPushPull.Push(taggedValue, dcomTaggedValue);
                        if (dcomTaggedValue.Update()) 
                        {
                            taggedValue.Self = dcomTaggedValue;
                            taggedValue.Guid = dcomTaggedValue.PropertyGUID;
                        }
                        parameter.TaggedValues.Refresh();
                        return null;
                    }
                    return "DcomError";
                }
                default:
                    // Owners of any other type, including null, are rejected.
                    throw new ArgumentException($"{parent} is invalid!");
            }
        }

        /// <summary>
        /// Chooses the push by the tool type stored in Self, then saves; null on success, the tag's
        /// last error otherwise. A tag with no tool tag object in Self falls to the default arm and
        /// throws.
        /// </summary>
        private static string UpdatePushTaggedValue(ITaggedValue taggedValue)
        {
            switch (taggedValue.Self)
            {
                case TaggedValue t:
                {
                    DcomPushPull.Push(taggedValue, t);
                    return t.Update() ? null : t.GetLastError();
                }
                case ConnectorTag t:
                {
                    DcomPushPull.Push(taggedValue, t);
                    return t.Update() ? null : t.GetLastError();
                }
                case AttributeTag t:
                {
                    DcomPushPull.Push(taggedValue, t);
                    return t.Update() ? null : t.GetLastError();
                }
                case MethodTag t:
                {
                    DcomPushPull.Push(taggedValue, t);
                    return t.Update() ? null : t.GetLastError();
                }
                case ParamTag t:
                {
                    DcomPushPull.Push(taggedValue, t);
                    return t.Update() ? null : t.GetLastError();
                }
                default:
                    throw new ArgumentException($"{taggedValue.Self} is invalid for Tag name {taggedValue.Name}!");
            }
        }

        // interface IEntArchRepoSkeleton
        public Task<List<Pck>> SkeletonPackagesAsync() => Task.FromResult(AllPackages().Select(x => new Pck { Id = x.PackageID, Par = x.ParentID, Guid = Guid.Parse(x.PackageGUID) }).ToList());
        /// <summary>
        /// Flat lists of ids, parent ids and GUIDs read from the whole tree; for packages Par is
        /// ParentID, and for elements and diagrams Par is ParentID and Pck the PackageID.
        /// Guid.Parse throws FormatException on GUID text it cannot parse.
        /// </summary>
        public Task<List<Elm>> SkeletonElementsAsync() => Task.FromResult(AllElements().Select(x => new Elm { Id = x.ElementID, Par = x.ParentID, Pck = x.PackageID, Guid = Guid.Parse(x.ElementGUID) }).ToList());
        public Task<List<Dia>> SkeletonDiagramsAsync() => Task.FromResult(AllDiagrams().Select(x => new Dia { Id = x.DiagramID, Par = x.ParentID, Pck = x.PackageID, Guid = Guid.Parse(x.DiagramGUID) }).ToList());
        /// <summary>
        /// Attributes and operations come from every element found by AllElements; their Elm field
        /// is the owning element's id, read from ParentID.
        /// </summary>
        public Task<List<Att>> SkeletonAttributesAsync() => Task.FromResult(AllElements().SelectMany(x => x.Attributes.Cast<Attribute>()).Select(x => new Att { Id = x.AttributeID, Elm = x.ParentID, Guid = Guid.Parse(x.AttributeGUID) }).ToList());
        public Task<List<Opr>> SkeletonOperationsAsync() => Task.FromResult(AllElements().SelectMany(x => x.Methods.Cast<Method>()).Select(x => new Opr { Id = x.MethodID, Elm = x.ParentID, Guid = Guid.Parse(x.MethodGUID) }).ToList());

        /// <summary>
        /// Every package of the model, each before its children, walked down from the models.
        /// </summary>
        private IEnumerable<Package> AllPackages()
        {
            // Pre-order walk. Example: model M holding P1, which holds P2, yields M, P1, P2.
            IEnumerable<Package> Walk(Package package) => package.Packages.Cast<Package>().SelectMany(Walk).Prepend(package);
            return Repository.Models.Cast<Package>().SelectMany(Walk);
        }

        private IEnumerable<Element> AllElements()
        {
            IEnumerable<Element> Walk(Element element) => element.Elements.Cast<Element>().SelectMany(Walk).Prepend(element);
            // Starts from the elements of every package and walks each element's child elements in
            // pre-order; nothing is cached, so each enumeration walks the tool tree again.
            return AllPackages().SelectMany(x => x.Elements.Cast<Element>()).SelectMany(Walk);
        }

        /// <summary>
        /// The tool has no lookup of parameters, so the operations of every element are searched.
        /// </summary>
        private Parameter ParameterDcom(string guid) =>
            AllElements().SelectMany(x => x.Methods.Cast<Method>()).SelectMany(x => x.Parameters.Cast<Parameter>()).FirstOrDefault(x => x.ParameterGUID == guid)
            ?? throw new ArgumentException($"No EA.Parameter {guid}");

        /// <summary>
        /// Diagrams owned by packages come first, then diagrams owned by elements.
        /// </summary>
        private IEnumerable<Diagram> AllDiagrams() =>
            AllPackages().SelectMany(x => x.Diagrams.Cast<Diagram>()).Concat(AllElements().SelectMany(x => x.Diagrams.Cast<Diagram>()));

        private object StartElementDcom(EntArchConnector connector)
        {
            // A start element entity from this repository supplies its Self; otherwise, including
            // when StartElement is null, the element is fetched by StartId, and GetElement throws
            // on a miss.
            return connector.StartElement?.Repository is EntArchRepoDcom ? (Element)connector.StartElement.Self : (Element)GetElement(connector.StartId).Self;
        }
    }
}
