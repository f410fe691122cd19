/*
 * Imports grid rows as customer account cards. Each row is written into CARI, then into the
 * related address, discount, opening-balance, note and retail tables. The class declares one
 * Alanlar field per importable column and registers them in AlanListesi in the constructor. Before
 * an import, the user can add numbered extra address groups from a menu. AktarimBaslat calls
 * Aktar, which first checks that the grid has rows and that every required field is mapped or
 * fixed, then walks the DataTable row by row. For each row the group chain is saved before the
 * CARI write, and the dependent writes run only when that write returns a positive id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    /// Each field below is one mappable column. The names CariAdresKaydet builds for AlanBul, such
    /// as "V.Telefon", match the first constructor argument, and EkAdresMenu filters on the last
    /// argument through GrupAdi.
    /// </summary>
    class CariKartAktarim : Sablonlar.Sablon
    {
        /// <summary>
        /// Error count for one Aktar run. Aktar resets it, and any non-zero value stops the row
        /// loop from running at all.
        /// </summary>
        short HataSay;
        /// <summary>
        /// Number of extra address groups added through the menu. AdresEkle increments it, and
        /// Aktar saves groups 1 through this value for every row. Nothing here decreases it.
        /// </summary>
        short adresAdet;
        /// <summary>
        /// FINANS header shared by all opening-balance lines of one run. Aktar resets it to 0, and
        /// CariBakiyeKaydet creates it on the first row that needs it.
        /// </summary>
        long FinansId;
        /// <summary>
        /// Passed to KaydetTablo as a list separate from the CARI columns. Everything placed here
        /// is written by another method of this class: the sub-groups by CariGrupKaydet, the
        /// balance fields by CariBakiyeKaydet, and the numbered address fields by CariAdresKaydet.
        /// </summary>
        List<Alanlar> HaricAlanlar = new List<Alanlar>();
        /// <summary>
        /// Holds cariGrup0, whose Varsayilan Aktar overwrites with each row's resolved group id
        /// just before KaydetTablo is called.
        /// </summary>
        List<Alanlar> Ondegerler = new List<Alanlar>();
        internal string text = "Cari Kart Aktarımı";
        internal Alanlar cariId = new Alanlar("CariId", "ID", false, "CARI", "bigint", 0, 0, "CARI", "", "Genel");
        internal Alanlar aktif = new Alanlar("Aktif", "AKTIF", true, "CARI", "bit", 0, 0, "1", "", "Genel");
        /// <summary>
        /// Its AlanTablo value is also the code prefix in the next-number query at the start of
        /// Aktar. The constructor marks it Tekrarlanamaz.
        /// </summary>
        internal Alanlar kod = new Alanlar("CariKartKodu", "KOD", true, "CARI", "nvarchar", 100, 0, "+", "+|null", "Genel");
        internal Alanlar ad = new Alanlar("Cari Adı", "AD", true, "CARI", "nvarchar", 200, 0, "", "", "Genel");
        internal Alanlar ekad = new Alanlar("Cari Ek Adı", "EK_AD", false, "CARI", "nvarchar", 150, 0, "", "", "Genel");
        internal Alanlar tur = new Alanlar("Cari Tür", "CARI_TUR", true, "CARI", "bigint", 0, 0, "1", "CARI_TUR", "Genel");
        /// <summary>
        /// cariGrup0 to cariGrup3 are read together by CariGrupKaydet to build a parent chain. The
        /// constructor links each lower level to the one above through BagliAlan.
        /// </summary>
        internal Alanlar cariGrup0 = new Alanlar("CariGrubu", "CARI_GRUP", true, "CARI", "bigint", 0, 0, "", "CARI_GRUP", "Genel");
        internal Alanlar cariGrup1 = new Alanlar("CariGrubu 1", "CARI_GRUP", false, "CARI", "bigint", 0, 0, "", "CARI_GRUP", "Genel");
        internal Alanlar cariGrup2 = new Alanlar("CariGrubu 2", "CARI_GRUP", false, "CARI", "bigint", 0, 0, "", "CARI_GRUP", "Genel");
        internal Alanlar cariGrup3 = new Alanlar("CariGrubu 3", "CARI_GRUP", false, "CARI", "bigint", 0, 0, "", "CARI_GRUP", "Genel");
        internal Alanlar ustId = new Alanlar("ÜstId", "USTID", false, "CARI", "bigint", 0, 0, "0", "", "Genel");
        internal Alanlar kimlikNo = new Alanlar("TCKimlikNo", "KIMLIK_NO", false, "CARI", "nvarchar", 11, 0, "null", "", "Genel");
        internal Alanlar vergiNo = new Alanlar("VergiNo", "VERGI_NUMARASI", false, "CARI", "nvarchar", 10, 0, "null", "", "Genel");
        internal Alanlar vergiDairesi = new Alanlar("VergiDairesi", "VERGI_DAIRESI", false, "CARI", "nvarchar", 50, 0, "null", "", "Genel");
        internal Alanlar web = new Alanlar("Web", "WEB", false, "CARI", "nvarchar", 50, 0, "null", "", "Genel");
        internal Alanlar email = new Alanlar("EMail", "EMAIL", false, "CARI", "nvarchar", 150, 0, "null", "", "Genel");
        internal Alanlar temsilci = new Alanlar("Temsilci", "TEMSILCI", false, "CARI", "bigint", 0, 0, "0", "CARI_TEMSILCI", "Genel");
        /// <summary>
        /// The three devir fields feed CariBakiyeKaydet. devirBakiye and devirVade are kept out of
        /// the CARI write through HaricAlanlar.
        /// </summary>
        internal Alanlar devirBakiye = new Alanlar("Devir Bakiye", "TUTAR", false, "FINANS_DETAY", "decimal", 18, 8, "0", "", "Genel");
        internal Alanlar devirVade = new Alanlar("Devir Vadesi", "VADE", false, "FINANS_DETAY", "date", 0, 0, "Bugün", "", "Genel");
        internal Alanlar devirDoviz = new Alanlar("DevirDövizAd", "DOVIZ_AD", true, "FINANS_DETAY", "bigint", 0, 0, "1", "DOVIZ_AD", "Genel");
        /// <summary>
        /// Registered in AlanListesi only when ErpProgram.IskontoTanimKullanilir is set; otherwise
        /// no row value is mapped to it.
        /// </summary>
        internal Alanlar iskontoFiyatAd = new Alanlar("İskFiyatAdı", "STOK_FIYAT_AD", false, "ISKONTOLAR", "bigint", 0, 0, "0", "STOK_FIYAT_AD", "Parametreler");
        /// <summary>
        /// When IskontoTanimKullanilir is set, the constructor changes its AlanTablo to ISKONTOLAR
        /// and IskontoKaydet writes its value.
        /// </summary>
        internal Alanlar iskonto = new Alanlar("İskonto", "ISKONTO", false, "CARI", "nvarchar", 20, 0, "", "", "Parametreler");
        internal Alanlar vade = new Alanlar("Vade", "VADE", true, "CARI", "int", 0, 0, "0", "", "Parametreler");
        internal Alanlar vadeSecenek = new Alanlar("VadeSeçenekleri", "VADE_SECENEKLERI", true, "CARI", "bigint", 0, 0, " Karttaki vade günü ", "VADE_SECENEKLERI", "Parametreler");
        internal Alanlar vadeFarki = new Alanlar("VadeFarkı", "VADE_FARKI", true, "CARI", "decimal", 18, 8, "0", "", "Parametreler");
        internal Alanlar risk = new Alanlar("RiskLimiti", "RISK", true, "CARI", "decimal", 18, 2, "0", "", "Parametreler");
        internal Alanlar riskDavranis = new Alanlar("RiskDavranışı", "RISK_DAVRANISI", true, "CARI", "bigint", 0, 0, "Dikkate alma", "RISK_DAVRANISI", "Parametreler");
        internal Alanlar stokFiyatAd = new Alanlar("StokFiyatAd", "STOK_FIYAT_AD", true, "CARI", "bigint", 0, 0, "1016", "STOK_FIYAT_AD", "Parametreler");
        internal Alanlar dovizAd = new Alanlar("DövizAd", "DOVIZ_AD", true, "CARI", "bigint", 0, 0, "1", "DOVIZ_AD", "Parametreler");
        internal Alanlar cariTakipSekli = new Alanlar("CariTakipŞekli", "CARI_TAKIP_SEKLI", true, "CARI", "bigint", 0, 0, "Caride seçili döviz", "CARI_TAKIP_SEKLI", "Parametreler");
        internal Alanlar taksitGunu = new Alanlar("TaksitGünü", "TAKSIT_GUNU", true, "CARI", "int", 0, 0, "0", "", "Parametreler");
        internal Alanlar taksitKesimGunu = new Alanlar("TaksitKesimGünü", "TAKSIT_KESIM_GUNU", true, "CARI", "int", 0, 0, "0", "", "Parametreler");
        internal Alanlar taksitSayisi = new Alanlar("TaksitSayısı", "TAKSIT_SAYISI", true, "CARI", "int", 0, 0, "0", "", "Parametreler");
        internal Alanlar ticariSicilNo = new Alanlar("TicariSicilNo", "TICARI_SICILNO", false, "CARI", "nvarchar", 50, 0, "", "", "Parametreler");
        internal Alanlar mersisNo = new Alanlar("MersisNo", "MERSIS_NO", false, "CARI", "nvarchar", 20, 0, "", "", "Parametreler");
        internal Alanlar alisYapabilir = new Alanlar("AlışYapabilir", "ALIS_YAPILIR", false, "CARI", "bit", 0, 0, "Evet", "Evet|Hayır", "Kısıtlamalar");
        internal Alanlar satisYapabilir = new Alanlar("SatışYapabilir", "SATIS_YAPILIR", false, "CARI", "bit", 0, 0, "Evet", "Evet|Hayır", "Kısıtlamalar");
        internal Alanlar odemeYapabilir = new Alanlar("ÖdemeYapabilir", "ODEME_YAPILIR", false, "CARI", "bit", 0, 0, "Evet", "Evet|Hayır", "Kısıtlamalar");
        internal Alanlar iadeAlinir = new Alanlar("İadeAlınır", "IADE_ALINIR", false, "CARI", "bit", 0, 0, "Evet", "Evet|Hayır", "Kısıtlamalar");
        internal Alanlar iadeVerilir = new Alanlar("İadeVerilir", "IADE_VERILIR", false, "CARI", "bit", 0, 0, "Evet", "Evet|Hayır", "Kısıtlamalar");
        internal Alanlar siparisZorunlu = new Alanlar("SiparişZorunlu", "SIPARIS_ZORUNLU", false, "CARI", "bit", 0, 0, "Evet", "Evet|Hayır", "Kısıtlamalar");
        internal Alanlar aylikSatisLimit = new Alanlar("AylıkSatışLimiti", "AYLIK_SATIS_LIMITI", false, "CARI", "decimal", 18, 8, "0", "", "Kısıtlamalar");
        internal Alanlar gunlukSatisLimit = new Alanlar("GünlükSatışLimiti", "GUNLUK_SATIS_LIMITI", false, "CARI", "decimal", 18, 8, "0", "", "Kısıtlamalar");
        internal Alanlar ozelKod1 = new Alanlar("ÖzelKod1", "CARI_OZEL_KOD_1", false, "CARI", "bigint", 0, 0, "0", "CARI_OZEL_KOD_1", "Özel Kodlar");
        internal Alanlar ozelKod2 = new Alanlar("ÖzelKod2", "CARI_OZEL_KOD_2", false, "CARI", "bigint", 0, 0, "0", "CARI_OZEL_KOD_2", "Özel Kodlar");
        internal Alanlar ozelKod3 = new Alanlar("ÖzelKod3", "CARI_OZEL_KOD_3", false, "CARI", "bigint", 0, 0, "0", "CARI_OZEL_KOD_3", "Özel Kodlar");
        internal Alanlar ozelKod4 = new Alanlar("ÖzelKod4", "CARI_OZEL_KOD_4", false, "CARI", "bigint", 0, 0, "0", "CARI_OZEL_KOD_4", "Özel Kodlar");
        internal Alanlar ozelKod5 = new Alanlar("ÖzelKod5", "CARI_OZEL_KOD_5", false, "CARI", "bigint", 0, 0, "0", "CARI_OZEL_KOD_5", "Özel Kodlar");
        /// <summary>
        /// istihbarat and aciklama are written to their own tables by Istihbarat_Kaydet and
        /// KartAciklama_Kaydet, keyed by the customer id.
        /// </summary>
        internal Alanlar istihbarat = new Alanlar("İstihbarat", "AD", false, "ISTIHBARAT", "nvarchar", 400, 0, "", "ISTIHBARAT", "Özel Kodlar");
        internal Alanlar aciklama = new Alanlar("Kart Açıklama", "AD", false, "KART_ACIKLAMA", "nvarchar", 400, 0, "", "KART_ACIKLAMA", "Özel Kodlar");
        internal Alanlar kartNoPerakende = new Alanlar("Perakende KartNo", "KARTNO", false, "CARI_PERAKENDE", "nvarchar", 50, 0, "", "", "Perakende");
        internal Alanlar dogumGunu = new Alanlar("Doğum Günü", "DOGUM_GUNU", false, "CARI_PERAKENDE", "date", 50, 0, "", "", "Perakende");
        internal Alanlar evlilikGunu = new Alanlar("Evlilik Günü", "EVLILIK_GUBU", false, "CARI_PERAKENDE", "date", 50, 0, "", "", "Perakende");
        /// <summary>
        /// The V-prefixed fields make up the default address. CariAdresKaydet looks them up as "V."
        /// plus a suffix, so these labels must keep exactly this form.
        /// </summary>
        internal Alanlar VAdresAd = new Alanlar("V.AdresAdı", "AD", true, "CARI_ADRES", "nvarchar", 50, 0, "İŞ", "", "Genel");
        internal Alanlar VAdres = new Alanlar("V.Adres", "ADRES", true, "CARI_ADRES", "nvarchar", 150, 0, "", "", "Genel");
        internal Alanlar VIlce = new Alanlar("V.Ilce", "ILILCE", true, "CARI_ADRES", "bigint", 0, 0, "", "ILILCE_W", "Genel");
        /// <summary>
        /// Its table is "temp". CariAdresKaydet passes it together with VIlce to IlceDegerGetir to
        /// obtain the district id, instead of writing it as a column of its own.
        /// </summary>
        internal Alanlar VSehir = new Alanlar("V.Sehir", "ILILCE", false, "temp", "nvarchar", 50, 0, "", "", "Genel");
        internal Alanlar VPostaKodu = new Alanlar("V.PostaKutusu", "POSTA_KUTUSU", false, "CARI_ADRES", "nvarchar", 10, 0, "", "", "Genel");
        internal Alanlar VYetkili = new Alanlar("V.Yetkili", "YETKILI", true, "CARI_ADRES", "nvarchar", 100, 0, "", "", "Genel");
        internal Alanlar VEnlem = new Alanlar("V.Enlem", "ENLEM", true, "CARI_ADRES", "nvarchar", 20, 0, "", "", "Genel");
        internal Alanlar VBoylam = new Alanlar("V.Boylam", "BOYLAM", true, "CARI_ADRES", "nvarchar", 20, 0, "", "", "Genel");
        internal Alanlar VTelefon = new Alanlar("V.Telefon", "TELEFON", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar VTelefonCep = new Alanlar("V.TelefonCep", "TELEFON_CEP", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar VFaks = new Alanlar("V.Faks", "FAX", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar VEMail = new Alanlar("V.EMail", "EMail", true, "CARI_ADRES", "nvarchar", 150, 0, "", "", "Genel");
        internal Alanlar VGun = new Alanlar("V.Gün", "GUN", true, "CARI_ADRES", "bigint", 0, 0, "", "GUN", "Genel");
        /// <summary>
        /// The two prm fields go into Parametreler rather than AlanListesi. CariAdresKaydet reads
        /// prmAdresEkle's ParamObje as a CheckBox.
        /// </summary>
        internal Alanlar prmTCTekrar = new Alanlar("TC KimlikNo Tekrarlanmasın", "TEKRAR", false, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");
        internal Alanlar prmAdresEkle = new Alanlar("Varsayılan Adres Ekle", "ADRESEKLE", false, "PARAMETRE", "bit", 0, 0, "1", "Evet|Hayır", "Genel");

        /// <summary>
        /// The order of the AlanListesi.Add calls is the registration order. Address groups added
        /// later from the menu are appended after evlilikGunu.
        /// </summary>
        public CariKartAktarim()
        {
            HataSay = 0;
            adresAdet = 0;
            SablonAdi = "Cari Kart Aktarımı";
            SablonSinif = "CARİ";
            cariId.Gorunur = false;
            aktif.Gorunur = false;
            // SabitOlamaz is given to free-text and per-row values: names, tax and identity
            // numbers, address and phone fields, balance, notes and dates. Lookup-backed fields
            // such as tur, dovizAd and the groups are left without it.
            cariId.SabitOlamaz = true;
            ad.SabitOlamaz = true;
            ekad.SabitOlamaz = true;
            VAdres.SabitOlamaz = true;
            VYetkili.SabitOlamaz = true;
            VEnlem.SabitOlamaz = true;
            VBoylam.SabitOlamaz = true;
            VTelefon.SabitOlamaz = true;
            VTelefonCep.SabitOlamaz = true;
            VFaks.SabitOlamaz = true;
            VEMail.SabitOlamaz = true;
            VPostaKodu.SabitOlamaz = true;
            vergiDairesi.SabitOlamaz = true;
            vergiNo.SabitOlamaz = true;
            kimlikNo.SabitOlamaz = true;
            web.SabitOlamaz = true;
            email.SabitOlamaz = true;
            VSehir.SabitOlamaz = true;
            ustId.SabitOlamaz = true;
            aktif.SabitOlamaz = true;
            devirBakiye.SabitOlamaz = true;
            istihbarat.SabitOlamaz = true;
            aciklama.SabitOlamaz = true;
            kartNoPerakende.SabitOlamaz = true;
            dogumGunu.SabitOlamaz = true;
            evlilikGunu.SabitOlamaz = true;
            // Chains the sub-groups: level 1 under 0, 2 under 1, 3 under 2. This is the same
            // parent order CariGrupKaydet uses when it saves the chain.
            cariGrup1.BagliAlan = cariGrup0;
            cariGrup2.BagliAlan = cariGrup1;
            cariGrup3.BagliAlan = cariGrup2;
            AlanListesi.Add(cariId);
            AlanListesi.Add(kod);
            AlanListesi.Add(ad);
            AlanListesi.Add(ekad);
            AlanListesi.Add(tur);
            AlanListesi.Add(cariGrup0);
            AlanListesi.Add(cariGrup1);
            AlanListesi.Add(cariGrup2);
            AlanListesi.Add(cariGrup3);
            AlanListesi.Add(kimlikNo);
            AlanListesi.Add(vergiNo);
            AlanListesi.Add(vergiDairesi);
            AlanListesi.Add(web);
            AlanListesi.Add(email);
            AlanListesi.Add(temsilci);
            AlanListesi.Add(devirBakiye);
            AlanListesi.Add(devirVade);
            AlanListesi.Add(devirDoviz);
            AlanListesi.Add(ustId);
            AlanListesi.Add(aktif);
            AlanListesi.Add(ticariSicilNo);
            AlanListesi.Add(mersisNo);
            AlanListesi.Add(istihbarat);
            AlanListesi.Add(aciklama);
            AlanListesi.Add(iskonto);
            // With discount definitions enabled, iskonto moves to ISKONTOLAR and its price-list
            // companion is registered right after it.
            if (ErpProgram.IskontoTanimKullanilir)
            {
                iskonto.AlanTablo = "ISKONTOLAR";
                AlanListesi.Add(iskontoFiyatAd);
            }
            AlanListesi.Add(vade);
            AlanListesi.Add(vadeSecenek);
            AlanListesi.Add(vadeFarki);
            AlanListesi.Add(risk);
            AlanListesi.Add(riskDavranis);
            AlanListesi.Add(stokFiyatAd);
            AlanListesi.Add(dovizAd);
            AlanListesi.Add(cariTakipSekli);
            AlanListesi.Add(taksitGunu);
            AlanListesi.Add(taksitKesimGunu);
            AlanListesi.Add(taksitSayisi);
            AlanListesi.Add(alisYapabilir);
            AlanListesi.Add(satisYapabilir);
            AlanListesi.Add(odemeYapabilir);
            AlanListesi.Add(iadeAlinir);
            AlanListesi.Add(iadeVerilir);
            AlanListesi.Add(siparisZorunlu);
            AlanListesi.Add(aylikSatisLimit);
            AlanListesi.Add(gunlukSatisLimit);
            AlanListesi.Add(ozelKod1);
            AlanListesi.Add(ozelKod2);
            AlanListesi.Add(ozelKod3);
            AlanListesi.Add(ozelKod4);
            AlanListesi.Add(ozelKod5);
            AlanListesi.Add(VAdresAd);
            AlanListesi.Add(VAdres);
            AlanListesi.Add(VSehir);
            AlanListesi.Add(VIlce);
            AlanListesi.Add(VPostaKodu);
            AlanListesi.Add(VYetkili);
            AlanListesi.Add(VEnlem);
            AlanListesi.Add(VBoylam);
            AlanListesi.Add(VTelefon);
            AlanListesi.Add(VTelefonCep);
            AlanListesi.Add(VFaks);
            AlanListesi.Add(VEMail);
            AlanListesi.Add(VGun);
            AlanListesi.Add(kartNoPerakende);
            AlanListesi.Add(dogumGunu);
            AlanListesi.Add(evlilikGunu);
            // YoksaEkle goes only to the special-code and group fields, each of which is backed by
            // a named lookup list.
            ozelKod1.YoksaEkle = true;
            ozelKod2.YoksaEkle = true;
            ozelKod3.YoksaEkle = true;
            ozelKod4.YoksaEkle = true;
            ozelKod5.YoksaEkle = true;
            cariGrup0.YoksaEkle = true;
            cariGrup1.YoksaEkle = true;
            cariGrup2.YoksaEkle = true;
            cariGrup3.YoksaEkle = true;
            // Aktar calls TekrarlanamazListeGuncelle before importing, and that call covers the
            // fields marked here.
            cariId.Tekrarlanamaz = true;
            kod.Tekrarlanamaz = true;
            // Parameters and the extra menu are prepared during construction, so they exist before
            // any AktarimBaslat call.
            Parametre_Yukle();
            EkMenuHazirla();
        }
        void Parametre_Yukle()
        {
            Parametreler.Add(prmTCTekrar);
            Parametreler.Add(prmAdresEkle);
        }
        /// <summary>
        /// Runs one import. GRD.DataSource must be a DataTable, because the row loop casts it
        /// directly. Validation errors are written to TXT, and PBAR tracks the rows processed.
        /// </summary>
        public void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // Per-run state is reset here. adresAdet and the added address fields are not reset,
            // so groups added earlier stay in effect.
            FinansId = 0;
            SatirNo = 0;


            // Takes codes of the form prefix-number and returns the highest numeric part plus one.
            // For example, with CARI-41 and CARI-42 present it returns 43. With no matching code
            // the default 0 is used.
            OSatirNo = DataLayer.SQLInt32("SELECT TOP 1 CAST(REPLACE(KOD,'" + kod.AlanTablo + "-','') AS BIGINT)+1 FROM CARI WHERE KOD LIKE '" + kod.AlanTablo + "-%' AND ISNUMERIC(REPLACE(KOD,'" + kod.AlanTablo + "-',''))=1 ORDER BY REPLACE(KOD,'" + kod.AlanTablo + "-','') DESC", 0, ErpProgram.dbInfo);

            TekrarlanamazListeGuncelle();

            // Both checks below add to the count, so all problems are reported together before
            // anything is written.
            HataSay = 0;
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                HataSay += 1;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }
            // Only cariGrup0 reaches KaydetTablo as a default. The other group levels and the
            // balance fields are excluded because other methods handle them.
            Ondegerler.Add(cariGrup0);
            HaricAlanlar.Add(cariGrup1);
            HaricAlanlar.Add(cariGrup2);
            HaricAlanlar.Add(cariGrup3);
            HaricAlanlar.Add(devirBakiye);
            HaricAlanlar.Add(devirVade);
            // A required field counts as missing when it has no mapped Kolon and either has no
            // fixed row or that row's third cell is empty. The field labelled V.BirimÇarpan is
            // exempt.
            foreach (Alanlar A in AlanListesi)
            {
                if (A.Zorunlu)
                {
                    System.Windows.Forms.DataGridViewRow R = A.SabitSatir;
                    if ((A.Kolon == null & (R == null || R.Cells[2].Value == null)) & A.Etiket != "V.BirimÇarpan")
                    {
                        HataSay += 1;
                        HataYaz("Mecburi Alan Boş Olamaz : " + A.Etiket, ref TXT);
                    }
                }
            }
            if (HataSay == 0)
            {
                DataTable T = (DataTable)GRD.DataSource;
                // Maximum is the row count plus one, while Value reaches at most the row count.
                PBAR.Maximum = T.Rows.Count + 1;
                PBAR.Minimum = 0;
                foreach (DataRow SATIR in T.Rows)
                {
                    // The group chain is resolved before the CARI write because its id becomes
                    // cariGrup0's default. A -1 result means the top-level group name was empty,
                    // so the row is reported and skipped without advancing SatirNo or the progress
                    // bar.
                    long gID = CariGrupKaydet(SATIR, ref TXT);
                    if (gID == -1)
                    {
                        HataYaz("Cari Grubu Bulunanadı ..!", ref TXT);
                        continue;
                    }
                    cariGrup0.Varsayilan = gID.ToString();
                    SatirNo += 1;
                    PBAR.Value = SatirNo;
                    long RCariID = KaydetTablo("CARI", SATIR, ref TXT, Ondegerler, HaricAlanlar);
                    // Dependent tables need the new customer id, so nothing below runs when
                    // KaydetTablo returns zero or less.
                    if (RCariID > 0)
                    {
                        // The default address "V" is saved first, then the discount, then numbered
                        // groups. For example, with two added groups the prefixes "1" and "2" are
                        // saved in that order.
                        CariAdresKaydet(SATIR, RCariID, "V");
                        if (ErpProgram.IskontoTanimKullanilir)
                            IskontoKaydet(SATIR, RCariID);
                        if (adresAdet > 0)
                        {
                            for (int x = 1; x <= adresAdet; x++)
                                CariAdresKaydet(SATIR, RCariID, x.ToString());
                        }

                        // Each of these methods checks its own inputs and writes nothing when they
                        // are empty.
                        CariBakiyeKaydet(RCariID, SATIR);
                        Istihbarat_Kaydet(SATIR, RCariID);
                        KartAciklama_Kaydet(SATIR, RCariID);
                        Perakende_Kaydet(SATIR, RCariID);
                    }

                }
            }
        }
        /// <summary>
        /// Creates or updates the account-wide discount row for one customer. Returns that row's
        /// id, or -1 when the SQL call fails.
        /// </summary>
        long IskontoKaydet(DataRow SATIR, long RCariId)
        {
            // Single quotes are doubled because the value is placed inside a quoted SQL literal.
            string Iskonto = DataLayer.IskMetin(DegerGetir(iskonto, SATIR)).Replace("'", "''");
            long StokFiyatAd = 0;
            if (!long.TryParse(DegerGetir(iskontoFiyatAd, SATIR), out StokFiyatAd))
                StokFiyatAd = 0;
            // Matches only the general row for this customer: every other dimension zero and no
            // date range. A row limited by stock, brand, quantity or dates is never matched. The
            // default -1 means no such row exists.
            long esID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ISKONTOLAR WHERE TR_CARI_GRUP=0 AND CARI_ISKONTO_GRUBU=0 AND CARI=" + RCariId + " AND TR_STOK_GRUP=0 AND STOK_MARKA=0 AND MIN=0 AND MAX=0 AND STOK=0 AND BASLANGIC_TARIHI IS NULL AND BITIS_TARIHI IS NULL", -1, ErpProgram.dbInfo);
            if (esID == -1)
            {
                // New rows take their id from the ISKONTOLAR sequence and store both the price
                // list and the discount text.
                esID = DataLayer.SQLSequences("ISKONTOLAR", ErpProgram.dbInfo);
                string SQL = "INSERT INTO ISKONTOLAR (ID,BELGE_YONU,BASLANGIC_TARIHI,BITIS_TARIHI,TR_CARI_GRUP,CARI_ISKONTO_GRUBU,CARI,TR_STOK_GRUP,STOK_ISKONTO_GRUBU,STOK_MARKA,STOK,MIN,MAX,STOK_FIYAT_AD,ISKONTO,PASIF)";
                SQL += " VALUES (" + esID + ",2,NULL,NULL,0,0," + RCariId + ",0,0,0,0,0,0," + StokFiyatAd + ",'" + Iskonto + "',0)";
                if (DataLayer.SQLCalistir(SQL, ErpProgram.dbInfo))
                {
                    return esID;
                }

                return -1;
            }
            // An existing row gets only its ISKONTO column updated; its STOK_FIYAT_AD stays as it
            // was.
            if (DataLayer.SQLCalistir("UPDATE ISKONTOLAR SET ISKONTO='" + Iskonto + "' WHERE ID=" + esID, ErpProgram.dbInfo))
            {
                return esID;
            }

            return -1;
        }
        /// <summary>
        /// Writes one opening-balance line to FINANS_DETAY under the run's shared FINANS header.
        /// The amount's sign decides whether the customer is debtor or creditor against the firm's
        /// devir card.
        /// </summary>
        void CariBakiyeKaydet(long RCariId, DataRow SATIR)
        {
            // Defaults to -1 when FIRMASABITLERI has no row, and the final check then blocks the
            // insert.
            long DevirID = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
            string Tutar = DegerGetir(devirBakiye, SATIR);
            string sVade = DegerGetir(devirVade, SATIR);
            string Doviz = DegerGetir(devirDoviz, SATIR);
            decimal DvKur = 1;
            long DovizId;
            // The currency must parse as an integer under the invariant culture. A non-numeric
            // value blocks the insert entirely.
            bool dovizGecerli = long.TryParse(Doviz, NumberStyles.Integer, CultureInfo.InvariantCulture, out DovizId);
            // The stored amount is unsigned; the sign is carried by the debtor/creditor choice
            // below. tutarGecerli checks this unsigned text with only a decimal point allowed.
            string tutarMetin = Tutar.Replace("-", "");
            bool tutarGecerli = decimal.TryParse(tutarMetin, NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out _);
            // A rate is read only for a currency other than "1". The default of 1 is used when no
            // rate row exists.
            if (Doviz != "1" & dovizGecerli)
                DvKur = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + DovizId + "'", 1, ErpProgram.dbInfo);
            decimal dTutar = default;
            DateTime vTarih;
            // This parse uses the current culture, while tutarGecerli used the invariant one. Both
            // must succeed for the line to be written.
            bool Aktar = decimal.TryParse(Tutar, out dTutar);
            bool cTarih = DateTime.TryParse(sVade, out vTarih);
            string ALACAKLI = "0";
            string BORCLU = "0";
            // Example: "-150" gives dTutar -150, so BORCLU is the customer, ALACAKLI is DevirID
            // and TUTAR is written as 150. A positive amount swaps the two.
            if (dTutar > 0)
            {
                ALACAKLI = RCariId.ToString();
                BORCLU = DevirID.ToString();
            }

            if (dTutar < 0)
            {
                BORCLU = RCariId.ToString();
                ALACAKLI = DevirID.ToString();
            }

            if (dTutar == 0)
            {
                Aktar = false;
            }

            // A due date that does not parse is replaced with today in yyyy-MM-dd form.
            if (cTarih == false)
            {
                sVade = DateTime.Now.Date.ToString("yyyy-MM-dd");
            }

            if (DevirID > 0 & Aktar & dovizGecerli & tutarGecerli)
            {
                // The header is created once per run. If creation fails, FinansId stays 0 and the
                // next row tries again.
                if (FinansId == 0)
                    FinansId = FinansIdBul();
                if (FinansId > 0)
                {
                    long RefId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                    string SQL = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                    // The rate is formatted with five to six decimals, for example 32.5 becomes
                    // 32.50000. Commas are turned into dots for cultures that use a comma
                    // separator.
                    SQL += RefId + "," + FinansId + ",63," + DovizId + "," + DvKur.ToString("#0.#00000").Replace(",", ".") + "," + BORCLU + "," + ALACAKLI + "," + tutarMetin + ",0,0,0,'" + sVade + "',0,'Devir Aktarımı',0,GETDATE(),0)";
                    DataLayer.SQLCalistir(SQL, ErpProgram.dbInfo);
                }
            }

        }
        /// <summary>
        /// Creates a FINANS header using the first LOKASYON, KASA_AD and PROJE ids, or 0 when a
        /// table is empty. It uses a fixed document number and the current date. Returns the new
        /// id, or 0 when the insert fails.
        /// </summary>
        public long FinansIdBul()
        {
            long Id = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long lokID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0, ErpProgram.dbInfo);
            long kasaID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0, ErpProgram.dbInfo);
            string projeID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0, ErpProgram.dbInfo).ToString();
            if (DataLayer.SQLCalistir("INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) VALUES (" + Id + "," + projeID + "," + lokID + "," + kasaID + ",'CA00000001',GETDATE(),GETDATE(),0,0,0)", ErpProgram.dbInfo))
            {
                return Id;
            }

            return 0;
        }
        /// <summary>
        /// Saves one address group for a customer: prefix "V" is the default address, and "1", "2"
        /// and so on are the groups added from the menu. Returns CariAdres.CariAdresId's result, or
        /// 0 when nothing is written.
        /// </summary>
        public long CariAdresKaydet(DataRow SATIR, long CariId, string AdresOnEk)
        {
            long Sonuc = 0;
            Alanlar pAdres = AlanBul(AdresOnEk + ".AdresAdı");
            Alanlar Adres = AlanBul(AdresOnEk + ".Adres");
            Alanlar Ilce = AlanBul(AdresOnEk + ".Ilce");
            Alanlar pKutu = AlanBul(AdresOnEk + ".PostaKutusu");
            Alanlar Yetkili = AlanBul(AdresOnEk + ".Yetkili");
            Alanlar Enlem = AlanBul(AdresOnEk + ".Enlem");
            Alanlar Boylam = AlanBul(AdresOnEk + ".Boylam");
            Alanlar Telefon = AlanBul(AdresOnEk + ".Telefon");
            Alanlar TelefonCep = AlanBul(AdresOnEk + ".TelefonCep");
            Alanlar Faks = AlanBul(AdresOnEk + ".Faks");
            Alanlar EMail = AlanBul(AdresOnEk + ".EMail");
            Alanlar Sehir = AlanBul(AdresOnEk + ".Sehir");
            Alanlar Gun = AlanBul(AdresOnEk + ".Gün");
            // The later test uses the non-short-circuit &, so ckAdres.Checked is evaluated for
            // every prefix. ParamObje must therefore be a non-null CheckBox even when saving
            // numbered groups.
            CheckBox ckAdres = prmAdresEkle.ParamObje;
            // A group whose address or district field is not registered is skipped and returns 0.
            if (Adres != null & Ilce != null)
            {
                bool Varsayilan = false;
                if (AdresOnEk == "V")
                {
                    Varsayilan = true;
                }
                else
                {
                    Varsayilan = false;
                }

                // Values may come back bare or as quoted SQL literals, which is why the checks
                // below treat both "" and "''" as empty.
                string RAdres = DegerGetir(Adres, SATIR);
                string RpAdres = DegerGetir(pAdres, SATIR);
                // The district id is resolved from the city and district fields together.
                // long.Parse requires an integer string here, and any other text throws.
                long RIlce = long.Parse(IlceDegerGetir(Sehir, Ilce, SATIR));
                string RPKutu = DegerGetir(pKutu, SATIR);
                string RYetkili = DegerGetir(Yetkili, SATIR);
                string REnlem = DegerGetir(Enlem, SATIR);
                string RBoylam = DegerGetir(Boylam, SATIR);
                string RTelefon = DataLayer.TelFormat(DegerGetir(Telefon, SATIR));
                string RTelefonCep = DataLayer.TelFormat(DegerGetir(TelefonCep, SATIR));
                string RFaks = DataLayer.TelFormat(DegerGetir(Faks, SATIR));
                string REMail = DegerGetir(EMail, SATIR);
                string RGun = DegerGetir(Gun, SATIR);
                // For the default address with the checkbox ticked, placeholders fill an empty
                // address or name, so a row with no address data still gets one address.
                if (AdresOnEk == "V" & ckAdres.Checked == true)
                {
                    if (RAdres == "" | RAdres == "''")
                    {
                        RAdres = "'Adres Giriniz'";
                    }

                    if (RpAdres == "" | RpAdres == "''")
                    {
                        RpAdres = "'" + AdresOnEk + ". Adres'";
                    }

                }
                else if (AdresOnEk != "V" & (RpAdres == "''" | RpAdres == pAdres.Varsayilan))
                    RpAdres = "'" + pAdres.Varsayilan + "'";

                // The address is written only when both the address and its name are non-empty
                // once quote pairs are removed.
                if (RAdres.Replace("''", "") != "" & RpAdres.Replace("''", "") != "")
                {
                    var cariAdres = new CariAdres();
                    Sonuc = cariAdres.CariAdresId(CariId, RpAdres, RAdres, RIlce, Varsayilan, RPKutu, RYetkili, REnlem, RBoylam, RTelefon, RTelefonCep, RFaks, REMail, 0, RGun);
                }

                return Sonuc;
            }

            return Sonuc;
        }
        /// <summary>
        /// Returns the id of the deepest group saved for the row, or -1 when the top-level name is
        /// empty. A fixed top-level value bypasses saving altogether.
        /// </summary>
        long CariGrupKaydet(DataRow SATIR, ref TextBox TXT)
        {
            long gID = 0;
            // When cariGrup0 has an editable fixed row holding a number, that id is used for every
            // row and no group is saved. SabitSatir must be non-null here.
            if (!(cariGrup0.SabitSatir.ReadOnly) && long.TryParse(Convert.ToString(cariGrup0.SabitSatir.Cells[2].Value), out gID))
            {
                return gID;
            }
            var Grup = new CariGrup();
            string g0 = DegerGetir(cariGrup0, SATIR, true);
            string g1 = DegerGetir(cariGrup1, SATIR, true);
            string g2 = DegerGetir(cariGrup2, SATIR, true);
            string g3 = DegerGetir(cariGrup3, SATIR, true);
            // Each level is saved under the id of the level above it, and the chain stops at the
            // first empty name. For example, g0 "A" saved as 5 and g1 "B" saved as 9 with g2 empty
            // returns 9. A non-positive id from a save is returned as is, and only -1 makes Aktar
            // skip the row.
            if (g0 != "")
            {
                gID = Grup.CariGrupKaydet(g0, 0, "", 0, 0m, 0m, 0, true, 7, false, false, false, false, false, false, false, true, true, false);
                if (gID > 0 & g1 != "")
                {
                    gID = Grup.CariGrupKaydet(g1, gID, "", 0, 0m, 0m, 0, true, 7, false, false, false, false, false, false, false, true, true, false);
                    if (gID > 0 & g2 != "")
                    {
                        gID = Grup.CariGrupKaydet(g2, gID, "", 0, 0m, 0m, 0, true, 7, false, false, false, false, false, false, false, true, true, false);
                        if (gID > 0 & g3 != "")
                        {
                            gID = Grup.CariGrupKaydet(g3, gID, "", 0, 0m, 0m, 0, true, 7, false, false, false, false, false, false, false, true, true, false);
                        }
                        else
                        {
                            return gID;
                        }
                    }
                    else
                    {
                        return gID;
                    }
                }
                else
                {
                    return gID;
                }
            }
            else
            {
                // An empty top-level name yields -1 even when lower levels have values.
                gID = -1;
            }
            return gID;
        }
        /// <summary>
        /// Stores the intelligence note for a customer under an ISTIHBARAT row whose ID is the
        /// customer id. Blank, NULL and 'NULL' values (case-insensitive) are ignored. It only
        /// inserts and never updates.
        /// </summary>
        bool Istihbarat_Kaydet(DataRow SATIR, long RCariId)
        {
            string Ist = DegerGetir(istihbarat, SATIR);
            if (Ist != null && (Ist.Trim() != "" & Ist.Trim().ToUpper() != "NULL") & Ist.Trim().ToUpper() != "'NULL'")
            {
                // The text is wrapped in a fixed HTML document, with CR-LF line breaks turned into
                // <br/> so the lines survive in the stored markup.
                if (!DataLayer.SQLCalistir("INSERT INTO ISTIHBARAT (ID,AD)" + " VALUES (" + RCariId + ",'" + "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">  <html xmlns=\"http://www.w3.org/1999/xhtml\">   <head>    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><title>    </title>    <style type=\"text/css\">     .cs95E872D0{text-align:left;text-indent:0pt;margin:0pt 0pt 0pt 0pt}     .cs1B16EEB5{color:#000000;background-color:transparent;font-family:Calibri;font-size:11pt;font-weight:normal;font-style:normal;}    </style>   </head>   <body>    <p class=\"cs95E872D0\"><span class=\"cs1B16EEB5\">" + DataLayer.TirnakTemizle(Ist).Trim().Replace("\r\n", "<br/>") + "</span></p></body>" + "  </html>')", ErpProgram.dbInfo))
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }

            return false;
        }
        /// <summary>
        /// Same rules as Istihbarat_Kaydet, but writes to KART_ACIKLAMA and adds the current date.
        /// </summary>
        bool KartAciklama_Kaydet(DataRow SATIR, long RCariId)
        {
            string Acik = DegerGetir(aciklama, SATIR);
            if (Acik != null && (Acik.Trim() != "" & Acik.Trim().ToUpper() != "NULL") & Acik.Trim().ToUpper() != "'NULL'")
            {
                if (!DataLayer.SQLCalistir("INSERT INTO KART_ACIKLAMA (ID,AD,TARIH) VALUES (" + RCariId + ",'" + "<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">  <html xmlns=\"http://www.w3.org/1999/xhtml\">   <head>    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><title>    </title>    <style type=\"text/css\">     .cs95E872D0{text-align:left;text-indent:0pt;margin:0pt 0pt 0pt 0pt}     .cs1B16EEB5{color:#000000;background-color:transparent;font-family:Calibri;font-size:11pt;font-weight:normal;font-style:normal;}    </style>   </head>   <body>    <p class=\"cs95E872D0\"><span class=\"cs1B16EEB5\">" + DataLayer.TirnakTemizle(Acik).Trim().Replace("\r\n", "<br/>") + "</span></p></body>" + "  </html>',GETDATE())", ErpProgram.dbInfo))
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }

            return false;
        }
        /// <summary>
        /// Creates or updates the single CARI_PERAKENDE row for a customer. Returns false when
        /// there is nothing to store or the SQL fails.
        /// </summary>
        bool Perakende_Kaydet(DataRow SATIR, long RCariId)
        {
            string KartNo = DegerGetir(kartNoPerakende, SATIR);
            string Dogum = DegerGetir(dogumGunu, SATIR);
            string Evlilik = DegerGetir(evlilikGunu, SATIR);
            var dD = default(DateTime);
            // Dates that do not parse stay at DateTime.MinValue, which is later written as NULL.
            DateTime.TryParse(Dogum, out dD);
            var dE = default(DateTime);
            DateTime.TryParse(Evlilik, out dE);
            // Nothing is stored when the card number is empty ("null" or "''") and neither date
            // parsed.
            if ((KartNo.Equals("null") | KartNo.Equals("''")) & dE.Equals(DateTime.MinValue) & dD.Equals(DateTime.MinValue))
            {
                return false;
            }

            if (dD.Equals(DateTime.MinValue))
            {
                Dogum = "NULL";
            }
            else
            {
                Dogum = "'" + dD.ToString("yyyy-MM-dd") + "'";
            }

            if (dE.Equals(DateTime.MinValue))
            {
                Evlilik = "NULL";
            }
            else
            {
                Evlilik = "'" + dE.ToString("yyyy-MM-dd") + "'";
            }

            // Only an empty card number becomes NULL. Any other value is placed into the SQL as
            // given, so it must already be a literal.
            if (KartNo == "")
            {
                KartNo = "NULL";
            }

            // The lookup defaults to 0, which is taken to mean the customer has no retail row yet.
            long ReID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_PERAKENDE WHERE CARI=" + RCariId, 0, ErpProgram.dbInfo);
            if (ReID == 0)
            {
                ReID = DataLayer.SQLSequences("CARI_PERAKENDE", ErpProgram.dbInfo);
                string SQL = "INSERT INTO CARI_PERAKENDE (ID,CARI,KARTNO,DOGUMGUNU,EVLILIKGUNU) VALUES (";
                SQL += ReID + "," + RCariId + "," + KartNo + "," + Dogum + "," + Evlilik + ")";
                if (!DataLayer.SQLCalistir(SQL, ErpProgram.dbInfo))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                if (!DataLayer.SQLCalistir("UPDATE CARI_PERAKENDE SET KARTNO=" + KartNo + ", DOGUMGUNU=" + Dogum + ",EVLILIKGUNU=" + Evlilik + " WHERE ID=" + ReID, ErpProgram.dbInfo))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Runs this class's import first and the base step afterwards.
        /// </summary>
        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
        /// <summary>
        /// Ek Menü Hazırlanır..!
        /// </summary>
        public void EkMenuHazirla()
        {
            // Adds the "Yeni Adres Ekle" item, followed by EklenenMenu, which collects one submenu
            // per added address group.
            var MenuAdresEkle = new ToolStripMenuItem("Yeni Adres Ekle");
            MenuAdresEkle.Name = "yeniEkle";
            MenuAdresEkle.Click += EkAdresMenu;
            MenuAdresEkle.ImageScaling = ToolStripItemImageScaling.None;
            EkMenu.Add(MenuAdresEkle);
            EkMenu.Add(EklenenMenu);
        }
        /// <summary>
        /// Each click adds one numbered address group and lists its fields under EklenenMenu.
        /// </summary>
        void EkAdresMenu(object sender, EventArgs e)
        {
            string AdresGrup = AdresEkle();
            // Filters on the group name AdresEkle returned, so only the fields just created are
            // listed.
            List<Alanlar> ListA = AlanListesi.Where(x => x.GrupAdi == AdresGrup).ToList();

            ToolStripMenuItem MenuHepsi = new ToolStripMenuItem(AdresGrup);
            EklenenMenu.DropDownItems.Add(MenuHepsi);
            EklenenMenu.Tag = "EkAlan";
            EklenenMenu.Name = "EKLENEN";
            MenuHepsi.ImageScaling = ToolStripItemImageScaling.None;
            foreach (Alanlar A in ListA)
            {
                ToolStripMenuItem Menu = new ToolStripMenuItem(A.Etiket);
                Menu.Tag = A;
                // Links the field to its menu item so the item can be found from the field.
                A.Menu = Menu;
                Menu.ImageScaling = ToolStripItemImageScaling.None;
                // Fields whose BirAdet is false start with a count suffix of zero.
                if (A.BirAdet == false)
                {
                    Menu.Text = A.Etiket + " [ 0 ]";
                }

                MenuHepsi.DropDownItems.Add(Menu);
                MenuHepsi.Tag = "E";
            }
        }
        /// <summary>
        /// Creates the fields for one more numbered address group and returns its group name, for
        /// example "2.Adres" on the second call.
        /// </summary>
        string AdresEkle()
        {

            // Incremented first, so numbering starts at 1 and matches the 1..adresAdet loop in
            // Aktar.
            adresAdet++;

            string ID = adresAdet.ToString();
            // Labels must be the number plus the same suffixes CariAdresKaydet looks up, such as
            // ".Adres" and ".Ilce".
            Alanlar adresAd = new Alanlar(ID + ".AdresAdı", "AD", true, "CARI_ADRES", "nvarchar", 50, 0, "İŞ", "", ID + ".Adres");
            Alanlar Adresv = new Alanlar(ID + ".Adres", "ADRES", true, "CARI_ADRES", "nvarchar", 150, 0, "", "", ID + ".Adres");
            Alanlar Ilcev = new Alanlar(ID + ".Ilce", "ILILCE", true, "CARI_ADRES", "bigint", 0, 0, "", "ILILCE_W", ID + ".Adres");
            Alanlar Sehirv = new Alanlar(ID + ".Sehir", "ILILCE", false, "temp", "nvarchar", 50, 0, "", "", ID + ".Adres");
            Alanlar PKutu = new Alanlar(ID + ".PostaKutusu", "POSTA_KUTUSU", false, "CARI_ADRES", "nvarchar", 10, 0, "", "", ID + ".Adres");
            Alanlar Yetkilik = new Alanlar(ID + ".Yetkili", "YETKILI", true, "CARI_ADRES", "nvarchar", 100, 0, "", "", ID + ".Adres");
            Alanlar Enlemk = new Alanlar(ID + ".Enlem", "ENLEM", true, "CARI_ADRES", "nvarchar", 20, 0, "", "", ID + ".Adres");
            Alanlar Boylamk = new Alanlar(ID + ".Boylam", "BOYLAM", true, "CARI_ADRES", "nvarchar", 20, 0, "", "", ID + ".Adres");
            Alanlar Telefonk = new Alanlar(ID + ".Telefon", "TELEFON", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", ID + ".Adres");
            Alanlar TelefonCepk = new Alanlar(ID + ".TelefonCep", "TELEFON_CEP", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", ID + ".Adres");
            Alanlar Faksk = new Alanlar(ID + ".Faks", "FAX", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", ID + ".Adres");
            Alanlar EMailk = new Alanlar(ID + ".EMail", "EMail", true, "CARI_ADRES", "nvarchar", 150, 0, "", "", ID + ".Adres");
            Alanlar Gunk = new Alanlar(ID + ".Gün", "GUN", true, "CARI_ADRES", "bigint", 0, 0, "", "GUN", ID + ".Adres");
            // Receives the same SabitOlamaz set as the matching V fields: the name, district and
            // day fields are left without it.
            Adresv.SabitOlamaz = true;
            Yetkilik.SabitOlamaz = true;
            Enlemk.SabitOlamaz = true;
            Boylamk.SabitOlamaz = true;
            Telefonk.SabitOlamaz = true;
            TelefonCepk.SabitOlamaz = true;
            Faksk.SabitOlamaz = true;
            EMailk.SabitOlamaz = true;
            PKutu.SabitOlamaz = true;
            Sehirv.SabitOlamaz = true;
            AlanListesi.Add(adresAd);
            AlanListesi.Add(Adresv);
            AlanListesi.Add(Sehirv);
            AlanListesi.Add(Ilcev);
            AlanListesi.Add(PKutu);
            AlanListesi.Add(Yetkilik);
            AlanListesi.Add(Enlemk);
            AlanListesi.Add(Boylamk);
            AlanListesi.Add(Telefonk);
            AlanListesi.Add(TelefonCepk);
            AlanListesi.Add(Faksk);
            AlanListesi.Add(EMailk);
            AlanListesi.Add(Gunk);

            // All thirteen fields are kept out of the CARI write, because CariAdresKaydet writes
            // them for each row.
            HaricAlanlar.Add(adresAd);
            HaricAlanlar.Add(Adresv);
            HaricAlanlar.Add(Ilcev);
            HaricAlanlar.Add(Sehirv);
            HaricAlanlar.Add(PKutu);
            HaricAlanlar.Add(Yetkilik);
            HaricAlanlar.Add(Enlemk);
            HaricAlanlar.Add(Boylamk);
            HaricAlanlar.Add(Telefonk);
            HaricAlanlar.Add(TelefonCepk);
            HaricAlanlar.Add(Faksk);
            HaricAlanlar.Add(EMailk);
            HaricAlanlar.Add(Gunk);
            return ID + ".Adres";
        }

    }
}
