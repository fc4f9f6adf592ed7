using Google.Protobuf;
using ObmeLia.API.Exceptions;
using ObmeLia.Enums;
using RootAppNamespace;

namespace ObmeLia.Helpers;

/// <summary>
/// Bytes of one adapter message: the payload followed by its CRC-16/CCITT-FALSE
/// (polynomial 0x1021, initial value 0xFFFF, not reflected, no final XOR), high byte first.
/// Hex strings are upper case, without separators.
/// </summary>
public static class ByteDataHelper
{
    public static string SerializeObject(object obj, OperationType opType)
    {
        if (obj is not IMessage message)
            throw new DataSerializationException($"{opType}: {obj?.GetType().Name ?? "null"} is not a protocol message");
        return ToHexWithCrc(message.ToByteArray());
    }

    /// <summary>A routine payload of the server: base64 of the bytes to send, without CRC.</summary>
    public static string SerializeObject(string payload, OperationType opType) =>
        ToHexWithCrc(Convert.FromBase64String(payload));

    /// <summary>A received message with its CRC; null when the bytes are not a <see cref="root"/>.</summary>
    public static root? DeserializeObject(byte[] payload)
    {
        if (payload == null || payload.Length < 2) return null;
        try { return root.Parser.ParseFrom(payload, 0, payload.Length - 2); }
        catch (InvalidProtocolBufferException) { return null; }
    }

    public static bool CheckCrc16(string hex)
    {
        if (hex == null || hex.Length < 4 || hex.Length % 2 != 0) return false;
        var bytes = HexStringToByteArray(hex);
        int n = bytes.Length - 2;
        return Crc16(bytes.AsSpan(0, n)) == (bytes[n] << 8 | bytes[n + 1]);
    }

    public static byte[] HexStringToByteArray(string hex) => Convert.FromHexString(hex);

    private static string ToHexWithCrc(byte[] data) => Convert.ToHexString(data) + Crc16(data).ToString("X4");

    private static ushort Crc16(ReadOnlySpan<byte> data)
    {
        ushort crc = 0xFFFF;
        foreach (byte b in data)
        {
            crc ^= (ushort)(b << 8);
            for (int i = 0; i < 8; i++)
                crc = (crc & 0x8000) != 0 ? (ushort)(crc << 1 ^ 0x1021) : (ushort)(crc << 1);
        }
        return crc;
    }
}
