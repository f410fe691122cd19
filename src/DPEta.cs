/*
 * Copies data from a separate MS SQL source database into the target database held in
 * ErpProgram.dbInfo: customer cards, customer balances, stock cards with their units, barcodes and
 * prices, and net stock quantities per depot. DPEta_Baslat builds the parameter controls and
 * Goster stacks them on a host panel. VeriTabanDegis and EtaBilgiYukle let the user pick the
 * source database and unlock the two column-choice combo boxes. EtadanAktar then runs each ticked
 * transfer in checkbox order. Each transfer reads source rows with DataLayer.TabloDoldur, skips
 * rows already present in the target through a key lookup, draws new IDs with
 * DataLayer.SQLSequences and writes them with built SQL text. Progress goes to PBar and BTX, log
 * lines go to TX, and counts go to the Kayit counters, whose OzetSkor text is appended to TX after
 * each transfer.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace ErpImport
{
    /// <summary>
    /// State lives in fields shared across runs; HTLokasyon, TBFiyatAd and TBStokGrup are refilled
    /// inside the transfers that need them, not at construction.
    /// </summary>
    class DPEta : DigerProgram
    {
        /// <summary>
        /// Maps upper-cased target location names to their IDs; Aktar_Depolar fills it and
        /// Aktar_StokMiktar reads it to turn a source depot code into a LOKASYON ID.
        /// </summary>
        Hashtable HTLokasyon = new Hashtable();
        /// <summary>
        /// True only after the database dialog ends with a saved selection; EtadanAktar refuses to
        /// start while it is false, and EtaBilgiYukle uses it to fill or clear the combo boxes.
        /// </summary>
        bool VtSecildi = false;
        /// <summary>
        /// Log box; every transfer appends progress and error lines to its Text.
        /// </summary>
        TextBox TX;
        /// <summary>
        /// Each transfer sets the maximum to its row count, steps the bar once per source row and
        /// sets it back to 0 at the end.
        /// </summary>
        ToolStripProgressBar PBar;
        /// <summary>
        /// The start button. It is disabled during a run, its Text doubles as the live status line,
        /// and it is passed by ref to DataLayer.Dursunmu at each stop check.
        /// </summary>
        Button BTX;
        /// <summary>
        /// The source database button; it is disabled while a run is going, so the source cannot
        /// change mid-transfer.
        /// </summary>
        Button VTX;
        /// <summary>
        /// Holds the transfer checkboxes; their order in FLP.Controls is the order in which
        /// EtadanAktar runs them.
        /// </summary>
        FlowLayoutPanel FLP;
        /// <summary>
        /// After Aktar_FiyatAd runs, this holds the target STOK_FIYAT_AD rows that FiyatEkle
        /// searches by AD.
        /// </summary>
        DataTable TBFiyatAd;
        /// <summary>
        /// Target STOK_GRUP rows, reloaded after groups are written; Aktar_StokKart finds group IDs
        /// in it by AD.
        /// </summary>
        DataTable TBStokGrup;
        /// <summary>
        /// Creates its own TextBox and progress bar here instead of taking them from the caller.
        /// </summary>
        public DPEta()
        {
            TX = new TextBox();
            PBar = new ToolStripProgressBar();
            DPEta_Baslat();
        }
        /// <summary>
        /// Uses the caller's log box and progress bar, so all logging and progress go to controls
        /// the caller owns.
        /// </summary>
        public DPEta(ref TextBox TXT, ref ToolStripProgressBar progressBar)
        {
            TX = TXT;
            PBar = progressBar;
            DPEta_Baslat();
        }
        /// <summary>
        /// Shared constructor body: marks the source as MS SQL, sets the program name and builds
        /// the parameter controls in the order in which Goster later stacks them.
        /// </summary>
        void DPEta_Baslat()
        {
            // Veritabani is the source connection and stays a fresh DatabaseInfo with only its
            // type set until VeriTabanDegis replaces it; all writes go through ErpProgram.dbInfo
            // instead.
            Veritabani = new DatabaseInfo();
            Veritabani.DatabaseType = DatabaseInfo.databasetype.MsSQL;

            ProgramAdi = "Eta";

            #region Bileşenleri Üret.
            Button LBVTX = new Button();
            LBVTX.Name = "LBVeritabani";
            LBVTX.Text = "Eta Veritabanı Seçmek İçin tıklayınız";
            LBVTX.Size = new System.Drawing.Size(50, 50);
            LBVTX.BackColor = System.Drawing.Color.LightPink;
            // Clicking opens the source database dialog through VeriTabanDegis.
            LBVTX.Click += new EventHandler(VeriTabanDegis);
            LBVTX.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // VtObje is read back by VeriTabanDegis and cast to Button to recolour and retitle it.
            VtObje = LBVTX;
            VTX = LBVTX;
            // Column-choice combo boxes; once a source is chosen, item index i in these lists
            // selects source column STKOZKODi (see EtaBilgiYukle).
            CBStokGrup = new ComboBox();
            CBStokGrup.Name = "CBStokGrup";
            CBStokGrup.Text = "Stok Grubu Tipi";
            CBStokGrup.DropDownStyle = ComboBoxStyle.DropDownList;

            CBMarka = new ComboBox();
            CBMarka.Name = "CBStokMarka";
            CBMarka.Text = "Stok Marka";
            CBMarka.DropDownStyle = ComboBoxStyle.DropDownList;

            // Each checkbox Name starts with CK_, which EtadanAktar relies on to find the boxes
            // and to pick the transfer by exact Name.
            CheckBox CK_CK = new CheckBox();
            CK_CK.Name = "CK_CariKart";
            CK_CK.Text = "Cari Kartlar";
            CK_CK.Checked = false;

            CheckBox CK_CB = new CheckBox();
            CK_CB.Name = "CK_CariBakiye";
            CK_CB.Text = "Cari Kart Bakiyeleri";
            CK_CB.Checked = false;

            CheckBox CK_SK = new CheckBox();
            CK_SK.Name = "CK_StokKart";
            CK_SK.Text = "Stok Kartları";
            CK_SK.Checked = false;

            CheckBox CK_SM = new CheckBox();
            CK_SM.Name = "CK_StokMiktar";
            CK_SM.Text = "Stok Miktarları";
            CK_SM.Checked = false;

            Button BBAS = new Button();
            BBAS.Text = "Aktarım Başlat";
            BBAS.Name = "BASLAT";
            BBAS.Height = 50;
            // Clicking starts EtadanAktar; the button is docked to the bottom and kept in BTX for
            // status text.
            BBAS.Click += new EventHandler(EtadanAktar);
            BBAS.Dock = DockStyle.Bottom;
            BTX = BBAS;


            // The local FLP shadows the field until it is stored in this.FLP on the next line;
            // both refer to the same panel.
            FlowLayoutPanel FLP = new FlowLayoutPanel();
            this.FLP = FLP;
            FLP.Dock= DockStyle.Fill;
            FLP.FlowDirection = FlowDirection.TopDown;
            FLP.AutoScroll = true;
            // Goster places the database button and both combo boxes from y=6 with 2 pixels
            // between them, so the second combo ends at their heights' sum plus 10. This top
            // padding (the sum plus 13) starts the checkboxes just below it, and the bottom
            // padding keeps them clear of the docked start button.
            FLP.Padding = new Padding(13, LBVTX.Height + CBStokGrup.Height+ CBMarka.Height + 13, 3,BBAS.Height+3);
            // Every control added to FLP passes through ParametreEklendi, which casts it to
            // CheckBox.
            FLP.ControlAdded += new ControlEventHandler(ParametreEklendi);
            FLP.AutoSizeMode = AutoSizeMode.GrowOnly;

            #endregion

            // Parametreler order is the top-to-bottom layout order in Goster.
            Parametreler.Add(VTX);
            Parametreler.Add(CBStokGrup);
            Parametreler.Add(CBMarka);
            // The Add order fixes the run order: customer cards, balances, stock cards, then
            // quantities. Balances look customers up by code and quantity lines select stock rows
            // by barcode or code, so reordering these changes what gets written.
            FLP.Controls.Add(CK_CK);
            FLP.Controls.Add(CK_CB);
            FLP.Controls.Add(CK_SK);
            FLP.Controls.Add(CK_SM);
            // The panel is one entry in Parametreler; Goster leaves its position and size to its
            // Fill docking.
            Parametreler.Add(FLP);

            Parametreler.Add(BBAS);
        }

        /// <summary>
        /// Sets AutoSize on each control added to FLP; because of the hard cast, only CheckBox
        /// controls may be added there, and anything else throws InvalidCastException.
        /// </summary>
        void ParametreEklendi(object sender, ControlEventArgs e)
        {
            ((CheckBox)e.Control).AutoSize = true;
        }
        /// <summary>
        /// Start button handler: checks the source choice, resets state and counters, then runs
        /// every ticked transfer one after another on the UI thread; the UI stays responsive only
        /// through the Application.DoEvents calls inside the transfers.
        /// </summary>
        void EtadanAktar(object sender, EventArgs e)
        {
            // Cleared first, so a stop request left over from an earlier run does not abort this
            // one at its first check.
            ErpProgram.IslemDursun = false;

            // Stops with a message when no source has been accepted in VeriTabanDegis.
            if (VtSecildi == false)
            {
                MessageBox.Show("Eta Programı Veritabanı Seçmelisiniz.");
                return;
            }
            // Refuses to run when the source and the target share both host and catalog; the
            // single & evaluates both comparisons but gives the same result as &&.
            if (Veritabani.Host == ErpProgram.dbInfo.Host & Veritabani.DataCatalog == ErpProgram.dbInfo.DataCatalog)
            {
                MessageBox.Show("ERP12 ve Eta Veritabanı aynı seçilmiş.");
                return;
            }

            // Called once per run, before any transfer; Aktar_CariKart later adds entries to
            // DataLayer.SQListe.
            DataLayer.SQTemizle();
            VTX.Enabled = false;
            BTX.Enabled = false;
            // Counters are zeroed here, and SkorReset is called for every CK_ control, ticked or
            // not, before the Checked test.
            KayitToplam = 0;
            KayitHatali = 0;
            KayitTekrar = 0;
            KayitEklenen = 0;

            // Controls are visited in the order they were added in DPEta_Baslat; the CK_ prefix
            // filter and the Name tests pick the transfer for each ticked box.
            foreach (Control CTR in FLP.Controls)
            {
                if (CTR.Name.StartsWith("CK_"))
                {
                    SkorReset();
                    var CK = (CheckBox)CTR;
                    if (CK.Checked)
                    {
                        // Each ticked transfer announces itself in the log before it runs.
                        TX.Text += CK.Text + " Başladı.\r\n";
                        if (CK.Name == "CK_CariKart")
                        {
                            Aktar_CariKart();
                        }
                        if (CK.Name == "CK_CariBakiye")
                        {
                            Aktar_CariBakiye();
                        }
                        if (CK.Name == "CK_StokKart")
                        {
                            Aktar_StokKart();
                        }
                        if (CK.Name == "CK_StokMiktar")
                        {
                            // Quantities run twice: '>' writes stock-in lines for stock whose net
                            // balance per depot is positive, then '<' writes stock-out lines for
                            // negative balances. Each call also re-imports the depots.
                            Aktar_StokMiktar(">");
                            Aktar_StokMiktar("<");


                        }
                    }
                }
            }


            // Also reached when a transfer returned early after a stop check, so the buttons come
            // back on every path that does not throw.
            BTX.Enabled = true;
            BTX.Text = "Aktarım Başlat";
            VTX.Enabled = true;
        }
        /// <summary>
        /// Turns the net balance per stock code and depot in the source movement table into lines
        /// of one target stock receipt per depot and direction. Yonu must be '&gt;' or '&lt;': it
        /// is spliced into the HAVING clause and the receipt marker text, and it selects the
        /// receipt kind and whether the quantity goes to the in or the out column.
        /// </summary>
        void Aktar_StokMiktar(string Yonu)
        {
            // Stop check before any work; the same check repeats for each row in the loop.
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX))
                {
                    return;
                }
            }
            // Depots are imported and HTLokasyon refilled before any row is mapped, so a depot
            // created here resolves in the same run.
            Aktar_Depolar();
            DataTable TBStok = new DataTable();
            // Signed sum: rows with STKHARGCFLAG 1 count as plus and all others as minus. Entries
            // of 10 and an exit of 4 give +6, so the row appears in the '>' call with MIKTAR 6;
            // entries of 5 and exits of 12 give -7, so it appears in the '<' call with MIKTAR 7. A
            // net 0 matches neither call. FIYAT is the highest STKHARNETFIYAT among entry rows,
            // with 0 counted for the other rows.
            DataLayer.TabloDoldur(ref TBStok, "SELECT STKHARSTKKOD,STKHARANADEPO,MIN(STKHARBARKOD) BARKOD,ABS(SUM(STKHARMIKTAR*IIF(STKHARGCFLAG=1,1,-1))) MIKTAR ,MAX(CASE WHEN STKHARGCFLAG=1 THEN STKHARNETFIYAT ELSE 0 END) FIYAT FROM STKHAR GROUP BY STKHARSTKKOD,STKHARANADEPO HAVING SUM(STKHARMIKTAR*IIF(STKHARGCFLAG=1,1,-1))" + Yonu + "0", Veritabani);
            if (TBStok != null && TBStok.Rows.Count > 0)
            {
                // KayitToplam is the number of grouped stock and depot rows for this direction.
                KayitToplam = TBStok.Rows.Count;
                PBar.Maximum = TBStok.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                // OncekiFis holds the depot ID whose receipt is current in RFisId, not a receipt
                // ID; RFisId is looked up again only when the depot changes between rows.
                long OncekiFis = 0;
                long RFisId = 0;
                long RStokHarId = 0;
                long FisTuru = 0;
                decimal GirisDec = 0;
                decimal CikisDec = 0;
                foreach (DataRow DRow in TBStok.Rows)
                {
                    /*Kontrol*/
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX))
                        {
                            return;
                        }
                    }
                    // The bar advances before the row is handled, so skipped rows still move it;
                    // DoEvents lets repaints and a stop request through.
                    PBar.Value++;
                    Application.DoEvents();
                    long DepoId;
                    // Depot codes are upper-cased to match the upper-cased names loaded into
                    // HTLokasyon; an unknown depot is logged and its row skipped without touching
                    // any counter.
                    if (HTLokasyon.Contains(DRow["STKHARANADEPO"].ToString().ToUpper()))
                    {
                        DepoId = long.Parse(HTLokasyon[DRow["STKHARANADEPO"].ToString().ToUpper()].ToString());
                    }
                    else
                    {
                        DepoId = 0;
                        TX.Text += "Lokasyon Bulunamadı [" + DRow["STKHARANADEPO"].ToString() + "] \r\n";
                        Application.DoEvents();
                        continue;
                    }

                    // The receipt is found by a marker text in ACIKLAMA built from the depot ID
                    // and the direction, so a rerun finds the receipt created before instead of
                    // making a new one.
                    if (DepoId != OncekiFis) //Fiş Id Bulmaca
                    {
                        RFisId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FIS WHERE ACIKLAMA='VegaWin>Erp[" + DepoId.ToString() + "](" + Yonu + ")'", -1, ErpProgram.dbInfo);
                        if (RFisId == -1)
                        {
                            Fis FIS = new Fis();
                            // Reached only when a new receipt is needed; any Yonu other than > or
                            // < logs and ends this call.
                            if (Yonu != ">" & Yonu != "<")
                            {
                                TX.Text += "İşlem Yönü Uyumsuz [" + Yonu + "]";
                                Application.DoEvents();
                                return;
                            }
                            if (Yonu == ">")
                            {
                                RFisId = FIS.YeniStokGiris(DateTime.Now, DepoId, ref RStokHarId, "VegaWin>Erp[" + DepoId.ToString() + "](" + Yonu + ")");
                            }
                            if (Yonu == "<")
                            {
                                RFisId = FIS.YeniStokCikis(DateTime.Now, DepoId, ref RStokHarId, "VegaWin>Erp[" + DepoId.ToString() + "](" + Yonu + ")");
                            }
                            // When no receipt ID comes back, OncekiFis stays unchanged, so the
                            // next row for this depot tries the lookup and the creation again.
                            if (RFisId <= 0)
                            {
                                TX.Text += "Fiş Id Alınamadı.";
                                Application.DoEvents();
                                continue;
                            }
                        }
                        OncekiFis = DepoId;
                    }

                    // KOD has its quotes removed while BARKOD has them doubled; both are then
                    // embedded in SQL literals.
                    string KOD = DRow["STKHARSTKKOD"].ToString().Replace("'", "");
                    string BARKOD = SQLMetin(DRow["BARKOD"].ToString());
                    decimal MiktarDec;
                    // An unparseable quantity or price falls back to 0; a 0 quantity is then
                    // counted as a repeat, not written.
                    if (!decimal.TryParse(DRow["MIKTAR"].ToString(), out MiktarDec)) { MiktarDec = 0; }
                    decimal FiyatDec;
                    if (!decimal.TryParse(DRow["FIYAT"].ToString(), out FiyatDec)) { FiyatDec = 0; }

                    // A line in this receipt with the same barcode or code and the fixed import
                    // description means an earlier run already wrote this row.
                    long StokId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FIS_DETAY WHERE FIS=" + RFisId + " AND (BARKOD='" + BARKOD + "' OR KOD='" + KOD.Trim() + "') AND ACIKLAMA='VegaWin > Erp12'", -1, ErpProgram.dbInfo);

                    #region Satır Kaydet
                    // A line is written only for a non-zero quantity with no existing line; every
                    // other row increments KayitTekrar.
                    if (MiktarDec != 0 && StokId == -1)
                    {
                        if (Yonu == ">")
                        {
                            GirisDec = MiktarDec;
                            CikisDec = 0;
                            // FisTuru goes into the FIS_TURU column: 19 for the '>' direction and
                            // 20 for '<'.
                            FisTuru = 19;
                        }

                        if (Yonu == "<")
                        {
                            GirisDec = 0;
                            CikisDec = MiktarDec;
                            FisTuru = 20;

                        }

                        // The ID is drawn before the insert. SELECT TOP 1 ties the new line to one
                        // stock row whose barcode or stock code matches, taking its unit,
                        // multiplier and VAT from there.
                        StokId = DataLayer.SQLSequences("FIS_DETAY", ErpProgram.dbInfo);

                        // Tax-inclusive values are taken from the target VAT rate. With a price of
                        // 10, a quantity of 3 and KDV_TOPTAN 18: DAHIL_FIYAT is 10*118/100 = 11.8,
                        // TUTAR is 30, DAHIL_TUTAR is 35.4 and TOPLAM_KDV is 30*18/100 = 5.4. The
                        // LEFT JOIN on STOK_VERGI makes these expressions NULL when the stock has
                        // no tax row.
                        string SQL_FisDetay = "INSERT INTO FIS_DETAY ([ID],[FIS],[LOKASYON],[STOK],[STOK_CINSI],[STOK_BIRIM],[BARKOD],[KOLI_BARKODU],[DOVIZ_AD],[CARPAN],[KAB],[MIKTAR_FIS],[MIKTAR_BEDELSIZ],[MIKTAR_GIRIS],[MIKTAR_CIKIS],[ANLASMA_FIYAT],[FIYAT],[DAHIL_FIYAT],[TUTAR],[DAHIL_TUTAR],[ISKONTO],[ISKONTO_HESAP],[OTV_ORAN],[OTV_TUTAR],[KDV_TOPTAN],[TEVKIF],[KUR],[PUAN],[FIYAT_FARKI],[SERINO_ZORUNLU],[FK_PERSONEL],[SATIR],[YEREL_KARSI_FIYAT],[BELGE_TARIHINDEKI_SON_ALIS_FIYATI],[HK_MIKTAR_FIS],[FATRALANDIRILMIS_IRSALIYEMI],[URETILENMI],[FK_VERGI_MUAFIYET_KODU],[TOPLAM_SATIR_ISKONTOSU],[TOPLAM_FIS_ISKONTOSU],[TOPLAM_OTV],[TOPLAM_KDV_MATRAHI],[TOPLAM_KDV],[TOPLAM_TEVKIF],[HESAPLANAN_FIYAT],[PRIM],[FIS_DETAY_SATIR_TURU],[LISTE_FIYATI],[RECETE_MALIYET_ORANI],[JOKER],[RECETE],[PARTINO],[PARTINO_ZORUNLU],[YEREL_FIYAT],[FIS_TARIHI],[ISLENDI],[ACIKLAMA],[KOD],[BAGLI_SATIR],[FIS_TURU],[MASA],[AMBALAJ_BIRIM],[AMBALAJ_MIKTAR],[AMBALAJ_CARPAN],[GTIPNO],[POS_PROMASYON],[POS_PROMASYON_TOPLAM],[FK_STOK_TEVKIF_LESTE]) " +
     "SELECT TOP 1 " + StokId + "," + RFisId + "," + DepoId + ",S.ID,S.STOK_CINSI,SSB.STOK_BIRIM,BAR.BARKOD,'',1,SSB.CARPAN,1," + DataLayer.RakamSQL(MiktarDec) + ",0," + DataLayer.RakamSQL(GirisDec) + "," + DataLayer.RakamSQL(CikisDec) + ",0," + DataLayer.RakamSQL(FiyatDec) + "," + DataLayer.RakamSQL(FiyatDec) + "*((V.KDV_TOPTAN+100)/100)," + DataLayer.RakamSQL(MiktarDec * FiyatDec) + "," + DataLayer.RakamSQL(MiktarDec * FiyatDec) + "*((V.KDV_TOPTAN+100)/100),'',0,0,0,V.KDV_TOPTAN,0,1,0,0,/*SERİ*/ 0,0,0,0," + DataLayer.RakamSQL(FiyatDec) + "," + DataLayer.RakamSQL(MiktarDec) + ",0,0,0,0,0,0," + DataLayer.RakamSQL(FiyatDec * MiktarDec) + "," + DataLayer.RakamSQL(FiyatDec * MiktarDec) + "*V.KDV_TOPTAN/100,0," + DataLayer.RakamSQL(FiyatDec) + ",0,0,0,0,'',0,'',0,0,GETDATE(),0,'VegaWin > Erp12',S.KOD,0," + FisTuru + ",0,SSB.VARSAYILAN_AMBALAJ,1,1,'',0,0,S.STOK_TEVKIF_LESTE FROM STOK_BARKOD BAR INNER JOIN STOK_STOK_BIRIM SSB ON SSB.ID=BAR.STOK_STOK_BIRIM INNER JOIN STOK S ON S.ID=SSB.STOK LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI" +
     "  WHERE BAR.BARKOD='" + BARKOD + "' OR S.KOD='" + KOD + "'";
                    
                             // On failure the DataLayer error text goes to the log; on success the
                             // status line shows the position and the stock code.
                             if (!DataLayer.SQLCalistir(SQL_FisDetay, ErpProgram.dbInfo))
                            {
                                KayitHatali++;
                                TX.Text += "Eklenemedi... \r\n" + DataLayer.HataMesaj.ToString() + "\r\n";
                            }
                            else
                            {
                            BTX.Text = "Stok Miktarları Aktarılıyor [" + PBar.Value + " > " + PBar.Maximum + "] \r\n " + KOD;
                                  KayitEklenen++;
                            }

                    }
                    else
                    {
                        KayitTekrar++;
                    }
                    #endregion
                }
                #region Ozet
                // The summary and the bar reset run only when the query returned rows; with no
                // rows the method ends without a log line.
                BTX.Text = "Stok Miktarları Aktarıldı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
                #endregion
            }
        }

         /// <summary>
         /// Passes each source depot code, not its name, to Lokasyon.LokasyonEkle with fixed
         /// settings. It then refills HTLokasyon from every target LOKASYON row with names
         /// upper-cased, so the match in Aktar_StokMiktar ignores case. The refill happens even
         /// when the source has no depots.
         /// </summary>
         void Aktar_Depolar()
        {
            DataTable TBDepo = new DataTable();
            DataLayer.TabloDoldur(ref TBDepo, "SELECT * FROM DEPO", Veritabani);
            TX.Text += "Depo Adları Aktarılıyor...! \r\n";
            if (TBDepo != null && TBDepo.Rows.Count > 0)
            {
                // One Lokasyon object serves every depot; LokasyonEkle gets the depot code as its
                // first argument and fixed values for the rest.
                Lokasyon LO = new Lokasyon();
                foreach (DataRow DRow in TBDepo.Rows)
                {
                    string DepKod =DRow["DEPKOD"].ToString();
                    string DepAdi =DRow["DEPADI"].ToString();
                    LO.LokasyonEkle(DepKod, 0, 1007, true, true, 0, "", true, true, true, 1016, "", "", true, "", 0, "", "", "", 0, true, 0, 0, false, 0, "");
                }
            }
            DataLayer.HashDoldur(ref HTLokasyon, "SELECT UPPER(AD) AD,ID FROM LOKASYON", ErpProgram.dbInfo);
        }


        /// <summary>
        /// Imports stock cards whose code is not yet in the target. Each new stock gets its main
        /// unit with barcodes and prices, and up to four more units with barcodes. Price names,
        /// unit names and groups are imported first, in that order, because TBFiyatAd and
        /// TBStokGrup, which they fill, are read for every row.
        /// </summary>
        void Aktar_StokKart()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX))
                {
                    return;
                }
            }
            
            // Reset before the prerequisite imports, so a flag left true by an earlier run cannot
            // let this one pass.
            StokGrupAktarildi = false;
            Aktar_FiyatAd();
            Aktar_BirimAd();
            Aktar_StokGrup();
            // Aktar_StokGrup sets the flag only when a valid group column was chosen and handled;
            // otherwise no stock card is imported.
            if (StokGrupAktarildi == false)
            {
                return;
            }

            StokMarkaKolon = "";
            // Index 0 is the placeholder, so a brand column is used only for indices 1 and up;
            // index 4 gives STKOZKOD4.
            if (CBMarka.SelectedIndex > 0)
            {
                StokMarkaKolon = "STKOZKOD" + CBMarka.SelectedIndex;
            }

            // With no brand chosen the column name is empty and no brand is read.
            if (StokMarkaKolon != "" && DataLayer.KolonVarmi("STKKART", StokMarkaKolon, Veritabani) == false)
            {
                // A missing brand column stops the whole stock import with a log line, after price
                // names, units and groups were already imported.
                TX.Text += StokMarkaKolon + " Kolon Stok Tablosunda Bulunamadı. ETA Versiyon Farkından olabilir. 5 ve aşağısını seçip deneyin.\r\n";
                return;
            }


            // Each card is joined to the VAT number of its first price row (lowest STKFIYITEMNO),
            // falling back to the card's general VAT number. That number is then joined to a VAT
            // table in another catalog to read the rate KDVKISORAN. A card with no match still
            // appears, with a null rate.
            string SQL = "SELECT S.*,K.KDVKISORAN FROM STKKART S \r\n" +
                "LEFT JOIN (SELECT F.STKFIYSTKKOD KOD,F.STKFIYKDVNO KDVNO,ROW_NUMBER() OVER (PARTITION BY F.STKFIYSTKKOD ORDER BY F.STKFIYITEMNO) SIRA FROM STKFIYAT F) FK ON FK.KOD=S.STKKOD AND FK.SIRA=1\r\n"+
                "LEFT JOIN ETA_MASTERV8..KDVKISIM K ON K.KDVKISNO=COALESCE(FK.KDVNO,S.STKGENKDVNO)";
            DataTable TBStok = new DataTable();
            DataLayer.TabloDoldur(ref TBStok, SQL, Veritabani);
           
            if (TBStok != null && TBStok.Rows.Count > 0)
            {

                // hListe[n] is consulted for special code n+1 before falling back to StokOzelKodId
                // with true as its last argument.
                StokOzelKod SOZ = new StokOzelKod();
                SOZ.TumunuOku();
                KayitToplam = TBStok.Rows.Count;
                PBar.Maximum = TBStok.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow DRow in TBStok.Rows)
                {
                    /*Kontrol*/
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX))
                        {
                            return;
                        }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    string STOK_KODU = DRow["STKKOD"].ToString();
                    // Existing check by trimmed, upper-cased code against UPPER(KOD); a match
                    // counts as a repeat, and nothing under it is touched.
                    long StokId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE UPPER(KOD)='" + SQLMetin(STOK_KODU.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    if (StokId == -1)
                    {
                        string STOK_AD = DRow["STKCINSI"].ToString();
                        string STOK_OZEL_KOD_1 = DRow["STKOZKOD1"].ToString();
                        string STOK_OZEL_KOD_2 = DRow["STKOZKOD2"].ToString();
                        string STOK_OZEL_KOD_3 = DRow["STKOZKOD3"].ToString();
                        string STOK_OZEL_KOD_4 = DRow["STKOZKOD4"].ToString();
                        string STOK_OZEL_KOD_5 = DRow["STKOZKOD5"].ToString();
                        string STOK_GRUP = DRow[StokGrupKolon].ToString();
                        // The brand is read only when a brand column was chosen; indexing DRow by
                        // an empty column name would throw.
                        string STOK_MARKA = StokMarkaKolon == "" ? "" : DRow[StokMarkaKolon].ToString();
                        long OZK1;
                        // A cache hit needs a non-null, non-empty list that holds the trimmed
                        // text; the stored value is parsed as long.
                        if (SOZ.hListe[0] != null && SOZ.hListe[0].Count > 0 && SOZ.hListe[0].Contains(STOK_OZEL_KOD_1.Trim()))
                        {
                            OZK1 = long.Parse(SOZ.hListe[0][STOK_OZEL_KOD_1.Trim()].ToString());
                        }
                        else
                        {
                            OZK1 = SOZ.StokOzelKodId(STOK_OZEL_KOD_1.Trim(), "STOK_OZEL_KOD_1", true);
                        }
                        long OZK2;
                        if (SOZ.hListe[1] != null && SOZ.hListe[1].Count > 0 && SOZ.hListe[1].Contains(STOK_OZEL_KOD_2.Trim()))
                        {
                            OZK2 = long.Parse(SOZ.hListe[1][STOK_OZEL_KOD_2.Trim()].ToString());
                        }
                        else
                        {
                            OZK2 = SOZ.StokOzelKodId(STOK_OZEL_KOD_2.Trim(), "STOK_OZEL_KOD_2", true);
                        }
                        long OZK3;
                        if (SOZ.hListe[2] != null && SOZ.hListe[2].Count > 0 && SOZ.hListe[2].Contains(STOK_OZEL_KOD_3.Trim()))
                        {
                            OZK3 = long.Parse(SOZ.hListe[2][STOK_OZEL_KOD_3.Trim()].ToString());
                        }
                        else
                        {
                            OZK3 = SOZ.StokOzelKodId(STOK_OZEL_KOD_3.Trim(), "STOK_OZEL_KOD_3", true);
                        }
                        long OZK4;
                        if (SOZ.hListe[3] != null && SOZ.hListe[3].Count > 0 && SOZ.hListe[3].Contains(STOK_OZEL_KOD_4.Trim()))
                        {
                            OZK4 = long.Parse(SOZ.hListe[3][STOK_OZEL_KOD_4.Trim()].ToString());
                        }
                        else
                        {
                            OZK4 = SOZ.StokOzelKodId(STOK_OZEL_KOD_4.Trim(), "STOK_OZEL_KOD_4", true);
                        }
                        long OZK5;
                        if (SOZ.hListe[4] != null && SOZ.hListe[4].Count > 0 && SOZ.hListe[4].Contains(STOK_OZEL_KOD_5.Trim()))
                        {
                            OZK5 = long.Parse(SOZ.hListe[4][STOK_OZEL_KOD_5.Trim()].ToString());
                        }
                        else
                        {
                            OZK5 = SOZ.StokOzelKodId(STOK_OZEL_KOD_5.Trim(), "STOK_OZEL_KOD_5", true);
                        }
                        decimal KDV_PARAKENDE;
                        // Rate, margin and purchase price fall back to 0 when empty or
                        // unparseable.
                        if (!decimal.TryParse(DRow["KDVKISORAN"].ToString(), out KDV_PARAKENDE)) { KDV_PARAKENDE = 0; }
                        decimal KAR_MARJI;
                        if (!decimal.TryParse(DRow["STKKARORAN"].ToString(), out KAR_MARJI)) { KAR_MARJI = 0; }
                        decimal ALIS_FIYAT;
                        if (!decimal.TryParse(DRow["STKYAOFIYAT"].ToString(), out ALIS_FIYAT)) { ALIS_FIYAT = 0; }
                        decimal MIKTAR = 0;
                        string STOK_SERI_ZORUNLU = "false";
                        string STOK_SERI_NO = "";
                        STOK_MARKA = StokMarkaKolon == "" ? "" : DRow[StokMarkaKolon].ToString();
                        StokId = DataLayer.SQLSequences("STOK", ErpProgram.dbInfo);

                        // Spliced as the bare word null, so the SQL gets NULL rather than a
                        // string.
                        string PARTINO_ZORUNLU = "null";

                        // Group resolution tries the card's group text by name, then a group named
                        // GENEL, then a newly created GENEL group, after which TBStokGrup is
                        // reloaded so later rows find it. For example, a card whose group text has
                        // no STOK_GRUP row ends up in GENEL.
                        long StokGrupId = DataLayer.IdBulDataTable(TBStokGrup, "AD='" + SQLMetin(STOK_GRUP) + "'");
                        if (StokGrupId == -1)
                        {
                            StokGrupId = DataLayer.IdBulDataTable(TBStokGrup, "AD='GENEL'");
                        }
                        if (StokGrupId == -1)
                        {
                            StokGrup STG = new StokGrup();
                            // Created with fixed settings under the name GENEL.
                            StokGrupId = STG.StokGrupKaydet("GENEL", 0, 0, 0, 0, 0, false, 0, 0, 0, null, 0, true, 0, 0, 0, 0, "", true, false, false, 0, "", "", false, false);
                            if (TBStokGrup != null)
                            {
                                TBStokGrup.Reset();
                            }
                            else
                            {
                                TBStokGrup = new DataTable();
                            }
                            DataLayer.TabloDoldur(ref TBStokGrup, "SELECT * FROM STOK_GRUP", ErpProgram.dbInfo);
                        }



                        // MARKA stays 0 when the brand text is blank; otherwise it is the
                        // STOK_MARKA ID matched by exact name.
                        long MARKA = 0;
                        if (STOK_MARKA.Trim() != "")
                        {
                            MARKA = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_MARKA WHERE AD='" + SQLMetin(STOK_MARKA.Trim()) + "'", -1, ErpProgram.dbInfo);
                        }

                        long StokVergiId = 1;
                        long PARAKENDE_VERGI_ID;
                        // The STOK_VERGI row whose KDV_PAREKENDE equals the source rate, or ID
                        // 1021 when none matches; a rate of 18 picks the row with KDV_PAREKENDE
                        // 18.
                        PARAKENDE_VERGI_ID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE KDV_PAREKENDE=" + DataLayer.RakamSQL(KDV_PARAKENDE), 1021, ErpProgram.dbInfo);


                        // Values are positional against this column list: StokVergiId (1) lands in
                        // STOK_CINSI and PARAKENDE_VERGI_ID lands in STOK_VERGI. Any column added
                        // to the list needs a value at the same position.
                        string SQL_Stok = "INSERT INTO STOK ([ID],[KOD],[STOK_GRUP],[AD],[STOK_CINSI],[STOK_VERGI],[KARMARJI],[OTV_ORAN],[OTV_TUTAR],[TEVKIF],[ISKONTO],[ISKONTO_TUTAR],[PRIM],[PUAN],[PUAN_YUZDE],[RAF_OMRU],[GARANTI_SURESI],[SERINO_ZORUNLU],[SON_ALIS_FIYAT],[SON_ALIS_TARIHI],[YAZICI],[YAZICI_2],[YAZICI_3],[AKTIF],[KISAYOL],[WEBDEYAYINLANIRMI],[STOK_MARKA],[STOK_OTV_LISTE],[STOK_TEVKIF_LESTE],[unboundWECART_ID],[SIRA],[PROMASYON_DISI],[STOK_BEDEN_GRUBU],[PISIRME_SURESI],[KALORI],[SON_DOVIZ_FIYAT],[SON_DOVIZ],[SON_KUR],[POSTA_TUTAR_SUREDEN_HESAPLANIR],[PARTINO_ZORUNLU],[MARS],[RESIM_POSTA_GOZUKURMU],[RENK],[FRANCHISEE_KULLANIR],[ISKONTO_ALIS],[CARI],[STOK_OZEL_KOD_1],[STOK_OZEL_KOD_2],[STOK_OZEL_KOD_3],[STOK_OZEL_KOD_4],[STOK_OZEL_KOD_5],[STOK_OZEL_KOD_6],[STOK_OZEL_KOD_7],[STOK_OZEL_KOD_8],[STOK_OZEL_KOD_9],[IKRAM_EDILEMEZ],[SICAK_ALIS_URUNU],[GARSONIYE]) VALUES ";
                        SQL_Stok += " (" + StokId.ToString() + ",'" + SQLMetin(STOK_KODU.Trim()) + "'," + StokGrupId.ToString() + ",'" + STOK_AD.Trim().Replace("'", "''") + "'," + StokVergiId.ToString() + "," + PARAKENDE_VERGI_ID.ToString() + "," + DataLayer.RakamSQL(KAR_MARJI) + ",0,0,0,'" + STOK_SERI_NO + "',0," + DataLayer.RakamSQL(MIKTAR) + "," + DataLayer.RakamSQL(0m) + ",0,0,0,'" + STOK_SERI_ZORUNLU + "'," + DataLayer.RakamSQL(ALIS_FIYAT) +
                            "," + PARTINO_ZORUNLU + ",0,0,0,1,0,1," + MARKA.ToString() + ",NULL,NULL,0,0,NULL,NULL,NULL,NULL,0,1,0,0,0,0,0,'',NULL,'',0," + OZK1.ToString() + "," + OZK2.ToString() + "," + OZK3.ToString() + "," + OZK4.ToString() + "," + OZK5.ToString() + ",null,null,null,null,0,0,0)";

                        if (DataLayer.SQLCalistir(SQL_Stok, ErpProgram.dbInfo))
                        {
                            KayitEklenen++;
                            // The status text refreshes for every row when there are fewer than
                            // 2000 rows, otherwise on every 250th row; with 5000 rows it updates
                            // at 250, 500 and so on. The single | evaluates both tests but gives
                            // the same result as ||.
                            if (PBar.Maximum < 2000 | PBar.Value % 250 == 0)
                            {
                                BTX.Text = "Stoklar Aktarılıyor [" + PBar.Value + " > " + PBar.Maximum + "] \r\n" + STOK_KODU + " | " + STOK_AD;
                                Application.DoEvents();
                            }
                        }
                        else
                        {
                            KayitHatali++;
                            TX.Text += DataLayer.HataMesaj.ToString();
                            // A failed stock insert skips units, barcodes and prices for that
                            // card.
                            continue;
                        }

                        string BIRIM = DRow["STKBIRIM"].ToString();
                        // A blank main unit becomes Adet; the main unit is created with multiplier
                        // 1 and as the default unit.
                        if(BIRIM.Trim()=="")
                        {
                            BIRIM = "Adet";
                        }
                        long BirimId = StokStokBirimId(BIRIM, StokId, 1, true);

                        // Barcodes stored under unit numbers 0 and 1, and all prices, attach to
                        // the main unit only.
                        if (BirimId > -1)
                        {
                            BarkodEkle(STOK_KODU, BirimId, 0);
                            FiyatEkle(STOK_KODU, BirimId);
                        }
                        // Extra units come from STKBIRIM2 to STKBIRIM5, with multipliers from
                        // STKBRM2CAR to STKBRM5CAR (1 when unparseable). Blank names are skipped,
                        // and each extra unit gets only the barcodes stored under its own number.
                        for (int i = 2; i < 6; i++)
                        {
                            string BIRIMBAR = DRow["STKBIRIM" + i.ToString()].ToString();
                            decimal MiktarCarpanDec;
                            if (!decimal.TryParse(DRow["STKBRM" + i.ToString() + "CAR"].ToString(), out MiktarCarpanDec)) { MiktarCarpanDec = 1; }

                            if (BIRIMBAR.Trim() != "")
                            {
                                BirimId = StokStokBirimId(BIRIMBAR,  StokId, MiktarCarpanDec);
                                if (BirimId > -1)
                                {
                                    BarkodEkle(STOK_KODU, BirimId, i);
                                }
                            }
                        }

                    }
                    else
                    {
                        if (PBar.Maximum < 2000 | PBar.Value % 250 == 0)
                        {
                            BTX.Text = "Stoklar Aktarılıyor [" + PBar.Value + " > " + PBar.Maximum + "] \r\n" + STOK_KODU + " | Aktarılmış ";
                            Application.DoEvents();
                        }
                        KayitTekrar++;
                    }
                }
                // The end status and summary are written only when the source returned cards.
                BTX.Text = "Stok Aktarım Tamamlandı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
            }


        }

        /// <summary>
        /// Copies the source prices of one stock, limited to price types with STKFTFIYTIPI 2, onto
        /// the given target stock unit. A price is written only when it has a price-name ID above
        /// 0, a positive amount and no existing price for that unit and name.
        /// </summary>
        void FiyatEkle(string StokKodu, long RStokStokBirim)
        {
            DataTable TBStokFiyat = new DataTable();
            DataLayer.TabloDoldur(ref TBStokFiyat, "SELECT F.*,T.STKFTFIYADI FROM STKFIYAT F INNER JOIN STKFIYTIP T ON T.STKFTFIYNO=F.STKFIYNO WHERE T.STKFTFIYTIPI=2 AND  F.STKFIYSTKKOD='" + SQLMetin(StokKodu) + "'", Veritabani);
            if (TBStokFiyat != null && TBStokFiyat.Rows.Count > 0)
            {
                foreach (DataRow DRow in TBStokFiyat.Rows)
                {
                    string FiyatAdi = DRow["STKFTFIYADI"].ToString();

                    // SATIŞ is renamed before the name checks below.
                    if (FiyatAdi =="SATIŞ")
                    {
                        FiyatAdi = "Parekende";
                    }

                    string DovizAdi = DRow["STKFIYDOVKOD"].ToString();
                    decimal FiyatDec;
                    if (!decimal.TryParse(DRow["STKFIYTUTAR"].ToString(), out FiyatDec)) { FiyatDec = 0; }
                    short KDVDahilNo;
                    // Holds the source flag as SQL text, or the literal NULL when the flag does
                    // not parse as a short; it fills KDV_DAHILMI.
                    string KDVDahil = short.TryParse(DRow["STKFIYKDVFLAG"].ToString(), out KDVDahilNo) ? KDVDahilNo.ToString() : "NULL";

                    long RStokFiyatAd = 0;
                    long DovizId = 1;
                    // A blank currency uses ID 1, and an unknown currency name also falls back to
                    // 1.
                    if(DovizAdi.Trim()!="")
                    {
                        DovizId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM DOVIZ_AD WHERE AD='" + SQLMetin(DovizAdi) + "'", 1, ErpProgram.dbInfo);
                    }
                 
                    #region Fiyat Kontrol
                    // A name equal to PERAKENDE after trimming maps to the fixed ID 1016; any
                    // other name is looked up by AD in TBFiyatAd, so this method depends on
                    // Aktar_FiyatAd having run first.
                    if (FiyatAdi.Trim() == "PERAKENDE")
                    {
                        RStokFiyatAd = 1016;
                    }
                    else
                    {
                        RStokFiyatAd = DataLayer.IdBulDataTable(TBFiyatAd, "AD='" + SQLMetin(FiyatAdi) + "'");
                    }
                    #endregion
                    if (RStokFiyatAd > 0 & FiyatDec > 0)
                    {
                        // The check per unit and price name keeps reruns from duplicating prices.
                        long FiyatId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM_FIYAT WHERE STOK_STOK_BIRIM=" + RStokStokBirim.ToString() + " AND STOK_FIYAT_AD=" + RStokFiyatAd.ToString(), -1, ErpProgram.dbInfo);
                        if (FiyatId == -1)
                        {
                            FiyatId = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                            string SQL_BrmFiyat = "INSERT INTO STOK_STOK_BIRIM_FIYAT (ID,STOK_STOK_BIRIM,DOVIZ_AD,STOK_FIYAT_AD,FIYAT,KDV_DAHILMI) VALUES ";
                            SQL_BrmFiyat += "(" + FiyatId.ToString() + "," + RStokStokBirim.ToString() + "," + DovizId.ToString() + "," + RStokFiyatAd.ToString() + "," + DataLayer.RakamSQL(FiyatDec)+","+KDVDahil+")";
                            DataLayer.SQLCalistir(SQL_BrmFiyat,ErpProgram.dbInfo);
                        }
                    }
       
                }
            }

        }

        /// <summary>
        /// Copies the source barcodes of one stock and unit number onto a target stock unit. A
        /// barcode already in STOK_BARKOD under any unit is left untouched, so this method attaches
        /// a given barcode at most once.
        /// </summary>
        void BarkodEkle(string stokKodu, long RStokStokBirim, long BirimNo)
        {
            string sorguBarkodEkle = "";
            // The main unit (0) reads barcodes stored under unit numbers 0 and 1. Unit n reads
            // number n. So BirimNo 0 gives "IN (0,1)" and BirimNo 2 gives "IN (2)".
            if (BirimNo == 0)
            {
                sorguBarkodEkle = "0," + (BirimNo + 1).ToString();
            }
            else
            {
                sorguBarkodEkle = BirimNo.ToString();
            }
            DataTable TBBARKOD = new DataTable();
            DataLayer.TabloDoldur(ref TBBARKOD, "SELECT * FROM STKBARKOD WHERE STKBARSTKKOD='" + SQLMetin(stokKodu) + "' AND STKBARBRMNO IN (" + sorguBarkodEkle + ")", Veritabani);
            if (TBBARKOD != null && TBBARKOD.Rows.Count > 0)
            {
                foreach (DataRow item in TBBARKOD.Rows)
                {
                    string Barkod = SQLMetin(item["STKBARKOD"].ToString());

                    long BarkodId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD WHERE BARKOD='" + Barkod + "'", -1, ErpProgram.dbInfo);
                    if (BarkodId == -1)
                    {
                        // An ID is drawn only for barcodes not yet found.
                        BarkodId = DataLayer.SQLSequences("STOK_BARKOD", ErpProgram.dbInfo);

                        string Sorgu_BarkodEkle = "INSERT INTO STOK_BARKOD ([ID],[STOK_STOK_BIRIM],[BARKOD],[IC_BARKOD],[STOK_RENK],[STOK_BEDEN],[STOK_DROP],[MIKTAR],[unboundFIS_SEZON],[KISAYOL],[TERAZI_SIRA_NO],[STOK_BARKOD_GRUP],[AKTIF],[AD],[unboundPOS_SIRA]) VALUES ";
                        // New barcodes are written active, with zero colour, size and quantity and
                        // fixed defaults for the rest.
                        Sorgu_BarkodEkle += "(" + BarkodId.ToString() + "," + RStokStokBirim.ToString() + ",'" + Barkod + "','',0,0,0,0,NULL,1,0,0,1,'',1)";

                        DataLayer.SQLCalistir(Sorgu_BarkodEkle, ErpProgram.dbInfo);

                    }
                }
            }
        }
        /// <summary>
        /// Returns the target STOK_STOK_BIRIM ID that links a stock to a unit name, creating the
        /// link when it is missing, or -1 when the insert fails. The unit name is matched
        /// case-insensitively in STOK_BIRIM, with unit ID 1012 as the fallback, so two unknown
        /// names for one stock resolve to the same link. The size and weight arguments default to 0
        /// and matter only when a new link is created.
        /// </summary>
        long StokStokBirimId(string BirimAd, long RStokId, decimal CarpanDec = 1, bool VarsayilanBirim = false, decimal AgirlikDec = 0, decimal HacimDec = 0, decimal EnDec = 0, decimal BoyDec = 0, decimal YukseklikDec = 0)
        {
            long StokAdId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE UPPER(AD)='" + SQLMetin(BirimAd.Trim().ToUpper()) + "'", 1012, ErpProgram.dbInfo);

            // An existing link for this stock and unit ID is reused, so a second call for the same
            // unit does not insert again.
            long RStokStokBirim = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK=" + RStokId.ToString() + " AND STOK_BIRIM=" + StokAdId.ToString(), -1, ErpProgram.dbInfo);
            if (RStokStokBirim == -1)
            {
                RStokStokBirim = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);
                string Stok_Stok_Birim = "INSERT INTO STOK_STOK_BIRIM (ID,STOK,STOK_BIRIM,CARPAN,VARSAYILAN,AGIRLIK,HACIM,EN,BOY,YUKSEKLIK,VARSAYILAN_AMBALAJ) VALUES ";
                // VarsayilanBirim is written as its ToString text, True or False, inside quotes;
                // VARSAYILAN_AMBALAJ is set to 1 in this insert.
                Stok_Stok_Birim += "(" + RStokStokBirim.ToString() + "," + RStokId.ToString() + "," + StokAdId.ToString() + "," + DataLayer.RakamSQL(CarpanDec) + ",'" + VarsayilanBirim.ToString() + "'," + DataLayer.RakamSQL(AgirlikDec) + "," + DataLayer.RakamSQL(HacimDec) + "," + DataLayer.RakamSQL(EnDec) + "," + DataLayer.RakamSQL(BoyDec) + "," + DataLayer.RakamSQL(YukseklikDec) + ",1)";

                if (DataLayer.SQLCalistir(Stok_Stok_Birim, ErpProgram.dbInfo) == false)
                {

                    TX.Text += "Birim Kaydedilemedi ..! \r\n";
                    // Callers treat -1 as a signal to skip barcodes and prices for this unit.
                    return -1;
                }
                return RStokStokBirim;
            }
            else
            {
                return RStokStokBirim;
            }
        }
        /// <summary>
        /// Set by Aktar_StokGrup; Aktar_StokKart continues only when it is true.
        /// </summary>
        bool StokGrupAktarildi = false;
        /// <summary>
        /// Source column name for groups, such as STKOZKOD2; Aktar_StokGrup sets it and
        /// Aktar_StokKart reads it for every card.
        /// </summary>
        string StokGrupKolon;
        /// <summary>
        /// Source column name for brands, or empty when no brand column was chosen.
        /// </summary>
        string StokMarkaKolon;
        ComboBox CBStokGrup;
        ComboBox CBMarka;

        /// <summary>
        /// Creates target stock groups from the distinct non-empty values of the chosen source
        /// column, then reloads TBStokGrup. Index 0 stops with a log line. An empty list (index -1,
        /// before a source is chosen) matches neither test, so the flag stays false and the stock
        /// import stops without a message.
        /// </summary>
        void Aktar_StokGrup()
        {
            StokGrupAktarildi = false;
            if (CBStokGrup.SelectedIndex == 0)
            {
                TX.Text += "Stok Grup Alanı Seçilmelidir.\r\n";
                TX.Focus();
                return;
            }
            if (CBStokGrup.SelectedIndex > 0)
            {
                // Index n maps to STKOZKODn; KolonVarmi guards against columns the source table
                // lacks, and reports one in a dialog.
                StokGrupKolon = "STKOZKOD" + CBStokGrup.SelectedIndex;
                if (DataLayer.KolonVarmi("STKKART", StokGrupKolon, Veritabani) == false)
                {
                    MessageBox.Show(CBStokGrup.Text + " Özel Kodu Bulunamadı. Versiyon Farkından Olabilir. Özel Kodlar 5'e kadar olabilir.");
                    return;
                }
                DataTable TBStok = new DataTable();
                // Empty strings and nulls are left out, so blank group values never become groups.
                DataLayer.TabloDoldur(ref TBStok, "SELECT DISTINCT " + StokGrupKolon + " FROM STKKART WHERE " + StokGrupKolon + " IS NOT NULL AND " + StokGrupKolon + "<>''", Veritabani);
                TX.Text = TX.Text + "Stok Grupları [" + StokGrupKolon + " " + TBStok.Rows.Count + "} Aktarılıyor...! \r\n";
                
                #region Gelen Değer Boşsa Kayıt yapmadan geç
                // With no values there is nothing to create, but the flag is still set; TBStokGrup
                // is not reloaded and keeps its earlier contents.
                if (TBStok.Rows.Count == 0) 
                { 
                    StokGrupAktarildi = true; 
                    return;
                }
                #endregion
                Application.DoEvents();
                if (TBStok != null && TBStok.Rows.Count > 0)
                {

                    StokGrup STK = new StokGrup();

                    PBar.Maximum = TBStok.Rows.Count;
                    PBar.Minimum = 0;
                    PBar.Value = 0;
                    foreach (DataRow DRow in TBStok.Rows)
                    {
                        PBar.Value++;
                        Application.DoEvents();
                        string STOK_GRUP = DRow[StokGrupKolon].ToString();
                         
                        // Called with true as its last argument; the returned value is dropped,
                        // and Aktar_StokKart finds group IDs through TBStokGrup instead.
                        STK.StokGrupId(STOK_GRUP, 0, true);

                        if (PBar.Maximum < 2000 | PBar.Value % 250 == 0)
                        {
                            BTX.Text = "Stok Grupları Aktarılıyor [" + PBar.Value + " > " + PBar.Maximum + "] \r\n" + STOK_GRUP;
                            Application.DoEvents();
                        }
 
                    }
                    StokGrupAktarildi = true;
                    if(TBStokGrup== null)
                    {
                        TBStokGrup = new DataTable();

                    }
                    // Reset clears rows and columns before the refill from the target STOK_GRUP
                    // table.
                    TBStokGrup.Reset();
                    DataLayer.TabloDoldur(ref TBStokGrup, "SELECT * FROM STOK_GRUP", ErpProgram.dbInfo);

                }
            }
        }
        /// <summary>
        /// Collects the distinct non-empty names from all five unit columns of the source stock
        /// cards and keeps only names that also exist in the source unit table. The WHERE on
        /// R.STKBIRIMAD makes the LEFT JOIN keep matches only. Each name is then passed to
        /// StokBirim.StokBirimEkle with its multiplier.
        /// </summary>
        void Aktar_BirimAd()
        {
            DataTable TBBirim = new DataTable();
            DataLayer.TabloDoldur(ref TBBirim, "SELECT B.* ,R.* FROM ( SELECT DISTINCT B.STKBIRIM FROM ( SELECT DISTINCT STKBIRIM FROM STKKART WHERE STKBIRIM IS NOT NULL AND STKBIRIM<>'' UNION SELECT DISTINCT STKBIRIM2 FROM STKKART WHERE STKBIRIM2 IS NOT NULL AND STKBIRIM2<>'' UNION SELECT DISTINCT STKBIRIM3 FROM STKKART WHERE STKBIRIM3 IS NOT NULL AND STKBIRIM3<>'' UNION SELECT DISTINCT STKBIRIM4 FROM STKKART WHERE STKBIRIM4 IS NOT NULL AND STKBIRIM4<>'' UNION SELECT DISTINCT STKBIRIM5 FROM STKKART WHERE STKBIRIM5 IS NOT NULL AND STKBIRIM5<>'' ) AS B ) AS B LEFT JOIN STKBIRIM R ON R.STKBIRIMAD=B.STKBIRIM WHERE R.STKBIRIMAD IS NOT NULL", Veritabani);
            TX.Text += "Birim Adları Aktarılıyor...! \r\n";
            if (TBBirim != null && TBBirim.Rows.Count > 0)
            {
                StokBirim BRM = new StokBirim();

                foreach (DataRow DRow in TBBirim.Rows)
                {
                    string SBirimAdi = DRow["STKBIRIM"].ToString();
                    // The first letter is upper-cased and the rest lower-cased, so KOLI and koli
                    // both become Koli, and a one-letter name is just upper-cased; ToUpper and
                    // ToLower follow the current culture.
                    if (SBirimAdi.Length == 1)
                    {
                        SBirimAdi = SBirimAdi.ToUpper();
                    }
                    else
                    {
                        SBirimAdi = SBirimAdi.Substring(0, 1).ToUpper() + SBirimAdi.Substring(1, SBirimAdi.Length - 1).ToLower();
                    }
                    decimal Carpan;
                    // The multiplier defaults to 1 when STKBIRIMCARPAN does not parse.
                    if (!decimal.TryParse(DRow["STKBIRIMCARPAN"].ToString(), out Carpan)) { Carpan = 1; }


                    BRM.StokBirimEkle(SBirimAdi, Carpan, true, 0, 0, 0, false);
                }
            }
        }
        /// <summary>
        /// Registers each source price name of type 2 in the target, then replaces the contents of
        /// TBFiyatAd with the target STOK_FIYAT_AD rows that FiyatEkle searches. The same table
        /// object is reused, so Reset clears its rows and columns before each fill.
        /// </summary>
        void Aktar_FiyatAd()
        {
            if (TBFiyatAd == null)
            {
                TBFiyatAd = new DataTable();
            }
            TBFiyatAd.Reset();
            DataLayer.TabloDoldur(ref TBFiyatAd, "SELECT * FROM STKFIYTIP WHERE STKFTFIYTIPI=2", Veritabani);
            TX.Text += "Fiyat Adları Aktarılıyor...! \r\n";
            Application.DoEvents();
            if (TBFiyatAd != null & TBFiyatAd.Rows.Count > 0)
            {
                StokFiyatAd SFA = new StokFiyatAd();
                foreach (DataRow DRow in TBFiyatAd.Rows)
                {

                    string FiyatAdi = DRow["STKFTFIYADI"].ToString();
                    Boolean KdvTopTan = true;
                    short KdvDahil = 0;
                    // KdvTopTan is false only for a flag that parses as 0; an unparseable flag
                    // counts as 1 and so gives true.
                    if (!short.TryParse(DRow["STKFTFIYKDVFLAG"].ToString(), out KdvDahil)) { KdvDahil = 1; }
                    if (KdvDahil == 0)
                    {
                        KdvTopTan = false;
                    }
                    SFA.FiyatAdKaydet(FiyatAdi, KdvTopTan);
                }
                // The reload happens only when the source returned rows; otherwise TBFiyatAd keeps
                // the source query's empty result.
                TBFiyatAd.Reset();
                DataLayer.TabloDoldur(ref TBFiyatAd, "SELECT * FROM STOK_FIYAT_AD", ErpProgram.dbInfo);
            }
        }

        /// <summary>
        /// Posts each non-zero source customer balance as one finance line against the expense card
        /// read from FIRMASABITLERI. All lines go under one FINANS header, created on the first
        /// write of the call. The description text, built from code and balance, acts as the
        /// duplicate key: rerunning with unchanged balances adds nothing, while a changed balance
        /// adds a new line.
        /// </summary>
        void Aktar_CariBakiye()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX))
                {
                    return;
                }
            }
            DataTable TBKart = new DataTable();
            // Only non-zero balances are read, so KayitToplam counts customers that have a
            // balance.
            DataLayer.TabloDoldur(ref TBKart, "SELECT CARKOD,CARBAKIYE FROM CARKART WHERE CARBAKIYE<>0", Veritabani);
            if (TBKart != null && TBKart.Rows.Count > 0)
            {
                // DEVIR_MASRAF_KARTI is the other side of every line; -1 is the fallback when the
                // query finds nothing.
                long MasrafKartiId = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
                KayitToplam = TBKart.Rows.Count;
                PBar.Maximum = TBKart.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                // Starts at 0 and is filled by FinansIdBul on the first line that needs writing; a
                // 0 result leaves it 0, so the next line tries again.
                long FinansId = 0;
                foreach (DataRow Drow in TBKart.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX))
                        {
                            return;
                        }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    string CariKod = Drow["CARKOD"].ToString();

                    long CariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SQLMetin(CariKod.ToUpper().Trim()) + "'", -1, ErpProgram.dbInfo);
                    decimal CBakiye;
                    if (!decimal.TryParse(Drow["CARBAKIYE"].ToString(), out CBakiye)) { CBakiye = 0; }

                    // Customers not found by code are counted in KayitHatali; the balance test
                    // only catches unparseable values, because the query already drops zero
                    // balances.
                    if (CariId > -1 & CBakiye != 0)
                    {
                        decimal AlisDec = 0;
                        // SatisDec is written as the DOVIZ_AD value; being 1, it skips the rate
                        // query, so KurSatis stays 1.
                        decimal SatisDec = 1;
                        //  ,63Devir Borç Havale Giriş,62Devir Alacak Havale Çıkış
                        string BorcKod = "62";
                        // A balance of 250 gives type 62 with the customer as debtor and the
                        // expense card as creditor; a balance of -250 gives type 63 with the sides
                        // swapped; both post an amount of 250.
                        if (CBakiye > 0)
                        {
                            BorcKod = "62";
                        }
                        else
                        {
                            BorcKod = "63";
                        }


                        // AD joins a fixed prefix, the code and the balance with ' > '.
                        // decimal.ToString follows the current culture, so a balance must format
                        // the same way between runs to count as a repeat.
                        string AD = "Eta > " + CariKod + " > " + CBakiye.ToString();
                        long FinansDetayId = 0;
                        // Duplicate check: a line with this customer on either side, the same type
                        // and the same description.
                        FinansDetayId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_DETAY WHERE (KART_BORCLU=" + CariId + " OR KART_ALACAKLI=" + CariId + ") AND FINANS_ISLEM_TURU=" + BorcKod + " AND ACIKLAMA='" + SQLMetin(AD) + "'", -1, ErpProgram.dbInfo);
                        if (FinansDetayId == -1)
                        {
                            decimal KurSatis = 1;
                            if (SatisDec > 1)
                            {
                                KurSatis = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + SatisDec.ToString() + "'", 1, ErpProgram.dbInfo);
                            }

                            #region Borc / Alacak Kontrol
                            string Borclu = "0";
                            string Alacakli = "0";
                            if (CBakiye > 0)
                            {

                                Borclu = CariId.ToString();
                                Alacakli = MasrafKartiId.ToString();
                            }
                            if (CBakiye < 0)
                            {


                                Alacakli = CariId.ToString();
                                Borclu = MasrafKartiId.ToString();

                            }
                            #endregion

                            if (FinansId == 0)
                            {
                                FinansId = FinansIdBul();

                            }


                            string TAKSITSAYISI = "0";

                            FinansDetayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            string SQLFinansD = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                            // Rate and amount use the pattern #0.#00000, with any comma swapped
                            // for a dot because the current culture may use a comma as the decimal
                            // separator; Math.Abs makes the amount positive. The due date and the
                            // operation date are today.
                            SQLFinansD += FinansDetayId.ToString() + "," + FinansId.ToString() + "," + BorcKod + "," + SatisDec.ToString() + "," + KurSatis.ToString("#0.#00000").Replace(",", ".") + "," + Borclu + "," + Alacakli + "," + Math.Abs(CBakiye).ToString("#0.#00000").Replace(",", ".").Replace("-", "") + ",0,0,0,CAST(GETDATE() AS DATE),0,'" + SQLMetin(AD) + "'," + TAKSITSAYISI + ",GETDATE()," + TAKSITSAYISI + ")";
                            if (DataLayer.SQLCalistir(SQLFinansD, ErpProgram.dbInfo))
                            {
                                KayitEklenen++;
                                BTX.Text = "Bakiye Aktarıldı..! Cari Kod : " + CariKod + " , Bakiye : " + Math.Abs(CBakiye).ToString() + "\r\n";
                                Application.DoEvents();
                            }
                            else
                            {
                                KayitHatali++;
                                TX.Text += "Bakiye Eklenemedi ..! \r\n" + DataLayer.HataMesaj.ToString() + "\r\n";
                            }
                        }
                        else
                        {
                            KayitTekrar++;
                        }
                    }
                    else
                    {
                        KayitHatali++;
                    }

                }
                PBar.Value = 0;
                BTX.Text = "Cari Bakiye Aktarımı Tamamlandı..!";
                TX.Text += OzetSkor();
            }
        }
        /// <summary>
        /// Creates a FINANS header under a new ID. It uses the first PROJE, LOKASYON and KASA_AD
        /// IDs found (0 when a table is empty), today's date and a fixed document number. It
        /// returns the ID, or 0 when the insert fails.
        /// </summary>
        public long FinansIdBul()
        {
            long FinansId = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long LokasyonId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0, ErpProgram.dbInfo);
            long KasaAdId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0, ErpProgram.dbInfo);
            string ProjeId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0, ErpProgram.dbInfo).ToString();
            if (DataLayer.SQLCalistir("INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) VALUES (" + FinansId.ToString() + "," + ProjeId + "," + LokasyonId.ToString() + "," + KasaAdId.ToString() + ",'CA00000001',GETDATE(),GETDATE(),0,0,0)", ErpProgram.dbInfo))
            {
                return FinansId;
            }
            return 0;
        }

        /// <summary>
        /// Creates target customer cards for source cards whose code is not yet present, each with
        /// its addresses and, when any description field is filled, an HTML description row.
        /// Existing codes only increment KayitTekrar; a failed insert increments KayitHatali and
        /// skips the addresses and the description.
        /// </summary>
        void Aktar_CariKart()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX))
                {
                    return;
                }
            }

            DataTable TBKart = new DataTable();
            DataLayer.TabloDoldur(ref TBKart, "SELECT * FROM CARKART", Veritabani);
            if (TBKart != null && TBKart.Rows.Count > 0)
            {
                KayitToplam = TBKart.Rows.Count;
                PBar.Maximum = TBKart.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;


                foreach (DataRow Drow in TBKart.Rows)
                {
                    /*Kontrol*/
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX))
                        {
                            return;
                        }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    string CariKod =  Drow["CARKOD"].ToString();

                    // Matching uses the trimmed, upper-cased code, so codes that differ only in
                    // case or outer spaces count as one card.
                    long CariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SQLMetin(CariKod.ToUpper().Trim()) + "'", -1, ErpProgram.dbInfo);

                    if (CariId == -1)
                    {

                        string CARI_AD = Drow["CARUNVAN"].ToString();
                        string CARI_ADRES1 = Drow["CARUNVAN2"].ToString();
                        string CARI_ADRES2 = Drow["CARUNVAN3"].ToString();
                        string CARI_YETKILI = Drow["CARYETKILI"].ToString();
                        string CARI_OZEL_KOD_1 = Drow["CAROZKOD1"].ToString();
                        string CARI_OZEL_KOD_2 = Drow["CAROZKOD2"].ToString();
                        string CARI_OZEL_KOD_3 = Drow["CAROZKOD3"].ToString();
                        string CARI_OZEL_KOD_4 = Drow["CAROZKOD4"].ToString();
                        string CARI_OZEL_KOD_5 = Drow["CAROZKOD5"].ToString();
                        string CARI_VERGI_NO = Drow["CARVERDAIRE"].ToString();
                        string CARI_VERGI_DAIRESI = Drow["CARVERHESNO"].ToString();
                        string CARI_TICARI_SICILNO = Drow["CARODASICILNO"].ToString();
                        string ACK1 = Drow["CARACIK1"].ToString();
                        string ACK2 = Drow["CARACIK2"].ToString();
                        string ACK3 = Drow["CARACIK3"].ToString();
                        string ACK4 = Drow["CARACIK4"].ToString();
                        string ACK5 = Drow["CARACIK5"].ToString();
                        string ACIKLAMA = string.Empty;

                        // Only non-empty description fields are added, each as its own labelled
                        // line; filled fields 1 and 3 give two lines labelled 1 and 3.
                        if (ACK1.Trim() != "")
                        {
                            ACIKLAMA = "Açıklama1 : " + ACK1 + "\r\n";
                        }
                        if (ACK2.Trim() != "")
                        {
                            ACIKLAMA += "Açıklama2 : " + ACK2 + "\r\n";
                        }
                        if (ACK3.Trim() != "")
                        {
                            ACIKLAMA += "Açıklama3 : " + ACK3 + "\r\n";
                        }
                        if (ACK4.Trim() != "")
                        {
                            ACIKLAMA += "Açıklama4 : " + ACK4 + "\r\n";
                        }
                        if (ACK5.Trim() != "")
                        {
                            ACIKLAMA += "Açıklama5 : " + ACK5 + "\r\n";
                        }

                        CariOzelKod COZK = new CariOzelKod();
                        // Each special-code text is passed with true as the last argument, and the
                        // returned ID fills the matching CARI_OZEL_KOD column.
                        long CariOK1 = COZK.CariOzelKodId(CARI_OZEL_KOD_1, "CARI_OZEL_KOD_1", true);
                        long CariOK2 = COZK.CariOzelKodId(CARI_OZEL_KOD_2, "CARI_OZEL_KOD_2", true);
                        long CariOK3 = COZK.CariOzelKodId(CARI_OZEL_KOD_3, "CARI_OZEL_KOD_3", true);
                        long CariOK4 = COZK.CariOzelKodId(CARI_OZEL_KOD_4, "CARI_OZEL_KOD_4", true);
                        long CariOK5 = COZK.CariOzelKodId(CARI_OZEL_KOD_5, "CARI_OZEL_KOD_5", true);
                        decimal RISK_LIMIT;
                        if (!decimal.TryParse(Drow["CARRISKLIMIT"].ToString(), out RISK_LIMIT)) { RISK_LIMIT = 0; }
                        decimal ISKONTO;
                        if (!decimal.TryParse(Drow["CARISKYUZ"].ToString(), out ISKONTO)) { ISKONTO = 0; }
                        decimal CariBakiyeDec;
                        if (!decimal.TryParse(Drow["CARBAKIYE"].ToString(), out CariBakiyeDec)) { CariBakiyeDec = 0; }
                     
                        CariId = DataLayer.SQLSequences("CARI", ErpProgram.dbInfo);
                        long CariTurId = 1;
                        string SQL_Cari = " INSERT INTO CARI (ID,CARI_TUR,KOD,AD,CARI_GRUP,USTID,ISKONTO,VADE,VADE_SECENEKLERI,VADE_FARKI,RISK,RISK_DAVRANISI,STOK_FIYAT_AD,VERGI_NUMARASI,KIMLIK_NO,VERGI_DAIRESI,WEB,EMAIL,ALIS_YAPILIR,SATIS_YAPILIR,ODEME_YAPILIR,IADE_ALINIR,IADE_VERILIR,SIPARIS_ZORUNLU,DOVIZ_AD,CARI_TAKIP_SEKLI,TAKSIT_GUNU,TAKSIT_KESIM_GUNU,TAKSIT_SAYISI,AKTIF,TICARI_SICILNO,MERSIS_NO,unboundWECART_ID,AYLIK_SATIS_LIMITI,GUNLUK_SATIS_LIMITI,TARIH,TEMSILCI,POS_EKRANIDA_GOZUKUR,FRANCHISEE_MERKEZ,FRANCHISEE_CARI,FRANCHISEE_SATIS_FIYATI,FRANCHISEE_PAKET_SATIS_FIYATI,FRANCHISEE_SIPARIS_LOASYONU,TAHSILAT_CARISI,ISKONTO_ALIS,AIDAT,E_FATURA_TIPI,EK_AD,VERGI_MUAFIYETI,TEVKIF,CARI_OZEL_KOD_1,CARI_OZEL_KOD_2,CARI_OZEL_KOD_3,CARI_OZEL_KOD_4,CARI_OZEL_KOD_5,NAKLIYE_ODEME_TIPI,URUN_PROMASYONUNDAN_YARALANIR,TOPLAM_PROMASYONLARINDAN_YARALANIR,DOVIZ_KUR_SECIMI,TAKSITLI_SATIS_CARISI,MAX_TAKSIT_SAYISI,PESINAT_YUZDESI,CARI_POS_FIS_NOTU,TAPDK) VALUES ";
                        // Traced through both steps, VERGI_NUMARASI receives CARVERHESNO and
                        // VERGI_DAIRESI receives CARVERDAIRE. Values are positional against the
                        // column list above: STOK_FIYAT_AD takes ErpProgram.VarsayilanFiyatId, the
                        // five special-code IDs fill CARI_OZEL_KOD_1 to CARI_OZEL_KOD_5, and most
                        // other values are fixed numbers.
                        SQL_Cari += "(" + CariId.ToString() + "," + CariTurId.ToString() + ",'" + SQLMetin(CariKod.Trim()) + "','" + SQLMetin(CARI_AD) + "',75895,0," + DataLayer.RakamSQL(ISKONTO) + ",0,17,0," + DataLayer.RakamSQL(RISK_LIMIT) + ",3," + ErpProgram.VarsayilanFiyatId.ToString() + ",'" + SQLMetin(CARI_VERGI_DAIRESI) + "','','" + SQLMetin(CARI_VERGI_NO) + "',null,'',1,1,1,1,1,0,1,1,0,0,1,1,'','',0,0,0,GETDATE(),0,1,1,1,0,0,75919,0,'',0,1,'',0,0," + CariOK1.ToString() + "," + CariOK2.ToString() + "," + CariOK3.ToString() + "," + CariOK4.ToString() + "," + CariOK5.ToString() + ",0,0,0,2,0,10,10,null,null)";

                        if (DataLayer.SQLCalistir(SQL_Cari, ErpProgram.dbInfo))
                        {
                            #region Adres Kaydet
                            // Addresses are written only after the card insert succeeds, because
                            // they reference CariId.
                            AdresKaydet(CariKod, CariId);

                            #endregion
                            if (ACIKLAMA != "")
                            {
                                // The description row shares the customer's ID. Its text is
                                // wrapped in a fixed HTML page, with quotes doubled and line
                                // breaks turned into <br/> tags. A successful write is recorded in
                                // DataLayer.SQListe as a DataKayit for KART_ACIKLAMA.
                                if (DataLayer.SQLCalistir("INSERT INTO KART_ACIKLAMA (ID,AD) VALUES (" + CariId.ToString() + ",'<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">  <html xmlns=\"http://www.w3.org/1999/xhtml\">   <head>    <meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" /><title>    </title>    <style type=\"text/css\">     .cs95E872D0{text-align:left;text-indent:0pt;margin:0pt 0pt 0pt 0pt}     .cs1B16EEB5{color:#000000;background-color:transparent;font-family:Calibri;font-size:11pt;font-weight:normal;font-style:normal;}    </style>   </head>   <body>    <p class=\"cs95E872D0\"><span class=\"cs1B16EEB5\">" + ACIKLAMA.Trim().Replace("'", "''").Replace("\r\n", "<br/>") + "</span></p></body>  </html>')", ErpProgram.dbInfo))
                                {
                                    DataKayit dklExtre = new DataKayit("KART_ACIKLAMA", CariId.ToString());
                                    DataLayer.SQListe.Add(dklExtre);

                                }

                            }

                            // Counted as added once the card itself is written, whatever happens
                            // to its address and description.
                            KayitEklenen++;
                            BTX.Text = "Cari Kart Eklendi [" + CariTurId + "] [ " + PBar.Value + " > " + PBar.Maximum + " ] \r\n" + CARI_AD;
                        }
                        else
                        {
                            KayitHatali++;
                        }
                    }
                    else
                    {
                        KayitTekrar++;
                    }
                }
                PBar.Value = 0;
                BTX.Text = "Cari Aktarım Tamamlandı..!";
                TX.Text += OzetSkor();
                Application.DoEvents();
            }
        }

        #region Tablolar
        #region Cari
        /// <summary>
        /// Copies the source addresses whose ADRKOD1 equals the customer code to the target
        /// customer. When the source has none, it writes one placeholder address with
        /// ErpProgram.VarsayilanIlceId, so the customer still gets an address row.
        /// </summary>
        public void AdresKaydet(string CariKod, long RCariNo)
        {
            DataTable TBAdres = new DataTable();
            DataLayer.TabloDoldur(ref TBAdres, "SELECT * FROM ADRESLER WHERE ADRKOD1='" + SQLMetin(CariKod) + "'", Veritabani);
            if (TBAdres != null && TBAdres.Rows.Count > 0)
            {
                foreach (DataRow DRow in TBAdres.Rows)
                {
                    string AdresNo = DRow["ADRITEMNO"].ToString();
                    string ADRES_ADI1 = DRow["ADRADRES1"].ToString();


                    // A target address for this customer that starts with the first source address
                    // field, ignoring case, counts as already copied.
                    long AdresId = DataLayer.SQLInt64("SELECT * FROM CARI_ADRES WHERE CARI=" + RCariNo.ToString() + " AND UPPER(ADRES) LIKE '" + SQLMetin(ADRES_ADI1.ToUpper().Trim()) + "%'", -1, ErpProgram.dbInfo);

                    if (AdresId == -1)
                    {
                        string ADRES_AD = ADRES_ADI1;
                        string ADRES_2 = DRow["ADRADRES2"].ToString();
                        string ADRES_3 = DRow["ADRADRES3"].ToString();
                        // The second and third address fields are appended after a space each,
                        // even when empty, because ToString does not return null for a DataRow
                        // value; fields A, B and an empty third give "A B ".
                        if (ADRES_2 != null)
                        {
                            ADRES_AD += " " + ADRES_2;
                        }

                        if (ADRES_3 != null)
                        {
                            ADRES_AD += " " + ADRES_3;
                        }
                        string POSTA_KODU = DRow["ADRPOSTAKOD"].ToString();
                        string ULKE = DRow["ADRULKE"].ToString();
                        string SEHIR = DRow["ADRIL"].ToString();
                        string ILCE = DRow["ADRILCE"].ToString();
                        // The district goes through IlceIdBul, and phone and fax values pass
                        // through DataLayer.TelFormat before they are written.
                        long RIlIlceId = IlceIdBul(SEHIR, ILCE);
                        string TELEFON1 = DataLayer.TelFormat(DRow["ADRTEL1"].ToString());
                        string TELEFON2 = DataLayer.TelFormat(DRow["ADRTEL2"].ToString());
                        string TELEFON3 = DataLayer.TelFormat(DRow["ADRTEL3"].ToString());
                        string FAX_NO = DataLayer.TelFormat(DRow["ADRFAX1"].ToString());
                        string EPOSTA = DRow["ADREMAIL1"].ToString();

                        AdresId = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);

                        string Sorgu_Adres = "INSERT INTO CARI_ADRES ([ID],[CARI],[AD],[ADRES],[ILILCE],[POSTA_KODU],[YETKILI],[ENLEM],[BOYLAM],[GUN],[TELEFON],[TELEFON_CEP],[VARSAYILAN],[ALIAS],[FAX],[EMAIL],[ULKE],[ACIKLAMA]) VALUES ";
                        // The first phone fills TELEFON and the second fills TELEFON_CEP; the name
                        // is fixed as Adres1 and the row is marked as the default.
                        Sorgu_Adres += "(" + AdresId.ToString() + "," + RCariNo.ToString() + ",'Adres1','" + SQLMetin(ADRES_AD) + "'," + RIlIlceId.ToString() + ",null,null,'','',1,'" + SQLMetin(TELEFON1) + "','" + SQLMetin(TELEFON2) + "',1,null,'" + SQLMetin(FAX_NO) + "','" + SQLMetin(EPOSTA) + "',0,null)";

                        if (DataLayer.SQLCalistir(Sorgu_Adres, ErpProgram.dbInfo) == false)
                        {
                            // A failed address insert adds to KayitHatali, so one customer can
                            // count both as added and as failed.
                            KayitHatali++;
                        }
                    }
                }
            }
            else
            {
                CariAdres CTA = new CariAdres();

                long AdresId = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);
                string Sorgu_Adres = "INSERT INTO CARI_ADRES ([ID],[CARI],[AD],[ADRES],[ILILCE],[POSTA_KODU],[YETKILI],[ENLEM],[BOYLAM],[GUN],[TELEFON],[TELEFON_CEP],[VARSAYILAN],[ALIAS],[FAX],[EMAIL],[ULKE],[ACIKLAMA]) VALUES ";
                Sorgu_Adres += "(" + AdresId.ToString() + "," + RCariNo.ToString() + ",'Adres1','Adres Giriniz'," + ErpProgram.VarsayilanIlceId.ToString() + ",null,null,'','',1,null,null,1,null,null,null,0,null)";
                DataLayer.SQLCalistir(Sorgu_Adres, ErpProgram.dbInfo);  
            }
        }

        /// <summary>
        /// Finds an RP_ILILCE row by exact city and district text. A blank district stands for the
        /// city's central district: city ANKARA with no district looks for ILCE 'ANKARA MERKEZ'. No
        /// match gives ErpProgram.VarsayilanIlceId.
        /// </summary>
        long IlceIdBul(string Sehir, string Ilce)
        {
            if (Ilce == "")
            {
                Ilce = Sehir + " MERKEZ";
            }
            return DataLayer.SQLInt64("SELECT TOP 1 ID FROM RP_ILILCE WHERE SEHIR='" + SQLMetin(Sehir) + "' AND ILCE='" + SQLMetin(Ilce) + "'", ErpProgram.VarsayilanIlceId, ErpProgram.dbInfo);
        }

        /// <summary>
        /// Prepares text for a single-quoted SQL literal by doubling each quote, so it's becomes
        /// it''s; null gives an empty string. The caller still has to add the surrounding quotes.
        /// </summary>
        static string SQLMetin(string Deger)
        {
            if (Deger == null)
            {
                return "";
            }
            return Deger.Replace("'", "''");
        }
        #endregion
        #endregion

        #region Görsel

        /// <summary>
        /// Stacks Parametreler on the given panel from y=6 down, 2 pixels apart. A ComboBox gets a
        /// right-aligned label showing its Text and is disabled until EtaBilgiYukle enables it. The
        /// FlowLayoutPanel keeps its Fill docking, and every other control spans the panel width
        /// less 20 pixels. The label width uses integer division: a 520-pixel panel gives
        /// 500/100*40 = 200, and a 515-pixel one gives 495/100 = 4, times 40 = 160.
        /// </summary>
        public void Goster(ref Panel PNL)
        {
            int TOPE = 6;
            foreach (Control item in Parametreler)
            {
 
                // The test compares exact type names, so a control derived from ComboBox falls to
                // the last branch.
                if (item.GetType().ToString() == "System.Windows.Forms.ComboBox")
                {
                    
                    Label LB = new Label();
                    LB.Name = item.Name + "LB";
                    LB.Text = item.Text;
                    LB.Location = new System.Drawing.Point(10,TOPE);
                    LB.Width = (PNL.Width - 20)/100*40;
                    LB.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                    LB.Padding = new Padding(0,0,0,0);
                    item.Width = PNL.Width - 20-LB.Width;
                    // The label starts at x=10 and the combo begins right after it; together they
                    // fill the width less 20 pixels.
                    item.Location = new System.Drawing.Point(LB.Width+LB.Left, TOPE);
                    item.Enabled = false;
                    PNL.Controls.Add(LB);
                }
                else if(!(item.GetType().ToString()== "System.Windows.Forms.FlowLayoutPanel" ))
                {
                    item.Width = PNL.Width - 20;
                    item.Location = new System.Drawing.Point(10, TOPE);

                }
                PNL.Controls.Add(item);
                // TOPE moves down by each control's height plus 2, the panel's included.
                TOPE += item.Height + 2;
            }
        }
        #endregion
        #region Butonlar
        /// <summary>
        /// Opens the database dialog on the current Veritabani and reads the outcome back from the
        /// dialog's Text and Tag: only Text equal to Kaydet with a non-null Tag is accepted. Any
        /// other outcome, including cancelling after an earlier choice, marks the source as not
        /// chosen and resets the button. EtaBilgiYukle then refills or clears the combo boxes in
        /// either case.
        /// </summary>
        void VeriTabanDegis(object sender, EventArgs e)
        {
            Button BT = (Button)VtObje;
            FDBInfo FBI = new FDBInfo();
            FBI.Tag = Veritabani;
            FBI.Text = "Eta Veritabanı";
            // ShowDialog blocks until the dialog closes; the dialog reports its outcome through
            // its own Text and Tag.
            FBI.ShowDialog();

            DatabaseInfo VT = new DatabaseInfo();

            if(FBI.Text=="Kaydet" && FBI.Tag!=null)
            {
                Veritabani = (DatabaseInfo)FBI.Tag;
                FBI.Dispose();
                BT.BackColor = System.Drawing.Color.MediumAquamarine;
                BT.Text = "Eta Veritabanı\r\nServer : " + Veritabani.Host + " | DataBase : " + Veritabani.DataCatalog + "\r\nDeğiştirmek İçin Tıklayınız";
                VtSecildi = true;
            }
            else
            {
                FBI.Dispose();
                BT.Text = "Eta Veritabanı Seçmek İçin tıklayınız";
                BT.BackColor = System.Drawing.Color.LightPink;
                VtSecildi = false;
            }
            EtaBilgiYukle();

        }
        #endregion

        /// <summary>
        /// Fills both combo boxes with a placeholder at index 0 and ten special-code entries, so
        /// index i stands for column STKOZKODi. It then selects the placeholder, which
        /// Aktar_StokGrup rejects until the user picks a group column. Without a chosen source,
        /// both lists are emptied and disabled, leaving SelectedIndex at -1.
        /// </summary>
        void EtaBilgiYukle()
        {
            if(VtSecildi)
            {
                CBStokGrup.Items.Clear();
                CBMarka.Items.Clear();
                CBStokGrup.Items.Add(" Seçiniz");
                CBMarka.Items.Add(" Seçiniz");

                // Ten entries are offered; Aktar_StokGrup and Aktar_StokKart check the chosen
                // column against the source table with KolonVarmi before using it.
                for (int i = 1; i < 11; i++)
                {
                    CBStokGrup.Items.Add("Stok Özel Kod "+i.ToString());
                    CBMarka.Items.Add("Stok Özel Kod " + i.ToString());
                }
                
                CBStokGrup.Enabled=true;
                CBMarka.Enabled = true;

                CBStokGrup.SelectedIndex = 0;
                CBMarka.SelectedIndex = 0;
            }
            else
            {
                CBStokGrup.Items.Clear();
                CBStokGrup.Enabled = false;

                CBMarka.Items.Clear();
                CBMarka.Enabled = false;
            }
        }
    }

}
