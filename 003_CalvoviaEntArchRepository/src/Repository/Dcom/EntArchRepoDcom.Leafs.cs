/*
 * Maps the leaf entities owned by elements, attributes, connectors and operations onto the tool's
 * COM collections. Reads pull each COM item into a new entity; create, update and delete run
 * synchronously and are wrapped in Task.FromResult. A create finds the owner's COM object, calls
 * AddNew on the matching collection, pushes the entity's fields, saves with Update and refreshes;
 * an update pushes onto the COM object already in Self; a delete scans the owner's collection for
 * the first item matching on name, or on name with role or class. Results are strings, with null
 * returned once a collection is reached.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using EA;
using Attribute = EA.Attribute;
using File = EA.File;

namespace Calvovia.EntArch.Repository.Repository.Dcom
{
    /// <summary>
    /// The leaves of elements, attributes, connectors and operations. The tool gives them no id, so
    /// each is added to its owner's collection for its kind, updated through the COM object in Self,
    /// and found again by name to be deleted.
    /// </summary>
    public partial class EntArchRepoDcom
    {
        // interface EntArchElementConstraint
        public Task<IEnumerable<EntArchElementConstraint>> GetConstraintsAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Constraints.Cast<Constraint>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// The owning element comes from ElementDcom; if no EA.Element is found the collection is
        /// null and CreateLeaf returns "???" without adding anything.
        /// </summary>
        public Task<string> CreateAsync(EntArchElementConstraint entity) => Task.FromResult(CreateLeaf<Constraint>(ElementDcom(entity)?.Constraints, entity, x => entity.Push(x), x => x.Update()));
        /// <summary>
        /// Changes only an entity whose Self already holds a COM Constraint, such as one set by a
        /// successful create.
        /// </summary>
        public Task<string> UpdateAsync(EntArchElementConstraint entity) => Task.FromResult(UpdateLeaf<Constraint>(entity, x => entity.Push(x), x => x.Update()));
        /// <summary>
        /// Constraints are matched by name alone, so when two share a name only the first in the
        /// collection is deleted.
        /// </summary>
        public Task<string> DeleteAsync(EntArchElementConstraint entity) => Task.FromResult(DeleteLeaf<Constraint>(ElementDcom(entity)?.Constraints, x => x.Name == entity.Name));

        // interface EntArchEffort
        public Task<IEnumerable<EntArchEffort>> GetEffortsAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Efforts.Cast<Effort>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// Same pattern as constraints: owner from ElementDcom, name and type passed to AddNew,
        /// deletion by name.
        /// </summary>
        public Task<string> CreateAsync(EntArchEffort entity) => Task.FromResult(CreateLeaf<Effort>(ElementDcom(entity)?.Efforts, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchEffort entity) => Task.FromResult(UpdateLeaf<Effort>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchEffort entity) => Task.FromResult(DeleteLeaf<Effort>(ElementDcom(entity)?.Efforts, x => x.Name == entity.Name));

        // interface EntArchFile
        public Task<IEnumerable<EntArchFile>> GetFilesAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Files.Cast<File>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// Files follow the same create, update and delete pattern, found again by name for
        /// deletion.
        /// </summary>
        public Task<string> CreateAsync(EntArchFile entity) => Task.FromResult(CreateLeaf<File>(ElementDcom(entity)?.Files, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchFile entity) => Task.FromResult(UpdateLeaf<File>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchFile entity) => Task.FromResult(DeleteLeaf<File>(ElementDcom(entity)?.Files, x => x.Name == entity.Name));

        // interface EntArchMetric
        public Task<IEnumerable<EntArchMetric>> GetMetricsAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Metrics.Cast<Metric>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// Metrics follow the same pattern, deleted by the first name match.
        /// </summary>
        public Task<string> CreateAsync(EntArchMetric entity) => Task.FromResult(CreateLeaf<Metric>(ElementDcom(entity)?.Metrics, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchMetric entity) => Task.FromResult(UpdateLeaf<Metric>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchMetric entity) => Task.FromResult(DeleteLeaf<Metric>(ElementDcom(entity)?.Metrics, x => x.Name == entity.Name));

        // interface EntArchRequirement
        public Task<IEnumerable<EntArchRequirement>> GetRequirementsAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Requirements.Cast<Requirement>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// Requirements follow the same pattern, deleted by the first name match.
        /// </summary>
        public Task<string> CreateAsync(EntArchRequirement entity) => Task.FromResult(CreateLeaf<Requirement>(ElementDcom(entity)?.Requirements, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchRequirement entity) => Task.FromResult(UpdateLeaf<Requirement>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchRequirement entity) => Task.FromResult(DeleteLeaf<Requirement>(ElementDcom(entity)?.Requirements, x => x.Name == entity.Name));

        // interface EntArchResource: added by name and role
        public Task<IEnumerable<EntArchResource>> GetResourcesAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Resources.Cast<Resource>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// Role replaces the type as the second AddNew argument, and deletion matches name and role
        /// together, so one element may hold a resource name under several roles.
        /// </summary>
        public Task<string> CreateAsync(EntArchResource entity) => Task.FromResult(CreateLeaf<Resource>(ElementDcom(entity)?.Resources, entity, x => entity.Push(x), x => x.Update(), entity.Role));
        public Task<string> UpdateAsync(EntArchResource entity) => Task.FromResult(UpdateLeaf<Resource>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchResource entity) => Task.FromResult(DeleteLeaf<Resource>(ElementDcom(entity)?.Resources, x => x.Name == entity.Name && x.Role == entity.Role));

        // interface EntArchRisk
        public Task<IEnumerable<EntArchRisk>> GetRisksAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Risks.Cast<Risk>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// Risks follow the same pattern, matched by name alone on deletion, in line with their
        /// parent-and-name key.
        /// </summary>
        public Task<string> CreateAsync(EntArchRisk entity) => Task.FromResult(CreateLeaf<Risk>(ElementDcom(entity)?.Risks, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchRisk entity) => Task.FromResult(UpdateLeaf<Risk>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchRisk entity) => Task.FromResult(DeleteLeaf<Risk>(ElementDcom(entity)?.Risks, x => x.Name == entity.Name));

        // interface EntArchScenario
        public Task<IEnumerable<EntArchScenario>> GetScenariosAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Scenarios.Cast<Scenario>().Select(x => DcomPushPull.Pull(x, this, element)));
        /// <summary>
        /// Scenarios are matched by name alone on deletion, in line with their parent-and-name key.
        /// </summary>
        public Task<string> CreateAsync(EntArchScenario entity) => Task.FromResult(CreateLeaf<Scenario>(ElementDcom(entity)?.Scenarios, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchScenario entity) => Task.FromResult(UpdateLeaf<Scenario>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchScenario entity) => Task.FromResult(DeleteLeaf<Scenario>(ElementDcom(entity)?.Scenarios, x => x.Name == entity.Name));

        // interface EntArchTest: one element may hold tests of one name in different classes
        public Task<IEnumerable<EntArchTest>> GetTestsAsync(EntArchElement element) => Task.FromResult(DcomElement(element).Tests.Cast<Test>().Select(x => DcomPushPull.Pull(x, this, element)));
        public Task<string> CreateAsync(EntArchTest entity) => Task.FromResult(CreateLeaf<Test>(ElementDcom(entity)?.Tests, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchTest entity) => Task.FromResult(UpdateLeaf<Test>(entity, x => entity.Push(x), x => x.Update()));
        /// <summary>
        /// Matching on name and Class deletes only the test in that class and leaves a same-named
        /// test in another class.
        /// </summary>
        public Task<string> DeleteAsync(EntArchTest entity) => Task.FromResult(DeleteLeaf<Test>(ElementDcom(entity)?.Tests, x => x.Name == entity.Name && x.Class == entity.Class));

        // interface EntArchIssue
        public Task<string> CreateAsync(EntArchIssue entity) => Task.FromResult(CreateLeaf<Issue>(ElementDcom(entity)?.Issues, entity, x => entity.Push(x), x => x.Update()));
        /// <summary>
        /// Issues are updated through the COM Issue in Self and deleted by the first name match.
        /// </summary>
        public Task<string> UpdateAsync(EntArchIssue entity) => Task.FromResult(UpdateLeaf<Issue>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchIssue entity) => Task.FromResult(DeleteLeaf<Issue>(ElementDcom(entity)?.Issues, x => x.Name == entity.Name));

        // interface EntArchCustomProperty: added by name and value
        public Task<string> CreateAsync(EntArchElementCustomProperty entity) => Task.FromResult(CreateLeaf<CustomProperty>(ElementDcom(entity)?.CustomProperties, entity, x => entity.Push(x), x => x.Update(), entity.Value));
        /// <summary>
        /// Custom properties are created with their Value as the second AddNew argument and updated
        /// through the COM object in Self.
        /// </summary>
        public Task<string> UpdateAsync(EntArchElementCustomProperty entity) => Task.FromResult(UpdateLeaf<CustomProperty>(entity, x => entity.Push(x), x => x.Update()));
        /// <summary>
        /// Deletion matches the name alone, so the first property of that name goes whatever its
        /// value.
        /// </summary>
        public Task<string> DeleteAsync(EntArchElementCustomProperty entity) => Task.FromResult(DeleteLeaf<CustomProperty>(ElementDcom(entity)?.CustomProperties, x => x.Name == entity.Name));

        // interface EntArchAttributeConstraint
        public Task<string> CreateAsync(EntArchAttributeConstraint entity) => Task.FromResult(CreateLeaf<AttributeConstraint>(AttributeDcom(entity)?.Constraints, entity, x => entity.Push(x), x => x.Update()));
        /// <summary>
        /// The owning attribute comes from AttributeDcom, resolved as ElementDcom resolves
        /// elements.
        /// </summary>
        public Task<string> UpdateAsync(EntArchAttributeConstraint entity) => Task.FromResult(UpdateLeaf<AttributeConstraint>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchAttributeConstraint entity) => Task.FromResult(DeleteLeaf<AttributeConstraint>(AttributeDcom(entity)?.Constraints, x => x.Name == entity.Name));

        // interface EntArchConnectorConstraint: the connector is looked up again by ParentId, as for its tags
        public Task<IEnumerable<EntArchConnectorConstraint>> GetConstraintsAsync(EntArchConnector connector) => Task.FromResult(connector.Self is Connector dcomConnector
            ? dcomConnector.Constraints.Cast<ConnectorConstraint>().Select(x => DcomPushPull.Pull(x, this, connector))
            : throw new ArgumentException($"{0}.Self is not EA.Connector", nameof(connector)));
        /// <summary>
        /// The connector is fetched again by ParentId even when the entity holds a Parent; if its
        /// Self is not a COM Connector the collection is null and "???" is returned.
        /// </summary>
        public Task<string> CreateAsync(EntArchConnectorConstraint entity) => Task.FromResult(CreateLeaf<ConnectorConstraint>((GetConnector(entity.ParentId).Self as Connector)?.Constraints, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchConnectorConstraint entity) => Task.FromResult(UpdateLeaf<ConnectorConstraint>(entity, x => entity.Push(x), x => x.Update()));
        /// <summary>
        /// Looks the connector up by ParentId as create does, then deletes the first constraint
        /// with this name.
        /// </summary>
        public Task<string> DeleteAsync(EntArchConnectorConstraint entity) => Task.FromResult(DeleteLeaf<ConnectorConstraint>((GetConnector(entity.ParentId).Self as Connector)?.Constraints, x => x.Name == entity.Name));

        // interface EntArchOperationPre
        public Task<IEnumerable<EntArchOperationPre>> GetPreConditionsAsync(EntArchOperation operation) => Task.FromResult(DcomMethod(operation).PreConditions.Cast<MethodConstraint>().Select(x => x.Pull(new EntArchOperationPre(this, x, operation))));
        /// <summary>
        /// Pre- and postconditions share the MethodConstraint COM type and differ only in which of
        /// the method's two collections they go to.
        /// </summary>
        public Task<string> CreateAsync(EntArchOperationPre entity) => Task.FromResult(CreateLeaf<MethodConstraint>(MethodDcom(entity)?.PreConditions, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchOperationPre entity) => Task.FromResult(UpdateLeaf<MethodConstraint>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchOperationPre entity) => Task.FromResult(DeleteLeaf<MethodConstraint>(MethodDcom(entity)?.PreConditions, x => x.Name == entity.Name));

        // interface EntArchOperationPost
        public Task<IEnumerable<EntArchOperationPost>> GetPostConditionsAsync(EntArchOperation operation) => Task.FromResult(DcomMethod(operation).PostConditions.Cast<MethodConstraint>().Select(x => x.Pull(new EntArchOperationPost(this, x, operation))));
        /// <summary>
        /// Postconditions use the PostConditions collection of the owning method, found through
        /// MethodDcom.
        /// </summary>
        public Task<string> CreateAsync(EntArchOperationPost entity) => Task.FromResult(CreateLeaf<MethodConstraint>(MethodDcom(entity)?.PostConditions, entity, x => entity.Push(x), x => x.Update()));
        public Task<string> UpdateAsync(EntArchOperationPost entity) => Task.FromResult(UpdateLeaf<MethodConstraint>(entity, x => entity.Push(x), x => x.Update()));
        public Task<string> DeleteAsync(EntArchOperationPost entity) => Task.FromResult(DeleteLeaf<MethodConstraint>(MethodDcom(entity)?.PostConditions, x => x.Name == entity.Name));

        /// <summary>
        /// The element must carry a live EA.Element in Self, as for its tagged values.
        /// </summary>
        private static Element DcomElement(EntArchElement element) =>
            element.Self as Element ?? throw new ArgumentException($"{0}.Self is not EA.Element", nameof(element));

        /// <summary>
        /// Throws ArgumentException unless the operation's Self holds an EA.Method.
        /// </summary>
        private static Method DcomMethod(EntArchOperation operation) =>
            operation.Self as Method ?? throw new ArgumentException($"{0}.Self is not EA.Method", nameof(operation));

        /// <summary>
        /// The owning element, resolved like the owner of an element tagged value.
        /// </summary>
        private Element? ElementDcom(EntArchLeafEntity leaf) =>
            leaf.Parent is EntArchElement parent
                ? parent.Repository is EntArchRepoDcom
                    ? parent.Self as Element
                    : GetElement(parent.Id).Self as Element
                : GetElement(leaf.ParentId).Self as Element;

        /// <summary>
        /// An attribute parent whose Repository is an EntArchRepoDcom already carries its COM
        /// object; any other attribute parent is looked up again by its Id; without an attribute
        /// parent, ParentId is used.
        /// </summary>
        private Attribute? AttributeDcom(EntArchAttributeConstraint constraint) =>
            constraint.Parent is EntArchAttribute parent
                ? parent.Repository is EntArchRepoDcom
                    ? parent.Self as Attribute
                    : GetAttribute(parent.Id).Self as Attribute
                : GetAttribute(constraint.ParentId).Self as Attribute;

        /// <summary>
        /// Serves both pre- and postconditions through their shared EntArchOperationConstraint
        /// base, resolving the method the same three ways.
        /// </summary>
        private Method? MethodDcom(EntArchOperationConstraint constraint) =>
            constraint.Parent is EntArchOperation parent
                ? parent.Repository is EntArchRepoDcom
                    ? parent.Self as Method
                    : GetOperation(parent.Id).Self as Method
                : GetOperation(constraint.ParentId).Self as Method;

        /// <summary>
        /// AddNew takes the name and the type (or the value or role, for kinds without a type). Self
        /// is set only when the save succeeds; null is returned either way, as for attributes.
        /// </summary>
        private static string CreateLeaf<T>(Collection? collection, EntArchWhatever leaf, Action<T> push, Func<T, bool> update, string? second = null)
        {
            // A missing owner collection returns "???" with nothing added.
            if (collection == null) return "???";
            // Name and type come from a tree entity or a connector constraint; any other leaf
            // passes null for both.
            var name = leaf switch { EntArchTreeEntity tree => tree.Name, EntArchConnectorConstraint c => c.Name, _ => null };
            // A non-null second argument, such as a resource's Role or a custom property's Value,
            // takes the type's place.
            var type = second ?? leaf switch { EntArchTreeEntity tree => tree.Type, EntArchConnectorConstraint c => c.Type, _ => null };
            // If AddNew returns something other than T, "DcomError" is returned before any fields
            // are pushed.
            if (collection.AddNew(name, type) is not T dcomLeaf) return "DcomError";
            push(dcomLeaf);
            // Because Self is set only after Update succeeds, a failed save leaves the entity
            // without a COM object, and UpdateLeaf then skips it.
            if (update(dcomLeaf)) leaf.Self = dcomLeaf;
            // Refresh reloads the collection after the addition, so later counts and lookups by
            // index include the new item.
            collection.Refresh();
            return null;
        }

        /// <summary>
        /// An entity without a live COM object of its kind in Self is skipped, as for connectors.
        /// </summary>
        private static string UpdateLeaf<T>(EntArchWhatever leaf, Action<T> push, Func<T, bool> update)
        {
            // An entity whose Self is not of type T, for example after a failed create, returns
            // null without pushing anything.
            if (leaf.Self is not T dcomLeaf) return null;
            push(dcomLeaf);
            // push writes the entity's fields onto the COM object before update saves them; a
            // false from update becomes "DcomError".
            return update(dcomLeaf) ? null : "DcomError";
        }

        /// <summary>
        /// Deletes the first item that matches. It returns "???" without a collection, and null
        /// otherwise, even when nothing matched.
        /// </summary>
        private static string DeleteLeaf<T>(Collection? collection, Func<T, bool> match)
        {
            if (collection == null) return "???";
            // The loop counts in short, the index type handed to GetAt and Delete.
            for (short i = 0; i < collection.Count; i++)
            {
                // Items of any other COM type are passed over; the first match is deleted and the
                // scan stops, so later duplicates remain.
                if (collection.GetAt(i) is T dcomLeaf && match(dcomLeaf))
                {
                    collection.Delete(i);
                    break;
                }
            }
            // Refresh runs whether or not anything was deleted.
            collection.Refresh();
            return null;
        }
    }
}
