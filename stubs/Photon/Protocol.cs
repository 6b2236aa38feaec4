// Stand-in for Photon's wire protocol and ExitGames' Hashtable, shared by the PUN client stand-in
// and the game server stand-in: each message is an array of typed values, sent length-prefixed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace PhotonStandIn
{
    using ExitGames.Client.Photon;

    public static class Protocol
    {
        public static void Send(Stream stream, params object[] message)
        {
            MemoryStream buffer = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(buffer);
            writer.Write(0);
            WriteValue(writer, message);
            writer.Seek(0, SeekOrigin.Begin);
            writer.Write((int)buffer.Length - 4);
            lock (stream) stream.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
        }

        /// <summary>Reads one message; null when the connection has closed.</summary>
        public static object[] Receive(Stream stream)
        {
            try
            {
                BinaryReader reader = new BinaryReader(stream);
                byte[] payload = reader.ReadBytes(reader.ReadInt32());
                return (object[])ReadValue(new BinaryReader(new MemoryStream(payload)));
            }
            catch (Exception)
            {
                return null;
            }
        }

        static void WriteValue(BinaryWriter writer, object value)
        {
            switch (value)
            {
                case null: writer.Write((byte)0); break;
                case int i: writer.Write((byte)1); writer.Write(i); break;
                case float f: writer.Write((byte)2); writer.Write(f); break;
                case bool b: writer.Write((byte)3); writer.Write(b); break;
                case string s: writer.Write((byte)4); writer.Write(s); break;
                case Hashtable table:
                    writer.Write((byte)8);
                    writer.Write(table.Count);
                    foreach (KeyValuePair<object, object> pair in table)
                    {
                        WriteValue(writer, pair.Key);
                        WriteValue(writer, pair.Value);
                    }
                    break;
                case object[] array:
                    writer.Write((byte)9);
                    writer.Write(array.Length);
                    foreach (object item in array) WriteValue(writer, item);
                    break;
                // Only null, int, float, bool, string, Hashtable and object arrays are encoded.
                // Photon's own serializer also takes types such as byte, short, long, double and
                // byte arrays, which throw here.
                default: throw new ArgumentException("Photon cannot serialize " + value.GetType());
            }
        }

        static object ReadValue(BinaryReader reader)
        {
            switch (reader.ReadByte())
            {
                case 1: return reader.ReadInt32();
                case 2: return reader.ReadSingle();
                case 3: return reader.ReadBoolean();
                case 4: return reader.ReadString();
                case 8:
                    Hashtable table = new Hashtable();
                    int count = reader.ReadInt32();
                    for (int i = 0; i < count; i++) table[ReadValue(reader)] = ReadValue(reader);
                    return table;
                case 9: return Enumerable.Range(0, reader.ReadInt32()).Select(i => ReadValue(reader)).ToArray();
                default: return null;
            }
        }
    }
}
