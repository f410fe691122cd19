using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ErpImport.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer) on a free port with a fresh data folder and an
    /// ERP catalog made from its schema script, and stops it afterwards.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        public const string Katalog = "ERP12";
        readonly Process sunucu;
        public int Port { get; }
        public string VeriKlasoru { get; }

        public StandIn()
        {
            // Walks up from the test binaries until it finds a folder containing stubs/SqlServer.
            string kok = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(kok, "stubs", "SqlServer"))) kok = Path.GetDirectoryName(kok.TrimEnd('/', '\\'));
            // The first SqlServer.dll found under any bin subfolder is used.
            string dll = Directory.GetFiles(Path.Combine(kok, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)[0];
            var dinleyici = new TcpListener(IPAddress.Loopback, 0);
            dinleyici.Start();
            Port = ((IPEndPoint)dinleyici.LocalEndpoint).Port;
            dinleyici.Stop();
            VeriKlasoru = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            var bilgi = new ProcessStartInfo("dotnet", $"\"{dll}\" --port {Port} --data \"{VeriKlasoru}\" --erp {Katalog}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            sunucu = Process.Start(bilgi);
            // ReadLine blocks until the first output line arrives, and that line must say the
            // server is listening; otherwise the error output goes into the exception.
            string satir = sunucu.StandardOutput.ReadLine();
            if (satir == null || !satir.Contains("listening"))
                throw new InvalidOperationException("Stand-in did not start: " + sunucu.StandardError.ReadToEnd());
        }

        /// <summary>
        /// 'host,port' is SQL Server's form for an explicit port, and the login matches the one
        /// passed in the config written by Baglan.
        /// </summary>
        internal DatabaseInfo Veritabani(string katalog = Katalog) =>
            new DatabaseInfo(DatabaseInfo.databasetype.MsSQL, "127.0.0.1," + Port, "sa", "standin", katalog);

        /// <summary>Makes a source program's catalog and fills it from a file in Data, if one is named.</summary>
        internal DatabaseInfo Kaynak(string Katalog, string Dosya)
        {
            // The catalog is created through master, and then its script, if one is named, runs
            // against the new catalog.
            Assert.True(DataLayer.SQLCalistir("CREATE DATABASE " + Katalog, Veritabani("master")), DataLayer.HataMesaj?.Message);
            DatabaseInfo Kaynak = Veritabani(Katalog);
            if (Dosya != null)
                Assert.True(DataLayer.SQLCalistir(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", Dosya)), Kaynak), DataLayer.HataMesaj?.Message);
            return Kaynak;
        }

        /// <summary>Logs in the way FMain does, through FLogin and the ERP's config file.</summary>
        public void Baglan()
        {
            // Writing this config on every call points FLogin at this run's port.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Erp12.exe.config"),
                "<configuration><connectionStrings><clear /><add name=\"ERP12\" connectionString=\"Data Source=127.0.0.1," + Port +
                "; Initial Catalog=" + Katalog + "; User ID=sa; Password=standin\" /></connectionStrings></configuration>");
            using (FLogin Giris = new FLogin())
            {
                Giris.Show();
                Giris.cbVeritabani.SelectedItem = "ERP12";
                Giris.btSec.PerformClick();
                // The form's title changing to Secim is taken as the sign that the login went
                // through.
                Assert.Equal("Secim", Giris.Text);
            }
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited. Cleanup
            // errors are swallowed so that disposing never fails the run.
            try { sunucu.Kill(); sunucu.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(VeriKlasoru, true); } catch (IOException) { }
        }
    }

    [CollectionDefinition("StandIn")]
    public class StandInKoleksiyonu : ICollectionFixture<StandIn> { }

    /// <summary>Closes the modal dialogs a call opens and keeps their texts, the way a user would click them away.</summary>
    public sealed class Diyaloglar : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread while a modal dialog runs its message loop,
        /// which is how it reaches dialogs opened during a blocking call.
        /// </summary>
        readonly Timer zamanlayici = new Timer { Interval = 200 };
        public readonly System.Collections.Generic.List<string> Metinler = new System.Collections.Generic.List<string>();

        public Diyaloglar(params Form[] birak) : this(DialogResult.None, birak) { }

        public Diyaloglar(DialogResult cevap, params Form[] birak)
        {
            zamanlayici.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms)
                {
                    // Forms passed in birak, and forms that are not modal, are skipped.
                    if (Array.IndexOf(birak, f) >= 0 || !f.Modal) continue;
                    string metin = f.Text;
                    // Only the form's direct child controls are read.
                    foreach (Control c in f.Controls) metin += " " + c.Text;
                    // Mono's message box draws its text instead of holding it in a control.
                    metin += " " + f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(f);
                    Metinler.Add(metin.Trim());
                    // When a DialogResult is given, the dialog returns it; otherwise the dialog is
                    // simply closed.
                    if (cevap != DialogResult.None) f.DialogResult = cevap; else f.Close();
                    // Each tick handles one dialog and stops, because closing it changes
                    // Application.OpenForms while that collection is being enumerated.
                    break;
                }
            };
            zamanlayici.Start();
        }

        public void Dispose() => zamanlayici.Dispose();
    }
}
