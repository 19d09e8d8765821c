/*
 * Forms the base of every repository entity. It holds the wrapped EA object in Self and the
 * repository link. It sends inserts and removals to the repository's typed CreateAsync or
 * DeleteAsync overload by matching the entity's runtime type. EntArchBranchEntity overrides the
 * insert helper: it sets the child's parent and records children inserted while detached, then
 * hands off here. Both helpers return null on success or when no repository is set, and otherwise
 * the repository's error text.
 */
using System.ComponentModel.DataAnnotations;
using Calvovia.EntArch.Repository;
using Calvovia.EntArch.Repository.Entity.Attribute;
using Calvovia.EntArch.Repository.Entity.Connector;
using Calvovia.EntArch.Repository.Entity.Diagram;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Entity.Operation;
using Calvovia.EntArch.Repository.Entity.Package;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity
{
    /// <summary>
    /// Carries no parent, name or id; those are added by EntArchTreeEntity and the branch and leaf
    /// subclasses built on it.
    /// </summary>
    public abstract class EntArchWhatever
    {
        #region Properties
        /// <summary>
        /// Reference to the underlying EA element.<br/>
        /// Cannot be the <see cref="EntArchWhatever"/> type - there is no general class to cast into EA type - use casting instead.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when attempting to set self with <see cref="EntArchWhatever"/> type.</exception>
        private object? self;
        /// <summary>
        /// Null is accepted, so an entity can exist without a wrapped EA object, as the
        /// bottom-entity constructor in EntArchTreeEntity does by passing null.
        /// </summary>
        public object? Self
        {
            get => self;
            set
            {
                // The check uses the runtime type, so an instance of any EntArchWhatever subclass
                // is rejected, not only the base type, and the field keeps its previous value when
                // the exception is thrown.
                if (value is EntArchWhatever)
                {
                    throw new ArgumentException("Cannot set Self to the EntArchWhatever type.");
                }
                // Reached for null and for any object that is not an entity; it is stored as a
                // plain object, so callers cast it back to the EA type they expect.
                self = value;
            }
        }
        
        /// <summary>
        /// Link to the repository, used for creating or updating the entity.
        /// </summary>
        public IEntArchRepo Repository { get; set; } = null!;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Both arguments may be null; a bottom entity built through EntArchTreeEntity's
        /// parent-only constructor starts with neither and receives its Repository later from its
        /// parent's insert.
        /// </summary>
        protected EntArchWhatever(IEntArchRepo? repository, object? self)
        {
            // Skipping the assignment leaves Repository at its default null, which the insert and
            // remove helpers treat as detached mode and skip the database.
            if (repository != null)
                Repository = repository;
            
            // Assigned through the property so the type check runs; passing an EntArchWhatever
            // here makes the constructor throw ArgumentException.
            Self = self;
        }
        #endregion
        
        #region Methods
        /// <summary>
        /// Insert into the database via the repository.<br/>
        /// If the current entity is being inserted, then make sure to check for database messages and fill the GUID.
        /// </summary>
        /// <param name="entity"></param>
        /// <typeparam name="TEntity"></typeparam>
        /// <returns></returns>
        protected virtual async Task<string?> ProtectedInsertAsync<TEntity>(TEntity entity)
            where TEntity : EntArchWhatever
        {
            // Copied before the null check, so a child inserted into a parent that has no
            // repository also gets a null Repository and stays detached along with it.
            entity.Repository = Repository;
            // The first arm whose type matches the entity's runtime type is taken, so arm order
            // matters if one listed type derives from another. A type not listed throws
            // NotImplementedException. A null Repository skips the match entirely and yields null
            // without touching the database.
            string? error = Repository == null ? null
                : entity switch
                {
                    EntArchPackage package => await Repository.CreateAsync(package),
                    EntArchElement element => await Repository.CreateAsync(element),
                    EntArchDiagram diagram => await Repository.CreateAsync(diagram),
                    EntArchAttribute attribute => await Repository.CreateAsync(attribute),
                    EntArchOperation operation => await Repository.CreateAsync(operation),
                    EntArchParameter parameter => await Repository.CreateAsync(parameter),
                    EntArchOperationPost post => await Repository.CreateAsync(post),
                    EntArchOperationPre pre => await Repository.CreateAsync(pre),
                    EntArchElementTaggedValue eTag => await Repository.CreateAsync(eTag),
                    EntArchAttributeTaggedValue aTag => await Repository.CreateAsync(aTag),
                    EntArchAttributeConstraint aConstraint => await Repository.CreateAsync(aConstraint),
                    EntArchOperationTaggedValue oTag => await Repository.CreateAsync(oTag),
                    EntArchParameterTaggedValue pTag => await Repository.CreateAsync(pTag),
                    EntArchConnectorTaggedValue cTag => await Repository.CreateAsync(cTag),
                    EntArchDiagramObject diaobj => await Repository.CreateAsync(diaobj),
                    EntArchDiagramLink dialink => await Repository.CreateAsync(dialink),
                    EntArchIssue issue => await Repository.CreateAsync(issue),
                    EntArchRequirement requirement => await Repository.CreateAsync(requirement),
                    EntArchElementConstraint constraint => await Repository.CreateAsync(constraint),
                    EntArchScenario scenario => await Repository.CreateAsync(scenario),
                    EntArchFile file => await Repository.CreateAsync(file),
                    EntArchEffort effort => await Repository.CreateAsync(effort),
                    EntArchMetric metric => await Repository.CreateAsync(metric),
                    EntArchRisk risk => await Repository.CreateAsync(risk),
                    EntArchResource resource => await Repository.CreateAsync(resource),
                    EntArchTest test => await Repository.CreateAsync(test),
                    EntArchConnectorConstraint connectorConstraint=> await Repository.CreateAsync(connectorConstraint),
                    _ => throw new NotImplementedException()
                };
            
            // An empty string from the repository counts as success: a returned "" falls through
            // to null, while any non-empty text is passed back unchanged as the error.
            if (!string.IsNullOrEmpty(error)) return error;

            return null;
        }
        
        /// <summary>
        /// Remove via the repository.
        /// </summary>
        /// <param name="entity"></param>
        /// <typeparam name="TEntity"></typeparam>
        /// <returns></returns>
        protected async Task<string?> ProtectedRemoveAsync<TEntity>(TEntity entity)
            where TEntity : EntArchWhatever
        {
            // With no repository, removal is skipped and null is returned.
            string? error = Repository == null ? null
                : entity switch
                {
                    EntArchPackage package => await Repository.DeleteAsync(package),
                    EntArchElement element => await Repository.DeleteAsync(element),
                    EntArchDiagram diagram => await Repository.DeleteAsync(diagram),
                    EntArchAttribute attribute => await Repository.DeleteAsync(attribute),
                    EntArchOperation operation => await Repository.DeleteAsync(operation),
                    EntArchParameter parameter => await Repository.DeleteAsync(parameter),
                    EntArchElementTaggedValue eTag => await Repository.DeleteAsync(eTag),
                    EntArchAttributeTaggedValue aTag => await Repository.DeleteAsync(aTag),
                    EntArchOperationTaggedValue oTag => await Repository.DeleteAsync(oTag),
                    EntArchParameterTaggedValue pTag => await Repository.DeleteAsync(pTag),
                    EntArchConnectorTaggedValue cTag => await Repository.DeleteAsync(cTag),
                    EntArchDiagramObject diaobj => await Repository.DeleteAsync(diaobj),
                    EntArchDiagramLink dialink => await Repository.DeleteAsync(dialink),
                    EntArchConnector connector => await Repository.DeleteAsync(connector),
                    EntArchOperationPost post => await Repository.DeleteAsync(post),
                    EntArchOperationPre pre => await Repository.DeleteAsync(pre),
                    EntArchAttributeConstraint aConstraint => await Repository.DeleteAsync(aConstraint),
                    EntArchConnectorConstraint connectorConstraint => await Repository.DeleteAsync(connectorConstraint),
                    EntArchIssue issue => await Repository.DeleteAsync(issue),
                    EntArchRequirement requirement => await Repository.DeleteAsync(requirement),
                    EntArchElementConstraint constraint => await Repository.DeleteAsync(constraint),
                    EntArchScenario scenario => await Repository.DeleteAsync(scenario),
                    EntArchFile file => await Repository.DeleteAsync(file),
                    EntArchEffort effort => await Repository.DeleteAsync(effort),
                    EntArchMetric metric => await Repository.DeleteAsync(metric),
                    EntArchRisk risk => await Repository.DeleteAsync(risk),
                    EntArchResource resource => await Repository.DeleteAsync(resource),
                    EntArchTest test => await Repository.DeleteAsync(test),
                    _ => throw new NotImplementedException()
                };
            
            // Same mapping as the insert helper, so null or "" from DeleteAsync gives null. Unlike
            // the insert helper, this one never reassigns the entity's Repository.
            if (!string.IsNullOrEmpty(error)) return error;

            return null;
        }
        
        /// <summary>
        /// Update in the database via the repository.
        /// </summary>
        /// <returns>Error string or null if no error.</returns>
        public abstract Task<string?> UpdateAsync();
        
        /// <summary>
        /// Remove from the database via the repository.
        /// </summary>
        /// <returns>Error string or null if no error.</returns>
        public abstract Task<string?> DeleteAsync();
        #endregion
    }
}
