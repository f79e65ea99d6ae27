// Stands in for a tracker's two SIM cards: each card's PIN, whether it asks for it and the tries
// left before it locks, and which slot is the active one. Both families change them by the same
// rule; each answers in its own form.
namespace Tracker;

public partial class TrackerState
{
    public const int PinAttempts = 3;

    /// <summary>
    /// The SIM PIN operations by the numbers 015's SimPinOperationCode gives them.
    /// </summary>
    public enum SimPinOperation { Disable, Enable, Change, Enter, ToggleActive }

    /// <summary>
    /// The result codes a SIM PIN operation answers: done, bad arguments, a wrong PIN.
    /// </summary>
    public enum SimPinResult { Done = 0, BadArguments = 1, WrongPin = 3 }

    public sealed class Sim
    {
        public string Pin { get; set; } = "1234";
        public bool PinEnabled { get; set; } = true;
        public int PinAttemptsLeft { get; set; } = PinAttempts;
    }

    public Sim[] Sims { get; } = [new(), new()];

    public int ActiveSim { get; set; }

    /// <summary>
    /// A PIN is 4 to 8 digits; a wrong one uses up a try, and with none left no PIN is taken.
    /// </summary>
    public SimPinResult OperateSim(int slot, SimPinOperation operation, string pin, string newPin)
    {
        if (slot is < 0 or > 1 || !Enum.IsDefined(operation) || operation == SimPinOperation.Change && !IsPin(newPin))
            return SimPinResult.BadArguments;
        if (operation == SimPinOperation.ToggleActive)
        {
            ActiveSim = slot;
            return SimPinResult.Done;
        }

        var sim = Sims[slot];
        if (sim.PinAttemptsLeft == 0 || pin != sim.Pin)
        {
            sim.PinAttemptsLeft = Math.Max(0, sim.PinAttemptsLeft - 1);
            return SimPinResult.WrongPin;
        }

        sim.PinAttemptsLeft = PinAttempts;
        if (operation == SimPinOperation.Change)
            sim.Pin = newPin;
        else if (operation != SimPinOperation.Enter)
            sim.PinEnabled = operation == SimPinOperation.Enable;
        return SimPinResult.Done;
    }

    private static bool IsPin(string pin) => pin is { Length: >= 4 and <= 8 } && pin.All(char.IsAsciiDigit);
}
