/*
 * Reads, writes and commits device parameters over an FT connection by exchanging protobuf
 * RootRequest messages through the shared FtConnectionContext. Reading flattens the multipart
 * GetParam replies into id/value strings and also stores them on the context's current device.
 * Storing converts changed parameters to CfgParameter, drops those without a value, splits the
 * rest into size-bounded SetParams messages and sends them in order, collecting failures and
 * acknowledged counts. A SaveParams request is sent only when every message succeeded with no
 * failed parameter. Reset sends a single ResetParams request that needs an Ack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Helpers;
using Configurator.FtCommon;
using Configurator.LayoutModels.Enums;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Communication;
using Configurator.Shared.Device;
using Configurator.Shared.Publishing;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using EnsureThat;
using NLog;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Communication.ConnectionManagers.Ft;

internal class FtConfiguration : IConfigurationManagement
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Upper bound on the serialized size of each SetParams RootRequest, handed to the splitter in
    /// StoreConfigurationAsync, so one large change set becomes several requests.
    /// </summary>
    private const int MaxProtobufMessageSize = 512;

    private readonly FtConnectionContext _connectionContext;
    /// <summary>
    /// Read once in the constructor so every log line of this instance carries the same link
    /// address prefix.
    /// </summary>
    private readonly string _linkAddress;

    public FtConfiguration(FtConnectionContext connectionContext)
    {
        _connectionContext = EnsureArg6.IsNotNull(connectionContext);
        _linkAddress = _connectionContext.Link.Address;
    }

    /// <inheritdoc />
    public async Task<Result<List<ResponseValueT<string, string>>>> ReadConfigurationAsync(CancellationToken ct)
    {
        Log.Info($"({_linkAddress}) Reading parameters from FT device.");
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            GetTable = new GetParametersTableRequest(),
        };

        Log.Debug(()=> $"{nameof(request.RequestId)}={request.RequestId}: Sending {nameof(GetParametersTableRequest)}.");

        // The multipart call gathers every GetParam part for this request id; any transport or
        // response failure is passed on unchanged and leaves CurrentDevice.ParameterResponses
        // untouched.
        var requestResult = await _connectionContext.SendRequestGetMultipartResponseAsync(request, RootResponse.ResponseOneofCase.GetParam, ct);
        if (requestResult.IsFailure)
        {
            return Result.Fail<List<ResponseValueT<string, string>>>(requestResult.Error);
        }

        var receivedParameters = requestResult.Value
            .SelectMany(resp => resp.GetParam.Params)
            .ToList();

        Log.Debug(()=> $"({_linkAddress}) {nameof(request.RequestId)}={request.RequestId}: Received {receivedParameters.Count} parameters.");

        // Order follows the device's replies. GetValueAsString throws for a parameter whose value
        // is missing or a ByteVal, so such a reply surfaces as an exception rather than a failed
        // Result.
        var resultList = receivedParameters
            .Select(param => new ResponseValueT<string, string>(param.Id.ToString(), GetValueAsString(param)))
            .ToList();

        // Keeps the values as strings keyed by id on the current device; ToDictionary throws if
        // the device reports the same id twice.
        _connectionContext.CurrentDevice.ParameterResponses = receivedParameters
            .ToDictionary(respVal => respVal.Id.ToString(), respVal => GetValueAsString(respVal));

        return Result.Ok(resultList);
    }

    /// <inheritdoc />
    public async Task<Result> ResetToDefaultAsync(CancellationToken ct)
    {
        Log.Info($"({_linkAddress}) Reseting FT device parameters to defaults.");
        var request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            ResetParams = new ResetParametersRequest()
        };

        // Success needs an Ack; the response content beyond that is not inspected.
        var sendAckResult = await _connectionContext.SendRequestGetResponseAsync(request, RootResponse.ResponseOneofCase.Ack, ct);
        if (sendAckResult.IsFailure)
        {
            return Result.Fail(sendAckResult.Error);
        }

        return Result.Ok();
    }

    /// <summary>
    /// A non-empty result from any SetParams reply makes the method fail with the serialized
    /// failures and skips SaveParams. A transport failure stops the loop, so later chunks and
    /// SaveParams are not sent.
    /// </summary>
    public async Task<Result> StoreConfigurationAsync(List<ParameterObjectWithType> changedParameters, IDeviceFeatures deviceFeatures, CancellationToken ct)
    {
        Log.Info($"({_linkAddress}) Saving {changedParameters.Count} parameters to FT device.");

        // ToCfgParameter leaves ValueCase at None for unparsable values and unsupported types, so
        // this filter silently drops them. For example, an Int16 with value "70000" is not stored.
        var allParametersToStore = changedParameters
            .Select(ToCfgParameter)
            .Where(cfgParam => cfgParam.ValueCase != CfgParameter.ValueOneofCase.None)
            .ToArray();

        if (!allParametersToStore.Any()) // same as (allParametersToStore.Length == 0)
        {
            Log.Error($"({_linkAddress}) There are no parameters to store.");
            return Result.Ok(); // success, because no parameters to store means that there is no error
        }

        // The factory is called once per chunk, so each SetParams message gets its own request id
        // from CommonFt.GetNextRequestId.
        var messagesToSend = ProtobufHelpers.SplitToMultipleMessagesByMaxSerializedSize(
                () => new RootRequest { RequestId = CommonFt.GetNextRequestId(), SetParams = new SetParametersRequest() },
                rootRequest => rootRequest.SetParams.Params,
                allParametersToStore,
                MaxProtobufMessageSize)
            .ToArray();

        Log.Info($"({_linkAddress}) {allParametersToStore.Length} parameters will be saved using {messagesToSend.Length} {nameof(RootRequest.SetParams)} command(s).");

        // A lookup rather than a dictionary, so duplicate ids in the change list do not throw.
        // Keys are cast to ulong to match the SetParamFail.Id type used in GetFailedParams.
        var paramsLookup = changedParameters.ToLookup(x => (ulong)x.Id);
        var failedCollection = new List<ParamFail>(); // amount of failed params is probably smaller than amount of responses
        // Running total of the NumAcked counts reported by every SetParams reply. It is compared
        // with the number of filtered parameters when SaveParams fails.
        var numAcked = 0UL;
        foreach (var request in messagesToSend)
        {
            var requestResult = await _connectionContext.SendRequestGetResponseAsync(request, RootResponse.ResponseOneofCase.SetParam, ct);
            if (requestResult.IsFailure)
            {
                Log.Error($"({_linkAddress}) Failed to store parameters to the device: {requestResult.Error}");
                return Result.Fail(requestResult.Error);
            }

            // Failures from every chunk are collected before deciding, so one failing chunk does
            // not stop the remaining chunks from being sent.
            numAcked = ManageSetParamResponse(paramsLookup, requestResult, numAcked, failedCollection);
        }

        if (failedCollection.Count > 0)
        {
            // The failure text is the JSON of all ParamFail entries, serialized with
            // PublishingSettings.JsonOptions.
            return Result.Fail(JsonSerializer.Serialize(failedCollection, PublishingSettings.JsonOptions));
        }

        var saveRequest = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            SaveParams = new SaveParametersRequest(),
        };

        var sendAckResult = await _connectionContext.SendRequestGetAckResponseAsync(saveRequest, ct);
        if (sendAckResult.IsFailure)
        {
            // The failure message depends on whether every sent parameter was acknowledged.
            return Result.Fail(GetSendFailMessage(sendAckResult, allParametersToStore, numAcked));
        }

        return Result.Ok();
    }

    /// <summary>
    /// Returns the device error as is when every filtered parameter was acknowledged; otherwise it
    /// formats the acknowledged and total counts. For example, 7 acknowledged of 10 sent gives
    /// SavedNotAllParametersToDeviceFmt1 with 7 and 10. The total is the filtered count, not the
    /// size of the change list.
    /// </summary>
    private string GetSendFailMessage(Result<RootResponse> saveResponseResult, CfgParameter[] allParametersToStore, ulong numAcked)
    {
        Log.Error($"({_linkAddress}) Failed to save parameters to the device: {saveResponseResult.Error}");
        var numParams = (ulong)allParametersToStore.Length;
        if (numAcked == numParams)
        {
            return saveResponseResult.Error;
        }

        return string.Format(Resources.SavedNotAllParametersToDeviceFmt1, numAcked, numParams);
    }

    /// <summary>
    /// Reads responseResult.Value without checking it, so it is only called after the caller has
    /// seen a successful result. It appends failures to the caller's list and returns the updated
    /// running total.
    /// </summary>
    private static ulong ManageSetParamResponse(
        ILookup<ulong, ParameterObjectWithType> paramsLookup,
        Result<RootResponse> responseResult,
        ulong numAcked,
        [System.Diagnostics.CodeAnalysis.NotNull] List<ParamFail> failedCollection)
    {
        EnsureArg6.IsNotNull(failedCollection);

        var failedParams = GetFailedParams(responseResult.Value.SetParam.FailedParams, paramsLookup).ToArray();
        if (failedParams.Any())
        {
            failedCollection.AddRange(failedParams);
        }

        numAcked += responseResult.Value.SetParam.NumAcked;
        return numAcked;
    }

    /// <summary>
    /// For each failure, GroupJoin finds the lookup groups with the same id and joins their values
    /// with commas. For example, failure id 5 with a changed value "100" gives ParamFail(5, reason,
    /// "100"). An id the lookup lacks yields an empty group and so an empty value string.
    /// </summary>
    private static IEnumerable<ParamFail> GetFailedParams(Google.Protobuf.Collections.RepeatedField<SetParamFail> failedParams, ILookup<ulong, ParameterObjectWithType> paramsLookup)
    {
        if (failedParams.Count <= 0)
        {
            return Enumerable.Empty<ParamFail>();
        }

        return failedParams.GroupJoin(
            paramsLookup,
            f => f.Id,
            p => p.Key,
            (f, p) => new ParamFail(f.Id, LocalizeFailReason(f.FailReason),
                p == null ? string.Empty : string.Join(',', p.SelectMany(x => x.Select(y => y.Value)))));
    }

    /// <summary>
    /// The device sends the reason as an int. The four named reasons map to localized resources;
    /// any other code is shown through ErrorCodeFmt with the raw number.
    /// </summary>
    private static string LocalizeFailReason(int failReason)
    {
        var failReasonAsEnum = (SetParamFail.Types.SetParamFailReason)failReason;
        return failReasonAsEnum switch
        {
            SetParamFail.Types.SetParamFailReason.ParamDoesNotExist => Resources.ParamDoesNotExist,
            SetParamFail.Types.SetParamFailReason.ParamOutOfBounds => Resources.ParamOutOfBounds,
            SetParamFail.Types.SetParamFailReason.ParamValueNotPresent => Resources.ParamValueNotPresent,
            SetParamFail.Types.SetParamFailReason.ParamTypeNotSupported => Resources.ParamTypeNotSupported,
            _ => string.Format(Resources.ErrorCodeFmt, failReason)
        };
    }

    /// <summary>
    /// Converts <see cref="ParameterObjectWithType"/> to <see cref="CfgParameter"/>.
    /// </summary>
    internal static CfgParameter ToCfgParameter(ParameterObjectWithType param)
    {
        // Only Id is set here. The value oneof stays None unless a branch below parses
        // successfully, and callers rely on that None to skip the parameter.
        var cfgParam = new CfgParameter { Id = (ulong)param.Id };

        bool isParseSuccessful = false;
        switch (param.ParameterType)
        {
            case ParameterType.String:
                cfgParam.StrVal = param.Value;
                isParseSuccessful = true;
                break;
            case ParameterType.Int32:
                // NumberStyles.Integer with the invariant culture accepts surrounding whitespace
                // and a leading sign but no group separators, so " -5 " parses and "1,000" does
                // not.
                if (int.TryParse(param.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var asInt32))
                {
                    cfgParam.IntVal = asInt32;
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.UInt32:
                if (uint.TryParse(param.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var asUInt32))
                {
                    // Every integer type widens into the single IntVal field.
                    cfgParam.IntVal = asUInt32;
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.Int16:
                if (short.TryParse(param.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var asInt16))
                {
                    cfgParam.IntVal = asInt16;
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.UInt16:
                if (ushort.TryParse(param.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var asUInt16))
                {
                    cfgParam.IntVal = asUInt16;
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.Int64:
                if (long.TryParse(param.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var asInt64))
                {
                    cfgParam.IntVal = asInt64;
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.UInt64:
                if (ulong.TryParse(param.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var asUInt64))
                {
                    // Unchecked by default, values above long.MaxValue wrap negative; for example
                    // ulong.MaxValue is sent as -1.
                    cfgParam.IntVal = (long)asUInt64; // server accepts all IntVal as long, so we cast it to long
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.Byte:
                if (byte.TryParse(param.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var asByte))
                {
                    cfgParam.IntVal = asByte;
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.Single:
                // NumberStyles.Float accepts a decimal point and exponent. The invariant culture
                // makes "1,5" fail. Widening float to double can add digits, e.g. 0.1f becomes
                // 0.100000001490116.
                if (float.TryParse(param.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var asSingle))
                {
                    cfgParam.DoubleVal = asSingle;
                    isParseSuccessful = true;
                }
                break;
            case ParameterType.Double:
                if (double.TryParse(param.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var asDouble))
                {
                    cfgParam.DoubleVal = asDouble;
                    isParseSuccessful = true;
                }
                break;
            default:
                // Unsupported types return early with no value set, so the parse-failure log below
                // is not written for them.
                Log.Error($"Conversion from parameter type `{param.ParameterType}` is not implemented. " +
                          $"Parameter Id={param.Id}");
                return cfgParam;
        }

        // A failed parse is logged but still returns the parameter without a value, leaving the
        // filtering to the caller.
        if (!isParseSuccessful)
        {
            Log.Error($"Failed to parse value `{param.Value}` as parameter type `{param.ParameterType}`. " +
                      $"Parameter Id={param.Id}");
        }

        return cfgParam;
    }

    /// <summary>
    /// Turns a device value into the string form used by the read path, with invariant formatting
    /// for numbers. ByteVal and a missing value both throw instead of returning a string.
    /// </summary>
    internal static string GetValueAsString(CfgParameter param)
    {
        return param.ValueCase switch
        {
            CfgParameter.ValueOneofCase.IntVal => param.IntVal.ToString(CultureInfo.InvariantCulture),
            CfgParameter.ValueOneofCase.StrVal => param.StrVal,
            CfgParameter.ValueOneofCase.DoubleVal =>  param.DoubleVal.ToString(CultureInfo.InvariantCulture),
            CfgParameter.ValueOneofCase.ByteVal => throw new NotImplementedException("ByteVal type is not yet implemented."),
            _ => throw new ArgumentOutOfRangeException(nameof(param), $"Unknown param.ValueCase value: {param.ValueCase}")
        };
    }
}
