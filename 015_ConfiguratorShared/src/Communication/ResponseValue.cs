namespace Configurator.Shared.Communication;

/// <summary>
/// One field of a text reply: its key (name or position) and its value.
/// </summary>
public readonly record struct ResponseValue(string Key, object Value);
