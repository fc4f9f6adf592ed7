/*
 * Five module targets from 1: Main, each Flex, both Flexes, or All.
 */
namespace ObmeLia.Enums
{
    public enum Modules
    {
        Main = 1,
        Flex1 = 2,
        Flex2 = 3,
        Flexes = 4,
        All = 5
    }
}
