// Part of the stand-in for the trading system's servers, used to run and test the library.
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text;

namespace TradingServer
{
    /// <summary>
    /// The frame codec: u32 big-endian payload length, then entries of i32 big-endian field id,
    /// i32 big-endian value length (-1 = no value) and the value bytes.
    /// </summary>
    internal static class Frame
    {
        /// <summary>Reads one frame; null at the end of the stream.</summary>
        internal static Msg read(Stream oStream, Encoding oEncoding)
        {
            byte[] abLength = new byte[4];
            if (!fill(oStream, abLength))
            {
                return null;
            }
            byte[] abPayload = new byte[BinaryPrimitives.ReadUInt32BigEndian(abLength)];
            if (!fill(oStream, abPayload))
            {
                return null;
            }
            Msg oMsg = new Msg();
            int iPos = 0;
            while (iPos < abPayload.Length)
            {
                int iFid = BinaryPrimitives.ReadInt32BigEndian(abPayload.AsSpan(iPos));
                int iLength = BinaryPrimitives.ReadInt32BigEndian(abPayload.AsSpan(iPos + 4));
                iPos += 8;
                oMsg.add(iFid, iLength < 0 ? null : oEncoding.GetString(abPayload, iPos, iLength));
                iPos += Math.Max(iLength, 0);
            }
            return oMsg;
        }

        internal static byte[] encode(Msg oMsg, Encoding oEncoding)
        {
            MemoryStream oOut = new MemoryStream();
            byte[] abInt = new byte[4];
            oOut.Write(abInt);
            foreach (var oEntry in oMsg.Entries)
            {
                byte[] abValue = oEntry.Value == null ? null : oEncoding.GetBytes(oEntry.Value);
                BinaryPrimitives.WriteInt32BigEndian(abInt, oEntry.Key);
                oOut.Write(abInt);
                BinaryPrimitives.WriteInt32BigEndian(abInt, abValue == null ? -1 : abValue.Length);
                oOut.Write(abInt);
                if (abValue != null)
                {
                    oOut.Write(abValue);
                }
            }
            byte[] abFrame = oOut.ToArray();
            BinaryPrimitives.WriteUInt32BigEndian(abFrame, (uint)(abFrame.Length - 4));
            return abFrame;
        }

        private static bool fill(Stream oStream, byte[] abBuffer)
        {
            int iRead = 0;
            while (iRead < abBuffer.Length)
            {
                int iCount = oStream.Read(abBuffer, iRead, abBuffer.Length - iRead);
                if (iCount <= 0)
                {
                    return false;
                }
                iRead += iCount;
            }
            return true;
        }
    }
}
