/*
 * Defines the brand fields ID and AD, registered as one group, plus find-or-create by name. The
 * lookup trims the name and ignores case, with -1 meaning absent, but the insert stores the name
 * as given. A failed insert returns -1.
 */
using System;
using System.Windows.Forms;

namespace ErpImport
{
    class StokMarka : Alanlar
    {
        internal Alanlar stokMarkaId = new Alanlar("MarkaId", "ID", true, "STOK_MARKA", "bigint", 0, 0, " ", "", "Genel");
        internal Alanlar stokMarkaAd = new Alanlar("MarkaAdı", "AD", true, "STOK_MARKA", "nvarchar", 100, 0, " ", "", "Genel");
        public StokMarka()
        {
            AlanListe.Add(stokMarkaId);
            AlanListe.Add(stokMarkaAd);

            GrupListe.Add(AlanListe);
        }

        public long StokMarkaEkle(string MarkaAdi)
        {
            long Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_MARKA WHERE UPPER(AD)='" + SqlMetin(MarkaAdi.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            if (Id > -1)
            {
                return Id;
            }
            Id = DataLayer.SQLSequences("STOK_MARKA", ErpProgram.dbInfo);
            if (DataLayer.SQLCalistir("INSERT INTO STOK_MARKA (ID,AD) VALUES (" + Id.ToString() + ",'" + SqlMetin(MarkaAdi) + "')", ErpProgram.dbInfo))
            {
                return Id;
            }
            else
            {
                return -1;
            }



        }
    }
}
