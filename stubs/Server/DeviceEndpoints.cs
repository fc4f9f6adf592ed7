// Stand-in for the vendor's REST service: the drives of a user.
// Only the account side is here (unassign and its cooldown). The device side comes with the drive work:
//   PUT  /device/{uuid}/register              (error type string; adds to User.Devices)
//   GET  /device/{uuid}/configuration
//   PUT  /device/{uuid}/firmware/{version}
//   GET  /device/{id}/firmware/{version}       (Catalogue.Firmware)
//   POST /device/{uuid}/call-routine
namespace DriveService;

public static class DeviceEndpoints
{
    public static void Map(RouteGroupBuilder open, RouteGroupBuilder auth, Store store)
    {
        // A user may unassign one drive per cooldown period.
        auth.MapPut("/device/{id}/unassign", (string id, HttpContext ctx) =>
        {
            var user = ctx.Me();
            var device = user.Devices.FirstOrDefault(d => d.Id == id);
            if (device == null) return Api.Fail(404, "Device not found");
            var now = store.Clock();
            if (user.NextUnassign > now) return Api.Fail(400, "A device was unassigned too recently");
            user.Devices.Remove(device);
            user.NextUnassign = now + Store.UnassignCooldown;
            return Api.Ok(new { NextUnassignDate = user.NextUnassign.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ") });
        });

        auth.MapGet("/device/{id}/unassign-status", (string id, HttpContext ctx) =>
        {
            var left = ctx.Me().NextUnassign - store.Clock();
            return Api.Ok(new
            {
                Cooldown = IsoDuration(Store.UnassignCooldown),
                AvailableIn = IsoDuration(left > TimeSpan.Zero ? left : TimeSpan.Zero),
            });
        });
    }

    /// <summary>ISO 8601 duration, e.g. "P30D", "P2DT3H4M5S", "PT0S".</summary>
    public static string IsoDuration(TimeSpan t)
    {
        t = TimeSpan.FromSeconds(Math.Ceiling(t.TotalSeconds));
        var date = t.Days > 0 ? $"{t.Days}D" : "";
        var time = (t.Hours > 0 ? $"{t.Hours}H" : "") + (t.Minutes > 0 ? $"{t.Minutes}M" : "") + (t.Seconds > 0 ? $"{t.Seconds}S" : "");
        return date == "" && time == "" ? "PT0S" : $"P{date}{(time == "" ? "" : "T" + time)}";
    }
}
