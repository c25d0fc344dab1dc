// PagerStub.cs - a stand-in for the G1 pager device, for running and testing the service
// pack without hardware. It opens a serial device (normally one end of a socat pty pair,
// see stubs/pager.sh) and answers the frames that the host code sends
// (G1FwUpdate PagerProgram, G1MenuPromptUpdate PagerProgramming): handshakes, mode switches,
// reads and writes of its EEPROM, flash and areas, versions and checksums.
// A command that its current mode (application or bootloader) does not serve gets no answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace PagerStub
{
    public class Program
    {
        // Pager state
        byte[] eeprom = new byte[0x10000];
        byte[] flash = new byte[0x100000];
        Dictionary<int, byte[]> areas = new Dictionary<int, byte[]>(); // whole-area writes, by write code
        bool boot;
        string g1Ver = "AVV0346EN", bldVer = "BLV0102A00", btVer = "BT01.02.03", gsmVer = "GSM_V2.3.1", esn = "1234567890";
        byte[] g1Sum = { 0x78, 0x56, 0x34, 0x12 }, bldSum = { 0x21, 0x43, 0x65, 0x87 };
        string dumpDir;
        SerialPort sp;
        volatile bool stop;
        bool trace;
        string fault = ""; // a failing pager, for the host's error paths: silent-reads, silent-bt-read, bad-read-crc, refuse-writes, late-handshakes
        int handshakeTries; // late-handshakes: the requests of the handshake now asked for

        // Read session
        int rdCode = -1, rdCounter, rdLastSeq = -1;
        byte[] rdData;
        bool rdLastFinal;

        // Write session
        int wrCode = -1, wrCounter, wrStart, wrLen, wrTotal;
        byte[] wrBuf;
        bool wrDone;

        public static int Main(string[] args)
        {
            var p = new Program();
            string port = null;
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string a = args[i], v = i + 1 < args.Length ? args[i + 1] : null;
                    if (a.StartsWith("--") && a != "--bootloader" && a != "--trace" && v == null) throw new ArgumentException(a + " needs a value");
                    switch (a)
                    {
                        case "--port": port = v; i++; break;
                        case "--g1-version": p.g1Ver = Fix(v, 9); i++; break;
                        case "--g1-checksum": p.g1Sum = Hex4(v); i++; break;
                        case "--bootloader-version": p.bldVer = Fix(v, 10); i++; break;
                        case "--bootloader-checksum": p.bldSum = Hex4(v); i++; break;
                        case "--esn": p.esn = v; i++; break;
                        case "--bt-version": p.btVer = Fix(v, 10); i++; break;
                        case "--gsm-version": p.gsmVer = v; i++; break;
                        case "--bootloader": p.boot = true; break;
                        case "--dump": p.dumpDir = v; i++; break;
                        case "--trace": p.trace = true; break;
                        case "--fault": p.fault = v; i++; break;
                        default: throw new ArgumentException("unknown option " + a);
                    }
                }
                if (port == null) throw new ArgumentException("--port DEVICE is required");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message + "\nusage: PagerStub.exe --port DEVICE [--bootloader] [--dump DIR] [--trace]\n" +
                    "  [--g1-version 9CHARS] [--g1-checksum HEX8] [--bootloader-version 10CHARS]\n" +
                    "  [--bootloader-checksum HEX8] [--esn ASCII] [--bt-version 10CHARS] [--gsm-version ASCII]\n" +
                    "  [--fault silent-reads|silent-bt-read|bad-read-crc|refuse-writes|late-handshakes]\n" +
                    "checksums are the 4 bytes in the order they are sent (as the host prints them)");
                return 2;
            }
            return p.Run(port);
        }

        static string Fix(string s, int n) { return (s ?? "").PadRight(n).Substring(0, n); }

        static byte[] Hex4(string s)
        {
            var b = new byte[4];
            for (int i = 0; i < 4; i++) b[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
            return b;
        }

        static string Hex(byte[] b) { return BitConverter.ToString(b).Replace("-", ""); }

        static byte CheckSum(byte[] b, int start, int len)
        {
            int sum = 0;
            for (int i = start; i < start + len; i++) sum += b[i];
            return (byte)~sum;
        }

        static int Crc(byte[] b, int start, int len)
        {
            int crc = 0;
            for (int i = start; i < start + len; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0x8408 : crc >> 1;
            }
            return crc & 0xFFFF;
        }

        static void Log(string s) { Console.Out.WriteLine(s); Console.Out.Flush(); }

        int Run(string port)
        {
            for (int i = 0; i < eeprom.Length; i++) eeprom[i] = 0xFF;
            for (int i = 0; i < flash.Length; i++) flash[i] = 0xFF;
            Array.Clear(eeprom, 0x3FD2, 0x1A); // the ESN field, NUL padded
            Encoding.ASCII.GetBytes(esn).CopyTo(eeprom, 0x3FD2);

            sp = new SerialPort(port, 115200, Parity.None, 8, StopBits.One);
            sp.ReadTimeout = 200;
            sp.Open();
            WatchSignals();
            Dump();
            Log("pager stand-in on " + port + ", " + (boot ? "bootloader" : "application") + " mode, G1 " + g1Ver + ", ESN " + esn);

            var buf = new List<byte>();
            var chunk = new byte[4096];
            while (!stop)
            {
                int n;
                try { n = sp.Read(chunk, 0, chunk.Length); }
                catch (TimeoutException) { buf.Clear(); continue; } // drop a stale partial frame
                for (int i = 0; i < n; i++) buf.Add(chunk[i]);
                Parse(buf);
            }
            Dump();
            Log("exit");
            return 0;
        }

        // SIGINT/SIGTERM end the loop so the images get dumped (Mono.Posix, loaded by name: it's Mono's own)
        void WatchSignals()
        {
            try
            {
                var asm = System.Reflection.Assembly.Load("Mono.Posix, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756");
                Type sigT = asm.GetType("Mono.Unix.UnixSignal"), numT = asm.GetType("Mono.Unix.Native.Signum");
                var sigs = Array.CreateInstance(sigT, 2);
                sigs.SetValue(Activator.CreateInstance(sigT, Enum.Parse(numT, "SIGINT")), 0);
                sigs.SetValue(Activator.CreateInstance(sigT, Enum.Parse(numT, "SIGTERM")), 1);
                var waitAny = sigT.GetMethod("WaitAny", new[] { sigs.GetType() });
                new System.Threading.Thread(() => { waitAny.Invoke(null, new object[] { sigs }); stop = true; }) { IsBackground = true }.Start();
            }
            catch (Exception) { } // not on Mono: a signal just ends the process
        }

        // Cuts whole frames off the buffer and handles them.
        void Parse(List<byte> buf)
        {
            while (buf.Count > 0)
            {
                if (buf[0] == 0x88) // raw CPS switch bit 88 00 00 00 00
                {
                    if (buf.Count < 5) return;
                    bool ok = buf[1] == 0 && buf[2] == 0 && buf[3] == 0 && buf[4] == 0;
                    buf.RemoveRange(0, ok ? 5 : 1);
                    if (ok)
                    {
                        Send(new byte[] { 0x08, 0, 0, 0, 0 });
                        boot = true;
                        Log("CPS switch bit: switch to bootloader");
                    }
                    continue;
                }
                if (buf[0] != 0x08) { buf.RemoveAt(0); continue; }
                if (buf.Count < 12) return;
                var h = buf.GetRange(0, 12).ToArray();
                if (CheckSum(h, 0, 11) != h[11]) { buf.RemoveAt(0); continue; }
                int code = (h[1] << 16) | (h[2] << 8) | h[3];
                int n = (h[6] << 8) | h[7];
                // The GSM version request says n=3 but sends no body.
                int total = 12 + (n > 0 && code != 0x010404 ? n + 2 : 0);
                if (buf.Count < total) return;
                var f = buf.GetRange(0, total).ToArray();
                buf.RemoveRange(0, total);
                if (trace) Log("<- " + Hex(f.Length > 40 ? f.Take(40).ToArray() : f) + (f.Length > 40 ? "... (" + f.Length + " bytes)" : ""));
                Handle(f, code, (h[4] << 8) | h[5], total > 12 ? n : 0, h[10]);
            }
        }

        void Send(byte[] b)
        {
            if (trace) Log("-> " + Hex(b.Length > 40 ? b.Take(40).ToArray() : b) + (b.Length > 40 ? "... (" + b.Length + " bytes)" : ""));
            sp.Write(b, 0, b.Length);
        }

        // Builds header(code, seq, n, status) + body + CRC(body) (no CRC when the body is empty).
        byte[] Frame(int code, int seq, int status, byte[] body)
        {
            int n = body.Length;
            var f = new byte[12 + n + (n > 0 ? 2 : 0)];
            f[0] = 0x08; f[1] = (byte)(code >> 16); f[2] = (byte)(code >> 8); f[3] = (byte)code;
            f[4] = (byte)(seq >> 8); f[5] = (byte)seq; f[6] = (byte)(n >> 8); f[7] = (byte)n;
            f[10] = (byte)status;
            f[11] = CheckSum(f, 0, 11);
            if (n > 0)
            {
                body.CopyTo(f, 12);
                int crc = Crc(f, 12, n);
                f[12 + n] = (byte)(crc >> 8); f[13 + n] = (byte)crc;
            }
            return f;
        }

        void Reply(int code, int seq, int status, byte[] body) { Send(Frame(code, seq, status, body)); }

        static byte[] Cat(params byte[][] parts)
        {
            var l = new List<byte>();
            foreach (var p in parts) l.AddRange(p);
            return l.ToArray();
        }

        static byte[] Ascii(string s) { return Encoding.ASCII.GetBytes(s); }

        static string Code(int c) { return string.Format("{0:X2} {1:X2} {2:X2}", c >> 16, (c >> 8) & 0xFF, c & 0xFF); }

        static int Be(byte[] b, int i, int len)
        {
            int v = 0;
            for (int k = 0; k < len; k++) v = (v << 8) | b[i + k];
            return v;
        }

        string Mode { get { return boot ? "bootloader" : "application"; } }

        void Handle(byte[] f, int code, int seq, int n, int status)
        {
            byte[] body = new byte[n];
            Array.Copy(f, 12, body, 0, n);
            var none = new byte[0];
            byte[] z2 = { 0, 0 };

            switch (code)
            {
                case 0x000000: // handshake [00 00 X]
                    if (n < 3) break;
                    if (fault == "late-handshakes" && ++handshakeTries < 3) { Log("fault: handshake not answered"); return; }
                    handshakeTries = 0;
                    int x = body[2], st = 0x20, b1, b2;
                    if (x == 0x06) { b1 = boot ? 0x00 : 0x02; b2 = 0x06; }
                    else if (x == 0x02) { b1 = boot ? 0x00 : 0x02; b2 = boot ? 0x06 : 0x10; st = boot ? 0x21 : 0x20; }
                    else if (x == 0x03 || x == 0x12) { b1 = 0x02; b2 = 0x10; }
                    else break;
                    Reply(0, seq, st, new byte[] { 0, (byte)b1, (byte)b2 });
                    Log(string.Format("handshake {0:X2} ({1} mode)", x, Mode));
                    return;
                case 0x002000: WriteData(body, seq); return;
                case 0x002001: WriteComplete(seq); return;
                case 0x010403:
                    if (boot) break;
                    Reply(code, seq, 0x20, new byte[3]);
                    boot = true;
                    Log("switch to bootloader");
                    return;
                case 0x0300F6:
                    if (!boot) break;
                    Reply(code, seq, 0x20, new byte[3]);
                    boot = false;
                    Log("reset to application");
                    return;
                case 0x0300F7:
                    if (!boot) break;
                    Reply(code, seq, 0x20, Cat(z2, Ascii(bldVer)));
                    Log("version bootloader " + bldVer);
                    return;
                case 0x0300F8:
                    if (!boot) break;
                    Reply(code, seq, 0x20, Cat(z2, bldSum));
                    Log("checksum bootloader " + Hex(bldSum));
                    return;
                case 0x010401:
                    if (boot) break;
                    Reply(code, seq, 0x20, Cat(z2, Ascii(g1Ver), Ascii(bldVer)));
                    Log("version G1 " + g1Ver + " bootloader " + bldVer);
                    return;
                case 0x010402:
                    if (boot) break;
                    Reply(code, seq, 0x20, Cat(z2, g1Sum, bldSum));
                    Log("checksum G1 " + Hex(g1Sum) + " bootloader " + Hex(bldSum));
                    return;
                case 0x010404:
                    if (boot) break;
                    Reply(code, seq, 0x20, Cat(z2, Ascii(gsmVer)));
                    Log("version GSM " + gsmVer);
                    return;
                case 0x010405:
                    if (boot) break;
                    Reply(code, seq, 0x20, Cat(z2, Ascii(btVer)));
                    Log("version BT " + btVer);
                    return;
            }

            if (status == 0x40 && n == 0 && code == rdCode)
            {
                if (fault == "silent-reads") Log("fault: read chunk not answered");
                else ReadChunk(seq);
                return;
            }
            if (status == 0x10 && n == 10 && !boot && ReadName(code) != null) { BeginRead(code, seq, body); return; }
            if (status == 0x10 && n == 14 && WriteName(code) != null && boot == IsFirmware(code)) { BeginWrite(code, seq, body); return; }
            Log("ignored " + Code(code) + " status " + status.ToString("X2") + " (" + Mode + " mode)");
        }

        static bool IsFirmware(int code) { return code >= 0x0300F1 && code <= 0x0300F3; }

        static string ReadName(int code)
        {
            switch (code)
            {
                case 0x010011: return "EEPROM";
                case 0x01000F: return "flash";
                case 0x010002: return "code plug EEPROM";
                case 0x010005: return "menu prompt table";
                case 0x010006: return "menu prompt data";
                case 0x010009: return "user guide table";
                case 0x01000A: return "user guide data";
                case 0x01000D: return "voice prompt table";
                case 0x01000E: return "voice prompt data";
                case 0x010018: return "voice message table";
            }
            return null;
        }

        static string WriteName(int code)
        {
            switch (code)
            {
                case 0x010010: return "EEPROM";
                case 0x0300F1: case 0x0300F2: case 0x0300F3: return "flash";
                case 0x010001: return "code plug EEPROM";
                case 0x010003: return "menu prompt";
                case 0x010007: return "user guide";
                case 0x01000B: return "voice prompt";
                case 0x010015: return "music alert";
                case 0x010019: return "prompt table";
                case 0x01001A: return "prompt data";
                case 0x010101: return "RTC";
            }
            return null;
        }

        static byte[] Slice(byte[] mem, int start, int len)
        {
            start = Math.Min(start, mem.Length);
            len = Math.Min(len, mem.Length - start);
            var r = new byte[len];
            Array.Copy(mem, start, r, 0, len);
            return r;
        }

        // Begin read, body: counter(2) 00 00 start(3) length(3)
        void BeginRead(int code, int seq, byte[] body)
        {
            rdCounter = Be(body, 0, 2);
            int start = Be(body, 4, 3), len = Be(body, 7, 3);
            if (fault == "silent-bt-read" && code == 0x010011 && start == 0x4150) { Log("fault: read of the BT bit not answered"); return; }
            switch (code)
            {
                case 0x010011: rdData = Slice(eeprom, start, len == 0 ? eeprom.Length : len); break;
                case 0x01000F: rdData = Slice(flash, start, len == 0 ? flash.Length : len); break;
                case 0x010002: start = 0; rdData = Slice(eeprom, 0, 0x8000); break;
                default:
                    {
                        // table and data reads of an area return what its write code last stored
                        int w = code == 0x010018 ? code : code <= 0x010006 ? 0x010003 : code <= 0x01000A ? 0x010007 : 0x01000B;
                        byte[] a;
                        if (!areas.TryGetValue(w, out a)) { a = new byte[256]; for (int i = 0; i < a.Length; i++) a[i] = 0xFF; }
                        rdData = a; start = 0;
                        break;
                    }
            }
            rdCode = code; rdLastSeq = -1; rdLastFinal = false;
            int l = rdData.Length;
            byte[] begun = Frame(code, seq, 0x20, new byte[] { (byte)(rdCounter >> 8), (byte)rdCounter, 0, (byte)(l >> 24), (byte)(l >> 16), (byte)(l >> 8), (byte)l });
            if (fault == "bad-read-crc") begun[begun.Length - 1] ^= 0xFF;
            Send(begun);
            Log(string.Format(code == 0x01000F ? "read {0} 0x{1:X6} {2} bytes" : "read {0} 0x{1:X4} {2} bytes", ReadName(code), start, l));
        }

        // Chunk k of a read is asked for with seq k+2; after the last chunk the same request means "complete".
        void ReadChunk(int seq)
        {
            byte[] ctr = { (byte)(rdCounter >> 8), (byte)rdCounter };
            int off = (seq - 2) * 128;
            if (seq >= 2 && off < rdData.Length && !(seq == rdLastSeq && rdLastFinal))
            {
                int k = Math.Min(128, rdData.Length - off);
                var d = new byte[k];
                Array.Copy(rdData, off, d, 0, k);
                Reply(0x002000, seq, 0x00, Cat(ctr, d));
                rdLastSeq = seq; rdLastFinal = off + k >= rdData.Length;
                return;
            }
            Reply(0x002001, seq, 0x00, ctr);
            rdCode = -1;
        }

        // Begin write, body: counter(2) 00 00 start(3) length(3) total(4)
        void BeginWrite(int code, int seq, byte[] body)
        {
            if (fault == "refuse-writes") { Log("fault: write refused"); return; }
            wrCode = code;
            wrCounter = Be(body, 0, 2);
            wrStart = Be(body, 4, 3);
            wrTotal = Be(body, 10, 4);
            wrBuf = new byte[Math.Max(wrTotal, 0)];
            wrLen = 0;
            wrDone = false;
            Reply(code, seq, 0x20, new byte[] { (byte)(wrCounter >> 8), (byte)wrCounter, 0 });
        }

        // Data packet k (seq k+2): counter(2) + up to 128 bytes; acked with header(write code, seq, 0, 0x40).
        // The data is stored as soon as all of it is in: the host sends the "complete" of an
        // application-mode write and closes the port without waiting, and on a pty its next
        // DiscardOutBuffer (TCOFLUSH) can drop that frame before socat has read it.
        void WriteData(byte[] body, int seq)
        {
            if (wrCode < 0 || body.Length < 2) { Log("ignored data packet (no write in progress)"); return; }
            int k = body.Length - 2, off = Math.Max(seq - 2, 0) * 128;
            if (off + k > wrBuf.Length) Array.Resize(ref wrBuf, off + k);
            Array.Copy(body, 2, wrBuf, off, k);
            wrLen = Math.Max(wrLen, off + k);
            Reply(wrCode, seq, 0x40, new byte[0]);
            if (wrLen >= wrTotal && wrTotal > 0 && !wrDone) Commit();
        }

        void WriteComplete(int seq)
        {
            if (wrCode < 0) { Log("ignored write complete (no write in progress)"); return; }
            if (!wrDone) Commit();
            if (IsFirmware(wrCode)) Reply(wrCode, seq, 0x20, new byte[2]); // application-mode writes get no reply
            else wrCode = -1;
        }

        void Commit()
        {
            wrDone = true;
            var data = new byte[wrLen];
            Array.Copy(wrBuf, data, wrLen);
            string name = WriteName(wrCode);
            if (wrCode == 0x010010 || IsFirmware(wrCode))
            {
                byte[] mem = wrCode == 0x010010 ? eeprom : flash;
                int len = Math.Max(0, Math.Min(wrLen, mem.Length - wrStart));
                Array.Copy(data, 0, mem, wrStart, len);
                Log(string.Format(IsFirmware(wrCode) ? "write {0} 0x{1:X6} {2} bytes" : "write {0} 0x{1:X4} {2} bytes", name, wrStart, wrLen));
            }
            else
            {
                areas[wrCode] = data;
                if (wrCode == 0x010001) Array.Copy(data, 0, eeprom, 0, Math.Min(data.Length, eeprom.Length));
                if (wrCode == 0x010101) Log("RTC " + RtcText(data));
                else Log(string.Format("write {0} {1} bytes", name, wrLen));
            }
            Dump();
        }

        // RTC bytes: 4 year digits, month, day, hour, minute, second
        static string RtcText(byte[] d)
        {
            if (d.Length < 9) return Hex(d);
            return string.Format("{0}{1}{2}{3}-{4:D2}-{5:D2} {6:D2}:{7:D2}:{8:D2}", d[0], d[1], d[2], d[3], d[4], d[5], d[6], d[7], d[8]);
        }

        void Dump()
        {
            if (dumpDir == null) return;
            try
            {
                Directory.CreateDirectory(dumpDir);
                File.WriteAllBytes(Path.Combine(dumpDir, "eeprom.bin"), eeprom);
                File.WriteAllBytes(Path.Combine(dumpDir, "flash.bin"), flash);
                foreach (var kv in areas)
                    File.WriteAllBytes(Path.Combine(dumpDir, string.Format("area-{0:X6}.bin", kv.Key)), kv.Value);
                byte[] rtc;
                if (areas.TryGetValue(0x010101, out rtc)) File.WriteAllText(Path.Combine(dumpDir, "rtc.txt"), RtcText(rtc) + "\n");
                File.WriteAllText(Path.Combine(dumpDir, "mode.txt"), Mode + "\n");
            }
            catch (Exception e) { Console.Error.WriteLine("dump failed: " + e.Message); }
        }
    }
}
