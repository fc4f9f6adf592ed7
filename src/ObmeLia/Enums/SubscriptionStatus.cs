namespace ObmeLia.Enums
{
    /// <summary>The server's subscription status under the name AccountViewModel reads it by.</summary>
    public enum SubscriptionStatus
    {
        Expired = SubStateEnum.Expired
    }
}
