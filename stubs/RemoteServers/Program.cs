// Stands in for the remote servers that the program's settings name (cloud configuration source,
// FOTA web API, firmware message tables, drivers): it serves the files of one folder (--root,
// "remote-files" by default) at the paths the program asks for, with the ETags and 304 answers
// its manifest downloads rely on. A path with no file answers 404.
using Microsoft.Extensions.FileProviders;

var builder = WebApplication.CreateBuilder(args);
var root = Path.GetFullPath(builder.Configuration["root"] ?? "remote-files");
Directory.CreateDirectory(root);
var app = builder.Build();
app.UseStaticFiles(new StaticFileOptions
{
    FileProvider = new PhysicalFileProvider(root),
    ServeUnknownFileTypes = true,
    DefaultContentType = "application/octet-stream",
});
app.Logger.LogInformation("Serving {Root}", root);
app.Run();
