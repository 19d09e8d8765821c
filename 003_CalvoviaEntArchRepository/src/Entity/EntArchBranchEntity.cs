using System.Text;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Have;

namespace Calvovia.EntArch.Repository.Entity;

/// <summary>
/// An intermediate entity. Can have children.
/// </summary>
public abstract class EntArchBranchEntity : EntArchTreeEntity, IHaveNameIdGuid, IPositionable
{
    #region Properties

    /// <summary>
    /// Element's unique id in the database.
    /// </summary>
    public int Id { get; set; }
    
    /// <summary>
    /// Index (x position) of the element or diagram; in EA you can sort package elements.
    /// </summary>
    public int TreePos { get; set; } = 0;


    /// <summary>
    /// GUID in the cloud lookup table.
    /// </summary>
    public string Guid { get; set; } = null!;
    
    /// <summary>
    /// EA element stereotype.
    /// </summary>
    public string? Stereotype { get; set; } = null;
    
    /// <summary>
    /// Additional notes.
    /// </summary>
    public string? Notes { get; set; } = null;

    /// <summary>
    /// Children inserted while this entity had no repository (a clone being filled). From then on
    /// the child getters answer from this list, so the clone is inserted later with the same child
    /// objects.
    /// </summary>
    protected List<EntArchWhatever>? detachedChildren;
    
    #endregion

    #region Constructors
    /// <summary>
    /// For bottom entities.
    /// </summary>
    /// <param name="parent"></param>
    protected EntArchBranchEntity(EntArchBranchEntity parent) : base(parent)
    {
    }
    
    /// <summary>
    /// For top entities.
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="self"></param>
    protected EntArchBranchEntity(IEntArchRepo repository, object self) : base(repository, self)
    {
    }

    /// <summary>
    /// For mid entities.
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="self"></param>
    /// <param name="parent"></param>
    protected EntArchBranchEntity(IEntArchRepo repository, object self, EntArchBranchEntity? parent) : base(repository, self, parent)
    {
        // Only this constructor rejects a null self; the other branch constructors pass it on
        // unchecked.
        if (self == null)
            throw new ArgumentNullException(nameof(self), "Self must be assigned.");
    }
    #endregion

    #region Methods
    /// <summary>
    /// String representation of the entity.
    /// </summary>
    /// <returns></returns>
    public override string ToString() => $"{GetType().Name["EntArch".Length..]}: {Name} ({Type}) [{Stereotype}] {Guid} <{Id}>";

    /// <summary>
    /// Presents the entity in a kind of yaml format.
    /// </summary>
    /// <param name="indentLevel"></param>
    /// <returns></returns>
    public string ToYaml(int indentLevel = 0)
    {
        // Emits the GUID as the key line and the fields below it, all built from Guid, Name, Type,
        // Stereotype and Id.
        var yaml = new StringBuilder();
        var indentSpaces = new string(' ', indentLevel * 2);
        yaml.AppendLine($"{indentSpaces}{Guid}:");
        // Field lines sit two levels deeper than the key, not one: for indentLevel 1 the key has 2
        // spaces and each field 6.
        indentSpaces = new string(' ', (indentLevel + 2) * 2);
        yaml.AppendLine($"{indentSpaces}name: {Name}");
        yaml.AppendLine($"{indentSpaces}type: {Type}");
        // A null stereotype is written as "N/A" so the line never ends with an empty value.
        yaml.AppendLine($"{indentSpaces}stereotype: {Stereotype ?? "N/A"}");
        yaml.AppendLine($"{indentSpaces}id: {Id}");
        
        return yaml.ToString();
    }

    /// <summary>
    /// Insert the element into the database, filling its GUID.
    /// Force the parent to be this, if the other is just a tree entity.
    /// </summary>
    /// <param name="entity"></param>
    /// <typeparam name="TEntity"></typeparam>
    /// <returns></returns>
    protected override Task<string?> ProtectedInsertAsync<TEntity>(TEntity entity)
    {
        // Re-parenting happens before the base insert, so the stored ParentId is this entity's Id
        // at insert time; if this entity has not been stored yet, that Id may still be 0.
        if (entity is EntArchTreeEntity eaBranch)
        {
            eaBranch.Parent = this;
        }
        if (Repository == null || detachedChildren != null && !detachedChildren.Contains(entity))
            (detachedChildren ??= []).Add(entity);
        // The base call sets the repository on the child and picks the create call by its concrete
        // type.
        return base.ProtectedInsertAsync(entity);
    }
    /// <summary>
    /// The kept children of one kind, or null when nothing was inserted while detached.
    /// </summary>
    protected IOrderedEnumerable<T>? DetachedChildren<T>() => detachedChildren?.OfType<T>().OrderBy(x => 0);
    #endregion
}
