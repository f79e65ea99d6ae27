/*
 * Stream is null after a Not Modified reply; ETag comes from the response header.
 */
namespace Configurator.Shared.Publishing;

public record ETaggableStream(Stream? Stream, string? ETag);
