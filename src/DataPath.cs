/*
 * Builds a list of named connection strings from a file called Erp12.exe.config in the
 * application's base directory. If that file is missing, DBBul first copies it from an ERP12
 * folder on the C: or D: drive. It then reads the file's connection strings into DBListe, which
 * ListedenDataBul searches by name. ErpConfigYenile forces a fresh copy by deleting the local file
 * first. Two static helpers change process-wide configuration state through reflection and the
 * APP_CONFIG_FILE setting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Configuration;
using System.Reflection;
using System.IO;

namespace ErpImport
{
    class DataPath
    {
        /// <summary>
        /// Only DBBul fills this list, and each entry's text is the connection string's name.
        /// </summary>
        public List<DatabaseInfo> DBListe = new List<DatabaseInfo>();

        public void DBBul()
        {
            // The file must be copied next to the executable before it is read. It is opened as
            // a mapped configuration, which .NET Framework and Mono both read afresh each time.
            ErpConfigBul();
            ExeConfigurationFileMap Harita = new ExeConfigurationFileMap { ExeConfigFilename = AppDomain.CurrentDomain.BaseDirectory + "\\Erp12.exe.config" };

            // Cleared first so that repeated calls replace the entries instead of appending
            // duplicates.
            DBListe.Clear();
            // The collection can also hold connection strings inherited from machine-level
            // configuration, so names not written in Erp12.exe.config may appear in the list.
            foreach (ConnectionStringSettings DATA in ConfigurationManager.OpenMappedExeConfiguration(Harita, ConfigurationUserLevel.None).ConnectionStrings.ConnectionStrings)
            {
                DatabaseInfo DB = new DatabaseInfo();
                DB.text = DATA.Name;
                DB.ConnectionString = DATA.ConnectionString;
                DBListe.Add(DB);
            }

        }

        /// <summary>
        /// When both drives have the file, the C: copy wins. A failed copy is ignored, and because
        /// VARMI stays true once the C: file is found, the D: folder is then not tried. File.Copy
        /// does not overwrite, but it runs only when the local file is missing.
        /// </summary>
        void ErpConfigBul()
        {
            bool VARMI = File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Erp12.exe.config");
            if (!VARMI)
            {
                VARMI = File.Exists("C:\\ERP12\\Erp12.exe.config");
                if (VARMI)
                {
                    try
                    {
                        File.Copy("C:\\ERP12\\Erp12.exe.config", AppDomain.CurrentDomain.BaseDirectory + "\\Erp12.exe.config");
                    }
                    catch (Exception)
                    { }
                }

                if (!VARMI)
                {
                    VARMI = File.Exists("D:\\ERP12\\Erp12.exe.config");
                    if (VARMI)
                    {
                        try
                        {
                            File.Copy("D:\\ERP12\\Erp12.exe.config", AppDomain.CurrentDomain.BaseDirectory + "\\Erp12.exe.config");
                        }
                        catch (Exception)
                        { }
                    }
                }
            }
        }

        /// <summary>
        /// If neither drive has the file, there is no local copy afterwards. DBListe is not
        /// reloaded here, so call DBBul for that.
        /// </summary>
        public void ErpConfigYenile()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Erp12.exe.config"))
            {
                File.Delete(AppDomain.CurrentDomain.BaseDirectory + "\\Erp12.exe.config");
            }
            ErpConfigBul();
        }

        /// <summary>
        /// Linear, case-sensitive search that returns the first entry with that name, or null when
        /// there is none or DBBul has not run.
        /// </summary>
        public DatabaseInfo ListedenDataBul(string DataAd)
        {
            foreach (DatabaseInfo VT in DBListe)
            {
                if (VT.text == DataAd)
                    return VT;
            }
            return null;
        }

        /// <summary>
        /// Writes zero or null into private static fields of ConfigurationManager and
        /// ClientConfigPaths, looking each field up by name.
        /// </summary>
        static void ResetConfiguration()
        {
            typeof(ConfigurationManager)
                .GetField("s_initState", BindingFlags.NonPublic |
                BindingFlags.Static)
                .SetValue(null, 0);

            typeof(ConfigurationManager)
                .GetField("s_configSystem", BindingFlags.NonPublic |
                BindingFlags.Static)
                .SetValue(null, null);

            typeof(ConfigurationManager)
                .Assembly.GetTypes()
                .Where(x => x.FullName ==
                "System.Configuration.ClientConfigPaths")
                .First()
                .GetField("s_current", BindingFlags.NonPublic |
                BindingFlags.Static)
                .SetValue(null, null);
        }

        /// <summary>
        /// Keeps the directory of the current APP_CONFIG_FILE and swaps only the file name, so
        /// &lt;dir&gt;\Import.exe.config becomes &lt;dir&gt;\Erp12.exe.config.
        /// </summary>
        static void BindConfiguration(string EXEN = "Erp12.exe.config")
        {
            string PATH = Path.GetDirectoryName
                (AppDomain.CurrentDomain.GetData
                ("APP_CONFIG_FILE").ToString());
            AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE",
                Path.Combine(PATH, EXEN));
        }
    }
}
