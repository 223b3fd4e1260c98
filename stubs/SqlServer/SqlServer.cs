// Stand-in for the store's SQL Server. It answers SQL Server's wire protocol (TDS 7.4, as the
// SqlClient of Mono sends it) on 127.0.0.1 and runs each statement for real on a SQLite file,
// after a small rewrite of the T-SQL that the program sends. No encryption, SQL logins only
// (any user and password are let in), one statement or sp_executesql call at a time.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        /// <summary>Arguments: [port, default 1433] [database file, default store.db]</summary>
        public static void Main(string[] args)
        {
            var server = new TdsServer(args.Length > 1 ? args[1] : "store.db");
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 1433);
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    public sealed class TdsServer : IDisposable
    {
        // The store tables, with the columns that the plug-in, ClearDataApp and the POS host read and write.
        private const string Schema = @"
CREATE TABLE IF NOT EXISTS CustomButtons (ID INTEGER PRIMARY KEY AUTOINCREMENT, Number INT, Caption NVARCHAR(50) COLLATE NOCASE, Command NVARCHAR(255), Description NVARCHAR(255), Style INT);
CREATE TABLE IF NOT EXISTS Item (ID INTEGER PRIMARY KEY AUTOINCREMENT, ItemLookupCode NVARCHAR(25) COLLATE NOCASE, Description NVARCHAR(30), ExtendedDescription NVARCHAR(255) NOT NULL DEFAULT '', ItemType INT DEFAULT 0, Taxable BIT DEFAULT 1, ItemNotDiscountable BIT DEFAULT 0, Price MONEY DEFAULT 0, PriceA MONEY DEFAULT 0, PriceB MONEY DEFAULT 0, PriceC MONEY DEFAULT 0, SalePrice MONEY DEFAULT 0, PriceMustBeEntered BIT DEFAULT 0, Weight FLOAT DEFAULT 0, Quantity FLOAT DEFAULT 0);
CREATE TABLE IF NOT EXISTS Tender (ID INTEGER PRIMARY KEY AUTOINCREMENT, HQID INT, PreventOverTendering BIT, VerificationType INT, VerifyViaEDC BIT, Description NVARCHAR(25), AdditionalDetailType INT, PrinterValidation BIT, ScanCode INT, RoundToValue MONEY, Code NVARCHAR(17) COLLATE NOCASE, MaximumAmount MONEY, DoNotPopCashDrawer BIT, CurrencyID INT, DisplayOrder INT, SignatureRequired BIT, AllowMultipleEntries BIT, DebitSurcharge MONEY, SupportCashBack BIT, CashBackLimit MONEY, CashBackFee MONEY, Inactive BIT);
CREATE TABLE IF NOT EXISTS ReasonCode (ID INTEGER PRIMARY KEY AUTOINCREMENT, Code NVARCHAR(17) COLLATE NOCASE, Description NVARCHAR(30), Type INT);
CREATE TABLE IF NOT EXISTS TenderEntry (ID INTEGER PRIMARY KEY AUTOINCREMENT, TransactionNumber INT, TenderID INT, Description NVARCHAR(25), Amount MONEY, CreditCardNumber NVARCHAR(25), TransitNumber NVARCHAR(20));
CREATE TABLE IF NOT EXISTS Configuration (ID INTEGER PRIMARY KEY AUTOINCREMENT, StoreName NVARCHAR(50));
CREATE TABLE IF NOT EXISTS Customer (ID INTEGER PRIMARY KEY AUTOINCREMENT, AccountNumber NVARCHAR(20) COLLATE NOCASE, FirstName NVARCHAR(30), LastName NVARCHAR(50), Company NVARCHAR(50), EmailAddress NVARCHAR(255), PhoneNumber NVARCHAR(30), Address NVARCHAR(50), Address2 NVARCHAR(50), City NVARCHAR(50), State NVARCHAR(20), Zip NVARCHAR(15), Country NVARCHAR(20), PriceLevel INT DEFAULT 0);";

        private readonly SqliteConnection _db;
        private readonly object _dbLock = new object();
        private TcpListener _listener;

        public int Port { get; private set; }

        public TdsServer(string databaseFile)
        {
            _db = new SqliteConnection("Data Source=" + databaseFile);
            _db.Open();
            using (var command = new SqliteCommand(Schema, _db))
                command.ExecuteNonQuery();
        }

        /// <summary>Port 0 takes a free port; Port tells which.</summary>
        public void Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    byte type;
                    byte[] message;
                    while (ReadMessage(stream, out type, out message))
                    {
                        var reply = new Tokens();
                        switch (type)
                        {
                            case 0x12: WritePreloginReply(stream); continue;
                            // Any login is acknowledged without reading the login record, so user,
                            // password and database are ignored. Real SQL Server checks the
                            // credentials and also sends ENVCHANGE tokens, such as database and
                            // packet size, which this reply leaves out.
                            case 0x10: reply.LoginAck(); break;
                            case 0x01: Execute(reply, SqlBatchText(message), null, false); break;
                            case 0x03: ExecuteRpc(reply, message); break;
                            // An attention message gets a DONE with the attention bit set, but
                            // nothing is cancelled, because each statement has already finished by
                            // the time the next message is read. Real SQL Server stops the running
                            // request.
                            case 0x06: reply.Done(0xFD, 0x20, 0); break;
                            // Any other message type gets a bare DONE and no action. This includes
                            // transaction manager requests, which real SQL Server acts on by
                            // beginning, committing or rolling back a transaction.
                            default: reply.Done(0xFD, 0, 0); break;
                        }
                        WriteMessage(stream, 0x04, reply.ToArray());
                    }
                }
                catch (IOException) { }
            }
        }

        // A message is one or more packets; the last one has the end-of-message bit (0x01) in
        // its status. The reset-connection bit (0x08) of pooled connections needs no answer.
        private static bool ReadMessage(Stream stream, out byte type, out byte[] message)
        {
            var body = new MemoryStream();
            type = 0;
            while (true)
            {
                var header = ReadExactly(stream, 8);
                if (header == null) { message = null; return false; }
                type = header[0];
                int length = (header[2] << 8) | header[3];
                var payload = ReadExactly(stream, length - 8);
                if (payload == null) { message = null; return false; }
                body.Write(payload, 0, payload.Length);
                if ((header[1] & 0x01) != 0) { message = body.ToArray(); return true; }
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0) return null;
                read += n;
            }
            return buffer;
        }

        private static void WriteMessage(Stream stream, byte type, byte[] message)
        {
            // Packets here are never longer than 4096 bytes, whatever packet size the client asked
            // for at login; real SQL Server uses the negotiated size.
            const int maxPayload = 4096 - 8;
            int offset = 0;
            do
            {
                int size = Math.Min(maxPayload, message.Length - offset);
                bool last = offset + size >= message.Length;
                var packet = new byte[size + 8];
                packet[0] = type;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((size + 8) >> 8);
                packet[3] = (byte)(size + 8);
                packet[6] = 1;
                Buffer.BlockCopy(message, offset, packet, 8, size);
                stream.Write(packet, 0, packet.Length);
                offset += size;
            } while (offset < message.Length);
            stream.Flush();
        }

        // Options VERSION, ENCRYPTION (not supported), INSTOPT, THREADID and MARS (off).
        private static void WritePreloginReply(Stream stream)
        {
            var data = new List<byte[]> { new byte[] { 14, 0, 0x0C, 0xA6, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var reply = new MemoryStream();
            int offset = data.Count * 5 + 1;
            for (int i = 0; i < data.Count; i++)
            {
                reply.Write(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)(data[i].Length >> 8), (byte)data[i].Length }, 0, 5);
                offset += data[i].Length;
            }
            reply.WriteByte(0xFF);
            foreach (var d in data) reply.Write(d, 0, d.Length);
            WriteMessage(stream, 0x04, reply.ToArray());
        }

        private static string SqlBatchText(byte[] message)
        {
            int headers = BitConverter.ToInt32(message, 0);
            return Encoding.Unicode.GetString(message, headers, message.Length - headers);
        }

        // Only sp_executesql (procedure id 10) is called: @stmt, @params, then the named values.
        private void ExecuteRpc(Tokens reply, byte[] message)
        {
            var reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            reader.ReadBytes(reader.ReadInt32() - 4);
            if (reader.ReadUInt16() != 0xFFFF || reader.ReadUInt16() != 10)
            {
                reply.Error("Only sp_executesql is supported.");
                reply.Done(0xFE, 0x02, 0);
                return;
            }
            reader.ReadUInt16();
            var values = new List<KeyValuePair<string, object>>();
            try
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    string name = new string(reader.ReadChars(reader.ReadByte()));
                    reader.ReadByte();
                    values.Add(new KeyValuePair<string, object>(name, ReadValue(reader)));
                }
            }
            catch (NotSupportedException ex)
            {
                reply.Error(ex.Message);
                reply.Done(0xFE, 0x02, 0);
                return;
            }
            Execute(reply, (string)values[0].Value, values.Skip(2), true);
        }

        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x6F: // DATETIMN
                {
                    reader.ReadByte();
                    int length = reader.ReadByte();
                    if (length == 0) return DBNull.Value;
                    var bytes = reader.ReadBytes(length);
                    if (type == 0x68) return bytes[0] != 0;
                    if (type == 0x6D) return length == 4 ? BitConverter.ToSingle(bytes, 0) : BitConverter.ToDouble(bytes, 0);
                    if (type == 0x6F) return length == 4
                        ? new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(bytes, 0)).AddMinutes(BitConverter.ToUInt16(bytes, 2))
                        : new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(bytes, 0)).AddMilliseconds(BitConverter.ToUInt32(bytes, 4) * 10 / 3.0);
                    return length == 8 ? BitConverter.ToInt64(bytes, 0) : length == 4 ? BitConverter.ToInt32(bytes, 0) : length == 2 ? BitConverter.ToInt16(bytes, 0) : (object)(int)bytes[0];
                }
                case 0x6C: // NUMERICN
                case 0x6A: // DECIMALN
                {
                    reader.ReadBytes(2);
                    byte scale = reader.ReadByte();
                    int length = reader.ReadByte();
                    if (length == 0) return DBNull.Value;
                    bool positive = reader.ReadByte() == 1;
                    var magnitude = new byte[16];
                    Buffer.BlockCopy(reader.ReadBytes(length - 1), 0, magnitude, 0, length - 1);
                    return new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), !positive, scale);
                }
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // BIGVARCHR
                case 0xAF: // BIGCHAR
                {
                    ushort maxLength = reader.ReadUInt16();
                    reader.ReadBytes(5);
                    byte[] bytes;
                    if (maxLength == 0xFFFF)
                    {
                        if (reader.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                        var chunks = new MemoryStream();
                        for (int chunk = reader.ReadInt32(); chunk != 0; chunk = reader.ReadInt32())
                            chunks.Write(reader.ReadBytes(chunk), 0, chunk);
                        bytes = chunks.ToArray();
                    }
                    else
                    {
                        ushort length = reader.ReadUInt16();
                        if (length == 0xFFFF) return DBNull.Value;
                        bytes = reader.ReadBytes(length);
                    }
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.GetEncoding(1252).GetString(bytes);
                }
                default:
                    throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported.");
            }
        }

        private static readonly Regex CreateIfNotExists = new Regex(@"^\s*if\s+not\s+exists\s*\(\s*select\s+name\s+from\s+sysobjects\s+where\s+name\s*=\s*'[^']*'\s*\)\s*create\s+table\s+", RegexOptions.IgnoreCase);
        private static readonly Regex IfColumnExists = new Regex(@"^\s*if\s+col_length\s*\(\s*'([^']*)'\s*,\s*'([^']*)'\s*\)\s+is\s+not\s+null\s+", RegexOptions.IgnoreCase);
        private static readonly Regex Top = new Regex(@"\bselect\s+top\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);
        private static readonly Regex MaxLength = new Regex(@"\b(n?var)?char\s*\(\s*max\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex Brackets = new Regex(@"\[([^\]]*)\]");

        /// <summary>The T-SQL forms that the program sends, in SQLite's words.</summary>
        public string Rewrite(string sql)
        {
            sql = sql.Trim().TrimEnd(';');
            var column = IfColumnExists.Match(sql);
            if (column.Success)
            {
                using (var command = new SqliteCommand("SELECT COUNT(*) FROM pragma_table_info(@table) WHERE name = @column COLLATE NOCASE", _db))
                {
                    command.Parameters.AddWithValue("@table", column.Groups[1].Value);
                    command.Parameters.AddWithValue("@column", column.Groups[2].Value);
                    if (Convert.ToInt64(command.ExecuteScalar()) == 0) return "";
                }
                sql = sql.Substring(column.Length);
            }
            sql = CreateIfNotExists.Replace(sql, "CREATE TABLE IF NOT EXISTS ");
            sql = MaxLength.Replace(sql, "TEXT");
            sql = Brackets.Replace(sql, "\"$1\"");
            var top = Top.Match(sql);
            if (top.Success)
                sql = Top.Replace(sql, "SELECT ", 1) + " LIMIT " + top.Groups[1].Value;
            return sql;
        }

        private void Execute(Tokens reply, string sql, IEnumerable<KeyValuePair<string, object>> parameters, bool rpc)
        {
            byte done = rpc ? (byte)0xFE : (byte)0xFD;
            lock (_dbLock)
            {
                try
                {
                    string statement = Rewrite(sql);
                    if (statement.Length == 0) { reply.Done(done, 0, 0); return; }
                    using (var command = new SqliteCommand(statement, _db))
                    {
                        foreach (var p in parameters ?? Enumerable.Empty<KeyValuePair<string, object>>())
                            command.Parameters.AddWithValue(p.Key, p.Value is decimal ? (double)(decimal)p.Value : p.Value);
                        using (var reader = command.ExecuteReader())
                        {
                            long count = 0;
                            bool rows = false;
                            do
                            {
                                if (reader.FieldCount == 0) continue;
                                if (rows) reply.Done(rpc ? (byte)0xFF : (byte)0xFD, 0x11, count);
                                count = reply.ResultSet(reader);
                                rows = true;
                            } while (reader.NextResult());
                            reply.Done(done, 0x10, rows ? count : Math.Max(0, reader.RecordsAffected));
                        }
                    }
                }
                catch (SqliteException ex)
                {
                    reply.Error(ex.Message);
                    reply.Done(done, 0x02, 0);
                }
            }
        }

        public void Dispose()
        {
            _listener?.Stop();
            _db.Dispose();
        }

        /// <summary>The token stream of one reply.</summary>
        private sealed class Tokens
        {
            private readonly MemoryStream _stream = new MemoryStream();
            private readonly BinaryWriter _writer;
            // Latin1_General_CI_AS
            private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

            public Tokens() { _writer = new BinaryWriter(_stream, Encoding.Unicode); }

            public byte[] ToArray() { _writer.Flush(); return _stream.ToArray(); }

            private void BVarChar(string text) { _writer.Write((byte)text.Length); _writer.Write(text.ToCharArray()); }

            public void LoginAck()
            {
                _writer.Write((byte)0xE3); _writer.Write((ushort)8); _writer.Write((byte)7);
                _writer.Write((byte)5); _writer.Write(Collation); _writer.Write((byte)0);
                const string program = "Microsoft SQL Server";
                _writer.Write((byte)0xAD); _writer.Write((ushort)(10 + program.Length * 2));
                _writer.Write((byte)1); _writer.Write(new byte[] { 0x74, 0, 0, 0x04 });
                BVarChar(program);
                _writer.Write(new byte[] { 14, 0, 0x0C, 0xA6 });
                Done(0xFD, 0, 0);
            }

            public void Done(byte token, ushort status, long count)
            {
                _writer.Write(token); _writer.Write(status); _writer.Write((ushort)0); _writer.Write(count);
            }

            public void Error(string message)
            {
                const string server = "SqlServerStandIn";
                _writer.Write((byte)0xAA);
                _writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
                _writer.Write(50000); _writer.Write((byte)1); _writer.Write((byte)16);
                _writer.Write((ushort)message.Length); _writer.Write(message.ToCharArray());
                BVarChar(server); _writer.Write((byte)0); _writer.Write(1);
            }

            private enum Kind { Int, BigInt, Bit, Float, Money, DateTime, Text }

            // The declared SQL type picks the column type, so int columns go out as 4-byte ints;
            // a computed column takes its type from its values.
            private static Kind KindOf(string declared, IEnumerable<object> values)
            {
                declared = (declared ?? "").ToUpperInvariant();
                if (declared.Contains("BIGINT")) return Kind.BigInt;
                if (declared.Contains("INT")) return Kind.Int;
                if (declared == "BIT") return Kind.Bit;
                if (declared.Contains("MONEY") || declared.Contains("DECIMAL") || declared.Contains("NUMERIC")) return Kind.Money;
                if (declared.Contains("FLOAT") || declared.Contains("REAL") || declared.Contains("DOUBLE")) return Kind.Float;
                if (declared.Contains("DATE")) return Kind.DateTime;
                if (declared.Length > 0) return Kind.Text;
                var present = values.Where(v => !(v is DBNull)).ToList();
                if (present.Count == 0) return Kind.Int;
                if (present.All(v => v is long || v is int))
                    return present.All(v => Convert.ToInt64(v) >= int.MinValue && Convert.ToInt64(v) <= int.MaxValue) ? Kind.Int : Kind.BigInt;
                if (present.All(v => v is long || v is int || v is double)) return Kind.Float;
                return Kind.Text;
            }

            public long ResultSet(IDataReader reader)
            {
                var rows = new List<object[]>();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++)
                        row[i] = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
                    rows.Add(row);
                }
                var kinds = Enumerable.Range(0, reader.FieldCount).Select(i => KindOf(reader.GetDataTypeName(i), rows.Select(r => r[i]))).ToArray();

                _writer.Write((byte)0x81); _writer.Write((ushort)kinds.Length);
                for (int i = 0; i < kinds.Length; i++)
                {
                    // Every column is marked nullable with no user type, whatever the table
                    // declares; real SQL Server reports each column's actual nullability.
                    _writer.Write(0); _writer.Write((ushort)0x0001);
                    switch (kinds[i])
                    {
                        case Kind.Int: _writer.Write(new byte[] { 0x26, 4 }); break;
                        case Kind.BigInt: _writer.Write(new byte[] { 0x26, 8 }); break;
                        case Kind.Bit: _writer.Write(new byte[] { 0x68, 1 }); break;
                        case Kind.Float: _writer.Write(new byte[] { 0x6D, 8 }); break;
                        // Money, decimal and numeric columns all go out as NUMERIC(38,4). Real SQL
                        // Server sends money columns with its money type, and decimals with their
                        // own precision and scale.
                        case Kind.Money: _writer.Write(new byte[] { 0x6C, 17, 38, 4 }); break;
                        case Kind.DateTime: _writer.Write(new byte[] { 0x6F, 8 }); break;
                        // Text columns always go out as nvarchar(max) with a fixed collation,
                        // whatever their declared length; real SQL Server reports the declared
                        // length and the column's own collation.
                        default: _writer.Write((byte)0xE7); _writer.Write((ushort)0xFFFF); _writer.Write(Collation); break;
                    }
                    BVarChar(reader.GetName(i));
                }
                foreach (var row in rows)
                {
                    _writer.Write((byte)0xD1);
                    for (int i = 0; i < kinds.Length; i++)
                        WriteValue(kinds[i], row[i]);
                }
                return rows.Count;
            }

            private void WriteValue(Kind kind, object value)
            {
                bool isNull = value is DBNull;
                switch (kind)
                {
                    case Kind.Int:
                    case Kind.BigInt:
                    case Kind.Bit:
                    case Kind.Float:
                    case Kind.DateTime:
                        if (isNull) { _writer.Write((byte)0); return; }
                        if (kind == Kind.Int) { _writer.Write((byte)4); _writer.Write(Convert.ToInt32(value)); }
                        else if (kind == Kind.BigInt) { _writer.Write((byte)8); _writer.Write(Convert.ToInt64(value)); }
                        else if (kind == Kind.Bit) { _writer.Write((byte)1); _writer.Write(Convert.ToBoolean(value) ? (byte)1 : (byte)0); }
                        else if (kind == Kind.Float) { _writer.Write((byte)8); _writer.Write(Convert.ToDouble(value)); }
                        else
                        {
                            var time = Convert.ToDateTime(value) - new DateTime(1900, 1, 1);
                            _writer.Write((byte)8); _writer.Write(time.Days); _writer.Write((uint)Math.Round((time - TimeSpan.FromDays(time.Days)).TotalMilliseconds * 0.3));
                        }
                        return;
                    case Kind.Money:
                        if (isNull) { _writer.Write((byte)0); return; }
                        decimal amount = Math.Round(Convert.ToDecimal(value), 4);
                        var bits = decimal.GetBits(decimal.Truncate(Math.Abs(amount) * 10000));
                        _writer.Write((byte)17); _writer.Write(amount < 0 ? (byte)0 : (byte)1);
                        _writer.Write(bits[0]); _writer.Write(bits[1]); _writer.Write(bits[2]); _writer.Write(0);
                        return;
                    default:
                        if (isNull) { _writer.Write(ulong.MaxValue); return; }
                        var bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                        _writer.Write((ulong)bytes.Length);
                        if (bytes.Length > 0) { _writer.Write(bytes.Length); _writer.Write(bytes); }
                        _writer.Write(0);
                        return;
                }
            }
        }
    }
}
