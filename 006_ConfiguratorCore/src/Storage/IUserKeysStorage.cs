/*
 * Storage of UserKey records addressed by int id: list, fetch, add and delete, each wrapped in a
 * Result.
 */
#region Using Directives

using Configurator.Shared.Models;
using Configurator.Shared.Web;
using System.Collections.Concurrent;
using System.Collections.Generic;

#endregion

namespace Configurator.Core.Storage;

public interface IUserKeysStorage
{
    Result<IEnumerable<UserKey>> GetAllKeys();

    Result<UserKey> GetKey(int id);

    Result<UserKey> AddKey(UserKey key);

    Result<UserKey> DeleteKey(int id);
}
