/*
 * Imports spreadsheet rows into two kinds of customer-account records: loyalty point entries and
 * installment plans. Each class registers its mapped fields in AlanListesi in its constructor.
 * AktarimBaslat runs the class's own Aktar and then the base template's AktarimBaslat. Aktar first
 * counts validation errors, and only when none are found does it walk the grid's DataTable. For
 * each row it resolves the account ID from its code and writes rows through DataLayer. A failure
 * on one row is reported through HataYaz and skips only that row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data.SqlClient;
using ExcelDataReader;

namespace ErpImport
{
    /// <summary>
    /// Each spreadsheet row becomes one PUAN record. A positive value goes into KAZANILAN and a
    /// negative one into HARCANAN as its absolute value; the other column is written as 0.
    /// </summary>
    class CariPuanAktarim:Sablonlar.Sablon
    {
        internal string text = "Cari Puan Aktarımı";
        internal Alanlar cariKod = new Alanlar("CariKodu", "KOD", true, "PUAN", "nvarchar", 150, 0, "", "CARI", "Genel");
        internal Alanlar Puan = new Alanlar("Puan", "Puan", true, "", "decimal", 18, 8, "0", "", "Genel");
        public CariPuanAktarim()
        {
            this.SablonAdi = "Cari Puan Aktarımı";
            this.SablonSinif = "CARI"; 
            cariKod.SabitOlamaz = true;
            Puan.SabitOlamaz = true;
            AlanListesi.Add(cariKod);
            AlanListesi.Add(Puan);
        }
        /// <summary>
        /// Counts validation errors for the current run. Aktar resets it, and rows are imported
        /// only while it stays 0.
        /// </summary>
        short HataSay;
        public void Aktar(ref DataGridView GRD,ref TextBox TXT,ref ToolStripProgressBar PBAR)
        {
            SatirNo = 0;
            HataSay = 0;
            // A missing data source and an empty grid both count as one error. Checking continues
            // afterwards, so missing required fields are reported in the same run.
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }

            foreach (Alanlar item in AlanListesi)
            {
                if (item.Zorunlu)
                {
                    DataGridViewRow sbtSatir = item.SabitSatir;
                    // A required field fails when it has no mapped column and also has either no
                    // fixed-value row or an empty third cell in that row. The field labelled
                    // "V.BirimÇarpan" is exempt. The || keeps Cells[2] from being read when the
                    // row is null.
                    if (item.Kolon == null & (sbtSatir == null || sbtSatir.Cells[2].Value == null ) & item.Etiket != "V.BirimÇarpan")
                    {
                        HataSay++;
                        HataYaz("Mecburi Alan Boş Olamaz : " + item.Etiket, ref TXT);
                    }
                }
            }

            if (HataSay == 0)
            {
                DataTable tb = (DataTable)GRD.DataSource;
                // Maximum is the row count plus one while Value follows SatirNo. With 10 rows the
                // bar ends at 10 of 11.
                PBAR.Maximum = tb.Rows.Count + 1;
                PBAR.Minimum = 0;
                PBAR.Value = 0;
                SatirNo = 0;

                foreach (DataRow row in tb.Rows)
                {
                    SatirNo++;
                    PBAR.Value = SatirNo;
                    string txKod = DegerGetir(cariKod, row);
                    decimal puan = DegerGetirDec(Puan, row, 0);
                    long cariId= 0L; 
                    // The code is placed unquoted into the query. An empty value or the
                    // two-character text '' skips the lookup, which leaves cariId at 0 so the row
                    // is reported as not found.
                    if (txKod != "" && txKod != "''")
                    {
                        cariId = DataLayer.SQLInt64($"SELECT TOP 1 ID FROM CARI WHERE KOD={txKod}", 0L, ErpProgram.dbInfo);

                    }
                    if (cariId > 0 && puan != 0)
                    {
                        // The PUAN sequence is drawn only for rows that pass both checks, so
                        // rejected rows use up no IDs.
                        long seq = DataLayer.SQLSequences("PUAN", ErpProgram.dbInfo);
                        string _kazanilanPuan = "0";
                        if (puan > 0)
                        {
                            // "#0.#000000" gives at least one integer digit and seven decimals.
                            // The comma is swapped for a dot so the SQL literal parses under
                            // comma-decimal cultures. For example, 12.5 becomes "12.5000000".
                            _kazanilanPuan = puan.ToString("#0.#000000").Replace(",", ".");
                        }
                        string _harcananPuan = "0";
                        if (puan < 0)
                        {
                            // Spent points are stored as a positive number. For example, -3 gives
                            // KAZANILAN 0 and HARCANAN "3.0000000".
                            _harcananPuan = (-1 * puan).ToString("#0.#000000").Replace(",", ".");
                        }

                        string txPuanSQL = $"INSERT INTO PUAN (ID,CARI,POS_GECICI,FIS,KAZANILAN,HARCANAN) " +
                                            $"VALUES ({seq.ToString()},{cariId.ToString()},0,0,{_kazanilanPuan},{_harcananPuan})";

                        // On a failed insert, DataLayer's error text is logged and the loop moves
                        // to the next row.
                        if (DataLayer.SQLCalistir(txPuanSQL, ErpProgram.dbInfo) == false)
                        {
                            HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                            continue;
                        }
                    }
                    else
                    {
                        // Both messages can appear for the same row when the account is missing
                        // and the value is also zero.
                        if(cariId <= 0) HataYaz("Cari Bulunamadı...! Kod = " + txKod, ref TXT);                        
                        if (puan == 0) HataYaz("Puan Değeri 0 (sıfır) dan farklı olmalıdır.", ref TXT);
                    }
                   
                }
            }
        }

        /// <summary>
        /// The base AktarimBaslat runs after Aktar even when validation stopped the import.
        /// </summary>
        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
    }

    /// <summary>
    /// Builds installment plans. Each account gets one FINANS_DETAY balance row per direction,
    /// tagged 'ERP Import Taksit Aktarım' and hung under a FINANS header. Each spreadsheet row adds
    /// one TAKSIT under that balance, and the balances' totals are recomputed at the end.
    /// </summary>
    class CariTaksitAktarim : Sablonlar.Sablon
    {
        short HataSay;
        /// <summary>
        /// Caches the FINANS header for one run. It is reset to 0 in Aktar and created on first
        /// need, so all detail rows created in a run share one header.
        /// </summary>
        long FinansId;
        internal string text = "Cari Taksit Aktarımı";
        internal Alanlar cariKod = new Alanlar("CariKodu", "KOD", true, "CARI", "nvarchar", 150, 0, "", "CARI", "Genel");
        internal Alanlar tutar = new Alanlar("TaksitTutarı", "TUTAR", true, "", "decimal", 18, 8, "0", "", "Genel");
        internal Alanlar vade = new Alanlar("TaksitVadesi", "VADE", true, "FINANS_DETAY", "datetime", 0, 0, "", "", "Genel");
        internal Alanlar dovizAd = new Alanlar("DövizAd", "DOVIZ_AD", true, "FINANS_DETAY", "bigint", 0, 0, "1", "DOVIZ_AD", "Genel");
        public CariTaksitAktarim()
        {
            this.SablonAdi = "Cari Taksit Aktarımı";
            this.SablonSinif = "CARI";
            cariKod.SabitOlamaz = true;
            tutar.SabitOlamaz = true;
            vade.SabitOlamaz = true;
            AlanListesi.Add(cariKod);
            AlanListesi.Add(tutar);
            AlanListesi.Add(vade);
            AlanListesi.Add(dovizAd);
        }

        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
        private void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            DataTable TbDoviz = new DataTable();
            if (TbDoviz != null)
            {
                DataLayer.TabloDoldur(ref TbDoviz, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            FinansId = 0L;
            SatirNo = 0;
            HataSay = 0;
            // The first DEVIR_MASRAF_KARTI is the counterparty card on every detail row. It is -1
            // when FIRMASABITLERI has no row.
            long devirKarti = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1L, ErpProgram.dbInfo);
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }
            foreach (Alanlar item in AlanListesi)
            {
                if (item.Zorunlu)
                {
                    DataGridViewRow sbtSatir = item.SabitSatir;
                    if (item.Kolon == null & (sbtSatir == null || sbtSatir.Cells[2].Value == null) & item.Etiket != "V.BirimÇarpan")
                    {
                        HataSay++;
                        HataYaz("Mecburi Alan Boş Olamaz : " + item.Etiket, ref TXT);
                    }
                }
            }
            if (HataSay == 0)
            {
                DataTable tb = (DataTable)GRD.DataSource;
                PBAR.Maximum = tb.Rows.Count + 1;
                PBAR.Minimum = 0;
                SatirNo = 0;
                foreach (DataRow row in tb.Rows)
                {
                    SatirNo++;
                    PBAR.Value = SatirNo;
                    string txKod = DegerGetir(cariKod, row);
                    DateTime dtVade;
                    // An empty or unparsable due date falls back to today at midnight.
                    if (!DateTime.TryParse(DegerGetir(vade, row), out dtVade)) { dtVade = DateTime.Now.Date;}
                    string txdovizAd = DegerGetir(dovizAd, row);
                    // A failed parse leaves dovId at 0. Anything below 1 is forced to 1, and only
                    // IDs above 1 look up a rate.
                    long.TryParse(txdovizAd, out long dovId);
                    if (dovId < 1)
                    {
                        dovId = 1;
                    }
                    decimal dovKur = 1;
                    if (dovId > 1)
                    {
                        // Uses the SATIS rate for this currency from DOVIZ_KUR_SON, or 1 when
                        // there is no row.
                        dovKur = DataLayer.SQLDecimal($"SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='{dovId.ToString()}'", 1, ErpProgram.dbInfo);
                    }
                    decimal tutarDegeri = DegerGetirDec(tutar, row, 0);
                    
                    long cariId = 0L;
                    if (txKod != "" && txKod != "''")
                    {
                        cariId = DataLayer.SQLInt64($"SELECT TOP 1 ID FROM CARI WHERE KOD={txKod}", 0L, ErpProgram.dbInfo);
                    }
                    if (cariId > 0 && tutarDegeri != 0)
                    {
                        string borclu = "0";
                        string alacakli = "0";
                        // The sign sets direction. For 500 the account is debtor and the card
                        // creditor; for -500 they swap. Zero never gets here because of the check
                        // above.
                        if (tutarDegeri > 0)
                        {
                            borclu = cariId.ToString();
                            alacakli = devirKarti.ToString();
                        }
                        else
                        {
                            alacakli = cariId.ToString();
                            borclu = devirKarti.ToString();
                        }
                        string atIslem = string.Empty;
                        // Code 62 is used for positive amounts and 63 for negative ones. This
                        // keeps at most one tagged detail row per account and direction, because
                        // the lookup below filters on it.
                        if (tutarDegeri > 0) { atIslem = "62"; } else { atIslem = "63"; }

                        ///Finansman bakiyesini kontrol et. Yoksa ekle yada eski olanın toplamını güncelle.!
                        long finans_detayId = DataLayer.SQLInt64($"SELECT TOP 1 ID FROM FINANS_DETAY WHERE " +
                                                                        "(KART_BORCLU=" + cariId.ToString() + " OR KART_ALACAKLI=" + cariId.ToString() +
                                                                        ") AND FINANS_ISLEM_TURU=" + atIslem +
                                                                        " AND ACIKLAMA='ERP Import Taksit Aktarım'",
                                                                         -1, ErpProgram.dbInfo);
                        // When a tagged detail row already exists it is reused, so re-importing
                        // adds installments under the same balance instead of creating a new one.
                        if (finans_detayId == -1L)
                        {
                            if (FinansId == 0)
                            {
                                FinansId = FinansIdBul();
                            }
                            // When header creation failed (FinansId 0), || skips the insert, the
                            // ID is set to -1 and the row is reported. FinansId stays 0, so the
                            // next row tries FinansIdBul again.
                            finans_detayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            string txFinansEkle = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                            // The signed amount is written here, but the closing UPDATE overwrites
                            // TUTAR with the installment total.
                            txFinansEkle += $"{finans_detayId.ToString()},{FinansId.ToString()},{atIslem},{dovId.ToString()},{DataLayer.RakamSQL(dovKur)},{borclu},{alacakli},{DataLayer.RakamSQL(tutarDegeri)}" +
                                                $",0,0,0,CAST(GETDATE() AS DATE),0,'ERP Import Taksit Aktarım',0,GETDATE(),1)";
                            if (FinansId == 0 || DataLayer.SQLCalistir(txFinansEkle, ErpProgram.dbInfo) == false) { finans_detayId = -1L; HataYaz("Bakiye Kaydedilemedi. Kod = " + txKod, ref TXT); }
                        }
                        if (finans_detayId > 0)
                        {
                            // Installments match on detail, date, amount and tag, so running the
                            // same file twice does not duplicate them. The date is compared as
                            // yyyy-MM-dd.
                            long TaksitId = DataLayer.SQLInt64($"SELECT TOP 1 ID FROM TAKSIT WHERE FINANS_DETAY={finans_detayId.ToString()} AND VADE_TARIHI='{dtVade.ToString("yyyy-MM-dd")}' AND TUTAR={DataLayer.RakamSQL(tutarDegeri)} AND AD='ERP Import Taksit Aktarım'", -1L, ErpProgram.dbInfo);
                            if (TaksitId == -1L)
                            {
                                // A reused detail row may belong to a header from an earlier run,
                                // so its own FINANS is read. FinansId is the fallback when no row
                                // is found.
                                long detayFinansId = DataLayer.SQLInt64("SELECT FINANS FROM FINANS_DETAY WHERE ID=@ID", FinansId, ErpProgram.dbInfo, new SqlParameter("@ID", finans_detayId));
                                TaksitId = DataLayer.SQLSequences("TAKSIT", ErpProgram.dbInfo);
                                string txYon = "1";
                                // TUTAR keeps the absolute value and YON keeps the sign. For
                                // example, -250 is written as TUTAR 250 with YON -1.
                                if (tutarDegeri < 0) txYon = "-1";
                                string txTaksitEkle = "INSERT INTO TAKSIT ([ID],[FINANS],[FINANS_DETAY],[VADE_TARIHI],[TUTAR]";
                                txTaksitEkle += ", [FIS],[HANGI_YENIDEN_KAPATTI],[KART],[YENIDEN],[PERSONEL],[ISLEM_TARIHI],[YON],[AD]) VALUES ";
                                txTaksitEkle += $" ({TaksitId.ToString()},{detayFinansId.ToString()},{finans_detayId.ToString()},'{dtVade.ToString("yyyy-MM-dd")}',{DataLayer.RakamSQL(Math.Abs(tutarDegeri))}";
                                txTaksitEkle += $",0,0,{cariId.ToString()},0,0,GETDATE(),{txYon},'ERP Import Taksit Aktarım')";
                                if (DataLayer.SQLCalistir(txTaksitEkle, ErpProgram.dbInfo) == false) { HataYaz("Taksit Kaydedilemedi. Kod = " + txKod, ref TXT); }
                            }
                        }
                    }
                    else if (cariId <= 0) HataYaz("Cari Bulunamadı...! Kod = " + txKod, ref TXT);
                }
                // Runs once after all rows. It sets every tagged detail's TUTAR to the absolute
                // sum of TUTAR*YON over its installments, or 0 when it has none. For example,
                // installments of 100 and 40 with YON 1 give 140. This covers tagged rows from
                // earlier runs too.
                DataLayer.SQLCalistir("UPDATE F SET F.TUTAR=COALESCE(ABS((SELECT SUM(TUTAR*YON) FROM TAKSIT WHERE FINANS_DETAY=F.ID)),0) FROM FINANS_DETAY F WHERE F.ACIKLAMA='ERP Import Taksit Aktarım'", ErpProgram.dbInfo);
            }
        }
        /// <summary>
        /// Creates the FINANS header from the first LOKASYON, KASA_AD and PROJE IDs (0 when a table
        /// is empty) and a fixed BELGENO. It returns the new ID, or 0 when the insert fails, which
        /// Aktar treats as failure.
        /// </summary>
        private long FinansIdBul()
        {
            long finansId = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long lokasyon = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0L, ErpProgram.dbInfo);
            long kasa = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0L, ErpProgram.dbInfo);
            string proje = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0L, ErpProgram.dbInfo).ToString();
            string txFinansEkle = "INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) VALUES (";
            txFinansEkle += $"{finansId.ToString()},{proje},{lokasyon.ToString()},{kasa.ToString()},'CA00000001',GETDATE(),GETDATE(),0,84,0)";
            if (DataLayer.SQLCalistir(txFinansEkle, ErpProgram.dbInfo) == false) { return 0L; } else { return finansId; }
        }
    }
   
}
