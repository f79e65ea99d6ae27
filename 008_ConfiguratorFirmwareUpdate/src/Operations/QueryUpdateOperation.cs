/*
 * Asks the device whether the firmware described by a frame container can be applied. It reopens
 * the link if needed, sends a formatted query line and waits for a tagged numeric reply. It then
 * closes the link and maps the number to a Result. No reply within the timeout gives Timeout, and
 * a failed reopen gives Error.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

using CommunicationWrapper.LinkExtensionMethods;

using Jalterex.Firmware;

namespace Configurator.Firmware.Update.Operations;

public sealed class QueryUpdateOperation : Operation<QueryUpdateOperation.Result>
{
    /// <summary>
    /// Matches "&lt;UPDQUERY&gt;:" followed by a possibly negative integer and a CR or LF, and
    /// captures the integer as Result.
    /// </summary>
    private static readonly Regex Regex = new(@"\<UPDQUERY\>\:(?<Result>-?\d+)[\r\n]", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public enum Result
    {
        /// <summary>
        /// Timeout is -1 and Ok is 0; the remaining members follow as 1 to 4 in declaration order.
        /// </summary>
        Timeout = default(int) - 1,
        Ok = default,
        WrongDeviceId,
        WrongVersion,
        WrongSpecId,
        Error
    }

    private readonly FrameContainer _container;

    public QueryUpdateOperation(FrameContainer container)
    {
        _container = container;
    }

    public override async Task<Result> TryExecute(Communication.Base.Interfaces.ILink link, Device device, int timeout, CancellationToken cancellationToken)
    {
        if (!link.Connected)
        {
            if ((await link.TryReopenAsync(cancellationToken)).IsFailure)
            {
                return Result.Error;
            }
        }

        var query = FormatQuery(_container);
        var match = await link.ExecuteAsync($"{query}\r\n", Regex, timeout, cancellationToken);
        // The link is closed after the exchange whether or not a reply matched.
        link.Close();

        if (match is null)
        {
            return Result.Timeout;
        }

        int error = Int32.Parse(match.Groups["Result"].Value, System.Globalization.CultureInfo.InvariantCulture);

        // Device codes -5, -6 and -8 map to specific mismatches, and 0 maps to Ok. Code -7 and any
        // unlisted code both give Error.
        return error switch
        {
            -5 => Result.WrongDeviceId,
            -6 => Result.WrongVersion,
            -8 => Result.WrongSpecId,
            -7 => Result.Error,
            0 => Result.Ok,
            _ => Result.Error,
        };
    }

    private static String FormatQuery(FrameContainer container)
    {
        // Missing values fall back to version 0.0, device id -1 and spec id 0. Negative version
        // parts print as 00, so Version(1,2), whose Build is -1, formats as "01.02.00". For
        // example, device 12 with version 3.1.5 and spec 0 gives ":cfg_updquery:12,03.01.05".
        var version = container.Version ?? new Version();
        int deviceId = container.DeviceId ?? -1;
        int specId = container.SpecId ?? 0;
        var message = new StringBuilder()
                                        .Append(":cfg_updquery:")
                                        .AppendFormat("{0},", deviceId)
                                        .AppendFormat("{0:00}", version.Major > 0 ? version.Major : 0)
                                        .Append('.')
                                        .AppendFormat("{0:00}", version.Minor > 0 ? version.Minor : 0)
                                        .Append('.')
                                        .AppendFormat("{0:00}", version.Build > 0 ? version.Build : 0);
        // The spec id is appended only when it is non-zero, as ",<specId>".
        if (specId != 0)
        {
            message = message.AppendFormat(",{0}", specId);
        }

        return message.ToString();
    }
}
