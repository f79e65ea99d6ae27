/*
 * Manages device keywords and SIM PINs over an FtConnectionContext by building RootRequest
 * messages, each with a fresh request id, and sending them through the context's send helpers.
 * Keyword changes are first checked locally by ValidatePassword, then sent to the device as one
 * set, check or authorise request, and the result is usually re-read through GetKeywordStatus.
 * GetKeywordStatus asks for the active key and then for the auth status, and fills KeywordInfo
 * from both. Errors come back as Result values, except for an undefined SIM operation code and
 * UnlockSimCard, which throw.
 */
using EnsureThat;
using Configurator.FtCommon;
using Configurator.Shared.Communication;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Web;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.StaticResources;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Communication.ConnectionManagers.Ft;

/// <summary>
/// Holds no state except the connection context, so every status it reports comes from a new
/// request to the device.
/// </summary>
internal class FtSecurity : ISecurityManagement
{
    /// <summary>
    /// Owns the link and the request/response helpers that every operation in this class goes
    /// through.
    /// </summary>
    private readonly FtConnectionContext _connectionContext;

    public FtSecurity(FtConnectionContext connectionContext)
    {
        // Throws at construction on a null context, so later members can use it without checks.
        _connectionContext = EnsureArg.IsNotNull(connectionContext, nameof(connectionContext));
    }

    #region ISecurityManagement implementation

    /// <summary>
    /// Both keyword and repeat must be equal and match 5 to 10 ASCII letters or digits before
    /// anything is sent. On success the device is asked again for its status rather than trusting
    /// the ack. A set failure keeps its message but loses its title.
    /// </summary>
    public async Task<Result<KeywordInfo>> SetKeyword(string keyword, string keywordRepeat, ConfigurationKeyType keyNo,
        CancellationToken cancellationToken)
    {
        var validationResult = ValidatePassword(keyword, keywordRepeat);
        if (validationResult.IsFailure)
        {
            return Result.Fail<KeywordInfo>(validationResult.Error, validationResult.ErrorTitle);
        }

        // SetPasswordAsync validates the keyword again, without the repeat, before sending the
        // set-key request.
        var setResult = await SetPasswordAsync(keyword, keyNo, cancellationToken);
        if (setResult.IsFailure)
        {
            return Result.Fail<KeywordInfo>(setResult.Error);
        }

        return await GetKeywordStatus(cancellationToken);
    }

    /// <summary>
    /// Only the new keyword is checked locally. The old keyword reaches the device only on the ROOT
    /// path, through AuthorizeAsync. For any other key it is never used.
    /// </summary>
    public async Task<Result<KeywordInfo>> ChangeKeyword(string oldKeyword, string newKeyword, ConfigurationKeyType keyNo,
        CancellationToken cancellationToken)
    {
        var validationResult = ValidatePassword(newKeyword);
        if (validationResult.IsFailure)
        {
            return Result.Fail<KeywordInfo>(validationResult.Error, validationResult.ErrorTitle);
        }

        // Status is read before any link reset, and a failure here is returned unchanged.
        var keywordResult = await GetKeywordStatus(cancellationToken);
        if (keywordResult.IsFailure)
        {
            return keywordResult;
        }

        if (keyNo == ConfigurationKeyType.ROOT)
        {
            // For the root key, the link is closed and reopened before the old keyword is
            // presented, so authorisation runs on the reopened link.
            _connectionContext.Link.Close();
            await _connectionContext.Link.TryReopenAsync(cancellationToken);

            var authResult = await AuthorizeAsync(oldKeyword, cancellationToken);
            if (authResult.IsFailure)
            {
                return Result.Fail<KeywordInfo>(authResult.Error, authResult.ErrorTitle);
            }

            // The key type comes from the device's active key read earlier, not from keyNo. The
            // new keyword is passed twice, so the repeat check in SetKeyword always passes.
            return await SetKeyword(newKeyword, newKeyword, keywordResult.Value!.KeyType, cancellationToken);
        }

        return await SetKeyword(newKeyword, newKeyword, keyNo, cancellationToken);
    }

    /// <summary>
    /// Only ROOT or USER keys with a well-formed keyword are sent to the device. Anything else
    /// fails locally with a BadArguments title.
    /// </summary>
    public async Task<Result> CheckKeyword(ConfigurationKeyType keyNo, string keyword, CancellationToken cancellationToken)
    {
        Result ensureCanCheckResult = EnsureCanCheckPassword(keyNo, keyword);
        if (ensureCanCheckResult.IsFailure)
        {
            return ensureCanCheckResult;
        }

        return await CheckKeywordAsync(keyNo, keyword, cancellationToken);
    }

    /// <summary>
    /// Sends the keyword with no local format check. A rejected or failed request still ends in a
    /// success result that carries the current status, through SendRequestGetKeyWordAsync.
    /// </summary>
    public async Task<Result<KeywordInfo>> EnterKeyword(string keyword, CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecAuthorise = new CfgSecAuthoriseRequest { Key = keyword }
        };

        return await SendRequestGetKeyWordAsync(request, cancellationToken);
    }

    /// <summary>
    /// Combines two requests. Active key gives KeyType. Auth status then decides the flags: none
    /// set when no key is set, none set on a failed or Nack reply, and both IsSecured and
    /// IsAuthorized set on an ack.
    /// </summary>
    public async Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken)
    {
        Result<KeywordInfo> activeKeyResult = await ExecCfgGetActiveKey(cancellationToken);
        if (activeKeyResult.IsFailure)
        {
            return Result.Fail<KeywordInfo>(activeKeyResult.Error, Resources.DeviceConfiguration);
        }

        var keyInfo = activeKeyResult.Value!;

        // The <= comparison also treats any enum value below UNSET as unsecured, and skips the
        // second request.
        if (keyInfo.KeyType <= ConfigurationKeyType.UNSET)
        {
            // device is unsecured and unauthorized, no PIN or keyword set
            return Result.Ok(keyInfo);
        }

        var pinResult = await _connectionContext.SendRequestGetAckOrNackResponseAsync(
            new RootRequest
            {
                RequestId = CommonFt.GetNextRequestId(),
                CfgsecGetAuthStatus = new CfgSecGetAuthStatusRequest()
            }, cancellationToken);

        // A transport failure on the auth-status request is treated the same as a Nack. The status
        // is still returned as a success, with only KeyType filled.
        if (pinResult.IsFailure || pinResult.Value!.Nack is not null)
        {
            // device is secured, but unauthorized
            return Result.Ok(keyInfo);
        }

        // device is secured and authorized
        keyInfo.IsSecured = true;
        keyInfo.IsAuthorized = true;

        return Result.Ok(keyInfo);
    }

    /// <summary>
    /// Ignores target and disableLog and returns the same status as the parameterless overload.
    /// </summary>
    public async Task<Result<KeywordInfo>> GetKeywordStatus(string target, bool disableLog, CancellationToken cancellationToken)
    {
        return await GetKeywordStatus(cancellationToken);
    }

    /// <summary>
    /// Waits for a response of the DMK kind. Its Dmk field is returned as the unlock code.
    /// </summary>
    public async Task<Result<string>> GetUnlockCode(string target, bool disableLog, CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecGetDmk = new()
        };

        Result<RootResponse> result = await _connectionContext.SendRequestGetResponseAsync(request, RootResponse.ResponseOneofCase.CfgsecDmk, cancellationToken);
        if (result.IsFailure)
        {
            return Result.Fail<string>(result.Error, Resources.DeviceConfiguration);
        }

        string? unlockCode = result.Value!.CfgsecDmk?.Dmk;
        // A missing DMK message or an empty code also counts as failure, under the device
        // configuration title.
        if (string.IsNullOrEmpty(unlockCode))
        {
            return Result.Fail<string>(result.Error, Resources.DeviceConfiguration);
        }

        return Result.Ok(unlockCode);
    }

    /// <summary>
    /// Removing a key means setting it to an empty string, sent directly so ValidatePassword, which
    /// rejects empty input, is bypassed. Example: status UNSET with keyNo ROOT returns the status
    /// without sending anything, while keyNo USER still sends the request.
    /// </summary>
    public async Task<Result<KeywordInfo>> RemoveKeyword(ConfigurationKeyType keyNo, CancellationToken cancellationToken)
    {
        Result<KeywordInfo> keywordResult = await GetKeywordStatus(cancellationToken);
        if (keywordResult.IsFailure)
        {
            return keywordResult;
        }

        if (keywordResult.Value!.KeyType == ConfigurationKeyType.UNSET && keyNo != ConfigurationKeyType.USER)
        {
            return keywordResult;
        }

        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecSetKey = new CfgSecSetKeyRequest
            {
                KeyNo = (CfgSecKey)keyNo,
                Key = string.Empty
            }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<KeywordInfo>(rootResponseResult.Error, rootResponseResult.ErrorTitle);
        }

        return await GetKeywordStatus(cancellationToken);
    }

    /// <summary>
    /// The authorise result does not stop the flow. Status is read whatever the reply was, and
    /// ResultSuccess records whether the unlock request was acknowledged.
    /// </summary>
    public async Task<Result<KeywordInfo>> UnlockDevice(string code, CancellationToken cancellationToken)
    {
        var request = new RootRequest()
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecAuthorise = new()
            {
                Key = code
            }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckResponseAsync(request, cancellationToken);

        var keywordInfoResult = await GetKeywordStatus(cancellationToken);
        if (!keywordInfoResult.IsSuccess)
            return keywordInfoResult;

        var keyInfo = keywordInfoResult.Value!;
        keyInfo.ResultSuccess = !rootResponseResult.IsFailure;
        // Issues one more auth-status request on top of the one in GetKeywordStatus. It can only
        // set IsAuthorized to true.
        keyInfo = await UpdateKeywordWithPwdStatusAsync(keyInfo, cancellationToken);

        return Result.Ok(keyInfo);
    }

    /// <summary>
    /// Dispatches on operationCode to one request per SIM action. A Nack is not a failure here; it
    /// reaches the caller inside the response wrapped by SimOperationInfo. An undefined code throws
    /// ArgumentOutOfRangeException instead of returning a Result.
    /// </summary>
    public async Task<Result<SimOperationInfo>> SimPinOperation(int simId, SimPinOperationCode operationCode, string currentPin, string newPin,
        CancellationToken cancellationToken)
    {
        Result<RootResponse> rootResponseResult = operationCode switch
        {
            SimPinOperationCode.ACTIVE_SIM_SLOT => await SetActiveSimAsync(simId, cancellationToken),
            SimPinOperationCode.ENTER_PIN => await EnterSimPinAsync(simId, currentPin, cancellationToken),
            SimPinOperationCode.CHANGE_PIN => await ChangeSimPinAsync(simId, currentPin, newPin, cancellationToken),
            SimPinOperationCode.ENABLE_PIN => await SetSimPinProtectionAsync(simId, currentPin, true, cancellationToken),
            SimPinOperationCode.DISABLE_PIN => await SetSimPinProtectionAsync(simId, currentPin, false, cancellationToken),
            _ => throw new ArgumentOutOfRangeException(nameof(operationCode), operationCode,
                $"SIM PIN operation {operationCode} is not defined")
        };

        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<SimOperationInfo>(rootResponseResult.Error);
        }

        return Result.Ok(new SimOperationInfo(rootResponseResult.Value!));
    }

    /// <summary>
    /// Always throws, naming the current member, so callers must not route SIM unlocks to this
    /// class.
    /// </summary>
    public Task<Result> UnlockSimCard(string lockCode, CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName());
    }

    #endregion

    #region SimPinOperation private methods

    /// <summary>
    /// Convert.ToUInt32 throws OverflowException for a negative simId, so this and the other SIM
    /// helpers throw rather than return a failed Result on such input.
    /// </summary>
    private async Task<Result<RootResponse>> SetActiveSimAsync(int simId, CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            SimChangeActive = new()
            {
                SimId = Convert.ToUInt32(simId)
            }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckOrNackResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<RootResponse>(rootResponseResult.Error);
        }

        return Result.Ok(rootResponseResult.Value!);
    }

    /// <summary>
    /// Sends the PIN as given. No local format check is applied to SIM PINs.
    /// </summary>
    private async Task<Result<RootResponse>> EnterSimPinAsync(int simId, string pin, CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            SimPinEnter = new()
            {
                SimId = Convert.ToUInt32(simId),
                Pin = pin
            }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckOrNackResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<RootResponse>(rootResponseResult.Error);
        }

        return Result.Ok(rootResponseResult.Value!);
    }

    /// <summary>
    /// Both PINs are passed to the device unchecked, and the device decides whether the current PIN
    /// is right.
    /// </summary>
    private async Task<Result<RootResponse>> ChangeSimPinAsync(int simId, string currentPin, string newPin, CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            SimPinChange = new()
            {
                SimId = Convert.ToUInt32(simId),
                CurrentPin = currentPin,
                NewPin = newPin
            }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckOrNackResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<RootResponse>(rootResponseResult.Error);
        }

        return Result.Ok(rootResponseResult.Value!);
    }

    /// <summary>
    /// Serves both ENABLE_PIN and DISABLE_PIN. The flag chooses which, and the current PIN is sent
    /// either way.
    /// </summary>
    private async Task<Result<RootResponse>> SetSimPinProtectionAsync(int simId, string pin, bool enablePin, CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            SimPinEnable = new()
            {
                SimId = Convert.ToUInt32(simId),
                Pin = pin,
                Enable = enablePin
            }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckOrNackResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<RootResponse>(rootResponseResult.Error);
        }

        return Result.Ok(rootResponseResult.Value!);
    }

    #endregion

    #region CheckKeyword private methods

    /// <summary>
    /// Example: keyNo USER with "abc12" passes to ValidatePassword. Any key type other than ROOT or
    /// USER fails first, before the keyword is looked at.
    /// </summary>
    private static Result EnsureCanCheckPassword(ConfigurationKeyType keyNo, string keyword)
    {
        if (keyNo != ConfigurationKeyType.ROOT && keyNo != ConfigurationKeyType.USER)
        {
            return Result.Fail(Resources.InvalidPassword, Resources.BadArguments);
        }

        return ValidatePassword(keyword);
    }

    /// <summary>
    /// The check sends the check-key request with the given keyword for keyNo. An acknowledgement
    /// counts as a pass.
    /// </summary>
    private async Task<Result> CheckKeywordAsync(ConfigurationKeyType keyNo, string keyword, CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecCheckKey = new CfgSecCheckKeyRequest
            {
                KeyNo = (CfgSecKey)keyNo,
                Key = keyword
            }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            // The device error and its title are passed through unchanged, unlike AuthorizeAsync
            // and SetPasswordAsync, which replace them.
            return Result.Fail(rootResponseResult.Error, rootResponseResult.ErrorTitle);
        }

        return Result.Ok();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// On a failed or Nack reply, the current status is returned as a success instead of an error.
    /// On an ack, KeywordInfo is built from the ack response and only IsAuthorized may be added,
    /// never IsSecured.
    /// </summary>
    private async Task<Result<KeywordInfo>> SendRequestGetKeyWordAsync(RootRequest request, CancellationToken cancellationToken)
    {
        Result<RootResponse> result = await _connectionContext.SendRequestGetAckOrNackResponseAsync(request, cancellationToken);
        if (result.IsFailure || result.Value!.Nack is not null)
        {
            return await GetKeywordStatus(cancellationToken);
        }

        var keyInfo = new KeywordInfo(result.Value!);
        keyInfo = await UpdateKeywordWithPwdStatusAsync(keyInfo, cancellationToken);

        return Result.Ok(keyInfo);
    }

    /// <summary>
    /// Any send failure is replaced by the generic invalid-password message with the Configuration
    /// title, so the device's own error text is lost.
    /// </summary>
    private async Task<Result<RootResponse>> AuthorizeAsync(string password, CancellationToken cancellationToken)
    {
        Result validationResult = ValidatePassword(password);
        if (validationResult.IsFailure)
        {
            return Result.Fail<RootResponse>(validationResult.Error, validationResult.ErrorTitle);
        }

        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecAuthorise = new CfgSecAuthoriseRequest { Key = password}
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<RootResponse>(Resources.InvalidPassword, Resources.Configuration);
        }

        return rootResponseResult;
    }

    /// <summary>
    /// keyType is cast straight to CfgSecKey, so the two enums must line up value for value.
    /// </summary>
    private async Task<Result<RootResponse>> SetPasswordAsync(string password, ConfigurationKeyType keyType, CancellationToken cancellationToken)
    {
        Result validationResult = ValidatePassword(password);
        if (validationResult.IsFailure)
        {
            return Result.Fail<RootResponse>(validationResult.Error, validationResult.ErrorTitle);
        }

        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecSetKey = new CfgSecSetKeyRequest { KeyNo = (CfgSecKey)keyType, Key = password }
        };

        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetAckResponseAsync(request, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            // As in AuthorizeAsync, every device failure is reported as an invalid password.
            return Result.Fail<RootResponse>(Resources.InvalidPassword, Resources.Configuration);
        }

        return rootResponseResult;
    }

    private async Task<Result<KeywordInfo>> ExecCfgGetActiveKey(CancellationToken cancellationToken)
    {
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            CfgsecGetActiveKey = new()
        };

        // Any response other than the active key fails here, so a status read cannot succeed on a
        // Nack.
        Result<RootResponse> rootResponseResult = await _connectionContext.SendRequestGetResponseAsync(request, RootResponse.ResponseOneofCase.CfgsecActiveKey, cancellationToken);
        if (rootResponseResult.IsFailure)
        {
            return Result.Fail<KeywordInfo>(rootResponseResult.Error, rootResponseResult.ErrorTitle);
        }

        // Only the active key data is set here. The security and authorisation flags are filled
        // later by GetKeywordStatus.
        return Result.Ok(new KeywordInfo(rootResponseResult.Value!));
    }

    /// <summary>
    /// Checks run in order: not empty, equal to the repeat when one is given, then the pattern. The
    /// first EnsureArg exception is turned into a failed Result with its message. Example: "abc12"
    /// passes, while "abc", "abc_12" and an 11-character keyword fail. A null repeat skips the
    /// equality check, but an empty repeat is compared.
    /// </summary>
    private static Result ValidatePassword(string keyword, string? repeatedKeyword = null)
    {
        try
        {
            EnsureArg.IsNotEmpty(keyword, nameof(keyword));
            if (repeatedKeyword != null)
            {
                EnsureArg.IsEqualTo(keyword, repeatedKeyword, nameof(keyword));
            }

            EnsureArg.Matches(keyword, "^[a-zA-Z0-9]{5,10}$", nameof(keyword));
        }
        catch (Exception ex)
        {
            return Result.Fail(ex.Message, Resources.BadArguments);
        }

        return Result.Ok();
    }

    private async Task<KeywordInfo> UpdateKeywordWithPwdStatusAsync(KeywordInfo keyInfo, CancellationToken cancellationToken)
    {
        // Tests for UNSET exactly, whereas GetKeywordStatus also short-circuits on lower values.
        if (keyInfo.KeyType == ConfigurationKeyType.UNSET)
        {
            // device is unsecured and unauthorized, no PIN or keyword set
            return keyInfo;
        }

        var result = await _connectionContext.SendRequestGetAckOrNackResponseAsync(
            new RootRequest
            {
                RequestId = CommonFt.GetNextRequestId(),
                CfgsecGetAuthStatus = new CfgSecGetAuthStatusRequest()
            }, cancellationToken);

        // A failed request leaves IsAuthorized untouched and is not reported to the caller.
        if (result.IsFailure)
        {
            // device is secured, but unauthorized
            return keyInfo;
        }

        if (result.Value!.Nack is not null)
        {
            // device is secured, but unauthorized
            return keyInfo;
        }

        keyInfo.IsAuthorized = true;

        return keyInfo;
    }

    #endregion
}
