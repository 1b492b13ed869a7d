using System;
using System.Threading.Tasks;
using Think.Data.Models;

/// <summary>
/// A server source of version-controlled data: all of it, or what changed since a version.
/// </summary>
public interface IProxy<T>
{
    Task<T> GetData(Guid? associatedId);
    Task<T> GetDataUpdates(VersionObject lastUpdated);
}
