// Stand-in for SQL Server: turns one parsed T-SQL statement into SQLite SQL. Tokens are copied as
// they are, except the nodes below, which are written again: TOP, SQL Server functions, CAST and
// CONVERT, `+` (text or number), comparisons (Turkish case-insensitive), [names], N'..', dbo. and
// db..table prefixes, and the sys.* catalog views.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

sealed class Translator
{
    static readonly HashSet<string> SqliteWords = new(StringComparer.OrdinalIgnoreCase)
    { "LIMIT", "OFFSET", "REGEXP", "GLOB", "NOTNULL", "VACUUM", "PRAGMA", "ATTACH", "DETACH", "ANALYZE", "REINDEX", "TEMP",
      "ABORT", "FAIL", "CONFLICT", "INSTEAD", "RAISE", "VIRTUAL", "WITHOUT", "ISNULL" };

    static readonly Dictionary<string, string> FunctionNames = new(StringComparer.OrdinalIgnoreCase)
    {
        ["ISNULL"] = "ifnull", ["GETDATE"] = "tsql_getdate", ["LEN"] = "tsql_len", ["ISNUMERIC"] = "tsql_isnumeric",
        ["CHARINDEX"] = "tsql_charindex", ["YEAR"] = "tsql_year", ["MONTH"] = "tsql_month", ["DAY"] = "tsql_day",
        ["SUBSTRING"] = "substr", ["LENGTH"] = "tsql_len",
    };

    /// <summary>
    /// Columns SQL Server reads from the real index (is_padded, fill_factor, allow_row_locks,
    /// allow_page_locks, is_descending_key) are fixed values in these views. SQL Server reports
    /// each index's own settings.
    /// </summary>
    static readonly Dictionary<string, string> SysViews = new(StringComparer.OrdinalIgnoreCase)
    {
        ["tables"] = "SELECT rootpage AS object_id, name, 'U' AS type, 'USER_TABLE' AS type_desc FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_tsql%' ESCAPE '\\'",
        ["procedures"] = "SELECT rowid AS object_id, name, 'P' AS type FROM __tsql_objects WHERE kind='P'",
        ["indexes"] = "SELECT m.rootpage AS object_id, o.name AS name, o.rowid AS index_id, CASE o.kind WHEN 'PK' THEN 'CLUSTERED' ELSE 'NONCLUSTERED' END AS type_desc, CASE o.kind WHEN 'PK' THEN 1 ELSE 0 END AS is_primary_key, 0 AS is_padded, 1 AS allow_row_locks, 1 AS allow_page_locks, 0 AS fill_factor FROM __tsql_objects o JOIN sqlite_master m ON m.name=o.table_name AND m.type='table' WHERE o.kind IN ('PK','UQ','IX')",
        ["index_columns"] = "SELECT m.rootpage AS object_id, o.rowid AS index_id, p.cid + 1 AS column_id, j.key + 1 AS key_ordinal, 0 AS is_descending_key FROM __tsql_objects o JOIN sqlite_master m ON m.name=o.table_name AND m.type='table' JOIN json_each(o.body) j JOIN pragma_table_info(m.name) p ON p.name=j.value COLLATE NOCASE WHERE o.kind IN ('PK','UQ','IX')",
        ["all_columns"] = "SELECT m.rootpage AS object_id, p.name AS name, p.cid + 1 AS column_id FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type='table'",
        ["columns"] = "SELECT m.rootpage AS object_id, p.name AS name, p.cid + 1 AS column_id FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type='table'",
    };

    readonly IList<TSqlParserToken> tokens;
    readonly Session session;
    readonly Dictionary<int, List<TSqlFragment>> starts = new();
    readonly HashSet<TSqlFragment> active = new();

    Translator(TSqlFragment root, Session session)
    {
        tokens = root.ScriptTokenStream;
        this.session = session;
        root.Accept(new Collector(this));
    }

    public static string Translate(Session session, TSqlFragment fragment) =>
        new Translator(fragment, session).Emit(fragment.FirstTokenIndex, fragment.LastTokenIndex);

    public static string Text(TSqlFragment f)
    {
        var sb = new StringBuilder();
        for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++) sb.Append(f.ScriptTokenStream[i].Text);
        return sb.ToString();
    }

    public static string TypeText(DataTypeReference type)
    {
        string name = type.Name.BaseIdentifier.Value.ToLowerInvariant();
        if (type is ParameterizedDataTypeReference p && p.Parameters.Count > 0)
            name += "(" + string.Join(",", p.Parameters.Select(x => x.Value)) + ")";
        return name;
    }

    /// <summary>Column names and CAST types of the outermost SELECT list, as SQL Server names them.</summary>
    public static List<(string Name, string Type)> ResultHints(SelectStatement statement)
    {
        QueryExpression q = statement.QueryExpression;
        while (q is BinaryQueryExpression b) q = b.FirstQueryExpression;
        while (q is QueryParenthesisExpression p) q = p.QueryExpression;
        if (q is not QuerySpecification spec) return null;
        var hints = new List<(string, string)>();
        foreach (var element in spec.SelectElements)
        {
            if (element is not SelectScalarExpression e) return null;
            string name = e.ColumnName?.Value;
            if (name == null && e.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier != null)
                name = c.MultiPartIdentifier.Identifiers.Last().Value;
            string type = e.Expression switch
            {
                CastCall cast => TypeText(cast.DataType),
                ConvertCall convert => TypeText(convert.DataType),
                _ => null,
            };
            hints.Add((name ?? "", type));
        }
        return hints;
    }

    sealed class Collector : TSqlFragmentVisitor
    {
        readonly Translator t;
        public Collector(Translator t) { this.t = t; }
        public override void Visit(TSqlFragment node)
        {
            bool rewrite = node switch
            {
                QuerySpecification q => q.TopRowFilter != null || q.ForClause != null,
                FunctionCall or LeftFunctionCall or RightFunctionCall or CastCall or ConvertCall or TryCastCall or TryConvertCall => true,
                BinaryExpression b => b.BinaryExpressionType == BinaryExpressionType.Add,
                BooleanComparisonExpression or InPredicate or NamedTableReference or SchemaObjectName or OdbcFunctionCall => true,
                NextValueForExpression => true,
                UpdateSpecification u => u.FromClause != null,
                _ => false,
            };
            if (!rewrite || node.FirstTokenIndex < 0) return;
            if (!t.starts.TryGetValue(node.FirstTokenIndex, out var list)) t.starts[node.FirstTokenIndex] = list = new();
            list.Add(node);
        }
    }

    string Emit(int from, int to)
    {
        var sb = new StringBuilder();
        int i = from;
        while (i <= to)
        {
            TSqlFragment node = null;
            if (starts.TryGetValue(i, out var list))
                foreach (var candidate in list)
                    if (!active.Contains(candidate) && candidate.LastTokenIndex <= to && (node == null || candidate.LastTokenIndex > node.LastTokenIndex))
                        node = candidate;
            if (node != null)
            {
                active.Add(node);
                Append(sb, Rewrite(node));
                active.Remove(node);
                i = node.LastTokenIndex + 1;
            }
            else
            {
                Append(sb, Token(tokens[i]));
                i++;
            }
        }
        return sb.ToString();
    }

    string Emit(TSqlFragment f) => f == null ? "" : Emit(f.FirstTokenIndex, f.LastTokenIndex);

    // SQL Server reads a number followed at once by a keyword (21GROUP) as two tokens; SQLite
    // would read one, so a space goes between two pieces that meet on word characters.
    static void Append(StringBuilder sb, string piece)
    {
        static bool Word(char c) => char.IsLetterOrDigit(c) || c == '_';
        if (sb.Length > 0 && piece.Length > 0 && Word(sb[sb.Length - 1]) && Word(piece[0])) sb.Append(' ');
        sb.Append(piece);
    }

    static string Token(TSqlParserToken token)
    {
        string text = token.Text;
        switch (token.TokenType)
        {
            case TSqlTokenType.QuotedIdentifier when text.StartsWith("["):
                return Quote(text.Substring(1, text.Length - 2).Replace("]]", "]"));
            case TSqlTokenType.UnicodeStringLiteral:
                return text.Substring(1);
            case TSqlTokenType.HexLiteral:
                return "X'" + text.Substring(2) + "'";
            case TSqlTokenType.Identifier when SqliteWords.Contains(text):
                return Quote(text);
            default:
                return text;
        }
    }

    public static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

    string Arguments(IEnumerable<TSqlFragment> args) => string.Join(", ", args.Select(Emit));

    string Rewrite(TSqlFragment node)
    {
        switch (node)
        {
            // Only the first select element is joined, and its text is concatenated as it is. SQL
            // Server's FOR XML PATH('') writes characters such as & and < as XML entities.
            case QuerySpecification q when q.ForClause != null:
                {
                    // FOR XML PATH(''): the one unnamed column's values joined into one text.
                    int end = q.ForClause.FirstTokenIndex - 1;
                    while (end > q.FirstTokenIndex && tokens[end].TokenType != TSqlTokenType.For) end--;
                    return "SELECT group_concat(" + Emit(((SelectScalarExpression)q.SelectElements[0]).Expression) + ", '') "
                        + (q.FromClause != null ? Emit(q.FromClause.FirstTokenIndex, end - 1) : "");
                }
            // Only the TOP expression is used, so TOP ... PERCENT and WITH TIES limit to a plain
            // row count here. SQL Server honours both.
            case QuerySpecification q:
                return Emit(q.FirstTokenIndex, q.TopRowFilter.FirstTokenIndex - 1) + Emit(q.TopRowFilter.LastTokenIndex + 1, q.LastTokenIndex)
                    + " LIMIT " + Emit(q.TopRowFilter.Expression);
            case FunctionCall f:
                {
                    string name = f.FunctionName.Value;
                    if (name.Equals("COL_LENGTH", StringComparison.OrdinalIgnoreCase) && f.Parameters.Count == 2)
                        return "(SELECT 1 FROM pragma_table_info(" + Emit(f.Parameters[0]) + ") WHERE name = " + Emit(f.Parameters[1]) + " COLLATE NOCASE)";
                    if (session.Function(name) is CreateFunctionStatement udf)
                        return Inline(udf, f.Parameters);
                    string mapped = FunctionNames.TryGetValue(name, out var m) ? m : name;
                    string distinct = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
                    string over = f.OverClause != null ? " " + Emit(f.OverClause) : "";
                    return mapped + "(" + distinct + Arguments(f.Parameters) + ")" + over;
                }
            case LeftFunctionCall l:
                return "tsql_left(" + Arguments(l.Parameters) + ")";
            case RightFunctionCall r:
                return "tsql_right(" + Arguments(r.Parameters) + ")";
            case OdbcFunctionCall o:
                return (FunctionNames.TryGetValue(o.Name.Value, out var om) ? om : o.Name.Value) + "(" + Arguments(o.Parameters) + ")";
            case CastCall c:
                return Cast(c.Parameter, c.DataType);
            case TryCastCall c:
                return Cast(c.Parameter, c.DataType);
            case ConvertCall c:
                return Cast(c.Parameter, c.DataType);
            case TryConvertCall c:
                return Cast(c.Parameter, c.DataType);
            case BinaryExpression b:
                return "tsql_add(" + Emit(b.FirstExpression) + ", " + Emit(b.SecondExpression) + ")";
            // The Turkish case-insensitive collation is added to every comparison. In SQL Server,
            // the collation of the columns and database decides.
            case BooleanComparisonExpression c:
                return Emit(c.FirstExpression) + Emit(c.FirstExpression.LastTokenIndex + 1, c.SecondExpression.FirstTokenIndex - 1)
                    + Emit(c.SecondExpression) + " COLLATE TR_CI";
            case InPredicate p:
                return Emit(p.Expression) + " COLLATE TR_CI" + Emit(p.Expression.LastTokenIndex + 1, p.LastTokenIndex);
            case NamedTableReference t:
                {
                    var name = t.SchemaObject;
                    string alias = t.Alias != null ? " AS " + Quote(t.Alias.Value) : "";
                    if (name.SchemaIdentifier != null && name.SchemaIdentifier.Value.Equals("sys", StringComparison.OrdinalIgnoreCase)
                        && SysViews.TryGetValue(name.BaseIdentifier.Value, out var view))
                        return "(" + view + ")" + (alias != "" ? alias : " AS " + Quote(name.BaseIdentifier.Value));
                    return ObjectName(name) + alias;
                }
            case SchemaObjectName s:
                return ObjectName(s);
            case UpdateSpecification u:
                return UpdateFrom(u);
            case NextValueForExpression n:
                return "tsql_nextval('" + n.SequenceName.BaseIdentifier.Value + "')";
            default:
                return Emit(node.FirstTokenIndex, node.LastTokenIndex);
        }
    }

    string Cast(ScalarExpression value, DataTypeReference type) => "tsql_cast(" + Emit(value) + ", '" + TypeText(type) + "')";

    /// <summary>
    /// UPDATE alias SET alias.col=... FROM table alias [JOIN ...] WHERE ...: SQLite names the target
    /// table in UPDATE, takes the other tables in FROM and the first join's condition in WHERE.
    /// </summary>
    string UpdateFrom(UpdateSpecification u)
    {
        string target = ((NamedTableReference)u.Target).SchemaObject.BaseIdentifier.Value;
        var items = new List<(TableReference Table, BooleanExpression On, QualifiedJoinType Type)>();
        void Flatten(TableReference t)
        {
            if (t is QualifiedJoin q)
            {
                Flatten(q.FirstTableReference);
                items.Add((q.SecondTableReference, q.SearchCondition, q.QualifiedJoinType));
            }
            else items.Add((t, null, QualifiedJoinType.Inner));
        }
        Flatten(u.FromClause.TableReferences[0]);
        var first = items[0].Table as NamedTableReference;
        if (first == null || !((first.Alias?.Value ?? first.SchemaObject.BaseIdentifier.Value).Equals(target, StringComparison.OrdinalIgnoreCase)))
            throw new SqlError(4104, "UPDATE ... FROM: the updated table must come first in FROM.");
        var sb = new StringBuilder("UPDATE " + ObjectName(first.SchemaObject) + " AS " + Quote(target) + " SET ");
        sb.Append(string.Join(", ", u.SetClauses.OfType<AssignmentSetClause>().Select(a =>
            Quote(a.Column.MultiPartIdentifier.Identifiers.Last().Value) + " = " + Emit(a.NewValue))));
        var conditions = new List<string>();
        var from = new List<string>();
        for (int i = 1; i < items.Count; i++)
        {
            if (i == 1) { from.Add(Emit(items[i].Table)); conditions.Add("(" + Emit(items[i].On) + ")"); }
            else from.Add((items[i].Type == QualifiedJoinType.LeftOuter ? " LEFT JOIN " : " JOIN ") + Emit(items[i].Table) + " ON " + Emit(items[i].On));
        }
        foreach (var other in u.FromClause.TableReferences.Skip(1)) from.Add(", " + Emit(other));
        if (from.Count > 0) sb.Append(" FROM ").Append(string.Concat(from));
        if (u.WhereClause != null) conditions.Add("(" + Emit(u.WhereClause.SearchCondition) + ")");
        if (conditions.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", conditions));
        return sb.ToString();
    }

    /// <summary>A scalar function made by CREATE FUNCTION ... RETURN expr: its expression, the arguments in place of the parameters.</summary>
    string Inline(CreateFunctionStatement udf, IList<ScalarExpression> args)
    {
        var body = udf.StatementList.Statements.SelectMany(st => st is BeginEndBlockStatement b ? b.StatementList.Statements : new List<TSqlStatement> { st })
            .OfType<ReturnStatement>().FirstOrDefault()
            ?? throw new SqlError(8116, "Only functions that RETURN an expression are supported.");
        string text = Translate(session, body.Expression);
        for (int i = 0; i < udf.Parameters.Count && i < args.Count; i++)
            text = System.Text.RegularExpressions.Regex.Replace(text, Regex(udf.Parameters[i].VariableName.Value), "(" + Emit(args[i]) + ")");
        return "(" + text + ")";
    }

    static string Regex(string variable) => System.Text.RegularExpressions.Regex.Escape(variable) + @"(?!\w)";

    /// <summary>
    /// Every schema is dropped, not only dbo, so tables of one name in two schemas meet. SQL Server
    /// keeps schemas apart.
    /// </summary>
    string ObjectName(SchemaObjectName name)
    {
        string table = Quote(name.BaseIdentifier.Value);
        if (name.DatabaseIdentifier == null || name.DatabaseIdentifier.Value.Equals(session.Catalog, StringComparison.OrdinalIgnoreCase))
            return table;
        return Quote(session.Attach(name.DatabaseIdentifier.Value)) + "." + table;
    }
}
