using System.Text;
using Configurator.Core.Helpers;
using Configurator.Core.Services;
using Configurator.Core.Storage;
using Configurator.Shared.Models;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Services;

public class UserKeysTests
{
    /// <summary>
    /// Base64url as tokens use it: no '=' padding, and '-' and '_' in place of '+' and '/'.
    /// </summary>
    private static string Part(string json) =>
        Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    /// <summary>
    /// Header, claims and a fixed third part; every key built here is expected to parse with that
    /// part as it stands.
    /// </summary>
    private static string Token(string claims) => $"{Part("{\"alg\":\"RS256\"}")}.{Part(claims)}.c2lnbmF0dXJl";

    [Fact]
    public void A_key_is_parsed_to_its_type_and_stays_unverified_until_its_server_accepts_it()
    {
        var key = UserKeysHelper.ParseKey(Token("{\"type\":\"FotaApiKey\",\"exp\":4102444800}"));

        Assert.True(key.IsSuccess);
        Assert.Equal((UserKeyType.FotaApiKey, UserKeyStatus.NotVerified), (key.Value.Type, key.Value.Status));
        // This exp is already past, so the status comes out Expired instead of NotVerified.
        Assert.Equal(UserKeyStatus.Expired, UserKeysHelper.ParseKey(Token("{\"type\":\"SpecFWKey\",\"exp\":946684800}")).Value.Status);
    }

    public static TheoryData<string> MalformedKeys => new()
    {
        null, "", "not-a-key", "a..c", "a.%%%.c", Token("{}"), Token("{\"type\":\"Unknown\"}"), Token("[1]"),
    };

    [Theory]
    [MemberData(nameof(MalformedKeys))]
    public void A_malformed_key_or_one_of_no_known_type_is_refused(string keyString)
    {
        Assert.True(UserKeysHelper.ParseKey(keyString).IsFailure);
    }

    [Fact]
    public void The_service_stores_a_key_once_and_never_one_that_does_not_parse()
    {
        var file = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.json");
        try
        {
            var service = new UserKeysService(new UserKeysStorage(file));
            var token = Token("{\"type\":\"FotaApiKey\"}");

            // The Active status passed in is not kept: the key read back below is NotVerified.
            Assert.True(service.AddKey(new UserKey { Key = token, Status = UserKeyStatus.Active }).IsSuccess);
            // The same token a second time is refused as a duplicate.
            Assert.True(service.AddKey(new UserKey { Key = token }).IsFailure);
            // A type and status set on the object do not make up for a key string that does not
            // parse.
            Assert.True(service.AddKey(new UserKey { Key = "forged", Type = UserKeyType.FotaApiKey, Status = UserKeyStatus.Active }).IsFailure);

            // A second service over the same file reads what the first one wrote, and it holds
            // just one key.
            var stored = Assert.Single(new UserKeysService(new UserKeysStorage(file)).GetAllKeys().Value);
            Assert.Equal((1, UserKeyStatus.NotVerified), (stored.Id, stored.Status));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
