/*
 * Carries a routine id, a control id and a toggle state together.
 */
namespace ObmeLia.Models;

public class RoutineCommandParameter
{
    public string? RoutineId { get; set; }

    public string? ControlId { get; set; }

    public bool IsToggled { get; set; }
}
