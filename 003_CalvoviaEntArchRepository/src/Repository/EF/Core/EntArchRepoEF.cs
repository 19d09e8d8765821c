/*
 * Writes an element's risk, resource and test entries and reads its other lists through one Entity
 * Framework context. CreateAsync turns the entry into a row with EFPullPutPush.Put, adds it, and
 * keeps that tracked row in the entity's Self. UpdateAsync relies on Self to find the stored key,
 * then deletes that row and inserts a freshly pushed one in the same save. DeleteAsync bypasses
 * the change tracker and deletes by owner id plus the entry's identifying columns. Readers load
 * the matching rows and map each back with EFPullPutPush.Pull, passing this repository and the
 * owning element. Each write returns null on success or a message string when nothing was
 * affected.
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
using Microsoft.EntityFrameworkCore;

namespace Calvovia.EntArch.Repository.Repository.EF.Core;

public partial class EntArchRepoEF :
    IEntArchRepo,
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
    IEntArchRepoActions,
    IReadConnectors,
    IReadElements,
    IReadDiagrams,
    IReadPackages,
    IReadAttributes,
    IReadOperations,
    IReadElementLeafs,
    IReadOperationLeafs,
    IReadAttributeLeafs,
    IReadConnectorLeafs,
    IReadOperationParameterLeafs,
    IReadDiagramsLeafs,
    IEntArchRepoSkeleton

{
    // The one context every method shares. UpdateAsync depends on its change tracker still holding
    // the row that CreateAsync stored in Self.
    private readonly RepositoryDbContext _dbContext;

    // The caller builds the context from DbContextOptions, e.g. with UseNpgsql(connectionString).
    public EntArchRepoEF(RepositoryDbContext dbContext)
    {
        _dbContext = dbContext;
    }

    // A leaf whose table keys on its owner and name cannot change that key in place: its stored row
    // is removed under the old key and the leaf's row is let go, to be added with the pushed values
    // in the same save.
    private void RemoveStoredRow(EntArchWhatever entity)
    {
        // Self must be non-null, which CreateAsync guarantees by setting it. The entry holds the
        // key values as they were when the row was loaded or last saved.
        var entry = _dbContext.Entry(entity.Self!);
        // ToObject builds a separate row instance from the original values. It keeps the old owner
        // id and name even after the entity has been renamed.
        var stored = entry.OriginalValues.ToObject();
        // Detaching comes first because tracking the copy under the same original key would
        // otherwise clash with the entity's own row.
        entry.State = EntityState.Detached;
        // Remove attaches the copy as Deleted. Nothing reaches the database until the next
        // SaveChangesAsync, which then issues the delete under the old key.
        _dbContext.Remove(stored);
    }

    public async Task<string?> CreateAsync(EntArchRisk entity)
    {
        var element = EFPullPutPush.Put(entity);

        _dbContext.ElementRisks.Add(element);
        // Self is kept so a later UpdateAsync can find this tracked row and its original key. It
        // is set before saving, so it stays set even if the save throws.
        entity.Self = element;

        var result = await _dbContext.SaveChangesAsync();
        // SaveChangesAsync returns the number of rows written. Zero yields the message, and null
        // means success.
        return result == 0 ? "No changes were made to the database!" : null;
    }

    // Update replaces the stored row with one holding every column of the entity, so a new name
    // is saved too.
    public async Task<string?> UpdateAsync(EntArchRisk entity)
    {
        // Removal must come before the insert so that both the delete and the insert go out in one
        // save. For example, risk "A" on object 7 renamed to "B" deletes row (7, "A") and inserts
        // row (7, "B").
        RemoveStoredRow(entity);
        var forUpdate = EFPullPutPush.Push(entity);

        _dbContext.ElementRisks.Add(forUpdate);

        var result = await _dbContext.SaveChangesAsync();
        return result == 0 ? "No changes were made to the database!" : null;
    }

    public async Task<string?> DeleteAsync(EntArchRisk entity)
    {
        // ExecuteDeleteAsync runs the delete immediately in the database, without
        // SaveChangesAsync. It leaves tracked rows alone, so a row held in the entity's Self stays
        // tracked.
        var res = await _dbContext.ElementRisks
            .Where(x => x.ObjectID == entity.ParentId &&
                        x.Risk == entity.Name)
            .ExecuteDeleteAsync();

        // The match uses the entity's current Name. A risk renamed in memory but not yet updated
        // therefore finds no row and gets this message, with the entity's ToString text appended.
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }

    public async Task<string?> CreateAsync(EntArchResource entity)
    {
        var element = EFPullPutPush.Put(entity);

        _dbContext.ElementResources.Add(element);
        entity.Self = element;

        var result = await _dbContext.SaveChangesAsync();
        return result == 0 ? "No changes were made to the database!" : null;
    }

    public async Task<string?> UpdateAsync(EntArchResource entity)
    {
        // Same delete-then-insert pattern as the risk update. The old row goes out under its
        // original values and the pushed row comes in.
        RemoveStoredRow(entity);
        var forUpdate = EFPullPutPush.Push(entity);

        _dbContext.ElementResources.Add(forUpdate);

        var result = await _dbContext.SaveChangesAsync();
        return result == 0 ? "No changes were made to the database!" : null;
    }

    public async Task<string?> DeleteAsync(EntArchResource entity)
    {
        // A resource is identified by owner, name and role. Two resources with the same name but
        // different roles are therefore deleted separately.
        var res = await _dbContext.ElementResources
            .Where(x => x.ObjectID == entity.ParentId &&
                        x.Resource == entity.Name &&
                        x.Role == entity.Role)
            .ExecuteDeleteAsync();

        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }

    public async Task<string?> CreateAsync(EntArchTest entity)
    {
        var element = EFPullPutPush.Put(entity);

        _dbContext.ElementTests.Add(element);
        entity.Self = element;

        var result = await _dbContext.SaveChangesAsync();
        return result == 0 ? "No changes were made to the database!" : null;
    }

    public async Task<string?> UpdateAsync(EntArchTest entity)
    {
        RemoveStoredRow(entity);
        var forUpdate = EFPullPutPush.Push(entity);

        _dbContext.ElementTests.Add(forUpdate);

        var result = await _dbContext.SaveChangesAsync();
        return result == 0 ? "No changes were made to the database!" : null;
    }

    public async Task<string?> DeleteAsync(EntArchTest entity)
    {
        // Tests match on owner, name and class, so a test whose Class changed in memory will not
        // match its stored row.
        var res = await _dbContext.ElementTests
            .Where(x => x.ObjectID == entity.ParentId &&
                        x.Test == entity.Name &&
                        x.TestClass == entity.Class)
            .ExecuteDeleteAsync();

        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }

    public async Task<IEnumerable<EntArchElementConstraint>> GetConstraintsAsync(EntArchElement element)
    {
        // ToListAsync runs the query first, so Pull runs in memory. The returned Select is lazy,
        // so Pull runs again each time the result is enumerated.
        return (await _dbContext.ElementConstraints
            .Where(cons => cons.ObjectID == element.Id)
            .ToListAsync()).Select(c => EFPullPutPush.Pull(c, this, element));
    }

    public async Task<IEnumerable<EntArchDiagramObject>> GetDiagramObjectsAsync(EntArchElement element)
    {
        // Rows match on the element id only. The diagram argument is passed as null, so objects
        // pulled here carry no diagram.
        return (await _dbContext.DiagramObjects
            .Where(diaO => diaO.ObjectId == element.Id)
            .ToListAsync()).Select(diaO => EFPullPutPush.Pull(diaO, this,
            diagram: null,
            element));
    }

    public async Task<IEnumerable<EntArchElementCustomProperty>> GetCustomPropertiesAsync(EntArchElement element)
    {
        // Custom properties are stored in one cross-reference row. It is matched by the element's
        // Guid rather than its id, plus fixed type and name strings.
        var custProps = await _dbContext.XRefs
            .Where(xref => xref.Client == element.Guid && xref.Type == "element property" && xref.Name == "CustomProperties")
            .SingleOrDefaultAsync();
        
        // SingleOrDefaultAsync throws if two such rows exist. With none, an empty list is returned
        // rather than null.
        if (custProps == null)
            return new List<EntArchElementCustomProperty>();

        // Pulls maps that single row to the whole returned sequence of properties.
        return EFPullPutPush.Pulls(custProps, this, element);
    }

    public async Task<IEnumerable<EntArchEffort>> GetEffortsAsync(EntArchElement element)
    {
        // As with the other readers, an element with no rows gets an empty sequence, not null.
        return (await _dbContext.ElementEfforts
            .Where(eff => eff.ObjectID == element.Id)
            .ToListAsync()).Select(eff => EFPullPutPush.Pull(eff, this, element));
    }
    public async Task<IEnumerable<EntArchFile>> GetFilesAsync(EntArchElement element)
    {
        return (await _dbContext.ElementFiles
            .Where(file => file.ObjectID == element.Id)
            .ToListAsync()).Select(file => EFPullPutPush.Pull(file, this, element));
    }

    public async Task<IEnumerable<EntArchIssue>> GetIssuesAsync(EntArchElement element)
    {
        return (await _dbContext.ElementProblems
            .Where(issue => issue.ObjectID == element.Id)
            .ToListAsync()).Select(issue => EFPullPutPush.Pull(issue, this, element));
    }

    public async Task<IEnumerable<EntArchMetric>> GetMetricsAsync(EntArchElement element)
    {
        return (await _dbContext.ElementMetrics
            .Where(metric => metric.ObjectID == element.Id)
            .ToListAsync()).Select(metric => EFPullPutPush.Pull(metric, this, element));
    }

    public async Task<IEnumerable<EntArchRequirement>> GetRequirementsAsync(EntArchElement element)
    {
        return (await _dbContext.ElementRequirements
            .Where(requirement => requirement.ObjectID == element.Id)
            .ToListAsync()).Select(requirement => EFPullPutPush.Pull(requirement, this, element));
    }

    public async Task<IEnumerable<EntArchResource>> GetResourcesAsync(EntArchElement element)
    {
        // These are the rows written by the EntArchResource create, update and delete methods
        // above, matched on the same ObjectID.
        return (await _dbContext.ElementResources
            .Where(resource => resource.ObjectID == element.Id)
            .ToListAsync()).Select(resource => EFPullPutPush.Pull(resource, this, element));
    }

    public async Task<IEnumerable<EntArchRisk>> GetRisksAsync(EntArchElement element)
    {
        // These are the rows written by the EntArchRisk create, update and delete methods above,
        // matched on the same ObjectID.
        return (await _dbContext.ElementRisks
            .Where(risk => risk.ObjectID == element.Id)
            .ToListAsync()).Select(risk => EFPullPutPush.Pull(risk, this, element));
    }
}
