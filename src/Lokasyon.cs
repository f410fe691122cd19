/*
 * Finds or creates a location (LOKASYON) by name and returns its id, or -1 when the insert fails.
 * Names are matched and stored trimmed and upper-cased, so a later call with different casing
 * finds the same row. The many optional parameters fill the remaining columns only when the
 * location is created, with booleans turned into 1 or 0 by SQLBit.
 */
using System;

namespace ErpImport
{
    class Lokasyon
    {
        public long LokasyonEkle(string Ad,long UstId, long pLOKASYON_TURU=1007, bool pSIPARIS_LOKASYONU_MU=true,
            bool pFIZIKI_MI=true,long pILILCE=0,string pADRES="",bool pSICAK_SATISA_ACIK=true,bool pALISA_ACIK=true,bool pSATISA_ACIK=true,
            long pSTOK_FIYAT_AD=1016,string pBOYLAM="", string pENLEM = "", bool pAKTIF = true, string pEMAIL_ADRES = "", long pEMAIL_PORTNO = 0, string pEMAIL_HOST = "", string pEMAIL_USER = "", string pEMAIL_PASSWORD = "", long pYS_RestaurantList = 0, bool pMEKEZI_PAKET_ALIR = true, long pPOS_MUTFAK_YAZICI_PC = 0, long pMERKEZI_PAKET_PC = 0, bool pSSL = false, long pSTOK_SEVIYE_UYARISI = 0, string pZMAIL = "")
        {
            long _Id = -1;
            _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON WHERE UPPER(AD)='" + SqlMetin(Ad.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            if(_Id==-1)
            {
                _Id = DataLayer.SQLSequences("LOKASYON", ErpProgram.dbInfo);
                // Place ids of 1 or less are replaced by the company default, with -1 as the
                // fallback when none is stored.
                if(pILILCE<=1)
                {
                    pILILCE = DataLayer.SQLInt64("SELECT TOP 1 ILILCE FROM FIRMASABITLERI",-1, ErpProgram.dbInfo);
                }
                string Sql = "INSERT INTO LOKASYON (ID,USTID,AD,LOKASYON_TURU,SIPARIS_LOKASYONU_MU,FIZIKI_MI,ILILCE,ADRES,SICAK_SATISA_ACIK,ALISA_ACIK,SATISA_ACIK,STOK_FIYAT_AD,BOYLAM,ENLEM,AKTIF,EMAIL_ADRES,EMAIL_PORTNO,EMAIL_HOST,EMAIL_USER,EMAIL_PASSWORD,YS_RestaurantList,MEKEZI_PAKET_ALIR,POS_MUTFAK_YAZICI_PC,MERKEZI_PAKET_PC,SSL,STOK_SEVIYE_UYARISI,ZMAIL) VALUES (";
                // Values must keep the order of the column list above; text goes through SqlMetin
                // and flags through SQLBit.
                Sql += _Id.ToString() + "," + UstId.ToString() + ",'" + SqlMetin(Ad.Trim().ToUpper()) + "'," + pLOKASYON_TURU.ToString() + "," + SQLBit(pSIPARIS_LOKASYONU_MU) + "," + SQLBit(pFIZIKI_MI) + "," + pILILCE.ToString() + ",'" + SqlMetin(pADRES)
                    + "'," + SQLBit(pSICAK_SATISA_ACIK) + "," + SQLBit(pALISA_ACIK) + "," + SQLBit(pSATISA_ACIK) + "," + pSTOK_FIYAT_AD.ToString() + ",'" + SqlMetin(pBOYLAM) + "','" + SqlMetin(pENLEM) + "'," + SQLBit(pAKTIF) + ",'" + SqlMetin(pEMAIL_ADRES) + "'," + pEMAIL_PORTNO.ToString() + ",'" + SqlMetin(pEMAIL_HOST) + "','" + SqlMetin(pEMAIL_USER) + "','" +
                    SqlMetin(pEMAIL_PASSWORD) + "'," + pYS_RestaurantList.ToString() + "," + SQLBit(pMEKEZI_PAKET_ALIR) + "," + pPOS_MUTFAK_YAZICI_PC.ToString() + "," + pMERKEZI_PAKET_PC.ToString() + "," + SQLBit(pSSL) + "," + pSTOK_SEVIYE_UYARISI.ToString() + ",'" + SqlMetin(pZMAIL) + "')";
                if(DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
                {
                    return _Id;
                }
                else
                {
                    // A failed insert falls through to return -1, and the sequence number drawn
                    // above is not reused.
                    _Id = -1;
                }
            }
            return _Id;
        }
        /// <summary>
        /// Escapes single quotes by doubling them, as the other import classes do.
        /// </summary>
        private static string SqlMetin(string Deger)
        {
            return Deger == null ? null : Deger.Replace("'", "''");
        }
        /// <summary>
        /// Maps true to 1 and false to 0 for SQL bit columns.
        /// </summary>
        public string SQLBit(bool Deger)
        {
            if(Deger)
            {
                return "1";
            }
            else
            {
                return "0";
            }
        }
    }
}
