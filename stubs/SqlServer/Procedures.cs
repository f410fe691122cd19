// Stand-in for SQL Server: EXEC of the ERP's own procedures, which the program calls but never
// creates, and of procedures stored with CREATE PROC.
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

static class Procedures
{
    public static void Execute(Engine engine, Session session, ExecuteStatement s, TokenWriter w, bool rpc)
    {
        if (s.ExecuteSpecification.ExecutableEntity is not ExecutableProcedureReference reference || reference.ProcedureReference.ProcedureReference == null)
            throw new SqlError(2812, "Only procedure calls are supported by EXEC.");
        // Schema and database prefixes are dropped, unlike SQL Server.
        string name = reference.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
        var args = new List<(string Name, object Value)>();
        foreach (var p in reference.Parameters)
            args.Add((p.Variable?.Name.TrimStart('@'), engine.Evaluate(session, p.ParameterValue)));
        object Arg(string argName, int position)
        {
            foreach (var a in args) if (a.Name != null && a.Name.Equals(argName, StringComparison.OrdinalIgnoreCase)) return a.Value;
            return position < args.Count && args[position].Name == null ? args[position].Value : null;
        }

        switch (name.ToUpperInvariant())
        {
            case "SEQUENS_VER":
                {
                    string table = Engine.ToText(Arg("TABLO", 0));
                    session.Variables["__tablo"] = table;
                    using var cmd = engine.Command(session, "SELECT tsql_sequence(@__tablo) AS ID");
                    engine.ResultSet(cmd, null, w, rpc);
                    return;
                }
            default:
                {
                    var proc = Schema.Stored<CreateProcedureStatement>(session, "P", name) ?? throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
                    // A parameter the call does not pass gets null here, where SQL Server uses its
                    // declared default or raises error 201.
                    for (int i = 0; i < proc.Parameters.Count; i++)
                        session.Variables[proc.Parameters[i].VariableName.Value.TrimStart('@')] = Arg(proc.Parameters[i].VariableName.Value.TrimStart('@'), i);
                    foreach (var statement in proc.StatementList.Statements) engine.Run(session, statement, w, true);
                    return;
                }
        }
    }
}
