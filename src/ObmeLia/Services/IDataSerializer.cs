/*
 * Declares serialization for objects or strings keyed by operation type, parsing of byte payloads
 * into a root object, and hex and CRC-16 helpers.
 */
using ObmeLia.Enums;

namespace ObmeLia.Services;

interface IDataSerializer
{
    string SerializeObject(object obj, OperationType opType);
    RootAppNamespace.root Deserialize(byte[] payload);
    
    bool CheckCrc16(string hex);
    byte[] HexStringToByteArray(string hex);
    /// <summary>
    /// Overload of the object version for payloads already held as a string.
    /// </summary>
    string SerializeObject(string payload, OperationType opType);
    byte[] HexStringToByteArrayFromBytes(byte[] bytes);
}
