using Configurator.Core.Helpers;
using Configurator.Core.Storage;
using Configurator.Shared.Models;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Services;

/// <summary>
/// The user's keys. Every key is parsed again before it is stored, so a key that does not parse is
/// never kept, and statuses are worked out again on each read, so a key expires while stored.
/// Raises its event with each key added.
/// </summary>
public class UserKeysService : ServiceEvent<UserKeyEventArgs>
{
    private readonly IUserKeysStorage _storage;

    public UserKeysService(IUserKeysStorage storage)
    {
        _storage = storage;
    }

    public Result<IEnumerable<UserKey>> GetAllKeys()
    {
        var result = _storage.GetAllKeys();
        return result.IsSuccess
            ? Result.Ok(result.Value.Select(WithCurrentStatus))
            : result;
    }

    public Result<UserKey> GetKey(int id)
    {
        var result = _storage.GetKey(id);
        return result.IsSuccess ? Result.Ok(WithCurrentStatus(result.Value)) : result;
    }

    /// <summary>
    /// The first key of the type that has not expired, or none.
    /// </summary>
    public UserKey? FindUsableKey(UserKeyType type) =>
        GetAllKeys().Value?.FirstOrDefault(key => key.Type == type && key.Status is UserKeyStatus.Active or UserKeyStatus.NotVerified);

    public Result<UserKey> AddKey(UserKey key)
    {
        var parsed = UserKeysHelper.ParseKey(key?.Key);
        if (parsed.IsFailure)
        {
            return parsed;
        }

        var existing = _storage.GetAllKeys();
        if (existing.IsFailure)
        {
            return Result.Fail<UserKey>(existing.Error);
        }

        if (existing.Value.Any(k => k.Key == parsed.Value.Key))
        {
            return Result.Fail<UserKey>(Resources.UserKeyAlreadyExists);
        }

        var added = _storage.AddKey(parsed.Value);
        if (added.IsSuccess)
        {
            OnEventRaised(new UserKeyEventArgs(added.Value));
        }

        return added;
    }

    public Result DeleteKey(int id) => _storage.DeleteKey(id);

    private static UserKey WithCurrentStatus(UserKey key)
    {
        var parsed = UserKeysHelper.ParseKey(key.Key);
        key.Status = parsed.IsSuccess ? parsed.Value.Status : UserKeyStatus.Unknown;
        return key;
    }
}
