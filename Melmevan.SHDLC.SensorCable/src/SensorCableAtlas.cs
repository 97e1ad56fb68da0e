/*
 * Extends a flow sensor on an SHDLC connection for the Atlas type, reading averaging and offset
 * through the DLL adapter, where every status code goes to SensorCableException.ThrowIfError.
 * Register access takes AtlasRegister values. Any EEPROM write that touches 0x31E1–0x31FC triggers
 * UpdateCrc, which recomputes three checksum blocks from EEPROM and rewrites only differing CRC
 * words.
 */
using Melmevan.Calc;

namespace Melmevan.SHDLC.SensorCable
{
    public class SensorCableAtlas : SensorCableFlowSensor
    {
        private const ushort ADDRESS_SERIAL_NUMBER = 0x31FD;

        /// <summary>
        /// Created on the first UpdateCrc call and reused after that; null until then.
        /// </summary>
        AtlasCrc32Calculator _crcCalculator;

        public bool Averaging
        {
            get
            {
                byte avg;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetAveraging(_Connection.PortHandle, _SlaveAddr, out avg));
                return avg != 0;
            }
            set
            {
                SensorCableException.ThrowIfError(SensorCableDllAdapter.SetAveraging(_Connection.PortHandle, _SlaveAddr, value ? (byte)1 : (byte)0));
            }
        }

        public override ushort Offset
        {
            get
            {
                ushort offset;
                SensorCableException.ThrowIfError(SensorCableDllAdapter.GetOffset(_Connection.PortHandle, _SlaveAddr, out offset));
                return offset;
            }
        }

        public SensorCableAtlas(ShdlcConnection aConnection, int aSlaveAddr) : base(aConnection, aSlaveAddr)
        {  
            if (Sensor != SensorType.Atlas) Sensor = SensorType.Atlas;
        }
        
        public void WriteRegister(AtlasRegister register, ushort data)
        {
            base.WriteRegister((byte)register, data);
        }

        public ushort ReadRegister(AtlasRegister register)
        {
            return base.ReadRegister((byte)register);
        }

        #region EEPROM

        private bool IsCrcUpdateRequired(ushort startAddress, ushort endAddress)
        {
            // Interval overlap test: 0x31F0..0x31F2 gives true, while a write only at 0x31FD gives
            // false.
            return startAddress <= 0x31FC && endAddress >= 0x31E1;
        }

        public void UpdateCrc()
        {
            if (_crcCalculator == null) _crcCalculator = new Melmevan.Calc.AtlasCrc32Calculator();
            // Each block's two CRC words follow its data: 0x31E1–0x31EB to 0x31EC/0x31ED,
            // 0x31F0–0x31F4 to 0x31F5/0x31F6, 0x31F8–0x31FA to 0x31FB/0x31FC.
            UpdateCrc(0x31E1, 11, 0x31EC);
            UpdateCrc(0x31F0, 5, 0x31F5);
            UpdateCrc(0x31F8, 3, 0x31FB);
        }

        private void UpdateCrc(ushort aStartAddress, uint aNbrOfWords, ushort aCrcTargetAddress)
        {
            ushort[] calcWords = new ushort[aNbrOfWords];
            for (ushort i = 0; i < aNbrOfWords; i++)
            {
                calcWords[i] = ReadEeprom((ushort)(aStartAddress + i));
            }
            ushort[] calcCrc = _crcCalculator.CalculateCrc(calcWords);
            ushort crcWord1 = ReadEeprom(aCrcTargetAddress);
            ushort crcWord2 = ReadEeprom((ushort)(aCrcTargetAddress + 1));
            // These writes go through the WriteEeprom override, which calls UpdateCrc again, but
            // nested passes write only words that still differ.
            if (calcCrc[0] != crcWord1) WriteEeprom(aCrcTargetAddress, calcCrc[0]);
            if (calcCrc[1] != crcWord2) WriteEeprom((ushort)(aCrcTargetAddress + 1), calcCrc[1]);
        }

        public override void WriteEeprom(ushort eepromAddr, ushort data)
        {
            base.WriteEeprom(eepromAddr, data);
            if (IsCrcUpdateRequired(eepromAddr, eepromAddr)) UpdateCrc();
        }

        public override void WriteEeprom(ushort startAddress, ushort[] data)
        {
            base.WriteEeprom(startAddress, data);
            // The end address is the last word written, so the overlap check covers the whole
            // array.
            if (IsCrcUpdateRequired(startAddress, (ushort)(startAddress + data.Length - 1))) UpdateCrc();
        }

        #endregion

        public override void SetLutIndex(byte lutIndex)
        {
        }

        public override ulong ReadChipSerialNumber()
        {
            ushort[] data = ReadEeprom(ADDRESS_SERIAL_NUMBER, 2);
            // Keeps the low 14 bits of each word: 0xC001 and 0x0002 give (1 << 14) | 2 = 16386.
            ulong serialNumber = ((ulong)(data[0] & 0x3FFF) << 14) | (ulong)(data[1] & 0x3FFF);
            return serialNumber;
        }

        public override ushort[] ReadWholeEeprom()
        {
            // Covers 0x3000–0x31FF, including the CRC blocks and serial number words.
            return ReadEeprom(0x3000, 0x200);
        }
    }
}
