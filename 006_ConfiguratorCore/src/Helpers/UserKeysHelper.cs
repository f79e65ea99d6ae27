using System.Text;
using System.Text.Json;
using Configurator.Shared.Models;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Helpers;

/// <summary>
/// A user key is a signed token of three dot separated base64url parts: header, claims and
/// signature. The claims name the key's type ("type") and may give its expiry ("exp", Unix
/// seconds). The signature is checked only by the server that accepts the key, so a parsed key is
/// at best NotVerified here, or Expired once its expiry has passed.
/// </summary>
public static class UserKeysHelper
{
    public static Result<UserKey> ParseKey(string keyString)
    {
        var parts = keyString?.Trim().Split('.');
        if (parts is not { Length: 3 } || parts.Any(string.IsNullOrEmpty))
        {
            return Result.Fail<UserKey>(Resources.InvalidUserKey);
        }

        try
        {
            using var claims = JsonDocument.Parse(FromBase64Url(parts[1]));
            var root = claims.RootElement;
            if (!root.TryGetProperty("type", out var type)
                || !Enum.TryParse<UserKeyType>(type.GetString(), true, out var keyType)
                || keyType == UserKeyType.Unknown)
            {
                return Result.Fail<UserKey>(Resources.InvalidUserKey);
            }

            var expired = root.TryGetProperty("exp", out var exp)
                && DateTimeOffset.FromUnixTimeSeconds(exp.GetInt64()) < DateTimeOffset.UtcNow;

            return Result.Ok(new UserKey
            {
                Key = string.Join('.', parts),
                Type = keyType,
                Status = expired ? UserKeyStatus.Expired : UserKeyStatus.NotVerified,
            });
        }
        catch (Exception ex) when (ex is FormatException or JsonException or InvalidOperationException or ArgumentOutOfRangeException)
        {
            return Result.Fail<UserKey>(Resources.InvalidUserKey);
        }
    }

    private static string FromBase64Url(string value)
    {
        var base64 = value.Replace('-', '+').Replace('_', '/');
        base64 = base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '=');
        return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
    }
}
