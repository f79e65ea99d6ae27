using System.Net.Http.Json;
using System.Text.Json;
using Configurator.Core.Bluetooth;
using Configurator.Core.Services;
using Configurator.Shared.Device;
using Configurator.Tests.ConfiguratorCore.Services;
using Tracker;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// The tracker's Bluetooth and its fuel level sensors, played by the tracker stand-in over the
/// loopback link, through the services the device controllers call; the device guide through the
/// program's Startup.
/// </summary>
public sealed class BluetoothLlsGuideJobsTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test has its own device.
    /// </summary>
    private readonly CurrentDevice _device = new();

    [Fact]
    public async Task A_scan_finds_the_devices_in_range_and_the_one_paired_with_its_pin_is_listed_until_the_list_is_cleared()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        tracker.State.DevicesInRange["0A1B2C3D4E5F"] = ("Fuel printer", "1234");
        tracker.State.DevicesInRange["112233445566"] = ("Driver tablet", "0000");
        var bluetooth = new Bluetooth30Handler(_device, await CommandExecutorTests.ConnectAsync(tracker, _device));

        // One 30 s deadline bounds both polling loops, so a scan that never finishes makes the
        // asserts fail instead of hanging.
        var waited = Task.Delay(TimeSpan.FromSeconds(30));
        Assert.True(bluetooth.ScanForDevices(default).IsSuccess);
        // Devices are found in the background, after ScanForDevices has returned.
        while (_device.Bluetooth.FoundDevices.Count < 2 && !waited.IsCompleted)
            await Task.Delay(50);
        Assert.True((await bluetooth.StopScan(default)).IsSuccess);
        // Pairing waits until Busy clears after the stop.
        while (_device.Bluetooth.Busy && !waited.IsCompleted)
            await Task.Delay(50);
        // The pin must match the one set for this address above.
        Assert.True((await bluetooth.PairDevice("0A1B2C3D4E5F", "1234", default)).IsSuccess);
        Assert.Equal("Fuel printer", Assert.Single(_device.Bluetooth.PairedDevices).Name);

        Assert.True((await bluetooth.ClearAllPairedList(default)).IsSuccess);
        Assert.Empty(_device.Bluetooth.PairedDevices);
        // Clearing empties the list both in the program and in the tracker.
        Assert.Empty(tracker.State.PairedDevices);
    }

    [Fact]
    public async Task A_sensor_is_measured_at_two_fuel_levels_and_the_rows_are_exported()
    {
        var tracker = new FmbTracker(FmbTracker.StartingState());
        var lls = new LlsCalibrationService(_device, await CommandExecutorTests.ConnectAsync(tracker, _device));
        var file = Path.GetTempFileName();

        foreach (var (row, level) in new[] { (1, 120), (2, 480) })
        {
            // The status value is two bytes, high byte first: 480 gives [0x01, 0xE0]. Levels must
            // stay below 65536.
            tracker.State.StatusValues[50180] = (2, [(byte)(level >> 8), (byte)level]);
            // Each measurement becomes an exported row of row number, first argument and measured
            // value, so row 1 gives "1;10;120".
            Assert.Equal(level, (await lls.MeasureLls(row * 10, 50180, row)).Value.DeviceValue);
        }

        // No value was set here for 50290, and this measurement fails.
        Assert.True((await lls.MeasureLls(30, 50290, 3)).IsFailure);
        Assert.True(lls.ExportLlsData(file).IsSuccess);
        // Skip(1) passes over the header line.
        Assert.Equal(["1;10;120", "2;20;480"], File.ReadLines(file).Skip(1).Take(2));
        File.Delete(file);
    }

    [Fact]
    public async Task The_device_guide_checks_a_parameter_step_as_its_current_value_makes_it()
    {
        // The six files the external configuration is read from. Base.xml defines parameter 2001
        // with an empty default, and Layout.xml puts it first in block APN.
        var folder = Directory.CreateTempSubdirectory().FullName;
        foreach (var (name, text) in new[]
                 {
                     ("Base.xml", "<Configuration><TextBox ParameterId=\"2001\" Label=\"APN\" Default=\"\" /><NumberInput ParameterId=\"2005\" Label=\"Port\" Default=\"0\" ParameterType=\"UInt16\" /></Configuration>"),
                     ("Layout.xml", "<LayoutMetadata><MenuItem Name=\"GPRS\"><Frame Name=\"Server\"><Block Name=\"APN\"><Segment ParameterId=\"2001\" /><Segment ParameterId=\"2005\" /></Block></Frame></MenuItem></LayoutMetadata>"),
                     ("Hardware.xml", "<HardwareVersionTypes Family=\"FMB\"><HardwareVersionType Version=\"FMB001\" FmType=\"FMB001\" /></HardwareVersionTypes>"),
                     ("BaseExtension.xml", "<BaseExtensions><Software Version=\"1.0\" Title=\"FW\" /></BaseExtensions>"),
                     ("Collections.xml", "<CollectionConfigurations />"),
                     ("Lists.xml", "<ListConfigurations />"),
                 })
            File.WriteAllText(Path.Combine(folder, name), text);
        // The host's app path lies inside the folder, which is deleted only after the host is
        // disposed.
        using (var host = CoreServices.Build(Path.Combine(folder, "app")))
        using (var client = host.CreateClient())
        {
            // This call is made first, ahead of the other api calls.
            await client.GetAsync("/api/authenticate?token=x");
            // The body is the folder path as a JSON string.
            await client.PostAsync("/api/en/startup/useExternalConfiguration", JsonContent.Create(folder));
            // FMB001 must be listed in Hardware.xml. The returned id addresses this configuration
            // in the later URLs.
            var created = await client.PostAsync("/api/en/editor/offline", JsonContent.Create(new { hardwareVersion = "FMB001" }));
            var id = (await created.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("id").GetInt32();
            async Task<bool> ApnStepChecked() => (await client.GetFromJsonAsync<JsonElement>($"/api/en/deviceguide?configurationId={id}"))
                .GetProperty("guideSteps")[0].GetProperty("isChecked").GetBoolean();

            // The APN default is empty, so the first step starts unchecked. Setting 2001 to
            // "internet" then checks it.
            Assert.False(await ApnStepChecked());
            await client.PostAsync($"/api/en/editor/{id}/parameters/update?parameterId=2001&value=internet", null);
            Assert.True(await ApnStepChecked());
        }
        Directory.Delete(folder, true);
    }
}
