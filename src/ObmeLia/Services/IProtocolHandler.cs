/*
 * Declares paired byte-array transforms: Encode for payloads, Decode for framed payloads.
 */
namespace ObmeLia.Services;

internal interface IProtocolHandler
{
    byte[] Encode(byte[] payload);
    byte[] Decode(byte[] framedPayload);
}
