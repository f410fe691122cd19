/*
 * Copies customers, customer balances, stock cards and stock quantities from a separately chosen
 * SQL Server database (Veritabani, the source) into the database in ErpProgram.dbInfo (the
 * target). The class builds its own buttons and checkboxes into Parametreler, and the order of
 * that list sets both the on-screen layout in Goster and the order in which AdvandanAktar runs the
 * checked steps. That order puts customer and stock cards ahead of the balances and quantities
 * that look those cards up by their "ADV-" codes. Each step reads a source table, looks each row
 * up in the target by a derived code or name, and builds INSERT text from Tirnak-escaped literals
 * and IDs taken from DataLayer.SQLSequences. The shared tables TBFiyatAd, TBStokGrup and
 * TBLokasyon are first filled from the source and later reset and refilled from the target, so
 * lookups against them return target IDs.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows.Forms;

namespace ErpImport
{
    class DPAdvan : DigerProgram
    {
        /// <summary>
        /// Set only by VeriTabanDegis after the dialog is saved, and cleared again when it is
        /// cancelled; AdvandanAktar refuses to start while it is false, so no step reads from the
        /// blank DatabaseInfo made in DPAdvan_Baslat.
        /// </summary>
        bool VtSecildi = false;
        /// <summary>
        /// Log box: every step appends its progress lines, its error messages and the OzetSkor
        /// summary to its Text.
        /// </summary>
        TextBox TX;
        ToolStripProgressBar PBar;
        /// <summary>
        /// BTX is the start button and also serves as the status line, because the steps overwrite
        /// its Text while they run. VTX is the database button, which is disabled for the length of
        /// a run.
        /// </summary>
        Button BTX, VTX;
        /// <summary>
        /// Lookup tables shared between steps. Aktar_FiyatAd, Aktar_StokGrup and Aktar_Lokasyon
        /// fill them from the source, and later code resets them and reloads them from the target
        /// before IdBulDataTable filters them by AD. TBFiyatAd is created only in Aktar_FiyatAd.
        /// </summary>
        DataTable TBFiyatAd, TBStokGrup, TBLokasyon;

        /// <summary>
        /// Without host controls the instance makes its own TextBox and progress bar, which are not
        /// placed on any form, so log text and progress stay off screen.
        /// </summary>
        public DPAdvan()
        {
            TX = new TextBox();
            PBar = new ToolStripProgressBar();
            DPAdvan_Baslat();
        }
        /// <summary>
        /// The fields keep the host's own control objects, so log lines and progress written by the
        /// steps appear on the host form.
        /// </summary>
        public DPAdvan(ref TextBox TXT, ref ToolStripProgressBar progressBar)
        {
            TX = TXT;
            PBar = progressBar;
            DPAdvan_Baslat();
        }

        /// <summary>
        /// Builds the controls once per instance. Veritabani starts as a new MsSQL DatabaseInfo,
        /// which the dialog opened by the database button later replaces.
        /// </summary>
        void DPAdvan_Baslat()
        {
            Veritabani = new DatabaseInfo();

            Veritabani.DatabaseType = DatabaseInfo.databasetype.MsSQL;

            ProgramAdi = "Norsatia";

            // The button is stored both in VtObje, which VeriTabanDegis casts back to recolour and
            // retitle it, and in VTX, which AdvandanAktar disables during a run.
            Button VT = new Button();
            VT.Name = "LBVeritabani";
            VT.Text = "Advan Veritabanı Seçmek İçin tıklayınız";
            VT.Size = new System.Drawing.Size(50, 50);
            VT.BackColor = System.Drawing.Color.LightPink;
            VT.Click += new EventHandler(VeriTabanDegis);
            VT.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            VtObje = VT;
            VTX = VT;

            CheckBox CK_GENEL = new CheckBox();
            CK_GENEL.Name = "CK_GENEL";
            CK_GENEL.Text = "Genel Lokasyon & Bölüm & Masa";
            CK_GENEL.Checked = false;
            
            CheckBox CK_CariKart = new CheckBox();
            CK_CariKart.Name = "CK_CariKart";
            CK_CariKart.Text = "Cari Kartlar";
            CK_CariKart.Checked = false;

            CheckBox CK_CariBakiye = new CheckBox();
            CK_CariBakiye.Name = "CK_CariBakiye";
            CK_CariBakiye.Text = "Cari Kart Bakiyeleri";
            CK_CariBakiye.Checked = false;

            CheckBox CK_StokKart = new CheckBox();
            CK_StokKart.Name = "CK_StokKart";
            CK_StokKart.Text = "Stok Kartlar";
            CK_StokKart.Checked = false;

            CheckBox CK_StokMiktar = new CheckBox();
            CK_StokMiktar.Name = "CK_StokMiktar";
            CK_StokMiktar.Text = "Stok Miktarları";
            CK_StokMiktar.Checked = false;

            // The order of these Add calls is both the top-to-bottom layout in Goster and the run
            // order in AdvandanAktar. Customer cards come before their balances and stock cards
            // before their quantities, so in a single run the later step can find the codes the
            // earlier one has just written.
            Parametreler.Add(VTX);
            Parametreler.Add(CK_CariKart);
            Parametreler.Add(CK_CariBakiye);
            Parametreler.Add(CK_StokKart);
            Parametreler.Add(CK_StokMiktar);
       

            // Clicking starts the whole copy. While a copy runs, the steps reuse this button's
            // Text as a progress and status line.
            Button BAktar = new Button();
            BAktar.Text = "Aktarım Başlat";
            BAktar.Name = "BASLAT";
            BAktar.Height = 50;
            BAktar.Click += new EventHandler(AdvandanAktar);
            BTX = BAktar;

            Parametreler.Add(BAktar);

        }


        /// <summary>
        /// Click handler that runs the checked steps in list order after checking that a source was
        /// chosen and that it differs from the target.
        /// </summary>
        void AdvandanAktar(object sender, EventArgs e)
        {
            // Clears the stop flag first, so a stop requested in an earlier run does not end this
            // run at its first check.
            ErpProgram.IslemDursun = false;
            if (!VtSecildi)
            {
                MessageBox.Show("Advan Programı Veritabanı Seçmelisiniz.");
                return;
            }
            // The run is refused only when both host and catalog match; a catalog with the same
            // name on a different host is accepted.
            if (Veritabani.Host == ErpProgram.dbInfo.Host & Veritabani.DataCatalog == ErpProgram.dbInfo.DataCatalog)
            {
                MessageBox.Show("ERP12 ve Advan Veritabanı aynı seçilmiş.");
                return;
            }

            DataLayer.SQTemizle();

            // Both buttons are disabled because the loops call Application.DoEvents, which
            // processes clicks mid-run. This way no second run can start and the source cannot
            // change while a step is working.
            VTX.Enabled=false;
            BTX.Enabled = false;
            // The counters go to zero here, and SkorReset runs again before each checkbox below;
            // each step sets KayitToplam to its own row count and OzetSkor reports them.
            KayitToplam  = 0;
            KayitHatali = 0;
            KayitTekrar = 0;
            KayitEklenen = 0;

            // Runs whichever boxes are checked. It copies the source price names into the target
            // and also creates TBFiyatAd, which Aktar_CariKart and Aktar_StokKart call Reset on,
            // so it has to come before them.
            Aktar_FiyatAd();

            // Only controls whose Name starts with "CK_" are treated as checkboxes. SkorReset runs
            // for each of them, checked or not, and a checked box whose name matches none of the
            // four below only adds its "started" log line.
            foreach (Control C in Parametreler)
            {
                if(C.Name.StartsWith("CK_")){
                    SkorReset();
                    CheckBox Ck = (CheckBox)C;

                    if (Ck.Checked)
                    {
                        TX.Text += Ck.Text + " Başladı.\r\n";
                        if (Ck.Name == "CK_CariKart" )
                        {
                            Aktar_CariKart();
                        }
                        if (Ck.Name == "CK_CariBakiye" )
                        {
                            Aktar_CariBakiye();
                        }
                        if (Ck.Name == "CK_StokKart")
                        {
                            Aktar_StokKart();
                        }
                        if (Ck.Name == "CK_StokMiktar" )
                        {
                            Aktar_StokMiktar();
                        }
                    }

                }
              
            }
            // Reached after every step has returned, including a step that left early on a stop
            // request, so the buttons come back in either case.
            BTX.Enabled = true;
            BTX.Text = "Aktarım Başlat";
            VTX.Enabled = true;
        }

        /// <summary>
        /// Doubles each single quote so the text can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null input gives an empty string.
        /// </summary>
        string Tirnak(string Deger)
        {
            if (Deger == null) return "";
            return Deger.Replace("'", "''");
        }
       
        /// <summary>
        /// Writes each source stock quantity as a line under one entry header for positive amounts
        /// or one exit header for negative amounts. Every line carries the same import text, and
        /// that text is how a rerun recognises quantities that were already moved.
        /// </summary>
        void Aktar_StokMiktar()
        {
            // The stop check comes before Aktar_Lokasyon, so a pending stop adds no locations.
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            // Must run first: it adds missing locations to the target and leaves TBLokasyon
            // holding target rows, which the location lookup below depends on.
            Aktar_Lokasyon();


            DataTable TBStoklar = new DataTable();
            // Only rows with a quantity are read. If there are none, the step ends silently,
            // without resetting the progress bar or writing a summary.
            DataLayer.TabloDoldur(ref TBStoklar, "SELECT * FROM STOK_LISTESI WHERE MIKTAR IS NOT NULL", Veritabani);
            if (TBStoklar != null && TBStoklar.Rows.Count > 0)
            {
                Fis F = new Fis();
                // FisIDGiris and FisIDCikis stay 0 until the first row that needs them, and after
                // that they hold the header ID for the rest of the loop. FisIDUse is only passed
                // by reference to the header creators.
                long FisIDGiris = 0, FisIDCikis = 0,FisIDUse=0,FisID=0;
                KayitToplam = TBStoklar.Rows.Count;
                PBar.Maximum = TBStoklar.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow Row in TBStoklar.Rows)
                {
                    // A stop ends the step at once and skips the summary, although the rows
                    // already written stay written.
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;

                    // Lets the window repaint and handle input between rows, because the loop runs
                    // on the UI thread.
                    Application.DoEvents();

                    string StokID = Row["ID"].ToString();
                    string StokAdi = Row["ADI"].ToString();
                    string Barkod = Row["BARKOD"].ToString();
                    string LokasyonAdi = Row["LOKASYON"].ToString();
                    decimal Miktar;
                    // An unparsable quantity becomes 0. Such a row is then counted as a repeat and
                    // gets no line.
                    if (!decimal.TryParse(Row["MIKTAR"].ToString(), out Miktar)) Miktar = 0;

                    decimal Fiyat;
                    if (!decimal.TryParse(Row["FIYAT1"].ToString(), out Fiyat)) Fiyat = 0;

                    // Must match the code Aktar_StokKart gives the card: source ID 42 becomes
                    // "ADV-0000000042".
                    string StokKodu = "ADV-" + StokID.PadLeft(10, '0');
               
                    // Compares the trimmed, upper-cased source location name with AD in the target
                    // locations that Aktar_Lokasyon reloaded.
                    long LokasyonID = DataLayer.IdBulDataTable(TBLokasyon, "AD='" + Tirnak(LokasyonAdi.Trim().ToUpper()) + "'");
                    
                        // An exact match on the code. The -1 passed as the fallback is what the
                        // check below reads as "no card".
                        long StokERPID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE KOD='" + Tirnak(StokKodu) + "'",-1,ErpProgram.dbInfo);
                        
                        if (StokERPID > 0)
                        {
                            // A detail line of type 19 or 20 for this stock that carries the
                            // import text means its quantity was already moved, so the row is
                            // counted as a repeat and no second line is written.
                            long FisDetayID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FIS_DETAY WHERE FIS_TURU IN (19,20) AND STOK="+ StokERPID.ToString() + " AND ACIKLAMA='Advan > ERP12'",-1 , ErpProgram.dbInfo);
                          
                            // Stays empty until the sign of the quantity picks a direction. It is
                            // then written into the insert as the line type and also selects the
                            // quantity column.
                            string FISTURU = "";
                            if (FisDetayID == -1)
                            {
                                // The first positive row looks for an existing header of type 19
                                // with the import text, so a rerun adds to that header instead of
                                // creating another. When none is found, a new one is made with the
                                // current time and this row's location, and every later positive
                                // row reuses that ID without another query.
                                if (Miktar > 0)
                                {
                                    if (FisIDGiris == 0)
                                    {
                                        FisIDGiris = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FIS WHERE FIS_TURU=19 AND ACIKLAMA='Advan > ERP12'", -1, ErpProgram.dbInfo);
                                    }
                                    if (FisIDGiris == -1 | FisIDGiris == 0) FisIDGiris = F.YeniStokGiris(DateTime.Now, LokasyonID, ref FisIDUse, "Advan > ERP12");
                                    FisID = FisIDGiris;
                                    FISTURU = "19";
                                }
                                else if (Miktar < 0)
                                {
                                    // Mirrors the entry case, using headers of type 20 for
                                    // negative quantities.
                                    if (FisIDCikis == 0)
                                    {
                                        FisIDCikis = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FIS WHERE FIS_TURU=20 AND ACIKLAMA='Advan > ERP12'", -1, ErpProgram.dbInfo);
                                    }
                                    if (FisIDCikis== -1 | FisIDCikis == 0) FisIDCikis = F.YeniStokCikis(DateTime.Now, LokasyonID, ref FisIDUse, "Advan > ERP12");
                                    FisID = FisIDCikis;
                                    FISTURU = "20";
                                }

                                // A zero quantity writes nothing and is counted as a repeat.
                                if (Miktar != 0)
                                {
                                    // The header type carries the direction and the quantity is
                                    // stored as a positive number. For example, -5 goes under the
                                    // type 20 header with MIKTAR_CIKIS 5 and MIKTAR_GIRIS 0.
                                    Miktar = Math.Abs(Miktar);
                                    // The ID is taken from the sequence before the insert and
                                    // placed in the first column.
                                    FisDetayID = DataLayer.SQLSequences("FIS_DETAY", ErpProgram.dbInfo);
                                    // INSERT ... SELECT takes stock kind, unit, multiplier and
                                    // packaging from the target STOK card and one of its
                                    // STOK_STOK_BIRIM rows (TOP 1 with no ORDER BY). FIYAT is the
                                    // last purchase price, DAHIL_FIYAT is that price times
                                    // (KDV_TOPTAN+100)/100, TUTAR is the price times the quantity,
                                    // and TOPLAM_KDV is TUTAR/100*KDV_TOPTAN. The ternary places
                                    // the quantity in MIKTAR_GIRIS for type 19 and in MIKTAR_CIKIS
                                    // for type 20.
                                    string SFIS =  "INSERT INTO FIS_DETAY ([ID],[FIS],[LOKASYON],[STOK],[STOK_CINSI],[STOK_BIRIM],[BARKOD],[KOLI_BARKODU],[DOVIZ_AD],[CARPAN],[KAB],[MIKTAR_FIS],[MIKTAR_BEDELSIZ],[MIKTAR_GIRIS],[MIKTAR_CIKIS],[ANLASMA_FIYAT],[FIYAT],[DAHIL_FIYAT],[TUTAR],[DAHIL_TUTAR],[ISKONTO],[ISKONTO_HESAP],[OTV_ORAN],[OTV_TUTAR],[KDV_TOPTAN],[TEVKIF],[KUR],[PUAN],[FIYAT_FARKI],[SERINO_ZORUNLU],[FK_PERSONEL],[SATIR],[YEREL_KARSI_FIYAT],[BELGE_TARIHINDEKI_SON_ALIS_FIYATI],[HK_MIKTAR_FIS],[FATRALANDIRILMIS_IRSALIYEMI],[URETILENMI],[FK_VERGI_MUAFIYET_KODU],[TOPLAM_SATIR_ISKONTOSU],[TOPLAM_FIS_ISKONTOSU],[TOPLAM_OTV],[TOPLAM_KDV_MATRAHI],[TOPLAM_KDV],[TOPLAM_TEVKIF],[HESAPLANAN_FIYAT],[PRIM],[FIS_DETAY_SATIR_TURU],[LISTE_FIYATI],[RECETE_MALIYET_ORANI],[JOKER],[RECETE],[PARTINO],[PARTINO_ZORUNLU],[YEREL_FIYAT],[FIS_TARIHI],[ISLENDI],[ACIKLAMA],[KOD],[BAGLI_SATIR],[FIS_TURU],[MASA],[AMBALAJ_BIRIM],[AMBALAJ_MIKTAR],[AMBALAJ_CARPAN],[GTIPNO],[POS_PROMASYON],[POS_PROMASYON_TOPLAM],[FK_STOK_TEVKIF_LESTE]) " +
                                     "SELECT TOP 1 " + FisDetayID.ToString() + "," + FisID.ToString() + "," + LokasyonID.ToString() + ",S.ID,S.STOK_CINSI,SSB.STOK_BIRIM,'','',1,SSB.CARPAN,1," + DataLayer.RakamSQL(Miktar) + ",0," + (FISTURU == "19" ? DataLayer.RakamSQL(Miktar) + ",0" : "0," + DataLayer.RakamSQL(Miktar)) + ",0,S.SON_ALIS_FIYAT,S.SON_ALIS_FIYAT*((V.KDV_TOPTAN+100)/100),S.SON_ALIS_FIYAT*" + DataLayer.RakamSQL(Miktar) + ",(" + DataLayer.RakamSQL(Miktar) + "*S.SON_ALIS_FIYAT)*((V.KDV_TOPTAN+100)/100),'',0,0,0,V.KDV_TOPTAN,0,1,0,0,/*SERİ*/ 0,0,0,0,S.SON_ALIS_FIYAT," + DataLayer.RakamSQL(Miktar) + ",0,0,0,0,0,0,S.SON_ALIS_FIYAT*" + DataLayer.RakamSQL(Miktar) + ",(S.SON_ALIS_FIYAT*" + DataLayer.RakamSQL(Miktar) + ")/100*V.KDV_TOPTAN,0,S.SON_ALIS_FIYAT,0,0,0,0,'',0,'',0,0,GETDATE(),0,'Advan > ERP12',S.KOD,0," + FISTURU + ",0,SSB.VARSAYILAN_AMBALAJ,1,1,'',0,0,S.STOK_TEVKIF_LESTE FROM STOK S INNER JOIN STOK_STOK_BIRIM SSB ON SSB.STOK=S.ID LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI WHERE UPPER(KOD)='"+Tirnak(StokKodu.Trim().ToUpper())+"'";
                                    // A failed insert is counted as an error, and
                                    // DataLayer.HataMesaj is added to the log.
                                    if (!DataLayer.SQLCalistir(SFIS, ErpProgram.dbInfo))
                                    {
                                        KayitHatali++;
                                        TX.Text += "Miktar Eklenemedi...\r\n" + DataLayer.HataMesaj.ToString();
                                    }
                                    else
                                    {
                                        KayitEklenen++;
                        
                                    }
                                }
                                else
                                {
                                    KayitTekrar++;
                                }
                            }
                            else
                            {
                                // The stock already has an imported quantity line, so the row is
                                // counted as a repeat.
                                KayitTekrar++;
                            }
                        }
                        else
                        {
                            // A stock missing from the target is logged but added to no counter,
                            // so the counters shown by OzetSkor need not add up to KayitToplam.
                            TX.Text += "Stok Bulunamadı [" + StokKodu + "]"+StokAdi+"\r\n";
                        }
                }

                // Clears the bar and posts this step's summary; the counters are reset by
                // SkorReset before the next checkbox.
                PBar.Value = 0;
                BTX.Text = "Stok Miktar Aktarıkdı..!";
                TX.Text += OzetSkor();
            }
        }

        /// <summary>
        /// Adds the source's top-level locations (USTID=0) that the target lacks, matched by name,
        /// and then reloads TBLokasyon with every target location.
        /// </summary>
        void Aktar_Lokasyon()
        {
            TBLokasyon = new DataTable();
            DataLayer.TabloDoldur(ref TBLokasyon, "select * from LOKASYON WHERE USTID=0", Veritabani);
            if (TBLokasyon != null)
            {
                foreach (DataRow L in TBLokasyon.Rows)
                {
                    string LokasyonAdi = L["ADI"].ToString();
                    // Matching ignores case and surrounding spaces: the trimmed, upper-cased
                    // source name is compared with UPPER(AD) in the target.
                    long IDCheck = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON WHERE UPPER(AD)='" + Tirnak(LokasyonAdi.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    if (IDCheck == -1)
                    {
                        Lokasyon Lok = new Lokasyon();
                        // Only the name comes from the source row; all other arguments are fixed
                        // values that every added location shares.
                        Lok.LokasyonEkle(LokasyonAdi, 0, 1007, true, true, 0, "", true, true, true, 1016, "", "", true, "", 0, "", "", "", 0, true, 0, 0, false, 0, "");
                        TX.Text += "Lokasyon Eklendi [" + LokasyonAdi + "]\r\n";
                    }
                }
            }

            // Reset removes the source columns as well as the rows. The refill therefore takes the
            // target schema, with its AD column, which the stock quantity lookup filters on.
            TBLokasyon.Reset();
            DataLayer.TabloDoldur(ref TBLokasyon, "SELECT * FROM LOKASYON", ErpProgram.dbInfo);
           
        }

        /// <summary>
        /// Writes one opening-balance line per customer and currency under a FINANS header created
        /// for this run, posting it against the firm's carry-over expense card.
        /// </summary>
        void Aktar_CariBakiye()
        {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            DataTable TablepDovizAd = new DataTable();
            // Target currency names and IDs, used below to turn the source's currency text into a
            // target currency ID.
            DataLayer.TabloDoldur(ref TablepDovizAd, "SELECT * FROM DOVIZ_AD",ErpProgram.dbInfo);
            // The counter-card that sits on the opposite side of every balance line; -1 comes back
            // when the firm settings have no row.
            long MasrafKart = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI",-1, ErpProgram.dbInfo);
            long FinansID = 0;
            // Each run creates one new FINANS header, and every balance line of the run hangs
            // under it. A failed insert stops the step.
            if (FinansID == 0) FinansID = FinansIdBul();
            // If the header insert failed, the step logs the database message and ends without a
            // summary.
            if (FinansID == 0) { TX.Text += DataLayer.HataMesaj.ToString() + "\r\n"; return; }

            DataTable TableCariBakiye = new DataTable();
            // One row per customer and currency holding the net BORC-ALACAK. For example, debits
            // of 100 and credits of 40 give 60, and a negative result means a net credit.
            DataLayer.TabloDoldur(ref TableCariBakiye, "SELECT ID,PARABIRIMI,SUM(BORC-ALACAK) BAKIYE FROM CARIBAKIYE WHERE ID>0 GROUP BY ID,PARABIRIMI", Veritabani);
            if (TableCariBakiye != null && TableCariBakiye.Rows.Count>0)
            {
                KayitToplam = TableCariBakiye.Rows.Count;
                PBar.Maximum = TableCariBakiye.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow R in TableCariBakiye.Rows)
                {
                    // A stop ends the step at once, after the FINANS header has already been
                    // created.
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();
                    string CariID = R["ID"].ToString();
                    string DovizAd = R["PARABIRIMI"].ToString();
                    // The source currency text is rewritten into target names before the lookup:
                    // "TL" becomes "TRY", "$" becomes "USD" and "€" becomes "EUR". A name that is
                    // still unknown falls back to currency 1 on the next lines.
                    long DovizID = DataLayer.IdBulDataTable(TablepDovizAd,"AD='"+Tirnak(DovizAd.Replace("TL","TRY").Replace("$","USD").Replace("€","EUR"))+"'");
                    string Aciklama = "Advan Bakiye Aktarımı";
                    if (DovizID < 0) DovizID = 1;
                    decimal Bakiye;
                    if (!decimal.TryParse(R["BAKIYE"].ToString(), out Bakiye)) Bakiye = 0;

                    // Eight-digit padding, the same as Aktar_CariKart uses (stock codes use ten):
                    // source ID 7 becomes "ADV-00000007".
                    string CariKod = "ADV-" + CariID.PadLeft(8, '0');
                    
                    long CariERPID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + Tirnak(CariKod) + "'",-1, ErpProgram.dbInfo);
                   
                    // Rows for customers missing from the target, or with a zero balance, fall
                    // through without touching any counter except the total.
                    if (CariERPID > 0 && Bakiye != 0 && DovizID>0)
                    {
                        // The repeat check is per customer, not per currency. Once a type 63 line
                        // with this description names the customer on either side, every later
                        // currency row for that customer is counted as a repeat.
                        long FinansDetayID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_DETAY WHERE (KART_BORCLU=" + CariERPID.ToString()+ " OR KART_ALACAKLI=" + CariERPID.ToString() + ") AND FINANS_ISLEM_TURU=63 AND ACIKLAMA='" + Aciklama + "'",-1,ErpProgram.dbInfo);
                        
                        if (FinansDetayID > 0)
                        {
                            KayitTekrar++;
                            BTX.Text = "Cari Bakiye Kaydedilmiş. \r\n";
                        }
                        else {
                            decimal Kur = 1;
                            // Only currencies other than ID 1 look up a rate, using the latest
                            // selling rate with a fallback of 1.
                            if (DovizID > 1) Kur = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + DovizID.ToString() + "'", 1, ErpProgram.dbInfo);
                            string Borclu = "0", Alacakli = "0";
                            // The sign decides the sides and the amount is written without it. For
                            // example, a balance of -250 makes the expense card the debtor and the
                            // customer the creditor, with TUTAR 250.
                            if (Bakiye > 0) { Borclu = CariERPID.ToString(); Alacakli = MasrafKart.ToString(); }
                            if (Bakiye < 0) { Alacakli = CariERPID.ToString(); Borclu = MasrafKart.ToString(); }

                            FinansDetayID = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            string FDsql = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                            // Replacing the comma with a dot turns a comma-decimal culture's
                            // output into SQL number text, and the minus sign is removed because
                            // the debtor and creditor sides already carry the direction.
                            FDsql += FinansDetayID.ToString() + "," + FinansID.ToString() + ",63," + DovizID.ToString() + "," + Kur.ToString("#0.#00000").Replace(",", ".") + "," + Borclu + "," + Alacakli + "," + Bakiye.ToString("#0.#00000").Replace(",", ".").Replace("-", "") + ",0,0,0,CAST(GETDATE() AS DATE),0,'" + Aciklama + "',0,GETDATE(),0)";
                            if (DataLayer.SQLCalistir(FDsql, ErpProgram.dbInfo))
                            {
                                // Only the latest success shows on the status button; errors raise
                                // KayitHatali but write no log text.
                                KayitEklenen++;
                                BTX.Text = "Bakiye Aktarıldı..! Cari Kod : " + CariKod + " , Bakiye : " + Bakiye.ToString() + "\r\n";
                            }
                            else KayitHatali++;
                        }
                        
                    }

                }

                // Clears the bar and appends the step's counters to the log.
                PBar.Value = 0;
                BTX.Text = "Cari Bakiyeler Aktarıldı..!";

                TX.Text += OzetSkor();
                
            }
        }

        /// <summary>
        /// Inserts a new FINANS header and returns its ID, or 0 if the insert fails. Project,
        /// location and cash type are the first rows found in their tables, or 0 when a table is
        /// empty, and the document number is always the same fixed text.
        /// </summary>
        long FinansIdBul()
        {
            long FinansID = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long LokasyonID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0, ErpProgram.dbInfo);
            long KasaAdID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0, ErpProgram.dbInfo);
            string Proje = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0, ErpProgram.dbInfo).ToString();

            if (DataLayer.SQLCalistir("INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) VALUES (" + FinansID.ToString() + "," + Proje + "," + LokasyonID.ToString() + "," + KasaAdID.ToString() + ",'CA00000001',GETDATE(),GETDATE(),0,0,0)", ErpProgram.dbInfo))
            {
                return FinansID;
            }
            return 0;
        }

        /// <summary>
        /// Creates a target stock card for each active source stock, then a unit link, a barcode
        /// and up to five prices for each source barcode row.
        /// </summary>
        void Aktar_StokKart()
        {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            // Groups and units are created first so that the group and unit lookups below find
            // target rows.
            Aktar_StokGrup();
            Aktar_BirimAd();
       

            // These Reset calls need the tables to exist: TBFiyatAd comes from Aktar_FiyatAd and
            // TBStokGrup from Aktar_StokGrup. Reloading them from the target makes the
            // IdBulDataTable lookups return target IDs.
            TBFiyatAd.Reset();
            DataLayer.TabloDoldur(ref TBFiyatAd, "SELECT * FROM STOK_FIYAT_AD", ErpProgram.dbInfo);
            TBStokGrup.Reset();
            DataLayer.TabloDoldur(ref TBStokGrup, "SELECT * FROM STOK_GRUP", ErpProgram.dbInfo);

            // The source names for price slots 1 to 5, with fixed fallbacks. Aktar_FiyatAd has
            // already saved these source names to the target, where FiyatEkle looks them up.
            string FiyatAd1 = DataLayer.SQLString("SELECT TOP 1 AD FROM FIYATADLARI WHERE ID=1", "PEŞİN SATIŞ", Veritabani);
            string FiyatAd2 = DataLayer.SQLString("SELECT TOP 1 AD FROM FIYATADLARI WHERE ID=2", "FİYAT 2", Veritabani);
            string FiyatAd3 = DataLayer.SQLString("SELECT TOP 1 AD FROM FIYATADLARI WHERE ID=3", "FİYAT 3", Veritabani);
            string FiyatAd4 = DataLayer.SQLString("SELECT TOP 1 AD FROM FIYATADLARI WHERE ID=4", "FİYAT 4", Veritabani);
            string FiyatAd5 = DataLayer.SQLString("SELECT TOP 1 AD FROM FIYATADLARI WHERE ID=5", "FİYAT 5", Veritabani);

            // The LEFT JOIN to STOKBARKOD gives one row per stock per barcode, and a stock without
            // any barcode gives one row with empty barcode fields. The unit comes from the barcode
            // row, and its multiplier defaults to 1.
            string STK = "SELECT S.ID,S.ADI,G.ADI GRUP,D.ADI DEPARTMAN,D.KDV,S.INDIRIM,S.PUAN,S.KULLANIMSURESI,S.KAR,S.AKTIF ";
            STK += ", BRM.ADI BIRIM, COALESCE(BRM.CARPAN,1) CARPAN";
            STK += ",BAR.BARKOD,BAR.ALISFIYATI,BAR.FIYAT1,BAR.FIYAT2,BAR.FIYAT3,BAR.FIYAT4,BAR.FIYAT5";
            STK += ",SUM(1) OVER(PARTITION BY S.ID) BS ";
            STK += "FROM STOK S LEFT JOIN STOKGRUP G ON G.ID = S.STOKGRUPID LEFT JOIN DEPARTMAN D ON D.ID = S.DEPARTMANID ";
            STK += "LEFT JOIN STOKBARKOD BAR ON BAR.STOKID = S.ID ";
            STK += "LEFT JOIN BIRIM BRM ON BRM.ID = BAR.BIRIMID WHERE S.AKTIF=1";
            

            DataTable TBSTK = new DataTable();
            DataLayer.TabloDoldur(ref TBSTK, STK, Veritabani);
            if (TBSTK != null && TBSTK.Rows.Count > 0)
            {
                KayitToplam = TBSTK.Rows.Count;
                PBar.Maximum = TBSTK.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                // A stock with several barcodes appears several times. The first of its rows
                // creates the card, and the later ones find it and still add their own unit,
                // barcode and prices.
                foreach (DataRow Row in TBSTK.Rows)
                {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value ++;

                    Application.DoEvents();

                    // The status shows the current row number against the total, for example "[ 12
                    // > 300 ]".
                    BTX.Text = "Stok Ekleniyor.. ! [ " + PBar.Value + " > " + PBar.Maximum + " ]";
                    Application.DoEvents();

                    string StokID = Row["ID"].ToString();
                    string StokAdi = Row["ADI"].ToString();
                    string StokGrubu = Row["GRUP"].ToString();
                    string StokDepartman = Row["DEPARTMAN"].ToString();
                    long StokKDV;
                    // Defaults for unparsable values: VAT 18, points, shelf life and margin 0,
                    // active true, multiplier 1 and purchase price 1.
                    if (!long.TryParse(Row["KDV"].ToString(), out StokKDV)) StokKDV = 18;
                    string StokIndirim = Row["INDIRIM"].ToString();
                    long StokPuan;
                    if (!long.TryParse(Row["PUAN"].ToString(), out StokPuan)) StokPuan = 0;
                    long StokTakipSuresi;
                    if (!long.TryParse(Row["KULLANIMSURESI"].ToString(), out StokTakipSuresi)) StokTakipSuresi = 0;
                    long StokKar;
                    if (!long.TryParse(Row["KAR"].ToString(), out StokKar)) StokKar = 0;
                    bool StokAktif;
                    if (!bool.TryParse(Row["AKTIF"].ToString(), out StokAktif)) StokAktif = true;

                    string StokBirimAdi = Row["BIRIM"].ToString();
                    decimal StokBirimCarpan;
                    if (!decimal.TryParse(Row["CARPAN"].ToString(), out StokBirimCarpan)) StokBirimCarpan = 1;
                    
                    string Barkod = Row["BARKOD"].ToString();
                    decimal BarkodAlis;
                    if (!decimal.TryParse(Row["ALISFIYATI"].ToString(), out BarkodAlis)) BarkodAlis = 1;
                    decimal Fiyat1;
                    if (!decimal.TryParse(Row["FIYAT1"].ToString(), out Fiyat1)) Fiyat1 = 0;
                    decimal Fiyat2;
                    if (!decimal.TryParse(Row["FIYAT2"].ToString(), out Fiyat2)) Fiyat2 = 0;
                    decimal Fiyat3;
                    if (!decimal.TryParse(Row["FIYAT3"].ToString(), out Fiyat3)) Fiyat3 = 0;
                    decimal Fiyat4;
                    if (!decimal.TryParse(Row["FIYAT4"].ToString(), out Fiyat4)) Fiyat4 = 0;
                    decimal Fiyat5;
                    if (!decimal.TryParse(Row["FIYAT5"].ToString(), out Fiyat5)) Fiyat5 = 0;

                    // This is the code Aktar_StokMiktar later searches for: source ID 42 becomes
                    // "ADV-0000000042".
                    string StokKodu = "ADV-" + StokID.PadLeft(10, '0');





                    long StokBirimID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE UPPER(AD)='" + Tirnak(StokBirimAdi) + "'", -1, ErpProgram.dbInfo);
                    // An existing card counts as a repeat, but the row still goes on to add its
                    // unit link, barcode and prices to that card.
                    long StokERPID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE UPPER(KOD)='" + Tirnak(StokKodu.Trim().ToUpper()) + "'",-1, ErpProgram.dbInfo);
                    if (StokERPID == -1)
                    {
                        // Finds the group by its trimmed name among the target groups reloaded
                        // above.
                        long StokGrupID = DataLayer.IdBulDataTable(TBStokGrup, "AD='"+Tirnak(StokGrubu.Trim())+"'");
                        long StokCinsi = 1;
                        // Looks for a tax row whose retail and wholesale rates both equal the
                        // stock's VAT, and adds one if none exists; a VAT of 8 creates "Vergi Oran
                        // T %8, P % 8".
                        long StokVergiID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE KDV_PAREKENDE=" + StokKDV.ToString() + " AND KDV_TOPTAN=" + StokKDV.ToString(), -1, ErpProgram.dbInfo);
                        if (StokVergiID == -1)
                        {
                            StokVergi SV = new StokVergi();
                            StokVergiID = SV.StokVergiEkle("Vergi Oran T %" + StokKDV.ToString() + ", P % " + StokKDV.ToString(), StokKDV, StokKDV, 0, 1);
                        }
                        long OTV_ORAN = 0;
                        StokERPID = DataLayer.SQLSequences("STOK", ErpProgram.dbInfo);
                        string STKsql = "INSERT INTO STOK ([ID],[KOD],[STOK_GRUP],[AD],[STOK_CINSI],[STOK_VERGI],[KARMARJI],[OTV_ORAN],[OTV_TUTAR],[TEVKIF],[ISKONTO],[ISKONTO_TUTAR],[PRIM],[PUAN],[PUAN_YUZDE],[RAF_OMRU],[GARANTI_SURESI],[SERINO_ZORUNLU],[SON_ALIS_FIYAT],[SON_ALIS_TARIHI],[YAZICI],[YAZICI_2],[YAZICI_3],[AKTIF],[KISAYOL],[WEBDEYAYINLANIRMI],[STOK_MARKA],[STOK_OTV_LISTE],[STOK_TEVKIF_LESTE],[unboundWECART_ID],[SIRA],[PROMASYON_DISI],[STOK_BEDEN_GRUBU],[PISIRME_SURESI],[KALORI],[SON_DOVIZ_FIYAT],[SON_DOVIZ],[SON_KUR],[POSTA_TUTAR_SUREDEN_HESAPLANIR],[PARTINO_ZORUNLU],[MARS],[RESIM_POSTA_GOZUKURMU],[RENK],[FRANCHISEE_KULLANIR],[ISKONTO_ALIS],[CARI],[STOK_OZEL_KOD_1],[STOK_OZEL_KOD_2],[STOK_OZEL_KOD_3],[STOK_OZEL_KOD_4],[STOK_OZEL_KOD_5],[STOK_OZEL_KOD_6],[STOK_OZEL_KOD_7],[STOK_OZEL_KOD_8],[STOK_OZEL_KOD_9],[IKRAM_EDILEMEZ],[SICAK_ALIS_URUNU],[GARSONIYE]) VALUES " +
                            " (" + StokERPID.ToString() + ",'"+Tirnak(StokKodu.Trim())+"'," + StokGrupID.ToString() + ",'" + Tirnak(StokAdi.Trim()) + "'," + StokCinsi.ToString() + "," + StokVergiID.ToString() + "," + DataLayer.RakamSQL(StokKar) + ",0,0,0,'" + Tirnak(StokIndirim) + "',0," + DataLayer.RakamSQL(OTV_ORAN) + "," + DataLayer.RakamSQL(StokPuan) + ",0,0,0,0," + DataLayer.RakamSQL(BarkodAlis) + ",NULL,0,0,0,1,0,1,NULL,NULL,NULL,0,0,NULL,NULL,NULL,NULL,0,1,0,0,0,0,0,'',NULL,'',0,NULL,NULL,NULL,NULL,NULL,0,0,0,0,0,0,0)";
                        
                        // If the card insert fails, continue skips the unit, barcode and prices
                        // for this row.
                        if(!DataLayer.SQLCalistir(STKsql, ErpProgram.dbInfo))
                        {
                            KayitHatali++;
                            StokERPID = -1;
                            TX.Text += "Stok Eklenemedi \r\n " + DataLayer.HataMesaj.ToString() + "\r\n";
                            continue;
                        }
                        else { KayitEklenen++; }

                    }else {
                            KayitTekrar++;
                        }
                    // Counts the links this card already has. When there are none, the new link is
                    // the card's first unit and gets a multiplier of 1 whatever the source says;
                    // for example, a first row with multiplier 12 is stored as 1.
                    long StokStokBirimID = DataLayer.SQLInt64("SELECT COUNT(ID) FROM STOK_STOK_BIRIM WHERE STOK=" + StokERPID.ToString(),0, ErpProgram.dbInfo);
                    // An existing link for this unit is reused, and its ID is what the barcode and
                    // prices below attach to.
                    long StokStokBirimIDSim = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK_BIRIM=" + StokBirimID.ToString() + " AND STOK=" + StokERPID.ToString(), -1, ErpProgram.dbInfo);
                    if (StokStokBirimIDSim == -1)
                    {
                        decimal ErpCarpan = StokBirimCarpan;
                        if (StokStokBirimID == 0) ErpCarpan = 1;

                        StokStokBirimIDSim = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);
                        StokBirimID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE UPPER(AD)='" + Tirnak(StokBirimAdi) + "'", -1, ErpProgram.dbInfo);
                        // Every new link is written with both its default flag and its
                        // default-packaging flag set to 1.
                        string BRKsql = "INSERT INTO STOK_STOK_BIRIM (ID,STOK,STOK_BIRIM,CARPAN,VARSAYILAN,AGIRLIK,HACIM,EN,BOY,YUKSEKLIK,VARSAYILAN_AMBALAJ) VALUES ";
                        BRKsql += "(" + StokStokBirimIDSim.ToString() + "," + StokERPID .ToString()+ "," + StokBirimID + "," + DataLayer.RakamSQL(ErpCarpan) + ",1,0,0,0,0,0,1)";
                        if (!DataLayer.SQLCalistir(BRKsql, ErpProgram.dbInfo))
                        {
                            KayitHatali++;
                            StokStokBirimIDSim = -1;
                            TX.Text += "Birim Eklenemedi \r\n " + DataLayer.HataMesaj.ToString() + "\r\n";
                            // If the unit link fails, the barcode and prices for this row are
                            // skipped, since they would have nothing to attach to.
                            continue;
                        }
                    }


                    // An empty barcode is skipped. A barcode found anywhere in the target, on any
                    // stock, is not added again, and a failed insert is logged but not counted.
                    if (Barkod != "")
                    {
                        long BarkodKontrol = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD WHERE BARKOD='" + Tirnak(Barkod.Trim()) + "'", 0, ErpProgram.dbInfo);

                        if (BarkodKontrol == 0)
                        {
                            BarkodKontrol = DataLayer.SQLSequences("STOK_BARKOD", ErpProgram.dbInfo);
                            string BRK = "INSERT INTO STOK_BARKOD ([ID],[STOK_STOK_BIRIM],[BARKOD],[IC_BARKOD],[STOK_RENK],[STOK_BEDEN],[STOK_DROP],[MIKTAR],[unboundFIS_SEZON],[KISAYOL],[TERAZI_SIRA_NO],[STOK_BARKOD_GRUP],[AKTIF],[AD],[unboundPOS_SIRA]) VALUES ";
                            BRK += "(" + BarkodKontrol.ToString() + "," + StokStokBirimIDSim.ToString() + ",'" + Tirnak(Barkod) + "','',0,0,0,0,NULL,1,0,0,1,'',1)";
                            if (!DataLayer.SQLCalistir(BRK, ErpProgram.dbInfo))
                            {
                                BarkodKontrol = 0;
                                TX.Text += "Barkod Eklenemedi \r\n " + DataLayer.HataMesaj.ToString()+"\r\n";
                            }
                        }
                    }

                    // Only positive prices are stored. The first price goes under the fixed name
                    // "Parekende" and the other four under the source's names.
                    if (Fiyat1 > 0)
                    {
                        FiyatEkle(StokStokBirimIDSim, Fiyat1, "Parekende");
                    }
                    if (Fiyat2 > 0)
                    {
                        FiyatEkle(StokStokBirimIDSim, Fiyat2, FiyatAd2);
                    }
                    if (Fiyat3 > 0)
                    {
                        FiyatEkle(StokStokBirimIDSim, Fiyat3, FiyatAd3);
                    }
                    if (Fiyat4 > 0)
                    {
                        FiyatEkle(StokStokBirimIDSim, Fiyat4, FiyatAd4);
                    }
                    if (Fiyat5 > 0)
                    {
                        FiyatEkle(StokStokBirimIDSim, Fiyat5, FiyatAd5);
                    }

                }

                PBar.Value = 0;
                BTX.Text = "Stok Kartları Aktarıldı..!";

                TX.Text += OzetSkor();
            }

        }

        /// <summary>
        /// Adds one price for a unit link under the named price list, unless a price for that link
        /// and name already exists; an existing price is left unchanged.
        /// </summary>
        void FiyatEkle(long StokStokBirimId,decimal Fiyat,string FiyatAd)
        {
            // TBFiyatAd holds target rows at this point because Aktar_StokKart reloaded it, so the
            // ID found is a target price-name ID.
            long FiyatAdID = DataLayer.IdBulDataTable(TBFiyatAd,"AD='"+Tirnak(FiyatAd)+"'");

            long SireFiyatKontrol = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM_FIYAT WHERE STOK_STOK_BIRIM=" + StokStokBirimId.ToString() + " AND STOK_FIYAT_AD=" + FiyatAdID.ToString(), -1, ErpProgram.dbInfo);
            if (SireFiyatKontrol == -1)
            {
                SireFiyatKontrol = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                string BRFsql = "INSERT INTO STOK_STOK_BIRIM_FIYAT ([ID],[STOK_STOK_BIRIM],[DOVIZ_AD],[STOK_FIYAT_AD],[FIYAT],[KDV_DAHILMI]) VALUES ";
                // Each price is written with currency ID 1 and the VAT-included flag set to 1.
                BRFsql += "(" + SireFiyatKontrol.ToString() + "," + StokStokBirimId.ToString() + ",1," + FiyatAdID.ToString() + "," + DataLayer.RakamSQL(Fiyat) + ",1)";
                if (!DataLayer.SQLCalistir(BRFsql, ErpProgram.dbInfo))
                {
                    // A failed price is logged but not counted in any of the step's counters.
                    TX.Text += "Fiyat Eklenemedi \r\n" + DataLayer.HataMesaj.ToString() + "\r\n";
                }
            }
        }

        /// <summary>
        /// Saves every source stock group into the target under its target parent, which is found
        /// by name, and leaves TBStokGrup holding the source rows.
        /// </summary>
        void Aktar_StokGrup()
        {
            TBStokGrup = new DataTable();
            // The self-join adds each group's parent name. Ordering by parent ID puts groups with
            // USTID 0 ahead of those that name a parent, so, given positive IDs, top-level names
            // are saved before any child looks its parent up.
            DataLayer.TabloDoldur(ref TBStokGrup, "SELECT G.*,COALESCE(G2.ADI,'') USTAD FROM STOKGRUP G LEFT JOIN STOKGRUP G2 ON G2.ID=G.USTID ORDER BY G.USTID,G.ID", Veritabani);
            if (TBStokGrup != null && TBStokGrup.Rows.Count > 0)
            {
                foreach (DataRow D in TBStokGrup.Rows)
                {
                    
                    string AdvanID = D["ID"].ToString();
                    string AdvanUSTID = D["USTID"].ToString();
                    string StokGrupAd = D["ADI"].ToString();
                    string SGYazici = D["YAZICI"].ToString();
                    string SGRenk = D["ZEMINRENGI"].ToString();
                    string SGMouseRenk = D["MOUSERENGI"].ToString();
                    string SGKisayol = D["KISAYOL"].ToString();
                    string SGGarsoniye = D["GARSONIYE"].ToString();
                    string SGSira = D["SIRA"].ToString();
                    string SGEnCok = D["ENCOK"].ToString();
                    string StokGrupUSTADI = D["USTAD"].ToString();

                         StokGrup SG = new StokGrup();
                        long USTGRUPID=0;
                        // The parent is matched by upper-cased name in the target, and 0 (no
                        // parent) is used when the source has no parent or the name is not found.
                        if (StokGrupUSTADI.Trim() != "") USTGRUPID = DataLayer.SQLInt64("SELECT * FROM STOK_GRUP WHERE UPPER(AD)='"+Tirnak(StokGrupUSTADI.Trim().ToUpper())+"'",0, ErpProgram.dbInfo);
                      
                        // Only the name and the parent come from the source; the other fields read
                        // above are not passed. A result above -1 is logged as added.
                        if (SG.StokGrupKaydet(StokGrupAd,USTGRUPID, 0, 0, 0, 0, false, 0, 0, 0, null, 0, true,0,0,0,0, "", true, false, false, 0, "", "", false, false) > -1)
                        {
                            TX.Text += "Stok Grup Eklendi [" + StokGrupAd + "] \r\n";
                           
                        }
                        else TX.Text += "Stok Grup Eklenemedi \r\n" + DataLayer.HataMesaj.ToString() + "\r\n";
                          
                }
                
            }
        }

      
        /// <summary>
        /// Passes each source unit name, trimmed, and its multiplier (1 when unparsable) to
        /// StokBirim.StokBirimEkle, ignoring what it returns.
        /// </summary>
        void Aktar_BirimAd()
        {
            DataTable TBBirimAd = new DataTable();
            DataLayer.TabloDoldur(ref TBBirimAd, "SELECT * FROM BIRIM",Veritabani);
            if (TBBirimAd != null && TBBirimAd.Rows.Count > 0)
            {
     
                foreach (DataRow D in TBBirimAd.Rows)
                {
                    string Ad = D["ADI"].ToString().Trim();
                    decimal Carpan;
                    if (!decimal.TryParse(D["CARPAN"].ToString(), out Carpan)) Carpan = 1;
                   
                    StokBirim SB = new StokBirim();
                    SB.StokBirimEkle(Ad, Carpan,true, 0, 0,0, false);
                }
            }
            
        }

        /// <summary>
        /// Saves each source price-list name to the target and leaves TBFiyatAd holding the source
        /// rows until a later step resets it.
        /// </summary>
        void Aktar_FiyatAd()
        {
            TBFiyatAd = new DataTable();
            DataLayer.TabloDoldur(ref TBFiyatAd, "SELECT * FROM FIYATADLARI", Veritabani);
            if (TBFiyatAd != null && TBFiyatAd.Rows.Count > 0)
            {
                PBar.Maximum = TBFiyatAd.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                StokFiyatAd SFA = new StokFiyatAd();
                foreach (DataRow D in TBFiyatAd.Rows)
                {
                    // One log line is written for each name whose save returns an ID above 0.
                    if(SFA.FiyatAdKaydet(D["AD"].ToString(), true) > 0)
                    {
                        TX.Text += "Fiyat Adları Ekleniyor.\r\n";
                    }
                    
                }
            }
        }

        /// <summary>
        /// An empty district becomes the city's centre: "ANKARA" with "" looks up "ANKARA MERKEZ".
        /// When no row matches, 82 comes back as the fallback.
        /// </summary>
        long IlceIdBul(string Sehir, string Ilce)
        {
            if (Ilce == "") Ilce = Sehir + " MERKEZ";
            long IlceID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM RP_ILILCE WHERE SEHIR='" + Tirnak(Sehir) + "' AND ILCE='" + Tirnak(Ilce) + "'", 82, ErpProgram.dbInfo);
            return IlceID;
        }

        /// <summary>
        /// Creates a target customer card, its address and, when there is data for it, a
        /// loyalty-card row for each source customer of type 1 or 2 that the target does not yet
        /// have.
        /// </summary>
        void Aktar_CariKart()
        {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX) ) return;
            
            // Reloaded from the target so that the source's price-list name maps to a target
            // price-list ID.
            TBFiyatAd.Reset();
            DataLayer.TabloDoldur(ref TBFiyatAd, "SELECT * FROM STOK_FIYAT_AD", ErpProgram.dbInfo);

            string SQLSTK = "SELECT C.ID,C.TURU,C.ADI,COALESCE(C.ADRES,'') ADRES ,IL.ADI IL,ILC.ADI ILCE,C.VERGIDAIRE,C.VERGINO,C.TELEFONCEP,C.TELEFONEV,C.TELEFONIS,C.EMAIL,C.LIMIT,C.DOGUMTARIHI,C.EVLILIKTARIHI,C.MUSTERIKARTNO,C.INDIRIM,C.LOKASYONID,C.SIFRESI,FA.AD FIYAT_AD,C.RAPOR";
            // The IL table is joined twice, once for the province and once for the district, so
            // that both arrive as names; FIYATADLARI supplies the price-list name.
            SQLSTK += ", C.IPTAL,C.SATIRIPTAL,C.FIYATDEGISTIRME,C.PERSEONELODEMESI,C.ESKIFISTEDEGISIKLIK,C.GARSONMU,C.SUBE,C.HESAPNO,C.IBAN,C.STOK,C.KART,C.IKRAM FROM CARI C LEFT JOIN IL ON IL.ID = C.IL LEFT JOIN IL ILC ON ILC.ID = C.ILCE LEFT JOIN FIYATADLARI FA ON FA.ID=C.FIYATNO WHERE C.TURU IN (1,2)";
            DataTable TBCari = new DataTable();
            DataLayer.TabloDoldur(ref TBCari, SQLSTK, Veritabani);
            if (TBCari != null && TBCari.Rows.Count > 0)
            {
                KayitToplam = TBCari.Rows.Count;
                PBar.Maximum = TBCari.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow D in TBCari.Rows)
                {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;
            
                    PBar.Value ++;
                    string AdvanID = D["ID"].ToString();
                    
                    string CariKODU = "ADV-" + AdvanID.PadLeft(8, '0');
                    string Cariunvan = D["ADI"].ToString();
                    // Each source customer is logged before the existence check, so repeats appear
                    // in the log as well.
                    TX.Text += "Cari : [" + CariKODU + "] " + Cariunvan+"\r\n";
                    // An existing code counts as a repeat and nothing about that customer is
                    // changed.
                    long ERPCARIID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + Tirnak(CariKODU) + "'", -1, ErpProgram.dbInfo);
                    if (ERPCARIID == -1)
                    {
                        string Turu = D["TURU"].ToString();
                        string Adres = D["Adres"].ToString();
                        string Il = D["IL"].ToString();
                        string Ilce = D["ILCE"].ToString();
                        string VergiDaire = D["VERGIDAIRE"].ToString();
                        string VergiNo = D["VERGINO"].ToString();
                        string Cep = TelefonFormat(D["TELEFONCEP"].ToString());
                        string EV = TelefonFormat(D["TELEFONEV"].ToString());
                        string IS = TelefonFormat(D["TELEFONIS"].ToString());
                        string EMAIL = D["EMAIL"].ToString();
                        decimal LIMIT;
                        if (!decimal.TryParse(D["LIMIT"].ToString(),out LIMIT)) LIMIT = 0;
                        DateTime DOGUM;
                        // DateTime.MinValue marks a missing or unparsable date; the loyalty-card
                        // code below tests against it.
                        if (!DateTime.TryParse(D["DOGUMTARIHI"].ToString(), out DOGUM)) DOGUM = DateTime.MinValue;
                        DateTime EVLILIK;
                        if (!DateTime.TryParse(D["EVLILIKTARIHI"].ToString(), out EVLILIK)) EVLILIK = DateTime.MinValue;
                        string MUSTERIKARTNO = D["MUSTERIKARTNO"].ToString();
                        long INDIRIM;
                        if (!long.TryParse(D["INDIRIM"].ToString(), out INDIRIM)) INDIRIM = 0;
                        long LOKASYONID;
                        if (!long.TryParse(D["LOKASYONID"].ToString(), out LOKASYONID)) LOKASYONID = 0;
                        string SIFRE = D["SIFRESI"].ToString();
                        string FIYAT_AD = D["FIYAT_AD"].ToString();
                        bool RAPOR;
                        if (!bool.TryParse(D["RAPOR"].ToString(),out RAPOR)) RAPOR = false;
                        bool IPTAL;
                        if (!bool.TryParse(D["IPTAL"].ToString(),out IPTAL)) IPTAL = false;
                        bool SATIRIPTAL;
                        if (!bool.TryParse(D["SATIRIPTAL"].ToString(),out SATIRIPTAL)) SATIRIPTAL = false;
                        bool FIYATDEGISTIR;
                        if (!bool.TryParse(D["FIYATDEGISTIRME"].ToString(),out FIYATDEGISTIR)) FIYATDEGISTIR = false;
                        bool PERSEONELODEMESI;
                        if (!bool.TryParse(D["PERSEONELODEMESI"].ToString(),out PERSEONELODEMESI)) PERSEONELODEMESI = false;
                        bool ESKIFISTEDEGISIKLIK;
                        if (!bool.TryParse(D["ESKIFISTEDEGISIKLIK"].ToString(),out ESKIFISTEDEGISIKLIK)) ESKIFISTEDEGISIKLIK = false;
                        bool GARSONMU;
                        if (!bool.TryParse(D["GARSONMU"].ToString(),out GARSONMU)) GARSONMU = false;
                        bool STOK;
                        if (!bool.TryParse(D["STOK"].ToString(),out STOK)) STOK = false;
                        bool KART;
                        if (!bool.TryParse(D["KART"].ToString(),out KART)) KART = false;
                        bool IKRAM;
                        if (!bool.TryParse(D["IKRAM"].ToString(),out IKRAM)) IKRAM = false;
                        string SUBE = D["SUBE"].ToString();
                        string HESAPNO = D["HESAPNO"].ToString();
                        string IBAN = D["IBAN"].ToString();

                        // The ID is reserved from the sequence before the insert and is reused as
                        // the CARI value for the address and loyalty rows.
                        ERPCARIID = DataLayer.SQLSequences("CARI", ErpProgram.dbInfo);
                        long CARITURU = 1;
                        if (Turu == "1") CARITURU = 1;
                        if (Turu == "2") CARITURU = 2;

                        // When the price-list name is not found among the target names, the fixed
                        // ID 1016 is used.
                        long CariFiyatAd = DataLayer.IdBulDataTable(TBFiyatAd, "AD='" + Tirnak(FIYAT_AD) + "'");
                        if (CariFiyatAd == -1) CariFiyatAd = 1016;
                        string VergiDaireNoSirket = "";
                        string VergiDaireNoSahis = "";
                        // An 11-character number goes to KIMLIK_NO and anything else to
                        // VERGI_NUMARASI; for example, "12345678901" is stored as an identity
                        // number.
                        if (VergiNo.Trim().Length == 11)
                        {
                            VergiDaireNoSahis = VergiNo;
                        }
                        else { VergiDaireNoSirket = VergiNo; }
                        string CARISQL = " INSERT INTO CARI (ID,CARI_TUR,KOD,AD,CARI_GRUP,USTID,ISKONTO,VADE,VADE_SECENEKLERI,VADE_FARKI,RISK,RISK_DAVRANISI,STOK_FIYAT_AD,VERGI_NUMARASI,KIMLIK_NO,VERGI_DAIRESI,WEB,EMAIL,ALIS_YAPILIR,SATIS_YAPILIR,ODEME_YAPILIR,IADE_ALINIR,IADE_VERILIR,SIPARIS_ZORUNLU,DOVIZ_AD,CARI_TAKIP_SEKLI,TAKSIT_GUNU,TAKSIT_KESIM_GUNU,TAKSIT_SAYISI,AKTIF,TICARI_SICILNO,MERSIS_NO,unboundWECART_ID,AYLIK_SATIS_LIMITI,GUNLUK_SATIS_LIMITI,TARIH,TEMSILCI,POS_EKRANIDA_GOZUKUR,FRANCHISEE_MERKEZ,FRANCHISEE_CARI,FRANCHISEE_SATIS_FIYATI,FRANCHISEE_PAKET_SATIS_FIYATI,FRANCHISEE_SIPARIS_LOASYONU,TAHSILAT_CARISI,ISKONTO_ALIS,AIDAT,E_FATURA_TIPI,EK_AD,VERGI_MUAFIYETI,TEVKIF,CARI_OZEL_KOD_1,CARI_OZEL_KOD_2,CARI_OZEL_KOD_3,CARI_OZEL_KOD_4,CARI_OZEL_KOD_5,NAKLIYE_ODEME_TIPI,URUN_PROMASYONUNDAN_YARALANIR,TOPLAM_PROMASYONLARINDAN_YARALANIR,DOVIZ_KUR_SECIMI,TAKSITLI_SATIS_CARISI,MAX_TAKSIT_SAYISI,PESINAT_YUZDESI,CARI_POS_FIS_NOTU,TAPDK) VALUES ";
                        CARISQL += "(" + ERPCARIID.ToString() + "," + CARITURU.ToString() + ",'" + Tirnak(CariKODU) + "','" + Tirnak(Cariunvan) + "',75895,0," + INDIRIM.ToString() + ",0,17,0," + DataLayer.RakamSQL(LIMIT) + ",3," + CariFiyatAd.ToString() + ",'" + Tirnak(VergiDaireNoSirket) + "','" + Tirnak(VergiDaireNoSahis) + "','" + Tirnak(VergiDaire) + "',null,'" + Tirnak(EMAIL) + "',1,1,1,1,1,0,1,1,0,0,1,1,'','',0,0,0,GETDATE(),0,1,1,1,0,0,75919,0,'',0,1,'',0,0,null,null,null,null,null,0,0,0,2,0,10,10,null,null)";
                        
                        // The address is written only after the card insert succeeds, because it
                        // refers to the new card's ID.
                        if (DataLayer.SQLCalistir(CARISQL, ErpProgram.dbInfo))
                        {
                            long CariIL = IlceIdBul(Il, Ilce);
                            long AdresID = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);
                            // An empty address is replaced by placeholder text so the address row
                            // always has an ADRES value.
                            if (Adres.Trim() == "") Adres = "Adres Giriniz";
                            string ADRESSQL = "INSERT INTO CARI_ADRES ([ID],[CARI],[AD],[ADRES],[ILILCE],[POSTA_KODU],[YETKILI],[ENLEM],[BOYLAM],[GUN],[TELEFON],[TELEFON_CEP],[VARSAYILAN],[ALIAS],[FAX],[EMAIL],[ULKE],[ACIKLAMA]) VALUES ";
                            // The work phone goes to TELEFON, the mobile to TELEFON_CEP and the
                            // home phone to the FAX column.
                            ADRESSQL += "(" + AdresID.ToString() + "," + ERPCARIID.ToString() + ",'İş','" + Tirnak(Adres) + "'," + CariIL.ToString() + ",null,null,'','',1,'" + Tirnak(IS) + "','" + Tirnak(Cep) + "',1,null,'" + Tirnak(EV) + "','" + Tirnak(EMAIL) + "',0,null)";
                            // A customer is counted as added only when both the card and its
                            // address were written.
                            if (DataLayer.SQLCalistir(ADRESSQL, ErpProgram.dbInfo))
                            {
                                KayitEklenen++;
                                BTX.Text = "Cari Kart Eklendi [" + CARITURU.ToString() + "] [ " + PBar.Value + " > " + PBar.Maximum + " ] \r\n" + Cariunvan;
                            }
                            else
                            {
                                KayitHatali++;
                                TX.Text += DataLayer.HataMesaj.ToString() + "\r\n";
                            }

                        }
                        else
                        {
                            KayitHatali++;
                            TX.Text += DataLayer.HataMesaj.ToString() + "\r\n";
                            // -1 marks the failed card so the loyalty block below is skipped; a
                            // card whose address alone failed still gets its loyalty row.
                            ERPCARIID = -1;
                        }

                        // A customer whose insert failed gets no loyalty card row.
                        if (ERPCARIID > -1)
                        {
                            // Any one of the three is enough. The non-short-circuit | evaluates
                            // all three, which gives the same result here.
                            if (MUSTERIKARTNO != "" | EVLILIK > DateTime.MinValue | DOGUM > DateTime.MinValue)
                            {
                                long MusteriKartId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_PERAKENDE WHERE CARI=" + ERPCARIID.ToString(), -1, ErpProgram.dbInfo);
                                if (MusteriKartId == -1)
                                {
                                    string EVSQL = "null";
                                    string DOGUMSQL = "null";
                                    // Dates are written as 'yyyy-MM-dd' literals, and a missing
                                    // date stays SQL null.
                                    if (EVLILIK > DateTime.MinValue) EVSQL = "'" + EVLILIK.ToString("yyyy-MM-dd") + "'";
                                    if (DOGUM > DateTime.MinValue) DOGUMSQL = "'" + DOGUM.ToString("yyyy-MM-dd") + "'";
                                    MusteriKartId = DataLayer.SQLSequences("CARI_PERAKENDE", ErpProgram.dbInfo);
                                    string PERSQL = "INSERT INTO CARI_PERAKENDE (ID,CARI,KARTNO,DOGUMGUNU,EVLILIKGUNU) VALUES ";
                                    PERSQL += "(" + MusteriKartId.ToString() + "," + ERPCARIID.ToString() + ",'" + Tirnak(MUSTERIKARTNO) + "'," + DOGUMSQL + "," + EVSQL + ")";
                                    // The result is not checked, so a failed loyalty row leaves no
                                    // trace in the counters or the log.
                                    DataLayer.SQLCalistir(PERSQL, ErpProgram.dbInfo);

                                }

                            }
                        }

                        // This loop never calls DoEvents, so Refresh is what repaints the status
                        // button for each row.
                        BTX.Refresh();
                    }// ERP DE KAYDI VAR
                    else
                    {
                        KayitTekrar++;
                        // The status shows the total source rows and the running repeat count, for
                        // example "250 > 17", followed by the name.
                        BTX.Text = "" + TBCari.Rows.Count + " > " + KayitTekrar + "\r\n" + Cariunvan;
                        BTX.Refresh();
                    }

                }//BITTI
                BTX.Text = "Cari Kart Aktarımı Tamam ..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
            }

        }

        /// <summary>
        /// Returns phone text of at most 14 characters. "(532) 123-45-67" has a dash at index 12,
        /// so it becomes "(532) 123-4567": the first 12 characters plus the two characters after
        /// that dash.
        /// </summary>
        string TelefonFormat(string Telefon)
        {
            if (Telefon == "") return "";
            // The empty input mask is treated as no number.
            if (Telefon == "(   )    -  -") return "";
            if (Telefon.Length > 14 && Telefon.Substring(12, 1) == "-")
            {
                return Telefon.Substring(0, 12) + Telefon.Substring(13, 2);
            }
            else if (Telefon.Length <= 14) { return Telefon; }
            // Text longer than 14 characters without a dash at index 12 is dropped, which yields
            // an empty phone.
            return "";
        }
       
        /// <summary>
        /// Opens the connection dialog seeded with the current source, and on save adopts its
        /// result and marks the source as chosen.
        /// </summary>
        private void VeriTabanDegis(object sender, EventArgs e)
        {
            Button VT = (Button)VtObje;
            FDBInfo DB = new FDBInfo();
            // The current settings travel to the dialog in Tag, and the edited settings come back
            // the same way.
            DB.Tag = Veritabani;
            DB.Text = "Advan Veritabanı";
            DB.ShowDialog();
            DatabaseInfo GecisiciDbinfo = new DatabaseInfo();
            // A save is detected by the dialog's Text reading "Kaydet" together with a non-null
            // Tag.
            if (DB.Text == "Kaydet" && DB.Tag!=null)
            { 
                Veritabani = (DatabaseInfo)DB.Tag;
               
                DB.Dispose();
                VT.BackColor = System.Drawing.Color.MediumAquamarine;

                VT.Text = "Advan Veritabanı\r\nServer : " + Veritabani.Host + " | DataBase : " + Veritabani.DataCatalog + "\r\nDeğiştirmek İçin Tıklayınız";
                VtSecildi = true;
            }
            else
            {
                // On cancel the previous Veritabani is kept, but VtSecildi goes false, so a source
                // has to be chosen again before a copy can start.
                DB.Dispose();
                VT.Text = "Advan Veritabanı Seçmek İçin tıklayınız";
                VT.BackColor = System.Drawing.Color.LightPink;
                VtSecildi = false;
            }
           
           
        }

        /// <summary>
        /// Parametre kontrolleri ile paneli dolduruyor
        /// </summary>
        /// <param name="PNL">Parametreyi doldurmak için kullanılan panel</param>
        public void Goster(ref Panel PNL)
        {

            // Stacks the controls in list order at x=10, each 20 pixels narrower than the panel,
            // starting at y=6 with a 2-pixel gap between them. For example, a 50-pixel button at
            // y=6 puts the next control at y=58.
            int LocY = 6;
            foreach (Control C in Parametreler)
            {
                C.Width = (PNL.Width) - 20;
                C.Location = new System.Drawing.Point(10, LocY);
                PNL.Controls.Add(C);
                LocY = LocY + C.Height + 2;
            }
        }

    }
}
