using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;

/// <summary>
///     Provides access to malleable operation parameter children.
/// </summary>
/// Method names follow the Get{RelationshipName}Async, per convention.
public interface IReadOperationParameterLeafs
{
    /// <summary>
    /// Reads only tagged values owned by this parameter, not those of its operation.
    /// </summary>
    Task<IEnumerable<EntArchParameterTaggedValue>> GetTaggedValuesAsync(EntArchParameter parameter);
}
