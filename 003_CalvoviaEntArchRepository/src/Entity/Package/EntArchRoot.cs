using Calvovia.EntArch.Repository.Interfaces.EntArchRepo;

namespace Calvovia.EntArch.Repository.Entity.Package;

/// <summary>
/// Обозначает между корнем проекта и всеми остальными пакетами
/// </summary>
/// <param name="repository"></param>
/// <param name="self"></param>
public class EntArchRoot(IEntArchRepo repository, object self)
    : EntArchPackage(repository, self, new EntArchPackage(repository, self, null))
{
    /// <summary>
    /// Formats as "/:" + Name + "[]" + "{" + Guid + "}"; the doubled braces emit literal braces
    /// around the Guid.
    /// </summary>
    public override string ToString() => $"/:{Name}[]{{{Guid}}}";
}
