/*
 * Reads device status through the FT protocol. A method builds a `RootRequest` with a fresh
 * request id and the `STParameterGroup` values it needs, then sends it through the shared
 * `FtConnectionContext`, expecting an `StReadParams` response. From the returned parameters it
 * drops those with no case set, keys the rest by their oneof case, and hands that dictionary to a
 * mapper that builds the result model. The extended status read asks for device info, GNSS, modem
 * and IO groups; the SIM security read asks for the modem group only. The UART boot-mode query
 * answers locally without contacting the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Models.DeviceStatusMappers;
using Configurator.Firmware.Update.Reader;
using Configurator.FtCommon;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Conventions;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using EnsureThat;
using Jalterex.Tms.ProtoMessages;
using STParameterGroup = Jalterex.Tms.ProtoMessages.STParameterGroup;

namespace Configurator.Core.Communication.ConnectionManagers.Ft;

internal class FtStatus : IStatusManagement
{
    /// <summary>
    /// Carries every request to the device and returns the response matched to the expected oneof
    /// case.
    /// </summary>
    private readonly FtConnectionContext _connectionContext;

    public FtStatus(FtConnectionContext connectionContext)
    {
        _connectionContext = EnsureArg6.IsNotNull(connectionContext, null, nameof(connectionContext));
    }

    public Task<Result<CommonDeviceStatus>> GetInternalDeviceStatusAsync(CancellationToken cancellationToken)
        => GetExtendedDeviceStatusAsync(ExtendedStatusDataGroups.Everything, cancellationToken);

    public async Task<Result<CommonDeviceStatus>> GetExtendedDeviceStatusAsync(
        ExtendedStatusDataGroups extendedStatusDataGroup, CancellationToken cancellationToken)
    {
        // Each call takes a new id from `CommonFt.GetNextRequestId`, and the same four parameter
        // groups are requested on every call.
        RootRequest request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            StReadParams = new STReadParametersRequest
            {
                Groups =
                {
                    new List<STParameterGroup>
                    {
                        STParameterGroup.StgroupDeviceInfo,
                        STParameterGroup.StgroupGnss,
                        STParameterGroup.StgroupModem,
                        STParameterGroup.StgroupIoElements
                    }
                }
            }
        };

        // A failed send or a missing `StReadParams` response comes back as a failure, and its
        // error is passed on unchanged as a `CommonDeviceStatus` failure.
        Result<RootResponse> getResponseResult =
            await _connectionContext.SendRequestGetResponseAsync(request,
                RootResponse.ResponseOneofCase.StReadParams, cancellationToken);
        if (getResponseResult.IsFailure)
        {
            return Result.Fail<CommonDeviceStatus>(getResponseResult.Error);
        }

        // Parameters with no value set (`None`) are skipped. Keying by case means two parameters
        // with the same case would make `ToDictionary` throw `ArgumentException` instead of
        // returning a failed `Result`.
        IDictionary<STParameter.ParamOneofCase, STParameter> statusParameters = getResponseResult.Value.StReadParams.Params
            .Where(param => param.ParamCase != STParameter.ParamOneofCase.None)
            .ToDictionary(responseValue => responseValue.ParamCase, responseValue => responseValue);

        // `FtStatusMapper` builds the whole status model from the case-keyed dictionary, so any
        // parameter the mapper needs must be in one of the four groups requested above.
        return Result.Ok<CommonDeviceStatus>(FtStatusMapper.Map(statusParameters));
    }

    public async Task<Result<SimSecurityStatus>> GetSimSecurityStatusAsync(CancellationToken cancellationToken)
    {
        // Only the modem group is requested here, so the dictionary passed to the mapper holds
        // only modem parameters.
        RootRequest request = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            StReadParams = new STReadParametersRequest
            {
                Groups =
                {
                    STParameterGroup.StgroupModem,
                }
            }
        };

        Result<RootResponse> getResponseResult =
            await _connectionContext.SendRequestGetResponseAsync(request,
                RootResponse.ResponseOneofCase.StReadParams, cancellationToken);
        if (getResponseResult.IsFailure)
        {
            return Result.Fail<SimSecurityStatus>(getResponseResult.Error);
        }

        // As in the extended status read, parameters with no value set are dropped before keying
        // by case.
        IDictionary<STParameter.ParamOneofCase, STParameter> statusParameters = getResponseResult.Value.StReadParams.Params
            .Where(param => param.ParamCase != STParameter.ParamOneofCase.None)
            .ToDictionary(responseValue => responseValue.ParamCase, responseValue => responseValue);

        // A new `FtSimSecurityStatusMapper` is created on each call to turn the modem parameters
        // into the SIM security status.
        return Result.Ok<SimSecurityStatus>(new FtSimSecurityStatusMapper().Map(statusParameters));
    }

    public Task<Result<List<ResponseValueT<uint, StatusData>>>> GetIoDeviceStatus(
        CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(GetIoDeviceStatus)));
    }

    public Task<Result<List<ResponseValueT<uint, StatusData>>>> GetLvcanDeviceStatus(
        CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(GetLvcanDeviceStatus)));
    }

    public Task<Result<ResponseValueT<uint, StatusData>>> GetSingleStatusParameter(ushort parameterId,
        CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(GetSingleStatusParameter)));
    }

    public Task<Result<List<ResponseValueT<uint, StatusData>>>> GetObdDeviceStatus(
        CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(GetObdDeviceStatus)));
    }

    public Task<Result<UartBootModeStatusType>> GetUartBootModeStatus(CancellationToken cancellationToken)
    {
        // No request is sent; the result is always `Ok` with `Unknown`, already completed.
        return Task.FromResult(Result.Ok(UartBootModeStatusType.Unknown));
    }

    public Task<Result> ResetReceivedData(CancellationToken token)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(ResetReceivedData)));
    }

    public Task<Result> ResetReceivedSms(CancellationToken token)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(ResetReceivedSms)));
    }

    public Task<Result> ResetSentData(CancellationToken cancellationToken)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(ResetSentData)));
    }

    public Task<Result> ResetSentSms(CancellationToken token)
    {
        throw new NotImplementedException(CommonFt.GetCurrentMemberName(nameof(ResetSentSms)));
    }
}
