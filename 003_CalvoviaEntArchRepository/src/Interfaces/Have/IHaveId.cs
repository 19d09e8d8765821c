namespace Calvovia.EntArch.Repository.Interfaces.Have;

/// <summary>
///     Models will not get this, because this is a database thing
/// </summary>
public interface IHaveId
{
    /// <summary>
    /// Read only here, so callers cannot change the identity through this interface.
    /// </summary>
    int Id { get; }
}
