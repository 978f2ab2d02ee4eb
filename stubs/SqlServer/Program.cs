// Stand-in for Microsoft SQL Server for GesWork: speaks enough TDS 7.4 for Mono's SqlClient
// and keeps the data in SQLite. Usage: SqlServer [--port 14330] [--db geswork.db] [--schema geswork.sql]
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

static class Program
{
    static string dbPath = "geswork.db";

    public static SqliteConnection Open()
    {
        var c = new SqliteConnection($"Data Source={dbPath};Default Timeout=30");
        c.Open();
        return c;
    }

    static int Main(string[] a)
    {
        int port = 14330;
        string schema = null;
        for (int i = 0; i + 1 < a.Length; i += 2)
            if (a[i] == "--port") port = int.Parse(a[i + 1]);
            else if (a[i] == "--db") dbPath = a[i + 1];
            else if (a[i] == "--schema") schema = a[i + 1];
        bool fresh = !File.Exists(dbPath);
        using (var db = Open())
        {
            Sql.Exec(db, "PRAGMA journal_mode=WAL");
            if (fresh && schema != null)
            {
                string cur = null;
                try
                {
                    foreach (var b in Regex.Split(File.ReadAllText(schema), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
                        foreach (var s in Sql.Statements(b))
                            Sql.Exec(db, cur = s);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine($"schema failed: {e.Message}\n{cur}");
                    db.Close();
                    SqliteConnection.ClearAllPools();
                    foreach (var f in new[] { "", "-wal", "-shm" }) File.Delete(dbPath + f);
                    return 1;
                }
            }
            Membership.Init(db);
        }
        var l = new TcpListener(IPAddress.Loopback, port);
        l.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        for (;;)
        {
            var c = l.AcceptTcpClient();
            new Thread(() => new Session(c).Run()) { IsBackground = true }.Start();
        }
    }
}

// T-SQL -> SQLite translation (only what GesWork sends) and statement splitting.
static class Sql
{
    const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    /// <summary>
    /// Every + outside strings and comments becomes ||, so a+b on numbers concatenates them as text
    /// in SQLite where SQL Server would add them; only these few T-SQL forms are rewritten, and
    /// other T-SQL syntax reaches SQLite unchanged.
    /// </summary>
    static readonly (string, string)[] Rules =
    {
        (@"\bconvert\s*\(\s*n?varchar\s*(\(\s*\d+\s*\))?\s*,\s*([^,]+?)\s*,\s*103\s*\)", "strftime('%d/%m/%Y',$2)"),
        (@"\+", "||"),
        (@"(\[int\]|\bint\b)\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+(not\s+null|null|primary\s+key(\s+(non)?clustered)?))*", "INTEGER PRIMARY KEY AUTOINCREMENT"),
        (@"\bscope_identity\s*\(\s*\)|@@identity\b", "last_insert_rowid()"),
        (@"\bgetdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')"),
        (@"\bisnull\s*\(", "ifnull("),
    };

    public static List<string> Statements(string text)
    {
        var res = new List<string>();
        var cur = new StringBuilder();
        // odd parts: comments and string literals (with optional N prefix)
        var parts = Regex.Split(text, @"(--[^\n]*|/\*.*?\*/|(?:(?<![\w\]])[Nn])?'(?:[^']|'')*')", RegexOptions.Singleline);
        for (int i = 0; i < parts.Length; i++)
        {
            var s = parts[i];
            if (i % 2 == 1)
            {
                cur.Append(s[0] == '\'' ? s : s[0] is 'N' or 'n' ? s[1..] : " ");
                continue;
            }
            foreach (var (re, to) in Rules) s = Regex.Replace(s, re, to, I);
            var segs = s.Split(';');
            for (int j = 0; j < segs.Length; j++)
            {
                if (j > 0) Flush();
                cur.Append(segs[j]);
            }
        }
        Flush();
        return res;

        void Flush()
        {
            var t = cur.ToString().Trim();
            cur.Clear();
            if (t.Contains("AUTOINCREMENT")) // drop a table-level PK that would double the identity one
                t = Regex.Replace(t, @",\s*(constraint\s+\S+\s+)?primary\s+key\s*((non)?clustered)?\s*\([^)]*\)", "", I);
            if (t.Length > 0) res.Add(t);
        }
    }

    public static void Exec(SqliteConnection db, string sql)
    {
        using var c = db.CreateCommand();
        c.CommandText = sql;
        c.ExecuteNonQuery();
    }
}
