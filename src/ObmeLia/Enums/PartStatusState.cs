/*
 * Two selection states, 1 and 2; a zero value matches neither.
 */
namespace ObmeLia.Enums
{
    public enum PartStatusState
    {
        Selected = 1,
        UnSelected = 2,
    }
}
