namespace Calvovia.EntArch.Repository.Interfaces.Have;

/// <summary>
///     Models can already have this, so it is more for models than database tables
/// </summary>
public interface IHaveGuid
{
    /// <summary>
    /// Read only here, so callers cannot change the identity through this interface.
    /// </summary>
    string Guid { get; }
}
