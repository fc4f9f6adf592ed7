namespace ObmeLia.Models.WeakReferenceMesseges
{
    public class TotalUpdateMessage
    {
        public TotalUpdateMessage() { }
    }
}
