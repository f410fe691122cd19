/*
 * Holds connection settings for one database and keeps them in step with a connection string. The
 * detail constructors build the string from the parts, only for MsSQL, through
 * SqlConnectionStringBuilder. Assigning ConnectionString goes the other way and parses host, user,
 * password and catalog out of the given text. DataLayer opens its connections from
 * ConnectionString.
 */
using System;

namespace ErpImport
{
    class DatabaseInfo
    {
        string databaseName;

        public string DataBaseName
        {
            get { return databaseName; }
            set { databaseName = value; }
        }

        databasetype databaseType;

        internal databasetype DatabaseType
        {
            get { return databaseType; }
            set { databaseType = value; }
        }

        string host;

        public string Host
        {
            get { return host; }
            set { host = value; }
        }

        short port;

        public short Port
        {
            get { return port; }
            set { port = value; }
        }

        string userid;

        public string Userid
        {
            get { return userid; }
            set { userid = value; }
        }

        string password;

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        string dataCatalog;

        public string DataCatalog
        {
            get { return dataCatalog; }
            set { dataCatalog = value; }
        }

        string connectionString;

        public string ConnectionString
        {
            get { return connectionString; }
            // Parsing updates only the four recognised parts; the authentication flag and the
            // database type keep their values.
            set
            {
                connectionString = value;
                ConnectionStringtoDetail();
            }
        }

        bool windowsAuthentication;

       internal String text = "";

        public enum databasetype { MsSQL, Firebird, MySQL };

        /// <summary>
        /// Leaves every part null, so ConnectionString stays null until it is assigned.
        /// </summary>
        public DatabaseInfo()
        {
            databaseType = databasetype.MsSQL;
        }
        public DatabaseInfo(databasetype tip)
        {
            this.databaseType = tip;
        }

        public DatabaseInfo(databasetype DBType, string HostName, string UserId, string PassWord, string CatalogName)
        {
            databaseType = DBType;
            host = HostName;
            userid = UserId;
            password = PassWord;
            dataCatalog = CatalogName;
            this.windowsAuthentication = false;
            // Assigned to the field, not the property, so the parts are not parsed back.
            connectionString = ConnectionStringCreate();
        }

        public DatabaseInfo(databasetype DBType, string HostName, string UserId, string PassWord, string CatalogName,bool WindowsAuthentication)
        {
            databaseType = DBType;
            host = HostName;
            userid = UserId;
            password = PassWord;
            dataCatalog = CatalogName;
            this.windowsAuthentication = WindowsAuthentication;
            connectionString = ConnectionStringCreate();
        }

        /// <summary>
        /// Only MsSQL yields a string; Firebird and MySQL give an empty one. Port and DataBaseName
        /// are not part of it.
        /// </summary>
        private string ConnectionStringCreate()
        {
            switch(databaseType)
            {
                case (databasetype.MsSQL):
                    System.Data.SqlClient.SqlConnectionStringBuilder builder= new System.Data.SqlClient.SqlConnectionStringBuilder();
                    builder.DataSource = Host;
                    builder.IntegratedSecurity = this.windowsAuthentication;
                    builder.UserID = userid;
                    builder.Password = password;
                    builder.InitialCatalog = dataCatalog;
                    // With pooling off, every SqlConnection that DataLayer opens and disposes
                    // makes a fresh login to the server.
                    builder.Pooling = false;
                    builder.MultipleActiveResultSets = false;
                    return builder.ConnectionString;
            }
            return "";
        }

        /// <summary>
        /// Splits on semicolons and matches each part by prefix against Data Source, User ID,
        /// Password and Initial Catalog, ignoring case; the value is everything after the first =.
        /// Other spellings such as Server or Database are not recognised and leave the old value in
        /// place.
        /// </summary>
        private void ConnectionStringtoDetail()
        {
            if (connectionString != null && connectionString != "")
            {
                string[] Kelimeler = connectionString.Split(';');

                if (Kelimeler.Length > 0)
                {
                    foreach (string parca in Kelimeler)
                    {
                        // A space after the semicolon, a common layout, is not part of the key.
                        string cumle = parca.Trim();
                        int ayrac = cumle.IndexOf("=") + 1;
                        // Upper-casing with en-US avoids the Turkish mapping of i to İ, under
                        // which Initial Catalog or User Id would not match.
                        if (cumle.ToUpper(new System.Globalization.CultureInfo("en-US", false)).StartsWith("DATA SOURCE"))
                            {
                                host = cumle.Substring(ayrac, cumle.Length - ayrac);
                            }
                            if (cumle.ToUpper(new System.Globalization.CultureInfo("en-US", false)).StartsWith("USER ID"))
                            {
                                userid = cumle.Substring(ayrac, cumle.Length - ayrac);
                            }
                            if (cumle.ToUpper(new System.Globalization.CultureInfo("en-US", false)).StartsWith("PASSWORD"))
                            {
                                password = cumle.Substring(ayrac, cumle.Length - ayrac);
                            }
                            if (cumle.ToUpper(new System.Globalization.CultureInfo("en-US", false)).StartsWith("INITIAL CATALOG"))
                            {
                                dataCatalog = cumle.Substring(ayrac, cumle.Length - ayrac);
                            }
                        }
                    }
                }
            }
        }

}
