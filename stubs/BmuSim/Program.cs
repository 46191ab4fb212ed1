// Stand-in for a BMU: answers Modbus ASCII on a TCP port of this machine for the FTDI library stand-in
// (stubs/ftd2xx). Plays one unit version, with the addresses it needs read from that version's item definitions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace BmuSim
{
    /// <summary>
    /// A plain BMU: coils 1.., registers 40001.., one memory shared by all connections.
    /// </summary>
    class Program
    {
        static readonly string[] Levels = { "N", "O", "T", "oT", "E", "oE", "F", "RO" }; // Common.eSecLevel order
        static readonly Dictionary<int, ushort> Memory = new Dictionary<int, ushort>();
        static int CurveSelectAddress;
        static List<int> StatusAddresses = new List<int>();

        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: BmuSim <version> <port> [security level N|O|T|oT|E|oE|F|RO, default F]");
                return 1;
            }
            int Version = int.Parse(args[0]);
            int Level = Array.IndexOf(Levels, args.Length > 2 ? args[2] : "F");
            if (Level < 0)
            {
                Console.Error.WriteLine("unknown security level " + args[2]);
                return 1;
            }

            // The addresses come from the version's item definition files beside this program
            string Dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ItemDefs");
            XmlDocument DefA = new XmlDocument(), DefB = new XmlDocument();
            DefA.Load(Path.Combine(Dir, "bmudef" + Version + "A"));
            DefB.Load(Path.Combine(Dir, "bmudef" + Version + "B"));
            Func<string, int> AddressOf = item => int.Parse(DefA.SelectSingleNode("//BmuItem[@id='" + item + "']/Address").InnerText);
            Func<string, int> KeyAddress = key => AddressOf(DefB.SelectSingleNode("//KeyValues/Value[@name='" + key + "']").InnerText);
            CurveSelectAddress = KeyAddress("BmuCurveSelAdd");
            foreach (XmlNode Status in DefA.SelectNodes("//BmuItem/@status"))
            {
                int Address = AddressOf(Status.Value);
                if (!StatusAddresses.Contains(Address))
                    StatusAddresses.Add(Address);
            }
            Memory[49999] = (ushort)Version;
            Memory[KeyAddress("BmuPasswordLevelAdd")] = (ushort)Level;

            TcpListener Listener = new TcpListener(IPAddress.Loopback, int.Parse(args[1]));
            Listener.Start();
            Console.WriteLine("BMU version {0} listening on 127.0.0.1:{1}", Version, ((IPEndPoint)Listener.LocalEndpoint).Port);
            Console.Out.Flush();
            while (true)
            {
                TcpClient Client = Listener.AcceptTcpClient();
                new Thread(() => Serve(Client)) { IsBackground = true }.Start();
            }
        }

        // Answers one connection's frames until it closes
        static void Serve(TcpClient Client)
        {
            using (Client)
            using (NetworkStream Stream = Client.GetStream())
            {
                StreamReader Reader = new StreamReader(Stream, Encoding.ASCII);
                string Line;
                try
                {
                    while ((Line = Reader.ReadLine()) != null)
                    {
                        byte[] Reply = Answer(Line.Trim());
                        if (Reply != null)
                            Stream.Write(Reply, 0, Reply.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        // Returns the framed reply to one ':'-framed request, or null when the frame is bad
        static byte[] Answer(string Line)
        {
            if (!Line.StartsWith(":") || Line.Length % 2 == 0 || Line.Length < 7)
                return null;
            byte[] Req = new byte[(Line.Length - 1) / 2];
            int Sum = 0;
            for (int i = 0; i < Req.Length; i++)
            {
                Req[i] = Convert.ToByte(Line.Substring(1 + 2 * i, 2), 16);
                Sum += Req[i];
            }
            if ((Sum & 0xFF) != 0)
                return null;

            byte Function = Req[1];
            int Start = Req.Length > 5 ? (Req[2] << 8) | Req[3] : 0;
            int Count = Req.Length > 5 ? (Req[4] << 8) | Req[5] : 0;
            // The unit address byte is echoed without being checked, so every address gets an
            // answer here; a Modbus device answers only requests sent to its own address.
            List<byte> Resp = new List<byte> { Req[0], Function };
            lock (Memory)
            {
                switch (Function)
                {
                    case 0x01:
                        // Counts are not checked against the Modbus limits (2000 coils, 125
                        // registers per read), which a Modbus device answers with an
                        // illegal-data-value exception.
                        byte[] Bits = new byte[(Count + 7) / 8];
                        for (int i = 0; i < Count; i++)
                            if (Get(Start + 1 + i) != 0)
                                Bits[i / 8] |= (byte)(1 << (i % 8));
                        Resp.Add((byte)Bits.Length);
                        Resp.AddRange(Bits);
                        break;
                    case 0x03:
                        Resp.Add((byte)(Count * 2));
                        for (int i = 0; i < Count; i++)
                        {
                            ushort Value = Get(40001 + Start + i);
                            Resp.Add((byte)(Value >> 8));
                            Resp.Add((byte)Value);
                        }
                        break;
                    case 0x05:
                        // Any value other than 0xFF00 turns the coil off here; Modbus treats
                        // values other than 0x0000 and 0xFF00 as illegal and answers them with an
                        // illegal-data-value exception.
                        Set(Start + 1, (ushort)(Count == 0xFF00 ? 1 : 0));
                        Resp.AddRange(new[] { Req[2], Req[3], Req[4], Req[5] });
                        break;
                    case 0x06:
                        Set(40001 + Start, (ushort)Count);
                        Resp.AddRange(new[] { Req[2], Req[3], Req[4], Req[5] });
                        break;
                    case 0x0F:
                        for (int i = 0; i < Count; i++)
                            Set(Start + 1 + i, (ushort)((Req[7 + i / 8] >> (i % 8)) & 1));
                        Resp.AddRange(new[] { Req[2], Req[3], Req[4], Req[5] });
                        break;
                    case 0x10:
                        for (int i = 0; i < Count; i++)
                            Set(40001 + Start + i, (ushort)((Req[7 + 2 * i] << 8) | Req[8 + 2 * i]));
                        Resp.AddRange(new[] { Req[2], Req[3], Req[4], Req[5] });
                        break;
                    default:
                        Resp[1] = (byte)(Function | 0x80);
                        Resp.Add(0x01); // illegal function
                        break;
                }
            }

            int Lrc = 0;
            StringBuilder Frame = new StringBuilder(":");
            foreach (byte b in Resp)
            {
                Frame.Append(b.ToString("X2"));
                Lrc += b;
            }
            Frame.Append(((byte)-Lrc).ToString("X2")).Append("\r\n");
            return Encoding.ASCII.GetBytes(Frame.ToString());
        }

        static ushort Get(int Address)
        {
            ushort Value;
            return Memory.TryGetValue(Address, out Value) ? Value : (ushort)0;
        }

        // Keeps a written value; selecting a curve sets every curve status item: 1 for curve A, 2 for curve B
        static void Set(int Address, ushort Value)
        {
            Memory[Address] = Value;
            if (Address == CurveSelectAddress)
                foreach (int Status in StatusAddresses)
                    Memory[Status] = (ushort)(Value == 1 ? 1 : 2);
        }
    }
}
