/*
 * Three plan tiers numbered 1 to 3; the default zero is unnamed.
 */
namespace ObmeLia.Enums
{
    public enum PlanEnum
    {
        Simple = 1,
        Popular = 2,
        Profitable = 3,
    }
}
