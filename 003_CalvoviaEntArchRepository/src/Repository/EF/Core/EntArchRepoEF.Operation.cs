/*
 * Loads and saves operations and the data hanging off them (tagged values, pre- and
 * post-conditions, parameters and parameter tagged values) through the shared _dbContext. Readers
 * load matching rows with ToListAsync and map each one with Pull, passing this repository and the
 * parent object. Writers turn a domain object into a row with Put for creation or Push for update,
 * save it, and return an error message on failure or null on success. Every delete here uses
 * ExecuteDeleteAsync, which runs straight against the database and does not go through the change
 * tracker.
 */
namespace Calvovia.EntArch.Repository.Repository.EF.Core;

using System.Text;
using Microsoft.EntityFrameworkCore;
using Entity.Element;
using Entity.Operation;
using PullPush;
using DbSets;

public partial class EntArchRepoEF
{
    #region Tagged Value

    /// <summary>
    /// The filter runs in the database, and Pull runs in memory afterwards. Because Select over the
    /// list is lazy, every enumeration of the result calls Pull again and builds new objects.
    /// </summary>
    public async Task<IEnumerable<EntArchOperationTaggedValue>> GetTaggedValuesAsync(EntArchOperation operation)
    {
        return (await _dbContext.OperationTaggedValues
            .Where(op => op.ElementID == operation.Id)
            .ToListAsync())
            .Select(op => op.Pull(this, operation));
    }

    /// <summary>
    /// Matches rows on OperationID, not ElementID as tagged values do. The operation is passed to
    /// Pull as the parent.
    /// </summary>
    public async Task<IEnumerable<EntArchParameter>> GetParametersAsync(EntArchOperation operation)
    {
        return (await _dbContext.OperationParameters
            .Where(op => op.OperationID == operation.Id)
            .ToListAsync())
            .Select(op => op.Pull(this, operation));
    }

    /// <summary>
    /// Id, Guid and Self are copied from the saved row only when SaveChangesAsync reports at least
    /// one affected row. When the save affects nothing, the domain object keeps its old values.
    /// </summary>
    public async Task<string?> CreateAsync(EntArchOperationTaggedValue entity)
    {
        var toCreate = entity.Put();
        _dbContext.OperationTaggedValues.Add(toCreate);
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        entity.Id = toCreate.PropertyID;
        entity.Guid = toCreate.EaGuid;
        entity.Self = toCreate;
        return null;
    }
    /// <summary>
    /// Attach followed by setting the state to Modified makes EF Core write every mapped column,
    /// not only changed ones. Attach throws if the context already tracks another instance with the
    /// same key.
    /// </summary>
    public async Task<string?> UpdateAsync(EntArchOperationTaggedValue entity)
    {
        var forUpdate = entity.Push();
        _dbContext.OperationTaggedValues.Attach(forUpdate);
        _dbContext.Entry(forUpdate).State = EntityState.Modified;
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }
    /// <summary>
    /// Deletes by PropertyID equal to entity.Id. The message embeds the entity's ToString output.
    /// </summary>
    public async Task<string?> DeleteAsync(EntArchOperationTaggedValue entity)
    {
        int res = await _dbContext.OperationTaggedValues
            .Where(x => x.PropertyID == entity.Id)
            .ExecuteDeleteAsync();
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }

    #endregion

    #region Post
    /// <summary>
    /// Self is set before saving, so it points at the new row even when the save reports no
    /// changes. No keys are read back from the row.
    /// </summary>
    public async Task<string?> CreateAsync(EntArchOperationPost entity)
    {
        var toCreate = entity.Put();
        _dbContext.OperationPostConditions.Add(toCreate);
        entity.Self = toCreate;
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }
    /// <summary>
    /// RemoveStoredRow runs before the pushed row is added, and one SaveChangesAsync commits both.
    /// The affected count therefore includes every change that call writes.
    /// </summary>
    public async Task<string?> UpdateAsync(EntArchOperationPost entity)
    {
        RemoveStoredRow(entity);
        var forUpdate = entity.Push();
        _dbContext.OperationPostConditions.Add(forUpdate);
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }
    /// <summary>
    /// A post-condition is identified by its operation id and its name together. Every row with
    /// that pair is removed, so duplicate rows are removed together.
    /// </summary>
    public async Task<string?> DeleteAsync(EntArchOperationPost entity)
    {
        int res = await _dbContext.OperationPostConditions
            .Where(x => x.OperationId == entity.ParentId && x.PostCondition == entity.Name)
            .ExecuteDeleteAsync();
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }
    #endregion

    #region Pre
    /// <summary>
    /// Same pattern as the post-condition create: Self is assigned before saving.
    /// </summary>
    public async Task<string?> CreateAsync(EntArchOperationPre entity)
    {
        var toCreate = entity.Put();
        _dbContext.OperationPreConditions.Add(toCreate);
        entity.Self = toCreate;
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }
    /// <summary>
    /// Same remove-then-add sequence as the post-condition update, saved in a single call.
    /// </summary>
    public async Task<string?> UpdateAsync(EntArchOperationPre entity)
    {
        RemoveStoredRow(entity);
        var forUpdate = entity.Push();
        _dbContext.OperationPreConditions.Add(forUpdate);
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }
    /// <summary>
    /// Matches on OperationId and PreCondition text, so every duplicate pair is removed.
    /// </summary>
    public async Task<string?> DeleteAsync(EntArchOperationPre entity)
    {
        int res = await _dbContext.OperationPreConditions
            .Where(x => x.OperationId == entity.ParentId && x.PreCondition == entity.Name)
            .ExecuteDeleteAsync();
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }
    #endregion

    #region Parameter
    public async Task<string?> CreateAsync(EntArchParameter entity)
    {
        var toCreate = entity.Put();
        _dbContext.OperationParameters.Add(toCreate);
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        entity.Guid = toCreate.ParamGuid;
        entity.Self = toCreate;
        return null;
    }
    public async Task<string?> UpdateAsync(EntArchParameter entity)
    {
        var forUpdate = entity.Push();
        _dbContext.OperationParameters.Attach(forUpdate);
        _dbContext.Entry(forUpdate).State = EntityState.Modified;
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }
    /// <summary>
    /// The parameter's tagged values are deleted first, and each failure message is collected. The
    /// parameter row is deleted even if some tag deletions failed. For example, one failed tag plus
    /// a missing parameter returns two lines; a clean run returns null.
    /// </summary>
    public async Task<string?> DeleteAsync(EntArchParameter entity)
    {
        StringBuilder errors = new();
        foreach (EntArchParameterTaggedValue leaf in await entity.GetTaggedValuesAsync())
        {
            string? result = await DeleteAsync(leaf);
            if (result != null) errors.AppendLine(result);
        }

        int res = await _dbContext.OperationParameters
            .Where(x => x.OperationID == entity.ParentId && x.Name == entity.Name)
            .ExecuteDeleteAsync();
        if (res == 0) errors.AppendLine($"No entity found with the given ID. {entity}");
        return errors.Length > 0 ? errors.ToString() : null;
    }

    /// <summary>
    /// Parameter tags live in the general TaggedValues set. They are matched on ElementID against
    /// the parameter's Guid, not its Id.
    /// </summary>
    public async Task<IEnumerable<EntArchParameterTaggedValue>> GetTaggedValuesAsync(EntArchParameter parameter)
    {
        return (await _dbContext.TaggedValues
            .Where(tags => tags.ElementID == parameter.Guid)
            .ToListAsync())
            .Select(t => t.Pull(this, parameter));
    }

    /// <summary>
    /// Guid takes PropertyID so that the matching DeleteAsync can find the row by that key later.
    /// </summary>
    public async Task<string?> CreateAsync(EntArchParameterTaggedValue entity)
    {
        var toCreate = entity.Put();
        _dbContext.TaggedValues.Add(toCreate);
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        entity.Guid = toCreate.PropertyID;
        entity.Self = toCreate;
        return null;
    }
    /// <summary>
    /// Uses the same Attach-and-Modified pattern, which writes all columns of the TaggedValues row.
    /// </summary>
    public async Task<string?> UpdateAsync(EntArchParameterTaggedValue entity)
    {
        var forUpdate = entity.Push();
        _dbContext.TaggedValues.Attach(forUpdate);
        _dbContext.Entry(forUpdate).State = EntityState.Modified;
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }
    public async Task<string?> DeleteAsync(EntArchParameterTaggedValue entity)
    {
        // The row is found by its own key, PropertyID, which Pull puts into Guid.
        int res = await _dbContext.TaggedValues
            .Where(x => x.PropertyID == entity.Guid)
            .ExecuteDeleteAsync();
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }

    #endregion

    #region Operation
    /// <summary>
    /// SingleOrDefaultAsync returns null when no row has this id and throws when more than one
    /// does. The result is pulled with a null parent.
    /// </summary>
    public async Task<EntArchOperation?> GetOperationAsync(int id)
    {
        var o = await _dbContext.Operations.SingleOrDefaultAsync(e => e.OperationID == id);
        return o?.Pull(this, null);
    }
    /// <summary>
    /// Same lookup by OperationGUID, with the same single-match rule.
    /// </summary>
    public async Task<EntArchOperation?> GetOperationAsync(string guid)
    {
        var o = await _dbContext.Operations.SingleOrDefaultAsync(e => e.OperationGUID == guid);
        return o?.Pull(this, null);
    }
    /// <summary>
    /// Selects operations whose ObjectId equals the element's Id, and passes the element to Pull as
    /// the parent.
    /// </summary>
    public async Task<IEnumerable<EntArchOperation>> GetOperationsAsync(EntArchElement element)
    {
        return (await _dbContext.Operations
                .Where(opr => opr.ObjectId == element.Id)
                .ToListAsync())
            .Select(o => o.Pull(this, element));
    }

    /// <summary>
    /// Put builds a new row. The saved row's values are copied back only after a non-zero save.
    /// </summary>
    public async Task<string?> CreateAsync(EntArchOperation entity)
    {
        var toCreate = entity.Put();
        _dbContext.Operations.Add(toCreate);
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        // Update ID in case of changes to Element ID when Pushing to Database.
        entity.Id = toCreate.OperationID;
        entity.Guid = toCreate.OperationGUID;
        entity.Self = toCreate;
        return null;
    }

    /// <summary>
    /// Attach marks the whole operation row as modified, so every column is written from the pushed
    /// values.
    /// </summary>
    public async Task<string?> UpdateAsync(EntArchOperation entity)
    {
        var forUpdate = entity.Push();
        _dbContext.Operations.Attach(forUpdate);
        _dbContext.Entry(forUpdate).State = EntityState.Modified;
        int result = await _dbContext.SaveChangesAsync();
        if (result == 0) return "No changes were made to the database!";
        return null;
    }

    #endregion
}
