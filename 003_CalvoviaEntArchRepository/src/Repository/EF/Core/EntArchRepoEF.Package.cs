/*
 * Implements the package, operation and diagram-link parts of the EF Core repository, all working
 * over the shared _dbContext. Reads join each package row with the element row of the same GUID
 * and turn database rows into domain objects through EFPullPutPush, while writes go the other way
 * through its Put and Push. Deletes cascade by hand: each first removes child objects through the
 * matching DeleteAsync overloads and gathers their error text, then removes its own rows with
 * ExecuteDeleteAsync. The skeleton queries project all rows of five tables into small id, parent
 * and GUID records, with no full entities built.
 */
using System.Text;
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
using Microsoft.EntityFrameworkCore;

namespace Calvovia.EntArch.Repository.Repository.EF.Core
{
    public partial class EntArchRepoEF
        : IEntArchRepo
            , IEntArchRepoCRUD<EntArchPackage>
            , IEntArchRepoCRUD<EntArchElement>
            , IEntArchRepoCRUD<EntArchDiagram>
            , IEntArchRepoCRUD<EntArchAttribute>
            , IEntArchRepoCRUD<EntArchOperation>
            , IEntArchRepoCRUD<EntArchParameter>
            , IEntArchRepoCRUD<EntArchConnector>
            , IEntArchRepoCRUD<EntArchElementTaggedValue>
            , IEntArchRepoCRUD<EntArchAttributeTaggedValue>
            , IEntArchRepoCRUD<EntArchOperationTaggedValue>
            , IEntArchRepoCRUD<EntArchParameterTaggedValue>
            , IEntArchRepoCRUD<EntArchConnectorTaggedValue>
            , IEntArchRepoCRUD<EntArchConnectorConstraint>
            , IEntArchRepoCRUD<EntArchDiagramObject>
            , IEntArchRepoCRUD<EntArchDiagramLink>
            , IEntArchRepoCRUD<EntArchIssue>
            , IEntArchRepoCRUD<EntArchRequirement>
            , IEntArchRepoCRUD<EntArchScenario>
            , IEntArchRepoCRUD<EntArchFile>
            , IEntArchRepoCRUD<EntArchAttributeConstraint>
            , IEntArchRepoCRUD<EntArchElementConstraint>
            , IEntArchRepoCRUD<EntArchOperationPost>
            , IEntArchRepoCRUD<EntArchOperationPre>
            , IEntArchRepoCRUD<EntArchEffort>
            , IEntArchRepoCRUD<EntArchMetric>
            , IEntArchRepoCRUD<EntArchRisk>
            , IEntArchRepoCRUD<EntArchResource>
            , IEntArchRepoCRUD<EntArchTest>
            , IEntArchRepoCRUD<EntArchElementCustomProperty>
            , IEntArchRepoActions
            , IReadConnectors
            , IReadElements
            , IReadDiagrams
            , IReadPackages
            , IReadAttributes
            , IReadOperations
            , IReadElementLeafs
            , IReadOperationLeafs
            , IReadAttributeLeafs
            , IReadConnectorLeafs
            , IReadOperationParameterLeafs
            , IReadDiagramsLeafs
            , IEntArchRepoSkeleton
    {
        #region EntArchOperation

        // Deletes an operation and everything that hangs off it. It returns null on success, or
        // every collected error line joined into one string. A failing child does not stop the
        // loop, so one call reports all problems; for example, two tagged values that cannot be
        // deleted plus a missing operation row give three lines.
        public async Task<string?> DeleteAsync(EntArchOperation entity)
        {
            // Collects error text from each nested delete; it stays empty when everything
            // succeeds.
            StringBuilder errors = new StringBuilder();

            // remove dependencies without creating rubbish data
            IEnumerable<EntArchOperationTaggedValue> taggedValueDependencies = await entity.GetTaggedValuesAsync(false);
            foreach (var taggedValue in taggedValueDependencies)
            {
                // Calls the overload for the child's type, which returns null when that delete
                // worked.
                string? result = await DeleteAsync(taggedValue);
                if (result != null) errors.AppendLine(result);
            }

            // Parameters are deleted before the operation row, so no parameter is left pointing at
            // an operation id that no longer exists.
            IEnumerable<EntArchParameter> parameterDependencies = await entity.GetParametersAsync(false);
            foreach (var parameter in parameterDependencies)
            {
                string? result = await DeleteAsync(parameter);
                if (result != null) errors.AppendLine(result);
            }

            // Post-conditions are handled the same way as tagged values and parameters.
            IEnumerable<EntArchOperationPost> postConditionDependencie = await entity.GetPostConditionsAsync(false);
            foreach (var postCondition in postConditionDependencie)
            {
                string? result = await DeleteAsync(postCondition);
                if (result != null) errors.AppendLine(result);
            }

            // Pre-conditions are the last group of children removed before the operation itself.
            IEnumerable<EntArchOperationPre> preConditionDependencies = await entity.GetPreConditionsAsync(false);
            foreach (var preCondition in preConditionDependencies)
            {
                string? result = await DeleteAsync(preCondition);
                if (result != null) errors.AppendLine(result);
            }

            // Delete operation
            int res = await _dbContext.Operations.Where(x => x.OperationID == entity.Id)
                .ExecuteDeleteAsync();

            // ExecuteDeleteAsync returns the number of rows removed, so zero means no row with
            // this OperationID existed.
            if (res == 0) errors.AppendLine($"No entity found with the given ID. {entity}");

            // An empty builder means that no step failed.
            return errors.Length > 0 ? errors.ToString() : null;
        }

        public async Task<IEnumerable<EntArchPackage>> GetPackagesAsync(EntArchPackage package)
        {
            // Only direct children are returned. Grandchildren need further calls. Each is joined
            // with its element row as in GetPackageAsync, so a child reads the same Type,
            // Stereotype and Alias as when it is read by its id.
            List<EFPullPutPush.TPackageElementPair> results =
            [
                .. await (
                    from pck in _dbContext.Packages
                    join elem in _dbContext.Elements on pck.PackageGUID equals elem.ObjectGUID into elems
                    from elem in elems.DefaultIfEmpty()
                    where pck.ParentId == package.Id
                    select new EFPullPutPush.TPackageElementPair(pck, elem)
                ).ToListAsync()
            ];

            // The parent package is passed to Pull along with the repository, so each child can be
            // built knowing its parent.
            return results.Select(p => p.Pull(this, package)).ToList();
        }

        // The package is joined with the element row of the same GUID, which fills its Type,
        // Stereotype and Alias; the left join still returns a package that has no such element.
        public async Task<EntArchPackage?> GetPackageAsync(string guid)
        {
            // FirstOrDefaultAsync yields null when no package has this GUID, and the
            // null-conditional Pull then returns null instead of throwing.
            var pair = await (
                from pck in _dbContext.Packages
                join elem in _dbContext.Elements on pck.PackageGUID equals elem.ObjectGUID into elems
                from elem in elems.DefaultIfEmpty()
                where pck.PackageGUID == guid
                select new EFPullPutPush.TPackageElementPair(pck, elem)
            ).FirstOrDefaultAsync();
            // Pull is given only the repository here; unlike GetPackagesAsync, no parent package
            // is passed.
            return pair?.Pull(this);
        }

        // Same query as the GUID overload, but keyed on the numeric PackageID.
        public async Task<EntArchPackage?> GetPackageAsync(int id)
        {
            // The left join keeps a package even when no element row has its GUID; in that case
            // the element half of the pair is null.
            var pair = await (
                from pck in _dbContext.Packages
                join elem in _dbContext.Elements on pck.PackageGUID equals elem.ObjectGUID into elems
                from elem in elems.DefaultIfEmpty()
                where pck.PackageID == id
                select new EFPullPutPush.TPackageElementPair(pck, elem)
            ).FirstOrDefaultAsync();
            // Returns null when no row has this id.
            return pair?.Pull(this);
        }

        // A ParentId of 0 marks a root package (a model). These rows are not joined with element
        // rows the way GetPackagesAsync and GetPackageAsync join them.
        public async Task<IEnumerable<EntArchPackage>> GetModelsAsync()
        {
            // The query runs here, so every root row is in memory before any conversion happens.
            List<TPackage> models =
            [
                .. await _dbContext.Packages.Where(model => model.ParentId == 0).ToListAsync()
            ];

            // Select is lazy, so Pull runs again each time the caller enumerates the result.
            return models.Select(model => EFPullPutPush.Pull(model, this));
        }

        // Inserts a package and then its matching element row in two separate saves. The package
        // must be saved first because the element copies the package's generated id into PDATA1
        // and its GUID into ObjectGUID. It returns null on success, or a message when a save
        // reports no changes.
        public async Task<string?> CreateAsync(EntArchPackage entity)
        {
            // push the entity back
            var put = EFPullPutPush.Put(entity);

            // get package
            TPackage putPackage = put.Package;

            // insert package into the database
            _dbContext.Packages.Add(putPackage);

            // save changes and get the result
            int resultP = await _dbContext.SaveChangesAsync();

            // check if save were made
            if (resultP == 0) return "No changes were made to the database!";

            // update the entity
            entity.Id = put.Package.PackageID;
            // PackageID and PackageGUID are read after SaveChangesAsync, once EF has written the
            // stored values back into the tracked row.
            entity.Guid = put.Package.PackageGUID;
            // Self keeps the database row that was just inserted.
            entity.Self = put.Package;

            // update the entity element
            entity.AssociatedElement = new EntArchElement(entity.Repository)
            {
                Name = entity.Name,
                Guid = putPackage.PackageGUID,
                PackageId = entity.ParentId,
                PDATA1 = putPackage.PackageID.ToString(),

                Type = entity.Type,
                Stereotype = entity.Stereotype,
                Alias = entity.Alias
            };

            //  get element
            TObject putElement = put.Element;

            // specific info for the element
            putElement.ObjectGUID = entity.AssociatedElement.Guid;
            // Pdata1 holds the package id as text; for example, package 42 gives the string "42".
            putElement.Pdata1 = entity.AssociatedElement.PDATA1;
            // The element is placed in the package's parent (ParentId), not inside the package it
            // represents.
            putElement.PackageID = entity.AssociatedElement.PackageId;

            // insert the element into the database
            _dbContext.Elements.Add(putElement);

            // save changes and get the result
            int resultE = await _dbContext.SaveChangesAsync();

            // check if save were made
            if (resultE == 0) return "No changes were made to the database!";

            // update the entity
            entity.AssociatedElement.Id = put.Element.ObjectId;
            // ObjectId is only known after the second save, which is why Id is set this late.
            entity.AssociatedElement.Guid = put.Element.ObjectGUID;
            entity.AssociatedElement.Self = put.Element;

            // return null if no error
            return null;
        }

        // Writes a package and its element row in one SaveChangesAsync. It returns null on
        // success, or a message when nothing was written.
        public async Task<string?> UpdateAsync(EntArchPackage entity)
        {
            // the element row is loaded first, so its Name, Type, Stereotype and Alias are written too
            await entity.GetAssociatedElementAsync();
            // push the data back
            var forUpdate = EFPullPutPush.Push(entity);

            // get the both of the results
            TPackage forUpdatePackage = forUpdate.Package;
            // This is null when the package has no associated element; in that case only the
            // package row is written.
            TObject forUpdateElement = forUpdate.Element;

            // attach the data into the database
            _dbContext.Packages.Attach(forUpdatePackage);
            // Attach followed by the Modified state makes EF write every column without loading
            // the row first, so each column takes the value produced by Push.
            _dbContext.Entry(forUpdatePackage).State = EntityState.Modified;

            // attach the data into the database
            if (forUpdateElement != null)
            {
                // The element is attached in the same context, so both rows are saved together by
                // the single SaveChangesAsync below.
                _dbContext.Elements.Attach(forUpdateElement);
                _dbContext.Entry(forUpdateElement).State = EntityState.Modified;
            }

            // update the entity
            int result = await _dbContext.SaveChangesAsync();

            // check if save were made
            if (result == 0) return "No changes were made to the database!";

            // return null if no error
            return null;
        }

        // Deletes a package subtree depth first. Child packages recurse through this same method
        // before the package's own elements, diagrams and leaf items are removed. Errors from all
        // levels are gathered and returned together, and null means every step succeeded.
        public async Task<string?> DeleteAsync(EntArchPackage entity)
        {
            // This builder is shared by every step below, so nested package errors end up in the
            // returned text.
            StringBuilder errors = new StringBuilder();

            // This recursion ends at packages that have no child packages.
            IEnumerable<EntArchPackage> packages = await entity.GetPackagesAsync(false);
            foreach (var package in packages)
            {
                string? result = await DeleteAsync(package);
                if (result != null) errors.AppendLine(result);
            }

            // Each element goes through its own DeleteAsync overload, which takes care of that
            // element's own children.
            IEnumerable<EntArchElement> elements = await entity.GetElementsAsync(false);
            foreach (var element in elements)
            {
                string? result = await DeleteAsync(element);
                if (result != null) errors.AppendLine(result);
            }

            // Diagrams of the package are deleted next, each through its own overload.
            IEnumerable<EntArchDiagram> diagrams = await entity.GetDiagramsAsync(false);
            foreach (var diagram in diagrams)
            {
                string? result = await DeleteAsync(diagram);
                if (result != null) errors.AppendLine(result);
            }

            // From here on, each loop removes one kind of leaf item attached to the package, using
            // the overload for that leaf type.
            foreach (var taggedValue in await entity.GetTaggedValuesAsync(false))
            {
                string? result = await DeleteAsync(taggedValue);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetIssuesAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetRequirementsAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetConstraintsAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetConstraintsAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetScenariosAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetFilesAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetCustomPropertiesAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetEffortsAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetMetricsAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetRisksAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetResourcesAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            foreach (var leaf in await entity.GetTestsAsync(false))
            {
                string? result = await DeleteAsync(leaf);
                if (result != null) errors.AppendLine(result);
            }

            // The package's element row shares its GUID and is removed before the package row
            // itself.
            int resE = await _dbContext.Elements.Where(x => x.ObjectGUID == entity.Guid)
                .ExecuteDeleteAsync();

            // If both the element row and the package row are missing, the same message is added
            // twice.
            if (resE == 0) errors.AppendLine($"No entity found with the given ID. {entity}");

            // Removing the package row is the final step, after all of its dependents are gone.
            int res = await _dbContext.Packages.Where(x => x.PackageID == entity.Id)
                .ExecuteDeleteAsync();

            if (res == 0) errors.AppendLine($"No entity found with the given ID. {entity}");

            // Null tells the caller that the whole subtree was removed without any reported error.
            return errors.Length > 0 ? errors.ToString() : null;
        }

        #endregion

        #region SkeletonQueries

        // Reads every package as id, parent id and GUID only. Guid.Parse throws a FormatException
        // if any stored GUID string is malformed, so one bad row fails the whole call.
        public async Task<List<Pck>> SkeletonPackagesAsync()
        {
            return await _dbContext.Packages.Select(x =>
                new Pck
                {
                    Id = x.PackageID,
                    Par = x.ParentId,
                    Guid = Guid.Parse(x.PackageGUID)
                }
            ).ToListAsync();
        }

        // A null ParentId becomes 0, the same value used for a root; for example, an element
        // stored with no parent gets Par = 0 and is placed by Pck alone.
        public async Task<List<Elm>> SkeletonElementsAsync()
        {
            return await _dbContext.Elements.Select(x =>
                new Elm
                {
                    Id = x.ObjectId,
                    Par = x.ParentId ?? 0,
                    Pck = x.PackageID,
                    Guid = System.Guid.Parse(x.ObjectGUID)
                }
            ).ToListAsync();
        }

        // Diagrams use the same shape as elements: a parent, with null read as 0, plus the owning
        // package id.
        public async Task<List<Dia>> SkeletonDiagramsAsync()
        {
            return await _dbContext.Diagrams.Select(x =>
                new Dia
                {
                    Id = x.DiagramId,
                    Par = x.ParentId ?? 0,
                    Pck = x.PackageID,
                    Guid = System.Guid.Parse(x.DiagramGUID)
                }
            ).ToListAsync();
        }

        // Attributes carry only the id of their owning element, with no package id or parent.
        public async Task<List<Att>> SkeletonAttributesAsync()
        {
            return await _dbContext.Attributes.Select(x =>
                new Att
                {
                    Id = x.AttributeID,
                    Elm = x.ObjectId,
                    Guid = System.Guid.Parse(x.AttributeGUID)
                }
            ).ToListAsync();
        }

        // Operations use the same owning-element shape as attributes.
        public async Task<List<Opr>> SkeletonOperationsAsync()
        {
            return await _dbContext.Operations.Select(x =>
                new Opr
                {
                    Id = x.OperationID,
                    Elm = x.ObjectId,
                    Guid = System.Guid.Parse(x.OperationGUID)
                }
            ).ToListAsync();
        }

        #endregion

        #region EntArchDiagram

        // Pairs each connector whose two ends are both on the diagram with its link, or with null
        // where the diagram stores none. Links whose connector row is missing, or whose end object
        // is gone from the diagram, are left out. The connector is pulled first because the link
        // is pulled against it.
        public async Task<List<(EntArchConnector connector, EntArchDiagramLink? diagramLink)>> JoinDiagramLinkToConnectorAsync(EntArchDiagram diagram)
        {
            // This is a query that has not been run yet; it is sent as part of the query below,
            // not as a separate round trip.
            var objects = _dbContext.DiagramObjects.Where(o => o.DiagramId == diagram.Id).Select(o => o.ObjectId);
            var q = from connector in _dbContext.Connectors
                join l in _dbContext.DiagramLinks.Where(l => l.DiagramId == diagram.Id) on connector.ConnectorId equals l.ConnectorId into links
                from link in links.DefaultIfEmpty()
                where objects.Contains(connector.Start_ObjectID) && objects.Contains(connector.End_ObjectID)
                select new { Connector = connector, DiagramLink = link };

            // A single database query returns every connector on the diagram together with its
            // link, when one exists.
            var data = await q.ToListAsync();

            return data
                .Select(x =>
                {
                    EntArchConnector connector = EFPullPutPush.Pull(x.Connector, this);
                    // The link can only be pulled after its connector has been pulled, because
                    // Pull receives that connector.
                    EntArchDiagramLink? diagramLink = x.DiagramLink is null
                        ? null
                        : EFPullPutPush.Pull(x.DiagramLink, this, diagram, connector);
                    return (connector, diagramLink);
                })
                .ToList();
        }

        #endregion
    }
}
