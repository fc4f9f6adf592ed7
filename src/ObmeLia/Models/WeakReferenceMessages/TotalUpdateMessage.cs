/*
 * Holds no data, so a receiver learns only that the message arrived.
 */
namespace ObmeLia.Models.WeakReferenceMessages
{
    public class TotalUpdateMessage
    {
        public TotalUpdateMessage() { }
    }
}
