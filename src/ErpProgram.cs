/*
 * Holds program-wide settings in static fields: the active database, the licence holder name, a
 * stop flag for transfers and company defaults read from FIRMASABITLERI. Tanimla must run first,
 * since DataLayer methods such as Baslangic_Degerler read dbInfo from here.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;

namespace ErpImport
{
    static class ErpProgram
    {
        public static string programAd;
        public static DatabaseInfo dbInfo;
        public static string lisansSahibi;
        public static bool IslemDursun;

        public static DataTable tbFirmaSabit;
        public static bool IskontoTanimKullanilir;
        public static long VarsayilanFiyatId;
        public static long VarsayilanIlceId;
        public static long VarsayilanCariId;
        public static long DevirMasrafId;
        public static bool debugMod;

        /// <summary>
        /// dbInfo is set before FirmaSabitOku, which queries it, and the discount flag is cleared
        /// before the read so the read can only turn it on.
        /// </summary>
        public static void Tanimla(string ProgramAdi, DatabaseInfo dbi, string LisansSahibi)
        {
            programAd = ProgramAdi;
            dbInfo = dbi;
            lisansSahibi = LisansSahibi;
            IslemDursun = false;
            IskontoTanimKullanilir = false;
            FirmaSabitOku();
            debugMod = false;
        }

        /// <summary>
        /// Reads only the first row. A failed query leaves the table null and the defaults as they
        /// were, and a value that does not parse as a number gets the fixed fallback shown. A
        /// missing column other than ISKONTO_TANIMLARI_KULLANILIR throws to the caller.
        /// </summary>
        public static void FirmaSabitOku()
        {
            tbFirmaSabit = new DataTable();
            DataLayer.TabloDoldur(ref tbFirmaSabit, "SELECT * FROM FIRMASABITLERI", dbInfo);
            if (tbFirmaSabit != null && tbFirmaSabit.Rows.Count > 0)
            {
                lisansSahibi = tbFirmaSabit.Rows[0]["AD"].ToString();
                string Isk = "";
                if (long.TryParse(tbFirmaSabit.Rows[0]["STOK_FIYAT_AD_VARSAYILAN"].ToString(), out VarsayilanFiyatId) == false)
                    VarsayilanFiyatId = 1016;

                if (long.TryParse(tbFirmaSabit.Rows[0]["ILILCE"].ToString(), out VarsayilanIlceId) == false)
                    VarsayilanIlceId = 807;

                if (long.TryParse(tbFirmaSabit.Rows[0]["VARSAYILANCARI"].ToString(), out VarsayilanCariId) == false)
                    VarsayilanCariId = 437809;

                if (long.TryParse(tbFirmaSabit.Rows[0]["DEVIR_MASRAF_KARTI"].ToString(), out DevirMasrafId) == false)
                    DevirMasrafId= 75995;

                try
                {
                    Isk = tbFirmaSabit.Rows[0]["ISKONTO_TANIMLARI_KULLANILIR"].ToString();
                }
                catch (Exception)
                {
                    Isk = "FALSE";
                }
                // A bit column gives True, which this case-insensitive comparison accepts.
                if (Isk.ToUpper() == "TRUE")
                    IskontoTanimKullanilir = true;
            }
        }
    }
}
