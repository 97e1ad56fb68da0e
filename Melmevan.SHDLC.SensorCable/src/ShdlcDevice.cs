/*
 * Sends the device-management commands of an SHDLC slave, each as one frame through the shared
 * ShdlcConnection to the address fixed at construction. Every command goes through the private
 * Transceive with a 500 ms timeout. Integers travel big-endian: BigEndian builds them and the
 * getters read them back byte by byte. The connection throws on no reply or a non-zero state, so
 * each method returns only on success. UpdateFirmware sends its start, block and finish commands
 * in that order.
 */
using System;
using System.Linq;

namespace Melmevan.SHDLC
{
    public static class AccessLevels
    {
        public const int Operator_Access_Level = 1;
        public const int R_and_D_Access_Level = 2;
    }

    /// <summary>
    /// Current: the address in use until the next reset. New: stored, and in use at once.
    /// </summary>
    public enum AddressType
    {
        Current = 0,
        New = 1
    }

    /// <summary>
    /// A device on an SHDLC connection; its commands go as SHDLC frames to its slave address.
    /// </summary>
    public class ShdlcDevice
    {
        private const int TIMEOUT_MS = 500;
        private const byte CMD_ADDRESS = 0x90;
        private const byte CMD_BAUDRATE = 0x91;
        private const byte CMD_FACTORY_RESET = 0x92;
        private const byte CMD_ACCESS_LEVEL = 0x93;
        private const byte CMD_SAVE_FACTORY_DEFAULTS = 0x94;
        private const byte CMD_RESET = 0xD3;
        private const byte CMD_UPDATE_START = 0xF0;
        private const byte CMD_UPDATE_BLOCK = 0xF1;
        private const byte CMD_UPDATE_FINISH = 0xF2;
        private const int UPDATE_BLOCK_SIZE = 200;

        protected ShdlcConnection _Connection;
        protected byte _SlaveAddr;

        public ShdlcDevice(ShdlcConnection aConnection, int aSlaveAddr)
        {
            _Connection = aConnection;
            // Convert.ToByte throws OverflowException for addresses outside 0 to 255, so a bad
            // address fails here rather than at the first command.
            _SlaveAddr = Convert.ToByte(aSlaveAddr);
        }

        private byte[] Transceive(byte aCommand, params byte[] aData)
        {
            byte state;
            byte[] rxData;
            // The state is dropped because ShdlcConnection.Transceive throws whenever it is not 0.
            // A command called without data passes an empty params array.
            _Connection.Transceive(_SlaveAddr, aCommand, aData, TIMEOUT_MS, out state, out rxData);
            return rxData;
        }

        private static byte[] BigEndian(int aValue)
        {
            // Most significant byte first: 115200 (0x0001C200) gives 00 01 C2 00.
            return new[] { (byte)(aValue >> 24), (byte)(aValue >> 16), (byte)(aValue >> 8), (byte)aValue };
        }

        public void Reset()
        {
            Transceive(CMD_RESET);
        }

        public void FactoryReset()
        {
            Transceive(CMD_FACTORY_RESET);
        }

        public void SaveFactoryDefaults()
        {
            Transceive(CMD_SAVE_FACTORY_DEFAULTS);
        }

        public int GetBaudrate()
        {
            byte[] rx = Transceive(CMD_BAUDRATE);
            // Rebuilds the big-endian value from the first four reply bytes; a shorter reply
            // throws IndexOutOfRangeException.
            return (rx[0] << 24) | (rx[1] << 16) | (rx[2] << 8) | rx[3];
        }

        public void SetBaudrate(int aBaudrate, bool aNonVolatile)
        {
            // Five data bytes: the baudrate big-endian, then 1 when aNonVolatile is set, else 0.
            // This only tells the device; the port keeps its own speed, which
            // ShdlcConnection.Baudrate sets.
            Transceive(CMD_BAUDRATE, BigEndian(aBaudrate).Concat(new[] { (byte)(aNonVolatile ? 1 : 0) }).ToArray());
        }

        public int GetDeviceAddress(AddressType aType)
        {
            return Transceive(CMD_ADDRESS, (byte)aType)[0];
        }

        public void SetDeviceAddress(AddressType aType, int aAddress)
        {
            Transceive(CMD_ADDRESS, (byte)aType, Convert.ToByte(aAddress));
        }

        public int GetAccessLevel(out bool aVolatile)
        {
            byte[] rx = Transceive(CMD_ACCESS_LEVEL);
            aVolatile = rx[1] != 0;
            return rx[0];
        }

        public void SetAccessLevel(int aLevel, bool aVolatile, ulong aKey)
        {
            // BitConverter yields the host's byte order, little-endian on the usual platforms, so
            // reversing sends the key most significant byte first. The frame is the level, the
            // volatile flag, then the eight key bytes.
            byte[] key = BitConverter.GetBytes(aKey).Reverse().ToArray();
            Transceive(CMD_ACCESS_LEVEL, new[] { Convert.ToByte(aLevel), (byte)(aVolatile ? 1 : 0) }.Concat(key).ToArray());
        }

        /// <summary>
        /// Writes a firmware image through the SHDLC bootloader: start with the length, the blocks
        /// with their offsets, then finish, after which the device restarts.
        /// </summary>
        public void UpdateFirmware(byte[] aImage)
        {
            Transceive(CMD_UPDATE_START, BigEndian(aImage.Length));
            for (int offset = 0; offset < aImage.Length; offset += UPDATE_BLOCK_SIZE)
            {
                // Each block carries its offset big-endian and up to 200 bytes, so a 450 byte
                // image goes as offsets 0, 200 and 400 with 200, 200 and 50 bytes. An empty image
                // sends only start and finish. A failing block throws, and finish is not sent.
                Transceive(CMD_UPDATE_BLOCK, BigEndian(offset).Concat(aImage.Skip(offset).Take(UPDATE_BLOCK_SIZE)).ToArray());
            }
            Transceive(CMD_UPDATE_FINISH);
        }

        /// <summary>
        /// Text for the state of an SHDLC reply.
        /// </summary>
        public string TranslateErrorCode(uint aErrorCode)
        {
            switch (aErrorCode)
            {
                case 0x00: return "No error.";
                case 0x01: return "Wrong data size for this command.";
                case 0x02: return "Unknown command.";
                case 0x03: return "No access right for this command.";
                case 0x04: return "Parameter out of range.";
                case 0x60: return "No new measurement value.";
                default: return "Unknown SHDLC error state " + aErrorCode + ".";
            }
        }
    }
}
