// Stand-in for SQL Server (see README): a TDS server on 127.0.0.1 that keeps each catalog in a
// SQLite file. Usage: SqlServer --port 14330 --data ./data [--erp ERP12]
// With --erp, a catalog of that name is made from erp-schema.sql when the data folder lacks it.
using System.Net;
using System.Net.Sockets;
using SqlServerStandIn;

int port = 14330;
string data = "data";
string erp = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--port": port = int.Parse(args[i + 1]); break;
        case "--data": data = args[i + 1]; break;
        case "--erp": erp = args[i + 1]; break;
    }
}

var engine = new Engine(Path.GetFullPath(data));
if (erp != null && !engine.Exists(erp))
{
    using var session = new Session(engine);
    engine.Open(erp, true).Dispose();
    session.Use(erp);
    var w = new TokenWriter();
    engine.Execute(session, File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "erp-schema.sql")), new(), w, false);
    if (w.ErrorMessage != null)
    {
        Console.Error.WriteLine("erp-schema.sql: " + w.ErrorMessage);
        session.Dispose();
        foreach (var f in Directory.GetFiles(engine.DataDir, Path.GetFileName(engine.FilePath(erp)) + "*")) File.Delete(f);
        return 1;
    }
}

var listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{port} (data: {engine.DataDir})");
while (true)
{
    var client = listener.AcceptTcpClient();
    client.NoDelay = true;
    new Thread(() => new TdsConnection(client, engine).Run()) { IsBackground = true }.Start();
}
