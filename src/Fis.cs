/*
 * Creates stock receipt and stock issue documents. Each method inserts a FIS header with mostly
 * fixed values, then a FINANS row copied from that header. It returns the header id and passes the
 * finance id back through FinansId. The two methods differ only in the FIS_TURU they write: 19 for
 * YeniStokGiris and 20 for YeniStokCikis. CariId is instance state: when it is 0 it is filled from
 * the company default customer, and that value stays for later calls on the same Fis.
 */
using System;
using System.Data.SqlClient;

namespace ErpImport
{
    class Fis
    {
        internal  long FisId;
        internal  long FisTuru;
        internal  long Lokasyon;
        internal  long Proje;
        internal long CariId;
        internal long DovizAd;

        /// <summary>
        /// FisTarihi defaults to the moment the object is created, and Kur defaults to 1.
        /// </summary>
        internal DateTime FisTarihi = DateTime.Now;
        internal decimal Kur = 1;
        public Fis()
        {}
        private static string SqlMetin(string Deger)
        {
            return Deger == null ? null : Deger.Replace("'", "''");
        }
        public Fis(long Turu,long Lokasyon)
        {}
        public long YeniStokGiris(DateTime Tarih,long Lokasyon,ref long FinansId,string Aciklama="Norsatia Aktarım")
        {
                // The FIS id is drawn before the insert, so a failed insert still uses up that
                // sequence number.
                long _ID = DataLayer.SQLSequences("FIS", ErpProgram.dbInfo);
                // 0 means no customer is set; the company default replaces it, with -1 as the
                // fallback when none is stored.
                if(CariId==0)
                {
                    CariId = DataLayer.SQLInt64("SELECT TOP 1 VARSAYILANCARI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
                }
                // Uses one of the customer's addresses (TOP 1 with no ordering), or 0 when the
                // customer has none.
                long AdresId=DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_ADRES WHERE CARI=" + CariId.ToString(),0, ErpProgram.dbInfo);
            string Sql = "INSERT INTO FIS ([ID],[FIS_TURU],[LOKASYON],[KARSI_LOKASYON],[CARI],[CARI_ADRES],[GONDERIM_ADRESI],[PROJE],[BELGENO],[FIS_TARIHI],[ISLEM_TARIHI],[SEVK_TARIHI],[DOVIZ_AD],[DOVIZ_KUR],[CARI_PERSONEL],[SATIR_TOPLAM],[SATIR_ISKONTO_TOPLAM],[FIS_ISKONTO_ORAN],[FIS_ISKONTO_TOPLAM],[YUVARLAMA],[KDV_TOPLAM],[OTV_TOPLAM],[TEFKIFAT_TOPLAM],[GENELTOPLAM],[DURUM],[VADE],[VADE_SECENEKLERI],[ACIKLAMA],[YAZAR_KASA_NO],[FIS_CARIYI_ETKILERMI],[CARI_DOVIZ_AD],[CARI_DOVIZ_KUR],[CARI_TAKIP_SEKLI],[AKTIF],[E_FATURA_GIDIS_KODU],[E_FATURA_GIDIS_ZAMANI],[SEVKIYAT_YAPILSIN],[MOBIL_MI],[MUSTERI_AD],[VERGI_DAIRESI],[KARGO_CARISI],[INTERNET_ODEME_SEKLI],[INTERNET_ODEME_ACIKLAMASI],[ADRES],[EMAIL],[FIS_BASIM_TIPI],[ONAY_BEKLIYOR],[VERGI_NUMARASI],[YAZAR_KASA_FIS_NO],[FRANCHISEE_GONDERIM],[FRANCHISEE_ALDI],[FIS_SEZON],[MARKET_KASA_TERAZI_MARKALARI],[BAGKUR_ORAN],[BAGKUR_TUTAR],[STOPAJ_ORAN],[STOPAJ_TUTAR],[BORSA_ORAN],[BORSA_TUTAR],[MERA_ORAN],[MERA_TUTAR],[TEVKIF],[FIS_OZEL_KOD_1],[FIS_OZEL_KOD_2],[FIS_OZEL_KOD_3],[FIS_OZEL_KOD_4],[FIS_OZEL_KOD_5],[BELGE_YETKILISI],[YAZILDI],[EMAIL_GONDERILDI],[NAKLIYE_ODEME_TIPI],[SEVK_SEKLI],[ARTTIRIM],[IHRACAT_GONDERIM_SEKLI],[IHRACAT_TESLIM_SEKLI],[VERGI_MUAFIYET_KODU],[DOVIZ_KUR_SECIMI],[E_FATURA_KABUL_DURUMU]) VALUES (";
            // Values follow the column list one to one. FIS_TARIHI takes Tarih to the minute in
            // yyyy-MM-dd HH:mm form, while the processing, dispatch and due dates come from the
            // server's GETDATE(). The Lokasyon parameter, not the field, fills LOKASYON.
            Sql += _ID.ToString() + ",19," + Lokasyon.ToString() + ",0," + CariId.ToString() + "," + AdresId.ToString() + ",null,75916,'EIEMEX','" + Tarih.ToString("yyyy-MM-dd HH:mm") + "',GETDATE(),GETDATE(),1,1,0,0,0,'',0,0,0,0,0,0,1,CAST(GETDATE() AS DATE),17,'" + SqlMetin(Aciklama) + "',0,1,1,1,1,1,'',NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,0,NULL,NULL,NULL,NULL,NULL,300,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,0,0,0,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0)";
            if (DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
            {
                // The finance row is built with INSERT ... SELECT from the FIS row just written,
                // copying its project, location, document number and dates. It can only run after
                // the header insert has succeeded.
                FinansId = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
                string SqlFinans = "INSERT INTO FINANS ([ID],[PROJE],[LOKASYON],[KASA_AD],[BELGENO],[TARIH],[ISLEM_TARIHI],[FIS],[BAGLI_FINANS],[MOBIL_MI]) ";
                SqlFinans += "SELECT " + FinansId.ToString() + ",PROJE,LOKASYON,75923,BELGENO,FIS_TARIHI,ISLEM_TARIHI,ID,0,0 FROM FIS WHERE ID=" + _ID.ToString();
                // If only the finance insert fails, FinansId becomes -1 but the header id is still
                // returned; the header row is not removed.
                if(!DataLayer.SQLCalistir(SqlFinans, ErpProgram.dbInfo))
                {
                    FinansId = -1;
                }
            }
            else
            {
                // When the header insert fails, the method returns -1 and leaves FinansId as the
                // caller passed it.
                _ID = -1;
            }
            return _ID;
        }
        /// <summary>
        /// Same steps as YeniStokGiris, writing FIS_TURU 20 instead of 19.
        /// </summary>
        public long YeniStokCikis(DateTime Tarih, long Lokasyon, ref long FinansId, string Aciklama = "Norsatia Aktarım")
        {
            long _ID = DataLayer.SQLSequences("FIS", ErpProgram.dbInfo);
            if (CariId == 0)
            {
                CariId = DataLayer.SQLInt64("SELECT TOP 1 VARSAYILANCARI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
            }
            long AdresId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_ADRES WHERE CARI=" + CariId.ToString(), 0, ErpProgram.dbInfo);
            string Sql = "INSERT INTO FIS ([ID],[FIS_TURU],[LOKASYON],[KARSI_LOKASYON],[CARI],[CARI_ADRES],[GONDERIM_ADRESI],[PROJE],[BELGENO],[FIS_TARIHI],[ISLEM_TARIHI],[SEVK_TARIHI],[DOVIZ_AD],[DOVIZ_KUR],[CARI_PERSONEL],[SATIR_TOPLAM],[SATIR_ISKONTO_TOPLAM],[FIS_ISKONTO_ORAN],[FIS_ISKONTO_TOPLAM],[YUVARLAMA],[KDV_TOPLAM],[OTV_TOPLAM],[TEFKIFAT_TOPLAM],[GENELTOPLAM],[DURUM],[VADE],[VADE_SECENEKLERI],[ACIKLAMA],[YAZAR_KASA_NO],[FIS_CARIYI_ETKILERMI],[CARI_DOVIZ_AD],[CARI_DOVIZ_KUR],[CARI_TAKIP_SEKLI],[AKTIF],[E_FATURA_GIDIS_KODU],[E_FATURA_GIDIS_ZAMANI],[SEVKIYAT_YAPILSIN],[MOBIL_MI],[MUSTERI_AD],[VERGI_DAIRESI],[KARGO_CARISI],[INTERNET_ODEME_SEKLI],[INTERNET_ODEME_ACIKLAMASI],[ADRES],[EMAIL],[FIS_BASIM_TIPI],[ONAY_BEKLIYOR],[VERGI_NUMARASI],[YAZAR_KASA_FIS_NO],[FRANCHISEE_GONDERIM],[FRANCHISEE_ALDI],[FIS_SEZON],[MARKET_KASA_TERAZI_MARKALARI],[BAGKUR_ORAN],[BAGKUR_TUTAR],[STOPAJ_ORAN],[STOPAJ_TUTAR],[BORSA_ORAN],[BORSA_TUTAR],[MERA_ORAN],[MERA_TUTAR],[TEVKIF],[FIS_OZEL_KOD_1],[FIS_OZEL_KOD_2],[FIS_OZEL_KOD_3],[FIS_OZEL_KOD_4],[FIS_OZEL_KOD_5],[BELGE_YETKILISI],[YAZILDI],[EMAIL_GONDERILDI],[NAKLIYE_ODEME_TIPI],[SEVK_SEKLI],[ARTTIRIM],[IHRACAT_GONDERIM_SEKLI],[IHRACAT_TESLIM_SEKLI],[VERGI_MUAFIYET_KODU],[DOVIZ_KUR_SECIMI],[E_FATURA_KABUL_DURUMU]) VALUES (";
            Sql += _ID.ToString() + ",20," + Lokasyon.ToString() + ",0," + CariId.ToString() + "," + AdresId.ToString() + ",null,75916,'EIEMEX','" + Tarih.ToString("yyyy-MM-dd HH:mm") + "',GETDATE(),GETDATE(),1,1,0,0,0,'',0,0,0,0,0,0,1,CAST(GETDATE() AS DATE),17,'" + SqlMetin(Aciklama) + "',0,1,1,1,1,1,'',NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,1,0,NULL,NULL,NULL,NULL,NULL,300,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0,0,0,0,0,NULL,0,0,NULL,NULL,NULL,NULL,NULL,NULL,NULL,0)";
            if (DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
            {
                FinansId = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
                string SqlFinans = "INSERT INTO FINANS ([ID],[PROJE],[LOKASYON],[KASA_AD],[BELGENO],[TARIH],[ISLEM_TARIHI],[FIS],[BAGLI_FINANS],[MOBIL_MI]) ";
                SqlFinans += "SELECT " + FinansId.ToString() + ",PROJE,LOKASYON,75923,BELGENO,FIS_TARIHI,ISLEM_TARIHI,ID,0,0 FROM FIS WHERE ID=" + _ID.ToString();
                // As in the receipt path, a failed finance insert sets only FinansId to -1.
                if (!DataLayer.SQLCalistir(SqlFinans, ErpProgram.dbInfo))
                {
                    FinansId = -1;
                }
            }
            else
            {
                _ID = -1;
            }
            return _ID;
        }
    }
}
