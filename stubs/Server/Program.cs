// Stand-in for the office web service and the Firebase realtime database: the program start,
// `dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080`.
var url = "http://127.0.0.1:5080";
for (var i = 0; i < args.Length; i++)
{
    if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
    else if (args[i].StartsWith("--urls=")) url = args[i]["--urls=".Length..];
}
Stubs.Server.OfficeServer.Create(url).Run();
