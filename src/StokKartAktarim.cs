/*
 * Imports stock cards from a grid-bound DataTable into the stock tables, including STOK, unit
 * links, barcodes, unit prices and discount rows. The constructor builds a catalogue of Alanlar
 * field descriptors, sets their flags, and fixes the order of AlanListesi, which every later pass
 * walks. It also registers four checkbox parameters and a menu that appends extra numbered unit
 * sets through BirimEkle. AktarimBaslat runs Aktar, which validates required fields and then, for
 * each row, resolves the group chain, writes the STOK row through KaydetTablo, and attaches the
 * "V" unit and each numbered unit with their barcodes and prices. A separate path, Aktar_Hizli,
 * creates a timestamped table through TabloOlustur and bulk-inserts raw row values in batches of
 * ten. birimAdet, HaricAlanlar and Ondegerler are instance state shared between the menu handler
 * and both import passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ErpImport.Sablonlar;
using System.Data;
using System.Text;

namespace ErpImport
{
    /// <summary>
    /// Members used here but not declared, such as AlanListesi, Parametreler, EkMenu, EklenenMenu,
    /// SatirNo, OSatirNo, AlanBul, DegerGetir, HataYaz and KaydetTablo, come from the Sablon base
    /// class.
    /// </summary>
    class StokKartAktarim : Sablon
    {
        /// <summary>
        /// Error counter for the current pass. Aktar and HizliAktar_TabloyaYaz reset it to 0, and
        /// any nonzero value skips the whole import body.
        /// </summary>
        private short HataSay;
        /// <summary>
        /// Number of extra unit sets created by BirimEkle. 0 means only the "V" set exists. Aktar
        /// loops over prefixes 1..birimAdet, and barkodVarmi loops over 0..birimAdet, treating 0 as
        /// "V".
        /// </summary>
        private short birimAdet;
        /// <summary>
        /// Setting this directly adds no fields to AlanListesi. A value above the number of
        /// BirimEkle calls therefore makes the import passes look up prefixes for which no fields
        /// were created.
        /// </summary>
        public short BirimAdet
        {
            get
            {
                return birimAdet;
            }
            set
            {
                birimAdet = value;
            }
        }
        /// <summary>
        /// Passed as the fifth argument of KaydetTablo when the STOK row is written. It receives
        /// stokGrup1–3 on every Aktar call and all nine fields of each unit set added by BirimEkle.
        /// </summary>
        private List<Alanlar> HaricAlanlar = new List<Alanlar>();
        /// <summary>
        /// Passed as the fourth argument of KaydetTablo. It holds stokGrup0, whose Varsayilan Aktar
        /// overwrites with the resolved group id before each row is saved.
        /// </summary>
        private List<Alanlar> Ondegerler = new List<Alanlar>();

        #region SABITLER
        
        /// <summary>
        /// Display text of this import.
        /// </summary>
        internal string text = "Stok Kart Aktarımı";
        /// <summary>
        /// Each descriptor is built from its Etiket label first, which is the string that AlanBul
        /// lookups such as "V.Barkod" match. AlanTablo is the fourth argument and GrupAdi is the
        /// last, which EkMenuBirimMenu filters on. TabloOlustur also reads AlanAdi, AlanTipi,
        /// AlanBoyu, Ondalik and Zorunlu from these.
        /// </summary>
        internal Alanlar stokId = new Alanlar("StokId", "ID", false, "STOK", "bigint", 0, 0, "STOK", "", "Genel");
        /// <summary>
        /// kod.AlanTablo is "STOK", and Aktar uses it as the code prefix when it searches for codes
        /// shaped like "STOK-n".
        /// </summary>
        internal Alanlar kod = new Alanlar("StokKodu", "KOD", true, "STOK", "nvarchar", 100, 0, "+", "+|null", "Genel"); 
        internal Alanlar ad = new Alanlar("StokAdı", "AD", true, "STOK", "nvarchar", 200, 0, "", "", "Genel");
        /// <summary>
        /// stokGrup0..3 form a parent chain through BagliAlan. StokGrupKaydet resolves each level
        /// under the id of the level before it.
        /// </summary>
        internal Alanlar stokGrup0 = new Alanlar("StokGrubu", "STOK_GRUP", true, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        internal Alanlar stokGrup1 = new Alanlar("StokGrubu 1", "STOK_GRUP", false, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        internal Alanlar stokGrup2 = new Alanlar("StokGrubu 2", "STOK_GRUP", false, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        internal Alanlar stokGrup3 = new Alanlar("StokGrubu 3", "STOK_GRUP", false, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        internal Alanlar stokCinsi = new Alanlar("StokCinsi", "STOK_CINSI", true, "STOK", "bigint", 0, 0, "", "STOK_CINSI", "Genel");
        internal Alanlar stokVergi = new Alanlar("StokVergi", "STOK_VERGI", true, "STOK", "bigint", 0, 0, "KDV %18", "STOK_VERGI", "Genel");
        internal Alanlar stokMarka = new Alanlar("StokMarka", "STOK_MARKA", false, "STOK", "bigint", 0, 0, "", "STOK_MARKA", "Genel");
        /// <summary>
        /// The last two text arguments give the default and the "Aktif|Pasif" choice pair for the
        /// bit column.
        /// </summary>
        internal Alanlar aktif = new Alanlar("StokAktif", "AKTIF", true, "STOK", "bit", 0, 0, "Aktif", "Aktif|Pasif", "Genel");
        /// <summary>
        /// Fields labelled "V." make up the main unit set. StokBirimKaydet, BirimBarkodKaydet and
        /// FiyatKaydet find them by prefix "V" through AlanBul, exactly as they find the sets
        /// numbered 1, 2 and so on.
        /// </summary>
        internal Alanlar VBirimAd = new Alanlar("V.BirimAdı", "STOK_BIRIM", true, "STOK_STOK_BIRIM", "bigint", 0, 0, "Adet", "STOK_BIRIM", "Genel");
        /// <summary>
        /// Marked required but hidden. Both validation loops exempt it by its Etiket, and
        /// StokBirimKaydet falls back to a multiplier of 1 when the value does not parse.
        /// </summary>
        internal Alanlar VBirimCarpan = new Alanlar("V.BirimÇarpan", "CARPAN", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "1", "", "Genel");
        /// <summary>
        /// BirAdet is cleared in the constructor. Barcode handling iterates every grid column in
        /// Kolon, and only the first column may receive a generated barcode.
        /// </summary>
        internal Alanlar VBirimBarkod = new Alanlar("V.Barkod", "BARKOD", false, "STOK_BARKOD", "nvarchar", 50, 0, "", "", "Genel");
        internal Alanlar VBirimFiyatAd = new Alanlar("V.BirimFiyatAdı", "STOK_FIYAT_AD", false, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, "", "STOK_FIYAT_AD", "Genel");
        internal Alanlar VBirimFiyat = new Alanlar("V.BirimFiyat", "FIYAT", false, "STOK_STOK_BIRIM_FIYAT", "decimal", 18, 8, "", "", "Genel");
        /// <summary>
        /// FiyatKaydet treats the value "1" or "Dahil" as tax-included. Any other value means
        /// excluded.
        /// </summary>
        internal Alanlar VBirimFiyatKdvDahil = new Alanlar("V.BirimFiyatKdvDahil", "KDV_DAHILMI", true, "STOK_STOK_BIRIM_FIYAT", "bit", 0, 0, "Dahil", "Dahil|Hariç", "Genel");
        /// <summary>
        /// Unlike the other unit fields, its AlanTablo is DOVIZ_AD. FiyatKaydet falls back to "1"
        /// only when AlanBul does not find this field.
        /// </summary>
        internal Alanlar VBirimFiyatDoviz = new Alanlar("V.BirimFiyatDöviz", "DOVIZ_AD", true, "DOVIZ_AD", "bigint", 0, 0, "1", "DOVIZ_AD", "Genel");
        internal Alanlar VBirimEtiket = new Alanlar("V.EtiketBirim", "FK_ETIKET_BIRIM_ADI", false, "STOK_STOK_BIRIM", "bigint", 0, 0, "", "STOK_BIRIM", "Genel");
        internal Alanlar VBirimEtiketBolen = new Alanlar("V.EtiketBölen", "FK_ETIKET_BOLENI", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "1", "", "Genel");

        /// <summary>
        /// Column SON_DOVIZ_FIYAT. DecimalCevrimYok is set on it in the constructor, and its value
        /// is one factor of the computed sonAlisFiyatDoviz.
        /// </summary>
        internal Alanlar sonAlisFiyat = new Alanlar("SonAlışFiyat", "SON_DOVIZ_FIYAT", false, "STOK", "decimal", 18,8, "0", "", "Genel");
        /// <summary>
        /// Hidden field for column SON_ALIS_FIYAT. Aktar fills its Varsayilan per row with rate ×
        /// price before KaydetTablo runs.
        /// </summary>
        internal Alanlar sonAlisFiyatDoviz = new Alanlar("SonAlışFiyatDöviz", "SON_ALIS_FIYAT", false, "STOK", "decimal", 18, 8, "0", "", "Genel");
        /// <summary>
        /// Several defaults here are the literal text "null" rather than an empty value.
        /// </summary>
        internal Alanlar sonAlisTarih = new Alanlar("SonAlışTarih", "SON_ALIS_TARIHI", false, "STOK", "datetime", 0, 0, "null", "", "Genel");
        internal Alanlar sonAlisDoviz = new Alanlar("SonAlışDöviz", "SON_DOVIZ", false, "STOK", "bigint", 0, 0, "TRY", "DOVIZ_AD", "Genel");
        internal Alanlar sonAlisKur = new Alanlar("SonAlışKur", "SON_KUR", false, "STOK", "decimal", 18, 8, "null", "", "Genel");
        internal Alanlar stokOtvListe = new Alanlar("ÖtvListe", "STOK_OTV_LISTE", false, "STOK", "bigint", 0, 0, "", "STOK_OTV_LISTE", "Vergi");
        internal Alanlar stokOtvOran = new Alanlar("ÖtvOranı", "OTV_ORAN", false, "STOK", "decimal", 18, 2, "0", "", "Vergi");
        internal Alanlar stokOtvTutar = new Alanlar("ÖtvTutarı", "OTV_TUTAR", false, "STOK", "decimal", 18, 2, "0", "", "Vergi");
        internal Alanlar stokTevkifListe = new Alanlar("TevkifListe", "STOK_TEVKIF_LESTE", false, "STOK", "bigint", 0, 0, "0", "STOK_TEVKIF_LESTE", "Vergi");
        internal Alanlar karmarji = new Alanlar("KarMarjı", "KARMARJI", false, "STOK", "decimal", 18, 2, "0", "", "Diğer Alanlar");
        /// <summary>
        /// iskonto and iskontoAlis switch AlanTablo between ISKONTOLAR and STOK at the start of
        /// Aktar, depending on ErpProgram.IskontoTanimKullanilir.
        /// </summary>
        internal Alanlar iskonto = new Alanlar("Satışİskonto", "ISKONTO", false, "ISKONTOLAR", "nvarchar", 50, 0, "0", "", "Diğer Alanlar");
        internal Alanlar iskontoAlis = new Alanlar("Alışİskonto", "ISKONTO_ALIS", false, "ISKONTOLAR", "nvarchar", 100, 0, "0", "", "Diğer Alanlar");
        /// <summary>
        /// The two price-name fields for discounts are added to AlanListesi only when
        /// ErpProgram.IskontoTanimKullanilir is true at construction.
        /// </summary>
        internal Alanlar iskontoSatFiyatAd = new Alanlar("SatışİskFiyatAdı", "STOK_FIYAT_AD", false, "ISKONTOLAR", "bigint", 0, 0, "0", "STOK_FIYAT_AD", "Diğer Alanlar");
        internal Alanlar iskontoAliFiyatAd = new Alanlar("AlışİskFiyatAdı", "STOK_FIYAT_AD", false, "ISKONTOLAR", "bigint", 0, 0, "0", "STOK_FIYAT_AD", "Diğer Alanlar");
        internal Alanlar mensei = new Alanlar("Menşei - Ülke", "ULKE", false, "STOK", "bigint", 0, 0, "0", "ULKE", "Diğer Alanlar");
        internal Alanlar prim = new Alanlar("Prim", "PRIM", false, "STOK", "decimal", 18, 2, "0", "", "Diğer Alanlar");
        internal Alanlar puan = new Alanlar("Puan", "PUAN", false, "STOK", "decimal", 18, 2, "0", "", "Diğer Alanlar");    
        internal Alanlar primYuzde = new Alanlar("PuanYüzde", "PUAN_YUZDE", false, "STOK", "int", 0, 0, "0", "", "Diğer Alanlar");
        internal Alanlar rafOmru = new Alanlar("RafÖmrü", "RAF_OMRU", false, "STOK", "int", 0, 0, "0", "", "Diğer Alanlar"); 
        internal Alanlar garantiSuresi = new Alanlar("GarantiSüresi", "GARANTI_SURESI", false, "STOK", "int", 0, 0, "0", "", "Diğer Alanlar");
        internal Alanlar serinoZorunlu = new Alanlar("SerinoZorunlu", "SERINO_ZORUNLU", false, "STOK", "bit", 0, 0, "Hayır", "Evet|Hayır", "Diğer Alanlar");
        internal Alanlar partinoZorunlu = new Alanlar("PartiZorunlu", "PARTINO_ZORUNLU", false, "STOK", "bit", 0, 0, "Hayır", "Evet|Hayır", "Diğer Alanlar");
        internal Alanlar stokBedenGrubu = new Alanlar("StokBedenGrubu", "STOK_BEDEN_GRUBU", false, "STOK", "bigint", 0, 0, "", "STOK_BEDEN_GRUBU", "Diğer Alanlar");
        internal Alanlar sonDoviz = new Alanlar("SonAlışDoviz", "SON_DOVIZ", false, "STOK", "bigint", 0, 0, "", "DOVIZ_AD", "Diğer Alanlar");
        internal Alanlar cari = new Alanlar("TedarikCari", "CARI", false, "STOK", "bigint", 0, 0, "", "CARI", "Diğer Alanlar");

        internal Alanlar ozelkod1 = new Alanlar("ÖzelKod1", "STOK_OZEL_KOD_1", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_1", "Özel Kodlar");
        internal Alanlar ozelkod2 = new Alanlar("ÖzelKod2", "STOK_OZEL_KOD_2", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_2", "Özel Kodlar");
        internal Alanlar ozelkod3 = new Alanlar("ÖzelKod3", "STOK_OZEL_KOD_3", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_3", "Özel Kodlar");
        internal Alanlar ozelkod4 = new Alanlar("ÖzelKod4", "STOK_OZEL_KOD_4", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_4", "Özel Kodlar");
        internal Alanlar ozelkod5 = new Alanlar("ÖzelKod5", "STOK_OZEL_KOD_5", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_5", "Özel Kodlar");
        internal Alanlar ozelkod6 = new Alanlar("ÖzelKod6", "STOK_OZEL_KOD_6", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_6", "Özel Kodlar");
        internal Alanlar ozelkod7 = new Alanlar("ÖzelKod7", "STOK_OZEL_KOD_7", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_7", "Özel Kodlar");
        internal Alanlar ozelkod8 = new Alanlar("ÖzelKod8", "STOK_OZEL_KOD_8", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_8", "Özel Kodlar");
        internal Alanlar ozelkod9 = new Alanlar("ÖzelKod9", "STOK_OZEL_KOD_9", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_9", "Özel Kodlar");

        /// <summary>
        /// Renk, beden and drop are read in BirimBarkodKaydet and parsed to Int64, with 0 used when
        /// parsing fails. They are passed with every barcode the row produces.
        /// </summary>
        internal Alanlar stokRenk = new Alanlar("Renk", "STOK_RENK", false, "STOK_BARKOD", "bigint", 0, 0, "", "STOK_RENK", "Renk Beden Drop");
        internal Alanlar stokBeden = new Alanlar("Beden", "STOK_BEDEN", false, "STOK_BARKOD", "bigint", 0, 0, "", "STOK_BEDEN", "Renk Beden Drop");
        internal Alanlar stokDrop = new Alanlar("Drop", "STOK_DROP", false, "STOK_BARKOD", "bigint", 0, 0, "", "STOK_DROP", "Renk Beden Drop");

        /// <summary>
        /// The four PARAMETRE descriptors go into Parametreler rather than AlanListesi. Their
        /// checkbox state is read through ParamObje.Checked and taken as false while ParamObje is
        /// null.
        /// </summary>
        internal Alanlar prmBarkodUret = new Alanlar("Barkodsuzlara Barkod Üret", "BARKOD", false, "PARAMETRE", "bit", 0, 0, "1", "Evet|Hayır", "Genel");
        /// <summary>
        /// When checked and discount definitions are in use, Aktar calls IskontoGrupluKaydet
        /// instead of the separate buy and sell discount writers.
        /// </summary>
        internal Alanlar PrmIskontoGrupluKaydet = new Alanlar("İskontoları Gruplu Kaydet", "ISKONTO", false, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");
        /// <summary>
        /// When checked, Aktar skips any row for which barkodVarmi finds a barcode already stored
        /// in STOK_BARKOD.
        /// </summary>
        internal Alanlar prmBarkodKontroluYap = new Alanlar("Barkodu bulunan ürünlere Yeni Kart Açma", "BARKOD_KONTROL", false, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");
        /// <summary>
        /// Its checked state is passed as the last argument to every StokBarkodKaydet call.
        /// </summary>
        internal Alanlar prmBarkodKisaYol = new Alanlar("Oluşan Barkodlar Posta Görünsün", "BARKOD_KISAYOL", false, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");

        #endregion

        /// <summary>
        /// Flags are set before the fields are added to AlanListesi. Parameters and the extra menu
        /// are registered last, once the catalogue is complete.
        /// </summary>
        public StokKartAktarim()
        {
            birimAdet = 0;

            SablonAdi = "Stok Kart Aktarımı";
            SablonSinif = "STOK";

            // Lets the main barcode field map to several grid columns, the same as the barcode
            // field of each extra unit set.
            VBirimBarkod.BirAdet = false;

            #region Ozellikler
                // Gorunur

                stokId.Gorunur = false;
                // Hidden fields still take part in validation, table creation and value output,
                // because those passes walk AlanListesi without checking Gorunur.
                VBirimCarpan.Gorunur = false;
                sonAlisFiyatDoviz.Gorunur = false;
                

                // SabitOlamaz

                stokId.SabitOlamaz = true;
                // SabitOlamaz is set for fields whose value has to come from the row, such as the
                // name, barcode, subgroups and last purchase details.
                VBirimBarkod.SabitOlamaz = true;
                ad.SabitOlamaz = true;
                sonAlisFiyat.SabitOlamaz = true;
                sonAlisTarih.SabitOlamaz = true;
                stokGrup1.SabitOlamaz = true;
                stokGrup2.SabitOlamaz = true;
                stokGrup3.SabitOlamaz = true;
                VBirimEtiket.SabitOlamaz = true;
                VBirimEtiketBolen.SabitOlamaz = true;
                sonAlisKur.SabitOlamaz = true;

                // BagliAlan

                stokGrup1.BagliAlan = stokGrup0;
                // The BagliAlan links also drive TabloOlustur naming. There, "StokGrubu 1" with
                // AlanAdi STOK_GRUP becomes column STOK_GRUP1 by appending the label's last
                // character, while stokGrup0, having no link, keeps STOK_GRUP.
                stokGrup2.BagliAlan = stokGrup1;
                stokGrup3.BagliAlan = stokGrup2;

                // YoksaEkle

                VBirimAd.YoksaEkle = true;
                // YoksaEkle is set on the lookup-backed fields: unit names, brand, groups, price
                // names, special codes and colour, size and drop.
                stokMarka.YoksaEkle = true; 
                stokGrup0.YoksaEkle = true;
                stokGrup1.YoksaEkle = true;
                stokGrup2.YoksaEkle = true;
                stokGrup3.YoksaEkle = true;
                VBirimFiyatAd.YoksaEkle = true;
                ozelkod1.YoksaEkle = true;
                ozelkod2.YoksaEkle = true;
                ozelkod3.YoksaEkle = true;
                ozelkod4.YoksaEkle = true;
                ozelkod5.YoksaEkle = true;
                ozelkod6.YoksaEkle = true;
                ozelkod7.YoksaEkle = true;
                ozelkod8.YoksaEkle = true;
                ozelkod9.YoksaEkle = true;
                stokRenk.YoksaEkle = true;
                stokBeden.YoksaEkle = true;
                stokDrop.YoksaEkle = true;   
                // Tekrarlanamaz is set on the id, code, main barcode and main unit name. Aktar
                // refreshes the related list through TekrarlanamazListeGuncelle before importing.
                stokId.Tekrarlanamaz = true;
                kod.Tekrarlanamaz = true;
                VBirimBarkod.Tekrarlanamaz = true;
                VBirimAd.Tekrarlanamaz = true;

                // AlanListesi.Add

                AlanListesi.Add(stokId);
                AlanListesi.Add(aktif);
                AlanListesi.Add(kod);
                AlanListesi.Add(ad);
                AlanListesi.Add(stokGrup0);
                AlanListesi.Add(stokGrup1);
                AlanListesi.Add(stokGrup2);
                AlanListesi.Add(stokGrup3);
                AlanListesi.Add(stokCinsi);
                AlanListesi.Add(stokVergi);
                AlanListesi.Add(stokMarka);

                AlanListesi.Add(VBirimAd);
                AlanListesi.Add(VBirimCarpan);
                AlanListesi.Add(VBirimBarkod);
                AlanListesi.Add(VBirimFiyatAd);
                AlanListesi.Add(VBirimFiyat);
                AlanListesi.Add(VBirimFiyatDoviz);
                AlanListesi.Add(VBirimFiyatKdvDahil);
                AlanListesi.Add(VBirimEtiket);
                AlanListesi.Add(VBirimEtiketBolen);

                AlanListesi.Add(sonAlisFiyat);
                AlanListesi.Add(sonAlisFiyatDoviz);
                AlanListesi.Add(sonAlisTarih);
                AlanListesi.Add(sonAlisDoviz);
                AlanListesi.Add(sonAlisKur);

                AlanListesi.Add(stokOtvListe);
                AlanListesi.Add(stokOtvOran);
                AlanListesi.Add(stokOtvTutar);
                AlanListesi.Add(stokTevkifListe);
                // The condition is evaluated once here. If ErpProgram.IskontoTanimKullanilir
                // changes later, the field list keeps its constructor-time shape, while Aktar
                // re-reads the flag to switch AlanTablo.
                if (ErpProgram.IskontoTanimKullanilir)
                {
                    AlanListesi.Add(iskontoSatFiyatAd);
                }
                AlanListesi.Add(iskonto);
                if (ErpProgram.IskontoTanimKullanilir)
                {
                    AlanListesi.Add(iskontoAliFiyatAd);
                }
                AlanListesi.Add(iskontoAlis);
                AlanListesi.Add(prim);
                AlanListesi.Add(primYuzde);
                AlanListesi.Add(puan);
                AlanListesi.Add(rafOmru);
                AlanListesi.Add(serinoZorunlu);
                AlanListesi.Add(garantiSuresi);
                AlanListesi.Add(partinoZorunlu);
                AlanListesi.Add(mensei);

                
                AlanListesi.Add(ozelkod1);
                AlanListesi.Add(ozelkod2);
                AlanListesi.Add(ozelkod3);
                AlanListesi.Add(ozelkod4);
                AlanListesi.Add(ozelkod5);
                AlanListesi.Add(ozelkod6);
                AlanListesi.Add(ozelkod7);
                AlanListesi.Add(ozelkod8);
                AlanListesi.Add(ozelkod9);

                AlanListesi.Add(stokRenk);
                AlanListesi.Add(stokBeden);
                AlanListesi.Add(stokDrop);

                // Marks the two price fields as not needing decimal conversion. FiyatKaydet sets
                // the same flag on whichever price field its prefix selects.
                sonAlisFiyat.DecimalCevrimYok = true;
                VBirimFiyat.DecimalCevrimYok = true;
            #endregion

            // ParametreYukle must run after the parameter descriptors exist, and EkMenuHazirla
            // wires the "Birim Seti Ekle" command.
            ParametreYukle();
            EkMenuHazirla();

            // Builds a comma-separated list of the tables this import touches: STOK, STOK_BARKOD,
            // STOK_STOK_BIRIM, STOK_STOK_BIRIM_FIYAT, STOK_VERGI, STOK_GRUP and STOK_MARKA.
            IlgiliTablolar = "STOK";
            IlgiliTablolar = IlgiliTablolar + ",STOK_BARKOD";
            IlgiliTablolar = IlgiliTablolar + ",STOK_STOK_BIRIM";
            IlgiliTablolar = IlgiliTablolar + ",STOK_STOK_BIRIM_FIYAT";
            IlgiliTablolar = IlgiliTablolar + ",STOK_VERGI";
            IlgiliTablolar = IlgiliTablolar + ",STOK_GRUP";
            IlgiliTablolar = IlgiliTablolar + ",STOK_MARKA";

        }

        /// <summary>
        /// Registers the four checkbox parameters in the order they appear in Parametreler.
        /// </summary>
        void ParametreYukle()
        {
            Parametreler.Add(prmBarkodUret);
            Parametreler.Add(PrmIskontoGrupluKaydet);
            Parametreler.Add(prmBarkodKontroluYap);
            Parametreler.Add(prmBarkodKisaYol);
        }

        /// <summary>
        /// Row-by-row import. It returns false only when DataLayer.Dursunmu reports a stop request.
        /// If validation finds errors, the messages are written and the method still returns true
        /// without saving anything.
        /// </summary>
        public Boolean Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            SatirNo = 0;

            // A fresh Button is passed by reference to each Dursunmu stop check.
            Button BTN = new Button();
            // The stop check runs only while ErpProgram.IslemDursun is set. It is repeated before
            // the loop and before every row.
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTN))
                {
                    return false;
                }
            }

            // Moving both discount fields to AlanTablo STOK when definitions are off leaves them
            // for the STOK row written by KaydetTablo. Otherwise they target ISKONTOLAR and are
            // handled by the discount writers below.
            if (ErpProgram.IskontoTanimKullanilir)
            {
                iskonto.AlanTablo = "ISKONTOLAR";
                iskontoAlis.AlanTablo = "ISKONTOLAR";
            }
            else
            {
                iskonto.AlanTablo = "STOK";
                iskontoAlis.AlanTablo = "STOK";
            }

            TekrarlanamazListeGuncelle();
            Boolean BarkodKontrol = false;
            // Reads the parameters once per run, so toggling a checkbox mid-import has no effect
            // until the next call.
            if (prmBarkodKontroluYap.ParamObje != null)
            {
                BarkodKontrol = prmBarkodKontroluYap.ParamObje.Checked;
            }
            Boolean IskGrup = false;
            if (PrmIskontoGrupluKaydet.ParamObje != null)
            {
                IskGrup = PrmIskontoGrupluKaydet.ParamObje.Checked;
            }

            HataSay = 0;
            // An empty or unbound grid counts as an error, but the required-field loop still runs
            // so every missing field is also reported.
            if (GRD.DataSource == null || GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }

            // The subgroup fields are appended to HaricAlanlar and stokGrup0 to Ondegerler on
            // every call to Aktar.
            Ondegerler.Add(stokGrup0);
            HaricAlanlar.Add(stokGrup1);
            HaricAlanlar.Add(stokGrup2);
            HaricAlanlar.Add(stokGrup3);
            foreach (Alanlar ALAN in AlanListesi)
            {
                if (ALAN.Zorunlu == true)
                {
                    DataGridViewRow SabitSatir = ALAN.SabitSatir;

                    // A required field passes if it is mapped to a grid column, or if its fixed
                    // row holds a value in cell 2. V.BirimÇarpan is exempt because StokBirimKaydet
                    // defaults its multiplier to 1.
                    if (ALAN.Kolon == null && (SabitSatir == null || SabitSatir.Cells[2].Value == null) && ALAN.Etiket != "V.BirimÇarpan")
                    {
                        HataSay++;
                        HataYaz("Mecburi Alan Boş Olamaz : " + ALAN.Etiket, ref TXT);
                    }
                }
            }

            // Sets OSatirNo to one more than the numeric suffix of the top STOK code shaped like
            // "STOK-n", where the ordering is by suffix text descending. For example, a lone
            // STOK-41 yields 42. 0 is passed as the fallback when nothing matches.
            OSatirNo = DataLayer.SQLInt32("SELECT TOP 1 CAST(REPLACE(KOD,'" + kod.AlanTablo + "-','') AS BIGINT)+1 FROM STOK WHERE KOD LIKE '" + kod.AlanTablo + "-%' AND ISNUMERIC(REPLACE(KOD,'" + kod.AlanTablo + "-',''))=1 ORDER BY REPLACE(KOD,'" + kod.AlanTablo + "-','') DESC", 0, ErpProgram.dbInfo);

            if (HataSay == 0)
            {
                if (ErpProgram.IslemDursun)
                {
                    if (DataLayer.Dursunmu(ref BTN))
                    {
                        return false;
                    }
                }
                // The grid source must be a DataTable. The progress bar maximum is rows + 1, and
                // it is advanced once per processed row.
                DataTable DT = (DataTable)GRD.DataSource;
                PBAR.Maximum = DT.Rows.Count + 1;
                PBAR.Minimum = 0;
                PBAR.Value = 0;

                foreach (DataRow SATIR in DT.Rows)
                {
                    // Rows skipped for an existing barcode are logged before the stop check and
                    // before SatirNo and the bar advance, so they do not count as processed.
                    if (BarkodKontrol == true && barkodVarmi(SATIR))
                    {
                        TXT.Text = TXT.Text + "Barkod Kayıtlı" + "\r\n";
                        continue;
                    }

                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTN))
                        {
                            return false;
                        }
                    }
                    SatirNo = SatirNo + 1;
                    PBAR.Value = PBAR.Value + 1;
                    // Pumps the message loop so the progress bar repaints and a stop request can
                    // register between rows.
                    Application.DoEvents();
                    // StokGrupKaydet returns -1 only when the top group level is empty. In that
                    // case the row is reported and nothing is written for it.
                    Int64 StokGrId = StokGrupKaydet(SATIR, ref TXT);
                    if (StokGrId == -1)
                    {
                        HataYaz("Stok Grubu Bulunanadı ..!", ref TXT);
                    }
                    else
                    {
                        // The resolved group id reaches the STOK row through stokGrup0.Varsayilan,
                        // because stokGrup0 is in the Ondegerler list passed to KaydetTablo.
                        stokGrup0.Varsayilan = StokGrId.ToString();
                        sonAlisFiyatDoviz.Varsayilan = DegerGetir(sonAlisFiyat, SATIR);
                        string sonD = DegerGetir(sonAlisDoviz, SATIR);
                        sonAlisFiyatDoviz.Varsayilan = "null";
                        // Rate × price, with 1 and 0 passed as the fallbacks. For example, rate 30
                        // and price 2.5 give 75. After formatting, any comma is replaced with a
                        // dot so the text reads as a decimal under comma-separator cultures.
                        decimal skur = DegerGetirDec(sonAlisKur, SATIR, 1) * DegerGetirDec(sonAlisFiyat, SATIR, 0);
                        sonAlisFiyatDoviz.Varsayilan = skur.ToString("#0.#000000").Replace(",",".");

                        // Unit, barcode, price and discount records are written only when
                        // KaydetTablo returns a positive STOK id.
                        long LSTOKID = KaydetTablo("STOK", SATIR, ref TXT, Ondegerler, HaricAlanlar);
                        if (LSTOKID > 0)
                        {
                            // The STOK_STOK_BIRIM id returned for the "V" unit is what the
                            // barcodes and prices attach to. It is 0 when the unit could not be
                            // resolved or created.
                            long Birimiz = StokBirimKaydet(SATIR, ref TXT, LSTOKID, "V");
                            BirimBarkodKaydet(SATIR, Birimiz, "V");
                            FiyatKaydet(SATIR, Birimiz, "V");
                            // Discount rows are written only when definitions are in use. The
                            // grouped parameter chooses between one shared discount group and
                            // per-stock buy and sell rows.
                            if (ErpProgram.IskontoTanimKullanilir)
                            {
                                if (!IskGrup)
                                {
                                    IskontoAlisKaydet(SATIR, LSTOKID);
                                    IskontoSatisKaydet(SATIR, LSTOKID);
                                }
                                else
                                {
                                    IskontoGrupluKaydet(SATIR, LSTOKID);
                                }
                            }
                            // Each extra unit set n repeats the unit, barcode and price sequence
                            // with prefix "n", so fields "1.BirimAdı" and so on must exist from
                            // BirimEkle.
                            if (BirimAdet > 0)
                            {
                                for (int a = 1; a <= BirimAdet; a++)
                                {
                                    Birimiz = StokBirimKaydet(SATIR, ref TXT, LSTOKID, a.ToString());
                                    BirimBarkodKaydet(SATIR, Birimiz, a.ToString());
                                    FiyatKaydet(SATIR, Birimiz, a.ToString());
                                }
                            }
                        }
                    }

                }
                // Resets the bar once the row loop ends. Runs with validation errors never reach
                // this line.
                PBAR.Value = 0;
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as any non-blank barcode in any barcode column of any unit set
        /// (prefix "V", then 1..birimAdet) is already present in STOK_BARKOD. Single quotes are
        /// doubled before the lookup. For example, with birimAdet 2 it checks "V.Barkod",
        /// "1.Barkod" and "2.Barkod".
        /// </summary>
        Boolean barkodVarmi(DataRow SATIR)
        {
            for (int i = 0; i <= birimAdet; i++)
            {
                string tag = "V";
                if (i > 0)
                {
                    tag = i.ToString();
                }
                foreach (DataGridViewColumn KOLON in AlanBul(tag + ".Barkod").Kolon)
                {
                    // Reads the cell by column name, so the DataTable column names must match the
                    // grid column names.
                    string barkod = SATIR[KOLON.Name].ToString();
                    if (barkod.Trim() != "")
                    {
                        if (DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD WHERE BARKOD='" + barkod.Trim().Replace("'", "''") + "'", -1, ErpProgram.dbInfo) > -1)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Fast path that only stages the rows. The staging table name is discarded, and because
        /// HizliAktar_TabloyaYaz always returns true, this method always returns true as well.
        /// </summary>
        public Boolean Aktar_Hizli(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            string TabloAdi = "";
            if (!HizliAktar_TabloyaYaz(ref GRD, ref TXT, ref PBAR, ref TabloAdi))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates required fields the same way Aktar does. It then creates a new table and
        /// inserts every row's raw values, and returns true in all cases.
        /// </summary>
        public Boolean HizliAktar_TabloyaYaz(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR, ref string TabloAd)
        {
            HataSay = 0;

            if (GRD.DataSource == null || GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }
            foreach (Alanlar ALAN in AlanListesi)
            {
                if (ALAN.Zorunlu == true)
                {
                    DataGridViewRow SabitSatir = ALAN.SabitSatir;
                    if (ALAN.Kolon == null && (SabitSatir == null || SabitSatir.Cells[2].Value == null) && ALAN.Etiket != "V.BirimÇarpan")
                    {
                        HataSay++;
                        HataYaz("Mecburi Alan Boş Olamaz : " + ALAN.Etiket, ref TXT);
                    }
                }
            }
            if (HataSay == 0)
            {
                // The table name ends in a 12-digit timestamp to the second. TabloOlustur fills
                // alanstr with the column list in AlanListesi order, and that list is reused in
                // every INSERT.
                TabloAd = "Imp_StokAktarim_" + DateTime.Now.ToString("yyMMddHHmmss");
                string alanstr = "";
                if (TabloOlustur(TabloAd, ref alanstr))
                {
                    string KOMUT = "INSERT INTO " + TabloAd + "(" + alanstr + ") VALUES ";

                    DataTable DT = (DataTable)GRD.DataSource;
                    long KayitSayac = 0;
                    StringBuilder KomutVal = new StringBuilder();
                    foreach (DataRow SATIR in DT.Rows)
                    {
                        string alanCevir = "";
                        KayitSayac++;
                        foreach (Alanlar ALAN in AlanListesi)
                        {
                            // Mapped fields contribute one quoted value per grid column, with
                            // single quotes doubled and null treated as empty. Unmapped fields
                            // contribute DegerGetir's text unquoted, so that text must already be
                            // a valid SQL literal.
                            if (ALAN.Kolon.Count > 0)
                            {
                                for (int X = 0; X < ALAN.Kolon.Count; X++)
                                {
                                    if (alanCevir != "")
                                    {
                                        alanCevir = alanCevir + ",";
                                    }
                                    alanCevir = alanCevir + "'" + (DegerGetir(ALAN, SATIR, true, X) ?? "").Replace("'", "''") + "'";

                                }
                            }
                            else
                            {
                                if (alanCevir != "")
                                {
                                    alanCevir = alanCevir + ",";
                                }
                                alanCevir = alanCevir + DegerGetir(ALAN, SATIR);
                            }
                        }

                        // Value tuples are joined with commas so that each batch becomes a single
                        // multi-row INSERT.
                        if (KomutVal.ToString() != "")
                        {
                            KomutVal.Append(",(" + alanCevir + ")");
                        }
                        else
                        {
                            KomutVal.Append("(" + alanCevir + ")");
                        }

                        
                       
                        // Sends a batch every 10 rows with a 300-second timeout. For example, 23
                        // rows go out as 10, 10 and a final 3 after the loop.
                        if (KayitSayac % 10 == 0)
                        {
                            DataLayer.CommandTimeOut = 300;
                            DataLayer.SQLCalistir(KOMUT + KomutVal.ToString(), ErpProgram.dbInfo);
                            KomutVal.Clear();
                        }
                    }
                    // Flushes the leftover tuples when the row count is not a multiple of 10.
                    if (KomutVal.ToString() != "")
                    {
                        DataLayer.CommandTimeOut = 300;
                        DataLayer.SQLCalistir(KOMUT + KomutVal, ErpProgram.dbInfo);
                        KomutVal.Clear();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds a CREATE TABLE with an identity impID column followed by one column per mapped
        /// grid column, or one per unmapped field, in AlanListesi order. It also returns the
        /// matching column list through komutAlan. On failure it shows DataLayer.HataMesaj and
        /// returns false.
        /// </summary>
        public Boolean TabloOlustur(string TabloAd, ref string komutAlan)
        {
            // Mapped fields of these types become nvarchar(max), because the fast path inserts
            // their raw grid text quoted rather than as resolved ids or bits.
            string[] Metintipler = { "bigint", "nvarchar", "bit" };
            string KOMUT = "CREATE TABLE " + TabloAd + " (impID Bigint Not Null Identity(1,1)";
            foreach (Alanlar ALAN in AlanListesi)
            {
                string ALANAD = ALAN.AlanAdi;
                if (ALAN.BagliAlan != null)
                {
                    ALANAD = ALAN.AlanAdi + ALAN.Etiket.Substring(ALAN.Etiket.Length - 1, 1);
                }
                // Adds underscores until the name is unique in the column list. For example,
                // VBirimFiyatAd takes STOK_FIYAT_AD, so the discount price-name fields become
                // STOK_FIYAT_AD_ and STOK_FIYAT_AD__.
                while (("," + komutAlan + ",").Contains("," + ALANAD + ","))
                {
                    ALANAD = ALANAD + "_";
                }
                // Additional grid columns of one field extend the running name. For a field named
                // BARKOD with three columns this gives BARKOD, BARKOD_1 and BARKOD_1_2.
                if (ALAN.Kolon != null && ALAN.Kolon.Count > 0)
                {
                    for (int x = 0; x < ALAN.Kolon.Count; x++)
                    {
                        if (x > 0)
                        {
                            ALANAD = ALANAD + "_" + x.ToString();
                        }
                        if (komutAlan != "")
                        {
                            komutAlan = komutAlan + ",";
                        }
                        komutAlan = komutAlan + ALANAD;

                        if (Metintipler.Contains(ALAN.AlanTipi))
                        {
                            KOMUT = KOMUT + "," + ALANAD + " nvarchar(max) ";
                            if (ALAN.Zorunlu == true)
                            {
                                KOMUT = KOMUT + " NOT NULL";
                            }
                            else
                            {
                                KOMUT = KOMUT + " NULL";
                            }
                        }
                        else
                        {
                            KOMUT = KOMUT + "," + ALANAD + " " + ALAN.AlanTipi;
                            // Adds precision to the declared type. For example, decimal with size
                            // 18 and scale 8 gives "decimal (18,8)", while int with size 0 stays
                            // plain.
                            if (ALAN.AlanBoyu > 0 && ALAN.Ondalik > 0)
                            {
                                KOMUT = KOMUT + " (" + ALAN.AlanBoyu + "," + ALAN.Ondalik + ")";
                            }
                            if (ALAN.AlanBoyu > 0 && ALAN.Ondalik == 0)
                            {
                                KOMUT = KOMUT + " (" + ALAN.AlanBoyu + ")";
                            }
                            if (ALAN.Zorunlu == true)
                            {
                                KOMUT = KOMUT + " NOT NULL";
                            }
                            else
                            {
                                KOMUT = KOMUT + " NULL";
                            }
                        }
                    }
                }
                else
                {
                    if (komutAlan != "")
                    {
                        komutAlan = komutAlan + ",";
                    }
                    komutAlan = komutAlan + ALANAD;

                    // Unmapped fields keep their declared type, so nvarchar with size 200 becomes
                    // "nvarchar (200)". Required fields get NOT NULL, and all others get NULL.
                    KOMUT = KOMUT + "," + ALANAD + " " + ALAN.AlanTipi;
                    if (ALAN.AlanBoyu > 0 && ALAN.Ondalik > 0)
                    {
                        KOMUT = KOMUT + " (" + ALAN.AlanBoyu + "," + ALAN.Ondalik + ")";
                    }
                    if (ALAN.AlanBoyu > 0 && ALAN.Ondalik == 0)
                    {
                        KOMUT = KOMUT + " (" + ALAN.AlanBoyu + ")";
                    }
                    if (ALAN.Zorunlu == true)
                    {
                        KOMUT = KOMUT + " NOT NULL";
                    }
                    else
                    {
                        KOMUT = KOMUT + " NULL";
                    }
                }
            }
            KOMUT = KOMUT + ")";
            if (DataLayer.SQLCalistir(KOMUT, ErpProgram.dbInfo))
            {
                return true;
            }
            MessageBox.Show(DataLayer.HataMesaj.Message);
            return false;
        }

        /// <summary>
        /// Builds a discount-group name from the buy and sell rates and the price-name texts, then
        /// reuses the STOK_ISKONTO_GRUBU row with that name or creates it. It links the stock to
        /// the group whenever either rate is positive. Returns the id of the last ISKONTOLAR row
        /// inserted, or 0 when nothing was inserted.
        /// </summary>
        public Int64 IskontoGrupluKaydet(DataRow SATIR,Int64 StokId)
        {
            long _Id = 0;
            string aliskonto = DataLayer.TirnakTemizle(DegerGetir(iskontoAlis, SATIR));
            string satisiskonto = DataLayer.TirnakTemizle(DegerGetir(iskonto, SATIR));
            string frAA = DegerGetir(iskontoAliFiyatAd, SATIR);
            string frSA = DegerGetir(iskontoSatFiyatAd, SATIR);

            long lfrAA;
            if (!long.TryParse(frAA, out lfrAA))
            {
                lfrAA = 0;
            }

            long lfrSA;
            if (!long.TryParse(frSA, out lfrSA))
            {
                lfrSA = 0;
            }
            // Price-name ids that fail to parse become 0. The AD lookup then uses "" as its
            // fallback text when no row matches.
            string AlFiyAd = DataLayer.SQLString("SELECT TOP 1 AD FROM STOK_FIYAT_AD WHERE ID=" + lfrAA, "", ErpProgram.dbInfo);
            string SaFiyAd = DataLayer.SQLString("SELECT TOP 1 AD FROM STOK_FIYAT_AD WHERE ID=" + lfrSA, "", ErpProgram.dbInfo);

            decimal dalisk;
            if (!decimal.TryParse(aliskonto, out dalisk))
            {
                dalisk = 0;
            }
            decimal dsatisk;
            if (!decimal.TryParse(satisiskonto, out dsatisk))
            {
                dsatisk = 0;
            }

            if(aliskonto=="0")
            {
                aliskonto = "";
            }
            if (satisiskonto == "0")
            {
                satisiskonto = "";
            }

            // Example: buy rate 5 with price name "Liste" and sell rate 10 with no price name
            // gives the group name "Grup (A :5 Liste)(S :10 )".
            if (dalisk > 0 || dsatisk > 0)
            { 
                string grupadi = "Grup ";
            
                if (dalisk > 0)
                {
                    grupadi = grupadi + "(A :" + aliskonto + " " + AlFiyAd + ")";
                }

                if (dsatisk > 0)
                {
                    grupadi = grupadi + "(S :" + satisiskonto + " " + SaFiyAd + ")";
                }
                string grupadiSql = grupadi.Replace("'", "''");

                // ISKONTOLAR rows are inserted only when the group is new. An existing group with
                // the same name already encodes the same rates and price names.
                long IskGrup = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_ISKONTO_GRUBU WHERE AD='" + grupadiSql + "'", -1, ErpProgram.dbInfo);
                if (IskGrup == -1)
                { 
                    IskGrup = DataLayer.SQLSequences("STOK_ISKONTO_GRUBU", ErpProgram.dbInfo);
                    if (DataLayer.SQLCalistir("INSERT INTO STOK_ISKONTO_GRUBU (ID,AD) VALUES (" + IskGrup + ",'" + grupadiSql + "')", ErpProgram.dbInfo))
                    {
                        if (dalisk > 0)
                        {
                            _Id = DataLayer.SQLSequences("ISKONTOLAR", ErpProgram.dbInfo);
                            string ALIS = "INSERT INTO ISKONTOLAR (ID,BELGE_YONU,BASLANGIC_TARIHI,BITIS_TARIHI,TR_CARI_GRUP,CARI_ISKONTO_GRUBU,CARI,TR_STOK_GRUP,STOK_ISKONTO_GRUBU,STOK_MARKA,STOK,MIN,MAX,STOK_FIYAT_AD,ISKONTO,PASIF)";
                            ALIS = ALIS + " VALUES  (" + _Id + ",1,NULL,NULL,0,0,0,0," + IskGrup + ",0,0,0,0," + lfrAA + ",'" + DataLayer.RakamSQL(dalisk) + "',0)";
                            DataLayer.SQLCalistir(ALIS, ErpProgram.dbInfo);
                        }
                        if (dsatisk > 0)
                        {
                            _Id = DataLayer.SQLSequences("ISKONTOLAR", ErpProgram.dbInfo);
                            string SATIS = "INSERT INTO ISKONTOLAR (ID,BELGE_YONU,BASLANGIC_TARIHI,BITIS_TARIHI,TR_CARI_GRUP,CARI_ISKONTO_GRUBU,CARI,TR_STOK_GRUP,STOK_ISKONTO_GRUBU,STOK_MARKA,STOK,MIN,MAX,STOK_FIYAT_AD,ISKONTO,PASIF)";
                            SATIS = SATIS + " VALUES  (" + _Id + ",2,NULL,NULL,0,0,0,0," + IskGrup + ",0,0,0,0," + lfrSA + ",'" + DataLayer.RakamSQL(dsatisk) + "',0)";
                            DataLayer.SQLCalistir(SATIS, ErpProgram.dbInfo);
                        }
                    }
                }
                DataLayer.SQLCalistir("UPDATE STOK SET STOK_ISKONTO_GRUBU=" + IskGrup +" WHERE ID=" + StokId, ErpProgram.dbInfo);
            }


            return _Id;
        }

        /// <summary>
        /// Writes the buy-side discount (BELGE_YONU 1) scoped to this stock alone, with every other
        /// scope column 0 and STOK_FIYAT_AD matched. It updates the active matching row if one
        /// exists, or inserts a new one. Returns the row id, or -1 when the IskMetin text is blank
        /// or the statement fails.
        /// </summary>
        public Int64 IskontoAlisKaydet(DataRow SATIR, Int64 StokId)
        {
            Int64 _Id = 0;
            Int64 frAA = 0;

            string miktar = DataLayer.IskMetin(DegerGetir(iskontoAlis, SATIR));
            if (miktar.Trim() == "")
            {
                return -1;
            }
            miktar = miktar.Replace("'", "''");

            if (!long.TryParse(DegerGetir(iskontoAliFiyatAd, SATIR), out frAA))
            {
                frAA = 0;
            }
            _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ISKONTOLAR WHERE STOK=" + StokId + " AND PASIF=0 AND BELGE_YONU=1 AND CARI=0 AND TR_CARI_GRUP=0 AND CARI_ISKONTO_GRUBU=0 AND TR_STOK_GRUP=0 AND STOK_ISKONTO_GRUBU=0 AND STOK_MARKA=0 AND MIN=0 AND MAX=0 AND STOK_FIYAT_AD=" + frAA, -1, ErpProgram.dbInfo);
            if (_Id > 0)
            {
                //GÜNCELLE
                if (DataLayer.SQLCalistir("UPDATE ISKONTOLAR SET ISKONTO='" + miktar + "' WHERE ID=" + _Id, ErpProgram.dbInfo))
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
                // YENİ ALIS KAYDI
                _Id = DataLayer.SQLSequences("ISKONTOLAR", ErpProgram.dbInfo);
                string ALIS = "INSERT INTO ISKONTOLAR (ID,BELGE_YONU,BASLANGIC_TARIHI,BITIS_TARIHI,TR_CARI_GRUP,CARI_ISKONTO_GRUBU,CARI,TR_STOK_GRUP,STOK_ISKONTO_GRUBU,STOK_MARKA,STOK,MIN,MAX,STOK_FIYAT_AD,ISKONTO,PASIF)";
                ALIS = ALIS + " VALUES  (" + _Id + ",1,NULL,NULL,0,0,0,0,0,0," + StokId + ",0,0," + frAA + ",'" + miktar + "',0)";
                if (DataLayer.SQLCalistir(ALIS, ErpProgram.dbInfo))
                {
                    return _Id;
                }
                else
                {
                    return -1;
                }
            }

        }

        /// <summary>
        /// Sell-side counterpart of IskontoAlisKaydet, with BELGE_YONU 2 and the iskonto and
        /// iskontoSatFiyatAd fields. Its lookup, update or insert, and return values follow the
        /// same rules.
        /// </summary>
        public Int64 IskontoSatisKaydet(DataRow SATIR, Int64 StokId)
        {
            Int64 _Id = 0;
            Int64 frSA = 0;
            string miktar = DataLayer.IskMetin(DegerGetir(iskonto, SATIR));
            if (miktar.Trim() == "")
            {
                return -1;
            }
            miktar = miktar.Replace("'", "''");
            if (!long.TryParse(DegerGetir(iskontoSatFiyatAd, SATIR), out frSA))
            {
                frSA = 0;
            }
            _Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ISKONTOLAR WHERE STOK=" + StokId + " AND PASIF=0 AND BELGE_YONU=2 AND CARI=0 AND TR_CARI_GRUP=0 AND CARI_ISKONTO_GRUBU=0 AND TR_STOK_GRUP=0 AND STOK_ISKONTO_GRUBU=0 AND STOK_MARKA=0 AND MIN=0 AND MAX=0 AND STOK_FIYAT_AD=" + frSA, -1, ErpProgram.dbInfo);
            if (_Id > 0)
            {
                //GÜNCELLE
                if (DataLayer.SQLCalistir("UPDATE ISKONTOLAR SET ISKONTO='" + miktar + "' WHERE ID=" + _Id, ErpProgram.dbInfo))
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
                // YENİ SATIS KAYDI
                _Id = DataLayer.SQLSequences("ISKONTOLAR", ErpProgram.dbInfo);
                string ALIS = "INSERT INTO ISKONTOLAR (ID,BELGE_YONU,BASLANGIC_TARIHI,BITIS_TARIHI,TR_CARI_GRUP,CARI_ISKONTO_GRUBU,CARI,TR_STOK_GRUP,STOK_ISKONTO_GRUBU,STOK_MARKA,STOK,MIN,MAX,STOK_FIYAT_AD,ISKONTO,PASIF)";
                ALIS = ALIS + " VALUES (" + _Id + ",2,NULL,NULL,0,0,0,0,0,0," + StokId + ",0,0," + frSA + ",'" + miktar + "',0)";
                if (DataLayer.SQLCalistir(ALIS, ErpProgram.dbInfo))
                {
                    return _Id;
                }
                else
                {
                    return -1;
                }
            }

        }

        /// <summary>
        /// Saves one unit price for the given STOK_STOK_BIRIM id using the fields with prefix
        /// FiyatOnEk. It saves only when the price-name and price fields both exist, the name is
        /// non-empty and the price is nonzero. Returns StokStokBirimFiyatKaydet's result, or 0 when
        /// nothing was saved.
        /// </summary>
        public Int64 FiyatKaydet(DataRow SATIR, Int64 StokStokBirimId, string FiyatOnEk)
        {
            Int64 _Id = 0;
            Alanlar ALANFAd = AlanBul(FiyatOnEk + ".BirimFiyatAdı");
            Alanlar ALANF = AlanBul(FiyatOnEk + ".BirimFiyat");
            Alanlar ALANFD = AlanBul(FiyatOnEk + ".BirimFiyatDöviz");
            Alanlar ALANKDV = AlanBul(FiyatOnEk + ".BirimFiyatKdvDahil");
            if (ALANFAd != null && ALANF != null)
            {
                ALANF.DecimalCevrimYok = true;
                string frAA = DegerGetir(ALANFAd, SATIR);
                decimal frBirim = DegerGetirDec(ALANF, SATIR, 0);
                string doviz = "1";
                string KdvDhl = DegerGetir(ALANKDV, SATIR);
                // The marker "[V]" is replaced with the field's Varsayilan, which is "Dahil" for
                // every KDV field defined in this class.
                if (KdvDhl == "[V]")
                {
                    KdvDhl = ALANKDV.Varsayilan;
                }
                // Currency stays "1" when the set has no currency field. Otherwise the row value
                // is used as returned.
                if (ALANFD != null)
                {
                    doviz = DegerGetir(ALANFD, SATIR);
                }
                if (frAA != "" && frBirim != 0)
                {
                    Boolean LKDVDahil = false;
                    if (KdvDhl == "1" | KdvDhl == "Dahil")
                    {
                        LKDVDahil = true;
                    }
                    StokStokBirimFiyat SSBF = new StokStokBirimFiyat();
                    return SSBF.StokStokBirimFiyatKaydet(frBirim, StokStokBirimId.ToString(), frAA, doviz, LKDVDahil, true, true);
                }
            }

            return _Id;
        }

        /// <summary>
        /// Saves barcodes for one unit link, passing colour, size and drop ids and the short-path
        /// parameter with each. With barcode columns mapped, every non-empty cell is saved, and a
        /// blank first column gets YeniBarkodVer's value when generation is on. With no barcode
        /// column mapped, one generated barcode is saved only when generation is on. Returns the
        /// last save's result, or 0.
        /// </summary>
        public virtual Int64 BirimBarkodKaydet(DataRow SATIR, Int64 StokStokBirimId, string BirimOnEk)
        {
            Boolean barkodUret = false;
            if (prmBarkodUret.ParamObje != null)
            {
                barkodUret = prmBarkodUret.ParamObje.Checked;
            }
            Boolean barkodKisa = false;
            if (prmBarkodKisaYol.ParamObje != null)
            {
                barkodKisa = prmBarkodKisaYol.ParamObje.Checked;
            }

            Int64 ret = 0;
            Alanlar ALANBARKOD = AlanBul(BirimOnEk + ".Barkod");
            string renk = DegerGetir(stokRenk, SATIR);
            string beden = DegerGetir(stokBeden, SATIR);
            string drop = DegerGetir(stokDrop, SATIR);
            Int64 lRenk;
            if (!Int64.TryParse(renk, out lRenk))
            {
                lRenk = 0;
            }
            Int64 lBeden;
            if (!Int64.TryParse(beden, out lBeden))
            {
                lBeden = 0;
            }
            Int64 lDrop;
            if (!Int64.TryParse(drop, out lDrop))
            {
                lDrop = 0;
            }
            if (ALANBARKOD.Kolon.Count > 0)
            {
                short KolonSira = 0;
                foreach (DataGridViewColumn COL in ALANBARKOD.Kolon)
                {
                    string barkod = SATIR[COL.Name].ToString();
                    // Generation applies only to the first barcode column, so each unit gets at
                    // most one generated barcode.
                    if (KolonSira == 0 && barkodUret && barkod == "")
                    {
                        barkod = YeniBarkodVer();
                    }
                    if (barkod != null && barkod != "")
                    {
                        StokBarkod SB = new StokBarkod();
                        ret = SB.StokBarkodKaydet(barkod, StokStokBirimId, lRenk, lBeden, lDrop, 0, "", barkodKisa);
                    }
                    KolonSira++;
                }
            }
            else
            {
                if (barkodUret)
                {
                    string barkod = YeniBarkodVer();
                    StokBarkod SB = new StokBarkod();
                    ret = SB.StokBarkodKaydet(barkod, StokStokBirimId, 0, 0, 0, 0, "", barkodKisa);
                }
            }
            return ret;
        }

        /// <summary>
        /// Links the stock to the unit named by the prefix's BirimAdı field, and "V" marks it as
        /// the main unit. Returns 0 when the unit id is missing or unparsable. Returns the existing
        /// STOK_STOK_BIRIM id when the link already exists. Otherwise it returns the new id, or 0
        /// when the multiplier is 0.
        /// </summary>
        public virtual Int64 StokBirimKaydet(DataRow SATIR, ref TextBox TXT, Int64 bStokId, string BirimOnEk)
        {
            Int64 YeniId = 0;
            Boolean AnaBirim = false;
            if (BirimOnEk == "V")
            {
                AnaBirim = true;
            }
            else
            {
                AnaBirim = false;
            }
            StokBirim SB = new StokBirim();
            Alanlar ALANBIRIM = AlanBul(BirimOnEk + ".BirimAdı");
            Alanlar ALANCARPAN = AlanBul(BirimOnEk + ".BirimÇarpan");
            Alanlar ALANETIKET = AlanBul(BirimOnEk + ".EtiketBirim");
            Alanlar ALANBOLEN = AlanBul(BirimOnEk + ".EtiketBölen");
            Int64 LSTOKBIRIMID;
            if (!Int64.TryParse(DegerGetir(ALANBIRIM, SATIR), out LSTOKBIRIMID))
            {
                LSTOKBIRIMID = 0;
            }
            if (LSTOKBIRIMID > 0)
            {
                Int64 LVARMI = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK=" + bStokId + " AND STOK_BIRIM=" + LSTOKBIRIMID, 0, ErpProgram.dbInfo);
                if (LVARMI == 0)
                {
                    decimal LCARPAN;
                    // A multiplier that fails to parse becomes 1. A multiplier that parses as 0
                    // skips the record and returns 0.
                    if (!decimal.TryParse(DegerGetir(ALANCARPAN, SATIR), out LCARPAN))
                    {
                        LCARPAN = 1;
                    }
                    if (LSTOKBIRIMID > 0 & LCARPAN != 0)
                    {
                        Int64 LETIKETBIRIM = 0;
                        if (ALANETIKET != null)
                        {
                            
                            if (!Int64.TryParse(DegerGetir(ALANETIKET, SATIR), out LETIKETBIRIM))
                            {
                                LETIKETBIRIM = 0;
                            }
                        }

                        decimal LETIKETBOLEN;
                        // The label divisor is read with 0 as the fallback. The label unit becomes
                        // 0 when its field is missing or unparsable.
                        LETIKETBOLEN = DegerGetirDec(ALANBOLEN, SATIR, 0);
                        StokStokBirim SSB = new StokStokBirim(false);
                        YeniId = SSB.StokStokBirimKaydet(bStokId, LSTOKBIRIMID, LCARPAN, AnaBirim, 0, 0, 0, 0, 0, false, LETIKETBIRIM, LETIKETBOLEN);
                    }
                    return YeniId;
                }
                else
                {
                    YeniId = LVARMI;
                    DegerGetir(ALANBIRIM, SATIR);
                    return YeniId;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// When stokGrup0's fixed row is editable and cell 2 parses as Int64, that id is returned
        /// without reading the row. Otherwise it walks levels 0–3, resolving each name under the
        /// previous id with StokGrupId. The walk stops at the first empty level or non-positive id
        /// and returns the current value. Only an empty top level yields -1.
        /// </summary>
        public virtual Int64 StokGrupKaydet(DataRow SATIR, ref TextBox TXT)
        {
            Int64 _Id = 0;
            if (!stokGrup0.SabitSatir.ReadOnly && Int64.TryParse(stokGrup0.SabitSatir.Cells[2].Value.ToString(), out _Id))
            {
                return _Id;
            }
            StokGrup StG = new StokGrup();

            // Example: levels "A", "B" and an empty third give A's id, then B's id under A, which
            // is returned at the empty third level.
            string GrupID0 = DegerGetir(stokGrup0, SATIR, true, 0);
            string GrupID1 = DegerGetir(stokGrup1, SATIR, true, 0);
            string GrupID2 = DegerGetir(stokGrup2, SATIR, true, 0);
            string GrupID3 = DegerGetir(stokGrup3, SATIR, true, 0);

            if (GrupID0 != "")
            {
                _Id = StG.StokGrupId(GrupID0, 0, true);
                if (_Id > 0 && GrupID1 != "")
                {
                    _Id = StG.StokGrupId(GrupID1, _Id, true);
                    if (_Id > 0 && GrupID2 != "")
                    {
                        _Id = StG.StokGrupId(GrupID2, _Id, true);
                        if (_Id > 0 && GrupID3 != "")
                        {
                            _Id = StG.StokGrupId(GrupID3, _Id, true);
                        }
                        else
                        {
                            return _Id;
                        }
                    }
                    else
                    {
                        return _Id;
                    }
                }
                else
                {
                    return _Id;
                }
            }
            else
            {
                _Id = -1;
            }
            return _Id;
        }

        /// <summary>
        /// Adds the "Birim Seti Ekle" command, wired to EkMenuBirimMenu, and the EklenenMenu
        /// container that collects the submenus each click creates.
        /// </summary>
        public void EkMenuHazirla()
        {
            ToolStripMenuItem YeniEkle = new ToolStripMenuItem("Birim Seti Ekle");
            YeniEkle.Name = "yeniEkle";
            YeniEkle.Click += new EventHandler(EkMenuBirimMenu);
            EkMenu.Add(YeniEkle);
            EkMenu.Add(EklenenMenu);
        }

        /// <summary>
        /// Each click creates the next unit set and adds a submenu named after its group, with one
        /// item per field. Each item carries its Alanlar in Tag, and the field keeps a reference
        /// back to the item through Menu.
        /// </summary>
        void EkMenuBirimMenu(object sender, EventArgs e)
        {
            string BirimGrup = BirimEkle();

            List<Alanlar> AlanList = AlanListesi.Where(x => x.GrupAdi == BirimGrup).ToList();

            ToolStripMenuItem grupMenu = new ToolStripMenuItem(BirimGrup);
            EklenenMenu.DropDownItems.Add(grupMenu);
            EklenenMenu.Tag = "EkAlan";
            EklenenMenu.Name = "EKLENEN";
            foreach (Alanlar ALAN in AlanList)
            {
                ToolStripMenuItem YeniMenu = new ToolStripMenuItem(ALAN.Etiket);
                YeniMenu.Tag = ALAN;
                ALAN.Menu = YeniMenu;

                // Fields that allow several columns, meaning BirAdet is false, show a " [ 0 ]"
                // count suffix, which the barcode field of this set has.
                if (!ALAN.BirAdet)
                {
                    YeniMenu.Text = ALAN.Etiket + " [ 0 ]";
                }
                grupMenu.DropDownItems.Add(YeniMenu);
                grupMenu.Tag = "E";
            }
        }

        /// <summary>
        /// Increments birimAdet and creates the nine fields of unit set n under group "n.Birim". It
        /// adds them to AlanListesi, so validation and the fast path include them, and to
        /// HaricAlanlar for the STOK write. For example, the first call creates "1.BirimAdı"
        /// through "1.EtiketBölen" and returns "1.Birim".
        /// </summary>
        public string BirimEkle()
        {
            birimAdet++;
            string TagKey = BirimAdet.ToString();

            Alanlar VBirimAd = new Alanlar(TagKey + ".BirimAdı", "STOK_BIRIM", false, "STOK_BIRIM", "bigint", 0, 0, "Adet", "STOK_BIRIM", TagKey + ".Birim");
            Alanlar VBirimCarpan = new Alanlar(TagKey + ".BirimÇarpan", "CARPAN", false, "STOK_STOK_BIRIM", "decimal", 18, 3, "1", "", TagKey + ".Birim");
            Alanlar VBirimBarkod = new Alanlar(TagKey + ".Barkod", "BARKOD", false, "STOK_BARKOD", "nvarchar", 50, 0, "", "", TagKey + ".Birim");
            Alanlar VBirimFiyatAd = new Alanlar(TagKey + ".BirimFiyatAdı", "STOK_FIYAT_AD", false, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, "", "STOK_FIYAT_AD", TagKey + ".Birim");
            Alanlar VBirimFiyat = new Alanlar(TagKey + ".BirimFiyat", "FIYAT", false, "STOK_STOK_BIRIM_FIYAT", "decimal", 18, 8, "", "", TagKey + ".Birim");
            Alanlar VBirimFiyatKdvDahil = new Alanlar(TagKey + ".BirimFiyatKdvDahil", "KDV_DAHILMI", true, "STOK_STOK_BIRIM_FIYAT", "bit", 0, 0, "Dahil", "Dahil|Hariç", TagKey + ".Birim");
            Alanlar VBirimFiyatDoviz = new Alanlar(TagKey + ".BirimFiyatDöviz", "DOVIZ_AD", true, "DOVIZ_AD", "bigint", 0, 0, "1", "DOVIZ_AD", TagKey + ".Birim");

            Alanlar VBirimEtiket = new Alanlar(TagKey + ".EtiketBirim", "FK_ETIKET_BIRIM_ADI", false, "STOK_STOK_BIRIM", "bigint", 0, 0, "", "STOK_BIRIM", TagKey + ".Birim");
            Alanlar VBirimEtiketBolen = new Alanlar(TagKey + ".EtiketBölen", "FK_ETIKET_BOLENI", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "1", "", TagKey + ".Birim");

            // Unlike the main set, the unit name here is not required. Every field except the
            // price name is flagged SabitOlamaz.
            VBirimAd.SabitOlamaz = true;
            VBirimCarpan.SabitOlamaz = true;
            VBirimBarkod.SabitOlamaz = true;
            VBirimBarkod.SabitOlamaz = true;
            VBirimFiyatAd.SabitOlamaz = false;
            VBirimFiyat.SabitOlamaz = true;
            VBirimFiyatKdvDahil.SabitOlamaz = true;
            VBirimFiyatDoviz.SabitOlamaz = true;
            VBirimEtiket.SabitOlamaz = true;
            VBirimEtiketBolen.SabitOlamaz = true;
            VBirimBarkod.BirAdet = false;
           

            AlanListesi.Add(VBirimAd);
            AlanListesi.Add(VBirimCarpan);
            AlanListesi.Add(VBirimBarkod);
            AlanListesi.Add(VBirimFiyatAd);
            AlanListesi.Add(VBirimFiyat);
            AlanListesi.Add(VBirimFiyatDoviz);
            AlanListesi.Add(VBirimFiyatKdvDahil);
            AlanListesi.Add(VBirimEtiket);
            AlanListesi.Add(VBirimEtiketBolen);
           

            HaricAlanlar.Add(VBirimAd);
            HaricAlanlar.Add(VBirimCarpan);
            HaricAlanlar.Add(VBirimBarkod);
            HaricAlanlar.Add(VBirimFiyatAd);
            HaricAlanlar.Add(VBirimFiyat);
            HaricAlanlar.Add(VBirimFiyatDoviz);
            HaricAlanlar.Add(VBirimFiyatKdvDahil);
            HaricAlanlar.Add(VBirimEtiket);
            HaricAlanlar.Add(VBirimEtiketBolen);
            return TagKey + ".Birim";
        }

        /// <summary>
        /// Runs Aktar and then the base start routine. Aktar's result is ignored, so the base
        /// routine also runs after a stop or failed validation.
        /// </summary>
        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
    }
}
