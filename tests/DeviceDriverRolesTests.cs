/*
 * Checks the shared driver roles through small fakes: a PhysicalLogBase subclass whose overrides
 * supply the parts of the device ID, and an IDigitalIOPorts that records each call as text for the
 * switch and valve. Prober exceptions are checked by capturing on Console.Out what the
 * SmartInspect stub writes while one is built. Test parallelization is off for the whole assembly.
 * That keeps Logged's swap of the process-wide Console.Out from catching lines that another test
 * writes at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DeviceDriverRoles;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class DeviceDriverRolesTests
    {
        /// <summary>
        /// Exposes the protected state, error, Log and PhysicalLog members to the tests; the three
        /// overrides give the COM3, 7 and flow parts of the ID.
        /// </summary>
        class Driver : PhysicalLogBase
        {
            public void SetState(DevDriverState aState, Exception aError) { CurDriverState = aState; ErrorException = aError; }
            public void Write(string aMessage) { Log(aMessage); }
            public void Measure(double aValue, DateTime aTime, LogSourceInfo aSource) { PhysicalLog(aValue, aTime, aSource); }
            protected override string GetPhysicalConnection() { return "COM3"; }
            protected override string GetAddressInfo() { return "7"; }
            protected override string GetDeviceInfo() { return "flow"; }
            public override void Dispose() { }
        }

        /// <summary>
        /// Each port call is stored as text so that order and arguments can be compared. ReadIOPort
        /// returns whatever Raw holds, and the fixed Pending state and Error instance let a test
        /// see what the switch passes through. DevLogEvent discards its handlers.
        /// </summary>
        class Ports : IDigitalIOPorts
        {
            public readonly List<string> Calls = new List<string>();
            public long Raw;
            public readonly Exception Error = new Exception("port");
            public void CreateOutputPort(short firstBit, short lastBit) { Calls.Add("out " + firstBit + "-" + lastBit); }
            public void CreateInputPort(short firstBit, short lastBit) { Calls.Add("in " + firstBit + "-" + lastBit); }
            public void WriteIOPort(short port, long val) { Calls.Add("write " + port + "=" + val); }
            public long ReadIOPort(short port) { return Raw; }
            public string GetDeviceID() { return "ports"; }
            public DevDriverState GetDriverState() { return DevDriverState.Pending; }
            public Exception GetError() { return Error; }
            public event DevLogEventDelegate DevLogEvent { add { } remove { } }
        }

        [Fact]
        public void DriverBaseBuildsTheIdPrefixesLogLinesAndKeepsStateAndError()
        {
            Driver driver = new Driver();
            // The expected ID is the machine name, connection, address and device info joined by
            // colons.
            string id = Environment.MachineName + ":COM3:7:flow";
            Assert.Equal(id, driver.GetDeviceID());
            List<string> lines = new List<string>();
            // Logging with no handler subscribed must not throw, and the line is not delivered
            // later.
            driver.Write("silent");
            driver.DevLogEvent += (s, e) => lines.Add(e.LogMessage);
            driver.Write("hello");
            // Each line gets the ID and one space in front.
            Assert.Equal(new[] { id + " hello" }, lines);
            Exception error = new Exception("x");
            driver.SetState(DevDriverState.Error, error);
            Assert.Equal(DevDriverState.Error, driver.GetDriverState());
            Assert.Same(error, driver.GetError());
        }

        [Fact]
        public void PhysicalLogCarriesValueTimeAndSourceOnlyWhileListened()
        {
            Driver driver = new Driver();
            LogSourceInfo source = new LogSourceInfo("flow", "ml/min");
            DateTime time = new DateTime(2026, 1, 2);
            // A measurement with nobody listening, here with a null source, raises no event.
            driver.Measure(1.5, time, null);
            List<PhysicalLogEventArgs> events = new List<PhysicalLogEventArgs>();
            driver.PhysicalLogEvent += (s, e) => events.Add(e);
            driver.Measure(2.5, time, source);
            PhysicalLogEventArgs args = Assert.Single(events);
            // Value is the double as text in the current culture, so the expectation uses ToString
            // rather than a literal.
            Assert.Equal(2.5.ToString(), args.Value);
            Assert.Equal(time, args.TimeStamp);
            Assert.Same(source, args.SourceInfo);
        }

        [Fact]
        public void SwitchRegistersItsBitAsInputAndReadsRawZeroAsHigh()
        {
            Ports ports = new Ports();
            DigitalIOPortSwitch sw = new DigitalIOPortSwitch(ports, 4);
            Assert.Equal(new[] { "in 4-4" }, ports.Calls);
            Assert.Equal(ePinState.High, sw.Input);
            // 16 sets bit 4, the switch's bit: raw 0 reads High and the set bit reads Low.
            ports.Raw = 16;
            Assert.Equal(ePinState.Low, sw.Input);
            Assert.Equal(DevDriverState.Pending, sw.GetDriverState());
            Assert.Same(ports.Error, sw.GetError());
        }

        /// <summary>
        /// Construction registers the single bit as an output before any write. Active-high opens
        /// with 1 and closes with 0, and active-low swaps the two.
        /// </summary>
        [Theory]
        [InlineData(true, "write 2=1", "write 2=0")]
        [InlineData(false, "write 2=0", "write 2=1")]
        public void ValveRegistersItsBitAsOutputAndWritesTheActiveLevel(bool activeHigh, string open, string close)
        {
            Ports ports = new Ports();
            DigitalIOPortValve valve = new DigitalIOPortValve(ports, 2, activeHigh);
            valve.Open();
            valve.Close();
            Assert.Equal(new[] { "out 2-2", open, close }, ports.Calls);
        }

        /// <summary>
        /// Runs the action with Console.Out replaced by a StringWriter and restores the old writer
        /// in finally, even when the action throws. It returns what the SmartInspect stub printed
        /// as "[Level] message" lines.
        /// </summary>
        static string Logged(Action aAction)
        {
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try { aAction(); } finally { Console.SetOut(old); }
            return writer.ToString();
        }

        [Fact]
        public void ProberExceptionsLogTheirMessageAtTheGivenSeverity()
        {
            // Building the exception is what logs. Info maps to the Message level, an undefined
            // severity such as 42 to Debug, and the constructor without a severity to Error.
            Assert.Equal("[Message] a" + Environment.NewLine, Logged(() => new ProberCommandException("a", DeviceDriverLogSeverity.Info)));
            Assert.Equal("[Debug] b" + Environment.NewLine, Logged(() => new ProberCommunicationException("b", (DeviceDriverLogSeverity)42)));
            Assert.Equal("[Error] c" + Environment.NewLine, Logged(() => new ProberCommunicationException("c")));
            // With an inner exception, the inner one is logged first through LogException, and the
            // message follows at the Fatal level.
            string inner = Logged(() => new ProberCommandException("d", DeviceDriverLogSeverity.Fatal, new InvalidOperationException("inner")));
            Assert.StartsWith("[Exception] System.InvalidOperationException: inner", inner);
            Assert.EndsWith("[Fatal] d" + Environment.NewLine, inner);
        }
    }
}
