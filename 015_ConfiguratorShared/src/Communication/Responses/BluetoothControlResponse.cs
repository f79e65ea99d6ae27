/*
 * Turns a raw reply into a typed BluetoothControlInfo. The reply is first parsed by
 * BlueToothResponceModel. ValidateCommands then handles unparsable replies, scan state (0,2) and
 * pairing state (2,0). Command 1 with subcommand 0 or 1 and extra fields becomes a device list.
 * Every other reply becomes a plain success flag.
 */
using System.Linq;
using Configurator.Base.Communication;
using Configurator.Base.Functional;

namespace Configurator.Shared.Communication.Responses;

public static class BluetoothControlResponse
{
    public static Maybe<BluetoothControlInfo> GetResponseValues(Response responseBase)
    {
        var model = BlueToothResponceModel.ParseFromResponse(responseBase);

        // When ValidateCommands reports true, its result is final. That includes null for an
        // unparsable reply or a non-numeric pairing state.
        if (ValidateCommands(model, out var infoPairingState)) return infoPairingState;

        if (model.Command == 1 && (model.SubCommand == 0 || model.SubCommand == 1))
        {
            if (model.Values.Length > 3)
            {
                var blueToothResponseDto = new BluetoothControlInfoDevList(model.Command, model.SubCommand);
                // Devices sit in address/name pairs at indexes 2i-1 and 2i for i from 2 to 11.
                // That covers addresses at 3, 5, … 21, so at most ten devices. For example, Values
                // ["1","0","1","A1B2","Phone"] gives address "A1B2" with name "Phone".
                for (var i = 2; i < 12 && i * 2 - 1 < model.Values.Length; i++)
                {
                    var address = model.Values[i * 2 - 1];

                    // Addresses made only of zeros are skipped, and so are empty ones, since All
                    // is true for an empty string.
                    if (!address.All(x => x == '0'))
                    {
                        // A missing or empty name falls back to the address.
                        var rawName = i * 2 < model.Values.Length ? model.Values[i * 2] : null;
                        var name = string.IsNullOrEmpty(rawName) ? address : rawName;

                        // If an address repeats, the first name seen is kept.
                        blueToothResponseDto.List.TryAdd(address, name);
                    }
                }

                return blueToothResponseDto;
            }
        }
        
        // State "1" means success. List replies with three or fewer fields also end here.
        return new BluetoothControlInfoDefault(
            model.Command,
            model.SubCommand,
            string.Equals(model.State, "1"));
    }

    /// <summary>
    /// Returns true when it has produced the final result in infoPairingState, and false when the
    /// caller must continue classifying.
    /// </summary>
    private static bool ValidateCommands(BlueToothResponceModel model,
        out BluetoothControlInfo infoPairingState)
    {
        if (model == null)
        {
            infoPairingState = null;
            return true;
        }

        if (model.Command == 0 && model.SubCommand == 2)
        {
            infoPairingState = new BluetoothControlInfoScanState(
                model.Command,
                model.SubCommand,
                string.Equals(model.State, "1"));

            return true;
        }

        // Pairing replies always stop here. A state that is not an integer gives null instead of
        // falling through to the generic result.
        if (model.Command == 2 && model.SubCommand == 0)
        {
            if (int.TryParse(model.State, out var state))
            {
                infoPairingState = new BluetoothControlInfoPairingState(
                    model.Command,
                    model.SubCommand,
                    state);
            }
            else
            {
                infoPairingState = null;
            }

            return true;
        }

        infoPairingState = null;

        return false;
    }
}
