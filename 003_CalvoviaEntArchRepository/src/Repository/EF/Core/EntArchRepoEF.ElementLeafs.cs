using System.Text;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Extensions.XRef;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;
using Calvovia.EntArch.Repository.Interfaces.Skeleton;
using Calvovia.EntArch.Repository.Repository.EF.DbSets;
using Calvovia.EntArch.Repository.Repository.EF.PullPush;
using Microsoft.EntityFrameworkCore;

#region EntArchRepoEF Implementation

namespace Calvovia.EntArch.Repository.Repository.EF.Core;

public partial class EntArchRepoEF
{
    /// <summary>
    /// Writes a diagram back by key without loading it first. Returns null on success, or a message
    /// when no row was written.
    /// </summary>
    public async Task<string?> UpdateAsync(EntArchDiagram entity)
    {
        TDiagram forUpdate = entity.Push();
        // Attach starts tracking the pushed copy as Unchanged. It throws if the context already
        // tracks another instance with the same key, so callers must not hold a tracked copy of
        // this diagram in the same context.
        _dbContext.Diagrams.Attach(forUpdate);
        // Setting the whole entry to Modified marks every mapped column as changed. The UPDATE
        // therefore writes all columns from the pushed values, and any field left at its default
        // by Push overwrites what is stored.
        _dbContext.Entry(forUpdate).State = EntityState.Modified;

        // The count covers every pending change in the shared context, not only this diagram. A
        // leftover change from an earlier call can make it non-zero even when this row did not
        // change.
        int result = await _dbContext.SaveChangesAsync();

        // Zero means nothing was saved. If the key matches no row, EF Core normally throws a
        // concurrency exception instead of returning zero, so this message only covers the
        // nothing-pending case.
        if (result == 0)
            return "No changes were made to the database!";

        return null;
    }
    /// <summary>
    /// Deletes the diagram's objects, then its links, then the diagram row. Every failure is
    /// collected rather than stopping the run, so one missing child never prevents the rest from
    /// being removed. Returns null only when every step found something to delete.
    /// </summary>
    public async Task<string?> DeleteAsync(EntArchDiagram entity)
    {
        StringBuilder errors = new();

        // Children go before the parent so no object row is left pointing at a diagram that no
        // longer exists. Each object is removed through its own overload, which reports its own
        // not-found message.
        foreach (EntArchDiagramObject diagramObject in await entity.GetDiagramObjectsAsync())
        {
            var result = await DeleteAsync(diagramObject);
            if (result is not null) errors.AppendLine(result);
        }

        // Every link row of the diagram goes, also one whose end object is gone, which the
        // diagram's links no longer give; the connectors are not deleted here.
        await _dbContext.DiagramLinks.Where(x => x.DiagramId == entity.Id).ExecuteDeleteAsync();

        // ExecuteDeleteAsync sends the DELETE at once and bypasses the change tracker. No
        // SaveChangesAsync is needed, and any tracked Diagram instance with this key stays in the
        // context as if it still existed.
        int res = await _dbContext.Diagrams
            .Where(x => x.DiagramId == entity.Id)
            .ExecuteDeleteAsync();

        // Zero rows means the diagram row was already gone. The child deletes above have still
        // run, so the message is added alongside any child errors.
        if (res == 0)
            errors.AppendLine($"No entity found with the given ID. {entity}");


        // Messages are joined one per line. An empty builder means every step succeeded, which
        // maps to null.
        return errors.Length > 0 ? errors.ToString() : null;
    }




    /// <summary>
    /// Asynchronously creates a new EntArchIssue entity in the repository using Entity Framework.
    /// This method adds the new entity to the database and commits the transaction.
    /// </summary>
    /// <param name="entity">The EntArchIssue entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchIssue entity)
    {
        // Converts the entity to its database representation and adds it to the dbContext
        var put = entity.Put();
        // Add marks the converted row as Added. If its key is generated by the database, the value
        // is filled in on the tracked copy during save, not on the original entity.
        _dbContext.ElementProblems.Add(put);
        entity.Self = put;

        // Save changes to the database and check if any rows were affected
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message indicating no changes were made
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Return null to indicate successful operation
    }
    
    /// <summary>
    /// Asynchronously updates an existing EntArchIssue entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and commits the transaction.
    /// </summary>
    /// <param name="entity">The EntArchIssue entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchIssue entity)
    {
        // Prepares the entity for update by converting it to the database format; the stored row
        // is replaced, as its name and type are its key.
        RemoveStoredRow(entity);
        TObjectProblems forUpdate = entity.Push();
        // Every column is written from the pushed values, not only the edited ones.
        _dbContext.ElementProblems.Add(forUpdate);

        // Save the changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message indicating no changes were made
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Return null to indicate successful operation
    }
    
    /// <summary>
    /// Asynchronously deletes an EntArchIssue entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchIssue entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchIssue entity)
    {
        // Execute the delete operation based on the entity's parent ID, problem text, and type
        int res = await _dbContext.ElementProblems
            .Where(x => x.ObjectID == entity.ParentId && x.Problem == entity.Name && x.ProblemType == entity.Type)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }



    /// <summary>
    /// Asynchronously creates a new EntArchElementTaggedValue entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the ElementTaggedValues collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchElementTaggedValue entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchElementTaggedValue entity)
    {
        // Converts the entity to its database representation and adds it to the dbContext
        var put = entity.Put();
        // The tagged value is inserted as a new row. Delete later matches on PropertyID, which the
        // database generates and which is copied into Id after the save.
        _dbContext.ElementTaggedValues.Add(put);
        entity.Self = put;

        // Save changes to the database and check if any rows were affected
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message indicating no changes were made
        if (result == 0)
            return "No changes were made to the database!";

        entity.Id = put.PropertyID;
        entity.Guid = put.PropertyGUID;
        return null; // Return null to indicate successful operation
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchElementTaggedValue entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchElementTaggedValue entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchElementTaggedValue entity)
    {
        // Prepare the entity for update by converting it to the database format and marking it as modified
        TObjectProperties forUpdate = entity.Push();
        // Same tracking rule as the other updates: a second tracked instance with this key makes
        // Attach throw.
        _dbContext.ElementTaggedValues.Attach(forUpdate);
        // All columns are written from the pushed values, so defaults left by Push overwrite
        // stored data.
        _dbContext.Entry(forUpdate).State = EntityState.Modified;

        // Save the changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message indicating no changes were made
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Return null to indicate successful operation
    }
    /// <summary>
    /// Asynchronously deletes an EntArchElementTaggedValue entity from the repository using Entity Framework.
    /// This method uses the ExecuteDeleteAsync method to delete the entity based on the given condition. 
    /// It returns an error message if no entity is found with the specified ID.
    /// </summary>
    /// <param name="entity">The EntArchElementTaggedValue entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchElementTaggedValue entity)
    {
        // Execute the delete operation based on the entity ID condition
        int res = await _dbContext.ElementTaggedValues
            .Where(x => x.PropertyID == entity.Id)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }


    /// <summary>
    /// Asynchronously creates a new EntArchRequirement entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the ElementRequirements collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchRequirement entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchRequirement entity)
    {
        // Put converts the entity for insertion and Push converts it for update. Both must map the
        // same key column, or Update will not find the row that Create wrote.
        var put = entity.Put();
        // The row is only queued here; nothing reaches the database until the save below.
        _dbContext.ElementRequirements.Add(put);
        entity.Self = put;

        // Save changes to the database post entity addition
        int result = await _dbContext.SaveChangesAsync();

        // Check if any rows were affected to confirm successful creation
        if (result == 0)
            return "No changes were made to the database!";

        entity.Id = put.RequireID;
        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchRequirement entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchRequirement entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchRequirement entity)
    {
        // Prepare the entity for update by marking it as modified
        TObjectRequires forUpdate = entity.Push();
        // Attach requires the pushed key (RequireID) to be set, since DeleteAsync also relies on
        // it to find the row.
        _dbContext.ElementRequirements.Attach(forUpdate);
        // Marking the entry Modified rewrites every mapped column of the requirement row.
        _dbContext.Entry(forUpdate).State = EntityState.Modified;

        // Save changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously deletes an EntArchRequirement entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchRequirement entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchRequirement entity)
    {
        // Execute the delete operation based on the entity's ID
        int res = await _dbContext.ElementRequirements
            .Where(x => x.RequireID == entity.Id)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }



    /// <summary>
    /// Asynchronously creates a new EntArchElementConstraint entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the ElementConstraints collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchElementConstraint entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchElementConstraint entity)
    {
        // Constraints are removed later by parent, text and type rather than by a key. Two
        // constraints created with the same three values cannot be removed individually.
        var put = entity.Put();
        // The row is queued as Added and written on the next save, along with any other pending
        // changes in this context.
        _dbContext.ElementConstraints.Add(put);
        entity.Self = put;

        // Save changes to the database post entity addition
        int result = await _dbContext.SaveChangesAsync();

        // Check if any rows were affected to confirm successful creation
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchElementConstraint entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchElementConstraint entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchElementConstraint entity)
    {
        // The row is keyed on parent, text and type, so it is replaced rather than changed.
        RemoveStoredRow(entity);
        TObjectConstraint forUpdate = entity.Push();
        // Every column is rewritten, including the text and type that DeleteAsync matches on.
        // Changing them here changes which delete call will find this row.
        _dbContext.ElementConstraints.Add(forUpdate);

        // Save changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously deletes an EntArchElementConstraint entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchElementConstraint entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchElementConstraint entity)
    {
        // Execute the delete operation based on the entity's parent ID, constraint text, and type
        int res = await _dbContext.ElementConstraints
            .Where(x => x.ObjectID == entity.ParentId && x.Constraint == entity.Name && x.ConstraintType == entity.Type)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }


    /// <summary>
    /// Asynchronously creates a new EntArchScenario entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the ElementScenarios collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchScenario entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchScenario entity)
    {
        // Scenarios are deleted by parent and scenario name, so names should be unique per parent
        // for a delete to remove exactly one row.
        var put = entity.Put();
        // The row is queued as Added and written on the save below.
        _dbContext.ElementScenarios.Add(put);
        entity.Self = put;

        // Save changes to the database post entity addition
        int result = await _dbContext.SaveChangesAsync();

        // Check if any rows were affected to confirm successful creation
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchScenario entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchScenario entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchScenario entity)
    {
        // Prepare the entity for update by marking it as modified
        TObjectScenarios forUpdate = entity.Push();
        // Attach throws if the same key is already tracked in this context.
        _dbContext.ElementScenarios.Attach(forUpdate);
        // The whole row is rewritten, and a changed scenario name changes the pair that
        // DeleteAsync matches on.
        _dbContext.Entry(forUpdate).State = EntityState.Modified;

        // Save changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously deletes an EntArchScenario entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchScenario entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchScenario entity)
    {
        // Execute the delete operation based on the entity's parent ID and scenario name
        int res = await _dbContext.ElementScenarios
            .Where(x => x.ObjectID == entity.ParentId && x.Scenario == entity.Name)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }



    /// <summary>
    /// Asynchronously creates a new EntArchFile entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the ElementFiles collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchFile entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchFile entity)
    {
        // Files are matched on delete by parent and file name, so two rows with the same name
        // under one parent are removed together.
        TObjectFiles put = entity.Put();
        // The row is queued as Added and written on the save below.
        _dbContext.ElementFiles.Add(put);
        entity.Self = put;

        // Save changes to the database post entity addition
        int result = await _dbContext.SaveChangesAsync();

        // Check if any rows were affected to confirm successful creation
        if (result == 0) return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchFile entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchFile entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchFile entity)
    {
        // The row is keyed on parent and file name, so it is replaced rather than changed.
        RemoveStoredRow(entity);
        TObjectFiles forUpdate = entity.Push();
        // All columns are overwritten, including FileName, which the delete relies on.
        _dbContext.ElementFiles.Add(forUpdate);

        // Save changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message
        if (result == 0) return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously deletes an EntArchFile entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchFile entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchFile entity)
    {
        // Execute the delete operation based on the entity's parent ID and file name
        int res = await _dbContext.ElementFiles
            .Where(x => x.ObjectID == entity.ParentId && x.FileName == entity.Name)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }



    /// <summary>
    /// Asynchronously creates a new EntArchElementCustomProperty entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the XRefs collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchElementCustomProperty entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchElementCustomProperty entity)
    {
        // All custom properties of an element share one XRefs row, so a property of an element
        // that has the row already is added to it.
        entity.Self = await _dbContext.XRefs.SingleOrDefaultAsync(xref => xref.Client == ((EntArchElement)entity.Parent).Guid && xref.Type == "element property" && xref.Name == "CustomProperties");
        if (entity.Self != null)
            return await UpdateAsync(entity);

        var put = entity.Put();
        // The row is queued as Added and written on the save below.
        _dbContext.XRefs.Add(put);
        entity.Self = put;

        // Save changes to the database post entity addition
        int result = await _dbContext.SaveChangesAsync();

        // Check if any rows were affected to confirm successful creation
        if (result == 0)
            return "No changes were made to the database!";

        entity.Id = put.Id;
        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchElementCustomProperty entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchElementCustomProperty entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchElementCustomProperty entity)
    {
        // Prepare the entity for update by marking it as modified
        TXRef forUpdate = entity.Push();
        // Attach throws if an XRef with this Id is already tracked in the context.
        _dbContext.XRefs.Attach(forUpdate);
        // Every column of the XRefs row is rewritten from the pushed values.
        _dbContext.Entry(forUpdate).State = EntityState.Modified;

        // Save changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    
    /// <summary>
    /// Asynchronously deletes an EntArchElementCustomProperty entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchElementCustomProperty entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchElementCustomProperty entity)
    {
        // The shared row keeps the element's other properties; only the last one takes the row.
        var properties = ((TXRef)entity.Self!).Description.ToElementCustomProperies();
        properties.RemoveAll(x => x.Name == entity.Name);
        if (properties.Count > 0)
        {
            ((TXRef)entity.Self!).Description = properties.ToXRefDescription();
            return await _dbContext.SaveChangesAsync() == 0 ? "No changes were made to the database!" : null;
        }

        // Execute the delete operation based on the entity's ID
        int res = await _dbContext.XRefs
            .Where(x => x.Id == entity.Id)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }



    /// <summary>
    /// Asynchronously creates a new EntArchEffort entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the ElementEfforts collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchEffort entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchEffort entity)
    {
        // Efforts are deleted by parent and effort name, so that pair should be unique per
        // element.
        var put = entity.Put();
        // The row is queued as Added and written on the save below.
        _dbContext.ElementEfforts.Add(put);
        entity.Self = put;

        // Save changes to the database post entity addition
        int result = await _dbContext.SaveChangesAsync();

        // Check if any rows were affected to confirm successful creation
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchEffort entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchEffort entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchEffort entity)
    {
        // The row is keyed on parent and effort name, so it is replaced rather than changed.
        RemoveStoredRow(entity);
        TObjectEffort forUpdate = entity.Push();
        // The whole row is rewritten, and a renamed effort will only be found by a delete that
        // uses the new name.
        _dbContext.ElementEfforts.Add(forUpdate);

        // Save changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously deletes an EntArchEffort entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchEffort entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchEffort entity)
    {
        // Execute the delete operation based on the entity's parent ID and effort name
        int res = await _dbContext.ElementEfforts
            .Where(x => x.ObjectID == entity.ParentId && x.Effort == entity.Name)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }



    /// <summary>
    /// Asynchronously creates a new EntArchMetric entity in the repository using Entity Framework.
    /// This method converts the entity to its database representation and adds it to the ElementMetrics collection. It then saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchMetric entity to create in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> CreateAsync(EntArchMetric entity)
    {
        // Metrics are deleted by parent and metric name, so repeated names under one element are
        // all removed by a single delete.
        var put = entity.Put();
        // The row is queued as Added and written on the save below.
        _dbContext.ElementMetrics.Add(put);
        entity.Self = put;

        // Save changes to the database post entity addition
        int result = await _dbContext.SaveChangesAsync();

        // Check if any rows were affected to confirm successful creation
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously updates an existing EntArchMetric entity in the repository using Entity Framework.
    /// This method marks the entity as modified in the context and saves the changes to the database.
    /// </summary>
    /// <param name="entity">The EntArchMetric entity to update in the repository.</param>
    /// <returns>Task representing the asynchronous operation. Returns an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> UpdateAsync(EntArchMetric entity)
    {
        // The row is keyed on parent and metric name, so it is replaced rather than changed.
        RemoveStoredRow(entity);
        TObjectMetrics forUpdate = entity.Push();
        // Every column is rewritten from the pushed values, including the metric name used for
        // deletion.
        _dbContext.ElementMetrics.Add(forUpdate);

        // Save changes to the database
        int result = await _dbContext.SaveChangesAsync();

        // If no rows were affected, return an error message
        if (result == 0)
            return "No changes were made to the database!";

        return null; // Success indication
    }
    /// <summary>
    /// Asynchronously deletes an EntArchMetric entity from the repository using Entity Framework's ExecuteDeleteAsync.
    /// This method deletes the entity based on conditions and handles the scenario where the entity does not exist.
    /// </summary>
    /// <param name="entity">The EntArchMetric entity to delete from the repository.</param>
    /// <returns>Task representing the asynchronous operation, returning an error message if the operation fails, or null if it succeeds.</returns>
    public async Task<string?> DeleteAsync(EntArchMetric entity)
    {
        // Execute the delete operation based on the entity's parent ID and metric name
        int res = await _dbContext.ElementMetrics
            .Where(x => x.ObjectID == entity.ParentId && x.Metric == entity.Name)
            .ExecuteDeleteAsync();

        // Return error message if no entities are found to delete, indicating the intended entity does not exist
        return res == 0 ? $"No entity found with the given ID. {entity}" : null;
    }
}

#endregion
