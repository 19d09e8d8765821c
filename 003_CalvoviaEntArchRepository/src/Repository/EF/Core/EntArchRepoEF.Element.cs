/*
 * Reads elements and their dependent records from the EF context and turns each row into a domain
 * object through Pull, which receives this repository and, where known, the owning parent. Every
 * query filters in the database, then materializes with ToListAsync, so Pull runs in memory
 * instead of being translated to SQL. Create and update turn the domain object into a row with Put
 * or Push and save it. Delete works depth first: it removes every kind of dependent through the
 * matching DeleteAsync overload before removing the element row itself. Write methods return null
 * on success and an error message otherwise.
 */
using Calvovia.EntArch.Repository.Entity;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;
using EaObnorixT3.Models.Repository;
using Microsoft.EntityFrameworkCore;
using System.Text;
using System.Web;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public partial class EntArchRepoEF : IEntArchRepo, IEntArchRepoSkeleton
    {
        /// <summary>
        /// The returned sequence comes from a deferred Select over the loaded list, so Pull runs
        /// again each time a caller enumerates the result.
        /// </summary>
        public async Task<IEnumerable<EntArchScenario>> GetScenariosAsync(EntArchElement element) => (await _dbContext.ElementScenarios
            .Where(scenario => scenario.ObjectID == element.Id).ToListAsync())
            .Select(scenario => scenario.Pull(this, element));

        public async Task<IEnumerable<EntArchElementTaggedValue>> GetTaggedValuesAsync(EntArchElement element) => (await _dbContext.ElementTaggedValues
            .Where(taggedValue => taggedValue.ObjectID == element.Id).ToListAsync())
            .Select(taggedValue => taggedValue.Pull(this, element));

        public async Task<IEnumerable<EntArchTest>> GetTestsAsync(EntArchElement element) => (await _dbContext.ElementTests
            .Where(test => test.ObjectID == element.Id).ToListAsync())
            .Select(test => test.Pull(this, element));

        /// <summary>
        /// Returns only the package's top-level members. ParentId 0 drops nested elements, which
        /// the element overload below returns instead, and rows whose Type is "Package" are left
        /// out. For example, a row with ParentId 0 and Type "Class" is included, but a row with
        /// Type "Package" in the same package is not.
        /// </summary>
        public async Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchPackage package) => (await _dbContext.Elements
            .Where(elm => elm.ParentId == 0 && elm.PackageID == package.Id && elm.Type != "Package").ToListAsync())
            .Select(e => e.Pull(this, package));

        /// <summary>
        /// Returns direct children only, one level deep and with no package filter; each child is
        /// pulled with its parent element.
        /// </summary>
        public async Task<IEnumerable<EntArchElement>> GetElementsAsync(EntArchElement element) => (await _dbContext.Elements
            .Where(elm => elm.ParentId == element.Id).ToListAsync())
            .Select(e => e.Pull(this, element));

        /// <summary>
        /// SingleOrDefaultAsync gives null when no row matches and throws when several rows share
        /// the value; Pull is called without a parent here.
        /// </summary>
        public async Task<EntArchElement?> GetElementAsync(string guid) => (await _dbContext.Elements.SingleOrDefaultAsync(e => e.ObjectGUID == guid))?.Pull(this);
        public async Task<EntArchElement?> GetElementAsync(int id) => (await _dbContext.Elements.SingleOrDefaultAsync(e => e.ObjectId == id))?.Pull(this);

        /// <summary>
        /// Runs the same query as GetElementAsync(string) and can return null in the same way; the
        /// trailing ! only silences the nullable warning.
        /// </summary>
        [Obsolete("Už každá get element může vrátit null")]
        public async Task<EntArchElement?> TryGetElementAsync(string guid) => (await _dbContext.Elements.SingleOrDefaultAsync(e => e.ObjectGUID == guid))?.Pull(this)!;

        /// <summary>
        /// Compares Pdata1 as text with the decimal form of the id, so packageId 42 matches "42"
        /// but not "042"; several matches throw.
        /// </summary>
        public async Task<EntArchElement?> TryGetAssociatedElementAsync(int packageId) => (await _dbContext.Elements.SingleOrDefaultAsync(e => e.Pdata1 == packageId.ToString()))?.Pull(this);

        public async Task<string?> CreateAsync(EntArchElement entity)
        {
            // Put builds a new row object that is added as a fresh insert.
            var put = entity.Put();

            _dbContext.Elements.Add(put);
            var result = await _dbContext.SaveChangesAsync();
            // On a zero count the domain object keeps its old Id and Guid, because the copy-back
            // below is skipped.
            if (result == 0) return "No changes were made to the database!";

            // Copies the saved row's key and GUID back so later calls such as UpdateAsync and
            // DeleteAsync can address this row.
            entity.Id = put.ObjectId;
            entity.Guid = put.ObjectGUID;
            entity.Self = put;

            return null;
        }

        public async Task<string?> UpdateAsync(EntArchElement entity)
        {
            // Push produces a detached row, and Attach followed by Modified marks every column as
            // changed, so the whole row is written without reading it first. Attach throws if the
            // context already tracks another instance with the same key.
            var forUpdate = entity.Push();

            _dbContext.Elements.Attach(forUpdate);
            _dbContext.Entry(forUpdate).State = EntityState.Modified;

            var result = await _dbContext.SaveChangesAsync();
            // A zero count becomes a message; null means the save affected at least one row.
            if (result == 0) return "No changes were made to the database!";

            return null;
        }
        public async Task<string?> DeleteAsync(EntArchElement entity)
        {
            // Collects one line per failed dependent deletion; a failure does not stop the
            // remaining steps.
            StringBuilder errors = new();

            // Child elements go back through this same method, so each child's own dependents are
            // removed before the child itself.
            var childElements = await entity.GetElementsAsync(false);
            foreach (var childElement in childElements)
            {
                var childResult = await DeleteAsync(childElement);
                if (childResult is not null)
                    errors.AppendLine(childResult);
            }

            // Diagrams and every later kind of dependent are passed to the DeleteAsync overload
            // for their type. Each collection is loaded and deleted in turn, in the order written
            // here.
            var diagrams = await entity.GetDiagramsAsync(false);
            foreach (var childDiagram in diagrams)
            {
                var childResult = await DeleteAsync(childDiagram);
                if (childResult is not null)
                    errors.AppendLine(childResult);
            }

            // Connectors attached to the element are deleted next, before its diagram objects and
            // attributes.
            var connectors = await entity.GetConnectorsAsync(false);
            foreach (var connector in connectors)
            {
                var result = await DeleteAsync(connector);
                if (result is not null)
                    errors.AppendLine(result);
            }

            // Diagram objects that place this element on diagrams are removed here.
            var diagramObjects = await entity.GetDiagramObjects(false);
            foreach (var diagramObject in diagramObjects)
            {
                var result = await DeleteAsync(diagramObject);
                if (result is not null)
                    errors.AppendLine(result);
            }

            var attributes = await entity.GetAttributesAsync(false);
            foreach (var attribute in attributes)
            {
                var result = await DeleteAsync(attribute);
                if (result is not null)
                    errors.AppendLine(result);
            }

            var operations = await entity.GetOperationsAsync(false);
            foreach (var operation in operations)
            {
                var result = await DeleteAsync(operation);
                if (result is not null)
                    errors.AppendLine(result);
            }

            var issues = await entity.GetIssuesAsync(false);
            foreach (var issue in issues)
            {
                var result = await DeleteAsync(issue);
                if (result is not null)
                    errors.AppendLine(result);
            }

            var requirements = await entity.GetRequirementsAsync(false);
            foreach (var requirement in requirements)
            {
                var result = await DeleteAsync(requirement);
                if (result is not null)
                    errors.AppendLine(result);
            }

            // Tagged values come from GetTaggedValuesAsync, read by ObjectID, and are removed one
            // by one.
            var taggedValues = await entity.GetTaggedValuesAsync(false);
            foreach (var taggedValue in taggedValues)
            {
                var result = await DeleteAsync(taggedValue);
                if (result is not null)
                    errors.AppendLine(result);
            }

            var constraints = await entity.GetConstraintsAsync(false);
            foreach (var constraint in constraints)
            {
                var result = await DeleteAsync(constraint);
                if (result is not null)
                    errors.AppendLine(result);
            }

            // Scenarios are loaded through GetScenariosAsync, which filters by ObjectID.
            var scenarios = await entity.GetScenariosAsync(false);
            foreach (var scenario in scenarios)
            {
                var result = await DeleteAsync(scenario);
                if (result is not null)
                    errors.AppendLine(result);
            }
            var files = await entity.GetFilesAsync(false);
            foreach (var file in files)
            {
                var result = await DeleteAsync(file);
                if (result is not null)
                    errors.AppendLine(result);
            }
            var efforts = await entity.GetEffortsAsync(false);
            foreach (var effort in efforts)
            {
                var result = await DeleteAsync(effort);
                if (result is not null)
                    errors.AppendLine(result);
            }
            var metrics = await entity.GetMetricsAsync(false);
            foreach (var metric in metrics)
            {
                var result = await DeleteAsync(metric);
                if (result is not null)
                    errors.AppendLine(result);
            }
            var risks = await entity.GetRisksAsync(false);
            foreach (var risk in risks)
            {
                var result = await DeleteAsync(risk);
                if (result is not null)
                    errors.AppendLine(result);
            }
            var resources = await entity.GetResourcesAsync(false);
            foreach (var resource in resources)
            {
                var result = await DeleteAsync(resource);
                if (result is not null)
                    errors.AppendLine(result);
            }
            // Tests are loaded through GetTestsAsync, which filters by ObjectID.
            var tests = await entity.GetTestsAsync(false);
            foreach (var test in tests)
            {
                var result = await DeleteAsync(test);
                if (result is not null)
                    errors.AppendLine(result);
            }
            var customProperties = await entity.GetCustomPropertiesAsync(false);
            foreach (var customProperty in customProperties)
            {
                var result = await DeleteAsync(customProperty);
                if (result is not null)
                    errors.AppendLine(result);
            }

            // ExecuteDeleteAsync sends a DELETE straight to the database and returns the affected
            // row count without going through the change tracker. It runs even when earlier
            // dependent deletions reported errors.
            var res = await _dbContext.Elements.Where(x => x.ObjectId == entity.Id).ExecuteDeleteAsync();

            // A zero count means no row had this Id, for example one already removed; the entity's
            // text is added to the message.
            if (res == 0) errors.AppendLine($"No entity found with the given ID. {entity}");

            // All collected messages are returned as one string, one per line, or null when every
            // step succeeded.
            return errors.Length > 0 ? errors.ToString() : null;
        }
        /// <summary>
        /// Post-conditions and pre-conditions are read by OperationId and each row is pulled with
        /// its owning operation.
        /// </summary>
        public async Task<IEnumerable<EntArchOperationPost>> GetPostConditionsAsync(EntArchOperation operation) => (await _dbContext.OperationPostConditions
            .Where(op => op.OperationId == operation.Id).ToListAsync())
            .Select(op => op.Pull(this, operation));

        public async Task<IEnumerable<EntArchOperationPre>> GetPreConditionsAsync(EntArchOperation operation) => (await _dbContext.OperationPreConditions
            .Where(op => op.OperationId == operation.Id).ToListAsync())
            .Select(op => op.Pull(this, operation));
    }
}
