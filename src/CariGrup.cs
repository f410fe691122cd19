/*
 * Returns the id of a customer group (CARI_GRUP) found by name, inserting the group with the given
 * terms, flags and instalment settings when it is absent. An existing group is returned unchanged,
 * so the other arguments take effect only on first creation. -1 means the insert failed.
 */
namespace ErpImport
{
    class CariGrup : Alanlar
    {
        private static string SqlMetin(string Deger)
        {
            return Deger == null ? null : Deger.Replace("'", "''");
        }
        public long CariGrupKaydet(string CariGrupAd, long UstId=0, string Iskonto = "", long Vade = 0, decimal VadeFarki = 0, decimal Risk = 0, long StokFiyatId=0, bool Aktif = true, long VadeSecenekleri = 7, bool AlisYapilir = false, bool SatisYapilir = false, bool OdemeYapilir = false, bool IadeAlinir = false, bool IadeVerilir = false, bool SiparisZorunlu = false, bool PosEkrandaGozukur = false, bool UrunPromosyonundanYararlanir = true, bool ToplamPromosyondanYararlanir = true, bool TaksitliSatisCarisi = false, long TaksitGunu = 0, long TaksitKesimGunu = 0, long TaksitSayisi = 0, long MaxTaksitSayisi = 0, long PesinatYuzdesi = 0)
        {
            long _ID = 0;
            // The name is compared as given, without the trimming and upper-casing used for banks
            // and locations.
            _ID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_GRUP WHERE AD='" + SqlMetin(CariGrupAd) + "'", -1, ErpProgram.dbInfo);
            if (_ID > -1) { return _ID; }
            string Sql = string.Empty;
            // A price list id of 0 is replaced by the company default from FIRMASABITLERI, with 0
            // as the fallback.
            if (StokFiyatId==0)
            {
                StokFiyatId = DataLayer.SQLInt64("SELECT TOP 1 STOK_FIYAT_AD_VARSAYILAN FROM FIRMASABITLERI", 0, ErpProgram.dbInfo);
            }
            Sql = "INSERT INTO CARI_GRUP (ID,USTID,AD,ISKONTO,VADE,VADE_FARKI,RISK,STOK_FIYAT_AD,AKTIF,VADE_SECENEKLERI,ALIS_YAPILIR,SATIS_YAPILIR,ODEME_YAPILIR,IADE_ALINIR,IADE_VERILIR,SIPARIS_ZORUNLU,POS_EKRANIDA_GOZUKUR," +
                "URUN_PROMASYONUNDAN_YARALANIR,TOPLAM_PROMASYONLARINDAN_YARALANIR,TAKSITLI_SATIS_CARISI,TAKSIT_GUNU,TAKSIT_KESIM_GUNU,TAKSIT_SAYISI,MAX_TAKSIT_SAYISI,PESINAT_YUZDESI) VALUES (";
            // The id is drawn only after an existing group has been ruled out, so lookups never
            // consume sequence numbers.
            _ID = DataLayer.SQLSequences("CARI_GRUP", ErpProgram.dbInfo);
            Sql += _ID.ToString() + "," + UstId.ToString() + ",'" + SqlMetin(CariGrupAd) + "','" + SqlMetin(Iskonto) + "'," + Vade.ToString() + "," + DataLayer.RakamSQL(VadeFarki) + "," + DataLayer.RakamSQL(Risk) + "," + StokFiyatId.ToString() + ",";
            // Booleans go through DegerVer. Values must follow the column list above in order, so
            // any new column needs its value at the same position.
            Sql += DegerVer(Aktif) + "," + VadeSecenekleri.ToString() + "," + DegerVer(AlisYapilir) + "," + DegerVer(SatisYapilir) + "," + DegerVer(OdemeYapilir) + "," + DegerVer(IadeAlinir) + ","
                + DegerVer(IadeVerilir) + "," + DegerVer(SiparisZorunlu) + "," + DegerVer(PosEkrandaGozukur) + "," + DegerVer(UrunPromosyonundanYararlanir) + "," + DegerVer(ToplamPromosyondanYararlanir) + ","
                + DegerVer(TaksitliSatisCarisi) + "," + TaksitGunu.ToString() + "," + TaksitKesimGunu.ToString() + "," + TaksitSayisi.ToString() + "," + MaxTaksitSayisi.ToString() + "," + PesinatYuzdesi.ToString() + ")";

            if (DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo))
            {
                return _ID;
            }
            else
            {
                return -1;
            }
        }
    }
}
