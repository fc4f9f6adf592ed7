/*
 * Forwards every serialization, CRC check and hex-parsing call to the static ByteDataHelper, so
 * this class holds no state of its own. The only step done here is turning raw bytes into a hex
 * string before parsing.
 */
using System;
using System.Timers;
using Google.Protobuf;
using ObmeLia.Helpers;
using RootAppNamespace;

namespace ObmeLia.Services
{
    class DataSerializer : IDataSerializer
    {
        public string SerializeObject(object obj, Enums.OperationType opType) => ByteDataHelper.SerializeObject(obj, opType);

        public root Deserialize(byte[] payload) => ByteDataHelper.DeserializeObject(payload);

        public bool CheckCrc16(string hex) => ByteDataHelper.CheckCrc16(hex);

        public byte[] HexStringToByteArray(string hex) => ByteDataHelper.HexStringToByteArray(hex);

        public string SerializeObject(string payload, Enums.OperationType opType) =>
            ByteDataHelper.SerializeObject(payload, opType);

        public byte[] HexStringToByteArrayFromBytes(byte[] bytes)
        {
            // BitConverter yields dash-separated uppercase pairs, so {0x0A, 0xFF} becomes "0A-FF",
            // then "0AFF", before the hex parser sees it.
            string realHexStr = BitConverter.ToString(bytes).Replace("-", "");
            return HexStringToByteArray(realHexStr);
        }
    }
}
