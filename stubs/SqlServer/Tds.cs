// Stand-in for SQL Server: the part of TDS 7.x ([MS-TDS]) that the framework's SqlClient speaks.
// PRELOGIN is answered with encryption "not supported", LOGIN7 is accepted without checking the
// user, SQL batches and sp_executesql RPC calls are handed to Engine, and results go back as
// COLMETADATA/ROW/DONE tokens, errors as ERROR tokens.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

sealed class TdsConnection
{
    const int PacketSize = 4096;
    readonly Stream stream;
    readonly Engine engine;
    readonly Session session;
    byte packetId;

    public TdsConnection(TcpClient client, Engine engine)
    {
        stream = client.GetStream();
        this.engine = engine;
        session = new Session(engine);
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, payload) = ReadMessage();
                if (payload == null) break;
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(payload); break;
                    case 0x01: Batch(payload); break;
                    case 0x03: Rpc(payload); break;
                    case 0x06: Send(new TokenWriter().Done(0x20, 0, 0)); break;
                    // A transaction manager request gets a bare DONE; SQL Server would begin,
                    // commit or roll back a transaction and report it in an ENVCHANGE token.
                    case 0x0E: Send(new TokenWriter().Done(0, 0, 0)); break;
                    default: Send(new TokenWriter().Error(0, "Unsupported TDS message " + type).Done(2, 0, 0)); break;
                }
            }
        }
        catch (IOException) { }
        catch (SocketException) { }
        finally
        {
            session.Dispose();
            stream.Dispose();
        }
    }

    (byte, byte[]) ReadMessage()
    {
        var body = new MemoryStream();
        byte type = 0;
        var header = new byte[8];
        while (true)
        {
            if (!ReadExactly(header)) return (0, null);
            type = header[0];
            int length = BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2));
            var part = new byte[length - 8];
            if (!ReadExactly(part)) return (0, null);
            body.Write(part);
            // Only the end-of-message bit is read; the reset-connection bit, on which SQL Server
            // resets a pooled session, is ignored.
            if ((header[1] & 0x01) != 0) break;
        }
        return (type, body.ToArray());
    }

    bool ReadExactly(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    void Send(TokenWriter writer)
    {
        byte[] data = writer.ToArray();
        int offset = 0;
        do
        {
            int chunk = Math.Min(PacketSize - 8, data.Length - offset);
            var packet = new byte[chunk + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + chunk >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[4] = 0; packet[5] = 0x33;
            packet[6] = ++packetId;
            Array.Copy(data, offset, packet, 8, chunk);
            stream.Write(packet);
            offset += chunk;
        } while (offset < data.Length);
        stream.Flush();
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, terminator.
        byte[][] values = { new byte[] { 13, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
        var w = new TokenWriter();
        int offset = values.Length * 5 + 1;
        for (int i = 0; i < values.Length; i++)
        {
            w.Byte((byte)i);
            w.UInt16BE((ushort)offset);
            w.UInt16BE((ushort)values[i].Length);
            offset += values[i].Length;
        }
        w.Byte(0xFF);
        foreach (var v in values) w.Bytes(v);
        Send(w);
    }

    void Login(byte[] p)
    {
        string Text(int at) => Encoding.Unicode.GetString(p, BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(at)), BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(at + 2)) * 2);
        string database = Text(68);
        var w = new TokenWriter();
        try
        {
            session.Use(string.IsNullOrEmpty(database) ? "master" : database);
        }
        catch (SqlError e)
        {
            w.Error(e.Number, e.Message, 14).Done(2, 0, 0);
            Send(w);
            return;
        }
        w.EnvChange(1, session.Catalog, "master");
        w.EnvChangeCollation();
        // The packet size is always 4096, whatever the client asked for in LOGIN7; SQL Server uses
        // the requested size.
        w.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
        w.LoginAck();
        w.Done(0, 0, 0);
        Send(w);
    }

    static int SkipHeaders(byte[] p) => p.Length >= 4 ? (int)BinaryPrimitives.ReadUInt32LittleEndian(p) : 0;

    void Batch(byte[] p)
    {
        int start = SkipHeaders(p);
        string sql = Encoding.Unicode.GetString(p, start, p.Length - start);
        var w = new TokenWriter();
        engine.Execute(session, sql, new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), w, false);
        w.FinishBatch(false);
        Send(w);
    }

    void Rpc(byte[] p)
    {
        var r = new TdsReader(p, SkipHeaders(p));
        ushort nameLength = r.UInt16();
        string proc;
        if (nameLength == 0xFFFF)
        {
            ushort id = r.UInt16();
            // Only sp_executesql is run as SQL Server runs it; other well-known ids, sp_prepexec
            // included, become an EXEC of the name.
            proc = id == 10 ? "sp_executesql" : id == 13 ? "sp_prepexec" : "proc#" + id;
        }
        else proc = r.Unicode(nameLength);
        r.UInt16();
        var args = new List<(string Name, object Value)>();
        while (!r.End)
        {
            string name = r.Unicode(r.Byte());
            // The status flags are skipped, so OUTPUT parameters are never sent back, while SQL
            // Server returns them in RETURNVALUE tokens.
            r.Byte();
            args.Add((name, r.TypedValue()));
        }
        var w = new TokenWriter();
        if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && args.Count > 0)
        {
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The declaration string in the second argument is ignored, so values keep the types
            // they were sent with rather than SQL Server's conversion to the declared types.
            foreach (var a in args.Skip(2)) parameters[a.Name.TrimStart('@')] = a.Value;
            engine.Execute(session, Convert.ToString(args[0].Value), parameters, w, true);
        }
        else
        {
            var parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            var text = new StringBuilder("EXEC " + proc);
            for (int i = 0; i < args.Count; i++)
            {
                string n = string.IsNullOrEmpty(args[i].Name) ? "@p" + i : args[i].Name;
                parameters[n.TrimStart('@')] = args[i].Value;
                text.Append(i == 0 ? " " : ", ").Append(args[i].Name == "" ? n : args[i].Name + "=" + n);
            }
            engine.Execute(session, text.ToString(), parameters, w, true);
        }
        w.FinishBatch(true);
        Send(w);
    }
}

/// <summary>Reads RPC parameter values ([MS-TDS] TYPE_INFO and data).</summary>
sealed class TdsReader
{
    readonly byte[] p;
    int pos;
    public TdsReader(byte[] data, int start) { p = data; pos = start; }
    /// <summary>
    /// Reading stops at a batch separator, so further RPC calls in the same message are not run,
    /// unlike SQL Server.
    /// </summary>
    public bool End => pos >= p.Length || p[pos] == 0x80 || p[pos] == 0xFF;
    public byte Byte() => p[pos++];
    public ushort UInt16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(p.AsSpan(pos)); pos += 2; return v; }
    public int Int32() { var v = BinaryPrimitives.ReadInt32LittleEndian(p.AsSpan(pos)); pos += 4; return v; }
    public string Unicode(int chars) { var s = Encoding.Unicode.GetString(p, pos, chars * 2); pos += chars * 2; return s; }
    byte[] Take(int n) { var b = p.AsSpan(pos, n).ToArray(); pos += n; return b; }

    public object TypedValue()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x1F: return null;
            case 0x30: return (long)Byte();
            case 0x32: return (long)Byte();
            case 0x34: return (long)BinaryPrimitives.ReadInt16LittleEndian(Take(2));
            case 0x38: return (long)Int32();
            case 0x7F: return BinaryPrimitives.ReadInt64LittleEndian(Take(8));
            case 0x3E: return BitConverter.ToDouble(Take(8));
            case 0x3B: return (double)BitConverter.ToSingle(Take(4));
            case 0x3D: return DateTimeValue(Take(8));
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24:
                {
                    Byte();
                    int len = Byte();
                    if (len == 0) return null;
                    var b = Take(len);
                    // Money arrives as a double, so large amounts can lose their last digits,
                    // while SQL Server keeps money exact.
                    return type switch
                    {
                        0x26 => len switch { 1 => (long)b[0], 2 => (long)BinaryPrimitives.ReadInt16LittleEndian(b), 4 => (long)BinaryPrimitives.ReadInt32LittleEndian(b), _ => BinaryPrimitives.ReadInt64LittleEndian(b) },
                        0x68 => (long)b[0],
                        0x6D => len == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b),
                        0x6E => (double)(len == 4 ? BinaryPrimitives.ReadInt32LittleEndian(b) : ((long)BinaryPrimitives.ReadInt32LittleEndian(b) << 32 | BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(4)))) / 10000.0,
                        0x6F => len == 4 ? new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadUInt16LittleEndian(b)).AddMinutes(BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(2))).ToString(Engine.DateFormat) : DateTimeValue(b),
                        _ => new Guid(b).ToString(),
                    };
                }
            case 0x6A: case 0x6C:
                {
                    Byte(); Byte(); int scale = Byte();
                    int len = Byte();
                    if (len == 0) return null;
                    var b = Take(len);
                    var mag = new System.Numerics.BigInteger(b.AsSpan(1), isUnsigned: true);
                    decimal d = (decimal)mag / (decimal)Math.Pow(10, scale);
                    // Decimals also become doubles, so precision beyond about 15 significant
                    // digits is lost.
                    return (double)(b[0] == 1 ? d : -d);
                }
            case 0x28:
                {
                    int len = Byte();
                    if (len == 0) return null;
                    var b = Take(3);
                    return new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16).ToString("yyyy-MM-dd");
                }
            case 0x2A:
                {
                    int scale = Byte(); int len = Byte();
                    if (len == 0) return null;
                    var b = Take(len);
                    long ticks = 0;
                    for (int i = len - 4; i >= 0; i--) ticks = ticks << 8 | b[i];
                    for (int i = scale; i < 7; i++) ticks *= 10;
                    int days = b[len - 3] | b[len - 2] << 8 | b[len - 1] << 16;
                    return new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks).ToString(Engine.DateFormat);
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    ushort max = UInt16();
                    bool text = type == 0xE7 || type == 0xEF || type == 0xA7 || type == 0xAF;
                    if (text) Take(5);
                    byte[] b;
                    if (max == 0xFFFF)
                    {
                        ulong total = BinaryPrimitives.ReadUInt64LittleEndian(Take(8));
                        if (total == ulong.MaxValue) return null;
                        var ms = new MemoryStream();
                        int chunk;
                        while ((chunk = Int32()) != 0) ms.Write(Take(chunk));
                        b = ms.ToArray();
                    }
                    else
                    {
                        ushort len = UInt16();
                        if (len == 0xFFFF) return null;
                        b = Take(len);
                    }
                    if (!text) return b;
                    // Non-Unicode text is decoded as Latin1 whatever the skipped collation says;
                    // SQL Server uses the collation's code page.
                    return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
            case 0x22: case 0x23: case 0x63:
                {
                    Int32();
                    if (type != 0x22) Take(5);
                    int len = Int32();
                    if (len == -1) return null;
                    var b = Take(len);
                    return type == 0x22 ? b : type == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                }
            // Types not handled above, such as time, datetimeoffset, xml, sql_variant and
            // table-valued parameters, are refused, though SQL Server accepts them.
            default:
                throw new SqlError(8009, "Unsupported parameter type 0x" + type.ToString("X2"));
        }
    }

    static string DateTimeValue(byte[] b)
    {
        int days = BinaryPrimitives.ReadInt32LittleEndian(b);
        uint ticks = BinaryPrimitives.ReadUInt32LittleEndian(b.AsSpan(4));
        return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)).ToString(Engine.DateFormat);
    }
}

/// <summary>Builds a response: result sets, DONE, ERROR and login tokens.</summary>
sealed class TokenWriter
{
    readonly MemoryStream ms = new();
    bool errorSeen;
    public long LastCount;
    public string ErrorMessage;

    public byte[] ToArray() => ms.ToArray();
    public TokenWriter Byte(byte b) { ms.WriteByte(b); return this; }
    public TokenWriter Bytes(byte[] b) { ms.Write(b); return this; }
    public TokenWriter UInt16(ushort v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, v); ms.Write(s); return this; }
    public TokenWriter UInt16BE(ushort v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16BigEndian(s, v); ms.Write(s); return this; }
    public TokenWriter Int32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); ms.Write(s); return this; }
    public TokenWriter Int64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); ms.Write(s); return this; }
    TokenWriter BVarChar(string s) { s ??= ""; Byte((byte)s.Length); return Bytes(Encoding.Unicode.GetBytes(s)); }
    TokenWriter UsVarChar(string s) { s ??= ""; UInt16((ushort)s.Length); return Bytes(Encoding.Unicode.GetBytes(s)); }

    static readonly byte[] Collation = { 0x1F, 0x04, 0xD0, 0x00, 0x00 };

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        var n = Encoding.Unicode.GetBytes(newValue); var o = Encoding.Unicode.GetBytes(oldValue);
        Byte(0xE3).UInt16((ushort)(3 + n.Length + o.Length)).Byte(type).BVarChar(newValue).BVarChar(oldValue);
    }

    public void EnvChangeCollation() => Byte(0xE3).UInt16(8).Byte(7).Byte(5).Bytes(Collation).Byte(0);

    public void LoginAck()
    {
        string name = "Microsoft SQL Server";
        Byte(0xAD).UInt16((ushort)(1 + 4 + 1 + name.Length * 2 + 4)).Byte(1).Bytes(new byte[] { 0x74, 0, 0, 4 }).BVarChar(name).Bytes(new byte[] { 13, 0, 0x07, 0xD0 });
    }

    public TokenWriter Error(int number, string message, byte severity = 16)
    {
        errorSeen = true;
        ErrorMessage ??= message;
        var body = new TokenWriter();
        // Server name, procedure name, state and line number are fixed, where SQL Server reports
        // the real procedure and line.
        body.Int32(number).Byte(1).Byte(severity).UsVarChar(message).BVarChar("STANDIN").BVarChar("").Int32(1);
        var b = body.ToArray();
        Byte(0xAA).UInt16((ushort)b.Length).Bytes(b);
        return this;
    }

    public TokenWriter Done(ushort status, ushort command, long count, byte token = 0xFD)
    {
        Byte(token).UInt16(status).UInt16(command).Int64(count);
        return this;
    }

    /// <summary>DONE for one statement of a batch (more follow), or DONEINPROC inside an RPC.</summary>
    public void StatementDone(bool rpc, long count, bool hasCount)
    {
        LastCount = count;
        Done((ushort)(0x01 | (hasCount ? 0x10 : 0)), 0xC1, hasCount ? count : 0, rpc ? (byte)0xFF : (byte)0xFD);
    }

    public void FinishBatch(bool rpc)
    {
        ushort status = (ushort)(errorSeen ? 0x02 : 0);
        if (rpc)
        {
            // The return status is only 0 or -6, not the value a procedure returns with RETURN as
            // in SQL Server.
            Byte(0x79).Int32(errorSeen ? -6 : 0);
            Done(status, 0, 0, 0xFE);
        }
        else Done(status, 0, 0);
    }

    public void ResultSet(IReadOnlyList<Column> columns, List<object[]> rows)
    {
        Byte(0x81).UInt16((ushort)columns.Count);
        foreach (var c in columns)
        {
            // User type is zero and every column is flagged nullable, unlike SQL Server, which
            // reports each column's real nullability.
            Int32(0).UInt16(0x0001);
            switch (c.Kind)
            {
                case ColumnKind.Int: Byte(0x26).Byte(4); break;
                case ColumnKind.BigInt: Byte(0x26).Byte(8); break;
                case ColumnKind.Bit: Byte(0x68).Byte(1); break;
                case ColumnKind.Float: Byte(0x6D).Byte(8); break;
                case ColumnKind.Decimal: Byte(0x6A).Byte(17).Byte(38).Byte((byte)c.Scale); break;
                case ColumnKind.DateTime: Byte(0x6F).Byte(8); break;
                case ColumnKind.Binary: Byte(0xA5).UInt16(0xFFFF); break;
                // Every other kind goes out as nvarchar(max) with one fixed collation, and
                // decimals always claim precision 38; SQL Server describes each column's real
                // type.
                default: Byte(0xE7).UInt16(0xFFFF).Bytes(Collation); break;
            }
            BVarChar(c.Name);
        }
        foreach (var row in rows)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++) Value(columns[i], row[i]);
        }
    }

    void Value(Column c, object v)
    {
        if (v is DBNull) v = null;
        switch (c.Kind)
        {
            case ColumnKind.Int:
            case ColumnKind.BigInt:
                {
                    long? n = Engine.ToLong(v);
                    if (n == null) { Byte(0); break; }
                    if (c.Kind == ColumnKind.Int) Byte(4).Int32((int)n.Value); else Byte(8).Int64(n.Value);
                    break;
                }
            case ColumnKind.Bit:
                {
                    long? n = Engine.ToLong(v);
                    if (n == null) Byte(0); else Byte(1).Byte((byte)(n.Value != 0 ? 1 : 0));
                    break;
                }
            case ColumnKind.Float:
                {
                    double? d = Engine.ToDouble(v);
                    if (d == null) Byte(0); else Byte(8).Bytes(BitConverter.GetBytes(d.Value));
                    break;
                }
            case ColumnKind.Decimal:
                {
                    decimal? d = Engine.ToDecimal(v);
                    if (d == null) { Byte(0); break; }
                    decimal scaled = Math.Round(Math.Abs(d.Value) * (decimal)Math.Pow(10, c.Scale));
                    var mag = new System.Numerics.BigInteger(scaled).ToByteArray(isUnsigned: true);
                    var b = new byte[16];
                    Array.Copy(mag, b, Math.Min(16, mag.Length));
                    Byte(17).Byte((byte)(d.Value < 0 ? 0 : 1)).Bytes(b);
                    break;
                }
            case ColumnKind.DateTime:
                {
                    DateTime? t = Engine.ToDate(v);
                    if (t == null) { Byte(0); break; }
                    var day = t.Value.Date;
                    int days = (int)(day - new DateTime(1900, 1, 1)).TotalDays;
                    uint ticks = (uint)Math.Round((t.Value - day).TotalMilliseconds * 0.3);
                    Byte(8).Int32(days).Int32((int)ticks);
                    break;
                }
            default:
                {
                    if (v == null) { Int64(-1); break; }
                    byte[] b = c.Kind == ColumnKind.Binary ? (v as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))
                        : Encoding.Unicode.GetBytes(Engine.ToText(v));
                    Int64(b.Length);
                    if (b.Length > 0) Int32(b.Length).Bytes(b);
                    Int32(0);
                    break;
                }
        }
    }
}
