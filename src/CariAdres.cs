/*
 * Inserts one address row (CARI_ADRES) for a customer and returns its new id. It returns -1 when
 * the insert fails or when a second default address is requested. Most text parameters are written
 * into the SQL verbatim, so they must already be SQL literals. Empty ones become '', and the
 * phone, mobile, fax and e-mail values are wrapped in quotes when they arrive bare.
 */
using System;
using System.Linq;

namespace ErpImport
{
    class CariAdres
    {
        public long CariAdresId(long CariId, string AdresAd, string Adres, long IlIlceId,bool Varsayilan=false, string PostaKutusu="", string Yetkili="",string Enlem="",string Boylam="",string Telefon="",string TelefonCep="", string Faks="",string EMail="", long Ulke=0,string Gun="0")
        {
            long _Id = 0;
            // A customer may hold only one default address: asking for another when one exists
            // returns -1 with nothing written. The non-short-circuit & runs the lookup even when
            // Varsayilan is false.
            if(DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_ADRES WHERE CARI="+CariId.ToString() + " AND VARSAYILAN=1", -1, ErpProgram.dbInfo)>-1 & Varsayilan)
            {
                return -1;
            }
            string[] Gunler = new string[] {"1","2","3","4","5","6","7" };
            string varsayilan = string.Empty;
            // Only a negative place id falls back to the company default; 0 is kept as given.
            if(IlIlceId<0)
            {
                IlIlceId = DataLayer.SQLInt64("SELECT TOP 1 ILILCE FROM FIRMASABITLERI",0, ErpProgram.dbInfo);
            }
            // Empty values become the SQL empty literal '' because they are concatenated unquoted
            // into the VALUES list.
            if(EMail.Trim().Equals(""))
            {
                EMail = "''";
            }
            if (Enlem.Trim().Equals(""))
            {
                Enlem = "''";
            }
            if (Boylam.Trim().Equals(""))
            {
                Boylam = "''";
            }
            if (PostaKutusu.Trim().Equals(""))
            {
                PostaKutusu = "''";
            }
            if (Yetkili.Trim().Equals(""))
            {
                Yetkili = "''";
            }
            if (Telefon.Trim().Equals(""))
            {
                Telefon = "''";
            }
            if (TelefonCep.Trim().Equals(""))
            {
                TelefonCep = "''";
            }
            if (Faks.Trim().Equals(""))
            {
                Faks = "''";
            }
            // Quotes are added only on a side that lacks one, so 5551234 becomes '5551234', while
            // a value already in quotes is left as is.
            if(!Telefon.StartsWith("'"))
            {
                Telefon = "'" + Telefon;
            }
            if (!TelefonCep.StartsWith("'"))
            {
                TelefonCep = "'" + TelefonCep;
            }
            if (!EMail.StartsWith("'"))
            {
                EMail = "'" + EMail;
            }
            if (!Faks.StartsWith("'"))
            {
                Faks = "'" + Faks;
            }
            if (!Telefon.EndsWith("'"))
            {
                Telefon += "'";
            }
            if (!TelefonCep.EndsWith("'"))
            {
                TelefonCep += "'";
            }
            if (!EMail.EndsWith("'"))
            {
                EMail+="'";
            }
            if (!Faks.EndsWith("'"))
            {
                Faks+="'";
            }
            // GUN accepts only the text 1 to 7; empty or anything else, e.g. the default 0 or 8,
            // becomes 1.
            if(Gun.Equals(string.Empty) | !Gunler.Contains(Gun))
            {
                Gun = "1";
            }
            if (Varsayilan)
            {
                varsayilan = "1";
            }
            else
            {
                varsayilan = "0";
            }
            _Id = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);
            string Sql = "INSERT INTO CARI_ADRES (ID,CARI,AD,ADRES,ILILCE,POSTA_KODU,YETKILI,ENLEM,BOYLAM,TELEFON,TELEFON_CEP,VARSAYILAN,FAX,EMAIL,ULKE,GUN) VALUES (";
            Sql += _Id.ToString() + "," + CariId.ToString() + "," + AdresAd + "," + Adres + "," + IlIlceId.ToString() + "," + PostaKutusu + "," + Yetkili + "," + Enlem + "," + Boylam + "," + Telefon + "," + TelefonCep + "," + varsayilan + "," + Faks + "," + EMail + "," + Ulke.ToString() + "," + Gun + ")";
            if (DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
            {
                return _Id;
            }
            else
            {
                return -1;
            }
        }
    }
}
