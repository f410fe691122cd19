-- The ERP catalog of the SQL Server stand-in: the tables and columns that the program reads and writes
-- (shared/notes/erp-tables.md), with the rows an ERP holds from its setup. Run by 'SqlServer --erp NAME'.

CREATE TABLE [dbo].[BANKA] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [ILILCE] bigint,
    [KOD] nvarchar(200),
    [AD] nvarchar(200),
    [SUBE] nvarchar(200),
    [AKTIF] bit
)
CREATE TABLE [dbo].[BANKA_HESAP] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [BANKA] bigint,
    [LOKASYON] bigint,
    [DOVIZ_AD] bigint,
    [HESAP_NO] nvarchar(200),
    [IBAN] nvarchar(200),
    [AD] nvarchar(200),
    [VADELI] bit,
    [AKTIF] bit,
    [BANKA_HESAP_TURU] int
)
CREATE TABLE [dbo].[BANKA_KART] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [BANKA] bigint,
    [LOKASYON] bigint,
    [AD] nvarchar(200),
    [HESAP_NO] nvarchar(200),
    [IBAN] nvarchar(200),
    [KART_NO] nvarchar(200),
    [KART_SAHIBI] nvarchar(200),
    [LIMIT] decimal(28,8),
    [BANKA_KART_TURU] int,
    [KESIM_GUNU] int,
    [SON_ODEME_GUNU] int,
    [AKTIF] bit
)
CREATE TABLE [dbo].[BANKA_POS] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [BANKA] bigint,
    [LOKASYON] bigint,
    [AD] nvarchar(200),
    [HESAP_NO] nvarchar(200),
    [IBAN] nvarchar(200),
    [KOMISYON_ORANI] decimal(28,8),
    [KOMISYON_LIMITI] decimal(28,8),
    [GECIS_GUNU] int,
    [BANKA_GECIS_SEKLI] int,
    [AKTIF] bit,
    [POSNO] nvarchar(200),
    [TAKSIT_SAYISI] int
)
CREATE TABLE [dbo].[CARI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [CARI_TUR] bigint,
    [CARI_GRUP] bigint,
    [USTID] bigint,
    [TEMSILCI] bigint,
    [VADE_SECENEKLERI] bigint,
    [RISK_DAVRANISI] bigint,
    [STOK_FIYAT_AD] bigint,
    [DOVIZ_AD] bigint,
    [CARI_TAKIP_SEKLI] bigint,
    [CARI_OZEL_KOD_1] bigint,
    [CARI_OZEL_KOD_2] bigint,
    [CARI_OZEL_KOD_3] bigint,
    [CARI_OZEL_KOD_4] bigint,
    [CARI_OZEL_KOD_5] bigint,
    [KOD] nvarchar(200),
    [AD] nvarchar(200),
    [EK_AD] nvarchar(200),
    [KIMLIK_NO] nvarchar(200),
    [VERGI_NUMARASI] nvarchar(200),
    [VERGI_DAIRESI] nvarchar(200),
    [WEB] nvarchar(200),
    [EMAIL] nvarchar(200),
    [ISKONTO] nvarchar(50),
    [TICARI_SICILNO] nvarchar(200),
    [MERSIS_NO] nvarchar(200),
    [VADE_FARKI] decimal(28,8),
    [RISK] decimal(28,8),
    [AYLIK_SATIS_LIMITI] decimal(28,8),
    [GUNLUK_SATIS_LIMITI] decimal(28,8),
    [VADE] int,
    [TAKSIT_GUNU] int,
    [TAKSIT_KESIM_GUNU] int,
    [TAKSIT_SAYISI] int,
    [AKTIF] bit,
    [ALIS_YAPILIR] bit,
    [SATIS_YAPILIR] bit,
    [ODEME_YAPILIR] bit,
    [IADE_ALINIR] bit,
    [IADE_VERILIR] bit,
    [SIPARIS_ZORUNLU] bit,
    [TAKSITLI_SATIS_CARISI] bit,
    [TARIH] datetime,
    [POS_EKRANIDA_GOZUKUR] bit,
    [FRANCHISEE_MERKEZ] int,
    [FRANCHISEE_CARI] int,
    [FRANCHISEE_SATIS_FIYATI] decimal(28,8),
    [FRANCHISEE_PAKET_SATIS_FIYATI] decimal(28,8),
    [FRANCHISEE_SIPARIS_LOASYONU] int,
    [TAHSILAT_CARISI] int,
    [ISKONTO_ALIS] nvarchar(200),
    [AIDAT] int,
    [E_FATURA_TIPI] int,
    [VERGI_MUAFIYETI] int,
    [TEVKIF] nvarchar(200),
    [NAKLIYE_ODEME_TIPI] int,
    [URUN_PROMASYONUNDAN_YARALANIR] bit,
    [TOPLAM_PROMASYONLARINDAN_YARALANIR] bit,
    [DOVIZ_KUR_SECIMI] bit,
    [MAX_TAKSIT_SAYISI] int,
    [PESINAT_YUZDESI] decimal(28,8),
    [CARI_POS_FIS_NOTU] nvarchar(200),
    [TAPDK] int,
    [UNBOUNDWECART_ID] bigint
)
CREATE TABLE [dbo].[CARI_ADRES] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [CARI] bigint,
    [ILILCE] bigint,
    [ULKE] bigint,
    [GUN] bigint,
    [AD] nvarchar(200),
    [ADRES] nvarchar(200),
    [POSTA_KODU] nvarchar(200),
    [YETKILI] nvarchar(200),
    [ENLEM] nvarchar(200),
    [BOYLAM] nvarchar(200),
    [TELEFON] nvarchar(200),
    [TELEFON_CEP] nvarchar(200),
    [TELEFON_SMS] nvarchar(200),
    [FAX] nvarchar(200),
    [EMAIL] nvarchar(200),
    [ALIAS] nvarchar(200),
    [ACIKLAMA] nvarchar(200),
    [VARSAYILAN] bit,
    [POSTA_KUTUSU] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_GRUP] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [USTID] bigint,
    [STOK_FIYAT_AD] bigint,
    [VADE_SECENEKLERI] bigint,
    [AD] nvarchar(200),
    [ISKONTO] nvarchar(200),
    [VADE_FARKI] decimal(28,8),
    [RISK] decimal(28,8),
    [VADE] int,
    [TAKSIT_GUNU] int,
    [TAKSIT_KESIM_GUNU] int,
    [TAKSIT_SAYISI] int,
    [MAX_TAKSIT_SAYISI] int,
    [PESINAT_YUZDESI] int,
    [AKTIF] bit,
    [ALIS_YAPILIR] bit,
    [SATIS_YAPILIR] bit,
    [ODEME_YAPILIR] bit,
    [IADE_ALINIR] bit,
    [IADE_VERILIR] bit,
    [SIPARIS_ZORUNLU] bit,
    [POS_EKRANIDA_GOZUKUR] bit,
    [URUN_PROMASYONUNDAN_YARALANIR] bit,
    [TOPLAM_PROMASYONLARINDAN_YARALANIR] bit,
    [TAKSITLI_SATIS_CARISI] bit
)
CREATE TABLE [dbo].[CARI_OZEL_KOD_1] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_OZEL_KOD_2] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_OZEL_KOD_3] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_OZEL_KOD_4] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_OZEL_KOD_5] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_PERAKENDE] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [CARI] bigint,
    [KARTNO] nvarchar(200),
    [DOGUMGUNU] datetime,
    [EVLILIKGUNU] datetime
)
CREATE TABLE [dbo].[CARI_PERSONEL] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [PERSONEL_NO] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_TUR] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_TEMSILCI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[VADE_SECENEKLERI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[RISK_DAVRANISI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_TAKIP_SEKLI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[GUN] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CARI_YETKILILER] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [CARI] bigint,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[CINSIYET] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[MEDENI_HAL] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[MESLEK] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[KIMLIK_BILGILERI_KIMIN] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[KIMLIK_TURU] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[DOVIZ_AD] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200),
    [ACIKLAMA] nvarchar(200),
    [ALT_AD] nvarchar(200),
    [KASA_ID] nvarchar(200),
    [DOVIZ_AD] bigint
)
CREATE TABLE [dbo].[DOVIZ_KUR_SECIMI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[DOVIZ_KUR_SON] (
    [DOVIZ_AD] bigint,
    [SATIS] decimal(28,8)
)
CREATE TABLE [dbo].[FINANS] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [PROJE] bigint,
    [LOKASYON] bigint,
    [KASA_AD] bigint,
    [FIS] bigint,
    [BELGENO] nvarchar(200),
    [TARIH] datetime,
    [ISLEM_TARIHI] datetime,
    [MOBIL_MI] bit,
    [BAGLI_FINANS] int
)
CREATE TABLE [dbo].[FINANS_CEK] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [BANKA] bigint,
    [KASA_AD] bigint,
    [CARI_ID] bigint,
    [DOVIZ_AD] bigint,
    [SUBE] nvarchar(200),
    [HESAPNO] nvarchar(200),
    [SAHIBI] nvarchar(200),
    [CIRO] nvarchar(200),
    [CEK_NO] nvarchar(200),
    [KESIDE_YERI] nvarchar(200),
    [VERGI_NUMARASI] nvarchar(200),
    [TARIH] datetime,
    [TUTAR] decimal(28,8),
    [FINANS_CEK_TURU] int,
    [GUN] int,
    [CEK_TANITIM_NO] int,
    [MUSTERI_EVRAGI] bit,
    [MOBIL_MI] bit
)
CREATE TABLE [dbo].[FINANS_DETAY] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [FINANS] bigint,
    [DOVIZ_AD] bigint,
    [KART_BORCLU] bigint,
    [KART_ALACAKLI] bigint,
    [FIS] bigint,
    [FK_PERSONEL] bigint,
    [TAHSILID] bigint,
    [TUTAR] decimal(28,8),
    [KUR] decimal(28,8),
    [ACIKLAMA] nvarchar(400),
    [VADE_TARIHI] datetime,
    [ISLEM_TARIHI] datetime,
    [YENIDEN_TAKSIT] bit,
    [FINANS_ISLEM_TURU] int,
    [SECIM] int,
    [TAKSIT_SAYISI] int,
    [TARIH] datetime,
    [VADE] datetime
)
CREATE TABLE [dbo].[FINANS_SENET] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [KASA_AD] bigint,
    [CARI_ID] bigint,
    [DOVIZ_AD] bigint,
    [SAHIBI] nvarchar(200),
    [ADRES] nvarchar(200),
    [CIRO] nvarchar(200),
    [TC] nvarchar(200),
    [ACIKLAMA] nvarchar(200),
    [TARIH] datetime,
    [TUTAR] decimal(28,8),
    [FINANS_SENET_TURU] int,
    [GUN] int,
    [SENET_TANITIM_NO] int,
    [MUSTERI_EVRAGI] bit,
    [MOBIL_MI] bit
)
CREATE TABLE [dbo].[FIRMASABITLERI] (
    [AD] nvarchar(200),
    [STOK_FIYAT_AD_VARSAYILAN] bigint,
    [ILILCE] bigint,
    [VARSAYILANCARI] bigint,
    [DEVIR_MASRAF_KARTI] bigint,
    [ISKONTO_TANIMLARI_KULLANILIR] bit
)
CREATE TABLE [dbo].[FIS] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [LOKASYON] bigint,
    [KARSI_LOKASYON] bigint,
    [CARI] bigint,
    [CARI_ADRES] bigint,
    [GONDERIM_ADRESI] bigint,
    [PROJE] bigint,
    [DOVIZ_AD] bigint,
    [CARI_PERSONEL] bigint,
    [VADE_SECENEKLERI] bigint,
    [CARI_DOVIZ_AD] bigint,
    [CARI_TAKIP_SEKLI] bigint,
    [KARGO_CARISI] bigint,
    [FIS_OZEL_KOD_1] bigint,
    [FIS_OZEL_KOD_2] bigint,
    [FIS_OZEL_KOD_3] bigint,
    [FIS_OZEL_KOD_4] bigint,
    [FIS_OZEL_KOD_5] bigint,
    [DOVIZ_KUR_SECIMI] bigint,
    [FIS_TURU] int,
    [BELGENO] nvarchar(200),
    [ACIKLAMA] nvarchar(200),
    [FIS_ISKONTO_ORAN] nvarchar(200),
    [E_FATURA_GIDIS_KODU] nvarchar(200),
    [FIS_TARIHI] datetime,
    [ISLEM_TARIHI] datetime,
    [SEVK_TARIHI] datetime,
    [VADE] date,
    [YAZILDI] bit,
    [DOVIZ_KUR] decimal(28,8),
    [SATIR_TOPLAM] decimal(28,8),
    [SATIR_ISKONTO_TOPLAM] decimal(28,8),
    [FIS_ISKONTO_TOPLAM] decimal(28,8),
    [YUVARLAMA] decimal(28,8),
    [KDV_TOPLAM] decimal(28,8),
    [OTV_TOPLAM] decimal(28,8),
    [TEFKIFAT_TOPLAM] decimal(28,8),
    [GENELTOPLAM] decimal(28,8),
    [DURUM] int,
    [YAZAR_KASA_NO] nvarchar(200),
    [FIS_CARIYI_ETKILERMI] bit,
    [CARI_DOVIZ_KUR] decimal(28,8),
    [AKTIF] bit,
    [E_FATURA_GIDIS_ZAMANI] datetime,
    [SEVKIYAT_YAPILSIN] bit,
    [MOBIL_MI] bit,
    [MUSTERI_AD] nvarchar(200),
    [VERGI_DAIRESI] nvarchar(200),
    [INTERNET_ODEME_SEKLI] int,
    [INTERNET_ODEME_ACIKLAMASI] nvarchar(200),
    [ADRES] nvarchar(200),
    [EMAIL] nvarchar(200),
    [FIS_BASIM_TIPI] int,
    [ONAY_BEKLIYOR] bit,
    [VERGI_NUMARASI] nvarchar(200),
    [YAZAR_KASA_FIS_NO] nvarchar(200),
    [FRANCHISEE_GONDERIM] bit,
    [FRANCHISEE_ALDI] bit,
    [FIS_SEZON] int,
    [MARKET_KASA_TERAZI_MARKALARI] int,
    [BAGKUR_ORAN] decimal(28,8),
    [BAGKUR_TUTAR] decimal(28,8),
    [STOPAJ_ORAN] decimal(28,8),
    [STOPAJ_TUTAR] decimal(28,8),
    [BORSA_ORAN] decimal(28,8),
    [BORSA_TUTAR] decimal(28,8),
    [MERA_ORAN] decimal(28,8),
    [MERA_TUTAR] decimal(28,8),
    [TEVKIF] nvarchar(200),
    [BELGE_YETKILISI] nvarchar(200),
    [EMAIL_GONDERILDI] bit,
    [NAKLIYE_ODEME_TIPI] int,
    [SEVK_SEKLI] int,
    [ARTTIRIM] decimal(28,8),
    [IHRACAT_GONDERIM_SEKLI] int,
    [IHRACAT_TESLIM_SEKLI] int,
    [VERGI_MUAFIYET_KODU] int,
    [E_FATURA_KABUL_DURUMU] int
)
CREATE TABLE [dbo].[FIS_DETAY] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [FIS] bigint,
    [LOKASYON] bigint,
    [STOK] bigint,
    [STOK_CINSI] bigint,
    [STOK_BIRIM] bigint,
    [DOVIZ_AD] bigint,
    [FK_PERSONEL] bigint,
    [RECETE] bigint,
    [BAGLI_SATIR] bigint,
    [MASA] bigint,
    [AMBALAJ_BIRIM] bigint,
    [FK_VERGI_MUAFIYET_KODU] bigint,
    [FK_STOK_TEVKIF_LESTE] bigint,
    [FIS_TURU] int,
    [BARKOD] nvarchar(200),
    [KOLI_BARKODU] nvarchar(200),
    [ISKONTO] nvarchar(200),
    [JOKER] nvarchar(200),
    [PARTINO] nvarchar(200),
    [ACIKLAMA] nvarchar(200),
    [KOD] nvarchar(200),
    [GTIPNO] nvarchar(200),
    [MIKTAR_FIS] decimal(28,8),
    [MIKTAR_GIRIS] decimal(28,8),
    [MIKTAR_CIKIS] decimal(28,8),
    [FIYAT] decimal(28,8),
    [DAHIL_FIYAT] decimal(28,8),
    [TUTAR] decimal(28,8),
    [DAHIL_TUTAR] decimal(28,8),
    [CARPAN] decimal(28,8),
    [KUR] decimal(28,8),
    [KDV_TOPTAN] decimal(28,8),
    [ISKONTO_HESAP] decimal(28,8),
    [OTV_ORAN] decimal(28,8),
    [OTV_TUTAR] decimal(28,8),
    [TOPLAM_OTV] decimal(28,8),
    [TOPLAM_KDV] decimal(28,8),
    [TOPLAM_KDV_MATRAHI] decimal(28,8),
    [TOPLAM_TEVKIF] decimal(28,8),
    [BELGE_TARIHINDEKI_SON_ALIS_FIYATI] decimal(28,8),
    [HK_MIKTAR_FIS] decimal(28,8),
    [HESAPLANAN_FIYAT] decimal(28,8),
    [FIS_TARIHI] datetime,
    [FATRALANDIRILMIS_IRSALIYEMI] bit,
    [KAB] int,
    [MIKTAR_BEDELSIZ] decimal(28,8),
    [ANLASMA_FIYAT] decimal(28,8),
    [TEVKIF] nvarchar(200),
    [PUAN] decimal(28,8),
    [FIYAT_FARKI] decimal(28,8),
    [SERINO_ZORUNLU] bit,
    [SATIR] int,
    [YEREL_KARSI_FIYAT] decimal(28,8),
    [URETILENMI] bit,
    [TOPLAM_SATIR_ISKONTOSU] decimal(28,8),
    [TOPLAM_FIS_ISKONTOSU] decimal(28,8),
    [PRIM] decimal(28,8),
    [FIS_DETAY_SATIR_TURU] int,
    [LISTE_FIYATI] decimal(28,8),
    [RECETE_MALIYET_ORANI] decimal(28,8),
    [PARTINO_ZORUNLU] bit,
    [YEREL_FIYAT] decimal(28,8),
    [ISLENDI] bit,
    [AMBALAJ_MIKTAR] decimal(28,8),
    [AMBALAJ_CARPAN] decimal(28,8),
    [POS_PROMASYON] int,
    [POS_PROMASYON_TOPLAM] decimal(28,8)
)
CREATE TABLE [dbo].[FIS_OZEL_KOD_1] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[FIS_TURU] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200),
    [GIRIS] bit
)
CREATE TABLE [dbo].[FK_ETIKET_BIRIM_ADI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[ILILCE] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [USTID] bigint,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[ISKONTOLAR] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [TR_CARI_GRUP] bigint,
    [CARI_ISKONTO_GRUBU] bigint,
    [CARI] bigint,
    [TR_STOK_GRUP] bigint,
    [STOK_ISKONTO_GRUBU] bigint,
    [STOK_MARKA] bigint,
    [STOK] bigint,
    [STOK_FIYAT_AD] bigint,
    [BELGE_YONU] int,
    [BASLANGIC_TARIHI] datetime,
    [BITIS_TARIHI] datetime,
    [ISKONTO] nvarchar(200),
    [PASIF] bit,
    [MIN] int,
    [MAX] int,
    [ISKONTO_ALIS] nvarchar(200)
)
CREATE TABLE [dbo].[ISTIHBARAT] (
    [ID] bigint,
    [AD] nvarchar(max)
)
CREATE TABLE [dbo].[KART_ACIKLAMA] (
    [ID] bigint,
    [AD] nvarchar(max),
    [TARIH] datetime
)
CREATE TABLE [dbo].[KASA_AD] (
    [ID] bigint NOT NULL PRIMARY KEY
)
CREATE TABLE [dbo].[KIMLIK_BILGILERI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [CARI] bigint,
    [KIMLIK_BILGILERI_KIMIN] bigint,
    [ULKE] bigint,
    [KIMLIK_TURU] bigint,
    [ILILCE] bigint,
    [CINSIYET] bigint,
    [MEDENI_HAL] bigint,
    [MESLEK] bigint,
    [AD] nvarchar(200),
    [SOYAD] nvarchar(200),
    [KIMLIK_NO] nvarchar(200),
    [BABA_ADI] nvarchar(200),
    [ANA_ADI] nvarchar(200),
    [DOGUM_YERI] nvarchar(200),
    [UYRUK] nvarchar(200),
    [KIMLIK_SERINO] nvarchar(200),
    [MAHALLE] nvarchar(200),
    [CILTNO] nvarchar(200),
    [AILE_SIRA_NO] nvarchar(200),
    [SIRA_NO] nvarchar(200),
    [VERILDIGI_YER] nvarchar(200),
    [VERILIS_NEDENI] nvarchar(200),
    [TELEFON_EV] nvarchar(200),
    [TELEFON_CEP] nvarchar(200),
    [TELEFON_IS] nvarchar(200),
    [ARAC_PLACASI] nvarchar(200),
    [ADRES_EV] nvarchar(200),
    [ADRES_IS] nvarchar(200),
    [DOGUM_TARIHI] datetime,
    [VERILIS_TARIHI] datetime,
    [AYLIK_GELIR] decimal(28,8),
    [IL] nvarchar(200),
    [ILCE] nvarchar(200),
    [VERILDIGI_TARIH] datetime,
    [ARAC_PLAKASI] nvarchar(200)
)
CREATE TABLE [dbo].[LOKASYON] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [USTID] bigint,
    [ILILCE] bigint,
    [STOK_FIYAT_AD] bigint,
    [LOKASYON_TURU] bigint,
    [AD] nvarchar(200),
    [ADRES] nvarchar(200),
    [BOYLAM] nvarchar(200),
    [ENLEM] nvarchar(200),
    [EMAIL_ADRES] nvarchar(200),
    [EMAIL_HOST] nvarchar(200),
    [EMAIL_USER] nvarchar(200),
    [EMAIL_PASSWORD] nvarchar(200),
    [ZMAIL] nvarchar(200),
    [SIPARIS_LOKASYONU_MU] bit,
    [FIZIKI_MI] bit,
    [SICAK_SATISA_ACIK] bit,
    [ALISA_ACIK] bit,
    [SATISA_ACIK] bit,
    [AKTIF] bit,
    [MEKEZI_PAKET_ALIR] bit,
    [SSL] bit,
    [EMAIL_PORTNO] int,
    [POS_MUTFAK_YAZICI_PC] int,
    [MERKEZI_PAKET_PC] int,
    [STOK_SEVIYE_UYARISI] int,
    [YS_RESTAURANTLIST] int
)
CREATE TABLE [dbo].[PERSONEL] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[PROJE] (
    [ID] bigint NOT NULL PRIMARY KEY
)
CREATE TABLE [dbo].[PUAN] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [CARI] bigint,
    [FIS] bigint,
    [KAZANILAN] decimal(28,8),
    [HARCANAN] decimal(28,8),
    [POS_GECICI] int,
    [KOD] nvarchar(200)
)
CREATE TABLE [dbo].[RECETE] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [STOK] bigint,
    [STOK_BIRIM] bigint,
    [STOK_BARKOD] bigint,
    [DOVIZ_AD] bigint,
    [CARI] bigint,
    [KOD] nvarchar(200),
    [ACIKLAMA] nvarchar(200),
    [MIKTAR] decimal(28,8),
    [TARIH] datetime,
    [ISLEM_TARIHI] datetime,
    [AKTIF] bit,
    [RECETE_TIPI] int,
    [GIRIS_CIKIS_URETIM_LOKASYONUNDAN] bit,
    [HK_MIKTAR_FIS] decimal(28,8),
    [URETIM_SURESI] int,
    [URETIM_MAKINASI] int,
    [MAKINA_SAAT_UCRET] decimal(28,8),
    [CALISACAK_ISCI_SAYISI] int,
    [ISCI_SAAT_UCRET] decimal(28,8),
    [MAKINA_UCRETI_MASRAF_KARTI] decimal(28,8),
    [ISCILIK_UCRETI_MASFAF_KARTI] decimal(28,8),
    [MALIYETLER_ELLE_GIRILIR] bit
)
CREATE TABLE [dbo].[RECETE_DETAY] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [LOKASYON] bigint,
    [RECETE] bigint,
    [STOK] bigint,
    [STOK_BIRIM] bigint,
    [BARKOD] nvarchar(200),
    [KOD] nvarchar(200),
    [MIKTAR] decimal(28,8),
    [RECETE_GIRDI_CIKTI] int,
    [RECETE_MIKTAR_TURU] decimal(28,8),
    [FIRE] decimal(28,8),
    [MALIYET_ORANI] decimal(28,8),
    [HK_MIKTAR_FIS] decimal(28,8),
    [KAB] int
)
CREATE TABLE [dbo].[RESIM] (
    [IDX] bigint NOT NULL PRIMARY KEY,
    [ID] bigint,
    [RESIM] image,
    [SIRA] int,
    [TARIH] datetime,
    [UZANTI] nvarchar(5),
    [JPG] nvarchar(200)
)
CREATE TABLE [dbo].[SEQUNCES_DEGISIKLIK] (
    [KOD_PC] int,
    [SEQUNCES] bigint,
    [KULLANICI] int,
    [ISLEM] int,
    [TARIH] datetime,
    [TABLO] nvarchar(100),
    [ALAN] nvarchar(100)
)
CREATE TABLE [dbo].[SERI_NO] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [STOK] bigint,
    [FIS] bigint,
    [FIS_DETAY] bigint,
    [PASIF_YAPAN_FIS] bigint,
    [SERI_NO] nvarchar(200),
    [GARANTI_SURESI] int,
    [SATIR] int,
    [SAYIM_MI] bit
)
CREATE TABLE [dbo].[STOK] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [STOK_GRUP] bigint,
    [STOK_CINSI] bigint,
    [STOK_VERGI] bigint,
    [STOK_MARKA] bigint,
    [SON_DOVIZ] bigint,
    [STOK_OTV_LISTE] bigint,
    [STOK_TEVKIF_LESTE] bigint,
    [ULKE] bigint,
    [STOK_OZEL_KOD_1] bigint,
    [STOK_OZEL_KOD_2] bigint,
    [STOK_OZEL_KOD_3] bigint,
    [STOK_OZEL_KOD_4] bigint,
    [STOK_OZEL_KOD_5] bigint,
    [STOK_OZEL_KOD_6] bigint,
    [STOK_OZEL_KOD_7] bigint,
    [STOK_OZEL_KOD_8] bigint,
    [STOK_OZEL_KOD_9] bigint,
    [STOK_BEDEN_GRUBU] bigint,
    [CARI] bigint,
    [STOK_ISKONTO_GRUBU] bigint,
    [KOD] nvarchar(200),
    [AD] nvarchar(200),
    [ISKONTO] nvarchar(200),
    [ISKONTO_ALIS] nvarchar(200),
    [RENK] nvarchar(200),
    [KARMARJI] decimal(28,8),
    [SON_DOVIZ_FIYAT] decimal(28,8),
    [SON_ALIS_FIYAT] decimal(28,8),
    [SON_KUR] decimal(28,8),
    [OTV_ORAN] decimal(28,8),
    [OTV_TUTAR] decimal(28,8),
    [PRIM] decimal(28,8),
    [PUAN] decimal(28,8),
    [PUAN_YUZDE] int,
    [RAF_OMRU] int,
    [GARANTI_SURESI] int,
    [AKTIF] bit,
    [SERINO_ZORUNLU] bit,
    [PARTINO_ZORUNLU] bit,
    [SON_ALIS_TARIHI] datetime,
    [SIRA] int,
    [TEVKIF] nvarchar(200),
    [ISKONTO_TUTAR] decimal(28,8),
    [YAZICI] int,
    [YAZICI_2] int,
    [YAZICI_3] int,
    [KISAYOL] bit,
    [WEBDEYAYINLANIRMI] bit,
    [PROMASYON_DISI] bit,
    [PISIRME_SURESI] int,
    [KALORI] decimal(28,8),
    [POSTA_TUTAR_SUREDEN_HESAPLANIR] bit,
    [MARS] bit,
    [RESIM_POSTA_GOZUKURMU] bit,
    [FRANCHISEE_KULLANIR] bit,
    [IKRAM_EDILEMEZ] bit,
    [SICAK_ALIS_URUNU] bit,
    [GARSONIYE] bit,
    [UNBOUNDWECART_ID] bigint
)
CREATE TABLE [dbo].[STOK_BARKOD] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [STOK_STOK_BIRIM] bigint,
    [STOK_RENK] bigint,
    [STOK_BEDEN] bigint,
    [STOK_DROP] bigint,
    [STOK_BARKOD_GRUP] bigint,
    [BARKOD] nvarchar(200),
    [IC_BARKOD] nvarchar(200),
    [AD] nvarchar(200),
    [MIKTAR] int,
    [KISAYOL] bit,
    [AKTIF] bit,
    [TERAZI_SIRA_NO] nvarchar(200),
    [UNBOUNDFIS_SEZON] int,
    [UNBOUNDPOS_SIRA] int
)
CREATE TABLE [dbo].[STOK_BARKOD_GRUP] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_BEDEN] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_DROP] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_BEDEN_GRUBU] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_CINSI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OTV_LISTE] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200),
    [KOD] nvarchar(200),
    [KISALTMA] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_TEVKIF_LESTE] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200),
    [KOD] nvarchar(200),
    [ORAN] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_BIRIM] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [FK_STOK_BRIM_EFATURA] bigint,
    [AD] nvarchar(200),
    [CARPAN] decimal(28,8),
    [AGIRLIK] decimal(28,8),
    [HACIM] decimal(28,8),
    [NOKTALI] bit,
    [KARKAS_BIRIM] bit
)
CREATE TABLE [dbo].[STOK_FIYAT_AD] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200),
    [KDV_DAHILMI] bit
)
CREATE TABLE [dbo].[STOK_GRUP] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [USTID] bigint,
    [STOK_VERGI] bigint,
    [STOK_TEVKIF_LESTE] bigint,
    [STOK_OTV_LISTE] bigint,
    [STOK_BIRIM] bigint,
    [STOK_BEDEN_GRUBU] bigint,
    [AD] nvarchar(200),
    [RENK] nvarchar(200),
    [KOD_BASLANGICI] nvarchar(200),
    [ISKONTO] nvarchar(200),
    [ISKONTO_ALIS] nvarchar(200),
    [KARMARJI] decimal(28,8),
    [PRIM] decimal(28,8),
    [PUAN] decimal(28,8),
    [YAZICI] int,
    [YAZICI_2] int,
    [YAZICI_3] int,
    [SIRA] int,
    [PUAN_YUZDE] int,
    [SERINO_ZORUNLU] bit,
    [KISAYOL] bit,
    [AKTIF] bit,
    [WEBDEYAYINLANIRMI] bit,
    [PROMASYON_DISI] bit,
    [RESIM_POSTA_GOZUKURMU] bit,
    [GARSONIYE] bit
)
CREATE TABLE [dbo].[STOK_ISKONTO_GRUBU] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_MARKA] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_1] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_2] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_3] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_4] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_5] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_6] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_7] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_8] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_OZEL_KOD_9] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_RENK] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200),
    [RENK_KODU] nvarchar(200)
)
CREATE TABLE [dbo].[STOK_STOK_BIRIM] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [STOK] bigint,
    [STOK_BIRIM] bigint,
    [FK_ETIKET_BIRIM_ADI] bigint,
    [CARPAN] decimal(28,8),
    [AGIRLIK] decimal(28,8),
    [HACIM] decimal(28,8),
    [EN] decimal(28,8),
    [BOY] decimal(28,8),
    [YUKSEKLIK] decimal(28,8),
    [FK_ETIKET_BOLENI] decimal(28,8),
    [VARSAYILAN] bit,
    [VARSAYILAN_AMBALAJ] bit,
    [SIPARIS_CARPANI] decimal(28,8),
    [BIRIM_KISI] int,
    [FK_YAZICI] int
)
CREATE TABLE [dbo].[STOK_STOK_BIRIM_FIYAT] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [STOK_STOK_BIRIM] bigint,
    [DOVIZ_AD] bigint,
    [STOK_FIYAT_AD] bigint,
    [FIYAT] decimal(28,8),
    [KDV_DAHILMI] bit,
    [FIYATI] decimal(28,8)
)
CREATE TABLE [dbo].[STOK_VERGI] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200),
    [KDV_PAREKENDE] decimal(28,8),
    [KDV_TOPTAN] decimal(28,8),
    [KASA_DEPARTMAN_NO] int,
    [STOK_KDV_SIRA] int
)
CREATE TABLE [dbo].[TAKSIT] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [FINANS] bigint,
    [FINANS_DETAY] bigint,
    [FIS] bigint,
    [HANGI_YENIDEN_KAPATTI] bigint,
    [KART] bigint,
    [PERSONEL] bigint,
    [VADE_TARIHI] datetime,
    [ISLEM_TARIHI] datetime,
    [TUTAR] decimal(28,8),
    [YON] int,
    [AD] nvarchar(200),
    [YENIDEN] int,
    [ACIKLAMA] nvarchar(200)
)
CREATE TABLE [dbo].[ULKE] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [KOD] nvarchar(200),
    [AD] nvarchar(200)
)

CREATE TABLE [dbo].[LOKASYON_TURU] (
    [ID] bigint NOT NULL PRIMARY KEY,
    [AD] nvarchar(200)
)

CREATE SEQUENCE [dbo].[ID] AS bigint START WITH 1000000
GO

CREATE VIEW [dbo].[DOVIZ_KUR_SON_V] AS SELECT D.ID AS DOVIZ_AD, ISNULL(K.SATIS, 1) AS SATIS FROM DOVIZ_AD D LEFT JOIN DOVIZ_KUR_SON K ON K.DOVIZ_AD = D.ID
GO
CREATE VIEW [dbo].[ILILCE_W] AS SELECT I.ID, I.AD + ' / ' + S.AD AS AD FROM ILILCE I INNER JOIN ILILCE S ON S.ID = I.USTID
GO
CREATE VIEW [dbo].[RP_ILILCE] AS SELECT I.ID, S.AD AS SEHIR, I.AD AS ILCE FROM ILILCE I INNER JOIN ILILCE S ON S.ID = I.USTID
GO

-- Rows an ERP holds from its setup.
INSERT INTO FIRMASABITLERI (AD, STOK_FIYAT_AD_VARSAYILAN, ILILCE, VARSAYILANCARI, DEVIR_MASRAF_KARTI, ISKONTO_TANIMLARI_KULLANILIR) VALUES (N'ÖRNEK TİCARET A.Ş.', 1016, 807, 437809, 75995, 0)
INSERT INTO DOVIZ_AD (ID, AD) VALUES (1, 'TRY'), (2, 'USD'), (3, 'EUR')
INSERT INTO DOVIZ_KUR_SON (DOVIZ_AD, SATIS) VALUES (1, 1), (2, 34.25), (3, 36.80)
INSERT INTO DOVIZ_KUR_SECIMI (ID, AD) VALUES (1, N'Döviz Satış'), (2, N'Döviz Alış')
INSERT INTO ILILCE (ID, USTID, AD) VALUES (34, 0, N'İSTANBUL'), (6, 0, N'ANKARA'), (35, 0, N'İZMİR'),
    (807, 34, N'KADIKÖY'), (808, 34, N'ÜSKÜDAR'), (809, 34, N'BEŞİKTAŞ'), (810, 6, N'ÇANKAYA'), (811, 6, N'ANKARA MERKEZ'), (812, 35, N'KONAK'), (813, 35, N'İZMİR MERKEZ')
INSERT INTO ULKE (ID, KOD, AD) VALUES (1, 'TR', N'Türkiye')
INSERT INTO LOKASYON_TURU (ID, AD) VALUES (1007, N'Mağaza')
INSERT INTO LOKASYON (ID, USTID, AD, ILILCE, STOK_FIYAT_AD, LOKASYON_TURU, AKTIF, FIZIKI_MI, ALISA_ACIK, SATISA_ACIK) VALUES (75919, 0, N'MERKEZ', 807, 1016, 1007, 1, 1, 1, 1)
INSERT INTO PROJE (ID) VALUES (75916)
INSERT INTO KASA_AD (ID) VALUES (75923)
INSERT INTO PERSONEL (ID, AD) VALUES (1, N'Merkez Personel')
INSERT INTO STOK_FIYAT_AD (ID, AD, KDV_DAHILMI) VALUES (1016, N'Satış Fiyatı', 1), (1017, N'Alış Fiyatı', 0)
INSERT INTO STOK_BIRIM (ID, AD, CARPAN, NOKTALI, KARKAS_BIRIM) VALUES (1012, 'Adet', 1, 0, 0), (1013, 'Kg', 1, 1, 0)
INSERT INTO STOK_VERGI (ID, AD, KDV_PAREKENDE, KDV_TOPTAN, KASA_DEPARTMAN_NO, STOK_KDV_SIRA) VALUES (1021, 'KDV %18', 18, 18, 0, 1), (1022, 'KDV %8', 8, 8, 0, 1), (1023, 'KDV %1', 1, 1, 0, 1), (1024, 'KDV %20', 20, 20, 0, 1)
INSERT INTO STOK_CINSI (ID, AD) VALUES (1, N'Ticari Mal'), (2, N'Hizmet')
INSERT INTO STOK_GRUP (ID, USTID, AD, AKTIF) VALUES (1, 0, N'GENEL', 1)
INSERT INTO STOK_OTV_LISTE (ID, AD) VALUES (1, N'ÖTV Yok')
INSERT INTO STOK_TEVKIF_LESTE (ID, AD) VALUES (1, N'Tevkifat Yok')
INSERT INTO STOK_BEDEN_GRUBU (ID, AD) VALUES (1, N'Standart')
INSERT INTO FK_ETIKET_BIRIM_ADI (ID, AD) VALUES (1, 'Adet')
INSERT INTO CARI_TUR (ID, AD) VALUES (1, N'Müşteri'), (2, N'Satıcı'), (3, N'Müşteri ve Satıcı'), (4, N'Masraf')
INSERT INTO CARI_GRUP (ID, USTID, AD, AKTIF, STOK_FIYAT_AD) VALUES (75895, 0, N'GENEL', 1, 1016)
INSERT INTO CARI_TEMSILCI (ID, AD) VALUES (1, N'Merkez')
INSERT INTO VADE_SECENEKLERI (ID, AD) VALUES (1, N' Karttaki vade günü '), (2, N'Ay sonu')
INSERT INTO RISK_DAVRANISI (ID, AD) VALUES (1, N'Dikkate alma'), (2, N'Uyar'), (3, N'Durdur')
INSERT INTO CARI_TAKIP_SEKLI (ID, AD) VALUES (1, N'Caride seçili döviz'), (2, N'Fiş dövizi')
INSERT INTO GUN (ID, AD) VALUES (1, N'Pazartesi'), (2, N'Salı'), (3, N'Çarşamba'), (4, N'Perşembe'), (5, N'Cuma'), (6, N'Cumartesi'), (7, N'Pazar')
INSERT INTO CINSIYET (ID, AD) VALUES (1, N'Erkek'), (2, N'Kadın')
INSERT INTO MEDENI_HAL (ID, AD) VALUES (1, N'Evli'), (2, N'Bekar')
INSERT INTO MESLEK (ID, AD) VALUES (1, N'Serbest Meslek')
INSERT INTO KIMLIK_BILGILERI_KIMIN (ID, AD) VALUES (1, N'Carinin'), (2, N'Kefil')
INSERT INTO KIMLIK_TURU (ID, AD) VALUES (1, N'TC Kimlik belgesi'), (2, N'Pasaport')
INSERT INTO FIS_TURU (ID, AD, GIRIS) VALUES (1, N'Alış Faturası', 1), (2, N'Satış Faturası', 0), (3, N'Alış İade Faturası', 0), (4, N'Satış İade Faturası', 1), (19, N'Stok Giriş Fişi', 1), (20, N'Stok Çıkış Fişi', 0), (35, N'Perakende Satış Faturası', 0)
INSERT INTO CARI (ID, CARI_TUR, KOD, AD, CARI_GRUP, USTID, DOVIZ_AD, STOK_FIYAT_AD, AKTIF) VALUES (75995, 4, N'DEVİR', N'DEVİR MASRAF KARTI', 75895, 0, 1, 1016, 1), (437809, 1, N'PERAKENDE', N'PERAKENDE MÜŞTERİ', 75895, 0, 1, 1016, 1)

-- The inventory state choices of the stock exports: code (int) and text.
CREATE TABLE [dbo].[RPF_ENVANTER_DURUM] (
    [ID] int NOT NULL PRIMARY KEY,
    [AD] nvarchar(100)
)
INSERT INTO RPF_ENVANTER_DURUM (ID, AD) VALUES (1, N'Stoğu Olanlar (> 0)'), (2, N'Eksiye Düşenler (< 0)'), (3, N'Stoğu Olmayanlar (= 0)'), (4, N'Hareketi Olanlar (<> 0)')
