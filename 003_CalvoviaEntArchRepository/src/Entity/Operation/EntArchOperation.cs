using System.Collections;
using Calvovia.EntArch.Repository.Entity._Extensions;
using Calvovia.EntArch.Repository.Entity.Element;
using Calvovia.EntArch.Repository.Interfaces;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Own;

namespace Calvovia.EntArch.Repository.Entity.Operation;

///<inheritdoc cref="IOwnParameters"/>
///<inheritdoc cref="IPositionable"/>
///<inheritdoc cref="EntArchBranchEntity"/>
///<inheritdoc cref="ICloneable"/>
///<inheritdoc cref="IEnumerable{T}"/>
public class EntArchOperation : EntArchBranchEntity, ICloneable, IOwnParameters, IPositionable, IEnumerable<EntArchLeafEntity>
{
    /// <summary>
    /// Получить список атрибутов операции
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IOrderedEnumerable<EntArchParameter>> GetParametersAsync(bool force = false)
    {
        // No repository gives an empty ordered sequence; the constant OrderBy only satisfies the
        // return type, and force is unused.
        return DetachedChildren<EntArchParameter>() ?? (Repository == null
            ? Enumerable
                .Empty<EntArchParameter>()
                .OrderBy(x => 0) 
            : await Repository.GetPositionedParametersAsync(this));
    }
    
    /// <summary>
    /// Получить список постусловий операции
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<EntArchOperationPost>> GetPostConditionsAsync(bool force = false)
    {
        // No repository gives an empty array rather than throwing.
        return Repository == null
            ? Array.Empty<EntArchOperationPost>()
            : await Repository.GetPostConditionsAsync(this);
    }
    
    /// <summary>
    /// Получить список предшествующий условий операции
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<EntArchOperationPre>> GetPreConditionsAsync(bool force = false)
    {
        return Repository == null
            ? Array.Empty<EntArchOperationPre>()
            : await Repository.GetPreConditionsAsync(this);
    }
    
    /// <summary>
    /// Использовать Type т.к. без разницы
    /// </summary>
    public string ReturnType
    {
        // ReturnType is a pass-through alias of Type; setting either changes both.
        get => Type;
        set => Type = value;
    }
    
    /// <summary>
    /// Получает список TV операции
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<EntArchOperationTaggedValue>> GetTaggedValuesAsync(bool force = false)
    {
        return DetachedChildren<EntArchOperationTaggedValue>() ?? (Repository == null
            ? Array.Empty<EntArchOperationTaggedValue>()
            : await Repository.GetTaggedValuesAsync(this));
    }

    /// <summary>
    /// Loads the element that owns this operation.
    /// </summary>
    /// <returns></returns>
    /// <exception cref="InvalidOperationException"></exception>
    protected override EntArchBranchEntity GetParent()
    {
        // Unlike a package, an operation must belong to an element, so ParentId 0 is an error
        // rather than a root.
        if (ParentId == 0)
            throw new InvalidOperationException("Operation cannot have 0 in ParentId property!");
        // Blocks on the async element lookup and caches it in Parent.
        Parent = Repository.GetElementAsync(ParentId).Result;
        return Parent;
    }

    public bool IsConst { get; set; }
    public bool IsLeaf { get; set; }
    public bool IsPure { get; set; }
    public bool IsQuery { get; set; }
    public bool IsRoot { get; set; }

    /// <summary>
    /// Yes == 1, No == 0.
    /// </summary>
    public bool Abstract { get; set; } = false;
    /// <summary>
    /// Additional operation behavior information
    /// </summary>
    public string Behaviour { get; set; } = null;
    /// <summary>
    /// ID of Classifier defining this operation, if referenced
    /// </summary>
    public string Classifier { get; set; } = null;
    /// <summary>
    /// The contents of the method body implementing the Operation.
    /// </summary>
    public string Code { get; set; } = null;
    /// <summary>
    /// Operation concurrency
    /// </summary>
    public string Concurrency { get; set; } = null;
    /// <summary>
    /// The stereotype of the Operation, prefixed with the fully qualified stereotype.ProfileName
    /// </summary>
    public string FQStereotype { get; set; } = null;
    /// <summary>
    /// Whether the Operation is static or not.
    /// </summary>
    public bool IsStatic { get; set; } = false;
    /// <summary>
    /// True, if the scope of this Operation is synchronized.
    /// </summary>
    public bool IsSynchronized { get; set; } = false;
    /// <summary>
    /// Attribute contains the value of DataType[].
    /// </summary>
    public bool ReturnIsArray { get; set; } = false;
    /// <summary>
    /// Free-entry string property for modeling any system state of the Operation
    /// </summary>
    public string StateFlags { get; set; } = null;
    /// <summary>
    /// Extended stereotype description (read-only)
    /// </summary>
    public string StereotypeEx { get; set; } = null;
    /// <summary>
    /// Style property of the attribute. Reserved for use by EA.
    /// </summary>
    public string Style { get; set; } = null;
    /// <summary>
    /// Additional style information
    /// </summary>
    public string StyleEx { get; set; } = null;
    /// <summary>
    /// The set of Exceptions the Operation circulates to the calee.
    /// </summary>
    public string Throws { get; set; } = null;
    /// <summary>
    /// Scope visibility.
    /// </summary>
    public Visibility Scope { get; set; } = Visibility.Public;
    
    /// <summary>
    /// Inherits the base Parent property and adds specific code to retrieve the parent element.
    /// </summary>
    public new EntArchElement Parent
    {
        // The as-cast gives null whenever the base parent is not an EntArchElement.
        get => base.Parent as EntArchElement;
        protected set => base.Parent = value;
    }
    
    /// <summary>
    /// Сouple to the base class
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="self"></param>
    public EntArchOperation(IEntArchRepo repository = null, object self = null) 
        : base(repository, self) {}
    
    /// <summary>
    /// Сouple to the base class.
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="self"></param>
    /// <param name="parent"></param>
    public EntArchOperation(IEntArchRepo repository, object self, EntArchBranchEntity parent) 
        : base(repository, self, parent) {}

    public object Clone()
    {
        // Shallow copy; identity, repository and parent are cleared below so the clone is
        // detached.
        var self = (EntArchOperation)MemberwiseClone();
        self.Self = null;
        self.Repository = null;
        self.ParentId = 0;
        self.Parent = null;
        self.Id = 0;
        self.Guid = null;
        return self;
    }
    
    public override Task<string> UpdateAsync()
    {
        return Repository.UpdateAsync(this);
    }
    
    public async Task<string> InsertAsync(EntArchParameter entity)
    {
        return await ProtectedInsertAsync(entity);
    }

    internal async Task<string> InternalRemoveAsync(EntArchParameter entity)
    {
        return await ProtectedRemoveAsync(entity);
    }
    
    public async Task<string> InsertAsync(EntArchOperationPost entity)
    {
        return await ProtectedInsertAsync(entity);
    }

    internal async Task<string> InternalRemoveAsync(EntArchOperationPost entity)
    {
        return await ProtectedRemoveAsync(entity);
    }

    public async Task<string> InsertAsync(EntArchOperationPre entity)
    {
        return await ProtectedInsertAsync(entity);
    }
    
    internal async Task<string> InternalRemoveAsync(EntArchOperationPre entity)
    {
        return await ProtectedRemoveAsync(entity);
    }
    
    public async Task<string> InsertAsync(EntArchOperationTaggedValue entity)
    {
        return await ProtectedInsertAsync(entity);
    }

    internal async Task<string> InternalRemoveAsync(EntArchOperationTaggedValue entity)
    {
        return await ProtectedRemoveAsync(entity);
    }
    
    public override Task<string> DeleteAsync()
    {
        // An operation can only be removed through its owning element, so a missing Parent throws.
        return Parent switch
        {
            null => throw new InvalidOperationException($"Parent cannot be null!"),
            _ => Parent.InternalRemoveAsync(this)
        };
    }

    public IEnumerator<EntArchLeafEntity> GetEnumerator()
    {
        // Only parameters are enumerated, loaded synchronously through .Result; conditions and
        // tagged values are left out.
        foreach (var parameter in GetParametersAsync().Result)
            yield return parameter;
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
