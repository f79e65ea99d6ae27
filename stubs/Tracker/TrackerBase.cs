// Stands in for one tracker at the far end of a serial link: bytes come in as the program wrote
// them, are cut into the tracker's messages and answered from its state. The pseudo-terminal loop
// of Program and the tests' loopback link both call Receive.
using System.Reflection;

namespace Tracker;

/// <summary>
/// Marks a method that answers one message: a text command by its name (":cfg_read", ".boot"), a
/// binary FMB command by its CommandId, a TMS request by its RootRequest.RequestOneofCase, a
/// YMODEM block by its first byte. A new answer is a new method with this mark, in any file of the
/// family's partial class.
/// </summary>
[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
public sealed class AnswersAttribute(object message) : Attribute
{
    public object Message { get; } = message;
}

public abstract partial class TrackerBase
{
    private readonly List<byte> _received = new();
    private readonly Dictionary<object, MethodInfo> _answers;

    protected TrackerBase(TrackerState state)
    {
        State = state;
        _answers = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .SelectMany(method => method.GetCustomAttributes<AnswersAttribute>().Select(mark => (mark.Message, method)))
            .ToDictionary(answer => answer.Message, answer => answer.method);
    }

    public TrackerState State { get; }

    /// <summary>
    /// Told each binary message the tracker answers, in words.
    /// </summary>
    public Action<string> Log { get; set; }

    /// <summary>
    /// Takes the bytes the program wrote and gives the tracker's answer to every message they
    /// complete; the bytes of a message not yet complete wait for the next call.
    /// </summary>
    public byte[] Receive(byte[] bytes)
    {
        if (State.Restarting)
            return [];
        lock (_received)
        {
            _received.AddRange(bytes);
            var answer = new List<byte>();
            int length;
            while (_received.Count > 0 && (length = MessageLength(_received)) > 0)
            {
                var message = _received.GetRange(0, length).ToArray();
                _received.RemoveRange(0, length);
                answer.AddRange(Answer(message));
            }
            return answer.ToArray();
        }
    }

    /// <summary>
    /// The length of the message at the start of the bytes received, or 0 while it is incomplete.
    /// </summary>
    protected abstract int MessageLength(List<byte> received);

    protected abstract byte[] Answer(byte[] message);

    /// <summary>
    /// Calls the method that answers the message, with the argument given; false when none does.
    /// </summary>
    protected bool TryAnswer<T>(object message, object argument, out T answer)
    {
        answer = default;
        if (!_answers.TryGetValue(message, out var method))
            return false;
        answer = (T)method.Invoke(this, [argument]);
        return true;
    }

    /// <summary>
    /// A text message ends with CR; a LF right after it belongs to it (one that comes later is a
    /// message of its own, answered with nothing).
    /// </summary>
    protected static int TextLength(List<byte> received)
    {
        if (received[0] == '\n')
            return 1;
        var end = received.IndexOf((byte)'\r');
        if (end < 0)
            return 0;
        return end + 1 < received.Count && received[end + 1] == '\n' ? end + 2 : end + 1;
    }

    /// <summary>
    /// A text command's name and arguments: ":cfg_setparam:1:2" is ":cfg_setparam" with "1:2".
    /// </summary>
    protected static (string Name, string Arguments) SplitText(string text)
    {
        text = text.TrimEnd('\r', '\n');
        var separator = text.IndexOf(':', 1);
        return separator < 0 ? (text, "") : (text[..separator], text[(separator + 1)..]);
    }
}
