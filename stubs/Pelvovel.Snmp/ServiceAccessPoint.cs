// Stands in for the maker's SNMP library, which no registry serves: walks an agent with GetNext
// requests over UDP port 161, SNMP v1 and v2c, BER-encoded and decoded here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Pelvovel.Snmp
{
    public class ServiceAccessPoint
    {
        private const int SNMP_PORT = 161;
        private const int NO_SUCH_NAME = 2;
        private const int END_OF_MIB_VIEW = 0x82;

        private readonly string _community;
        private readonly SnmpVersion _version;
        private readonly int _timeout;
        private int _requestId;

        public ServiceAccessPoint(string community, SnmpVersion version, int timeout)
        {
            _community = community;
            _version = version;
            _timeout = timeout;
        }

        /// <summary>
        /// Walks the subtree under rootOid. No answer within the timeout raises TimeoutException;
        /// an unknown host raises the resolver's SocketException.
        /// </summary>
        public IList<Variable> Walk(string host, string rootOid)
        {
            if (_version == SnmpVersion.V3)
                throw new NotSupportedException("SNMP V3 needs security parameters that the settings do not hold.");

            List<Variable> variables = new List<Variable>();
            using (UdpClient client = new UdpClient(host, SNMP_PORT))
            {
                client.Client.ReceiveTimeout = _timeout;
                string oid = rootOid;
                while (true)
                {
                    byte[] request = EncodeGetNext(oid);
                    client.Send(request, request.Length);
                    IPEndPoint from = null;
                    byte[] reply;
                    try
                    {
                        reply = client.Receive(ref from);
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.TimedOut)
                    {
                        throw new TimeoutException(string.Format("No answer from {0} within {1} ms", host, _timeout), ex);
                    }

                    // Message, version, community, response PDU, request id, then the error status.
                    int pos = 0;
                    int tag;
                    Enter(reply, ref pos);
                    Read(reply, ref pos, out tag);
                    Read(reply, ref pos, out tag);
                    Enter(reply, ref pos);
                    Read(reply, ref pos, out tag);
                    long errorStatus = DecodeInteger(Read(reply, ref pos, out tag));
                    Read(reply, ref pos, out tag);
                    if (errorStatus == NO_SUCH_NAME && _version == SnmpVersion.V1)
                        break;
                    if (errorStatus != 0)
                        throw new InvalidOperationException(string.Format("{0} answered error status {1}", host, errorStatus));

                    Enter(reply, ref pos);
                    Enter(reply, ref pos);
                    oid = DecodeOid(Read(reply, ref pos, out tag));
                    byte[] value = Read(reply, ref pos, out tag);
                    if (tag == END_OF_MIB_VIEW || !oid.StartsWith(rootOid + "."))
                        break;
                    variables.Add(Decode(oid, tag, value));
                }
            }
            return variables;
        }

        private byte[] EncodeGetNext(string oid)
        {
            byte[] varBind = Tlv(0x30, Tlv(0x06, EncodeOid(oid)), Tlv(0x05));
            byte[] pdu = Tlv(0xA1, Tlv(0x02, EncodeInteger(++_requestId)), Tlv(0x02, EncodeInteger(0)),
                Tlv(0x02, EncodeInteger(0)), Tlv(0x30, varBind));
            int version = _version == SnmpVersion.V1 ? 0 : 1;
            return Tlv(0x30, Tlv(0x02, EncodeInteger(version)), Tlv(0x04, Encoding.ASCII.GetBytes(_community)), pdu);
        }

        private static Variable Decode(string oid, int tag, byte[] value)
        {
            switch (tag)
            {
                case 0x02:
                    return new Variable(oid, "INTEGER", DecodeInteger(value).ToString());
                case 0x04:
                    bool printable = value.All(b => (b >= 0x20 && b < 0x7F) || b == '\r' || b == '\n' || b == '\t');
                    return new Variable(oid, "OCTET STRING", printable ? Encoding.ASCII.GetString(value) : Hex(value));
                case 0x05:
                    return new Variable(oid, "NULL", "");
                case 0x06:
                    return new Variable(oid, "OBJECT IDENTIFIER", DecodeOid(value));
                case 0x40:
                    return new Variable(oid, "IpAddress", new IPAddress(value).ToString());
                case 0x41:
                    return new Variable(oid, "Counter32", DecodeUnsigned(value).ToString());
                case 0x42:
                    return new Variable(oid, "Gauge32", DecodeUnsigned(value).ToString());
                case 0x43:
                    return new Variable(oid, "TimeTicks", DecodeUnsigned(value).ToString());
                case 0x46:
                    return new Variable(oid, "Counter64", DecodeUnsigned(value).ToString());
                default:
                    return new Variable(oid, string.Format("0x{0:X2}", tag), Hex(value));
            }
        }

        private static string Hex(byte[] value)
        {
            return BitConverter.ToString(value).Replace('-', ' ');
        }

        private static byte[] Tlv(int tag, params byte[][] parts)
        {
            byte[] content = parts.SelectMany(p => p).ToArray();
            List<byte> tlv = new List<byte> { (byte)tag };
            if (content.Length < 0x80)
            {
                tlv.Add((byte)content.Length);
            }
            else
            {
                byte[] length = EncodeInteger(content.Length).SkipWhile(b => b == 0).ToArray();
                tlv.Add((byte)(0x80 | length.Length));
                tlv.AddRange(length);
            }
            tlv.AddRange(content);
            return tlv.ToArray();
        }

        private static byte[] EncodeInteger(int value)
        {
            List<byte> bytes = new List<byte>();
            do
            {
                bytes.Insert(0, (byte)value);
                value >>= 8;
            } while (value > 0);
            if (bytes[0] >= 0x80)
                bytes.Insert(0, 0);
            return bytes.ToArray();
        }

        private static byte[] EncodeOid(string oid)
        {
            uint[] ids = oid.Split('.').Select(uint.Parse).ToArray();
            List<byte> bytes = new List<byte>();
            IEnumerable<uint> subIds = new[] { ids[0] * 40 + ids[1] }.Concat(ids.Skip(2));
            foreach (uint id in subIds)
            {
                List<byte> base128 = new List<byte> { (byte)(id & 0x7F) };
                for (uint rest = id >> 7; rest > 0; rest >>= 7)
                    base128.Insert(0, (byte)(0x80 | (rest & 0x7F)));
                bytes.AddRange(base128);
            }
            return bytes.ToArray();
        }

        private static string DecodeOid(byte[] value)
        {
            List<ulong> ids = new List<ulong>();
            ulong id = 0;
            foreach (byte b in value)
            {
                id = (id << 7) | (uint)(b & 0x7F);
                if ((b & 0x80) == 0)
                {
                    ids.Add(id);
                    id = 0;
                }
            }
            ulong first = Math.Min(ids[0] / 40, 2);
            ids.Insert(0, first);
            ids[1] -= first * 40;
            return string.Join(".", ids);
        }

        private static long DecodeInteger(byte[] value)
        {
            long result = value.Length > 0 && value[0] >= 0x80 ? -1 : 0;
            foreach (byte b in value)
                result = (result << 8) | b;
            return result;
        }

        private static ulong DecodeUnsigned(byte[] value)
        {
            ulong result = 0;
            foreach (byte b in value)
                result = (result << 8) | b;
            return result;
        }

        /// <summary>Steps into a constructed element: past its tag and length only.</summary>
        private static void Enter(byte[] data, ref int pos)
        {
            int tag;
            ReadHeader(data, ref pos, out tag);
        }

        /// <summary>Returns an element's content and steps past it.</summary>
        private static byte[] Read(byte[] data, ref int pos, out int tag)
        {
            int length = ReadHeader(data, ref pos, out tag);
            byte[] content = new byte[length];
            Array.Copy(data, pos, content, 0, length);
            pos += length;
            return content;
        }

        private static int ReadHeader(byte[] data, ref int pos, out int tag)
        {
            tag = data[pos++];
            int length = data[pos++];
            if ((length & 0x80) != 0)
            {
                int count = length & 0x7F;
                length = 0;
                for (int i = 0; i < count; i++)
                    length = (length << 8) | data[pos++];
            }
            return length;
        }
    }
}
