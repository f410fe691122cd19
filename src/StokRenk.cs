/*
 * Defines the colour fields ID, AD and RENK_KODU, plus find-or-create by name with a colour code.
 */
using System;

namespace ErpImport
{
    class StokRenk : Alanlar
    {
        internal Alanlar stokRenkId = new Alanlar("StokRenkId", "ID", true, "STOK_RENK", "bigint", 0, 0, "", "", "Genel");
        internal Alanlar stokRenkAd = new Alanlar("StokRenkAd", "AD", true, "STOK_RENK", "nvarchar", 100, 0, "", "", "Genel");
        internal Alanlar renkKodu = new Alanlar("StokRenkKodu", "RENK_KODU", true, "STOK_RENK", "nvarchar", 14, 0, "", "", "Genel");

        public StokRenk()
        {
            AlanListe.Add(stokRenkId);
            AlanListe.Add(stokRenkAd);
            AlanListe.Add(renkKodu);

        }
        /// <summary>
        /// The lookup trims the name and ignores case, with -1 meaning absent. The empty check runs
        /// on the untrimmed name, so an all-space name is inserted as an empty AD. Kod must not be
        /// null. A failed insert returns -1.
        /// </summary>
        public long RenkEkle(string Ad, string Kod)
        {
            long Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_RENK WHERE UPPER(AD)='" + SqlMetin(Ad.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            if (Id == -1 &Ad != "")
            {
                Id = DataLayer.SQLSequences("STOK_RENK", ErpProgram.dbInfo);
                if (DataLayer.SQLCalistir("INSERT INTO STOK_RENK (ID,AD,RENK_KODU) VALUES (" + Id.ToString() + ",'" + SqlMetin(Ad.Trim()) + "','"+SqlMetin(Kod.Trim())+"')", ErpProgram.dbInfo))
                {
                    return Id;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
               return Id;
            }
        }

    }
}
