using System.IO;
using System.Text.Json;
using Configurator.Shared.Models;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Storage;

/// <summary>
/// Keeps the keys in one JSON file, written again after each change. Ids count up from 1 and are
/// not reused while the file holds a higher one.
/// </summary>
public class UserKeysStorage : IUserKeysStorage
{
    private readonly string _filePath;
    private readonly object _lock = new();
    private List<UserKey> _keys;

    public UserKeysStorage(string filePath)
    {
        _filePath = filePath;
    }

    public Result<IEnumerable<UserKey>> GetAllKeys()
    {
        lock (_lock)
        {
            // Returns a copy, so callers enumerate outside the lock while keys are added or
            // removed.
            return Result.Ok<IEnumerable<UserKey>>(Keys.ToList());
        }
    }

    public Result<UserKey> GetKey(int id)
    {
        lock (_lock)
        {
            var key = Keys.FirstOrDefault(k => k.Id == id);
            return key is null ? Result.Fail<UserKey>(Resources.ResourceNotFound) : Result.Ok(key);
        }
    }

    public Result<UserKey> AddKey(UserKey key)
    {
        lock (_lock)
        {
            // One above the highest id present. Ids 1, 2 and 5 give 6, and an empty list gives 1.
            // Deleting the highest key frees its id for the next add.
            key.Id = Keys.Count == 0 ? 1 : Keys.Max(k => k.Id) + 1;
            Keys.Add(key);
            Save();
            return Result.Ok(key);
        }
    }

    public Result<UserKey> DeleteKey(int id)
    {
        lock (_lock)
        {
            var key = Keys.FirstOrDefault(k => k.Id == id);
            if (key is null)
            {
                return Result.Fail<UserKey>(Resources.ResourceNotFound);
            }

            Keys.Remove(key);
            Save();
            return Result.Ok(key);
        }
    }

    /// <summary>
    /// Loaded on first use; every use is inside the lock. A missing file, or JSON that reads as
    /// null, starts an empty list.
    /// </summary>
    private List<UserKey> Keys => _keys ??= File.Exists(_filePath)
        ? JsonSerializer.Deserialize<List<UserKey>>(File.ReadAllText(_filePath)) ?? new List<UserKey>()
        : new List<UserKey>();

    private void Save()
    {
        // Creates the folder before the first write.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filePath))!);
        File.WriteAllText(_filePath, JsonSerializer.Serialize(_keys));
    }
}
