/*
 * Imports bank accounts, credit cards and POS terminals under an existing bank id. Each method
 * first searches its own table for a matching row and returns that id, so reruns don't create
 * duplicates. Only when nothing matches does it clip over-long fields, draw a new id from
 * SQLSequences and insert. All three return the found or new id, or -1 when the insert fails, and
 * all escape text with SqlMetin.
 */
using System;

namespace ErpImport
{
    class BankaHesap : Alanlar
    {
        private static string SqlMetin(string Deger)
        {
            return Deger == null ? null : Deger.Replace("'", "''");
        }
        public long BankaHesapEkle(long BankaId,string Adi,string HesapNo,string IBan,long Doviz,bool Vadeli=true,long BankaHesapTuru=1,long Lokasyon=75919)
        {
            long _Id = 0;
            // Clipping runs before the lookup so an over-long number is compared in the same
            // 20-character form that gets stored.
            if(HesapNo.Trim().Length>20)
            {
                HesapNo = HesapNo.Trim().Substring(0, 20);
            }
            // A row counts as the same account only when bank, upper-cased name, account number
            // and account type all match.
            _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_HESAP WHERE BANKA=" + BankaId.ToString() + " AND UPPER(AD)='" + SqlMetin(Adi.Trim().ToUpper()) + "' AND HESAP_NO='" + SqlMetin(HesapNo.Trim()) + "' AND BANKA_HESAP_TURU=" + BankaHesapTuru.ToString(), -1, ErpProgram.dbInfo);
            if (_Id == -1)
            {
                char[] SatirSonu = new char[] { '\r', '\n' };
                _Id = DataLayer.SQLSequences("BANKA_HESAP", ErpProgram.dbInfo);
                string Sql = "INSERT INTO BANKA_HESAP (ID,BANKA,LOKASYON,HESAP_NO,IBAN,BANKA_HESAP_TURU,VADELI,AKTIF,DOVIZ_AD,AD) VALUES ";
                // Trailing carriage returns and line feeds are cut from the IBAN, and the account
                // name is trimmed before it is stored.
                Sql += "(" + _Id.ToString() + "," + BankaId.ToString() + "," + Lokasyon.ToString() + ",'" + SqlMetin(HesapNo) + "','" + SqlMetin(IBan.TrimEnd(SatirSonu)) + "'," + BankaHesapTuru.ToString() + ", " + DegerVer(Vadeli) + ",1," + Doviz.ToString() + ",'" + SqlMetin(Adi.Trim()) +  "')";
                if(DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
                {
                    return _Id;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return _Id;
            }
        }
        public long BankaKrediKartEkle(long BankaId, string Adi, string KartNo,string KartSahibi, string HesapNo, string IBan, long KesimGunu = 0, long SonOdemeGunu = 0, decimal Limit = 0, long BankaKartTuru = 1, long Lokasyon = 75919)
        {
            // Names over 50 characters are shortened while keeping any bracketed tail. Kac is the
            // excess; when '[' sits at or after Kac, the Kac characters just before it are
            // dropped. Example: a 60-character name with '[' at 40 gives Kac 10 and keeps
            // characters 0-29 plus 40-59, 50 in all. With no '[' (IndexOf gives -1) or one too
            // near the start, the name is simply cut to 50.
            if(Adi.Trim().Length>50)
            {
                int Kac = Adi.Length - 50;
                int Pos = Adi.IndexOf("[");
                if (Pos < Kac)
                    Adi = Adi.Substring(0, 50);
                else
                    Adi = Adi.Substring(0, Adi.IndexOf("[") - Kac) + Adi.Substring(Pos, Adi.Length - Pos);
            }
            long _Id = -1;
            _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_KART WHERE BANKA=" + BankaId.ToString() + " AND UPPER(AD)='" + SqlMetin(Adi.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            // If no card matches by name, the card is next sought by upper-cased card number
            // within the same bank.
            if (_Id == -1)
            {
                _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_KART WHERE BANKA=" + BankaId.ToString() + " AND UPPER(KART_NO)='" + SqlMetin(KartNo.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            }
            if (_Id == -1)
            {
                // Card numbers longer than 16 first lose dots, dashes and spaces, e.g.
                // 1234-5678-9012-3456 becomes 16 digits; only if still too long are they cut to
                // 16.
                if (KartNo.Trim().Length > 16)
                {
                    KartNo = KartNo.Replace(".", "").Replace("-", "").Replace(" ", "");
                }
                if (KartNo.Trim().Length>16)
                {
                    KartNo = KartNo.Substring(0,16);
                }
                // Card type is limited to 1 or 2; any other value is stored as 1.
                switch (BankaKartTuru)
                {
                    case 1:
                    case 2:
                        break;   
                    default:
                        BankaKartTuru = 1;
                        break;
                }
                if (HesapNo.Trim().Length>20)
                {
                    HesapNo = HesapNo.Trim().Substring(0, 20);
                }
                _Id = DataLayer.SQLSequences("BANKA_KART", ErpProgram.dbInfo);
                string Sql = "INSERT INTO BANKA_KART (ID,BANKA,LOKASYON,AD,HESAP_NO,IBAN,BANKA_KART_TURU,KART_NO,KART_SAHIBI,KESIM_GUNU,SON_ODEME_GUNU,LIMIT,AKTIF) VALUES ";
                // The card holder is cut to 20 characters, and Limit is formatted by RakamSQL
                // rather than ToString.
                Sql += "(" + _Id.ToString() + "," + BankaId.ToString() + "," + Lokasyon.ToString() + ",'" + SqlMetin(Adi.Trim()) + "','" + SqlMetin(HesapNo) + "','" + SqlMetin(IBan) + "'," + BankaKartTuru.ToString() + ",'" + SqlMetin(KartNo) + "','" + SqlMetin(KartSahibi.Length>20? KartSahibi.Substring(0, 20):KartSahibi) + "'," + KesimGunu.ToString() + "," + SonOdemeGunu.ToString() + "," + DataLayer.RakamSQL(Limit) + ",1) ";
                if (DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
                {
                    return _Id;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return _Id;
            }
        }
        public long BankaPosEkle(long BankaId, string Adi, string HesapNo, string IBan, long GecisGunu, long BankaGecisSekli, decimal KomisyonOran = 0, decimal Limit = 0, long Lokasyon = 75919)
        {
            long _Id = 0;
            // POS terminals are matched on bank and upper-cased name only.
            _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_POS WHERE BANKA=" + BankaId.ToString() + " AND UPPER(AD)='" + SqlMetin(Adi.Trim().ToUpper()) + "' ", -1, ErpProgram.dbInfo);
            if (_Id == -1)
            {
                // Transfer mode is limited to 1 or 2; anything else becomes 1.
                switch (BankaGecisSekli)
                {
                    case 1:
                    case 2:
                        break;
                    default:
                        BankaGecisSekli = 1;
                        break;
                }
                _Id = DataLayer.SQLSequences("BANKA_POS", ErpProgram.dbInfo);
                if (HesapNo.Trim().Length > 20)
                {
                    HesapNo = HesapNo.Trim().Substring(0, 20);
                }
                string Sql = "INSERT INTO BANKA_POS (ID,BANKA,LOKASYON,AD,POSNO,HESAP_NO,IBAN,GECIS_GUNU,BANKA_GECIS_SEKLI,KOMISYON_ORANI,KOMISYON_LIMITI,AKTIF,TAKSIT_SAYISI) VALUES (";
                // POSNO and TAKSIT_SAYISI are always written as 0 and AKTIF as 1; commission rate
                // and limit are formatted by RakamSQL.
                Sql += _Id.ToString() + "," + BankaId.ToString() + "," + Lokasyon.ToString() + ",'" + SqlMetin(Adi.Trim()) + "',0,'" + SqlMetin(HesapNo) + "','" + SqlMetin(IBan) + "'," + GecisGunu.ToString() + "," + BankaGecisSekli.ToString() + "," + DataLayer.RakamSQL(KomisyonOran) + "," + DataLayer.RakamSQL(Limit) + ",1,0)";
                if (DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
                {
                    return _Id;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return _Id;
            }

        }
    }
}
