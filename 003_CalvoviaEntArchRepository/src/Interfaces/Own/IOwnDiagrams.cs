using System.Runtime.InteropServices;
using Calvovia.EntArch.Repository.Entity.Diagram;

namespace Calvovia.EntArch.Repository.Interfaces.Own;

// ReSharper disable once InconsistentNaming
[ComVisible(false)]
public interface IOwnDiagrams : IOwnEntity<EntArchDiagram>
{
    /// <summary>
    ///     This operation gets all diagrams from the database that are directly owned by this IOwnEntity.
    /// </summary>
    /// <param name="force">Forces the operation to get them again from the database (default = false).</param>
    Task<IOrderedEnumerable<EntArchDiagram>> GetDiagramsAsync(bool force = false);
}
