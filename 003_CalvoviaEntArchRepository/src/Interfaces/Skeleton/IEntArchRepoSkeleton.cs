/*
 * Five parameterless async loads, each returning a list of one record type from the EF.Core
 * namespace: Pck, Elm, Dia, Att or Opr.
 */
using Calvovia.EntArch.Repository.Repository.EF.Core;

namespace Calvovia.EntArch.Repository.Interfaces.Skeleton;

public interface IEntArchRepoSkeleton
{
    Task<List<Pck>> SkeletonPackagesAsync();
    Task<List<Elm>> SkeletonElementsAsync();
    Task<List<Dia>> SkeletonDiagramsAsync();
    Task<List<Att>> SkeletonAttributesAsync();
    Task<List<Opr>> SkeletonOperationsAsync();
}
