// Stand-in for the external xdelta3 tool: the VCDIFF delta format (RFC 3284) with its default code
// table, one window over the whole source and target, and xdelta3's Adler-32 check of the target.
using System;
using System.Collections.Generic;
using System.IO;

namespace Xdelta3
{
    public static class Vcdiff
    {
        const byte VCD_DECOMPRESS = 0x01, VCD_CODETABLE = 0x02, VCD_APPHEADER = 0x04;
        const byte VCD_SOURCE = 0x01, VCD_TARGET = 0x02, VCD_ADLER32 = 0x04;
        const int NOOP = 0, ADD = 1, RUN = 2, COPY = 3;
        const int NearSize = 4, SameSize = 3, MinMatch = 4;
        static readonly byte[] Magic = { 0xD6, 0xC3, 0xC4, 0x00 };

        struct Code { public int Type1, Size1, Mode1, Type2, Size2, Mode2; }
        static readonly Code[] Table = BuildDefaultTable();

        static Code[] BuildDefaultTable()
        {
            List<Code> t = new List<Code>();
            t.Add(new Code { Type1 = RUN });
            for (int s = 0; s <= 17; s++) t.Add(new Code { Type1 = ADD, Size1 = s });
            for (int m = 0; m < 9; m++)
            {
                t.Add(new Code { Type1 = COPY, Mode1 = m });
                for (int s = 4; s <= 18; s++) t.Add(new Code { Type1 = COPY, Size1 = s, Mode1 = m });
            }
            for (int m = 0; m < 6; m++)
                for (int a = 1; a <= 4; a++)
                    for (int s = 4; s <= 6; s++) t.Add(new Code { Type1 = ADD, Size1 = a, Type2 = COPY, Size2 = s, Mode2 = m });
            for (int m = 6; m < 9; m++)
                for (int a = 1; a <= 4; a++) t.Add(new Code { Type1 = ADD, Size1 = a, Type2 = COPY, Size2 = 4, Mode2 = m });
            for (int m = 0; m < 9; m++) t.Add(new Code { Type1 = COPY, Size1 = 4, Mode1 = m, Type2 = ADD, Size2 = 1 });
            return t.ToArray();
        }

        public static uint Adler32(byte[] data)
        {
            uint a = 1, b = 0;
            foreach (byte d in data) { a = (a + d) % 65521; b = (b + a) % 65521; }
            return (b << 16) | a;
        }

        // ---- decoding ----

        sealed class Reader
        {
            readonly byte[] buf; int pos; readonly int end;
            public Reader(byte[] buf, int pos, int end) { this.buf = buf; this.pos = pos; this.end = end; }
            public bool AtEnd { get { return pos >= end; } }
            public int Pos { get { return pos; } }
            public byte Byte() { if (pos >= end) throw new InvalidDataException("unexpected end of delta"); return buf[pos++]; }
            public int Int()
            {
                long v = 0;
                for (int n = 0; n < 10; n++)
                {
                    byte b = Byte();
                    v = (v << 7) | (uint)(b & 0x7F);
                    if (v > int.MaxValue) throw new InvalidDataException("integer overflow in delta");
                    if ((b & 0x80) == 0) return (int)v;
                }
                throw new InvalidDataException("bad integer in delta");
            }
            public Reader Section(int length)
            {
                if (length < 0 || pos + length > end) throw new InvalidDataException("section past end of delta");
                Reader r = new Reader(buf, pos, pos + length); pos += length; return r;
            }
        }

        public static byte[] Decode(byte[] source, byte[] delta)
        {
            Reader r = new Reader(delta, 0, delta.Length);
            for (int i = 0; i < 4; i++) if (r.Byte() != Magic[i]) throw new InvalidDataException("not a VCDIFF input");
            byte hdr = r.Byte();
            if ((hdr & VCD_DECOMPRESS) != 0) throw new InvalidDataException("secondary compressor " + r.Byte() + " not supported");
            if ((hdr & VCD_CODETABLE) != 0) throw new InvalidDataException("application code tables not supported");
            if ((hdr & VCD_APPHEADER) != 0) r.Section(r.Int());
            MemoryStream output = new MemoryStream();
            while (!r.AtEnd) DecodeWindow(r, source, output);
            return output.ToArray();
        }

        static void DecodeWindow(Reader r, byte[] source, MemoryStream output)
        {
            byte win = r.Byte();
            byte[] segment = new byte[0];
            if ((win & (VCD_SOURCE | VCD_TARGET)) != 0)
            {
                int size = r.Int(), position = r.Int();
                byte[] from = (win & VCD_SOURCE) != 0 ? source : output.ToArray();
                if (position + (long)size > from.Length) throw new InvalidDataException("source segment out of range");
                segment = new byte[size];
                Array.Copy(from, position, segment, 0, size);
            }
            Reader enc = r.Section(r.Int());
            int targetLength = enc.Int();
            if (enc.Byte() != 0) throw new InvalidDataException("compressed sections not supported");
            int dataLength = enc.Int(), instLength = enc.Int(), addrLength = enc.Int();
            uint checksum = 0;
            if ((win & VCD_ADLER32) != 0) for (int i = 0; i < 4; i++) checksum = (checksum << 8) | enc.Byte();
            Reader data = enc.Section(dataLength), inst = enc.Section(instLength), addr = enc.Section(addrLength);

            byte[] target = new byte[targetLength];
            int t = 0;
            int[] near = new int[NearSize], same = new int[SameSize * 256];
            int nextNear = 0;
            while (!inst.AtEnd)
            {
                Code c = Table[inst.Byte()];
                for (int half = 0; half < 2; half++)
                {
                    int type = half == 0 ? c.Type1 : c.Type2, size = half == 0 ? c.Size1 : c.Size2, mode = half == 0 ? c.Mode1 : c.Mode2;
                    if (type == NOOP) continue;
                    if (size == 0) size = inst.Int();
                    if (t + size > targetLength) throw new InvalidDataException("instruction past target window");
                    if (type == ADD) { for (int i = 0; i < size; i++) target[t++] = data.Byte(); }
                    else if (type == RUN) { byte b = data.Byte(); for (int i = 0; i < size; i++) target[t++] = b; }
                    else
                    {
                        int here = segment.Length + t, a;
                        if (mode == 0) a = addr.Int();
                        else if (mode == 1) a = here - addr.Int();
                        else if (mode < 2 + NearSize) a = near[mode - 2] + addr.Int();
                        else a = same[(mode - 2 - NearSize) * 256 + addr.Byte()];
                        near[nextNear] = a; nextNear = (nextNear + 1) % NearSize;
                        same[a % (SameSize * 256)] = a;
                        if (a < 0 || a >= here) throw new InvalidDataException("bad copy address");
                        for (int i = 0; i < size; i++, a++)
                            target[t++] = a < segment.Length ? segment[a] : target[a - segment.Length];
                    }
                }
            }
            if (t != targetLength) throw new InvalidDataException("target window is short");
            if ((win & VCD_ADLER32) != 0 && Adler32(target) != checksum) throw new InvalidDataException("target window checksum mismatch");
            output.Write(target, 0, target.Length);
        }

        // ---- encoding ----

        static void WriteInt(Stream s, int v)
        {
            Stack<byte> bytes = new Stack<byte>();
            bytes.Push((byte)(v & 0x7F));
            for (v >>= 7; v > 0; v >>= 7) bytes.Push((byte)(0x80 | (v & 0x7F)));
            foreach (byte b in bytes) s.WriteByte(b);
        }

        // Greedy matching of the target against the source on 4-byte blocks: matches become COPY
        // (the absolute address mode), the bytes between them ADD.
        public static byte[] Encode(byte[] source, byte[] target)
        {
            Dictionary<int, int> index = new Dictionary<int, int>();
            for (int i = 0; i + MinMatch <= source.Length; i++)
            {
                int key = BitConverter.ToInt32(source, i);
                if (!index.ContainsKey(key)) index[key] = i;
            }
            MemoryStream data = new MemoryStream(), inst = new MemoryStream(), addr = new MemoryStream();
            int pending = 0, t = 0;
            while (t < target.Length)
            {
                int at = 0, length = 0;
                if (t + MinMatch <= target.Length && index.TryGetValue(BitConverter.ToInt32(target, t), out at))
                    while (at + length < source.Length && t + length < target.Length && source[at + length] == target[t + length]) length++;
                if (length < MinMatch) { t++; pending++; continue; }
                FlushAdd(target, t, ref pending, data, inst);
                inst.WriteByte(19); WriteInt(inst, length); WriteInt(addr, at);
                t += length;
            }
            FlushAdd(target, t, ref pending, data, inst);

            MemoryStream enc = new MemoryStream();
            WriteInt(enc, target.Length);
            enc.WriteByte(0);
            WriteInt(enc, (int)data.Length); WriteInt(enc, (int)inst.Length); WriteInt(enc, (int)addr.Length);
            uint sum = Adler32(target);
            for (int s = 24; s >= 0; s -= 8) enc.WriteByte((byte)(sum >> s));
            data.WriteTo(enc); inst.WriteTo(enc); addr.WriteTo(enc);

            MemoryStream o = new MemoryStream();
            o.Write(Magic, 0, 4);
            o.WriteByte(0);
            if (source.Length > 0) { o.WriteByte(VCD_SOURCE | VCD_ADLER32); WriteInt(o, source.Length); WriteInt(o, 0); }
            else o.WriteByte(VCD_ADLER32);
            WriteInt(o, (int)enc.Length);
            enc.WriteTo(o);
            return o.ToArray();
        }

        static void FlushAdd(byte[] target, int t, ref int pending, Stream data, Stream inst)
        {
            if (pending == 0) return;
            data.Write(target, t - pending, pending);
            inst.WriteByte(1); WriteInt(inst, pending);
            pending = 0;
        }
    }
}
