using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace G1ServicePack.Tests
{
    /// <summary>
    /// The pager stand-in (stubs/PagerStub) on one end of a socat pty pair; Port is the other end.
    /// Its memory is dumped into Dir (eeprom.bin, flash.bin, ...) after each write.
    /// </summary>
    sealed class Pager : IDisposable
    {
        /// <summary>
        /// Each instance has its own directory, so every test gets its own ptys and dump files.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "g1pager-" + Guid.NewGuid().ToString("N"));
        public string Port { get { return Path.Combine(Dir, "ttyHost"); } }
        public readonly StringWriter Log = new StringWriter();
        readonly Process socat, stub;

        public Pager(params string[] options)
        {
            Directory.CreateDirectory(Dir);
            string dev = Path.Combine(Dir, "ttyPager");
            // raw,echo=0 passes the bytes through unchanged and sends nothing back to the sender.
            socat = Start("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + dev);
            // socat creates the links after it starts, so the port cannot be opened until both
            // exist.
            while (!File.Exists(Port) || !File.Exists(dev)) { Thread.Sleep(50); }
            // With --none, the port exists but nothing answers, and stub stays null.
            if (options.Length > 0 && options[0] == "--none") { return; }
            string exe = Path.Combine(Data.Root, "stubs", "PagerStub", "bin", "Debug", "net48", "PagerStub.exe");
            stub = Start("mono", exe + " --port " + dev + " --dump " + Dir + " " + string.Join(" ", options));
            Thread.Sleep(1500);
        }

        Process Start(string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true };
            Process p = Process.Start(psi);
            // The handler runs on another thread, and e.Data is null at the end of output, which
            // writes an empty line.
            p.OutputDataReceived += (s, e) => { lock (Log) { Log.WriteLine(e.Data); } };
            p.BeginOutputReadLine();
            return p;
        }

        public byte[] Memory(string name) { return File.ReadAllBytes(Path.Combine(Dir, name)); }

        /// <summary>Takes the line away from the host (ends socat), as a pager unplugged in the middle of a call.</summary>
        public void Unplug() { socat.Kill(); socat.WaitForExit(); }

        /// <summary>
        /// Asserts that the dump file shows the expected bytes (the whole file, or those at address), waiting up to 5 s:
        /// the stand-in dumps after it acks the last packet, and a write that ends without a reply returns before that.
        /// </summary>
        public void AssertDumped(string name, byte[] expected, int address = -1)
        {
            byte[] found = null;
            // Up to 50 tries, 100 ms apart after the first, makes about 5 s.
            for (int i = 0; i < 50 && (found == null || !found.SequenceEqual(expected)); i++)
            {
                Thread.Sleep(i == 0 ? 0 : 100);
                try
                {
                    byte[] all = Memory(name);
                    // An address of -1 means the whole file is compared.
                    found = address < 0 ? all : all.Skip(address).Take(expected.Length).ToArray();
                }
                catch (IOException)
                {
                }
            }
            Assert.Equal(expected, found);
        }

        /// <summary>
        /// Asserts that count lines of the stand-in's log hold the text, waiting up to 5 s: its output reaches Log asynchronously.
        /// </summary>
        public void AssertLogged(int count, string text)
        {
            int found = -1;
            // The count must be exact, so more matching lines than count also fail once the wait
            // runs out.
            for (int i = 0; i < 50 && found != count; i++)
            {
                Thread.Sleep(i == 0 ? 0 : 100);
                lock (Log) { found = Log.ToString().Split('\n').Count(l => l.Contains(text)); }
            }
            Assert.Equal(count, found);
        }

        public void Dispose()
        {
            foreach (Process p in new[] { stub, socat })
            {
                if (p != null && !p.HasExited) { p.Kill(); p.WaitForExit(); }
            }
            Directory.Delete(Dir, true);
        }
    }
}
