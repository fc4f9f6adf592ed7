/*
 * Stores a remembered device; its strings stay null unless assigned, despite non-nullable types.
 */
namespace ObmeLia.Models;

public class KnownDevice
{
    public string Id { get; set; }
    
    public string DriveName { get; set; }

    public string InternalName { get; set; }
    
    public string LastConnectVersion { get; set; }

    public string Image { get; set; }
}
