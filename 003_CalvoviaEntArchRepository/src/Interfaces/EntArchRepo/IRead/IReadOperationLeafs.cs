using Calvovia.EntArch.Repository.Entity.Operation;

namespace Calvovia.EntArch.Repository.Interfaces.EntArchRepo.IRead;

/// <summary>
///     Provides access to malleable operation children.
/// </summary>
/// Method names follow the Get{RelationshipName}Async, per convention.
public interface IReadOperationLeafs
{
    /// <summary>
    /// Each call reads one relationship of the given operation; the result is a sequence, so an
    /// operation without such children gives an empty one.
    /// </summary>
    Task<IEnumerable<EntArchParameter>> GetParametersAsync(EntArchOperation operation);
    Task<IEnumerable<EntArchOperationTaggedValue>> GetTaggedValuesAsync(EntArchOperation operation);
    Task<IEnumerable<EntArchOperationPost>> GetPostConditionsAsync(EntArchOperation operation);
    Task<IEnumerable<EntArchOperationPre>> GetPreConditionsAsync(EntArchOperation operation);
}
