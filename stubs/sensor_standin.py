#!/usr/bin/env python3
# Stand-in for the pressure sensors on the RS-485 line, used where no hardware is
# attached: answers Modbus RTU requests (functions 3 and 16) on a serial line
# (a pty) as one slave per id given on the command line.
# Usage: python3 sensor_standin.py PORT [--old ID]... ID [ID ...]
import math
import os
import select
import struct
import sys
import time
import tty

SILENCE = 0.005  # end of frame after ~5 ms without bytes

# how much of each unit equals one pascal; 7 (pcnt) is percent of the range span
FACTORS = {0: 1.0, 1: 0.001, 2: 1e-6, 3: 1e-5, 4: 0.0001450377, 5: 1.019716e-5, 6: 0.00750064}
PCNT = 7
COMPUTED = {10, 11, 12, 13}    # CurrentPreasure, CurrentTemperature
READ_ONLY = COMPUTED | {18}    # ZeroCount
ZERO_SHIFT = {16, 17}
START = 22
OLD_ABSENT = {12, 13, 14, 15, 21}


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b
        for _ in range(8):
            crc = (crc >> 1) ^ 0xA001 if crc & 1 else crc >> 1
    return crc


def with_crc(body):
    return body + struct.pack('<H', crc16(body))


def float_regs(value):
    return list(struct.unpack('>HH', struct.pack('>f', value)))


class Sensor:
    def __init__(self, sid, old):
        self.sid = sid
        self.present = set(range(23)) - (OLD_ABSENT if old else set())
        r = {}
        r[0], r[1] = divmod(100000 + sid * 11, 0x10000)
        r[2] = 20 if old else 31
        r[3] = 0xA5C3
        r[4], r[5] = float_regs(0.0)
        r[6], r[7] = float_regs(250.0)
        r[8] = 1
        r[9] = 1
        r[14] = 0
        r[15] = 60
        r[16], r[17] = float_regs(0.0)
        r[18] = 0
        r[19] = 4
        r[20] = 1
        r[21] = 1
        self.regs = r

    def get_float(self, addr):
        return struct.unpack('>f', struct.pack('>HH', self.regs[addr], self.regs[addr + 1]))[0]

    def pressure(self, t):
        down, up = self.get_float(4), self.get_float(6)
        span = up - down
        p = down + span * (0.5 + 0.3 * math.sin(t / 7)) - self.get_float(16)
        if self.regs[20] == 1 and p < down:
            return float('-inf')
        if self.regs[20] == 1 and p > up:
            return float('inf')
        unit, out = self.regs[8], self.regs[9]
        if out == PCNT:
            return (p - down) / span * 100 if span else 0.0
        if out != unit and unit in FACTORS and out in FACTORS:
            return p / FACTORS[unit] * FACTORS[out]
        return p

    def read(self, start, count):
        """Register values, or None when an address is not present."""
        addrs = range(start, start + count)
        if any(a not in self.present for a in addrs):
            return None
        t = time.time()
        live = self.regs.copy()
        live[10], live[11] = float_regs(self.pressure(t))
        live[12], live[13] = float_regs(22 + 2 * math.sin(t / 30))
        live[START] = 0
        return [live[a] for a in addrs]

    def can_write(self, start, count):
        addrs = range(start, start + count)
        return all(a in self.present and a not in READ_ONLY for a in addrs)

    def write(self, start, values):
        for i, v in enumerate(values):
            if start + i != START:
                self.regs[start + i] = v
        if ZERO_SHIFT & set(range(start, start + len(values))):
            self.regs[18] = (self.regs[18] + 1) & 0xFFFF


def handle(frame, sensors):
    """Return the reply bytes (or None) for one frame."""
    if len(frame) < 4 or crc16(frame[:-2]) != struct.unpack('<H', frame[-2:])[0]:
        return None
    sid, fn, body = frame[0], frame[1], frame[2:-2]
    if sid != 0 and sid not in sensors:
        return None
    targets = list(sensors.values()) if sid == 0 else [sensors[sid]]

    def exception(code):
        print('  -> exception %d' % code + (' (broadcast, no reply)' if sid == 0 else ''), flush=True)
        return None if sid == 0 else with_crc(bytes([sid, fn | 0x80, code]))

    if fn not in (3, 16) or len(body) < 4:
        print('id=%d fn=%d' % (sid, fn), flush=True)
        return exception(1 if fn not in (3, 16) else 3)
    start, count = struct.unpack('>HH', body[:4])
    line = 'id=%d fn=%d reg=%d count=%d' % (sid, fn, start, count)

    if fn == 3:
        print(line, flush=True)
        if sid == 0:
            print('  -> broadcast read ignored', flush=True)
            return None
        if count == 0 or count > 125 or len(body) != 4:
            return exception(3)
        values = targets[0].read(start, count)
        if values is None:
            return exception(2)
        return with_crc(bytes([sid, 3, 2 * count]) + struct.pack('>%dH' % count, *values))

    # fn == 16
    data = body[5:]
    if count == 0 or count > 123 or len(body) < 5 or body[4] != 2 * count or len(data) != 2 * count:
        print(line, flush=True)
        return exception(3)
    values = list(struct.unpack('>%dH' % count, data))
    print(line + ' values=%s' % values + (' (Start command)' if start <= START < start + count else ''),
          flush=True)
    if sid != 0 and not targets[0].can_write(start, count):
        return exception(2)
    for s in targets:
        if s.can_write(start, count):
            s.write(start, values)
    if sid == 0:
        return None
    return with_crc(bytes([sid, 16]) + struct.pack('>HH', start, count))


def main(argv):
    if len(argv) < 2:
        sys.exit('usage: sensor_standin.py PORT [--old ID]... ID [ID ...]')
    port, old, ids = argv[0], set(), []
    args = iter(argv[1:])
    for a in args:
        if a == '--old':
            old.add(int(next(args)))
        else:
            ids.append(int(a))
    if not ids:
        sys.exit('no slave ids given')
    sensors = {i: Sensor(i, i in old) for i in ids}

    fd = os.open(port, os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd)
    print('sensor stand-in on %s: ids %s, old %s' % (port, ids, sorted(old)), flush=True)
    while True:
        select.select([fd], [], [])
        try:
            frame = os.read(fd, 256)
            while select.select([fd], [], [], SILENCE)[0]:
                frame += os.read(fd, 256)
        except OSError:  # the other end of the line went away
            return
        reply = handle(frame, sensors)
        if reply:
            os.write(fd, reply)


if __name__ == '__main__':
    try:
        main(sys.argv[1:])
    except KeyboardInterrupt:
        pass
