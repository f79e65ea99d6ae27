// Stands in for a tracker's security and upkeep: its configuration keyword (the FT primary key),
// the attempts left before a wrong keyword locks it, the unlock code that frees it again, whether
// this connection was let in, a restart, and a return to the factory settings.
using System.Globalization;
using System.Text;
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The keyword attempts a tracker gives; the last one that fails locks it.
    /// </summary>
    public const int Attempts = 5;

    private static readonly TimeSpan RestartTime = TimeSpan.FromSeconds(2);

    public DateTime RestartedAt { get; private set; } = DateTime.MinValue;

    public int AttemptsLeft { get; set; } = Attempts;

    /// <summary>
    /// The code that frees a locked tracker, and that it tells on the link while locked.
    /// </summary>
    public string UnlockCode { get; set; }

    public bool Locked => AttemptsLeft == 0;

    /// <summary>
    /// The right keyword was given on this connection; a disconnect or restart ends it.
    /// </summary>
    public bool Authorized { get; set; }

    public CfgSecKey ActiveKey => Locked ? CfgSecKey.Dmk : Keys.Count == 0 ? CfgSecKey.NoKey : Keys.Keys.Min();

    /// <summary>
    /// Settings are open to this connection: it was let in, or the tracker has no keyword.
    /// </summary>
    public bool LetIn => ActiveKey == CfgSecKey.NoKey || ActiveKey != CfgSecKey.Dmk && Authorized;

    /// <summary>
    /// The info rows as the tracker reports them, row 8 telling whether the connection is let in.
    /// </summary>
    public SortedDictionary<int, string> InfoRows => new(Info) { [8] = LetIn ? "1" : "0" };

    /// <summary>
    /// While a tracker restarts it hears nothing.
    /// </summary>
    public bool Restarting => DateTime.UtcNow - RestartedAt < RestartTime;

    /// <summary>
    /// A keyword lets the connection in when it is the active key's; a wrong one uses an attempt,
    /// and a locked tracker takes none.
    /// </summary>
    public bool TryKeyword(string keyword)
    {
        if (Locked)
            return false;
        if (!Keys.TryGetValue(ActiveKey, out var key) || key == keyword)
        {
            (Authorized, AttemptsLeft) = (true, Attempts);
            return true;
        }
        AttemptsLeft--;
        return false;
    }

    /// <summary>
    /// The unlock code frees a locked tracker and clears its keys.
    /// </summary>
    public bool TryUnlock(string code)
    {
        if (!Locked || string.IsNullOrEmpty(UnlockCode) || code != UnlockCode)
            return false;
        Keys.Clear();
        AttemptsLeft = Attempts;
        return true;
    }

    public void Restart()
    {
        Disconnect();
        RestartedAt = DateTime.UtcNow;
    }

    /// <summary>
    /// The settings go back to the family's factory values.
    /// </summary>
    public void ResetParameters(TrackerState factory)
    {
        Pending.Clear();
        Parameters.Clear();
        foreach (var (id, value) in factory.Parameters)
            Parameters[id] = value;
    }

    /// <summary>
    /// A starting value given on the command line: the keyword, the unlock code, the attempts left
    /// (0 starts the tracker locked), a status value ("id=type:hex bytes") or a file ("path=text").
    /// </summary>
    public void Take(string option, string value)
    {
        var (key, text) = Pair(value, '=');
        switch (option)
        {
            case "--password": Keys[CfgSecKey.Primary] = value; break;
            case "--unlock-code": UnlockCode = value; break;
            case "--attempts": AttemptsLeft = int.Parse(value, CultureInfo.InvariantCulture); break;
            case "--status":
                var (type, hex) = Pair(text, ':');
                StatusValues[ushort.Parse(key, CultureInfo.InvariantCulture)] = (byte.Parse(type, CultureInfo.InvariantCulture), Convert.FromHexString(hex));
                break;
            case "--file": Files[key] = ((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), Encoding.UTF8.GetBytes(text)); break;
        }
    }

    private static (string, string) Pair(string text, char separator)
    {
        var parts = text.Split(separator, 2);
        return (parts[0], parts.Length > 1 ? parts[1] : "");
    }
}
