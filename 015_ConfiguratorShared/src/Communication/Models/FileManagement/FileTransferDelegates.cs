/*
 * Asynchronous callbacks that report whole-file and per-chunk transfer status, each given a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Configurator.Shared.Communication.Models.FileManagement;

public delegate Task FileTransferStatusDelegate(FileTransferStatus transferStatus, CancellationToken ct);
public delegate Task FileChunkTransferStatusDelegate(FileChunkTransferStatus transferStatus, CancellationToken ct);
