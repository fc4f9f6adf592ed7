using ObmeLia.API.Exceptions;

namespace ObmeLia.Helpers;

/// <summary>
/// SLIP framing (RFC 1055): a frame is END (0xC0), the data with END escaped as ESC ESC_END (0xDB 0xDC)
/// and ESC as ESC ESC_ESC (0xDB 0xDD), then END.
/// </summary>
public static class SlipProtocol
{
    private const byte End = 0xC0, Esc = 0xDB, EscEnd = 0xDC, EscEsc = 0xDD;

    public static byte[] Encode(byte[] payload)
    {
        var frame = new List<byte>(payload.Length + 2) { End };
        foreach (byte b in payload)
        {
            if (b == End) { frame.Add(Esc); frame.Add(EscEnd); }
            else if (b == Esc) { frame.Add(Esc); frame.Add(EscEsc); }
            else frame.Add(b);
        }
        frame.Add(End);
        return frame.ToArray();
    }

    /// <summary>Unescapes one frame; END delimiters, if still there, are dropped.</summary>
    public static byte[] Decode(byte[] framedPayload)
    {
        var data = new List<byte>(framedPayload.Length);
        for (int i = 0; i < framedPayload.Length; i++)
        {
            byte b = framedPayload[i];
            if (b == End) continue;
            if (b == Esc)
            {
                if (++i == framedPayload.Length) throw new SlipProtocolDecodeException("SLIP frame ends with ESC");
                b = framedPayload[i] switch
                {
                    EscEnd => End,
                    EscEsc => Esc,
                    _ => throw new SlipProtocolDecodeException($"Invalid SLIP escape 0x{framedPayload[i]:X2}")
                };
            }
            data.Add(b);
        }
        return data.ToArray();
    }
}
