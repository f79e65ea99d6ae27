using System.Text.Json;
using Configurator.Blazor.Components;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Localization.Client;
using Xunit;

namespace Configurator.Tests.ConfiguratorParameterEditor;

/// <summary>
/// The jobs of the static parameter editor, called as the page calls the client's ParameterEditorBase.
/// </summary>
[Collection("Blazor client statics")]
public class ParameterEditorTests
{
    // 101 switches 102 and the frame "Gprs" through their visibility rules; 900 is the password.
    private const string ParametersJson = """
        {
          "101": { "parameterProperties": { "parameterId": 101, "parameterType": "Int32", "min": 0, "max": 10, "parameterValue": "1", "oldParameterValue": "1", "localizationKey": "Mode" },
                   "dependencyProperties": { "index": 101, "dependentIds": [102] } },
          "102": { "parameterProperties": { "parameterId": 102, "parameterType": "String", "parameterValue": "apn", "visibilityDependOnId": "101", "visibilityDependOnValues": "1,2" }, "dependencyProperties": {} },
          "900": { "parameterProperties": { "parameterId": 900, "parameterType": "String", "textMaxLength": 4, "parameterValue": "" }, "dependencyProperties": {} },
          "1200": { "parameterProperties": { "parameterId": 1200, "parameterType": "Byte", "parameterValue": "0" }, "dependencyProperties": {} },
          "1202": { "parameterProperties": { "parameterId": 1202, "parameterType": "String", "validate": "mac", "parameterValue": "" }, "dependencyProperties": {} }
        }
        """;

    /// <summary>
    /// ParameterEditorBase keeps its state in statics, so every test sets the parameters again. The
    /// collection attribute keeps these tests from running in parallel with others in it.
    /// </summary>
    private static void SetParameters()
    {
        // Web options read the camelCase keys of ParametersJson.
        var parameters = JsonSerializer.Deserialize<Dictionary<int, ParameterContext>>(ParametersJson, JsonSerializerOptions.Web)!;
        var frame = new Dependable { DependenceName = "Gprs", VisibilityDependOnId = "101", VisibilityDependOnValues = "1" };
        // 900 is passed as the password parameter.
        ParameterEditorBase.SetParameters(parameters, new ParameterConfiguration([frame], 900));
    }

    [Fact]
    public void Sets_parameters_and_reads_them_back()
    {
        SetParameters();

        var json = JsonSerializer.Serialize(ParameterEditorBase.GetParameters(), JsonSerializerOptions.Web);
        // Dictionary order is not guaranteed, so the keys are sorted before comparing.
        Assert.Equal([101, 102, 900, 1200, 1202], JsonSerializer.Deserialize<Dictionary<int, ParameterContext>>(json, JsonSerializerOptions.Web)!.Keys.Order());
        var read = Assert.Single(ParameterEditorBase.GetParameters([102]));
        Assert.Equal("apn", read.Value.ParameterProperties.ParameterValue);
        Assert.Contains(ParameterEditorBase.GetParametersToSave(), p => p == new ParameterToSave(101, "1", false));
    }

    [Fact]
    public void Updates_a_parameter_with_an_accepted_value_and_refuses_another()
    {
        SetParameters();

        // 3 lies within 0..10 but outside "1,2" for 102 and "1" for the frame, so both become
        // disabled.
        var result = ParameterEditorBase.UpdateParameter(101, "3", false);

        Assert.True(result.IsSuccess);
        Assert.True(result.Value.Visibilities.Single(v => v.ParameterId == 102).IsDisabled);
        Assert.True(result.Value.Visibilities.Single(v => v.FrameName == "Gprs").IsDisabled);
        // 11 is above max 10, and the refused value leaves the earlier 3 in place.
        var refused = ParameterEditorBase.UpdateParameter(101, "11", false);
        Assert.True(refused.IsFailure);
        Assert.Equal("3", ParameterEditorBase.GetParameters()[101].ParameterProperties.ParameterValue);
    }

    [Fact]
    public void Batch_update_stops_at_a_refused_value_or_lists_every_fail()
    {
        SetParameters();

        Assert.True(ParameterEditorBase.UpdateParameters([new() { Id = 101, Value = "2" }, new() { Id = 102, Value = "web" }], false, false).IsSuccess);
        Assert.Equal("web", ParameterEditorBase.GetParameters()[102].ParameterProperties.ParameterValue);

        // With the first flag true, the batch goes on past "x" and the unknown id 5 and lists both
        // fails as a JSON array.
        var fails = ParameterEditorBase.UpdateParameters([new() { Id = 101, Value = "x" }, new() { Id = 5, Value = "1" }], true, false);
        Assert.Equal(2, JsonDocument.Parse(fails.Error).RootElement.GetArrayLength());
    }

    [Fact]
    public void Summarises_modified_parameters_hiding_the_password_and_resets_them()
    {
        // The translator is set first so the label "Mode" comes out as "Work mode".
        TranslatorBase.SetTranslator([new LanguageDictionaryDto("en", new() { ["Mode"] = "Work mode" })], "en");
        SetParameters();
        ParameterEditorBase.UpdateParameter(101, "2", false);
        ParameterEditorBase.UpdateParameter(900, "pass", false);

        var modified = ParameterEditorBase.GetModifiedParameters();

        var mode = modified.Parameters.Single(p => p.ParameterId == 101);
        Assert.Equal(("1", "2", "Work mode"), (mode.OldParameterValue, mode.NewParameterValue, mode.Label));
        // The password's entry carries id 0, not 900.
        Assert.Contains(modified.Parameters, p => p.ParameterId == 0 && p.NewParameterValue == "pass");
        ParameterEditorBase.ResetModifiedParameters();
        Assert.Empty(ParameterEditorBase.GetModifiedParameters().Parameters);
    }

    [Fact]
    public void Validates_a_value_against_metadata()
    {
        // Steps of 5 from Min 0: 45 fits, 46 does not, and 101 is above Max.
        var metadata = new ParameterMetadata { ParameterId = 7, ParameterType = LayoutModels.Enums.ParameterType.Int32, Min = 0, Max = 100, Increment = 5 };

        Assert.True(ParameterEditorBase.ValidateParameter(metadata, "45").IsSuccess);
        Assert.True(ParameterEditorBase.ValidateParameter(metadata, "46").IsFailure);
        Assert.True(ParameterEditorBase.ValidateParameter(metadata, "101").IsFailure);
        // 'G' is not a hex digit, so this 12-character string is no MAC.
        Assert.True(ParameterEditorBase.ValidateParameter(new ParameterMetadata { ParameterType = LayoutModels.Enums.ParameterType.String, Validate = "mac" }, "00112233445G").IsFailure);
    }

    [Fact]
    public async Task Updates_and_removes_a_bluetooth_sensor_by_name()
    {
        SetParameters();

        Assert.True(ParameterEditorBase.UpdateBluetoothSensorByName("CustomSensor1", [new() { Id = 1202, Value = "0011223344AA" }]).IsSuccess);
        Assert.Equal("3", ParameterEditorBase.GetParameters()[1200].ParameterProperties.ParameterValue);
        Assert.True(ParameterEditorBase.UpdateBluetoothSensorByName("CustomSensor1", [new() { Id = 1202, Value = "not a mac" }]).IsFailure);

        Assert.True((await ParameterEditorBase.RemoveBluetoothSensorByNameAsync("CustomSensor1", 1, null)).IsSuccess);
        Assert.Equal("0", ParameterEditorBase.GetParameters()[1200].ParameterProperties.ParameterValue);
        // Removing a name that was never added fails.
        Assert.True((await ParameterEditorBase.RemoveBluetoothSensorByNameAsync("NoSuchSensor", 1, null)).IsFailure);
    }
}
