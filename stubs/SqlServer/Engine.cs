// Stand-in for SQL Server: runs the T-SQL that the program sends on SQLite, one SQLite file per
// catalog in the data folder. It holds only what the project's SQL needs.
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

sealed class SqlError : Exception
{
    public int Number { get; }
    public SqlError(int number, string message) : base(message) { Number = number; }
}

enum ColumnKind { Text, Int, BigInt, Bit, Float, Decimal, DateTime, Binary }

sealed class Column
{
    public string Name;
    public ColumnKind Kind;
    public int Scale;
}

/// <summary>One client connection: its current catalog and its batch variables.</summary>
sealed class Session : IDisposable
{
    readonly Engine engine;
    public string Catalog { get; private set; }
    public SqliteConnection Connection { get; private set; }
    public Dictionary<string, object> Variables = new(StringComparer.OrdinalIgnoreCase);

    public Session(Engine engine) { this.engine = engine; }

    public void Use(string catalog)
    {
        var connection = engine.Open(catalog, false);
        Connection?.Dispose();
        Connection = connection;
        attached.Clear();
        functions.Clear();
        Catalog = catalog;
    }

    /// <summary>Attaches another catalog for db..table names; its alias is the catalog's name.</summary>
    public string Attach(string catalog)
    {
        if (!attached.Contains(catalog))
        {
            if (!engine.Exists(catalog)) throw new SqlError(911, $"Database '{catalog}' does not exist. Make sure that the name is entered correctly.");
            using var cmd = Connection.CreateCommand();
            cmd.CommandText = "ATTACH DATABASE $f AS " + Translator.Quote(catalog);
            cmd.Parameters.AddWithValue("$f", engine.FilePath(catalog));
            cmd.ExecuteNonQuery();
            attached.Add(catalog);
        }
        return catalog;
    }

    readonly HashSet<string> attached = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, CreateFunctionStatement> functions = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>A scalar function stored with CREATE FUNCTION in this catalog, or null.</summary>
    public CreateFunctionStatement Function(string name)
    {
        if (functions.TryGetValue(name, out var known)) return known;
        return functions[name] = Schema.Stored<CreateFunctionStatement>(this, "FN", name);
    }

    public void Dispose() => Connection?.Dispose();
}

sealed partial class Engine
{
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    static readonly CultureInfo Turkish = new("tr-TR");
    public string DataDir { get; }

    public Engine(string dataDir)
    {
        DataDir = dataDir;
        Directory.CreateDirectory(dataDir);
        if (!File.Exists(FilePath("master"))) Open("master", true).Dispose();
    }

    public string FilePath(string catalog) => Path.Combine(DataDir, catalog.ToUpperInvariant() + ".db");
    public bool Exists(string catalog) => File.Exists(FilePath(catalog));

    public SqliteConnection Open(string catalog, bool create)
    {
        if (!create && !Exists(catalog))
            throw new SqlError(4060, $"Cannot open database \"{catalog}\" requested by the login. The login failed.");
        var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FilePath(catalog), Mode = SqliteOpenMode.ReadWriteCreate, DefaultTimeout = 30, Pooling = false }.ToString());
        Functions.Register(connection);
        connection.Open();
        using (var cmd = connection.CreateCommand())
        {
            cmd.CommandText = "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS __tsql_objects(kind TEXT, name TEXT COLLATE NOCASE, table_name TEXT COLLATE NOCASE, body TEXT, value INTEGER);";
            cmd.ExecuteNonQuery();
        }
        return connection;
    }

    /// <summary>Runs a batch. Results, counts and errors go to the writer; the first error ends the batch.</summary>
    public void Execute(Session session, string sql, Dictionary<string, object> parameters, TokenWriter w, bool rpc)
    {
        var parser = new TSql160Parser(true);
        var script = parser.Parse(new StringReader(sql), out IList<ParseError> errors) as TSqlScript;
        if (errors.Count > 0)
        {
            // Every parse error is reported as number 102 with only the first error's text,
            // whereas SQL Server gives errors such as 156 their own numbers.
            w.Error(102, errors[0].Message + " (line " + errors[0].Line + ")", 15);
            return;
        }
        foreach (var (key, value) in parameters) session.Variables[key] = value;
        try
        {
            foreach (var batch in script.Batches)
                foreach (var statement in batch.Statements)
                    Run(session, statement, w, rpc);
        }
        catch (SqlError e)
        {
            // The batch stops at the first error, whereas SQL Server runs the remaining statements
            // after many statement-level errors, such as a unique key violation (2627).
            w.Error(e.Number, e.Message);
        }
        catch (SqliteException e)
        {
            w.Error(SqliteErrorNumber(e), e.Message);
        }
        finally
        {
            session.Variables.Clear();
        }
    }

    /// <summary>
    /// SQLite errors that match none of these texts are reported as 50000, not as the number SQL
    /// Server would give.
    /// </summary>
    static int SqliteErrorNumber(SqliteException e) =>
        e.Message.Contains("no such table") ? 208 :
        e.Message.Contains("no such column") ? 207 :
        e.Message.Contains("UNIQUE constraint") ? 2627 :
        e.Message.Contains("NOT NULL constraint") ? 515 :
        e.Message.Contains("syntax error") ? 102 : 50000;

    public object Evaluate(Session session, ScalarExpression expression) => Scalar(session, expression, null);

    public void Run(Session session, TSqlStatement statement, TokenWriter w, bool rpc)
    {
        switch (statement)
        {
            case CreateDatabaseStatement s:
                {
                    string name = s.DatabaseName.Value;
                    if (Exists(name)) throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
                    Open(name, true).Dispose();
                    w.StatementDone(rpc, 0, false);
                    return;
                }
            case UseStatement s:
                session.Use(s.DatabaseName.Value);
                w.EnvChange(1, session.Catalog, session.Catalog);
                w.StatementDone(rpc, 0, false);
                return;
            case CreateTableStatement s:
                Schema.CreateTable(session, s);
                w.StatementDone(rpc, 0, false);
                return;
            case AlterTableAddTableElementStatement s:
                Schema.AlterTableAdd(session, s);
                w.StatementDone(rpc, 0, false);
                return;
            case CreateFunctionStatement s:
                Schema.StoreObject(session, "FN", s.Name.BaseIdentifier.Value, null, Translator.Text(s));
                w.StatementDone(rpc, 0, false);
                return;
            case CreateProcedureStatement s:
                Schema.StoreObject(session, "P", s.ProcedureReference.Name.BaseIdentifier.Value, null, Translator.Text(s));
                w.StatementDone(rpc, 0, false);
                return;
            case CreateIndexStatement s:
                Schema.CreateIndex(session, s);
                w.StatementDone(rpc, 0, false);
                return;
            case CreateSequenceStatement s:
                {
                    // Without START WITH the sequence starts at 1, and INCREMENT BY is ignored
                    // because NEXT VALUE always adds 1. SQL Server starts at the data type's
                    // minimum and honours the increment.
                    long start = 1;
                    foreach (var o in s.SequenceOptions.OfType<ScalarExpressionSequenceOption>())
                        if (o.OptionKind == SequenceOptionKind.Start) start = Convert.ToInt64(Scalar(session, o.OptionValue, null));
                    Schema.StoreObject(session, "SO", s.Name.BaseIdentifier.Value, null, null, start - 1);
                    w.StatementDone(rpc, 0, false);
                    return;
                }
            case ExecuteStatement s:
                Procedures.Execute(this, session, s, w, rpc);
                return;
            case DeclareVariableStatement s:
                foreach (var d in s.Declarations)
                    session.Variables[d.VariableName.Value.TrimStart('@')] = d.Value == null ? null : Scalar(session, d.Value, d.DataType);
                return;
            case SetVariableStatement s:
                session.Variables[s.Variable.Name.TrimStart('@')] = Scalar(session, s.Expression, null);
                return;
            // SET NOCOUNT, SET ROWCOUNT and the like do nothing here: row counts are still sent
            // and no row limit is applied, unlike SQL Server.
            case PredicateSetStatement:
            case SetRowCountStatement:
                return;
            case BeginEndBlockStatement s:
                foreach (var inner in s.StatementList.Statements) Run(session, inner, w, rpc);
                return;
            case IfStatement s:
                {
                    var value = Scalar(session, s.Predicate, null);
                    var branch = Convert.ToInt64(value ?? 0L) != 0 ? s.ThenStatement : s.ElseStatement;
                    if (branch != null) Run(session, branch, w, rpc);
                    return;
                }
            case SelectStatement s:
                Query(session, s, w, rpc);
                return;
            default:
                {
                    using var cmd = Command(session, Translator.Translate(session, statement));
                    int count = cmd.ExecuteNonQuery();
                    w.StatementDone(rpc, count, statement is InsertStatement || statement is UpdateStatement || statement is DeleteStatement);
                    return;
                }
        }
    }

    public SqliteCommand Command(Session session, string sql)
    {
        var cmd = session.Connection.CreateCommand();
        cmd.CommandText = sql;
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(sql, @"(?<![@\w])@(\w+)"))
        {
            string name = m.Groups[1].Value;
            if (cmd.Parameters.Contains("@" + name)) continue;
            if (!session.Variables.TryGetValue(name, out var value))
                throw new SqlError(137, $"Must declare the scalar variable \"@{name}\".");
            cmd.Parameters.AddWithValue("@" + name, value ?? DBNull.Value);
        }
        return cmd;
    }

    /// <summary>Evaluates one expression (SELECT expr) and converts it to the declared type.</summary>
    object Scalar(Session session, TSqlFragment expression, DataTypeReference type)
    {
        string sql = "SELECT " + Translator.Translate(session, expression);
        if (type != null) sql = "SELECT tsql_cast((" + sql + "), '" + Translator.TypeText(type) + "')";
        using var cmd = Command(session, sql);
        var value = cmd.ExecuteScalar();
        return value is DBNull ? null : value;
    }

    void Query(Session session, SelectStatement statement, TokenWriter w, bool rpc)
    {
        using var cmd = Command(session, Translator.Translate(session, statement));
        ResultSet(cmd, Translator.ResultHints(statement), w, rpc);
    }

    public void ResultSet(SqliteCommand cmd, List<(string Name, string Type)> hints, TokenWriter w, bool rpc)
    {
        using var reader = cmd.ExecuteReader();
        var rows = new List<object[]>();
        int n = reader.FieldCount;
        var decl = new string[n];
        for (int i = 0; i < n; i++) decl[i] = DeclaredType(reader, i);
        while (reader.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            rows.Add(row);
        }
        var columns = new List<Column>();
        for (int i = 0; i < n; i++)
        {
            var hint = hints != null && i < hints.Count ? hints[i] : (null, null);
            string type = hint.Type ?? decl[i];
            var column = type != null ? KindOf(type) : KindOfValues(rows, i);
            column.Name = hint.Name ?? reader.GetName(i);
            columns.Add(column);
        }
        w.ResultSet(columns, rows);
        w.StatementDone(rpc, rows.Count, true);
    }

    static readonly string[] StorageClasses = { "INTEGER", "REAL", "TEXT", "BLOB" };

    static readonly System.Reflection.FieldInfo RecordField = typeof(SqliteDataReader).GetField("_record", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

    /// <summary>The column's declared type with its size, e.g. decimal(18,8); null for an expression.</summary>
    static string DeclaredType(SqliteDataReader reader, int i)
    {
        var record = RecordField?.GetValue(reader);
        if (record?.GetType().GetProperty("Handle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.GetValue(record) is SQLitePCL.sqlite3_stmt handle)
        {
            string t = SQLitePCL.raw.sqlite3_column_decltype(handle, i).utf8_to_string();
            return string.IsNullOrEmpty(t) ? null : t;
        }
        throw new InvalidOperationException("Microsoft.Data.Sqlite's statement handle is out of reach.");
    }

    public static Column KindOf(string type)
    {
        string t = type.ToLowerInvariant();
        int scale = 0;
        var m = System.Text.RegularExpressions.Regex.Match(t, @"\(\s*\d+\s*,\s*(\d+)\s*\)");
        if (m.Success) scale = int.Parse(m.Groups[1].Value);
        if (t.StartsWith("decimal") || t.StartsWith("numeric")) return new Column { Kind = ColumnKind.Decimal, Scale = scale };
        if (t.StartsWith("money") || t.StartsWith("smallmoney")) return new Column { Kind = ColumnKind.Decimal, Scale = 4 };
        if (t.StartsWith("bigint") || t == "integer") return new Column { Kind = ColumnKind.BigInt };
        if (t.StartsWith("int") || t.StartsWith("smallint") || t.StartsWith("tinyint")) return new Column { Kind = ColumnKind.Int };
        if (t.StartsWith("bit")) return new Column { Kind = ColumnKind.Bit };
        if (t.StartsWith("float") || t.StartsWith("real")) return new Column { Kind = ColumnKind.Float };
        if (t.StartsWith("date") || t.StartsWith("smalldatetime")) return new Column { Kind = ColumnKind.DateTime };
        if (t.StartsWith("image") || t.Contains("binary") || t == "blob") return new Column { Kind = ColumnKind.Binary };
        return new Column { Kind = ColumnKind.Text };
    }

    static Column KindOfValues(List<object[]> rows, int i)
    {
        bool any = false, real = false, text = false, blob = false;
        int scale = 0;
        foreach (var row in rows)
        {
            var v = row[i];
            if (v == null) continue;
            any = true;
            if (v is string) text = true;
            else if (v is byte[]) blob = true;
            else if (v is double d)
            {
                real = true;
                decimal m = (decimal)d;
                int s = 0;
                while (s < 10 && m != Math.Round(m, s)) s++;
                scale = Math.Max(scale, s);
            }
        }
        if (!any || text) return new Column { Kind = ColumnKind.Text };
        if (blob) return new Column { Kind = ColumnKind.Binary };
        return real ? new Column { Kind = ColumnKind.Decimal, Scale = scale } : new Column { Kind = ColumnKind.BigInt };
    }

    // Conversions used when values are sent back.
    public static long? ToLong(object v) => v switch
    {
        null => null,
        long l => l,
        double d => (long)Math.Round(d),
        string s => long.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var l) ? l
            : s.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : s.Equals("false", StringComparison.OrdinalIgnoreCase) ? 0
            : double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? (long)d : null,
        _ => null,
    };

    public static double? ToDouble(object v) => v switch
    {
        null => null,
        long l => l,
        double d => d,
        string s => double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var d) ? d : null,
        _ => null,
    };

    public static decimal? ToDecimal(object v)
    {
        double? d = ToDouble(v);
        if (d == null || double.IsNaN(d.Value) || double.IsInfinity(d.Value)) return null;
        return (decimal)d.Value;
    }

    public static DateTime? ToDate(object v) => v switch
    {
        null => null,
        string s => DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : null,
        double d => new DateTime(1900, 1, 1).AddDays(d),
        long l => new DateTime(1900, 1, 1).AddDays(l),
        _ => null,
    };

    public static string ToText(object v) => v switch
    {
        null => null,
        string s => s,
        double d => d.ToString("0.############", CultureInfo.InvariantCulture),
        byte[] b => Encoding.UTF8.GetString(b),
        _ => Convert.ToString(v, CultureInfo.InvariantCulture),
    };

    // Text rules of a Turkish case-insensitive collation.
    public static string Upper(string s) => s?.ToUpper(Turkish);
    public static string Lower(string s) => s?.ToLower(Turkish);
    /// <summary>
    /// Both i and ı fold to I, so they compare equal here, whereas SQL Server's Turkish collations
    /// keep them apart as different letters.
    /// </summary>
    public static string Fold(string s) => s == null ? null : Upper(s).Replace('İ', 'I');
}
