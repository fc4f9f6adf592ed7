/*
 * Carries a firmware payload as four JSON strings: an Iv value and data for the main firmware,
 * plus data for two FlexRay firmware images.
 */
using System.Text.Json.Serialization;

namespace ObmeLia.Models;

public class Bin
{
    [JsonPropertyName("main_firmware_iv")]
    public string MainFirmwareIv { get; set; }

    [JsonPropertyName("main_firmware_data")]
    public string MainFirmwareData { get; set; }

    [JsonPropertyName("flex_ray_firmware_1_data")]
    public string FlexRayFirmware1Data { get; set; }

    [JsonPropertyName("flex_ray_firmware_2_data")]
    public string FlexRayFirmware2Data { get; set; }
}
