// Stand-in for the vendor's REST service, run on its own: dotnet run --project stubs/Server -- --port 5080
using DriveService;

var port = 5080;
var at = Array.IndexOf(args, "--port");
if (at >= 0 && (at + 1 >= args.Length || !int.TryParse(args[at + 1], out port)))
{
    Console.Error.WriteLine("usage: DriveService [--port N]   (N = 0 picks a free port)");
    return 2;
}

await using var host = await ServerHost.StartAsync(port);
Console.WriteLine($"listening on {host.BaseUrl}");
await host.WaitForShutdownAsync();
return 0;
