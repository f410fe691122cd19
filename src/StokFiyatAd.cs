/*
 * Finds or creates a price name, trimmed and matched without regard to case. Any casing of
 * "perakende" is looked up and stored as "Parekende". Only an ID above 0 counts as found. A new
 * row stores KDV_DAHILMI from KdvDahil, and a failed insert returns -1.
 */
using System;
using System.Windows.Forms;

namespace ErpImport
{
    class StokFiyatAd : Alanlar
    {
        public long FiyatAdKaydet(string FiyatAd, bool KdvDahil = true)
        {
            if (FiyatAd.Trim().ToUpper() == "PERAKENDE")
            {
                FiyatAd = "Parekende";
            }
            long Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_FIYAT_AD WHERE UPPER(AD)='" + SqlMetin(FiyatAd.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            if (Id > 0)
            {
                return Id;
            }
            else
            {
                Id = DataLayer.SQLSequences("STOK_FIYAT_AD", ErpProgram.dbInfo);
                if (DataLayer.SQLCalistir("INSERT INTO STOK_FIYAT_AD (ID,AD,KDV_DAHILMI) VALUES (" + Id.ToString() + ",'" + SqlMetin(FiyatAd.Trim()) + "'," + DegerVer(KdvDahil) + ")", ErpProgram.dbInfo))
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
}
