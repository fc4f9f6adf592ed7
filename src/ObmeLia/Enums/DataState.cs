/*
 * Data load states numbered from 1; zero-initialized fields hold no named member.
 */
namespace ObmeLia.Enums
{
    public enum DataState
    {
        Idle = 1,
        Loading = 2,
        Empty = 3,
    }
}
