namespace Calvovia.EntArch.Reconciliation.Comparators;

/// <summary>
/// Used to filter diagram nodes (not recursively), so only the desired nodes are left.
/// </summary>
public struct TreeNodeFilter {
    /// <summary>
    /// This is a mutable value type, so a copy taken by assignment or parameter passing is changed
    /// independently of the original. A default-constructed instance has every switch false, so
    /// nothing would be left visible.
    /// </summary>
    public bool ShowUnchanged, ShowChanged, ShowNew, ShowDeleted;
    public bool ShowBasicProperties, ShowSpecialProperties, ShowTechnicalProperties;
    public bool ShowElements, ShowSubElements;
    public bool ShowDiagrams, ShowSubDiagrams;
    public bool ShowPackages;
    public bool ShowRelations;
    public bool ShowAttributes, ShowOperations, ShowOtherStruct, ShowUnresolvable;
    
    /// <summary>
    /// Creates a new filter for DiagramGUIDTreeNodes. Only nodes with values 'true' in the filter will remain in the tree.
    /// </summary>
    /// <param name="showElements">Elements if parent is a package, subelements if parent is an element</param>
    /// <param name="showDiagrams">Diagrams if parent is a package, subdiagrams if parent is a diagram</param>
    public TreeNodeFilter(bool showUnchanged, bool showChanged, bool showNew, bool showDeleted,
                          bool showBasicProperties, bool showSpecialProperties, bool showTechnicalProperties,
                          bool showElements, bool showSubElements, bool showDiagrams, bool showSubDiagrams,
                          bool showPackages, bool showRelations, bool showAttributes, bool showOperations,
                          bool showOtherStruct, bool showUnresolvable) {
        // Arguments map one-to-one onto fields in declaration order. Callers pass seventeen
        // positional bools, so swapping two neighbours compiles silently.
        ShowUnchanged = showUnchanged;
        ShowChanged = showChanged;
        ShowNew = showNew;
        ShowDeleted = showDeleted;
        ShowBasicProperties = showBasicProperties;
        ShowSpecialProperties = showSpecialProperties;
        ShowTechnicalProperties = showTechnicalProperties;
        // The Sub variants are separate switches, so elements can be hidden under packages while
        // sub-elements stay visible under elements.
        ShowElements = showElements;
        ShowSubElements = showSubElements;
        ShowDiagrams = showDiagrams;
        ShowSubDiagrams = showSubDiagrams;
        ShowPackages = showPackages;
        ShowRelations = showRelations;
        ShowAttributes = showAttributes;
        ShowOperations = showOperations;
        ShowOtherStruct = showOtherStruct;
        ShowUnresolvable = showUnresolvable;
    }
}
