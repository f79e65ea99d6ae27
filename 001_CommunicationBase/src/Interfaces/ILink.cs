/*
 * Declares a byte link to a device addressed by a string. It can be opened, reopened and closed,
 * can read and write raw bytes under cancellation, and can wait for the device or for incoming
 * data. Plain reads return a byte count, writes return a success flag, and open and reopen return
 * a Result.
 */
using Configurator.Base;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Shared.Web;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Communication.Base.Interfaces;

public interface ILink
{
	string Address { get; }

	/// <summary>Gets a value indicating whether a communication link has been created.</summary>
	bool LinkCreated { get; }

	/// <summary>Returns true if a connection is established.</summary>
	bool Connected { get; }

	LinkType LinkType { get; }

	/// <summary>
	/// Unlike OpenAsync it takes no address.
	/// </summary>
	Task<Result> TryReopenAsync(CancellationToken ct);
	Task<Result> OpenAsync(string address, CancellationToken ct);

	void Close();
	Task<int> ReadAsync(byte[] array, int offset, int count, CancellationToken ct);
	/// <summary>
	/// This overload adds an explicit timeout in milliseconds to the offset-and-count read.
	/// </summary>
	Task<int> ReadAsync(byte[] array, int offset, int count, int timeoutMs, CancellationToken ct);
	Task<Maybe<Response>> ReadToExpectedEndAsync(byte[] expectedEnd, CancellationToken ct);
	Task<bool> FmbWriteAsync(byte[] array, int offset, int count, CancellationToken ct);
	Task<bool> WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken ct);

	Task<bool> WaitForArrivalAsync(CancellationToken ct);
	/// <summary>
	/// Waits for arrival after an initial delay in milliseconds.
	/// </summary>
	Task<bool> WaitForArrivalAsync(int delayBeforeCheckMs, CancellationToken ct);
	/// <summary>
	/// Unlike the arrival waits, this one takes the interval between repeated checks.
	/// </summary>
	Task<bool> WaitForDataAsync(int delayBetweenChecksMs, CancellationToken ct);
}
