/*
 * Finds or creates a BANKA row. BankaId looks a bank up by code. BankaEkle reuses a row matched by
 * code, or failing that by name, before inserting a new one, so importing the same bank again
 * yields a single row. Text is escaped with SqlMetin before it goes into the SQL.
 */
using System;

namespace ErpImport
{
    class Banka : Alanlar
    {
        public long BankaId(string Kodu)
        {
            return DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE UPPER(KOD)='" + SqlMetin(Kodu.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
        }
        /// <summary>
        /// Doubles every single quote so the value stays inside one quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through unchanged.
        /// </summary>
        private static string SqlMetin(string Deger)
        {
            return Deger == null ? null : Deger.Replace("'", "''");
        }
        public long BankaEkle(string Kodu,string Adi,string Sube,long IlilceId=0)
        {
            long _Id = 0;
            _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE UPPER(KOD)='" + SqlMetin(Kodu.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            // -1, the fallback passed to SQLInt64, is what the code tests as no match by code;
            // only then is the upper-cased name tried.
            if(_Id==-1)
            {
                _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE UPPER(AD)='" + SqlMetin(Adi.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            }
            if (_Id == -1)
            {
                _Id = DataLayer.SQLSequences("BANKA", ErpProgram.dbInfo);
                if(IlilceId==0)
                {
                    IlilceId = DataLayer.SQLInt64("SELECT ILILCE FROM FIRMASABITLERI",0, ErpProgram.dbInfo);
                }
                string Sql = "INSERT INTO BANKA (ID,KOD,AD,SUBE,ILILCE,AKTIF) VALUES (";
                Sql += _Id.ToString() + ",'" + SqlMetin(Kodu) + "','" + SqlMetin(Adi.Trim()) + "','" + SqlMetin(Sube) + "'," + IlilceId.ToString() + ",1)";
                if (DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
                {
                    return _Id;
                }
                else
                {
                    return -1;
                }

            }
            return _Id;
        }
    }
}
