// Stand-in for the vendor's REST service: car brands, part models and numbers, routines,
// part-model manuals (PDF) and device-kit images (PNG).
namespace DriveService;

public static class CatalogueEndpoints
{
    public static void Map(RouteGroupBuilder open, RouteGroupBuilder auth, Store store)
    {
        var cat = store.Catalogue;
        auth.MapGet("/car-model", () => Api.Ok(new { cat.Brands }));
        auth.MapGet("/part-model", () => Api.Ok(new { Models = cat.PartModels }));
        auth.MapGet("/part-number", () => Api.Ok(new { Numbers = cat.PartNumbers }));
        auth.MapGet("/routine", () => Api.Ok(new { cat.Routines }));
        auth.MapGet("/user/allowed-routines", (HttpContext ctx) => Api.Ok(new { Routines = store.AllowedRoutines(ctx.Me()) }));

        // Files are fetched by URL (PDF viewer, image source), without a token and outside the envelope.
        open.MapGet("/part-model/{id}/manual", (string id) =>
            cat.PartModels.FirstOrDefault(m => m.Id == id && m.HasManual) is { } model
                ? Results.File(Files.Pdf($"{model.Name} manual", $"Part model {model.Id}"), "application/pdf", $"{model.Id}.pdf")
                : Results.NotFound());

        open.MapGet("/product/device-kit-image/{id}", (string id) =>
            cat.DeviceKits.SelectMany(k => k.Images).Any(i => i.Id == id)
                ? Results.File(Files.Png(id), "image/png")
                : Results.NotFound());
    }
}
