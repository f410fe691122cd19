/*
 * Looks up a special-code entry by AD in the table named by OzelKodAd and can add it when missing;
 * the table's sequence supplies the new id.
 */
namespace ErpImport
{
    class CariOzelKod
    {
        private static string SqlMetin(string Deger)
        {
            return Deger == null ? null : Deger.Replace("'", "''");
        }
        public long CariOzelKodId(string OzelKod,string OzelKodAd,bool YoksaEkle=true)
        {
            long _ID = 0;
            _ID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM " + OzelKodAd + " WHERE AD='" + SqlMetin(OzelKod) + "'", -1, ErpProgram.dbInfo);
            // Adds a row only when none is found, YoksaEkle is set and the code is non-empty. A
            // failed insert returns 0, while a missing code that is not added returns -1.
            if(_ID==-1 & YoksaEkle & OzelKod!="")
            {
                _ID = DataLayer.SQLSequences(OzelKodAd, ErpProgram.dbInfo);
                if(DataLayer.SQLCalistir("INSERT INTO " + OzelKodAd + " (ID,AD) VALUES (" + _ID.ToString() + ",'" + SqlMetin(OzelKod) + "')", ErpProgram.dbInfo))
                {
                    return _ID;
                }
                else
                {
                    return 0;
                }
                
            }
            return _ID;
        }
    }
}
