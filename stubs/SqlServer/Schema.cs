// Stand-in for SQL Server: T-SQL DDL written again for SQLite. Types keep their SQL Server names so
// that results carry them; text columns compare under TR_CI; decimals are stored as REAL.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

static class Schema
{
    static readonly HashSet<string> TextTypes = new(StringComparer.OrdinalIgnoreCase) { "char", "nchar", "varchar", "nvarchar", "text", "ntext", "sysname" };

    /// <summary>The SQLite declared type: decimal kinds get "_real" so that SQLite stores them as REAL.</summary>
    static string ColumnType(DataTypeReference type)
    {
        string text = Translator.TypeText(type).Replace("(max)", "");
        string name = type.Name.BaseIdentifier.Value.ToLowerInvariant();
        if (name is "decimal" or "numeric" or "money" or "smallmoney")
            text = name + "_real" + text.Substring(name.Length);
        if (TextTypes.Contains(name)) text += " COLLATE TR_CI";
        return text;
    }

    public static void CreateTable(Session session, CreateTableStatement s)
    {
        string table = s.SchemaObjectName.BaseIdentifier.Value;
        if (ObjectExists(session, table))
            throw new SqlError(2714, $"There is already an object named '{table}' in the database.");
        var definition = s.Definition;
        var primary = definition.TableConstraints.OfType<UniqueConstraintDefinition>().FirstOrDefault(c => c.IsPrimaryKey);
        var parts = new List<string>();
        foreach (var column in definition.ColumnDefinitions)
        {
            string name = column.ColumnIdentifier.Value;
            var sb = new StringBuilder(Translator.Quote(name) + " ");
            // Any IDENTITY column becomes an SQLite integer key, whatever its declared type, and
            // its seed and increment are ignored; SQL Server keeps the type and does not make the
            // column a key.
            bool identityKey = column.IdentityOptions != null &&
                (primary == null || (primary.Columns.Count == 1 && primary.Columns[0].Column.MultiPartIdentifier.Identifiers.Last().Value.Equals(name, StringComparison.OrdinalIgnoreCase)));
            if (identityKey)
            {
                sb.Append("integer PRIMARY KEY AUTOINCREMENT");
                if (primary != null) Record(session, "PK", primary.ConstraintIdentifier?.Value ?? "PK_" + table, table, new[] { name });
            }
            else
            {
                sb.Append(ColumnType(column.DataType));
                foreach (var c in column.Constraints)
                {
                    // Only NOT NULL, PRIMARY KEY and UNIQUE column constraints are kept; CHECK and
                    // FOREIGN KEY are dropped without error, while SQL Server enforces them.
                    if (c is NullableConstraintDefinition n && !n.Nullable) sb.Append(" NOT NULL");
                    if (c is UniqueConstraintDefinition u)
                    {
                        sb.Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE");
                        Record(session, u.IsPrimaryKey ? "PK" : "UQ", u.ConstraintIdentifier?.Value ?? (u.IsPrimaryKey ? "PK_" : "UQ_") + table + "_" + name, table, new[] { name });
                    }
                }
                if (column.DefaultConstraint != null)
                    sb.Append(" DEFAULT (" + Translator.Translate(session, column.DefaultConstraint.Expression) + ")");
            }
            parts.Add(sb.ToString());
        }
        foreach (var c in definition.TableConstraints.OfType<UniqueConstraintDefinition>())
        {
            var columns = c.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToArray();
            if (c == primary && definition.ColumnDefinitions.Any(d => d.IdentityOptions != null) && columns.Length == 1) continue;
            parts.Add((c.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", columns.Select(Translator.Quote)) + ")");
            Record(session, c.IsPrimaryKey ? "PK" : "UQ", c.ConstraintIdentifier?.Value ?? (c.IsPrimaryKey ? "PK_" : "UQ_") + table, table, columns);
        }
        Run(session, "CREATE TABLE " + Translator.Quote(table) + " (\n  " + string.Join(",\n  ", parts) + "\n)");
        // SQL Server turns 'True'/'False' text into a bit; these triggers do the same after a write.
        var bits = definition.ColumnDefinitions.Where(c => c.DataType.Name.BaseIdentifier.Value.Equals("bit", StringComparison.OrdinalIgnoreCase))
            .Select(c => Translator.Quote(c.ColumnIdentifier.Value)).ToList();
        if (bits.Count > 0)
        {
            string set = "UPDATE " + Translator.Quote(table) + " SET " + string.Join(", ", bits.Select(b => b + " = tsql_bit(" + b + ")")) + " WHERE rowid = NEW.rowid; END";
            Run(session, "CREATE TRIGGER " + Translator.Quote("__bit_i_" + table) + " AFTER INSERT ON " + Translator.Quote(table) + " BEGIN " + set);
            Run(session, "CREATE TRIGGER " + Translator.Quote("__bit_u_" + table) + " AFTER UPDATE OF " + string.Join(", ", bits) + " ON " + Translator.Quote(table) + " BEGIN " + set);
        }
    }

    public static void AlterTableAdd(Session session, AlterTableAddTableElementStatement s)
    {
        string table = s.SchemaObjectName.BaseIdentifier.Value;
        // Only the column type is added: NOT NULL, DEFAULT and IDENTITY on an added column are
        // ignored, unlike SQL Server.
        foreach (var column in s.Definition.ColumnDefinitions)
            Run(session, "ALTER TABLE " + Translator.Quote(table) + " ADD COLUMN " + Translator.Quote(column.ColumnIdentifier.Value) + " " + ColumnType(column.DataType));
        foreach (var c in s.Definition.TableConstraints.OfType<UniqueConstraintDefinition>())
        {
            string name = c.ConstraintIdentifier.Value;
            if (ObjectExists(session, name))
                throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
            var columns = c.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToArray();
            // A PRIMARY KEY or UNIQUE added here is only a unique index, which lets several NULLs
            // through; SQL Server allows one NULL under UNIQUE and none under PRIMARY KEY.
            Run(session, "CREATE UNIQUE INDEX " + Translator.Quote(name) + " ON " + Translator.Quote(table) + " (" + string.Join(", ", columns.Select(Translator.Quote)) + ")");
            Record(session, c.IsPrimaryKey ? "PK" : "UQ", name, table, columns);
        }
    }

    public static void CreateIndex(Session session, CreateIndexStatement s)
    {
        string table = s.OnName.BaseIdentifier.Value;
        // Sort direction, INCLUDE columns and an index's WHERE filter are ignored, unlike SQL
        // Server.
        var columns = s.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToArray();
        Run(session, "CREATE " + (s.Unique ? "UNIQUE " : "") + "INDEX " + Translator.Quote(s.Name.Value) + " ON " + Translator.Quote(table) + " (" + string.Join(", ", columns.Select(Translator.Quote)) + ")");
        Record(session, "IX", s.Name.Value, table, columns);
    }

    public static void StoreObject(Session session, string kind, string name, string table, string body, long? value = null)
    {
        if (ObjectExists(session, name))
            throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
        using var cmd = session.Connection.CreateCommand();
        cmd.CommandText = "INSERT INTO __tsql_objects(kind, name, table_name, body, value) VALUES ($k, $n, $t, $b, $v)";
        cmd.Parameters.AddWithValue("$k", kind);
        cmd.Parameters.AddWithValue("$n", name);
        cmd.Parameters.AddWithValue("$t", (object)table ?? DBNull.Value);
        cmd.Parameters.AddWithValue("$b", (object)body ?? DBNull.Value);
        cmd.Parameters.AddWithValue("$v", (object)value ?? DBNull.Value);
        cmd.ExecuteNonQuery();
    }

    static void Record(Session session, string kind, string name, string table, string[] columns) =>
        StoreObject(session, kind, name, table, System.Text.Json.JsonSerializer.Serialize(columns));

    public static string Body(Session session, string kind, string name)
    {
        using var cmd = session.Connection.CreateCommand();
        cmd.CommandText = "SELECT body FROM __tsql_objects WHERE kind=$k AND name=$n";
        cmd.Parameters.AddWithValue("$k", kind);
        cmd.Parameters.AddWithValue("$n", name);
        return cmd.ExecuteScalar() as string;
    }

    /// <summary>A function or procedure stored with CREATE, parsed again; null when there is none.</summary>
    public static T Stored<T>(Session session, string kind, string name) where T : TSqlStatement
    {
        string body = Body(session, kind, name);
        if (body == null) return null;
        return ((TSqlScript)new TSql160Parser(true).Parse(new StringReader(body), out _)).Batches.SelectMany(b => b.Statements).OfType<T>().FirstOrDefault();
    }

    static bool ObjectExists(Session session, string name)
    {
        using var cmd = session.Connection.CreateCommand();
        cmd.CommandText = "SELECT (SELECT COUNT(*) FROM sqlite_master WHERE name=$n COLLATE NOCASE) + (SELECT COUNT(*) FROM __tsql_objects WHERE name=$n)";
        cmd.Parameters.AddWithValue("$n", name);
        return Convert.ToInt64(cmd.ExecuteScalar()) > 0;
    }

    static void Run(Session session, string sql)
    {
        using var cmd = session.Connection.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }
}
