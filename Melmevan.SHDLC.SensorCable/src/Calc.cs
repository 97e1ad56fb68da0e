using System;

namespace Melmevan.Calc
{
    /// <summary>
    /// CRC-32 (polynomial 0x04C11DB7 reflected, start and final XOR 0xFFFFFFFF) over 16 bit words,
    /// each taken high byte first.
    /// </summary>
    public class AtlasCrc32Calculator
    {
        /// <summary> Returns the CRC as two words, high word first. </summary>
        public ushort[] CalculateCrc(ushort[] words)
        {
            uint crc = 0xFFFFFFFF;
            foreach (ushort word in words)
            {
                foreach (byte b in new[] { (byte)(word >> 8), (byte)word })
                {
                    crc ^= b;
                    for (int i = 0; i < 8; i++)
                    {
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                    }
                }
            }
            crc ^= 0xFFFFFFFF;
            return new[] { (ushort)(crc >> 16), (ushort)crc };
        }
    }

    /// <summary>
    /// A flow unit code: prefix in bits 0-3, time base in bits 4-7, quantity in bits 8-12.
    /// </summary>
    public class FlowUnit
    {
        // factor of each prefix code; 0 where the code names no prefix
        private static readonly double[] PREFIX_FACTORS = { 0, 0, 0, 1e-9, 1e-6, 1e-3, 1e-2, 1e-1, 1, 0, 1e2, 1e3, 1e6, 1e9, 0, 0 };
        // seconds of each time base code: us, ms, s, min, h, day
        private static readonly double[] TIME_BASE_SECONDS = { 0, 1e-6, 1e-3, 1, 60, 3600, 86400 };

        private readonly double _ConversionFactor;

        private FlowUnit(double aConversionFactor)
        {
            _ConversionFactor = aConversionFactor;
        }

        /// <summary>
        /// Accepts the volume flows: litres (code 8) and normal or standard litres (codes 0 to 3).
        /// </summary>
        public static FlowUnit Parse(ushort code)
        {
            double prefix = PREFIX_FACTORS[code & 0x0F];
            int timeBase = (code >> 4) & 0x0F;
            int quantity = (code >> 8) & 0x1F;
            if (prefix == 0 || timeBase == 0 || timeBase >= TIME_BASE_SECONDS.Length || (quantity > 3 && quantity != 8))
            {
                throw new FormatException("Flow unit code 0x" + code.ToString("X4") + " is not a volume flow.");
            }
            return new FlowUnit(prefix / TIME_BASE_SECONDS[timeBase]);
        }

        /// <summary> Litres per second of one unit. </summary>
        public double GetConversionFactor()
        {
            return _ConversionFactor;
        }
    }
}
