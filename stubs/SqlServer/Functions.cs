// Stand-in for SQL Server: SQL Server's functions and its Turkish case-insensitive collation,
// registered as SQLite functions on every connection.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

static class Functions
{
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    static object N(object v) => v is DBNull ? null : v;
    static string S(object v) => Engine.ToText(N(v));

    public static void Register(SqliteConnection c)
    {
        c.CreateCollation("TR_CI", (a, b) => string.CompareOrdinal(Engine.Fold(a), Engine.Fold(b)));
        c.CreateFunction("upper", (object v) => N(v) is string s ? Engine.Upper(s) : N(v), true);
        c.CreateFunction("lower", (object v) => N(v) is string s ? Engine.Lower(s) : N(v), true);
        c.CreateFunction("replace", (object s, object find, object with) => Replace(S(s), S(find), S(with)), true);
        c.CreateFunction("like", (object pattern, object value) => Like(S(pattern), S(value), null), true);
        c.CreateFunction("like", (object pattern, object value, object escape) => Like(S(pattern), S(value), S(escape)), true);
        // The time is given to whole seconds, whereas SQL Server's GETDATE carries milliseconds.
        c.CreateFunction("tsql_getdate", () => DateTime.Now.ToString(Engine.DateFormat), false);
        c.CreateFunction("tsql_len", (object v) => N(v) == null ? null : (object)(long)S(v).TrimEnd(' ').Length, true);
        c.CreateFunction("tsql_isnumeric", (object v) => N(v) is long || N(v) is double ? 1L
            : double.TryParse(S(v), NumberStyles.Any, Invariant, out _) ? 1L : 0L, true);
        c.CreateFunction("tsql_left", (object v, object n) => N(v) == null ? null : Left(S(v), (int)(Engine.ToLong(N(n)) ?? 0)), true);
        c.CreateFunction("tsql_right", (object v, object n) => N(v) == null ? null : Right(S(v), (int)(Engine.ToLong(N(n)) ?? 0)), true);
        c.CreateFunction("tsql_charindex", (object find, object s) => CharIndex(S(find), S(s), 1), true);
        c.CreateFunction("tsql_charindex", (object find, object s, object start) => CharIndex(S(find), S(s), (int)(Engine.ToLong(N(start)) ?? 1)), true);
        c.CreateFunction("tsql_year", (object v) => (object)Engine.ToDate(N(v))?.Year, true);
        c.CreateFunction("tsql_month", (object v) => (object)Engine.ToDate(N(v))?.Month, true);
        c.CreateFunction("tsql_day", (object v) => (object)Engine.ToDate(N(v))?.Day, true);
        c.CreateFunction("tsql_add", (object a, object b) => Add(N(a), N(b)), true);
        c.CreateFunction("tsql_cast", (object v, string type) => Cast(N(v), type), true);
        c.CreateFunction("tsql_bit", (object v) => N(v) is string t && (t.Equals("true", StringComparison.OrdinalIgnoreCase) || t.Equals("false", StringComparison.OrdinalIgnoreCase))
            ? (object)(t.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1L : 0L) : N(v), true);
        c.CreateFunction("fn_ISKONTO_HESAP", (object v) => IskontoHesap(S(v)), true);
        c.CreateFunction("tsql_sequence", (string table) => Sequence(c, table), false);
        c.CreateFunction("tsql_nextval", (string name) => NextValue(c, name), false);
    }

    /// <summary>
    /// The ERP's dbo.fn_ISKONTO_HESAP: the total percent of a discount text such as '10+5', each
    /// step taken off what the one before it left (10+5 gives 14.5).
    /// </summary>
    static double IskontoHesap(string text)
    {
        double kalan = 1;
        foreach (string part in (text ?? "").Split('+'))
            if (double.TryParse(part.Trim().Replace(',', '.'), NumberStyles.Float, Invariant, out double oran))
                kalan *= 1 - oran / 100;
        return Math.Round((1 - kalan) * 100, 8);
    }

    /// <summary>SEQUENS_VER: a per-table counter that starts above the table's largest ID.</summary>
    static long Sequence(SqliteConnection c, string table)
    {
        long last = Scalar(c, "SELECT value FROM __tsql_objects WHERE kind='SQ' AND name=$n", table) ?? 0;
        long max = 0;
        if (Scalar(c, "SELECT COUNT(*) FROM pragma_table_info($n) WHERE name='ID' COLLATE NOCASE", table) > 0)
            max = Scalar(c, "SELECT MAX(ID) FROM \"" + table.Replace("\"", "\"\"") + "\"", null) ?? 0;
        long next = Math.Max(last, max) + 1;
        if (Scalar(c, "SELECT COUNT(*) FROM __tsql_objects WHERE kind='SQ' AND name=$n", table) == 0)
            Scalar(c, "INSERT INTO __tsql_objects(kind, name, value) VALUES ('SQ', $n, 0)", table);
        Scalar(c, "UPDATE __tsql_objects SET value=" + next + " WHERE kind='SQ' AND name=$n", table);
        // The code also fills the same tables with NEXT VALUE FOR ID: that sequence goes on above
        // every ID handed out here, so the two never give the same ID.
        Scalar(c, "UPDATE __tsql_objects SET value=CAST($n AS INTEGER) WHERE kind='SO' AND value<CAST($n AS INTEGER)", next.ToString());
        return next;
    }

    /// <summary>NEXT VALUE FOR: a sequence made by CREATE SEQUENCE.</summary>
    static long NextValue(SqliteConnection c, string name)
    {
        long last = Scalar(c, "SELECT value FROM __tsql_objects WHERE kind='SO' AND name=$n", name)
            ?? throw new InvalidOperationException($"Invalid object name '{name}'.");
        Scalar(c, "UPDATE __tsql_objects SET value=" + (last + 1) + " WHERE kind='SO' AND name=$n", name);
        return last + 1;
    }

    static long? Scalar(SqliteConnection c, string sql, string name)
    {
        using var cmd = c.CreateCommand();
        cmd.CommandText = sql;
        if (name != null) cmd.Parameters.AddWithValue("$n", name);
        var v = cmd.ExecuteScalar();
        return v == null || v is DBNull ? null : Convert.ToInt64(v);
    }

    static object Add(object a, object b)
    {
        if (a == null || b == null) return null;
        if (a is string sa && b is string sb) return sa + sb;
        if (a is byte[] || b is byte[]) return S(a) + S(b);
        double? x = Number(a), y = Number(b);
        if (x == null || y == null)
            throw new InvalidOperationException($"Conversion failed when converting the nvarchar value '{(x == null ? S(a) : S(b))}' to data type int.");
        if (a is long la && b is long lb) return la + lb;
        if (IsWhole(a) && IsWhole(b)) return (long)(x + y);
        return x + y;
    }

    static bool IsWhole(object v) => v is long || (v is string s && long.TryParse(s.Trim(), NumberStyles.Integer, Invariant, out _));

    static double? Number(object v) => v switch
    {
        long l => l,
        double d => d,
        string s => double.TryParse(s.Trim(), NumberStyles.Any, Invariant, out var d) ? d : null,
        _ => null,
    };

    public static object Cast(object v, string type)
    {
        if (v == null) return null;
        string t = type.ToLowerInvariant();
        string name = Regex.Match(t, @"^[a-z0-9_]+").Value;
        int? size = null, scale = null;
        var m = Regex.Match(t, @"\((\w+)(?:,(\d+))?\)");
        if (m.Success)
        {
            if (int.TryParse(m.Groups[1].Value, out var s1)) size = s1;
            if (m.Groups[2].Success) scale = int.Parse(m.Groups[2].Value);
        }
        switch (name)
        {
            case "date":
                return (Engine.ToDate(v) ?? throw Failed(v, type)).ToString("yyyy-MM-dd");
            case "datetime": case "smalldatetime": case "datetime2":
                return (Engine.ToDate(v) ?? throw Failed(v, type)).ToString(Engine.DateFormat);
            // No range check is made, so 300 cast to tinyint gives 300 here, whereas SQL Server
            // raises an arithmetic overflow.
            case "int": case "bigint": case "smallint": case "tinyint":
                if (v is double d) return (long)Math.Truncate(d);
                if (v is long) return v;
                if (long.TryParse(S(v).Trim(), NumberStyles.Integer, Invariant, out var l)) return l;
                throw Failed(v, type);
            case "bit":
                return Engine.ToLong(v) is long b ? (b != 0 ? 1L : 0L) : throw Failed(v, type);
            case "decimal": case "numeric": case "money": case "smallmoney":
                {
                    double? n = Number(v) ?? throw Failed(v, type);
                    return Math.Round(n.Value, scale ?? (name.EndsWith("money") ? 4 : 0), MidpointRounding.AwayFromZero);
                }
            case "float": case "real":
                // Date text cast to float gives its day count from 1900 here, whereas SQL Server
                // fails to convert such text to float.
                if (v is string ds && Number(v) == null && Engine.ToDate(ds) is DateTime day)
                    return (day - new DateTime(1900, 1, 1)).TotalDays;
                return Number(v) ?? throw Failed(v, type);
            case "char": case "nchar":
                {
                    string s = S(v);
                    int n = size ?? 1;
                    return s.Length >= n ? s.Substring(0, n) : s.PadRight(n);
                }
            // Without a length the whole text is kept, whereas SQL Server cuts it to 30 characters
            // in CAST and to 1 in a variable declaration.
            case "varchar": case "nvarchar": case "text": case "ntext": case "sysname":
                {
                    string s = S(v);
                    return size != null && s.Length > size ? s.Substring(0, size.Value) : s;
                }
            case "varbinary": case "binary": case "image":
                return v is byte[] ? v : Encoding.UTF8.GetBytes(S(v));
            default:
                return v;
        }
    }

    static Exception Failed(object v, string type) =>
        new InvalidOperationException($"Conversion failed when converting the value '{S(v)}' to data type {type}.");

    static string Left(string s, int n) => n <= 0 ? "" : s.Length <= n ? s : s.Substring(0, n);
    static string Right(string s, int n) => n <= 0 ? "" : s.Length <= n ? s : s.Substring(s.Length - n);

    static long CharIndex(string find, string s, int start)
    {
        if (find == null || s == null) return 0;
        int from = Math.Max(0, start - 1);
        if (from > s.Length) return 0;
        return Engine.Fold(s).IndexOf(Engine.Fold(find), from, StringComparison.Ordinal) + 1;
    }

    static string Replace(string s, string find, string with)
    {
        if (s == null || find == null || with == null) return null;
        if (find.Length == 0) return s;
        string fs = Engine.Fold(s), ff = Engine.Fold(find);
        var sb = new StringBuilder();
        int i = 0;
        while (true)
        {
            int at = fs.IndexOf(ff, i, StringComparison.Ordinal);
            if (at < 0) break;
            sb.Append(s, i, at - i).Append(with);
            i = at + find.Length;
        }
        return sb.Append(s, i, s.Length - i).ToString();
    }

    static object Like(string pattern, string value, string escape)
    {
        if (pattern == null || value == null) return null;
        var rx = new StringBuilder("^");
        for (int i = 0; i < pattern.Length; i++)
        {
            char c = pattern[i];
            if (escape != null && escape.Length > 0 && c == escape[0] && i + 1 < pattern.Length) { rx.Append(Regex.Escape(pattern[++i].ToString())); continue; }
            if (c == '%') rx.Append(".*");
            else if (c == '_') rx.Append('.');
            else if (c == '[')
            {
                int end = pattern.IndexOf(']', i + 1);
                if (end < 0) { rx.Append("\\["); continue; }
                string set = pattern.Substring(i + 1, end - i - 1);
                rx.Append('[').Append(set.StartsWith("^") ? "^" + Regex.Escape(Engine.Fold(set.Substring(1))) : Regex.Escape(Engine.Fold(set))).Append(']');
                i = end;
            }
            else rx.Append(Regex.Escape(Engine.Fold(c.ToString())));
        }
        rx.Append('$');
        return Regex.IsMatch(Engine.Fold(value), rx.ToString(), RegexOptions.Singleline) ? 1L : 0L;
    }
}
