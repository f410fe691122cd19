/*
 * Imports identity-card records for customer accounts from spreadsheet rows shown in a grid into
 * the KIMLIK_BILGILERI table. The constructor builds the field list and two check-box options, and
 * AktarimBaslat runs Aktar before the base template step. Aktar first checks the grid and the
 * mandatory fields. Then, for each row, it finds the customer ID in CARI by code or, if that
 * option is ticked, by identity number. It then inserts a new record or updates the existing one
 * for that customer and KIMLIK_BILGILERI_KIMIN value. Messages go to the text box through HataYaz,
 * and progress goes to the tool-strip bar.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace ErpImport

{
    /// <summary>
    /// Each Alanlar field below is one mapped input. Only those added to AlanListesi take part in
    /// the mandatory-field check, and Aktar reads each one directly by its field reference.
    /// </summary>
    class KimlikBilgileri : ErpImport.Sablonlar.Sablon
    {
        /// <summary>
        /// Counts problems found before the row loop; Aktar imports nothing unless it is still zero
        /// after the grid and mandatory-field checks. Database failures on individual rows are
        /// reported but never increment it.
        /// </summary>
        short HataSay = 0;
               
        internal string text = "Cari Kimlik Bilgileri";
        /// <summary>
        /// Hidden in the constructor and never read by Aktar, which looks the customer ID up from
        /// CARI for each row instead.
        /// </summary>
        internal Alanlar cariId = new Alanlar("CariId", "ID", false, "CARI", "bigint", 0, 0, "CARI", "", "Genel");
        internal Alanlar cariKod = new Alanlar("Cari Kod", "KOD", false, "CARI", "nvarchar", 100, 0, "", "CARI", "Genel");
        /// <summary>
        /// Aktar matches existing records on customer ID plus this value, so rows with different
        /// values create or update separate records for the same customer.
        /// </summary>
        internal Alanlar kimin = new Alanlar("Kimin", "KIMLIK_BILGILERI_KIMIN", false, "KIMLIK_BILGILERI", "bigint", 0, 0, "Carinin", "KIMLIK_BILGILERI_KIMIN", "Genel");
        internal Alanlar ad = new Alanlar("Adı", "AD", true, "KIMLIK_BILGILERI",  "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar SoyAd = new Alanlar("Soyadı", "SOYAD", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar kimlikNo = new Alanlar("TCKimlikNo", "KIMLIK_NO", true, "KIMLIK_BILGILERI", "nvarchar", 11, 0, "", "", "Genel");
        internal Alanlar BabaAd = new Alanlar("Baba Adı", "BABA_ADI", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar AnaAd = new Alanlar("Ana Adı", "ANA_ADI", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar dogumYeri = new Alanlar("Doğum Yeri", "DOGUM_YERI", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar dogumTarihi = new Alanlar("Doğum Tarihi", "DOGUM_TARIHI", true, "KIMLIK_BILGILERI", "date", 0, 0, "", "", "Genel");
        internal Alanlar ulke = new Alanlar("Ülke", "ULKE", false, "KIMLIK_BILGILERI", "bigint", 0, 0, "Türkiye", "ULKE", "Genel");
        internal Alanlar uyruk = new Alanlar("Uyruk", "UYRUK", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar kimlikTuru = new Alanlar("Kimlik Türü", "KIMLIK_TURU", false, "KIMLIK_BILGILERI", "bigint", 0, 0, "TC Kimlik belgesi", "KIMLIK_TURU", "Genel");
        internal Alanlar seriNo = new Alanlar("KimlikSeriNo", "KIMLIK_SERINO", true, "KIMLIK_BILGILERI", "nvarchar", 20, 0, "", "", "Genel");
        /// <summary>
        /// Listed for validation, but Aktar fills the ILILCE column from sehir and ilce through
        /// IlceDegerGetir rather than from this field.
        /// </summary>
        internal Alanlar ilIlce = new Alanlar("İlİlçe", "ILILCE", true, "KIMLIK_BILGILERI", "bigint", 0, 0, "", "ILILCE", "Genel");       
        internal Alanlar sehir = new Alanlar("Şehir (İl)", "IL", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar ilce = new Alanlar("İlçe", "ILCE", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar mahalle = new Alanlar("Mahalle", "MAHALLE", true, "KIMLIK_BILGILERI", "nvarchar", 80, 0, "", "", "Genel");
        internal Alanlar ciltNo = new Alanlar("CiltNo", "CILTNO", true, "KIMLIK_BILGILERI", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar aileSiraNo = new Alanlar("Aile Sıra No", "AILE_SIRA_NO", true, "KIMLIK_BILGILERI", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar siraNo = new Alanlar("SıraNo", "SIRA_NO", true, "KIMLIK_BILGILERI", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar verildigiYer = new Alanlar("Verildiği Yer", "VERILDIGI_YER", true, "KIMLIK_BILGILERI", "nvarchar", 50, 0, "", "", "Genel");
        internal Alanlar verildigiTarih = new Alanlar("Verildiği Tarih", "VERILDIGI_TARIH", true, "KIMLIK_BILGILERI", "date", 0, 0, "", "", "Genel");
        internal Alanlar verilisNedeni = new Alanlar("Veriliş Nedeni", "VERILIS_NEDENI", true, "KIMLIK_BILGILERI", "nvarchar", 50, 0, "", "", "Genel");
        /// <summary>
        /// cinsiyet, medeniHal and meslek, like kimin, ulke and kimlikTuru, pass through
        /// tamSayiSQL, so a non-numeric cell becomes SQL NULL.
        /// </summary>
        internal Alanlar cinsiyet = new Alanlar("Cinsiyet", "CINSIYET", false, "KIMLIK_BILGILERI", "bigint", 0, 0, "", "CINSIYET", "Genel");
        internal Alanlar medeniHal = new Alanlar("Medeni Hal", "MEDENI_HAL", false, "KIMLIK_BILGILERI", "bigint", 0, 0, "", "MEDENI_HAL", "Genel");
        internal Alanlar meslek = new Alanlar("Meslek", "MESLEK", false, "KIMLIK_BILGILERI", "bigint", 0, 0, "", "MESLEK", "Genel");
        internal Alanlar telefonEv = new Alanlar("Telefon Ev", "TELEFON_EV", true, "KIMLIK_BILGILERI", "nvarchar", 50, 0, "", "", "İletişim");
        internal Alanlar telefonCep = new Alanlar("Telefon Cep", "TELEFON_CEP", true, "KIMLIK_BILGILERI", "nvarchar", 50, 0, "", "", "İletişim");
        internal Alanlar telefonIs = new Alanlar("Telefon İş", "TELEFON_IS", true, "KIMLIK_BILGILERI", "nvarchar", 20, 0, "", "", "İletişim");
        internal Alanlar plaka = new Alanlar("Plaka", "ARAC_PLAKASI", true, "KIMLIK_BILGILERI", "nvarchar", 10, 0, "", "", "İletişim");
        /// <summary>
        /// Read with DegerGetirDec using 0 as the fallback and written through DataLayer.RakamSQL
        /// instead of metinSQL.
        /// </summary>
        internal Alanlar aylıkGelir = new Alanlar("Aylık Gelir", "AYLIK_GELIR", true, "KIMLIK_BILGILERI", "decimal", 18, 2, "", "", "İletişim");
        internal Alanlar adresEv = new Alanlar("Adres Ev", "ADRES_EV", true, "KIMLIK_BILGILERI", "nvarchar", 255, 0, "", "", "İletişim");
        internal Alanlar adresIs = new Alanlar("Adres İş", "ADRES_IS", true, "KIMLIK_BILGILERI", "nvarchar", 200, 0, "", "", "İletişim");
                      
        /// <summary>
        /// Registered as a parameter, not a field. When its check box is ticked, a row whose code
        /// matches no customer is looked up by KIMLIK_NO instead.
        /// </summary>
        internal Alanlar prmCariyiTCdenBul = new Alanlar("Cari Kartı TCKimlik'ten Bul", "CARITCBUL", true, "CARI", "bigint", 0, 0, "0", "", "Genel");        
        /// <summary>
        /// When ticked, an existing record for the same customer and kimin value is overwritten.
        /// When clear, such rows are skipped without a message.
        /// </summary>
        internal Alanlar prmGuncellemeYap = new Alanlar("Varsa Güncelle", "VARSAGUNCELLE", true, "CARI", "bigint", 0, 0, "0", "", "Genel");
        
        
        /// <summary>
        /// Sets the template name and class, hides cariId, marks fields with SabitOlamaz, fills
        /// AlanListesi and registers the two options.
        /// </summary>
        public KimlikBilgileri()
        {
            this.HataSay = 0;
            this.SablonAdi = "Kimlik Bilgileri";
            this.SablonSinif = "CARİ";

            cariId.Gorunur = false;

            
           
            // SabitOlamaz is set on every listed field except kimin, ulke, uyruk, kimlikTuru and
            // ilIlce, which are left untouched here.
            this.adresEv.SabitOlamaz = true;
            this.adresIs.SabitOlamaz = true;
            this.aylıkGelir.SabitOlamaz = true;
            this.plaka.SabitOlamaz = true;
            this.telefonCep.SabitOlamaz = true;
            this.telefonEv.SabitOlamaz = true;
            this.telefonIs.SabitOlamaz = true;
            this.cariId.SabitOlamaz = true;
            this.cariKod.SabitOlamaz = true;
            this.ad.SabitOlamaz = true;
            this.SoyAd.SabitOlamaz = true;
            this.kimlikNo.SabitOlamaz = true;
            this.BabaAd.SabitOlamaz = true;
            this.AnaAd.SabitOlamaz = true;
            this.dogumTarihi.SabitOlamaz = true;
            this.dogumYeri.SabitOlamaz = true;
            this.seriNo.SabitOlamaz = true;
            this.ilce.SabitOlamaz = true;
            this.sehir.SabitOlamaz = true;
            this.meslek.SabitOlamaz = true;
            this.medeniHal.SabitOlamaz = true;
            this.cinsiyet.SabitOlamaz = true;
            this.verilisNedeni.SabitOlamaz = true;
            this.verildigiYer.SabitOlamaz = true;
            this.verildigiTarih.SabitOlamaz = true;
            this.siraNo.SabitOlamaz = true;
            this.aileSiraNo.SabitOlamaz = true;
            this.ciltNo.SabitOlamaz = true;
            this.mahalle.SabitOlamaz = true;

            // The mandatory-field check in Aktar walks this list, so a field left out of it is
            // never validated even if Aktar still reads its value.
            this.AlanListesi.Add(cariId);
            this.AlanListesi.Add(cariKod);
            this.AlanListesi.Add(kimin);
            this.AlanListesi.Add(ad);
            this.AlanListesi.Add(SoyAd);
            this.AlanListesi.Add(kimlikNo);
            this.AlanListesi.Add(BabaAd);
            this.AlanListesi.Add(AnaAd);
            this.AlanListesi.Add(dogumYeri);
            this.AlanListesi.Add(dogumTarihi);
            this.AlanListesi.Add(ulke);
            this.AlanListesi.Add(uyruk);
            this.AlanListesi.Add(kimlikTuru);
            this.AlanListesi.Add(seriNo);
            this.AlanListesi.Add(ilIlce);
            this.AlanListesi.Add(sehir);
            this.AlanListesi.Add(ilce);
            this.AlanListesi.Add(mahalle);
            this.AlanListesi.Add(ciltNo);
            this.AlanListesi.Add(aileSiraNo);
            this.AlanListesi.Add(siraNo);
            this.AlanListesi.Add(verildigiYer);
            this.AlanListesi.Add(verildigiTarih);
            this.AlanListesi.Add(verilisNedeni);
            this.AlanListesi.Add(cinsiyet);
            this.AlanListesi.Add(medeniHal);
            this.AlanListesi.Add(meslek);
            this.AlanListesi.Add(telefonEv);
            this.AlanListesi.Add(telefonCep);
            this.AlanListesi.Add(telefonIs);
            this.AlanListesi.Add(plaka);
            this.AlanListesi.Add(aylıkGelir);
            this.AlanListesi.Add(adresEv);
            this.AlanListesi.Add(adresIs);
            this.parametreYukle();
        }

        /// <summary>
        /// Adds the two options to Parametreler; Aktar later reads their ParamObje as CheckBox
        /// controls.
        /// </summary>
        void parametreYukle()
        {
            Parametreler.Add(prmCariyiTCdenBul);
            Parametreler.Add(prmGuncellemeYap);
        }

        /// <summary>
        /// Resets HataSay and SatirNo so each run counts from zero, validates the input, then
        /// processes every DataTable row in order. It finishes with a completion message only when
        /// validation passed.
        /// </summary>
        public void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            this.HataSay = 0;
            this.SatirNo = 0;
            // Uses the non-short-circuit | so both conditions are evaluated. It does not return,
            // so the field checks below still add their own messages and all problems are reported
            // together.
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                this.HataSay += 1;
                this.HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }

            foreach (ErpImport.Alanlar alan in this.AlanListesi)
            {
                if (alan.Zorunlu == true)
                {
                    DataGridViewRow srt = alan.SabitSatir;

                    // A mandatory field passes if it is mapped to a column or has a fixed row
                    // whose third cell holds a value. For example, no column and a null SabitSatir
                    // give an error. The label V.BirimÇarpan is exempt from this check.
                    if (alan.Kolon == null & (srt == null || (srt.Cells[2].Value == null)) & alan.Etiket != "V.BirimÇarpan")
                    {
                        this.HataSay += 1;
                        this.HataYaz("Mecburi Alan Boş Olamaz : " + alan.Etiket, ref TXT);
                    }
                }
            }

            if (this.HataSay == 0)
            {
                // The grid must be bound to a DataTable; the cast throws for any other kind of
                // data source.
                DataTable dt = (DataTable)GRD.DataSource;
                // Maximum is one more than the row count and Value grows by one per row. For
                // example, 10 rows give Maximum 11 and, starting from 0, a final Value of 10.
                PBAR.Maximum = dt.Rows.Count + 1;
                PBAR.Minimum = 0;

                CheckBox prmTCdenbul = this.prmCariyiTCdenBul.ParamObje;
                CheckBox prmGuncelle = this.prmGuncellemeYap.ParamObje;
                                
                // Option states are read once before the loop, so changing them during the import
                // does not affect it.
                bool pcariyiTCden = prmTCdenbul.Checked;                
                bool pguncelle = prmGuncelle.Checked;
                                                
                
                foreach (DataRow aktarilacakRow in dt.Rows)
                   
                {
                    SatirNo++;
                    PBAR.Value += 1;
                    
                    string kimlikNoPRM = this.DegerGetir(this.kimlikNo, aktarilacakRow);
                    string cariKodSTR = this.DegerGetir(this.cariKod, aktarilacakRow);
                    // The code match trims and upper-cases both sides, so it ignores case. -1 is
                    // the fallback when no row comes back, and the checks below test for it.
                    long cariID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)=" + metinSQL(cariKodSTR.Trim().ToUpper()), -1, ErpProgram.dbInfo);
                    // The identity-number lookup runs only when the code matched nothing and the
                    // option is ticked. The value is compared as read, without trimming or
                    // upper-casing.
                    if (cariID == -1 & pcariyiTCden)
                    {
                        cariID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KIMLIK_NO=" + metinSQL(kimlikNoPRM), -1, ErpProgram.dbInfo);
                    }
                    // Only a positive ID counts as found, so an ID of 0 gets the same not-found
                    // message as -1.
                    if (cariID > 0)
                    {
                        
                     string kiminSTR = tamSayiSQL(this.DegerGetir(this.kimin, aktarilacakRow));
                     string adSTR = this.DegerGetir(this.ad, aktarilacakRow);
                     string soyadSTR = this.DegerGetir(this.SoyAd, aktarilacakRow);
                    
                     string babaAdSTR = this.DegerGetir(this.BabaAd, aktarilacakRow);
                     string anaAdSTR = this.DegerGetir(this.AnaAd, aktarilacakRow);
                     string dogumYeriSTR = this.DegerGetir(this.dogumYeri, aktarilacakRow);
                     string dogumTarihSTR = this.DegerGetir(this.dogumTarihi, aktarilacakRow);
                     
                     string ulkeSTR = tamSayiSQL(this.DegerGetir(this.ulke, aktarilacakRow));
                     string uyrukSTR = this.DegerGetir(this.uyruk, aktarilacakRow);
                     string kimlikTuruSTR = tamSayiSQL(this.DegerGetir(this.kimlikTuru, aktarilacakRow));
                     string seriNoSTR = this.DegerGetir(this.seriNo, aktarilacakRow);
                     
                     // City and district are combined by IlceDegerGetir into one value, then
                     // passed through tamSayiSQL, so a non-numeric result becomes NULL.
                     string ililceSTR = tamSayiSQL(this.IlceDegerGetir(this.sehir,this.ilce, aktarilacakRow));
                     string mahalleSTR = this.DegerGetir(this.mahalle, aktarilacakRow);
                     string ciltNoSTR = this.DegerGetir(this.ciltNo, aktarilacakRow);
                     string aileSiraNoSTR = this.DegerGetir(this.aileSiraNo, aktarilacakRow);
                     string siraNoSTR = this.DegerGetir(this.siraNo, aktarilacakRow);
                     string verildigiYerSTR = this.DegerGetir(this.verildigiYer, aktarilacakRow);
                     
                     string verildigiTarihSTR = this.DegerGetir(this.verildigiTarih, aktarilacakRow);
                     string verilisNedeniSTR = this.DegerGetir(this.verilisNedeni, aktarilacakRow);
                     
                     string cinsiyetSTR = tamSayiSQL(this.DegerGetir(this.cinsiyet, aktarilacakRow));
                     string medeniHalSTR = tamSayiSQL(this.DegerGetir(this.medeniHal, aktarilacakRow));
                     string meslekSTR = tamSayiSQL(this.DegerGetir(this.meslek, aktarilacakRow));
                     // Phone numbers are reformatted by DataLayer.TelFormat before being quoted
                     // into the statement.
                     string telefonCep = DataLayer.TelFormat(this.DegerGetir(this.telefonCep, aktarilacakRow));
                     string telefonEv = DataLayer.TelFormat(this.DegerGetir(this.telefonEv, aktarilacakRow));
                     string telefonIs = DataLayer.TelFormat(this.DegerGetir(this.telefonIs, aktarilacakRow));
                     
                     string plakaSTR = this.DegerGetir(this.plaka, aktarilacakRow);                     
                     decimal aylikgelirDEC = this.DegerGetirDec(this.aylıkGelir, aktarilacakRow, 0m);
                     string adresEvSTR = this.DegerGetir(this.adresEv, aktarilacakRow);
                     string adresIsSTR = this.DegerGetir(this.adresIs, aktarilacakRow);                     
                       
                                          
                     // In SQL "= NULL" matches no row, so a NULL kimin value switches the
                     // condition to IS NULL. For example, kiminSTR "3" gives "AND
                     // KIMLIK_BILGILERI_KIMIN=3", while "NULL" gives "AND KIMLIK_BILGILERI_KIMIN
                     // IS NULL".
                     long kimlikbilgiID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KIMLIK_BILGILERI WHERE CARI=" + cariID.ToString() + " AND KIMLIK_BILGILERI_KIMIN" + (kiminSTR == "NULL" ? " IS NULL" : "=" + kiminSTR), -1, ErpProgram.dbInfo);
                     if (kimlikbilgiID == -1)
                     {
                       // The INSERT supplies ID explicitly, so a new one is taken from
                       // DataLayer.SQLSequences for this table first.
                       kimlikbilgiID=   DataLayer.SQLSequences("KIMLIK_BILGILERI", ErpProgram.dbInfo);
                       // The column order here must line up with the value order built in the next
                       // lines; adding a column means changing both places.
                       string SQL = "INSERT INTO KIMLIK_BILGILERI (ID,CARI,KIMLIK_BILGILERI_KIMIN,AD,SOYAD,KIMLIK_NO,BABA_ADI,ANA_ADI,DOGUM_YERI,DOGUM_TARIHI,ULKE,UYRUK,KIMLIK_TURU,KIMLIK_SERINO,ILILCE,MAHALLE,CILTNO,AILE_SIRA_NO,SIRA_NO,VERILDIGI_YER,VERILIS_TARIHI,VERILIS_NEDENI,CINSIYET,MEDENI_HAL,MESLEK,TELEFON_EV,TELEFON_CEP,TELEFON_IS,ARAC_PLACASI,AYLIK_GELIR,ADRES_EV,ADRES_IS) VALUES ";
                       // tarihSQL is called with true for the birth date and with false for the
                       // issue date in this statement; the UPDATE below passes true for both.
                       SQL = SQL + "(" + kimlikbilgiID.ToString() + "," + cariID.ToString() + "," + kiminSTR + "," + metinSQL(adSTR) + "," + metinSQL(soyadSTR) + "," + metinSQL(kimlikNoPRM) + "," + metinSQL(babaAdSTR) + "," + metinSQL(anaAdSTR) + "," + metinSQL(dogumYeriSTR) + "," + tarihSQL(dogumTarihSTR, true);
                       SQL = SQL + "," + ulkeSTR + "," + metinSQL(uyrukSTR) + "," + kimlikTuruSTR + "," + metinSQL(seriNoSTR) + "," + ililceSTR + "," + metinSQL(mahalleSTR) + "," + metinSQL(ciltNoSTR) + "," + metinSQL(aileSiraNoSTR) + "," + metinSQL(siraNoSTR);
                       SQL = SQL + "," + metinSQL(verildigiYerSTR) + "," + tarihSQL(verildigiTarihSTR, false) + "," + metinSQL(verilisNedeniSTR);
                       SQL = SQL + "," + cinsiyetSTR + "," + medeniHalSTR + "," + meslekSTR + "," + metinSQL(telefonEv)+ "," + metinSQL(telefonCep) + "," + metinSQL(telefonIs);
                       SQL = SQL + "," + metinSQL(plakaSTR) + "," + DataLayer.RakamSQL(aylikgelirDEC)+ "," + metinSQL(adresEvSTR) + "," + metinSQL(adresIsSTR)+ ")";
                       // A failed statement only writes the error text. The loop goes on with the
                       // next row and HataSay is not changed.
                       if (DataLayer.SQLCalistir(SQL, ErpProgram.dbInfo) == false)
                       {
                           this.HataYaz(DataLayer.HataMesaj.Message, ref TXT);
                       }


                     }
                     else
                     {
                         // Without the update option an existing record is left as it is, and
                         // nothing is reported for the row.
                         if (pguncelle)
                         {
                             // Sets every column from the current row, including the kimin value
                             // itself; no column is skipped when its cell is blank.
                             string SQL = "UPDATE KIMLIK_BILGILERI SET " +
                             "KIMLIK_BILGILERI_KIMIN = " + kiminSTR +
                             ",AD = " + metinSQL(adSTR) +
                             ",SOYAD = " + metinSQL(soyadSTR) +
                             ",KIMLIK_NO = " + metinSQL(kimlikNoPRM) +
                             ",BABA_ADI = " + metinSQL(babaAdSTR) +
                             ",ANA_ADI = " + metinSQL(anaAdSTR) +
                             ",DOGUM_YERI = " + metinSQL(dogumYeriSTR) +
                             ",DOGUM_TARIHI = " + tarihSQL(dogumTarihSTR, true) +
                             ",ULKE = " + ulkeSTR +
                             ",UYRUK = " + metinSQL(uyrukSTR) +
                             ",KIMLIK_TURU = " + kimlikTuruSTR +
                             ",KIMLIK_SERINO = " + metinSQL(seriNoSTR) +
                             ",ILILCE = " + ililceSTR +
                             ",MAHALLE = " + metinSQL(mahalleSTR) +
                             ",CILTNO = " + metinSQL(ciltNoSTR) +
                             ",AILE_SIRA_NO = " + metinSQL(aileSiraNoSTR) +
                             ",SIRA_NO = " + metinSQL(siraNoSTR) +
                             ",VERILDIGI_YER = " + metinSQL(verildigiYerSTR) +
                             ",VERILIS_TARIHI = " + tarihSQL(verildigiTarihSTR, true) +
                             ",VERILIS_NEDENI = " + metinSQL(verilisNedeniSTR) +
                             ",CINSIYET = " + cinsiyetSTR +
                             ",MEDENI_HAL = " + medeniHalSTR +
                             ",MESLEK = " + meslekSTR +
                             ",TELEFON_EV = " + metinSQL(telefonEv) +
                             ",TELEFON_CEP = " + metinSQL(telefonCep) +
                             ",TELEFON_IS = " + metinSQL(telefonIs) +
                             ",ARAC_PLACASI = " + metinSQL(plakaSTR) +
                             ",AYLIK_GELIR = " + DataLayer.RakamSQL(aylikgelirDEC) +
                             ",ADRES_EV = " + metinSQL(adresEvSTR) +
                             ",ADRES_IS = " + metinSQL(adresIsSTR) +
                             " WHERE ID=" + kimlikbilgiID.ToString();
                             if (DataLayer.SQLCalistir(SQL, ErpProgram.dbInfo) == false)
                             {
                                 // Reports HataMesaj.ToString() here, whereas the insert path
                                 // reports HataMesaj.Message.
                                 this.HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                             }
                            
                         }

                     }

                    }
                    else
                    {
                        // The code and identity number pass through DataLayer.TirnakTemizle before
                        // being shown in the message.
                        this.HataYaz("Cari Kart Bulunamadı ..! Kod :" + DataLayer.TirnakTemizle(cariKodSTR) +" , TCKimlik :"+DataLayer.TirnakTemizle(kimlikNoPRM), ref TXT);
                    }
                }

                // Written after every row has been handled, whether or not individual rows failed
                // or were skipped.
                HataYaz("Aktarım Tamamlandı...!", ref TXT);

            }

        }
        /// <summary>
        /// Turns a cell value into an unquoted integer literal for SQL, or the word NULL.
        /// Surrounding spaces and a sign are accepted, so " +42 " gives "42". Null, empty text,
        /// decimals such as "4.5", other text, or numbers beyond the long range give "NULL". Aktar
        /// compares the result with "NULL" to choose IS NULL in its lookup.
        /// </summary>
        private static string tamSayiSQL(string deger)
        {
            long sayi;
            if (deger != null && long.TryParse(deger.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out sayi))
            {
                return sayi.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }

        /// <summary>
        /// Runs this template's import first, so the base class step always happens after all rows
        /// have been processed.
        /// </summary>
        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            this.Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }



    }
}
