// Stand-in for the FreeNet network library's packet class: only the members the game's scripts
// call, plus the framing that CNetworkManager and the server stand-in share.
// Layout of one packet on the wire: int16 body length, then the body: int16 protocol id followed
// by the pushed fields, little-endian; a string is an int16 byte count and its UTF-8 bytes.
using System;
using System.Collections.Generic;
using System.Text;

namespace FreeNet
{
    public class CPacket
    {
        readonly List<byte> body = new List<byte>();
        int position;

        public static CPacket create(short protocol_id)
        {
            CPacket packet = new CPacket();
            packet.push(protocol_id);
            return packet;
        }

        /// <summary>A received packet from its body (protocol id and fields).</summary>
        public static CPacket from_body(byte[] bytes)
        {
            CPacket packet = new CPacket();
            packet.body.AddRange(bytes);
            return packet;
        }

        /// <summary>The framed bytes to send: body length, then the body.</summary>
        public byte[] to_bytes()
        {
            byte[] bytes = new byte[body.Count + 2];
            BitConverter.GetBytes((short)body.Count).CopyTo(bytes, 0);
            body.CopyTo(bytes, 2);
            return bytes;
        }

        public void push(int data) { body.AddRange(BitConverter.GetBytes(data)); }
        public void push(short data) { body.AddRange(BitConverter.GetBytes(data)); }
        public void push(byte data) { body.Add(data); }
        public void push(float data) { body.AddRange(BitConverter.GetBytes(data)); }

        public void push(string data)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(data ?? "");
            push((short)bytes.Length);
            body.AddRange(bytes);
        }

        byte[] take(int count)
        {
            byte[] bytes = body.GetRange(position, count).ToArray();
            position += count;
            return bytes;
        }

        public short pop_protocol_id() { return pop_int16(); }
        public byte pop_byte() { return take(1)[0]; }
        public short pop_int16() { return BitConverter.ToInt16(take(2), 0); }
        public int pop_int32() { return BitConverter.ToInt32(take(4), 0); }
        public float pop_float() { return BitConverter.ToSingle(take(4), 0); }
        public string pop_string() { return Encoding.UTF8.GetString(take(pop_int16())); }
    }
}
