/*
 * Updates stock prices from the rows of a grid bound to a DataTable, matching each row to a stock
 * record by its code. The constructor registers the mappable fields and two check-box parameters
 * with the base template. AktarimBaslat runs Aktar before the base step. Aktar first checks the
 * field mappings and then loads the latest exchange rates once. For each row it reads the mapped
 * values, writes last-purchase data to STOK and updates or inserts the unit price in
 * STOK_STOK_BIRIM_FIYAT. A failing row is reported in the text box and the loop moves on to the
 * next row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using static ErpImport.Sablonlar.Sablon;
namespace ErpImport
{
    class FiyatGuncelleStokKodu : Sablonlar.Sablon
    {
        List<Alanlar> HaricAlanlar = new List<Alanlar>();
        List<Alanlar> Ondegerler = new List<Alanlar>();
        internal string text = "Stok Kodundan Fiyat Güncelle";
        /// <summary>
        /// Field definitions read per row through DegerGetir/DegerGetirDec. The local variables in
        /// Aktar that hold their values often share their names.
        /// </summary>
        internal Alanlar kod = new Alanlar("StokKodu", "KOD", true, "STOK", "nvarchar", 100, 0, "", "STOK", "Genel");
        internal Alanlar birimAd = new Alanlar("BirimAd", "STOK_BIRIM", true, "STOK_STOK_BIRIM", "bigint", 0, 0, "Varsayılan", "STOK_BIRIM", "Genel");
        internal Alanlar fiyatAd = new Alanlar("FiyatAd", "STOK_FIYAT_AD", true, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, "", "STOK_FIYAT_AD", "Genel");
        internal Alanlar dovizAd = new Alanlar("DövizAd", "DOVIZ_AD", true, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, "1", "DOVIZ_AD", "Genel");
        internal Alanlar fiyat = new Alanlar("Fiyat", "FIYATI", true, "STOK_STOK_BIRIM_FIYAT", "decimal", 18, 8, "0", "", "Genel");
        internal Alanlar kdvDahil = new Alanlar("Kdv Dahil", "KDV_DAHILMI", true, "STOK_STOK_BIRIM_FIYAT", "bit", 0, 0, "Varsayılan", "Varsayılan|Dahil|Haric", "Genel");
        internal Alanlar sonAlisFiyat = new Alanlar("SonAlisFiyat", "SON_ALIS_FIYAT", true, "STOK", "decimal", 18, 8, "0", "", "Son Alış");
        internal Alanlar sonAlisTarih = new Alanlar("SonAlisTarih", "SON_ALIS_TARIHI", true, "STOK", "datetime", 0, 0, "0", "", "Son Alış");
        internal Alanlar sonAlisDovizAd = new Alanlar("SonAlisDoviz", "SON_DOVIZ", true, "STOK", "bigint", 0, 0, "0", "DOVIZ_AD", "Son Alış");
        internal Alanlar sonAlisKur = new Alanlar("SonAlisKur", "SON_KUR", true, "STOK", "decimal", 18, 8, "0", "", "Son Alış");
        /// <summary>
        /// Check-box parameters, read from ParamObje.Checked on every row. When ParamObje is null
        /// the option counts as off.
        /// </summary>
        internal Alanlar prmFiyatYoksaEkle = new Alanlar("Fiyat Yoksa Ekle", "FIYAT_YOKSA_EKLE", true, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");
        internal Alanlar prmAlisFiyatKdvDahil = new Alanlar("Alış Fiyat Kdv Dahil", "ALIS_KDV_DAHIL", true, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");
        public FiyatGuncelleStokKodu()
        {
            SablonAdi = "Fiyat Güncelle Stok Kodundan";
            SablonSinif = "Fiyat Güncelle";
            sonAlisFiyat.DecimalCevrimYok = true;
            kod.SabitOlamaz = true;
            fiyat.SabitOlamaz = true;
            sonAlisFiyat.SabitOlamaz = true;
            // The order of these calls sets the order in which Aktar's mandatory-field check
            // reports missing fields.
            AlanListesi.Add(kod);
            AlanListesi.Add(birimAd);
            AlanListesi.Add(fiyatAd);
            AlanListesi.Add(dovizAd);
            AlanListesi.Add(fiyat);
            AlanListesi.Add(kdvDahil);
            AlanListesi.Add(sonAlisFiyat);
            AlanListesi.Add(sonAlisTarih);
            AlanListesi.Add(sonAlisDovizAd);
            AlanListesi.Add(sonAlisKur);
            Parametreler.Add(prmFiyatYoksaEkle);
            Parametreler.Add(prmAlisFiyatKdvDahil);
        }
        /// <summary>
        /// Aktar returns early when the user confirms a stop, and the base step still runs after
        /// it.
        /// </summary>
        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
        /// <summary>
        /// Counts only the setup errors found before the row loop. Per-row problems are written
        /// with HataYaz and never stop other rows.
        /// </summary>
        short HataSay = 0;
        /// <summary>
        /// Filled once per run from DOVIZ_KUR_SON_V and used as the rate source when a row gives a
        /// last-purchase rate of 0.
        /// </summary>
        DataTable TbKurlar;
        void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // Passed to DataLayer.Dursunmu when a stop has been requested.
            Button bt = new Button();
            ErpProgram.IslemDursun = false;
            HataSay = 0;
            TbKurlar = new DataTable();
            DataLayer.TabloDoldur(ref TbKurlar, "SELECT * FROM DOVIZ_KUR_SON_V", ErpProgram.dbInfo);
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                HataSay += 1;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }
            // A mandatory field fails when it has no column and also no fixed value in cell 2 of
            // its SabitSatir row. A field labelled "V.BirimÇarpan" is exempt.
            foreach (Alanlar fa in AlanListesi)
            {
                if (fa.Zorunlu)
                {
                    DataGridViewRow dr = (DataGridViewRow)fa.SabitSatir;
                    if (fa.Kolon == null & (dr == null || dr.Cells[2].Value == null) & fa.Etiket != "V.BirimÇarpan")
                    {
                        HataSay += 1;
                        HataYaz("Mecburi Alan Boş Olamaz : " + fa.Etiket, ref TXT);
                    }
                }
            }
            // At least one of the two price sources must be mapped, otherwise no row could change
            // anything.
            if (fiyat.Kolon.Count == 0 && sonAlisFiyat.Kolon.Count == 0)
            {
                HataSay += 1;
                HataYaz("Fiyat Alanı Yada AlışFiyatı Alanlarından Birisi Seçilmiş Olmalıdır.", ref TXT);
            }
            if (HataSay == 0)
            {
                DataTable tbl = (DataTable)(GRD.DataSource);
                PBAR.Maximum = tbl.Rows.Count;
                PBAR.Minimum = 0;
                PBAR.Value = 0;
                // Setup errors block the whole run. After that, each row is handled on its own.
                foreach (DataRow rw in tbl.Rows)
                {
                    // The stop question is asked only after IslemDursun has been set. A confirmed
                    // stop returns and leaves the rows already written in place.
                    if (ErpProgram.IslemDursun == true)
                    {
                        if (DataLayer.Dursunmu(ref bt) == true)
                        {
                            return;
                        }
                    }
                    PBAR.Value += 1;
                    // Lets the UI repaint the progress bar and handle a stop click during this
                    // long synchronous loop.
                    Application.DoEvents();
                    bool fiyatYoksaEkle = false;
                    bool alisFiyatKdvDahil = false;
                    if (prmFiyatYoksaEkle.ParamObje != null)
                    {
                        fiyatYoksaEkle = prmFiyatYoksaEkle.ParamObje.Checked;
                    }
                    if (prmAlisFiyatKdvDahil.ParamObje != null)
                    {
                        alisFiyatKdvDahil = prmAlisFiyatKdvDahil.ParamObje.Checked;
                    }
                    string kd = DegerGetir(kod, rw);
                    string bird = DegerGetir(birimAd, rw);
                    string fiyatad = DegerGetir(fiyatAd, rw);
                    // The local fiyat shadows the field, so the field is reached as this.fiyat.
                    // The string fiyats keeps the raw text for the error message.
                    decimal fiyat = DegerGetirDec(this.fiyat, rw, 0.0M);
                    string fiyats = DegerGetir(this.fiyat, rw);
                    string kdvd = DegerGetir(kdvDahil, rw);
                    string doviz = DegerGetir(dovizAd, rw);
                    decimal sonalisfiyat = DegerGetirDec(sonAlisFiyat, rw, 0.0M);
                    string sonalistarih = DegerGetir(sonAlisTarih, rw);
                    string sonalisdoviz = DegerGetir(sonAlisDovizAd, rw);
                    // When no rate is mapped the default is 1. An explicit 0 makes the code look
                    // the rate up from TbKurlar further down.
                    decimal sonalisKur = DegerGetirDec(sonAlisKur, rw, 1.00M);
                    // DegerGetir results starting with "#Hata" are errors. Only the first one
                    // found among currency, unit and price name is reported, and the row is
                    // skipped.
                    if (doviz.StartsWith("#Hata") == true)
                    {
                        HataYaz(doviz, ref TXT);
                    }
                    else if (bird.StartsWith("#Hata"))
                    {
                        HataYaz(bird, ref TXT);
                    }
                    else if (fiyatad.StartsWith("#Hata"))
                    {
                        HataYaz(fiyatad, ref TXT);
                    }
                    else if (kdvd != "1" && kdvd != "0" && kdvd != "[V]")
                    {
                        HataYaz("Kdv Dahil Değeri Geçersiz " + kdvd, ref TXT);
                    }
                    else
                    {
                        if (kdvd == "[V]") kdvd = DataLayer.SQLString("SELECT TOP 1 IIF(KDV_DAHILMI=1,'1','0') D FROM STOK_FIYAT_AD WHERE ID=" + fiyatad, "1", ErpProgram.dbInfo);
                        // A mapped price that reads as 0 rejects the whole row, including its
                        // last-purchase update.
                        if (fiyat == 0 && this.fiyat.Kolon.Count > 0)
                        {
                            HataYaz("Fiyat Değeri Geçerli Değil kod : " + kd + " , Fiyat : " + fiyats, ref TXT);
                        }
                        else
                        {
                            // A result of 0 means no stock with this code exists.
                            long stok = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE KOD=" + kd, 0, ErpProgram.dbInfo);
                            if (stok == 0)
                            {
                                HataYaz(kd + " kodlu stok bulunamadı", ref TXT);
                            }
                            else
                            {
                                long sonalisDovizId = 0;
                                DateTime sonalisTarih = DateTime.Now;
                                // A failed parse gives new DateTime(0), which equals
                                // DateTime.MinValue, so the date clause below is left out rather
                                // than writing a bogus date.
                                if (DateTime.TryParse(sonalistarih, out sonalisTarih) == false) sonalisTarih = new DateTime(0);
                                // An unreadable currency id falls back to 1. Only ids above 1
                                // write the foreign-currency columns.
                                if (long.TryParse(sonalisdoviz, out sonalisDovizId) == false) sonalisDovizId = 1;
                                // The last-purchase update runs only for a positive price. It runs
                                // before the sales-price part, so it still happens when that part
                                // later skips the row.
                                if (stok > 0 && sonalisfiyat > 0)
                                {
                                    if (sonalisKur == 0)
                                    {
                                        // Uses the SATIS column of the first matching rate row.
                                        // With no match the rate falls back to 1.
                                        DataRow[] drow = TbKurlar.Select("DOVIZ_AD=" + sonalisdoviz);
                                        if (drow.Length > 0)
                                        {
                                            sonalisKur = decimal.Parse(drow[0]["SATIS"].ToString());
                                        }
                                        else
                                        {
                                            sonalisKur = 1.00M;
                                        }
                                    }
                                    // Strips KDV using the stock's KDV_TOPTAN rate. For example,
                                    // 120 with a rate of 20 gives 120 / (120 / 100) = 100. A
                                    // missing rate reads as 0 and leaves the price unchanged.
                                    if (alisFiyatKdvDahil == true)
                                    {
                                        decimal kdvorani = DataLayer.SQLDecimal("SELECT K.KDV_TOPTAN FROM STOK S INNER JOIN STOK_VERGI K ON K.ID=S.STOK_VERGI WHERE S.ID=" + stok.ToString(), 0.00M, ErpProgram.dbInfo);
                                        sonalisfiyat = sonalisfiyat / (((100 + kdvorani) / 100));
                                    }
                                    string sqlalis = "UPDATE STOK SET ";
                                    // The stored price is in local currency: price × rate, so 10
                                    // at a rate of 30 is written as 300. Commas are replaced so
                                    // that a culture-specific decimal separator still yields a
                                    // valid SQL number.
                                    sqlalis += "SON_ALIS_FIYAT=" + (sonalisfiyat * sonalisKur).ToString("#0.#000000").Replace(",", ".");
                                    if (sonalisTarih != DateTime.MinValue)
                                    {
                                        sqlalis += ",SON_ALIS_TARIHI='" + sonalisTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                                    }
                                    // For a foreign currency the original price, currency and rate
                                    // are also kept next to the converted price.
                                    if (sonalisDovizId > 1)
                                    {
                                        sqlalis += ",SON_DOVIZ_FIYAT=" + sonalisfiyat.ToString("#0.#000000").Replace(",", ".");
                                        sqlalis += ",SON_DOVIZ = " + sonalisDovizId.ToString();
                                        sqlalis += ",SON_KUR=" + sonalisKur.ToString("#0.#000000").Replace(",", ".");
                                    }
                                    sqlalis += " WHERE ID=" + stok.ToString();
                                    // A failed update is appended to the log along with
                                    // DataLayer.HataMesaj, and the row still goes on to the price
                                    // step.
                                    if (DataLayer.SQLCalistir(sqlalis, ErpProgram.dbInfo) == false)
                                    {
                                        TXT.Text += "Son Alış Değişmedi.\r\n" + DataLayer.HataMesaj.ToString();
                                    }
                                }
                                // The sales price is changed only when a price column is mapped
                                // and this row's value is positive.
                                if (this.fiyat.Kolon.Count > 0 && fiyat > 0)
                                {
                                    // A unit of "-1" means the stock's own unit is used. Ordering
                                    // by ISNULL(VARSAYILAN,0) DESC picks the flagged default
                                    // first, or else any unit.
                                    if (bird == "-1")
                                    {
                                        bird = DataLayer.SQLInt64("SELECT TOP 1 STOK_BIRIM FROM STOK_STOK_BIRIM WHERE STOK=" + stok.ToString() + " ORDER BY ISNULL(VARSAYILAN,0) DESC", 0, ErpProgram.dbInfo).ToString();
                                        if (bird == "0")
                                        {
                                            HataYaz(kd + " kodlu stok kartının birimi yok", ref TXT);
                                            // A stock with no units is skipped. Any last-purchase
                                            // update above has already been done.
                                            continue;
                                        }
                                    }
                                    // Prices belong to the stock-unit link, not to the stock
                                    // itself, so the link id is needed before any price lookup.
                                    long stokblr = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK=" + stok.ToString() + " AND STOK_BIRIM=" + bird, 0, ErpProgram.dbInfo);
                                    if (stokblr == 0)
                                    {
                                        HataYaz(kd + " kodlu stok kartına ait " + bird + " birimi bulunamadı", ref TXT);
                                    }
                                    else
                                    {
                                        // Looks for an existing price row for this stock-unit and
                                        // price name. A result of 0 leads to the add-or-report
                                        // branch below.
                                        long blrfyt = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM_FIYAT WHERE STOK_STOK_BIRIM=" + stokblr.ToString() + " AND STOK_FIYAT_AD=" + fiyatad, 0, ErpProgram.dbInfo);
                                        if (blrfyt > 0 && fiyat > 0)
                                        {
                                            if (DataLayer.SQLCalistir("UPDATE STOK_STOK_BIRIM_FIYAT SET FIYAT=" + fiyat.ToString("#0.#000000000").Replace(",", ".") + ",DOVIZ_AD=" + doviz + ", KDV_DAHILMI=" + kdvd + " WHERE ID=" + blrfyt.ToString(), ErpProgram.dbInfo) == true)
                                            {
                                                // After a successful update, a change entry for the
                                                // price row id goes into SEQUNCES_DEGISIKLIK. A
                                                // failure there is only logged, and the price update
                                                // stays.
                                                if (DataLayer.SQLCalistir("INSERT INTO SEQUNCES_DEGISIKLIK (KOD_PC,SEQUNCES,KULLANICI,ISLEM,TARIH,TABLO,ALAN) VALUES (0," + blrfyt.ToString() + ",0,2,GETDATE(),'STOK_STOK_BIRIM_FIYAT',NULL);", ErpProgram.dbInfo) == false)
                                                {
                                                    HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                                                }
                                            }
                                            else
                                            {
                                                HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                                            }
                                        }
                                        else
                                        {
                                            // Reached when no price row exists. Without the "Fiyat
                                            // Yoksa Ekle" parameter the row is only reported.
                                            if (fiyatYoksaEkle == false)
                                            {
                                                HataYaz(kd + " kodlu stok değiştirilecek fiyat bulunamadı.", ref TXT);
                                            }
                                            else if (blrfyt == 0)
                                            {
                                                // The new row's id comes from DataLayer.SQLSequences
                                                // before the insert, because the INSERT lists ID
                                                // explicitly.
                                                blrfyt = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                                                if (DataLayer.SQLCalistir("INSERT INTO STOK_STOK_BIRIM_FIYAT (ID,STOK_STOK_BIRIM,STOK_FIYAT_AD,DOVIZ_AD,FIYAT,KDV_DAHILMI) VALUES (" +
                                                    blrfyt.ToString() + "," +
                                                    stokblr.ToString() + "," +
                                                    fiyatad + "," +
                                                    doviz + "," +
                                                    fiyat.ToString("#0.#000000000").Replace(",", ".") + "," +
                                                    kdvd + ")", ErpProgram.dbInfo) == false)
                                                {
                                                    HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
