// Stands in for ElectronNET.API.Entities.Serialization (not in ElectronNET.API 13.5.1): an update's
// release notes per version.
namespace ElectronNET.API.Entities.Serialization;

public record VersionReleaseNotes(string Version, string Notes);

public static class UpdateInfoSerialization
{
    public static IReadOnlyList<VersionReleaseNotes> DeserializeReleaseNotes(this UpdateInfo updateInfo) =>
        (updateInfo.ReleaseNotes ?? []).Select(note => new VersionReleaseNotes(note.Version, note.Note)).ToList();
}
