/*
 * Wraps one optional description string with no JSON attributes.
 */
namespace ObmeLia.Models;

public class RoutineDescription
{
    public string? Description { get; set; }
}
