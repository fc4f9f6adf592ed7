/*
 * Passes payloads through SlipProtocol, with Encode adding framing and Decode removing it.
 */
using ObmeLia.Helpers;

namespace ObmeLia.Services
{
    class ProtocolHandler : IProtocolHandler
    {
        public byte[] Encode(byte[] payload) => SlipProtocol.Encode(payload);

        public byte[] Decode(byte[] framedPayload) => SlipProtocol.Decode(framedPayload);
    }
}
