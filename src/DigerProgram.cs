/*
 * Carries the settings for one import run: a program name, a target DatabaseInfo, a parameter list
 * and an arbitrary object. It also holds four public counters for total, added, repeated and
 * failed records. SkorReset zeroes the counters and OzetSkor turns them into a text summary.
 * Nothing in this class increments them, so they hold whatever the code running the import writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace ErpImport
{
    class DigerProgram
    {

        string programAdi;
        DatabaseInfo veritabani;
        List<object> parametreler = new List<object>();
        object vtObje;

        // Progress görmek için;
        public long KayitToplam = 0;
        /// <summary>
        /// These are plain long fields with no locking.
        /// </summary>
        public long KayitEklenen = 0;
        public long KayitTekrar = 0;
        public long KayitHatali = 0;

        public object VtObje
        {
            get {
                return vtObje;
            }
            set
            {
                vtObje = value;
            }
        }

        internal string ProgramAdi
        {
            get
            {
                return programAdi;
            }

            set
            {
                programAdi = value;
            }
        }
        internal DatabaseInfo Veritabani
        {
            get
            {
                return veritabani;
            }

            set
            {
                veritabani = value;
            }
        }
        internal List<object> Parametreler
        {
            get
            {
                return parametreler;
            }

            set
            {
                parametreler = value;
            }
        }

        /// <summary>
        /// Returns Varsayilan only when the column is absent. A present column holding DBNull gives
        /// an empty string, not the default, because DBNull.ToString returns "".
        /// </summary>
        internal string SatirDeger(DataRow R, string AlanAdi, string Varsayilan = "")
        {
            string s = Varsayilan;
            if (R.Table.Columns.Contains(AlanAdi))
            {
                s = R[AlanAdi].ToString();
            }
            return s;
        }

        /// <summary>
        /// Call before each run so the summary does not mix counts from earlier runs.
        /// </summary>
        public void SkorReset()
        {
            KayitEklenen = 0;
            KayitToplam = 0;
            KayitHatali = 0;
            KayitTekrar = 0;
        }

        /// <summary>
        /// Produces four tab-indented lines, each ending in a newline. The counts are not checked
        /// against each other, so added plus failed plus repeated need not equal the total.
        /// </summary>
        public string OzetSkor()
        {
            StringBuilder SB = new StringBuilder();
            SB.AppendLine("\t Toplam Kayıt Sayısı    : " + KayitToplam.ToString());
            SB.AppendLine("\t Aktarılan Kayıt Sayısı : " + KayitEklenen.ToString());
            SB.AppendLine("\t Hatalı Kayıt Sayısı    : " + KayitHatali.ToString());
            SB.AppendLine("\t Tekrar Kayıt Sayısı    : " + KayitTekrar.ToString());
            return SB.ToString();
        }

    }
}
