using System.Text;
using Configurator.Firmware.Update.Operators;
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Firmware.FirmwareUpdate;
using Jalterex.Firmware;
using Xunit;

namespace Configurator.Tests.ConfiguratorFirmwareUpdate;

public class ValidateVersionTests
{
    [Fact]
    public async Task A_firmware_the_device_refuses_ends_in_the_result_its_answer_names()
    {
        // 12 and 5 go into the query around the version, which is written as 03.27.07.
        var firmware = new FrameContainer(new Version(3, 27, 7), 12, 5, new byte[1], [], [], new Dictionary<string, string>(), []);
        var query = "";
        var link = new LoopbackLink(request =>
        {
            query = Encoding.ASCII.GetString(request);
            // The answer code -6 is the one expected to map to FwNotMatch.
            return Encoding.ASCII.GetBytes("<UPDQUERY>:-6\r");
        });

        var exception = await Assert.ThrowsAsync<ValidateVersionException>(() => ValidateVersionOperator.ValidateVersionAsync(link, null, firmware, CancellationToken.None));

        Assert.Equal(":cfg_updquery:12,03.27.07,5\r\n", query);
        Assert.Equal(FirmwareUpdateResultType.FwNotMatch, FirmwareUpdateResult.ConvertFromValidateVersionException(exception).Type);
    }
}
