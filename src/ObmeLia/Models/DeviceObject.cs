/*
 * Carries one device identifier stored as a signed byte, range -128 to 127.
 */
namespace ObmeLia.Models;

public class DeviceObject
{
    public sbyte DeviceId { get; set; }
}
