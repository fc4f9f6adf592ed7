// Stand-in for the vendor's REST service: the drives of a user (register, configuration, firmware,
// unassign) and routines. A routine runs as adapter_functions FuncCtrl steps for the drive, each sent as
// base64 of 0x00 and the message, whose answer (the same form, status in field 1) the app relays back.
// A run costs the launched control's price in quants; a finished toggle run answers the routines with its toggle flipped.
using System.Buffers.Binary;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace DriveService;

public static class DeviceEndpoints
{
    record Registration(string? FirmwareVersion);
    record RoutineCall(string? Routine, string? ControlId, RoutinePayload? Payload);
    record RoutinePayload(string? Command, string? AdapterMsg, JsonElement? Routines);

    const string ModelId = "qda-drive", ModelName = "QDA Drive";

    // Open CAN 1 (CanCtrl, answered by CanCtrlAns), read the software version DID (Can662RdDID, answered by
    // Can662RdDIDAns), close CAN 1.
    static readonly (string Message, byte[] Payload, int Answer)[] Steps =
    [
        ("Opening CAN 1", Func(1, 1, 1, 500), 5),
        ("Reading the software version", Func(17, 1, 0xF189, 4), 21),
        ("Closing CAN 1", Func(1, 1, 2), 5),
    ];

    public static void Map(RouteGroupBuilder open, RouteGroupBuilder auth, Store store)
    {
        var cat = store.Catalogue;
        var runs = new Dictionary<string, int>();

        auth.MapPut("/device/{uuid}/register", async (string uuid, HttpContext ctx) =>
        {
            var user = ctx.Me();
            var version = (await Api.Body<Registration>(ctx))?.FirmwareVersion;
            if (store.Users.Any(u => u != user && u.Devices.Any(d => d.Id == uuid))) return Api.FailText(400, "The device is assigned to another user");
            if (user.Devices.Any(d => d.Id != uuid)) return Api.FailText(400, "The user already has another device");
            var known = user.Devices.FirstOrDefault(d => d.Id == uuid);
            user.Devices.RemoveAll(d => d.Id == uuid);
            user.Devices.Add(new UserDevice(uuid, ModelId, ModelName, Convert.ToBase64String(Files.Png(ModelId)), version ?? known?.FirmwareVersion));
            return Api.Ok();
        });

        auth.MapGet("/device/{uuid}/configuration", (string uuid, HttpContext ctx) =>
        {
            var device = ctx.Me().Devices.FirstOrDefault(d => d.Id == uuid);
            if (device == null) return Api.Fail(404, "Device not found");
            var newer = !Version.TryParse(device.FirmwareVersion, out var has) || has < Version.Parse(cat.Firmware.Version);
            var deprecated = has != null && has < Version.Parse(cat.Firmware.DeprecatedBelow);
            return Api.Ok(new
            {
                Configuration = new
                {
                    Device = new
                    {
                        device.Id, device.ModelId, device.ModelName, device.ModelIcon, device.FirmwareVersion,
                        FirmwareDeprecated = deprecated, FirmwareMinAppVersion = cat.Firmware.MinAppVersion,
                    },
                    PartModels = cat.PartModels.Select(p => new { p.Name, Routines = cat.Routines.Select(r => r.Rid) }),
                },
                NewerFirmware = newer ? cat.Firmware.Version : null,
                NewerFirmwareDescription = newer ? cat.Firmware.Description : null,
                UpdateAvailable = newer,
            });
        });

        auth.MapPut("/device/{uuid}/firmware/{version}", (string uuid, string version, HttpContext ctx) =>
        {
            var devices = ctx.Me().Devices;
            var at = devices.FindIndex(d => d.Id == uuid);
            if (at < 0) return Api.Fail(404, "Device not found");
            devices[at] = devices[at] with { FirmwareVersion = version };
            return Api.Ok();
        });

        auth.MapGet("/device/{id}/firmware/{version}", (string id, string version) =>
            version == cat.Firmware.Version ? Api.Ok(FirmwareBin(version)) : Api.Fail(404, "Firmware not found"));

        // The first call (command "SET") starts the routine; each next call carries the drive's answer to the last step.
        auth.MapPost("/device/{uuid}/call-routine", async (string uuid, HttpContext ctx) =>
        {
            var user = ctx.Me();
            var req = await Api.Body<RoutineCall>(ctx);
            if (user.Devices.All(d => d.Id != uuid)) return Api.Fail(404, "Device not found");
            if (req?.Payload == null) return Api.Fail(400, "The request has no payload");
            var key = user.Id + "/" + uuid;
            var routines = req.Payload.Routines;
            int step;
            if (req.Payload.Command == "SET")
            {
                if (!store.AllowedRoutines(user).Contains(req.Routine ?? "")) return Api.Fail(403, "The routine is not allowed");
                var price = Price(cat.Routines.Single(r => r.Rid == req.Routine).UiConfiguration, req.ControlId) ?? 0;
                if (user.Balance < price) return Api.Fail(400, "The balance is too low for this routine");
                user.Balance -= price;
                step = 0;
            }
            else if (!runs.Remove(key, out var sent)) return Api.Fail(400, "No routine is running on this device");
            else if (Answer(req.Payload.AdapterMsg) is not { } answer || answer.Field != Steps[sent].Answer || answer.Status != 1)
                return RoutineStep("error", $"The drive failed: {Steps[sent].Message}", sent * 100 / Steps.Length, routines, null);
            else step = sent + 1;
            if (step == Steps.Length) return RoutineStep("finished", "Done", 100, Toggled(routines, req.Routine, req.ControlId), null);
            runs[key] = step;
            return RoutineStep("working", Steps[step].Message, step * 100 / Steps.Length, routines, Steps[step].Payload);
        });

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

    /// <summary>The price of the control with this id among a routine's ui_configuration and the items inside it.</summary>
    static int? Price(JsonElement controls, string? id)
    {
        foreach (var control in controls.EnumerateArray())
        {
            var settings = control.GetProperty("settings");
            if (control.GetProperty("id").GetString() == id) return settings.GetProperty("price").GetInt32();
            if (settings.TryGetProperty("items", out var items) && Price(items, id) is { } price) return price;
        }
        return null;
    }

    /// <summary>The app's routines after the run: a launched toggle_on item sets its toggle's is_toggled, a toggle_off clears it.</summary>
    static JsonNode? Toggled(JsonElement? routines, string? routine, string? controlId)
    {
        var all = routines is { ValueKind: JsonValueKind.Array } list ? JsonNode.Parse(list.GetRawText())!.AsArray() : null;
        var toggles = all?.Where(r => (string?)r?["routine_id"] == routine).SelectMany(r => r?["state"]?.AsArray() ?? []) ?? [];
        foreach (var toggle in toggles.Where(c => (string?)c?["type"] == "toggle"))
        {
            var item = toggle!["settings"]?["items"]?.AsArray().FirstOrDefault(i => (string?)i?["id"] == controlId);
            if ((string?)item?["type"] is "toggle_on" or "toggle_off")
                toggle["settings"]!["is_toggled"] = (string?)item!["type"] == "toggle_on";
        }
        return all;
    }

    static IResult RoutineStep(string state, string message, int progress, object? routines, byte[]? payload) =>
        Api.Ok(new
        {
            Result = JsonSerializer.Serialize(new
            {
                Headers = new { State = state, UserMessage = message, ProgressPercent = progress, Routines = routines },
                Payload = payload == null ? null : Convert.ToBase64String(payload),
            }, Api.Json),
        });

    /// <summary>Main image "QDFW", version (major&lt;&lt;16|minor&lt;&lt;8|patch), total length, body; two FlexRay images.</summary>
    static Dictionary<string, string> FirmwareBin(string version)
    {
        var v = Version.Parse(version);
        string Bytes(int n, Action<byte[]>? fill = null)
        {
            var b = new byte[n];
            Random.Shared.NextBytes(b);
            fill?.Invoke(b);
            return Convert.ToBase64String(b);
        }
        return new()
        {
            ["main_firmware_iv"] = Bytes(16),
            ["main_firmware_data"] = Bytes(5000, image =>
            {
                "QDFW"u8.CopyTo(image);
                BinaryPrimitives.WriteUInt32BigEndian(image.AsSpan(4), (uint)(v.Major << 16 | v.Minor << 8 | v.Build));
                BinaryPrimitives.WriteUInt32BigEndian(image.AsSpan(8), (uint)image.Length);
            }),
            ["flex_ray_firmware_1_data"] = Bytes(1200),
            ["flex_ray_firmware_2_data"] = Bytes(1000),
        };
    }

    /// <summary>0x00, then FuncCtrl { field: { 1: values[0], 2: values[1], ... } } in protobuf wire format.</summary>
    static byte[] Func(int field, params uint[] values)
    {
        var inner = values.SelectMany((v, i) => Varint((uint)(i + 1) << 3).Concat(Varint(v))).ToArray();
        return [0, .. Varint((uint)field << 3 | 2), .. Varint((uint)inner.Length), .. inner];
    }

    static byte[] Varint(uint v)
    {
        var b = new List<byte>();
        for (; v >= 0x80; v >>= 7) b.Add((byte)(v | 0x80));
        b.Add((byte)v);
        return [.. b];
    }

    /// <summary>The FuncCtrl field of a drive's answer (varint fields only) and its status, or null.</summary>
    static (int Field, ulong Status)? Answer(string? adapterMsg)
    {
        try
        {
            var b = Convert.FromBase64String(adapterMsg ?? "");
            if (b[0] != 0) return null;
            int i = 1;
            var field = (int)(Read(b, ref i) >> 3);
            var end = (int)Read(b, ref i) + i;
            ulong status = 0;
            while (i < end)
                if (Read(b, ref i) == 1 << 3) status = Read(b, ref i);
                else Read(b, ref i);
            return (field, status);
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException) { return null; }
    }

    static ulong Read(byte[] b, ref int i)
    {
        ulong v = 0;
        for (int shift = 0; ; shift += 7)
        {
            var x = b[i++];
            v |= (ulong)(x & 0x7F) << shift;
            if (x < 0x80) return v;
        }
    }
}
