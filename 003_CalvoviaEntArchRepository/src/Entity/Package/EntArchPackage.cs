using System.Collections;
using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;
using Calvovia.EntArch.Repository.Interfaces.Own;

namespace Calvovia.EntArch.Repository.Entity.Package;

///<inheritdoc cref="IOwnPackages"/>
///<inheritdoc cref="IOwnElements"/>
///<inheritdoc cref="IOwnDiagrams"/>
///<inheritdoc cref="EntArchBranchEntity"/>
///<inheritdoc cref="ICloneable"/>
///<inheritdoc cref="IEnumerable{T}"/>
#pragma warning disable CS0108
public class EntArchPackage : EntArchBranchEntity, IEnumerable<EntArchBranchEntity>, ICloneable, IOwnPackages, IOwnElements, IOwnDiagrams
#pragma warning restore
{
    public int BatchLoad { get; set; } = 0;
    
    public int BatchSave { get; set; } = 0;

    public DateTime Created { get; set; }
    
    /// <summary>
    /// Получить список диаграм пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IOrderedEnumerable<Diagram.EntArchDiagram>> GetDiagramsAsync(bool force = false)
    {
        // A detached package, one with no repository such as a fresh clone, yields the children
        // inserted into it (else an empty ordered sequence) instead of throwing; OrderBy on a constant only satisfies the
        // IOrderedEnumerable return type. The force flag is not used.
        return DetachedChildren<Diagram.EntArchDiagram>() ?? (Repository == null
            ? Enumerable
                .Empty<Diagram.EntArchDiagram>()
                .OrderBy(x => 0)
            : await Repository.GetPositionedDiagramsAsync(this));
    }
    
    ///<summary>
    /// Получить список элементов пакета
    ///</summary>

    public async Task<IOrderedEnumerable<Element.EntArchElement>> GetElementsAsync(bool force = false)
    {
        // Same detached-package rule as diagrams: no repository gives an empty ordered list, and
        // force is ignored.
        return DetachedChildren<Element.EntArchElement>() ?? (Repository == null
            ? Enumerable
                .Empty<Element.EntArchElement>()
                .OrderBy(x => 0) 
            : await Repository.GetPositionedElementsAsync(this));
    }
    
    ///<summary>
    /// True, if the package is version-controlled.
    ///</summary>
    public bool IsControlled { get; set; }
    
    ///<summary>
    /// True, if this package is a UML Model.
    ///</summary>
    public bool IsModel { get; set; }
    /// <summary>
    /// True, if this package is a UML Namespace.
    /// </summary>
    public bool IsNamespace { get; set; }
    /// <summary>
    /// True, if this package is protected against change.
    /// </summary>
    public bool IsProtected { get; set; }
    /// <summary>
    /// True, if the object is version-controlled.
    /// </summary>
    public bool IsVersionControlled { get; set; }
    public DateTime LastLoadDate { get; set; } = DateTime.MinValue;
    public DateTime LastSaveDate { get; set; } = DateTime.MinValue;
    /// <summary>
    /// True, if package is marked for dumping. EA 5.0 or later.
    /// </summary>
    public bool LogXML { get; set; }
    
    public DateTime Modified { get; set; }
    
    /// <summary>
    /// Получить список пакетов пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IOrderedEnumerable<EntArchPackage>> GetPackagesAsync(bool force = false)
    {
        // No repository gives an empty ordered list; force is ignored here as well.
        return DetachedChildren<EntArchPackage>() ?? (Repository == null
            ? Enumerable
                .Empty<EntArchPackage>()
                .OrderBy(x => 0)
            : await Repository.GetPositionedPackagesAsync(this));
    }
    
    /// <summary>
    /// True, if the XML output should include the definition of the document type.
    /// </summary>
    public bool UseDTD { get; set; } = false;

    /// <summary>
    /// Loads the parent package, or returns null for a top-level package.
    /// </summary>
    /// <returns></returns>
    protected override EntArchBranchEntity GetParent()
    {
        // A ParentId of 0 marks a top-level package, so no lookup is made.
        if (ParentId == 0)
            return null;
        // Blocks on the async lookup with .Result, and caches the loaded package in Parent on
        // every call.
        Parent = Repository.GetPackageAsync(ParentId).Result;
        return Parent;
    }
    
    /// <summary>
    /// EAPackage alias, used for some MDG XMI 1.1 applications.
    /// </summary>
    public string Alias { get; set; } = null;
    
    /// <summary>
    /// TV source code package that contains this package.
    /// </summary>
    public string CodePath { get; set; } = null;
    
    /// <summary>
    /// Additional String information (options like ALIAS, REF, HIDDEN, etc.)
    /// </summary>
    public string Flags { get; set; } = null;
    
    /// <summary>
    /// Package owner, contains the name.
    /// </summary>
    public string Owner { get; set; } = null;
    
    /// <summary>
    /// Extended stereotype description (read-only)
    /// </summary>
    public string StereotypeEx { get; set; } = null;

    /// <summary>
    /// Specifies what UML version should be used when extracting information from this Package to generate XMI output.
    /// </summary>
    public string UMLVersion { get; set; } = null;
    
    /// <summary>
    /// Package version, free form input for user.
    /// </summary>
    public string Version { get; set; } = null;

    /// <summary>
    /// Path of the XML file for this package.
    /// </summary>
    public string XMLPath { get; set; } = null;
    
    /// <summary>
    /// The element in this package that represents the package as a whole.
    /// </summary>
    public Element.EntArchElement AssociatedElement { get; set; } = null;
    
    /// <summary>
    /// Сouple to the base class
    /// </summary>
    /// <param name="parent"></param>
    public EntArchPackage(EntArchBranchEntity parent) : base(parent) {}

    /// <summary>
    /// Сouple to the base class
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="self"></param>
    public EntArchPackage(IEntArchRepo repository = null, object self = null) : base(repository, self) {}
    
    /// <summary>
    /// Сouple to the base class
    /// </summary>
    /// <param name="repository"></param>
    /// <param name="self"></param>
    /// <param name="parent"></param>
    public EntArchPackage(IEntArchRepo repository, object self, EntArchBranchEntity parent) 
        : base(repository, self, parent) {}

    public IEnumerator<EntArchBranchEntity> GetEnumerator()
    {
        // Each child kind is loaded synchronously via .Result, one query after another, and
        // yielded in a fixed order: elements, then packages, then diagrams.
        foreach (var element in GetElementsAsync().Result)
            yield return element;
        foreach (var package in GetPackagesAsync().Result)
            yield return package;
        foreach (var diagram in GetDiagramsAsync().Result)
            yield return diagram;
    }
    
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    public object Clone()
    {
        // MemberwiseClone copies references, so AssociatedElement and other reference fields are
        // shared with the source until reassigned.
        var self = (EntArchPackage)MemberwiseClone();
        // Identity, repository binding and parent link are cleared so the copy is detached and
        // gets its own Id and Guid on insertion.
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

    public async Task<string> InsertAsync(EntArchPackage entity)
    {
        return await ProtectedInsertAsync(entity);
    }

    public async Task<string> InsertAsync(Element.EntArchElement entity)
    {
        // The element is pointed at this package before the base insert, so it is owned by this
        // package when inserted; the package and diagram overloads set nothing first.
        entity.Package = this;
        return await base.ProtectedInsertAsync(entity);
    }

    public async Task<string> InsertAsync(Diagram.EntArchDiagram entity)
    {
        return await ProtectedInsertAsync(entity);
    }

    public override Task<string> DeleteAsync()
    {
        // A package without a loaded Parent is deleted through the repository directly; otherwise
        // the parent removes it, and Parent is assumed to be an EntArchPackage, or the cast
        // throws.
        return Parent == null ? Repository.DeleteAsync(this) : ((EntArchPackage)Parent).InternalRemoveAsync(this);
    }

    internal async Task<string> InternalRemoveAsync(EntArchPackage entity)
    {
        return await ProtectedRemoveAsync(entity);
    }

    internal async Task<string> InternalRemoveAsync(Element.EntArchElement entity)
    {
        return await ProtectedRemoveAsync(entity);
    }

    internal async Task<string> InternalRemoveAsync(Diagram.EntArchDiagram entity)
    {
        return await ProtectedRemoveAsync(entity);
    }
    
    
    
        
    /// <summary>
    /// Возвращает элемент, который предоставляет собой пакет
    /// </summary>
    /// <returns></returns>
    public async Task<Element.EntArchElement> GetAssociatedElementAsync()
    {
        // A cached element is returned without a query; a null result is not cached, so a package
        // without one is looked up again on every call.
        if (AssociatedElement != null)
            return AssociatedElement;
        var element = await Repository.TryGetAssociatedElementAsync(Id);
        AssociatedElement = element;
        return element;
    }
    
        
    /// <summary>
    /// Получает список TV элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchElementTaggedValue>> GetTaggedValuesAsync(bool force = false)
    {
        // The element is loaded first; the second check on AssociatedElement reads the value that
        // call cached. Missing repository or element gives an empty array. The same pattern holds
        // for every associated-detail getter below.
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchElementTaggedValue>() 
            : await Repository.GetTaggedValuesAsync(AssociatedElement);
    }

    /// <summary>
    /// Получает список issues элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchIssue>> GetIssuesAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchIssue>() 
            : await Repository.GetIssuesAsync(AssociatedElement);
    }
    
    /// <summary>
    /// Получает список requirements элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchRequirement>> GetRequirementsAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchRequirement>() 
            : await Repository.GetRequirementsAsync(AssociatedElement);
    }
    
        
    /// <summary>
    /// Получает список constraints элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchElementConstraint>> GetConstraintsAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchElementConstraint>() 
            : await Repository.GetConstraintsAsync(AssociatedElement);
    }

    /// <summary>
    /// Получает список scenario элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchScenario>> GetScenariosAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null
            ? Array.Empty<Element.EntArchScenario>()
            : await Repository.GetScenariosAsync(AssociatedElement);
    }
    
    /// <summary>
    /// Получает список файлов элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchFile>> GetFilesAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null
            ? Array.Empty<Element.EntArchFile>() 
            : await Repository.GetFilesAsync(AssociatedElement);
    }

    /// <summary>
    /// Получает список кастомных полей элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchElementCustomProperty>> GetCustomPropertiesAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null
            ? Array.Empty<Element.EntArchElementCustomProperty>() 
            : await Repository.GetCustomPropertiesAsync(AssociatedElement);
    }
        
    /// <summary>
    /// Получает список усилий элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchEffort>> GetEffortsAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchEffort>() 
            : await Repository.GetEffortsAsync(AssociatedElement);
    }
        
    /// <summary>
    /// Получает список метрик элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchMetric>> GetMetricsAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchMetric>() 
            : await Repository.GetMetricsAsync(AssociatedElement);
    }

    /// <summary>
    /// Получает список рисков элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchRisk>> GetRisksAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchRisk>() 
            : await Repository.GetRisksAsync(AssociatedElement);
    }

    /// <summary>
    /// Получает список ресурсов элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchResource>> GetResourcesAsync(bool force = false)
    {
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchResource>() 
            : await Repository.GetResourcesAsync(AssociatedElement);
    }

    /// <summary>
    /// Получает список тестов элемента пакета
    /// </summary>
    /// <param name="force"></param>
    /// <returns></returns>
    public async Task<IEnumerable<Element.EntArchTest>> GetTestsAsync(bool force = false)
    {   
        return Repository == null || await GetAssociatedElementAsync() == null || AssociatedElement == null 
            ? Array.Empty<Element.EntArchTest>() 
            : await Repository.GetTestsAsync(AssociatedElement);
    }
}
