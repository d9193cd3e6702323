using System;
using System.Collections.Generic;

namespace Oblador.BusSens
{
    /// <summary>
    /// Диапазон датчика
    /// </summary>
    public class SensorRange
    {
        public float Down;
        public float Up;
        public PressureUnit Unit;
    }

    /// <summary>
    /// Датчик давления на шине Modbus RTU: карта его регистров и прочитанные из них значения
    /// </summary>
    public class ModbusSensor
    {
        /// <summary>
        /// Версия ПО, начиная с которой датчик измеряет и температуру
        /// </summary>
        public const ushort versionTMode = 30;

        /// <summary>
        /// Сетевой идентификатор (адрес ведомого)
        /// </summary>
        public byte Id;
        public uint Serial;
        public ushort LiteFirmVersion;
        public ushort FirmwareCRC;
        public SensorRange Range = new SensorRange();
        public PressureUnit OutputUnit;
        /// <summary>
        /// NaN - нет значения, -Infinity и +Infinity - ниже и выше диапазона
        /// </summary>
        public double CurrentPreasure = double.NaN;
        public double CurrentTemperature = double.NaN;
        /// <summary>
        /// Температурный диапазон, °C
        /// </summary>
        public SensorRange RangeT = new SensorRange();
        /// <summary>
        /// Смещение нуля в единицах диапазона
        /// </summary>
        public float ZeroShift;
        public ushort ZeroCount;
        public ushort FilterOrder;
        /// <summary>
        /// Контроль диапазона: 0 отключен, 1 включен
        /// </summary>
        public ushort RangeCheck;
        /// <summary>
        /// Аппаратный фильтр: 0 выключен, 1 50 Гц, 2 60 Гц
        /// </summary>
        public ushort HardwareFilter;

        public uint RangeTDown
        {
            get { return (uint)RangeT.Down; }
            set { RangeT.Down = value; }
        }

        public uint RangeTUp
        {
            get { return (uint)RangeT.Up; }
            set { RangeT.Up = value; }
        }

        /// <summary>
        /// Регистр или группа регистров одного значения датчика
        /// </summary>
        internal class Register
        {
            public Register(ushort address, byte count, bool isFloat, Func<ModbusSensor, double> get, Action<ModbusSensor, double> set)
            {
                Address = address;
                Count = count;
                IsFloat = isFloat;
                Get = get;
                Set = set;
            }

            public readonly ushort Address;
            public readonly byte Count;
            /// <summary>
            /// float IEEE 754 в двух регистрах, старшее слово первым; иначе целое без знака
            /// </summary>
            public readonly bool IsFloat;
            public readonly Func<ModbusSensor, double> Get;
            public readonly Action<ModbusSensor, double> Set;
        }

        /// <summary>
        /// Карта регистров: имя значения или команды - его регистры
        /// </summary>
        internal static readonly Dictionary<string, Register> Registers = new Dictionary<string, Register>
        {
            { "Serial", new Register(0, 2, false, s => s.Serial, (s, v) => s.Serial = (uint)v) },
            { "LiteFirmVersion", new Register(2, 1, false, s => s.LiteFirmVersion, (s, v) => s.LiteFirmVersion = (ushort)v) },
            { "FirmwareCRC", new Register(3, 1, false, s => s.FirmwareCRC, (s, v) => s.FirmwareCRC = (ushort)v) },
            { "RangeDown", new Register(4, 2, true, s => s.Range.Down, (s, v) => s.Range.Down = (float)v) },
            { "RangeUp", new Register(6, 2, true, s => s.Range.Up, (s, v) => s.Range.Up = (float)v) },
            { "RangeUnit", new Register(8, 1, false, s => (double)s.Range.Unit, (s, v) => s.Range.Unit = (PressureUnit)v) },
            { "OutputUnit", new Register(9, 1, false, s => (double)s.OutputUnit, (s, v) => s.OutputUnit = (PressureUnit)v) },
            { "CurrentPreasure", new Register(10, 2, true, s => s.CurrentPreasure, (s, v) => s.CurrentPreasure = v) },
            { "CurrentTemperature", new Register(12, 2, true, s => s.CurrentTemperature, (s, v) => s.CurrentTemperature = v) },
            { "RangeTDown", new Register(14, 1, false, s => s.RangeTDown, (s, v) => s.RangeTDown = (uint)v) },
            { "RangeTUp", new Register(15, 1, false, s => s.RangeTUp, (s, v) => s.RangeTUp = (uint)v) },
            { "ZeroShift", new Register(16, 2, true, s => s.ZeroShift, (s, v) => s.ZeroShift = (float)v) },
            { "ZeroCount", new Register(18, 1, false, s => s.ZeroCount, (s, v) => s.ZeroCount = (ushort)v) },
            { "FilterOrder", new Register(19, 1, false, s => s.FilterOrder, (s, v) => s.FilterOrder = (ushort)v) },
            { "RangeCheck", new Register(20, 1, false, s => s.RangeCheck, (s, v) => s.RangeCheck = (ushort)v) },
            { "HardwareFilter", new Register(21, 1, false, s => s.HardwareFilter, (s, v) => s.HardwareFilter = (ushort)v) },
            // Команда: запись 1 запускает измерение
            { "Start", new Register(22, 1, false, s => 1, (s, v) => { }) },
        };

        /// <summary>
        /// Заводская настройка: сбрасывает смещение нуля
        /// </summary>
        public void SetShift(ModbusReader reader)
        {
            ZeroShift = 0;
            reader.WriteAndCheck(this, new string[] { "ZeroShift" });
        }

        /// <summary>
        /// Компенсация смещения: текущее давление датчика принимается равным pressure (в единицах
        /// диапазона); смещение больше zeroRange размаха диапазона не записывается
        /// </summary>
        public void SetShift(ModbusReader reader, float pressure, double zeroRange)
        {
            reader.Read(this, new string[] { "ZeroShift", "CurrentPreasure" });
            double shift = ZeroShift + UnitConverter.Convert(OutputUnit, Range.Unit, CurrentPreasure, Range) - pressure;
            double limit = zeroRange * (Range.Up - Range.Down);
            // A reading of NaN or an infinity gives no shift to write and is refused too.
            if (!(Math.Abs(shift) <= limit))
                throw new Exception(string.Format(Lang.ShiftOutRange, shift, limit));
            ZeroShift = (float)shift;
            reader.WriteAndCheck(this, new string[] { "ZeroShift" });
        }
    }
}
