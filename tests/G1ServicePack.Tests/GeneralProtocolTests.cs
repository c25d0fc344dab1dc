/*
 * Exercises the shared GeneralProtocol instance over a Pager's port. A 200-byte write to the menu
 * prompt area is checked three ways: in the pager's dump, in the CRC of its complete packet, and
 * by reading it back. Two faulty pagers must each make a read return null. Each test opens the
 * singleton's port and closes it in finally, so the next test can point it at a new pager.
 */
using System;
using System.Linq;
using SystemKernel;
using SystemKernel.Pelbenor.Library.Protocol;
using Xunit;

namespace G1ServicePack.Tests
{
    public class GeneralProtocolTests
    {
        [Fact]
        public void WholeAreaIsWrittenThenReadBack()
        {
            GeneralProtocol protocol = GeneralProtocol.GetInstance();
            byte[] data = Enumerable.Range(0, 200).Select(i => (byte)(255 - i)).ToArray();
            using (Pager pager = new Pager("--trace"))
            {
                // The singleton keeps its SerialDevice between tests, so the port name is set
                // again for each pager before Open.
                protocol.SerialDevice.PortName = pager.Port;
                protocol.SerialDevice.Open();
                try
                {
                    Assert.True(protocol.EnterPagerWrite(PagerProgram.PP_OperateCode.WriteMenuPromptFlash, data));
                    pager.AssertDumped("area-010003.bin", data);
                    // the write's complete packet (00 20 01) carries the CRC of its 2-byte body
                    pager.AssertLogged(1, "<- 08002001");
                    string complete;
                    lock (pager.Log) { complete = pager.Log.ToString().Split('\n').First(l => l.StartsWith("<- 08002001")).Trim(); }
                    // A log line reads "<- " followed by 32 hex digits, which are parsed here into
                    // a 16-byte frame.
                    byte[] frame = Enumerable.Range(0, 16).Select(i => Convert.ToByte(complete.Substring(3 + 2 * i, 2), 16)).ToArray();
                    // The CRC over frame bytes 12 and 13 must equal bytes 14 and 15, read high
                    // byte first.
                    Assert.Equal(Global.ByteArrayCRC(frame, 12, 2), (short)(frame[14] << 8 | frame[15]));

                    Assert.Equal(data, protocol.EnterPagerRead(PagerProgram.PP_OperateCode.ReadMenuPromptTableFlash));
                    Assert.Contains("read menu prompt table 0x0000 200 bytes", pager.Log.ToString());
                }
                finally
                {
                    protocol.SerialDevice.Close();
                }
            }
        }

        [Fact]
        public void ReadFromAFailingPagerGivesNull()
        {
            GeneralProtocol protocol = GeneralProtocol.GetInstance();
            // the packets not answered, or the begin's reply with a wrong CRC
            foreach (string fault in new[] { "silent-reads", "bad-read-crc" })
            {
                using (Pager pager = new Pager("--fault", fault))
                {
                    protocol.SerialDevice.PortName = pager.Port;
                    protocol.SerialDevice.Open();
                    try
                    {
                        Assert.Null(protocol.EnterPagerRead(PagerProgram.PP_OperateCode.ReadMenuPromptTableFlash));
                    }
                    finally
                    {
                        protocol.SerialDevice.Close();
                    }
                }
            }
        }
    }
}
