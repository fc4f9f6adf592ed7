/*
 * Wraps a DeviceKit in a CommunityToolkit.Mvvm ValueChangedMessage, so receivers read it from
 * Value.
 */
using Microsoft.Maui.Graphics;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace ObmeLia.Models.WeakReferenceMessages
{
    public class QuantityMessage(DeviceKit value) : ValueChangedMessage<DeviceKit>(value)
    {
    }
}
