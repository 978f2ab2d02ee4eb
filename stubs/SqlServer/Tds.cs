/*
 * Answers Mono's SqlClient over TDS. Each Session reads whole client messages from its socket,
 * dispatches prelogin, login, SQL batches and RPC calls, and runs the statements on its own SQLite
 * connection. R decodes request fields and parameters, Tds maps values between SQLite and wire
 * types, and W assembles the token stream that Run splits into packets.
 */
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

class TdsError(int n, string m) : Exception(m) { public int N = n; }

class Prm { public string Raw, Name; public bool Out; public int K; public object V; }

record Col(string Name, int K, bool Plp);

// Token writer (little-endian).
class W
{
    readonly MemoryStream m = new();
    int last = -1;
    public W B(int v) { m.WriteByte((byte)v); return this; }
    public W U16(int v) => B(v).B(v >> 8);
    public W I32(long v) => U16((int)v).U16((int)(v >> 16));
    public W I64(long v) => I32(v).I32(v >> 32);
    public W Raw(byte[] b) { m.Write(b); return this; }
    public W BStr(string s) => B(s.Length).Raw(Encoding.Unicode.GetBytes(s));
    public W UStr(string s) => U16(s.Length).Raw(Encoding.Unicode.GetBytes(s));
    public W Tok(int t, Action<W> f) { var x = new W(); f(x); var b = x.m.ToArray(); return B(t).U16(b.Length).Raw(b); }
    public W Env(int type, byte[] nw, byte[] old) => Tok(0xE3, t => t.B(type).Raw(nw).Raw(old));
    public void Done(int tok, int st, int cmd, long n) { last = (int)m.Length; B(tok).U16(st).U16(cmd).I64(n); }
    public void Error(int n, string msg) => Tok(0xAA, t => t.I32(n).B(1).B(16).UStr(msg).BStr("GESWORK").BStr("").I32(1));
    // the last DONE of a response never has DONE_MORE
    public byte[] Bytes() { var b = m.ToArray(); if (last >= 0) b[last + 1] &= 0xFE; return b; }

    public void ColMeta(Col[] cols)
    {
        B(0x81).U16(cols.Length);
        foreach (var c in cols) { I32(0).U16(1); Tds.TypeInfo(this, c.K, c.Plp); BStr(c.Name.Length > 128 ? c.Name[..128] : c.Name); }
    }

    public void RetVal(int ord, Prm p, object v)
    {
        var n = Tds.Norm(p.K, v);
        B(0xAC).U16(ord).BStr(p.Raw).B(1).I32(0).U16(1);
        bool plp = n is string s && s.Length > 4000 || n is byte[] b && b.Length > 8000;
        Tds.TypeInfo(this, p.K, plp);
        Tds.Val(this, p.K, plp, n);
    }
}

// Request reader.
class R(byte[] b)
{
    public byte[] b = b;
    public int p;
    public bool End => p >= b.Length;
    public int U8() => b[p++];
    public int U16() { p += 2; return b[p - 2] | b[p - 1] << 8; }
    public int I32() { p += 4; return BitConverter.ToInt32(b, p - 4); }
    public long I64() { p += 8; return BitConverter.ToInt64(b, p - 8); }
    public byte[] Take(int n) { p += n; return b[(p - n)..p]; }
    public string Str(int chars) => Encoding.Unicode.GetString(Take(chars * 2));
    public void SkipHeaders() => p = I32();
    public byte[] BLen() { int l = U8(); return l == 0 ? null : Take(l); }
    public byte[] ULen() { int l = U16(); return l == 0xFFFF ? null : Take(l); }
    public byte[] Plp()
    {
        if (I64() == -1) return null;
        var ms = new MemoryStream();
        for (int c; (c = I32()) > 0;) ms.Write(Take(c));
        return ms.ToArray();
    }
}

static class Tds
{
    public const int I4 = 0, I8 = 1, Bit = 2, Flt = 3, Dt = 4, Gd = 5, Str = 6;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly byte[] Coll = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch = new(1900, 1, 1);
    static readonly string[] DtFmts = { "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };

    public static string Fmt(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", Inv);

    public static void TypeInfo(W w, int k, bool plp)
    {
        switch (k)
        {
            case I4: w.B(0x26).B(4); break;
            case I8: w.B(0x26).B(8); break;
            case Bit: w.B(0x68).B(1); break;
            case Flt: w.B(0x6D).B(8); break;
            case Dt: w.B(0x6F).B(8); break;
            case Gd: w.B(0x24).B(16); break;
            // Text is always described as nvarchar(4000), or nvarchar(max) when plp, with one
            // fixed collation, not the declared length and collation SQL Server would report.
            default: w.B(0xE7).U16(plp ? 0xFFFF : 8000).Raw(Coll); break;
        }
    }

    // v is already normalized by Norm (or null)
    public static void Val(W w, int k, bool plp, object v)
    {
        if (k < Str && v == null) { w.B(0); return; }
        switch (k)
        {
            case I4: w.B(4).I32((long)v); return;
            case I8: w.B(8).I64((long)v); return;
            case Bit: w.B(1).B((bool)v ? 1 : 0); return;
            case Flt: w.B(8).Raw(BitConverter.GetBytes((double)v)); return;
            case Gd: w.B(16).Raw(((Guid)v).ToByteArray()); return;
            case Dt:
                var d = (DateTime)v;
                long t = Math.Min(25919999, (long)Math.Round((d - d.Date).Ticks * 300.0 / TimeSpan.TicksPerSecond));
                w.B(8).I32((d.Date - Epoch).Days).I32(t);
                return;
        }
        var b = v == null ? null : Encoding.Unicode.GetBytes((string)v);
        if (!plp) w.U16(b?.Length ?? 0xFFFF).Raw(b ?? []);
        else if (b == null) w.I64(-1);
        else { w.I64(b.Length); if (b.Length > 0) w.I32(b.Length).Raw(b); w.I32(0); }
    }

    // SQLite / bound value -> CLR value of kind k (null if unconvertible)
    public static object Norm(int k, object v)
    {
        if (v is null or DBNull) return null;
        try
        {
            switch (k)
            {
                case I4: case I8: return v is string s ? (long)double.Parse(s, Inv) : Convert.ToInt64(v, Inv);
                case Bit: return v is string b ? b.Trim().ToLowerInvariant() is "true" or "1" : Convert.ToDouble(v, Inv) != 0;
                case Flt: return Convert.ToDouble(v, Inv);
                case Dt: return v is DateTime ? v : DateTime.ParseExact(v.ToString().Trim(), DtFmts, Inv, DateTimeStyles.None);
                case Gd: return v is byte[] g && g.Length == 16 ? new Guid(g) : Guid.Parse(v.ToString());
                default: return Convert.ToString(v, Inv);
            }
        }
        catch (Exception) { return null; }
    }

    /// <summary>
    /// For plain SQLite affinities the type comes from the first non-null value, so a column with
    /// no rows or only nulls goes out as nvarchar; SQL Server sends each column's declared type
    /// regardless of its data.
    /// </summary>
    public static Col ColFor(string name, string decl, List<object[]> rows, int i)
    {
        var d = (decl ?? "").ToLowerInvariant();
        var vals = rows.Select(r => r[i]).Where(v => v is not DBNull);
        int k;
        if (d is "" or "integer" or "real" or "text" or "blob")
        {
            var f = vals.FirstOrDefault();
            k = f is long ? I4 : f is double ? Flt : Str;
        }
        else k = d.Contains("bigint") ? I8 : d.Contains("int") ? I4 : d.Contains("bit") ? Bit : d.Contains("date") ? Dt
            : d.Contains("uniqueidentifier") ? Gd : Regex.IsMatch(d, "float|real") ? Flt : Str;
        if (k == I4 && vals.Any(v => v is long l && (l > int.MaxValue || l < int.MinValue))) k = I8;
        bool plp = k == Str && vals.Any(v => v is string s && s.Length > 4000);
        return new Col(name, k, plp);
    }

    // Parameters of the types that Mono's SqlClient sends for int, long, bool, double, DateTime, Guid and string.
    public static Prm Param(R r)
    {
        var p = new Prm { Raw = r.Str(r.U8()) };
        p.Name = p.Raw.TrimStart('@');
        p.Out = (r.U8() & 1) != 0;
        int t = r.U8(), ml;
        byte[] d;
        switch (t)
        {
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6F: ml = r.U8(); d = r.BLen(); break;
            case 0xE7: case 0xEF:
                ml = r.U16();
                r.p += 5;
                d = ml == 0xFFFF ? r.Plp() : r.ULen();
                break;
            default: throw new TdsError(8016, $"Unsupported parameter type 0x{t:X2} for '{p.Raw}'.");
        }
        p.K = t switch { 0x26 => ml == 8 ? I8 : I4, 0x68 => Bit, 0x6D => Flt, 0x6F => Dt, 0x24 => Gd, _ => Str };
        p.V = d == null ? null : t switch
        {
            0x26 => d.Length == 1 ? d[0] : d.Length == 2 ? BitConverter.ToInt16(d) : d.Length == 4 ? BitConverter.ToInt32(d) : BitConverter.ToInt64(d),
            0x68 => d[0] != 0 ? 1L : 0L,
            0x6D => d.Length == 4 ? BitConverter.ToSingle(d) : BitConverter.ToDouble(d),
            0x6F => Fmt(d.Length == 4 ? Epoch.AddDays(BitConverter.ToUInt16(d)).AddMinutes(BitConverter.ToUInt16(d, 2))
                : Epoch.AddDays(BitConverter.ToInt32(d)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(d, 4) * 10 / 3.0))),
            0x24 => new Guid(d).ToString(),
            _ => Encoding.Unicode.GetString(d)
        };
        return p;
    }
}

// One client connection with its own SQLite connection.
class Session(TcpClient tcp)
{
    readonly Stream s = tcp.GetStream();
    readonly SqliteConnection db = Program.Open();
    W w;
    byte pkt;
    string cur;

    public void Run()
    {
        try
        {
            for (;;)
            {
                var h = new byte[8];
                var ms = new MemoryStream();
                int type = -1;
                do
                {
                    s.ReadExactly(h);
                    if (type < 0) type = h[0];
                    var body = new byte[(h[2] << 8 | h[3]) - 8];
                    s.ReadExactly(body);
                    ms.Write(body);
                } while ((h[1] & 1) == 0);
                var r = new R(ms.ToArray());
                w = new W();
                try
                {
                    switch (type)
                    {
                        case 0x12: Prelogin(r); break;
                        case 0x10: Login(); break;
                        case 0x01: r.SkipHeaders(); Batch(r.Str((r.b.Length - r.p) / 2)); break;
                        case 0x03: r.SkipHeaders(); Rpc(r); break;
                        case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
                        default: throw new TdsError(50000, $"Unsupported TDS message type {type}.");
                    }
                }
                catch (Exception e) when (e is not IOException)
                {
                    Error(e);
                    w.Done(type == 3 ? 0xFE : 0xFD, 2, 0, 0);
                }
                var d = w.Bytes();
                for (int o = 0; o == 0 || o < d.Length; o += 4088)
                {
                    int n = Math.Min(4088, d.Length - o);
                    var p = new byte[n + 8];
                    p[0] = 4; p[1] = (byte)(o + n >= d.Length ? 1 : 0);
                    p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[5] = 51; p[6] = ++pkt;
                    Array.Copy(d, o, p, 8, n);
                    s.Write(p);
                }
            }
        }
        catch (Exception e) when (e is IOException or EndOfStreamException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { db.Dispose(); tcp.Close(); }
    }

    /// <summary>
    /// Only NOT NULL and UNIQUE failures are rewritten into SQL Server's 515 and 2627 forms, the
    /// latter without the constraint name or duplicate value; other failures keep SQLite's text and
    /// number 50000.
    /// </summary>
    void Error(Exception e)
    {
        var m = e is SqliteException ? Regex.Replace(e.Message, @"^SQLite Error \d+: '(.*)'\.$", "$1", RegexOptions.Singleline) : e.Message;
        int n = e is TdsError t ? t.N : 50000;
        var x = Regex.Match(m, @"NOT NULL constraint failed: (\w+)\.(\w+)");
        if (x.Success)
            (n, m) = (515, $"Cannot insert the value NULL into column '{x.Groups[2]}', table '{x.Groups[1]}'; column does not allow nulls. {(Regex.IsMatch(cur ?? "", @"^\s*UPDATE", RegexOptions.IgnoreCase) ? "UPDATE" : "INSERT")} fails.");
        else if ((x = Regex.Match(m, @"UNIQUE constraint failed: (\w+)\.")).Success)
            (n, m) = (2627, $"Violation of UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo.{x.Groups[1]}'.");
        w.Error(n, m);
    }

    void Prelogin(R r)
    {
        var opts = new List<(int, byte[])>();
        for (int t; (t = r.U8()) != 0xFF; r.p += 4)
            if (t <= 4) opts.Add((t, t switch { 0 => [15, 0, 7, 0xD0, 0, 0], 1 => [2], 3 => new byte[4], _ => [0] }));
        int off = opts.Count * 5 + 1;
        foreach (var (t, v) in opts) { w.B(t).B(off >> 8).B(off).B(0).B(v.Length); off += v.Length; }
        w.B(0xFF);
        foreach (var (_, v) in opts) w.Raw(v);
    }

    static byte[] BV(string s) => [(byte)s.Length, .. Encoding.Unicode.GetBytes(s)];

    /// <summary>
    /// Nothing is read from the login packet: any user and password are accepted and the database
    /// is always reported as geswork, unlike SQL Server, which checks both.
    /// </summary>
    void Login()
    {
        w.Env(1, BV("geswork"), BV("master"));
        w.Env(7, [5, 0x09, 0x04, 0xD0, 0x00, 0x34], [0]);
        w.Env(4, BV("4096"), BV("4096"));
        w.Tok(0xAD, t => t.B(1).B(0x74).B(0).B(0).B(4).BStr("Microsoft SQL Server").B(15).B(0).B(7).B(0xD0));
        w.Done(0xFD, 0, 0, 0);
    }

    void Batch(string text)
    {
        var sts = Sql.Statements(text);
        foreach (var st in sts) Stmt(st, null, 0xFD);
        if (sts.Count == 0) w.Done(0xFD, 0, 0, 0);
    }

    void Rpc(R r)
    {
        int n = r.U16();
        // A procedure sent by number becomes sp_executesql only for id 10; any other numbered
        // procedure fails with 2812 here.
        string name = n == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Str(n);
        name = Regex.Replace(name, @"^(\[?dbo\]?\.)?\[?|\]$", "");
        r.U16();
        var ps = new List<Prm>();
        while (!r.End && r.b[r.p] < 0x80) ps.Add(Tds.Param(r));
        var P = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (var p in ps) P[p.Name] = p.V;
        int ret = 0;
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            foreach (var st in Sql.Statements(ps[0].V as string ?? "")) Stmt(st, P, 0xFF);
        }
        else if (Membership.Procs.TryGetValue(name, out var f)) ret = f(this, P);
        else throw new TdsError(2812, $"Could not find stored procedure '{name}'.");
        w.B(0x79).I32(ret);
        for (int i = 0; i < ps.Count; i++)
            if (ps[i].Out) w.RetVal(i, ps[i], P[ps[i].Name]);
        w.Done(0xFE, 0, 0, 0);
    }

    void Stmt(string st, Dictionary<string, object> P, int tok)
    {
        cur = st;
        using var c = Cmd(st, P);
        using var rd = c.ExecuteReader();
        if (rd.FieldCount > 0) { Rows(rd, tok); return; }
        var kw = Regex.Match(st, @"^\s*(\w+)").Groups[1].Value.ToUpperInvariant();
        int code = kw == "INSERT" ? 0xC3 : kw == "DELETE" ? 0xC4 : kw == "UPDATE" ? 0xC5 : 0;
        w.Done(tok, code > 0 ? 0x11 : 1, code, code > 0 ? rd.RecordsAffected : 0);
    }

    void Rows(SqliteDataReader rd, int tok)
    {
        int n = rd.FieldCount;
        var rows = new List<object[]>();
        var decl = new string[n];
        while (rd.Read())
        {
            if (rows.Count == 0) for (int i = 0; i < n; i++) decl[i] = rd.GetDataTypeName(i);
            var v = new object[n];
            rd.GetValues(v);
            rows.Add(v);
        }
        if (rows.Count == 0) for (int i = 0; i < n; i++) try { decl[i] = rd.GetDataTypeName(i); } catch (Exception) { }
        var cols = Enumerable.Range(0, n).Select(i => Tds.ColFor(rd.GetName(i), decl[i], rows, i)).ToArray();
        w.ColMeta(cols);
        foreach (var row in rows)
        {
            w.B(0xD1);
            for (int i = 0; i < n; i++) Tds.Val(w, cols[i].K, cols[i].Plp, Tds.Norm(cols[i].K, row[i]));
        }
        w.Done(tok, 0x11, 0xC1, rows.Count);
    }

    SqliteCommand Cmd(string sql, Dictionary<string, object> P)
    {
        var c = db.CreateCommand();
        c.CommandText = sql;
        foreach (Match m in Regex.Matches(sql, @"@\w+"))
            if (!c.Parameters.Contains(m.Value) && P != null && P.TryGetValue(m.Value[1..], out var v))
                c.Parameters.AddWithValue(m.Value, v ?? DBNull.Value);
        return c;
    }

    // helpers for procedures
    public void Query(string sql, Dictionary<string, object> P) { using var c = Cmd(sql, P); using var rd = c.ExecuteReader(); Rows(rd, 0xFF); }
    public int Exec(string sql, Dictionary<string, object> P) { using var c = Cmd(sql, P); return c.ExecuteNonQuery(); }
    public object Scalar(string sql, Dictionary<string, object> P) { using var c = Cmd(sql, P); var v = c.ExecuteScalar(); return v is DBNull ? null : v; }
    public object[] Row1(string sql, Dictionary<string, object> P)
    {
        using var c = Cmd(sql, P);
        using var rd = c.ExecuteReader();
        if (!rd.Read()) return null;
        var v = new object[rd.FieldCount];
        rd.GetValues(v);
        return v;
    }
}
