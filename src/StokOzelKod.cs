/*
 * Finds or creates entries in the numbered STOK_OZEL_KOD tables and keeps an in-memory list with
 * one name-to-ID Hashtable per table.
 */
using System.Collections;
using System.Collections.Generic;

namespace ErpImport
{
  class StokOzelKod
    {
        public List<Hashtable> hListe = new List<Hashtable>();
       /// <summary>
       /// The table name must end in a digit: STOK_OZEL_KOD_3 gives indx 3 and uses hListe[2]. A
       /// lookup returning -1 inserts only when YoksaEkle is set; otherwise -1 is returned. A
       /// failed insert returns 0.
       /// </summary>
       public long StokOzelKodId(string OzelKod, string OzelKodAd, bool YoksaEkle = true)
        {
            long Id = 0;
            int indx = int.Parse(OzelKodAd.Substring(OzelKodAd.Length - 1, 1));
            //Bu kod üzerinde indx kullanıldığından ilk oluştuğu da indx ile çalışır 3'den gelir ise 3 üzerinden ekler

            Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM " + OzelKodAd + " WHERE AD='" + Alanlar.SqlMetin(OzelKod) + "'", -1, ErpProgram.dbInfo);
            if (Id == -1 & YoksaEkle)
            {
                // The nine caches are read only at the first insert, so hListe stays empty as long
                // as every name is found.
                if (hListe.Count == 0)
                {
                    TumunuOku();
                }
                Id = DataLayer.SQLSequences(OzelKodAd, ErpProgram.dbInfo);
                if (DataLayer.SQLCalistir("INSERT INTO " + OzelKodAd + " (ID,AD) VALUES (" + Id.ToString() + ",'" + Alanlar.SqlMetin(OzelKod) + "')", ErpProgram.dbInfo))
                {
                    if (hListe.Count>0 && hListe[indx-1] == null)
                    
                        hListe[indx - 1] = new Hashtable();
                    
                    hListe[indx - 1].Add(OzelKod, Id);
                    return Id;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return Id;
            }
        }

        /// <summary>
        /// Loads STOK_OZEL_KOD_1 through _9 in order, so index i-1 belongs to table i. Calling it
        /// again appends a second set.
        /// </summary>
        public void TumunuOku()
        {
            for (int i = 1; i <= 9; i++)
            {
                Hashtable hList = new Hashtable();
                DataLayer.HashDoldur(ref hList, "SELECT AD,ID FROM STOK_OZEL_KOD_" + i.ToString(), ErpProgram.dbInfo);
                hListe.Add(hList);
            }
        }
    }
}
