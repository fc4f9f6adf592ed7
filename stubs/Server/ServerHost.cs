// Stand-in for the vendor's REST service: starts it on 127.0.0.1, standalone (Program) or inside a test.
using System.Net;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace DriveService;

public sealed class ServerHost : IAsyncDisposable
{
    readonly WebApplication _app;

    ServerHost(WebApplication app, Store store, string url)
    {
        _app = app;
        Store = store;
        Url = url;
    }

    /// <summary>What the server holds. Requests run one at a time; read or change it only between them.</summary>
    public Store Store { get; }

    /// <summary>http://127.0.0.1:PORT</summary>
    public string Url { get; }

    /// <summary>The client's base address: http://127.0.0.1:PORT/api</summary>
    public string BaseUrl => Url + "/api";

    /// <summary>The last activation or verification code "e-mailed" to this address, or null.</summary>
    public string? LastCodeFor(string email) => Store.LastCodeFor(email);

    /// <summary>Starts the server on 127.0.0.1:port (0: a free port), with the catalogue of catalogue.json unless one is given.</summary>
    public static async Task<ServerHost> StartAsync(int port = 0, Catalogue? catalogue = null)
    {
        var store = new Store(catalogue ?? Catalogue.Load());
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.UseKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();

        // One request at a time over the in-memory store; an unexpected failure still answers in the envelope.
        var gate = new SemaphoreSlim(1, 1);
        app.Use(async (ctx, next) =>
        {
            await gate.WaitAsync();
            try { await next(ctx); }
            catch (Exception e) when (!ctx.Response.HasStarted) { await Api.Fail(500, e.Message).ExecuteAsync(ctx); }
            finally { gate.Release(); }
        });

        var open = app.MapGroup("/api");
        var auth = open.MapGroup("").AddEndpointFilter(async (fc, next) =>
        {
            var user = store.UserByAuthorization(fc.HttpContext.Request.Headers.Authorization);
            if (user == null) return Api.Fail(401, "Unauthorized");
            if (!user.IsActive) return Api.Fail(403, "The account is not activated");
            fc.HttpContext.Items[nameof(User)] = user;
            return await next(fc);
        });
        AccountEndpoints.Map(open, auth, store);
        CatalogueEndpoints.Map(open, auth, store);
        ShopEndpoints.Map(open, auth, store);
        DeviceEndpoints.Map(open, auth, store);

        await app.StartAsync();
        var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
        return new ServerHost(app, store, address.TrimEnd('/'));
    }

    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
