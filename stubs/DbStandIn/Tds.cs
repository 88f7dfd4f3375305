// Stand-in for the company's SQL Server, written for this project's tests and local runs.
// It speaks just enough TDS (MS-TDS, version 7.4, no encryption) for System.Data.SqlClient to log in
// and call stored procedures with output parameters. It is not a database engine.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DbStandIn
{
    /// <summary>The TDS listener. Each client connection is served on its own thread.</summary>
    public class Server : IDisposable
    {
        readonly TcpListener listener;
        readonly List<TcpClient> clients = new List<TcpClient>();
        volatile bool stopped;

        /// <summary>The in-memory database. Lock <see cref="DbStandIn.Store.Sync"/> when touching it while clients run.</summary>
        public Store Store { get; }

        /// <summary>The port actually listened on (useful when 0 was asked for).</summary>
        public int Port { get; }

        Server(TcpListener listener, Store store)
        {
            this.listener = listener;
            Store = store;
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>Loads the data file (null: data.xml in the application's base directory), listens on 127.0.0.1:port and returns.</summary>
        public static Server Start(int port, string dataFile)
        {
            if (string.IsNullOrEmpty(dataFile))
                dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            var store = Store.Load(dataFile);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var server = new Server(listener, store);
            new Thread(server.AcceptLoop) { IsBackground = true, Name = "DbStandIn accept" }.Start();
            return server;
        }

        void AcceptLoop()
        {
            while (!stopped)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // listener stopped
                lock (clients)
                {
                    if (stopped) { client.Close(); return; }
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "DbStandIn client" }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                new TdsConnection(client.GetStream(), Store).Run();
            }
            catch (Exception ex)
            {
                if (!stopped && !(ex is IOException) && !(ex is ObjectDisposedException) && !(ex is SocketException))
                    Console.Error.WriteLine("DbStandIn: connection dropped: " + ex);
            }
            finally
            {
                lock (clients) clients.Remove(client);
                client.Close();
            }
        }

        /// <summary>Stops listening and closes all client connections.</summary>
        public void Dispose()
        {
            stopped = true;
            listener.Stop();
            lock (clients)
            {
                foreach (var c in clients) c.Close();
                clients.Clear();
            }
        }
    }

    /// <summary>One client connection: reads request messages and writes the answers.</summary>
    class TdsConnection
    {
        // Packet (message) types
        const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
        // Data types this stand-in understands in RPC parameters
        const byte IntN = 0x26, BitN = 0x68, DateTimeN = 0x6F, NVarChar = 0xE7, NChar = 0xEF, VarChar = 0xA7;
        // DONE status bits
        const ushort DoneError = 0x0002, DoneAttention = 0x0020;

        // SQL_Latin1_General_CP1_CI_AS: LCID 0x0409, case/kana/width-insensitive, sort id 52 (code page 1252)
        static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly Encoding Ansi = GetAnsi();
        static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);

        readonly Stream stream;
        readonly Store store;
        int packetSize = 4096;
        byte packetId;

        public TdsConnection(Stream stream, Store store)
        {
            this.stream = stream;
            this.store = store;
        }

        static Encoding GetAnsi()
        {
            try { return Encoding.GetEncoding(1252); }
            catch (Exception) { return Encoding.GetEncoding(28591); } // Latin-1 if code page 1252 is missing
        }

        public void Run()
        {
            while (true)
            {
                byte type;
                byte[] msg = ReadMessage(out type);
                if (msg == null) return; // client closed the connection
                switch (type)
                {
                    case PreLogin: Send(PreLoginReply()); break;
                    case Login7: Send(LoginReply(msg)); break;
                    case Rpc: Send(RpcReply(msg)); break;
                    // An attention gets only a DONE with the attention bit, and nothing is
                    // cancelled. Each message is read only after the previous reply has been sent,
                    // so the procedure has already finished by the time the attention arrives. SQL
                    // Server, by contrast, cancels the request that is still running.
                    case Attention: Send(Done(0xFD, DoneAttention)); break;
                    case SqlBatch: Send(ErrorReply(0xFD, 50000, "SQL batches are not supported by the SQL Server stand-in; call stored procedures.")); break;
                    default: Send(ErrorReply(0xFD, 50000, "Unsupported TDS message type 0x" + type.ToString("X2") + ".")); break;
                }
            }
        }

        // ---------------------------------------------------------------- packets

        /// <summary>Reads packets until the end-of-message bit; returns the joined payload, null at end of stream.</summary>
        byte[] ReadMessage(out byte type)
        {
            type = 0;
            var payload = new MemoryStream();
            var header = new byte[8];
            bool first = true;
            while (true)
            {
                if (!ReadExactly(header, 8)) { if (first) return null; throw new EndOfStreamException("connection closed inside a message"); }
                if (first) type = header[0];
                first = false;
                // header[1] is the status: bit 0 = end of message, 0x08/0x10 = reset connection (nothing to reset here).
                int length = (header[2] << 8) | header[3];
                if (length < 8) throw new InvalidDataException("bad TDS packet length " + length);
                var body = new byte[length - 8];
                if (!ReadExactly(body, body.Length)) throw new EndOfStreamException("connection closed inside a packet");
                payload.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return payload.ToArray();
            }
        }

        bool ReadExactly(byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0) return false;
                done += n;
            }
            return true;
        }

        /// <summary>Sends a reply message split into packets of the negotiated size.</summary>
        void Send(byte[] data)
        {
            int max = packetSize - 8;
            int offset = 0;
            do
            {
                int n = Math.Min(max, data.Length - offset);
                bool last = offset + n >= data.Length;
                var packet = new byte[n + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                // Every packet on every connection carries the same fixed SPID 0x34, whereas SQL
                // Server gives each session its own process id.
                packet[4] = 0; packet[5] = 0x34; // SPID
                packet[6] = ++packetId;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < data.Length);
            stream.Flush();
        }

        // ---------------------------------------------------------------- login

        static byte[] PreLoginReply()
        {
            // option token, offset, length; then 0xFF; then the data
            var options = new[]
            {
                new { Token = (byte)0x00, Data = new byte[] { 15, 0, 0x07, 0xD0, 0, 0 } }, // VERSION 15.0.2000
                new { Token = (byte)0x01, Data = new byte[] { 0x02 } },                   // ENCRYPTION: not supported
                new { Token = (byte)0x02, Data = new byte[] { 0x00 } },                   // INSTOPT
                new { Token = (byte)0x03, Data = new byte[] { 0, 0, 0, 0 } },             // THREADID
                new { Token = (byte)0x04, Data = new byte[] { 0x00 } },                   // MARS off
            };
            var w = new Writer();
            int offset = options.Length * 5 + 1;
            foreach (var o in options)
            {
                w.U8(o.Token); w.U16BE(offset); w.U16BE(o.Data.Length);
                offset += o.Data.Length;
            }
            w.U8(0xFF);
            foreach (var o in options) w.Bytes(o.Data);
            return w.ToArray();
        }

        byte[] LoginReply(byte[] login)
        {
            // LOGIN7: Length(4) TDSVersion(4) PacketSize(4) ... The login itself is accepted whatever it says.
            int asked = login.Length >= 12 ? BitConverter.ToInt32(login, 8) : 0;
            int oldSize = packetSize;
            if (asked >= 512 && asked <= 32767) packetSize = asked;

            var w = new Writer();
            // ENVCHANGE collation
            w.U8(0xE3); w.U16(1 + 1 + DefaultCollation.Length + 1);
            w.U8(7); w.U8((byte)DefaultCollation.Length); w.Bytes(DefaultCollation); w.U8(0);
            // ENVCHANGE packet size, so the client uses the same size for its buffers
            EnvChangeString(w, 4, packetSize.ToString(CultureInfo.InvariantCulture), oldSize.ToString(CultureInfo.InvariantCulture));
            // LOGINACK
            const string progName = "Microsoft SQL Server";
            w.U8(0xAD); w.U16(1 + 4 + 1 + progName.Length * 2 + 4);
            w.U8(1);                    // interface: SQL
            w.U32BE(0x74000004);        // TDS 7.4
            w.BVarChar(progName);
            w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            w.Bytes(Done(0xFD, 0));
            return w.ToArray();
        }

        static void EnvChangeString(Writer w, byte type, string newValue, string oldValue)
        {
            w.U8(0xE3); w.U16(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
            w.U8(type); w.BVarChar(newValue); w.BVarChar(oldValue);
        }

        // ---------------------------------------------------------------- RPC

        class Param
        {
            public string Name;
            public bool Output;
            public byte Type;
            public int MaxLength;       // bytes; 0xFFFF for PLP (max) types
            public byte[] Collation;
            public object Value;        // null for NULL
            public bool Plp => MaxLength == 0xFFFF && (Type == NVarChar || Type == NChar || Type == VarChar);
        }

        static readonly string[] ProcIdNames =
        {
            null, "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute", "sp_cursorprepexec",
            "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose", "sp_executesql",
            "sp_prepare", "sp_execute", "sp_prepexec", "sp_prepexecrpc", "sp_unprepare",
        };

        byte[] RpcReply(byte[] msg)
        {
            string procName = null;
            var prms = new List<Param>();
            try
            {
                var r = new Reader(msg);
                r.Skip((int)r.U32() - 4); // ALL_HEADERS (transaction descriptor...), not needed here
                int nameLength = r.U16();
                if (nameLength == 0xFFFF)
                {
                    int id = r.U16();
                    procName = id < ProcIdNames.Length && ProcIdNames[id] != null ? ProcIdNames[id] : "procid " + id;
                }
                else procName = r.Unicode(nameLength);
                r.U16(); // option flags
                while (!r.End)
                {
                    if (r.Peek == 0x80 || r.Peek == 0xFF) break; // batch separator: only the first RPC is run
                    prms.Add(ReadParam(r));
                }
            }
            catch (Exception ex)
            {
                return ErrorReply(0xFE, 50000, "SQL Server stand-in could not read the RPC request" +
                    (procName != null ? " for '" + procName + "'" : "") + ": " + ex.Message);
            }

            Action<Call> proc;
            if (!Procedures.Registry.TryGetValue(procName, out proc))
                return ErrorReply(0xFE, 2812, "Could not find stored procedure '" + procName + "'.");

            var call = new Call(procName, store);
            foreach (var p in prms) call.Inputs[p.Name] = p.Value;
            try
            {
                // All connections share one lock, so procedures run strictly one at a time, while
                // SQL Server runs sessions concurrently. No transaction wraps the call, so rows a
                // procedure changed before throwing stay changed.
                lock (store.Sync) proc(call);
            }
            catch (Exception ex)
            {
                return ErrorReply(0xFE, 50000, procName + ": " + ex.Message);
            }

            try
            {
                var w = new Writer();
                // The return status is always 0, unlike SQL Server, which sends the value the
                // procedure returns. Clients here can only get results through output parameters.
                w.U8(0x79); w.U32(0); // RETURNSTATUS 0
                for (int i = 0; i < prms.Count; i++)
                    if (prms[i].Output) WriteReturnValue(w, i, prms[i], call.Outputs.TryGetValue(prms[i].Name, out object v) ? v : null);
                w.Bytes(Done(0xFE, 0));
                return w.ToArray();
            }
            catch (Exception ex)
            {
                return ErrorReply(0xFE, 50000, procName + ": output value does not fit its parameter type: " + ex.Message);
            }
        }

        static Param ReadParam(Reader r)
        {
            var p = new Param();
            p.Name = r.Unicode(r.U8());
            p.Output = (r.U8() & 0x01) != 0;
            p.Type = r.U8();
            switch (p.Type)
            {
                case IntN:
                case BitN:
                case DateTimeN:
                    p.MaxLength = r.U8();
                    int len = r.U8();
                    if (len == 0) break;
                    byte[] b = r.Bytes(len);
                    if (p.Type == BitN) p.Value = b[0] != 0;
                    else if (p.Type == DateTimeN) p.Value = DecodeDateTime(b);
                    else if (len == 1) p.Value = (int)b[0];
                    else if (len == 2) p.Value = (int)BitConverter.ToInt16(b, 0);
                    else if (len == 4) p.Value = BitConverter.ToInt32(b, 0);
                    else p.Value = BitConverter.ToInt64(b, 0);
                    break;
                case NVarChar:
                case NChar:
                case VarChar:
                    p.MaxLength = r.U16();
                    p.Collation = r.Bytes(5);
                    byte[] text;
                    if (p.Plp)
                    {
                        ulong total = r.U64();
                        if (total == ulong.MaxValue) break; // PLP NULL
                        var ms = new MemoryStream();
                        for (int chunk = (int)r.U32(); chunk != 0; chunk = (int)r.U32()) ms.Write(r.Bytes(chunk), 0, chunk);
                        text = ms.ToArray();
                    }
                    else
                    {
                        int n = r.U16();
                        if (n == 0xFFFF) break; // NULL
                        text = r.Bytes(n);
                    }
                    p.Value = p.Type == VarChar ? Ansi.GetString(text) : Encoding.Unicode.GetString(text);
                    break;
                // SQL Server accepts every one of its data types as a parameter, such as bigint,
                // decimal or varbinary. Here any other type throws, and RpcReply turns that into
                // error 50000 before any procedure runs.
                default:
                    throw new NotSupportedException("parameter " + p.Name + " has TDS type 0x" + p.Type.ToString("X2") +
                        ", which the stand-in does not read (use Int, NVarChar, NChar, VarChar or DateTime)");
            }
            return p;
        }

        /// <summary>RETURNVALUE in the type the client declared for the parameter.</summary>
        static void WriteReturnValue(Writer w, int ordinal, Param p, object value)
        {
            w.U8(0xAC);
            w.U16(ordinal);
            w.BVarChar(p.Name);
            w.U8(0x01);   // status: output parameter
            w.U32(0);     // user type
            w.U16(0x0001); // flags: nullable
            w.U8(p.Type);
            switch (p.Type)
            {
                case IntN:
                case BitN:
                    {
                        // When the client sent MaxLength 0, the size defaults to 1 byte for bit
                        // and 4 bytes for int. For example, a bigint output declared with
                        // MaxLength 8 writes all 8 bytes of the long.
                        int size = p.MaxLength == 0 ? (p.Type == BitN ? 1 : 4) : p.MaxLength;
                        w.U8(size);
                        if (value == null) { w.U8(0); break; }
                        long n = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                        byte[] all = BitConverter.GetBytes(p.Type == BitN ? (n != 0 ? 1L : 0L) : n);
                        w.U8(size); w.Bytes(all, size);
                        break;
                    }
                case DateTimeN:
                    w.U8(8);
                    if (value == null) { w.U8(0); break; }
                    DateTime d = value is DateTime dt ? dt : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    w.U8(8); w.Bytes(EncodeDateTime(d));
                    break;
                case NVarChar:
                case NChar:
                case VarChar:
                    {
                        w.U16(p.MaxLength);
                        w.Bytes(p.Collation ?? DefaultCollation);
                        byte[] text = null;
                        if (value != null)
                        {
                            string s = value is DateTime vd ? vd.ToString("s", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                            text = p.Type == VarChar ? Ansi.GetBytes(s) : Encoding.Unicode.GetBytes(s);
                        }
                        if (p.Plp)
                        {
                            if (text == null) { w.U64(ulong.MaxValue); break; }
                            w.U64((ulong)text.Length);
                            if (text.Length > 0) { w.U32((uint)text.Length); w.Bytes(text); }
                            w.U32(0); // terminator
                        }
                        else
                        {
                            if (text == null) { w.U16(0xFFFF); break; }
                            int n = Math.Min(text.Length, p.MaxLength); // cut to the declared size, as the server would
                            if (p.Type != VarChar) n &= ~1;
                            w.U16(n); w.Bytes(text, n);
                        }
                        break;
                    }
            }
        }

        static DateTime DecodeDateTime(byte[] b)
        {
            int days = BitConverter.ToInt32(b, 0);
            uint ticks = BitConverter.ToUInt32(b, 4); // 1/300 s since midnight
            return SqlEpoch.AddDays(days).AddMilliseconds(Math.Round(ticks * 10.0 / 3.0));
        }

        static byte[] EncodeDateTime(DateTime d)
        {
            int days = (int)(d.Date - SqlEpoch).TotalDays;
            uint ticks = (uint)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerMillisecond * 10.0 / 3.0));
            if (ticks >= 300u * 86400) { days++; ticks = 0; }
            var b = new byte[8];
            BitConverter.GetBytes(days).CopyTo(b, 0);
            BitConverter.GetBytes(ticks).CopyTo(b, 4);
            return b;
        }

        // ---------------------------------------------------------------- tokens

        /// <summary>ERROR token (severity 16, so the client throws SqlException) followed by DONE/DONEPROC with the error bit.</summary>
        static byte[] ErrorReply(byte doneToken, int number, string message)
        {
            var w = new Writer();
            const string server = "DbStandIn";
            w.U8(0xAA);
            w.U16(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
            w.U32((uint)number);
            w.U8(1);   // state
            w.U8(16);  // class (severity)
            w.U16(message.Length); w.Bytes(Encoding.Unicode.GetBytes(message));
            w.BVarChar(server);
            // The procedure name is always empty and the line number is always 1, whereas SQL
            // Server reports the failing procedure and its line.
            w.BVarChar("");
            w.U32(1);  // line number
            w.Bytes(Done(doneToken, DoneError));
            return w.ToArray();
        }

        static byte[] Done(byte token, ushort status)
        {
            var w = new Writer();
            w.U8(token); w.U16(status); w.U16(0); w.U64(0);
            return w.ToArray();
        }

        // ---------------------------------------------------------------- byte helpers (little-endian unless named BE)

        class Reader
        {
            readonly byte[] b;
            int pos;
            public Reader(byte[] b) { this.b = b; }
            public bool End => pos >= b.Length;
            public byte Peek => b[pos];
            void Need(int n) { if (n < 0 || pos + n > b.Length) throw new InvalidDataException("request ends early"); }
            public void Skip(int n) { Need(n); pos += n; }
            public byte U8() { Need(1); return b[pos++]; }
            public int U16() { Need(2); int v = b[pos] | (b[pos + 1] << 8); pos += 2; return v; }
            public uint U32() { Need(4); uint v = BitConverter.ToUInt32(b, pos); pos += 4; return v; }
            public ulong U64() { Need(8); ulong v = BitConverter.ToUInt64(b, pos); pos += 8; return v; }
            public byte[] Bytes(int n) { Need(n); var r = new byte[n]; Buffer.BlockCopy(b, pos, r, 0, n); pos += n; return r; }
            public string Unicode(int chars) { Need(chars * 2); string s = Encoding.Unicode.GetString(b, pos, chars * 2); pos += chars * 2; return s; }
        }

        class Writer
        {
            readonly MemoryStream ms = new MemoryStream();
            public void U8(int v) => ms.WriteByte((byte)v);
            public void U16(int v) { U8(v); U8(v >> 8); }
            public void U16BE(int v) { U8(v >> 8); U8(v); }
            public void U32(uint v) => Bytes(BitConverter.GetBytes(v));
            public void U32BE(uint v) { U8((int)(v >> 24)); U8((int)(v >> 16)); U8((int)(v >> 8)); U8((int)v); }
            public void U64(ulong v) => Bytes(BitConverter.GetBytes(v));
            public void Bytes(byte[] b) => ms.Write(b, 0, b.Length);
            public void Bytes(byte[] b, int n) => ms.Write(b, 0, n);
            public void BVarChar(string s) { U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
            public byte[] ToArray() => ms.ToArray();
        }
    }
}
