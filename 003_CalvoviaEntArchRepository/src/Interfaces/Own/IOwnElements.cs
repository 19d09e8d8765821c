using System.Runtime.InteropServices;
using Calvovia.EntArch.Repository.Entity.Element;

namespace Calvovia.EntArch.Repository.Interfaces.Own;

// ReSharper disable once InconsistentNaming
[ComVisible(false)]
public interface IOwnElements : IOwnEntity<EntArchElement>
{
    /// <summary>
    ///     This operation gets all elements from the database that are directly owned by this IOwnEntity.
    /// </summary>
    /// <param name="force">Forces the operation to get them again from the database (default = false).</param>
    Task<IOrderedEnumerable<EntArchElement>> GetElementsAsync(bool force = false);
}
