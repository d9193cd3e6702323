/*
 * Checks the Modbus RTU layer both as pure code and against the sensors on Driver.Port.
 * ModbusReader.Frame builds frames and Check accepts or rejects replies. Read and WriteAndCheck
 * move named sensor values over the line. UnitConverter converts pressures, percent of range
 * included, and Sensor.SetShift writes a zero shift and then clears it again.
 */
using System;
using System.IO;
using Oblador.BusSens;
using Xunit;

namespace Oblador.MViewer.Tests
{
    /// <summary>
    /// The Modbus RTU master, units and calibration; the stand-in serves ids 1, 2 and 5 (old firmware).
    /// </summary>
    public class BusTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own reader on
        /// the same port.
        /// </summary>
        ModbusReader reader = new ModbusReader { PortName = Driver.Port };

        /// <summary>
        /// Lets frames be written as int literals; each value is cast to byte with no range check.
        /// </summary>
        static byte[] Bytes(params int[] values)
        {
            return Array.ConvertAll(values, v => (byte)v);
        }

        [Fact]
        public void FramesCarryTheModbusCrc_RepliesAreCheckedForCrcIdFunctionAndLength()
        {
            // A read of one register at address 0 from id 1. The expected frame is the id, then
            // the five request bytes, then the two CRC bytes.
            byte[] request = ModbusReader.Frame(1, Bytes(3, 0, 0, 0, 1));
            Assert.Equal(Bytes(1, 3, 0, 0, 0, 1, 0x84, 0x0A), request);

            // A well-formed reply to that read: function 3, byte count 2 and one register 0x1234,
            // framed with its own CRC.
            byte[] reply = ModbusReader.Frame(1, Bytes(3, 2, 0x12, 0x34));
            ModbusReader.Check(request, reply);

            byte[] badCrc = (byte[])reply.Clone();
            // Flipping one data bit leaves the stored CRC stale, so Check must throw.
            badCrc[3] ^= 1;
            Assert.Throws<InvalidDataException>(() => ModbusReader.Check(request, badCrc));
            // The next three replies carry a valid CRC but have the wrong id, the wrong function,
            // or a byte count of 4 for a one-register request.
            Assert.Throws<InvalidDataException>(() => ModbusReader.Check(request, ModbusReader.Frame(2, Bytes(3, 2, 0x12, 0x34))));
            Assert.Throws<InvalidDataException>(() => ModbusReader.Check(request, ModbusReader.Frame(1, Bytes(4, 2, 0x12, 0x34))));
            Assert.Throws<InvalidDataException>(() => ModbusReader.Check(request, ModbusReader.Frame(1, Bytes(3, 4, 0, 0, 0x12, 0x34))));

            // A write of one register (function 16) at address 19 with value 7. Its reply echoes
            // the address and count, and an echo with address 20 must be refused.
            byte[] write = ModbusReader.Frame(1, Bytes(16, 0, 19, 0, 1, 2, 0, 7));
            ModbusReader.Check(write, ModbusReader.Frame(1, Bytes(16, 0, 19, 0, 1)));
            Assert.Throws<InvalidDataException>(() => ModbusReader.Check(write, ModbusReader.Frame(1, Bytes(16, 0, 20, 0, 1))));
        }

        [Fact]
        public void ExceptionReplyAndSilenceBecomeTheirExceptions()
        {
            // Id 5 answers with a Modbus exception reply, code 2, while id 9 does not answer at
            // all.
            ModbusException refused = Assert.Throws<ModbusException>(() => reader.Read(new Sensor { Id = 5 }, "CurrentTemperature"));
            Assert.Contains("2", refused.Message);
            Assert.Throws<TimeoutException>(() => reader.Read(new Sensor { Id = 9 }, "Serial"));
        }

        [Fact]
        public void ReadAndWriteAndCheckThroughTheStandIn()
        {
            Sensor sensor = new Sensor { Id = 2 };
            reader.Read(sensor, new[] { "Serial", "RangeUp", "RangeUnit" });
            Assert.Equal(100022u, sensor.Serial);
            Assert.Equal(250f, sensor.Range.Up);
            Assert.Equal(PressureUnit.kPa, sensor.Range.Unit);

            // The value is read back into a new Sensor, so the assert sees what the device holds
            // rather than the written object.
            sensor.FilterOrder = 7;
            reader.WriteAndCheck(sensor, new[] { "FilterOrder" });
            Sensor again = new Sensor { Id = 2 };
            reader.Read(again, "FilterOrder");
            Assert.Equal(7, again.FilterOrder);
        }

        [Fact]
        public void PercentIsOfTheRangeSpan()
        {
            // The span is 100 kPa starting at 50. So 75 kPa is (75-50)/100 = 25 %, 25 % is 50+25 =
            // 75 kPa = 0.75 bar, and 0.525 bar = 52.5 kPa is 2.5 %.
            SensorRange range = new SensorRange { Down = 50, Up = 150, Unit = PressureUnit.kPa };
            Assert.Equal(25, UnitConverter.Convert(PressureUnit.kPa, PressureUnit.pcnt, 75, range), 9);
            Assert.Equal(0.75, UnitConverter.Convert(PressureUnit.pcnt, PressureUnit.Bar, 25, range), 9);
            Assert.Equal(2.5, UnitConverter.Convert(PressureUnit.Bar, PressureUnit.pcnt, 0.525, range), 9);
            Assert.Equal(0.01, UnitConverter.GetConvertK(PressureUnit.kPa, PressureUnit.Bar), 12);
        }

        [Fact]
        public void SetShiftTakesThePresentPressure_RefusesAShiftBeyondZeroRange()
        {
            Sensor sensor = new Sensor { Id = 1 };
            reader.Read(sensor, new[] { "RangeDown", "RangeUp", "RangeUnit", "OutputUnit", "ZeroCount", "CurrentPreasure" });
            ushort count = sensor.ZeroCount;

            // On sensor 1 a pressure 30 above the present one is refused, and the unchanged
            // ZeroCount shows nothing was written. Only the start of the message is compared.
            Exception refused = Assert.Throws<Exception>(() => sensor.SetShift(reader, (float)sensor.CurrentPreasure + 30, 0.1));
            Assert.StartsWith(Lang.ShiftOutRange.Substring(0, 10), refused.Message);
            reader.Read(sensor, "ZeroCount");
            Assert.Equal(count, sensor.ZeroCount);

            try
            {
                // A pressure 20 above is accepted: the count rises by one and the shift is about
                // -20.
                sensor.SetShift(reader, (float)sensor.CurrentPreasure + 20, 0.1);
                reader.Read(sensor, "ZeroCount");
                Assert.Equal(count + 1, sensor.ZeroCount);
                Assert.InRange(sensor.ZeroShift, -21, -19);
            }
            finally
            {
                // Called without a pressure, SetShift clears the shift; being in finally, this
                // runs even when the asserts fail.
                sensor.SetShift(reader);
            }
            Assert.Equal(0f, sensor.ZeroShift);
        }
    }
}
