/*
 * Acts as a Modbus RTU master on one serial port for ModbusSensor objects. Read and Write look up
 * a named entry in ModbusSensor.Registers and build a function 3 or function 16 PDU. They hand it
 * to Transact, which frames it with Frame and Crc16, exchanges it under a lock on the port and
 * validates the reply with Check. Values move between reply bytes and sensor fields through the
 * register's Get and Set delegates.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace Oblador.BusSens
{
    /// <summary>
    /// Ответ датчика с кодом исключения Modbus
    /// </summary>
    public class ModbusException : Exception
    {
        public ModbusException(byte code)
            : base(string.Format(Lang.ExceptionReply, code))
        {
        }
    }

    /// <summary>
    /// Ведущий Modbus RTU на последовательном порту: чтение (функция 3) и запись (функция 16)
    /// значений датчиков по их именам в карте регистров ModbusSensor
    /// </summary>
    public class ModbusReader
    {
        /// <summary>
        /// Ожидание ответа, мс
        /// </summary>
        const int timeout = 100;
        /// <summary>
        /// Пауза после широковещательного запроса, пока датчики его выполняют, мс
        /// </summary>
        const int broadcastDelay = 50;

        /// <summary>
        /// The port is also the lock object, so a property setter waits for any transaction in
        /// progress to finish.
        /// </summary>
        SerialPort port = new SerialPort();

        /// <summary>
        /// 0 обычный опрос; 1 команда Start каждому датчику перед чтением; больше 1 одна
        /// широковещательная Start за проход
        /// </summary>
        public int WMode;

        public string PortName
        {
            get { return port.PortName; }
            set
            {
                lock (port)
                {
                    // An open SerialPort rejects a new name, so the port is closed first; Transact
                    // reopens it under the new name on the next request.
                    port.Close();
                    port.PortName = value;
                }
            }
        }

        public int BaudRate
        {
            get { return port.BaudRate; }
            set { lock (port) port.BaudRate = value; }
        }

        public Parity Parity
        {
            get { return port.Parity; }
            set { lock (port) port.Parity = value; }
        }

        public void Read(ModbusSensor sensor, string name)
        {
            ModbusSensor.Register reg = ModbusSensor.Registers[name];
            byte[] reply = Transact(sensor.Id, 3, (byte)(reg.Address >> 8), (byte)reg.Address, 0, reg.Count);
            double value;
            // The float arrives high byte first and is reversed into the little-endian order
            // BitConverter reads.
            if (reg.IsFloat)
                value = BitConverter.ToSingle(new byte[] { reply[6], reply[5], reply[4], reply[3] }, 0);
            else
            {
                // Integers are assembled big-endian: for Serial, the data bytes 00 01 02 03 give
                // 0x00010203 = 66051.
                uint v = 0;
                for (int i = 0; i < 2 * reg.Count; i++)
                    v = (v << 8) | reply[3 + i];
                value = v;
            }
            reg.Set(sensor, value);
        }

        public void Read(ModbusSensor sensor, string[] names)
        {
            // Each name is its own transaction; an exception stops the loop, and the values read
            // before it stay stored.
            foreach (string name in names)
                Read(sensor, name);
        }

        public void Write(ModbusSensor sensor, string name)
        {
            Write(sensor.Id, sensor, name);
        }

        /// <summary>
        /// Записывает значение всем датчикам сети (идентификатор 0), без ответа
        /// </summary>
        public void WriteBroadcast(ModbusSensor sensor, string name)
        {
            Write(0, sensor, name);
        }

        /// <summary>
        /// Записывает значения и читает их обратно; несовпадение - исключение
        /// </summary>
        public void WriteAndCheck(ModbusSensor sensor, string[] names)
        {
            foreach (string name in names)
            {
                // The value is encoded before the round trip because Read overwrites the field
                // with the sensor's value. Comparing encoded bytes means a value that only loses
                // precision when cast to float still matches.
                byte[] written = Encode(sensor, ModbusSensor.Registers[name]);
                Write(sensor, name);
                Read(sensor, name);
                if (!Encode(sensor, ModbusSensor.Registers[name]).SequenceEqual(written))
                    throw new InvalidDataException(string.Format(Lang.NotWritten, name));
            }
        }

        void Write(byte id, ModbusSensor sensor, string name)
        {
            ModbusSensor.Register reg = ModbusSensor.Registers[name];
            byte[] data = Encode(sensor, reg);
            byte[] pdu = new byte[] { 16, (byte)(reg.Address >> 8), (byte)reg.Address, 0, reg.Count, (byte)data.Length };
            Transact(id, pdu.Concat(data).ToArray());
        }

        /// <summary>
        /// Значение датчика в байтах его регистров, старший байт первым
        /// </summary>
        static byte[] Encode(ModbusSensor sensor, ModbusSensor.Register reg)
        {
            double value = reg.Get(sensor);
            if (reg.IsFloat)
                return BitConverter.GetBytes((float)value).Reverse().ToArray();
            // The low byte goes last: 300 in one register gives 01 2C. Higher bits are dropped, so
            // 70000 in one register is written as 4464.
            byte[] data = new byte[2 * reg.Count];
            uint v = (uint)value;
            for (int i = data.Length - 1; i >= 0; i--, v >>= 8)
                data[i] = (byte)v;
            return data;
        }

        /// <summary>
        /// Отправляет запрос и возвращает проверенный ответ; для идентификатора 0 ответа не ждёт
        /// </summary>
        byte[] Transact(byte id, params byte[] pdu)
        {
            byte[] request = Frame(id, pdu);
            lock (port)
            {
                if (!port.IsOpen)
                {
                    port.ReadTimeout = timeout;
                    port.Open();
                }
                // Leftover bytes, such as a late reply to an earlier request, would otherwise be
                // read as the start of this reply.
                port.DiscardInBuffer();
                port.Write(request, 0, request.Length);
                if (id == 0)
                {
                    // A broadcast gets no reply; the pause lets the sensors act before the next
                    // request is sent.
                    Thread.Sleep(broadcastDelay);
                    return null;
                }
                byte[] reply = new byte[256];
                Receive(reply, 0, 3);
                // An exception reply is 5 bytes. A function 3 reply is 5 bytes plus its byte
                // count, so 9 for two registers. A function 16 reply echoes the address and count
                // in 8 bytes.
                int length = (reply[1] & 0x80) != 0 ? 5 : reply[1] == 3 ? 5 + reply[2] : 8;
                Receive(reply, 3, length - 3);
                Array.Resize(ref reply, length);
                Check(request, reply);
                return reply;
            }
        }

        void Receive(byte[] buffer, int offset, int count)
        {
            try
            {
                // SerialPort.Read may return fewer bytes than asked for, so the loop runs until
                // all of them have arrived.
                while (count > 0)
                {
                    int n = port.Read(buffer, offset, count);
                    offset += n;
                    count -= n;
                }
            }
            catch (TimeoutException)
            {
                throw new TimeoutException(Lang.NoReply);
            }
        }

        /// <summary>
        /// Проверяет ответ на запрос: CRC, идентификатор, функцию и длину; ответ-исключение
        /// становится ModbusException
        /// </summary>
        internal static void Check(byte[] request, byte[] reply)
        {
            int n = reply.Length;
            // The CRC covers all but the last two bytes, which hold it low byte first. The id and
            // function must match the request, with the exception bit 0x80 ignored.
            if (n < 5 || Crc16(reply, n - 2) != (reply[n - 2] | reply[n - 1] << 8) ||
                reply[0] != request[0] || (reply[1] & 0x7F) != request[1])
                throw new InvalidDataException(Lang.BadReply);
            if ((reply[1] & 0x80) != 0)
                throw new ModbusException(reply[2]);
            // request[5] is the requested register count: a read reply must carry 2 bytes per
            // register, and a write reply must echo request bytes 2 to 5.
            bool lengthOk = request[1] == 3
                ? reply[2] == 2 * request[5] && n == 5 + reply[2]
                : n == 8 && reply.Skip(2).Take(4).SequenceEqual(request.Skip(2).Take(4));
            if (!lengthOk)
                throw new InvalidDataException(Lang.BadReply);
        }

        /// <summary>
        /// Кадр RTU: идентификатор, PDU и CRC младшим байтом первым
        /// </summary>
        internal static byte[] Frame(byte id, byte[] pdu)
        {
            byte[] frame = new byte[pdu.Length + 3];
            frame[0] = id;
            pdu.CopyTo(frame, 1);
            ushort crc = Crc16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>
        /// CRC-16 Modbus (полином 0xA001, начальное значение 0xFFFF)
        /// </summary>
        internal static ushort Crc16(byte[] data, int count)
        {
            // Reflected CRC: each byte is XORed into the low end and shifted right eight times,
            // with 0xA001 XORed in whenever a 1 bit drops out.
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }
    }
}
