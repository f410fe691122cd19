/*
 * Holds a table name paired with a record id, both kept as text.
 */
using System.Data.SqlClient;

namespace ErpImport
{
    class DataKayit
    {
        internal string Tablo;
        internal string Id;
        public DataKayit(string tablo,string id)
        {
            Tablo = tablo;
            Id = id;
        }
    }
}
