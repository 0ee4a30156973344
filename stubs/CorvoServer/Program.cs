/*
 * Stands in for the Corvo Identify server, which can't be had here: it answers the two calls the
 * plug-in makes and does no face recognition.
 *   GET  /api/xprotect/maxExportDuration  the longest export in minutes (--maxExportDuration, 30 when not set)
 *   POST /api/xprotect/createVideoSearch  a multipart form with cameraName, startTime
 *        (yyyy/MM/dd HH:mm:ss.fff), recognitionThreshold and one or more file parts. The files are
 *        saved into a new folder under --searchFolder and the search is printed; 400 with the
 *        reason when a part is missing or malformed.
 * Start: dotnet run --project stubs/CorvoServer -- --urls http://127.0.0.1:5080
 */
using System.Globalization;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var maxExportDuration = app.Configuration.GetValue("maxExportDuration", 30);
var searchFolder = app.Configuration["searchFolder"] ?? Path.Combine(Path.GetTempPath(), "corvo-searches");

app.MapGet("/api/xprotect/maxExportDuration", () => maxExportDuration.ToString(CultureInfo.InvariantCulture));

app.MapPost("/api/xprotect/createVideoSearch", async (HttpRequest request) =>
{
    if (!request.HasFormContentType)
        return Results.BadRequest("The request is not a form.");
    var form = await request.ReadFormAsync();
    string? cameraName = form["cameraName"];
    if (string.IsNullOrEmpty(cameraName))
        return Results.BadRequest("cameraName is empty.");
    if (!DateTime.TryParseExact(form["startTime"], "yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture, DateTimeStyles.None, out var startTime))
        return Results.BadRequest("startTime is not in the form yyyy/MM/dd HH:mm:ss.fff.");
    if (!int.TryParse(form["recognitionThreshold"], out var threshold))
        return Results.BadRequest("recognitionThreshold is not an integer.");
    var files = form.Files.GetFiles("file");
    if (files.Count == 0)
        return Results.BadRequest("No file was sent.");

    var folder = Directory.CreateDirectory(Path.Combine(searchFolder, Guid.NewGuid().ToString("N")));
    foreach (var file in files)
    {
        using var stream = File.Create(Path.Combine(folder.FullName, Path.GetFileName(file.FileName)));
        await file.CopyToAsync(stream);
    }
    Console.WriteLine($"Video search: camera '{cameraName}', start {startTime:yyyy/MM/dd HH:mm:ss.fff} UTC, threshold {threshold}, files {string.Join(", ", files.Select(file => file.FileName))}");
    return Results.Ok();
});

app.Run();
