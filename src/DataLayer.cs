/*
 * Static SQL Server helper layer: each query method opens its own connection from a DatabaseInfo,
 * runs one command and returns a typed value, a DataTable or a Hashtable. Database errors are
 * caught rather than thrown: the exception goes into the shared HataMesaj, and the caller gets a
 * fallback such as the given default, false, -1 or null. Shared state links the calls: htTablolar
 * maps table names to ids after Baslangic_Degerler, SQListe collects the numbers from SQLSequences
 * until SQTemizle, and CommandTimeOut is a one-shot override. Other helpers shape numbers, phone
 * numbers, dates and text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Globalization;

using System.Data.SqlClient;
using System.Data;
using System.Collections;

namespace ErpImport
{
    class DataLayer
    {
       
        /// <summary>
        /// Decimal separator of the current UI culture, read once when the class is first used.
        /// </summary>
        public static string Ondalik=CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
        
        /// <summary>
        /// Table name and number of each value SQLSequences has issued, in issue order, kept until
        /// SQTemizle clears them.
        /// </summary>
        public static List<DataKayit> SQListe = new List<DataKayit>();
        
        /// <summary>
        /// One-shot timeout in seconds. SQLCalistir, KolonVarmi and ResimKaydet apply it and then
        /// reset it to 30 before running, so a larger value set just before one of them affects
        /// only that call.
        /// </summary>
        public static int CommandTimeOut=30;

        /// <summary>
        /// Last caught exception. It is never cleared on success, so it only describes a failure
        /// right after a method has reported one.
        /// </summary>
        public static Exception HataMesaj;


        /// <summary>
        /// Maps table name to object_id. Lookups use the default Hashtable comparer, so they are
        /// case-sensitive.
        /// </summary>
        public static Hashtable htTablolar = new Hashtable();
        /// <summary>
        /// Needs ErpProgram.dbInfo to be set. If the query fails, the map stays empty and
        /// TabloIdBul returns -1 for every name.
        /// </summary>
        public static void Baslangic_Degerler()
        {
                        HashDoldur(ref htTablolar, "SELECT name,object_id FROM sys.tables where type='U'",ErpProgram.dbInfo);
        }


        /// <summary>
        /// Column 0 of each row becomes the key and column 1 the value; when a key repeats, its
        /// first row is kept. The map is cleared first, so a failed or empty query leaves it empty,
        /// and ref lets a null map be replaced.
        /// </summary>
        public static void HashDoldur(ref Hashtable HTB, string Komut, DatabaseInfo DBI)  //HashTablo doldur, Komut,DBKayit
        {
            DataTable TB = new DataTable();
            if (HTB == null)
                HTB = new Hashtable();

            HTB.Clear();
            TabloDoldur(ref TB, Komut, DBI);
            if (TB != null)
                if (TB.Columns.Count > 0 && TB.Rows.Count > 0)
                    foreach (DataRow RW in TB.Rows)
                        if (HTB.ContainsKey(RW[0]) == false)
                            HTB.Add(RW[0], RW[1]);
        }

        /// <summary>
        /// Fills TB through a SqlDataAdapter with a fixed 300-second timeout; rows are added to
        /// whatever TB already holds. On any error TB becomes null through ref, so callers must
        /// test for null.
        /// </summary>
        public static void TabloDoldur(ref DataTable TB, string Komut, DatabaseInfo DBI) //TabloDoldur Datatable
        {
            try
            {
                using(SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using(SqlCommand Komutx = new SqlCommand(Komut,Baglan))
                    {
                            Baglan.Open();
                            Komutx.CommandTimeout = 300;
                            SqlDataAdapter DA = new SqlDataAdapter(Komutx);

                            DA.Fill(TB);
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                TB = null;
            }
        }

        /// <summary>
        /// Takes the next number for TabloAdi from SEQUENS_VER, logs it in SEQUNCES_DEGISIKLIK and
        /// lists it in SQListe. Any failure, including a missing result, gives -1. If only the log
        /// insert fails, the procedure has already run, but the number is neither returned nor
        /// listed.
        /// </summary>
        public static long SQLSequences(string TabloAdi, DatabaseInfo DBI)
        {
            string SecimStr = "EXEC SEQUENS_VER @TABLO=@TabloAdi, @KOD_PC=" + "1212";

            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand(SecimStr, Baglan))
                    {
                        Komutx.Parameters.AddWithValue("@TabloAdi", TabloAdi);
                        Baglan.Open();
                        long Donusum = Convert.ToInt64(Komutx.ExecuteScalar().ToString());

                        // The command is reused, so the @TabloAdi parameter added above is still
                        // bound and fills the TABLO column.
                        Komutx.CommandText = "INSERT INTO SEQUNCES_DEGISIKLIK(KOD_PC,SEQUNCES,KULLANICI,ISLEM,TARIH,TABLO) VALUES (" +
                            "1212" + "," + Donusum.ToString() + ",1,1,GETDATE(),@TabloAdi)";

                        Komutx.ExecuteNonQuery();

                        SQListe.Add(new DataKayit(TabloAdi, Donusum.ToString()));

                        return Donusum;
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return -1;
            }
        }

        /// <summary>
        /// Returns column 0 of the first row, parsed from its text. No row, NULL, non-numeric text
        /// or an error gives Varsayilan; for example, 42 gives 42 and NULL gives Varsayilan. A
        /// SqlParameter can belong to only one command, so each call needs fresh parameter objects.
        /// </summary>
        public static long SQLInt64(string Komut, long Varsayilan, DatabaseInfo DBI, params SqlParameter[] Parametreler)//TablodanOku Sayi Veri
        {
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand(Komut, Baglan))
                    {
                        Komutx.Parameters.AddRange(Parametreler);
                        Baglan.Open();
                        SqlDataReader DR = Komutx.ExecuteReader();
                        while (DR.Read())
                        {
                            long Sonuc = 0;
                            if (long.TryParse(DR[0].ToString(), out Sonuc))
                                return Sonuc;
                            else
                                return Varsayilan;
                        }
                        return Varsayilan;
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return Varsayilan;
            }
        }

        /// <summary>
        /// Works like SQLInt64 without parameters but parses as int, so a value such as 3000000000
        /// is out of range and gives Varsayilan.
        /// </summary>
        public static int SQLInt32(string Komut, int Varsayilan, DatabaseInfo DBI)//TablodanOku Sayi Veri
        {
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand(Komut, Baglan))
                    {
                        Baglan.Open();
                        SqlDataReader DR = Komutx.ExecuteReader();
                        while (DR.Read())
                        {
                            int Sonuc = 0;
                            if (int.TryParse(DR[0].ToString(), out Sonuc))
                                return Sonuc;
                            else
                                return Varsayilan;
                        }
                        return Varsayilan;
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return Varsayilan;
            }
        }

        /// <summary>
        /// GetDecimal needs a decimal, numeric or money column. Another type or a NULL throws, and
        /// the catch turns that into Varsayilan.
        /// </summary>
        public static decimal SQLDecimal(string Komut, decimal Varsayilan, DatabaseInfo DBI)//TablodanOku Decimal Veri
        {
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand(Komut, Baglan))
                    {
                        Baglan.Open();
                        SqlDataReader DR = Komutx.ExecuteReader();
                        while (DR.Read())
                        {
                            return DR.GetDecimal(0);
                        }
                        return Varsayilan;
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return Varsayilan;
            }
        }

        /// <summary>
        /// true means the statement completed, whatever the number of affected rows; false means it
        /// threw.
        /// </summary>
        public static bool SQLCalistir(string Komut, DatabaseInfo DBI, params SqlParameter[] Parametreler)//TabloIslemYap
        {
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand(Komut, Baglan))
                    {
                        Komutx.Parameters.AddRange(Parametreler);
                        Komutx.CommandTimeout = CommandTimeOut;
                        if (CommandTimeOut != 30)
                            CommandTimeOut = 30;
                        Baglan.Open();
                        Komutx.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return false;
            }
        }

        /// <summary>
        /// COL_LENGTH yields NULL when the table or the column does not exist. Errors also give
        /// false, so false alone does not tell a missing column from a failed query.
        /// </summary>
        public static bool KolonVarmi(string Tablo,string Kolon, DatabaseInfo DBI)
        {
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand("SELECT CASE WHEN COL_LENGTH(@Tablo, @Kolon) IS NULL THEN 0 ELSE 1 END", Baglan))
                    {
                        Komutx.Parameters.AddWithValue("@Tablo", Tablo);
                        Komutx.Parameters.AddWithValue("@Kolon", Kolon);
                        Komutx.CommandTimeout = CommandTimeOut;
                        if (CommandTimeOut != 30)
                            CommandTimeOut = 30;
                        Baglan.Open();
                        return Convert.ToInt32(Komutx.ExecuteScalar()) == 1;
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return false;
            }
        }
        
        /// <summary>
        /// Veritabanından String Sonuc Döndürür
        /// </summary>
        /// <param name="Komut">Sql Komut, Varsayilan:İslem Başarışız İse Döndürülecek String Map Değeri(Varsayilan Değer Verilebilir)</param>
        public static string SQLString(string Komut, string Varsayilan, DatabaseInfo DBI)//TabloOku Veri
        {
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand(Komut, Baglan))
                    {
                        Baglan.Open();
                        SqlDataReader DR = Komutx.ExecuteReader();
                        while (DR.Read())
                        {
                            // GetString needs a character column; a NULL or another type throws
                            // and ends in Varsayilan.
                            return DR.GetString(0);
                        }
                        return Varsayilan;
                    }
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return Varsayilan;
            }
        }

        /// <summary>
        /// Veritabanı Tablosuna Göre Id Döndürür
        /// </summary>
        /// <param name="TabloAdi">TabloAdı</param>
        public static long TabloIdBul(string TabloAdi)
        {
            object OJ = htTablolar[TabloAdi];
            if (OJ == null) return -1;
            return long.Parse(OJ.ToString());
        }

        /// <summary>
        /// Only fields whose AlanTipi is exactly bigint get their table's id; any other type, or an
        /// unknown table, gives -1.
        /// </summary>
        public static long TabloIdBul(Alanlar Alan)
        {
            object OJ=null;
            if (Alan.AlanTipi == "bigint")        
              OJ = htTablolar[Alan.AlanTablo];
            if (OJ == null) return -1;
            return long.Parse(OJ.ToString());
        }
        /// <summary>
        /// For two or more characters, all leading and trailing single quotes are trimmed and inner
        /// ones kept, so 'O'Neil' gives O'Neil. A shorter string just has any quote removed.
        /// </summary>
        public static string TirnakTemizle(string Metin)
        {
            char T = '\'';
            if (Metin.Length > 1)
                return Metin.TrimEnd(T).TrimStart(T);
            else
                return Metin.Replace("'","");
        }

        public static bool BaglantiTest(DatabaseInfo DBI)
        {
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    Baglan.Open();
                    return true;
                }
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return false;
            }
        }

        /// <summary>
        /// The format forces eight decimal places and rounds beyond that. A comma from the culture
        /// becomes a dot, and RakamTemizle drops the trailing zeros. Example: 12.5 gives
        /// 12.50000000, then 12.5.
        /// </summary>
        public static string RakamSQL(decimal Rakam)
        {
            return RakamTemizle(Rakam.ToString("#0.#0000000").Replace(",", "."));
        }

        /// <summary>
        /// Scans from the end to the first non-zero character: a non-zero digit is kept, while a
        /// point is cut off. Example: 3.00000000 reaches the point and gives 3. Index 0 is never
        /// checked.
        /// </summary>
        public static string RakamTemizle(string Rakam)
        {
            if(Rakam=="") return "";
            for (int sira = Rakam.Length - 1; sira > 0; sira--)
            {
                string Deger = Rakam.Substring(sira, 1);
                int Donusum = 0;
                if (Int32.TryParse(Deger, out Donusum) == false || Deger==".")
                    return Rakam.Substring(0, sira);
                else if (Donusum > 0)
                    return Rakam.Substring(0, sira + 1);
            }
            return Rakam;
        }
        
        /// <summary>
        /// Deger goes into the filter as-is, so a text value must arrive already quoted, as in
        /// KOD='ABC'. A missing table, column or row gives -1, but an invalid expression throws to
        /// the caller, unlike the other overload.
        /// </summary>
        public static long IdBulDataTable(DataTable TB, string Alan, string Deger)
        {
            if (TB == null) return -1;
            if (!TB.Columns.Contains("ID")) return -1;
            if (!TB.Columns.Contains(Alan)) return -1;
            if (TB.Rows.Count <= 0) return -1;
            DataRow[] Drs = TB.Select(Alan + "=" + Deger);
            if(Drs.Length>0)
                return long.Parse(Drs[0]["ID"].ToString());
            return-1;
        }

        /// <summary>
        /// Any error, such as a null table, no ID column or a bad expression, gives -1 with
        /// HataMesaj set.
        /// </summary>
        public static long IdBulDataTable(DataTable TB, string Sart)
        {
            try
            {
                DataRow[] Drs = TB.Select(Sart);
                if (Drs.Length > 0)
                    return long.Parse(Drs[0]["ID"].ToString());

                return -1;
            }
            catch (Exception HATA)
            {
                HataMesaj = HATA;
                return -1;
            }
        }

        /// <summary>
        /// Parses with the current culture, then formats as RakamSQL(decimal) does; under a comma
        /// culture, 12,5 gives 12.5. Empty or unparsable text gives Varsayilan.
        /// </summary>
        public static string RakamSQL(string Rakam,string Varsayilan="0")
        {
            decimal RkM;
            if (Rakam == "") return Varsayilan;
            if (decimal.TryParse(Rakam, out RkM))
                return RakamSQL(RkM);
            else 
                return Varsayilan;
        }

        /// <summary>
        /// Reads digits right to left, ignoring other characters, and lays out the last ten as
        /// (xxx) xxx-xxxx, so 1234567890 gives (123) 456-7890. Digits beyond the tenth are dropped.
        /// Shorter numbers are padded: 1234 gives () -1234, 12345678 gives (1) 234-5678, and input
        /// with no digits gives () -.
        /// </summary>
        public static string TelFormat(string TEL)
        {
            if (TEL == "" | TEL == "''" | TEL == "'") return "";
            string myStr = string.Empty;
            string myPattern = "0123456789";
            TEL = TEL.Replace("'", "");
            int Rakam = 0;
            for (int I = TEL.Length - 1; I >= 0; I--)
            {
                string Deger = TEL.Substring(I, 1);
                if (myPattern.IndexOf(Deger) >= 0)
                {
                    Rakam++;
                    if (Rakam < 5) myStr = Deger + myStr;
                    else if (Rakam == 5) myStr = Deger + "-" + myStr;
                    else if (Rakam > 5 & Rakam < 8) myStr = Deger + myStr;
                    else if (Rakam == 8) myStr = Deger + ") " + myStr;
                    else if (Rakam < 10) myStr = Deger + myStr;
                    if (Rakam == 10) myStr = "(" + Deger + myStr;
                }
            }
            if (myStr.Length < 5) myStr = "() -" + myStr;
            else if (myStr.Length < 8) myStr = "() " + myStr;
            else if (myStr.Length == 9) myStr = "()" + myStr;
            else if (myStr.Length >= 10 & myStr.Length <= 13) myStr = "(" + myStr;
            if (myStr == "" | myStr == "''" | myStr == "'") return "";
            return myStr;
        }
        
        public static void SQTemizle()
        {
            DataLayer.SQListe.Clear();
        }

        /// <summary>
        /// Returns the backup path, or an empty string after showing the error. It runs through
        /// SQLCalistir, so the 30-second default applies unless CommandTimeOut is raised just
        /// before.
        /// </summary>
        public static string YedekAl(DatabaseInfo DI)
        {

            string Yol = System.Windows.Forms.Application.StartupPath + "\\" + DI.DataCatalog + "_" + DateTime.Now.ToString("yyyy-MM-dd_HHmm") + ".Bak";
            string Katalog = DI.DataCatalog ?? "";

            // The server resolves the path on its own disk, so the file lands in this folder only
            // when the server runs on this machine. NOINIT appends, so a second backup in the same
            // minute goes into the same file.
            if (SQLCalistir("BACKUP DATABASE [" + Katalog.Replace("]", "]]") + "] TO  DISK = N'" + Yol.Replace("'", "''") + "' WITH NOFORMAT, NOINIT,  NAME = N'" + Katalog.Replace("'", "''") + "-Full Database Backup', SKIP, NOREWIND, NOUNLOAD,  STATS = 10", DI) == false)
            {
                System.Windows.Forms.MessageBox.Show("Yedek Alınamadı ... ! \r\n" + DataLayer.HataMesaj.ToString());
                return "";
            }
            return Yol;
        }

        /// <summary>
        /// Reads yyyyMMdd: the first four characters are the year, the next two the month and the
        /// last two the day; empty input means today. Input under six characters throws, and
        /// unparsable parts give DateTime.MinValue.
        /// </summary>
        public static DateTime NorsatiaTarih(string Tarih)
        {
            DateTime DT;
            if (Tarih == "") Tarih = DateTime.Now.ToString("yyyyMMdd");
            DateTime.TryParse(Tarih.Substring(0, 4) + "-" + Tarih.Substring(4, 2) + "-" + Tarih.Substring(Tarih.Length - 2, 2), out DT);
            return DT;
        }

        /// <summary>
        /// Yes resets the button caption and returns true, leaving ErpProgram.IslemDursun
        /// unchanged. No clears IslemDursun and returns false.
        /// </summary>
        public static bool Dursunmu( ref System.Windows.Forms.Button BTX)
        {
            if (System.Windows.Forms.MessageBox.Show("Aktarım İptal Edilsin mi?", "UYARI", System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                if (BTX != null)
                    BTX.Text = "Aktarım Başlat";
                return true;
            }
            ErpProgram.IslemDursun = false;
            return false;
        }

        /// <summary>
        /// Keeps only digits, plus signs and points, so %10+5,5 gives 10+55.
        /// </summary>
        public static string IskMetin(string Metin)
        {
            string[] Izin = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "+", "."};
            string St=string.Empty;
            for (int I = 0; I < Metin.Length; I++)
            {
                string H = Metin.Substring(I,1);
                if(Izin.Contains(H))
                    St+=H;
            }
            return St;
        }

        /// <summary>
        /// A new RESIM number becomes IDX, StokId becomes ID, and RW's RESIM column is sent as
        /// image data. The number is drawn from ErpProgram.dbInfo's database, while the insert uses
        /// DBI.
        /// </summary>
        public static bool ResimKaydet(DataRow RW, long StokId, int Sira, DatabaseInfo DBI)
        {
            string Komut = @"INSERT INTO RESIM (IDX,ID,RESIM,SIRA,TARIH,UZANTI)  VALUES (@IDX,@ID,@RESIM,@SIRA,@TARIH,@UZANTI)";
            // The number is fetched before the insert; without one nothing is written.
            long ResId = SQLSequences("RESIM", ErpProgram.dbInfo);
            if (ResId == -1) return false;
            try
            {
                using (SqlConnection Baglan = new SqlConnection(DBI.ConnectionString))
                {
                    using (SqlCommand Komutx = new SqlCommand(Komut, Baglan))
                    {
                        Komutx.CommandTimeout = CommandTimeOut;
                        if (CommandTimeOut != 30)
                            CommandTimeOut = 30;
                        Baglan.Open();
                        SqlParameter PAR_ResId = new SqlParameter("@IDX", SqlDbType.BigInt);
                        SqlParameter PAR_StokID = new SqlParameter("@ID", SqlDbType.BigInt);
                        SqlParameter PAR_Resim = new SqlParameter("@RESIM", SqlDbType.Image);
                        SqlParameter PAR_Sira = new SqlParameter("@SIRA", SqlDbType.Int);
                        SqlParameter PAR_Tarih = new SqlParameter("@TARIH", SqlDbType.DateTime);
                        SqlParameter PAR_Uzanti = new SqlParameter("@UZANTI",SqlDbType.NVarChar,5);

                        PAR_ResId.Value = ResId;
                        PAR_StokID.Value = StokId;
                        PAR_Resim.Value = RW["RESIM"];
                        // The picture takes the order given, with the JPG extension.
                        PAR_Sira.Value = Sira;
                        PAR_Tarih.Value = DateTime.Now;
                        PAR_Uzanti.Value = "JPG";

                        Komutx.Parameters.Add(PAR_ResId);
                        Komutx.Parameters.Add(PAR_StokID);
                        Komutx.Parameters.Add(PAR_Resim);
                        Komutx.Parameters.Add(PAR_Sira);
                        Komutx.Parameters.Add(PAR_Tarih);
                        Komutx.Parameters.Add(PAR_Uzanti);

                        Komutx.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception HATA)
            {
                DataLayer.HataMesaj = HATA;
                return false;
            }
        }

        /// <summary>
        /// Text whose trimmed length fits boy is returned trimmed. Otherwise the loop moves from
        /// space to space and keeps the last word that ends within boy, so abc def ghi with boy 6
        /// gives abc. A first word longer than boy is cut hard at boy.
        /// </summary>
        public static string MetinParcasi(string metin, int boy)
        {
            if (metin.Trim().Length <= boy)
                return metin.Trim();
            else
            {
                int i = 0;
                while (i < boy)
                {
                    int x=metin.IndexOf(' ', i);
                    if (x == -1 && i == 0)
                        return metin.Substring(0, boy);
                    // i-1 is the space after the last kept word, so no trailing space remains.
                    if (x == -1 || (x > boy && i>0))
                      return metin.Substring(0, i-1);
                    else
                    i = x + 1;
                }
                return metin.Substring(0,boy);
            }
        }
    }

   }
