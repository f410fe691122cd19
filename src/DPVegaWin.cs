/*
 * Copies master data and opening balances from a chosen source SQL Server database of another
 * accounting program into the target database (ErpProgram.dbInfo). It covers cari cards and
 * balances, instalments, stock cards with units, barcodes, prices, pictures and quantities, bank
 * cards and balances, cheques and notes, and production recipes. The setup method builds the
 * parameter controls, and choosing the source database loads the firm/period list. Picking a
 * firm/period sets the table-name prefixes that every source query is built from. The start
 * handler runs one Aktar_ method per checked box, in panel order; each reads source rows through
 * DataLayer, finds or creates target rows by code, updates the shared added/repeat/failed
 * counters, and reports through the log box, progress bar and start button text. Lookup tables and
 * hashtables filled by earlier steps are shared with later steps of the same run.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    /// Keeps the controls it builds as fields so the transfer methods can read the user's choices
    /// at run time. The counters KayitToplam, KayitEklenen, KayitTekrar and KayitHatali come from
    /// the base class and are reset for each checkbox before its step runs.
    /// </summary>
    class DPVegaWin : DigerProgram
    {
        /// <summary>
        /// Set only by the database dialog handler, when the user saved a connection. While it is
        /// false the start handler refuses to run and the firm list is not loaded.
        /// </summary>
        bool VtSecildi = false;
        /// <summary>
        /// Firm and period rows bound to the firm combo. The firm change handler searches this
        /// table by FD_ONEK to fill the two prefixes. It is null while no source database is
        /// chosen.
        /// </summary>
        DataTable TBVegaFirma;
        /// <summary>
        /// Target currency table, loaded by the first method that needs it and then kept. Source
        /// currency texts are matched against its AD column, and most callers fall back to ID 1
        /// when nothing matches.
        /// </summary>
        DataTable TBDovizAd = new DataTable();
        /// <summary>
        /// Target bank rows, loaded once by the cheque steps. It is not reloaded after BankaEkle
        /// adds a bank, so a later cheque of the same new bank calls BankaEkle again; that call
        /// returns the existing bank's ID.
        /// </summary>
        DataTable TBBankalar = new DataTable();
        /// <summary>
        /// Target stock groups. The group step reloads this table at its end, and the stock card
        /// step reloads it again; card rows look their group up here by name.
        /// </summary>
        DataTable TBStokGrup = new DataTable();
        /// <summary>
        /// Target unit rows, cleared and reloaded at the start of the stock card step. Units
        /// created during that step are not added to this table.
        /// </summary>
        DataTable TBBirimler = new DataTable();
        /// <summary>
        /// Target tax rows, reloaded at the start of the stock card step. Stock rows find their tax
        /// here through KASA_DEPARTMAN_NO.
        /// </summary>
        DataTable TBStokVergi = new DataTable();
        /// <summary>
        /// Log box. Every step appends lines here, and each finished transfer appends the counters'
        /// summary from OzetSkor.
        /// </summary>
        TextBox TX;
        /// <summary>
        /// Progress bar. Each transfer sets Maximum to its row count, steps Value per row in most
        /// loops and puts it back to 0 at the end.
        /// </summary>
        ToolStripProgressBar PBar;
        /// <summary>
        /// BTX is the start button and VTX the source-database button. Both are disabled during a
        /// run so neither can be clicked again, and BTX's text doubles as the per-row progress
        /// line.
        /// </summary>
        Button BTX, VTX;
        /// <summary>
        /// Holds the transfer checkboxes. The order of its Controls is the order in which the start
        /// handler runs the transfers.
        /// </summary>
        FlowLayoutPanel FLP;
        /// <summary>
        /// Checkboxes that the transfer methods read directly, besides the start loop.
        /// </summary>
        CheckBox cSeriNoAktarma, cTaksitAktarShopStar, cTaksitAktarWinShop, cCekSenetBakiyeVerme;
        CheckBox cPasifStoklarAktar;
        /// <summary>
        /// Source firm prefix. Firm-level tables are read as FirmaOnEk + table name. Example: firm
        /// IND 12 gives F0012, so stocks come from F0012TBLSTOKLAR.
        /// </summary>
        string FirmaOnEk;
        /// <summary>
        /// Source period prefix, placed after the firm prefix for period tables. Example: period
        /// IND 3 gives D0003, so cari movements are read from F0012D0003TBLCARIHAREKETLERI.
        /// </summary>
        string DonemOnEk;
        /// <summary>
        /// Source column names KOD1 to KOD10, picked through the group, brand and origin combos.
        /// Each name is "KOD" plus the selected index plus one; the group step sets the first, the
        /// stock card step the other two.
        /// </summary>
        string StokGrupKolon,StokMarkaKolon,StokMenseiKolon;
        /// <summary>
        /// Set true by the group step only when the source returned at least one group value.
        /// Without it the stock card step stops at once. The start handler resets it on every run.
        /// </summary>
        bool StokGrupAktarildi = false;
        /// <summary>
        /// Setting combos. The firm combo is data-bound; the four KOD combos and the two scale flag
        /// combos are filled with fixed entries when the firm list loads.
        /// </summary>
        ComboBox CBFirma,CBStokGrup,CBMarka,CMMensei,CMTeraziGram,CMTeraziAdet;
        /// <summary>
        /// Color name lookup, refilled by the color step. BarkodEkle reads it by trimmed color
        /// text.
        /// </summary>
        Hashtable HTRenk = new Hashtable();
        /// <summary>
        /// Size lookup, refilled by the size step and read by BarkodEkle by trimmed size text.
        /// </summary>
        Hashtable HTBeden = new Hashtable();
        /// <summary>
        /// Location lookup keyed by upper-cased depot name, refilled by the depot step. The
        /// quantity step skips rows whose depot is not in it.
        /// </summary>
        Hashtable HTLokasyon = new Hashtable();


        /// <summary>
        /// Uses its own text box and progress bar. Goster does not place these on the panel.
        /// </summary>
        public DPVegaWin()
        {
            TX = new TextBox();
            PBar = new ToolStripProgressBar();
            VegaWinBaslat();
        }

        /// <summary>
        /// Writes log and progress into the caller's text box and progress bar, so both show where
        /// the caller placed them.
        /// </summary>
        public DPVegaWin(ref TextBox TXT, ref ToolStripProgressBar progressBar)
        {
            TX = TXT;
            PBar = progressBar;
            VegaWinBaslat();
        }

        /// <summary>
        /// Builds every control and adds them to Parametreler in display order. That order is: the
        /// database button, the six combos, the checkbox panel, then the start button. Goster lays
        /// the controls out from that list, so the order of the Parametreler.Add calls is the
        /// screen order.
        /// </summary>
        void VegaWinBaslat()
        {
            ProgramAdi = "VegaWin";
            // The source connection starts as an empty SQL Server description until the dialog
            // replaces it.
            Veritabani = new DatabaseInfo();
            Veritabani.DatabaseType = DatabaseInfo.databasetype.MsSQL;
            Button VTB = new Button();
            VTB.Name = "LBVeritabani";
            VTB.Text = ProgramAdi + " Veritabanı Seçmek İçin tıklayınız"; VTB.Size = new System.Drawing.Size(50, 50);
            // Clicking opens the connection dialog. Pink marks "no database chosen"; the dialog
            // handler switches the color after a save.
            VTB.BackColor = System.Drawing.Color.LightPink; VTB.Click += new EventHandler(VeriTabanDegis);
            VTB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // The same button is kept as the base-class VtObje and as VTX. The dialog handler
            // recolors it through VtObje, and the start handler disables it through VTX.
            VtObje = VTB; VTX = VTB;
            CBFirma = new ComboBox();
            CBFirma.Name = "CBFirma";
            CBFirma.Text = "Firma ve Dönem Seçiniz";
            // Drop-down list only, so the value always comes from the bound firm table.
            CBFirma.DropDownStyle = ComboBoxStyle.DropDownList;
            // Sets the table prefixes. Binding a DataSource also raises this event, which the
            // handler guards against.
            CBFirma.SelectedIndexChanged += new EventHandler(VegaFirmaDegis);
            CBStokGrup = new ComboBox();
            CBStokGrup.Name = "CBStokGrup";
            CBStokGrup.Text = "Stok Grubu Tipi";
            CBMarka = new ComboBox();
            CBMarka.Name = "CBStokMarka";
            CBMarka.Text = "Stok Marka";

            CMMensei = new ComboBox();
            CMMensei.Name = "CMMensei";
            CMMensei.Text = "Ükle Kodları Menşei";
            CMTeraziGram = new ComboBox();
            CMTeraziGram.Name = "CMTeraziGram";
            CMTeraziGram.Text = "Terazi Gramaj Bayrağı";
            // The two scale flag combos accept typing, so prefixes other than the listed ones can
            // be entered. MaxLength 2 is applied when the lists are filled.
            CMTeraziGram.DropDownStyle = ComboBoxStyle.DropDown;
            CMTeraziAdet = new ComboBox();
            CMTeraziAdet.Name = "CMTeraziAdet";
            CMTeraziAdet.Text = "Terazi Adet Bayrağı";
            CMTeraziAdet.DropDownStyle = ComboBoxStyle.DropDown;

            CheckBox CK_Personel = new CheckBox();
            CK_Personel.Name = "CK_Personel";
            CK_Personel.Text = "Personel Kartları";
            CK_Personel.Checked = false;
            CheckBox CK_CariKart = new CheckBox();
            CK_CariKart.Name = "CK_CariKart";
            CK_CariKart.Text = "Cari Kartlar";
            CK_CariKart.Checked = false;
            CheckBox CK_CariBakiye = new CheckBox();
            CK_CariBakiye.Name = "CK_CariBakiye";
            CK_CariBakiye.Text = "Cari Bakiyeler";
            CK_CariBakiye.Checked = false;
            CheckBox CK_TaksitleriAktarShopStar = new CheckBox();
            CK_TaksitleriAktarShopStar.Name = "CK_TaksitleriAktarShopStar";
            CK_TaksitleriAktarShopStar.Text = "Taksitler Aktarılsın ShopStar";
            CK_TaksitleriAktarShopStar.Checked = false;
            // Enter records which instalment box has focus, and CheckedChanged then keeps the two
            // boxes mutually exclusive.
            CK_TaksitleriAktarShopStar.Enter += TaksitCheckBoxGiris;
            CK_TaksitleriAktarShopStar.CheckedChanged += TaksitCheckBoxSec;
            // This reference is what the cari balance step reads to decide whether to write
            // instalments per balance row.
            cTaksitAktarShopStar = CK_TaksitleriAktarShopStar;

            CheckBox CK_TaksitleriAktarWinShop = new CheckBox();
            CK_TaksitleriAktarWinShop.Name = "CK_TaksitleriAktarWinShop";
            CK_TaksitleriAktarWinShop.Text = "Taksitler Aktarılsın WinShop";
            CK_TaksitleriAktarWinShop.Checked = false;
            CK_TaksitleriAktarWinShop.Enter += TaksitCheckBoxGiris;
            CK_TaksitleriAktarWinShop.CheckedChanged += TaksitCheckBoxSec;
            // Kept so the exclusivity handler can uncheck this box from the other one.
            cTaksitAktarWinShop = CK_TaksitleriAktarWinShop;

            CheckBox CK_StokKart = new CheckBox();
            CK_StokKart.Name = "CK_StokKart";
            CK_StokKart.Text = "Stok Kartları";
            CK_StokKart.Checked = false;
            CheckBox CK_StokResimleri = new CheckBox();
            CK_StokResimleri.Name = "CK_StokResimleri";
            CK_StokResimleri.Text = "Stok Resimleri";
            CK_StokResimleri.Checked = false;

            // Read by the stock card and quantity steps to drop their active-only filter. Its name
            // starts with CK_, so the start loop logs it as started when checked but runs nothing
            // for it.
            cPasifStoklarAktar = new CheckBox();
            cPasifStoklarAktar.Name = "CK_PasifStokAktar";
            cPasifStoklarAktar.Text = "Pasif Stoklar Aktarılsın";
            cPasifStoklarAktar.Checked = false;

            CheckBox CK_StokAdetleriArti = new CheckBox();
            CK_StokAdetleriArti.Name = "CK_StokAdetleriArti";
            CK_StokAdetleriArti.Text = "Stok Miktarları (Artılar)";
            CK_StokAdetleriArti.Checked = false;
            CheckBox CK_StokAdetleriEksi = new CheckBox();
            CK_StokAdetleriEksi.Name = "CK_StokAdetleriEksi";
            CK_StokAdetleriEksi.Text = "Stok Miktarları (Eksiler)";
            CK_StokAdetleriEksi.Checked = false;

            CheckBox CK_SeriNumara = new CheckBox();
            CK_SeriNumara.Name = "CK_SeriNumara";
            CK_SeriNumara.Text = "Seri Numaraları Aktarılsın";
            CK_SeriNumara.Checked = false;
            cSeriNoAktarma = CK_SeriNumara;

            CheckBox CK_BankaKart = new CheckBox();
            CK_BankaKart.Name = "CK_BankaKart";
            CK_BankaKart.Text = "Banka Kartları";
            CK_BankaKart.Checked = false;
            CheckBox CK_BankaBakiye = new CheckBox();
            CK_BankaBakiye.Name = "CK_BankaBakiye";
            CK_BankaBakiye.Text = "Banka Bakiyeleri";
            CK_BankaBakiye.Checked = false;

            CheckBox CK_AlinanCekler = new CheckBox();
            CK_AlinanCekler.Name = "CK_AlinanCekler";
            CK_AlinanCekler.Text = "Alınan Çekler";
            CK_AlinanCekler.Checked = false;
            CheckBox CK_VerilenCekler = new CheckBox();
            CK_VerilenCekler.Name = "CK_VerilenCekler";
            CK_VerilenCekler.Text = "Verilen Çekler";
            CK_VerilenCekler.Checked = false;
            CheckBox CK_AlinanSenetler = new CheckBox();
            CK_AlinanSenetler.Name = "CK_AlinanSenetler";
            CK_AlinanSenetler.Text = "Alınan Senetler";
            CK_AlinanSenetler.Checked = false;
            CheckBox CK_VerilenSenetler = new CheckBox();
            CK_VerilenSenetler.Name = "CK_VerilenSenetler";
            CK_VerilenSenetler.Text = "Verilen Senetler";
            CK_VerilenSenetler.Checked = false;

            CheckBox CK_Recete = new CheckBox();
            CK_Recete.Name = "CK_Recete";
            CK_Recete.Text = "Üretim Reçeteleri";
            CK_Recete.Checked = false;

            // Read after the cheque and note steps have written their rows. When checked, those
            // steps add closing rows against the transfer cost card.
            cCekSenetBakiyeVerme = new CheckBox();
            cCekSenetBakiyeVerme.Name = "CK_CekSenetBakiyeEtkilemesin";
            cCekSenetBakiyeVerme.Text = "Çek ve Senetler Bakiye Etkilemesin";
            cCekSenetBakiyeVerme.Checked = false;

            Button BAS = new Button();
            BAS.Text = "Aktarım Başlat";
            BAS.Name = "BASLAT";
            BAS.Height = 50;
            // The only entry point of a transfer run.
            BAS.Click += new EventHandler(VegaWinAktar);
            // Docked to the bottom, so the flow panel's bottom padding must leave room for it.
            BAS.Dock = DockStyle.Bottom;
            BTX = BAS;

            FLP = new FlowLayoutPanel();
            FLP.Dock = DockStyle.Fill;
            FLP.FlowDirection = FlowDirection.TopDown;
            FLP.AutoScroll = true;
            // Top padding leaves room above the panel for the database button and five of the
            // combos: the sum of their heights plus 48 pixels. Bottom padding is the start
            // button's height plus 3, so the last checkbox is not hidden under the bottom-docked
            // button.
            FLP.Padding = new System.Windows.Forms.Padding(13, VTB.Height + CBFirma.Height + CBStokGrup.Height +  CBMarka.Height + CMTeraziAdet.Height + CMTeraziGram.Height + 48, 3, (BAS.Height + 3));
            // Every control added to the panel gets AutoSize through ParametreEklendi. The handler
            // casts to CheckBox, so only checkboxes may be added here.
            FLP.ControlAdded += new ControlEventHandler(ParametreEklendi);
            FLP.AutoSizeMode = AutoSizeMode.GrowOnly;

            // This list order is the layout order Goster follows.
            Parametreler.Add(VTB);
            Parametreler.Add(CBFirma);
            Parametreler.Add(CBStokGrup);
            Parametreler.Add(CBMarka);

            Parametreler.Add(CMMensei);
            Parametreler.Add(CMTeraziGram);
            Parametreler.Add(CMTeraziAdet);

            // This is also the execution order. Cari cards come before cari balances, and groups
            // and cards come before pictures and quantities. Banks come before bank balances, then
            // cheques and notes follow, and recipes come last because they look up stock cards by
            // code.
            FLP.Controls.Add(CK_Personel);
            FLP.Controls.Add(CK_CariKart);
            FLP.Controls.Add(CK_CariBakiye);
            FLP.Controls.Add(CK_TaksitleriAktarShopStar);
            FLP.Controls.Add(CK_TaksitleriAktarWinShop);
            FLP.Controls.Add(CK_StokKart);
            FLP.Controls.Add(CK_StokResimleri);
            FLP.Controls.Add(CK_StokAdetleriArti);
            FLP.Controls.Add(CK_StokAdetleriEksi);
            FLP.Controls.Add(cPasifStoklarAktar);
            FLP.Controls.Add(CK_BankaKart);
            FLP.Controls.Add(CK_BankaBakiye);
            FLP.Controls.Add(CK_AlinanCekler);
            FLP.Controls.Add(CK_VerilenCekler);
            FLP.Controls.Add(CK_AlinanSenetler);
            FLP.Controls.Add(CK_VerilenSenetler);
            FLP.Controls.Add(cCekSenetBakiyeVerme);
            FLP.Controls.Add(CK_Recete);

            Parametreler.Add(FLP);
            Parametreler.Add(BAS);
        }
        /// <summary>
        /// Acts only for the box the user entered. Setting the other box to false raises that box's
        /// CheckedChanged too, but its name differs from the recorded one, so nothing bounces back.
        /// Example: entering and checking the first box unchecks the second, and the second's event
        /// is ignored.
        /// </summary>
        void TaksitCheckBoxSec(object sender, EventArgs e)
        {
            if(((CheckBox)sender).Name== TaksitChekBoxName)
            {
                if (((CheckBox)sender).Name == "CK_TaksitleriAktarShopStar")
                {
                    cTaksitAktarWinShop.Checked = false;
                }

                if (((CheckBox)sender).Name == "CK_TaksitleriAktarWinShop")
                {
                    cTaksitAktarShopStar.Checked = false;
                }
            }
        }
        /// <summary>
        /// Name of the instalment checkbox that last received focus; empty until one is entered.
        /// </summary>
        string TaksitChekBoxName = string.Empty;
        void TaksitCheckBoxGiris(object sender, EventArgs e)
        {
            TaksitChekBoxName = ((CheckBox)sender).Name;
        }
        /// <summary>
        /// Marks the key as handled while the combo holds fewer than two characters. From two
        /// characters on, the key is let through.
        /// </summary>
        void TeraziBayraksBasildi(object sender, KeyEventArgs e)
        {
            ComboBox G = ((ComboBox)sender);
            if (G.Text.Length < 2)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        /// <summary>
        /// Turns on AutoSize for each control added to the flow panel so long checkbox texts are
        /// not clipped.
        /// </summary>
        void ParametreEklendi(object sender, ControlEventArgs e)
        {
            ((CheckBox)e.Control).AutoSize = true;
        }
        /// <summary>
        /// While the combo is being bound, SelectedValue can still be the DataRowView itself, whose
        /// ToString is its type name; that case is skipped. Otherwise the FD_ONEK value is looked
        /// up in the firm table, and the matching row's firm and period prefixes are stored. The
        /// placeholder row stores "--", which the start handler rejects.
        /// </summary>
        void VegaFirmaDegis(object sender, EventArgs e)
        {
            if (CBFirma.SelectedValue != null && CBFirma.SelectedValue.ToString() != "System.Data.DataRowView")
            {
                string Arama = CBFirma.SelectedValue.ToString();
                // The selected value goes inside quotes in a DataTable.Select filter. The firm
                // query builds it only from a letter, zeros and digits.
                DataRow[] Sonuclar= TBVegaFirma.Select("FD_ONEK='" + Arama + "'");
                if (Sonuclar.Length>0)
                {
                    FirmaOnEk = Sonuclar[0]["FIRMA_ONEK"].ToString();
                    DonemOnEk = Sonuclar[0]["DONEM_ONEK"].ToString();
                    // Logs the chosen firm/period name so the run can be traced later in the log.
                    TX.Text += Sonuclar[0]["AD"].ToString() + "\r\n";
                }
            }
        }



        /// <summary>
        /// Validates the choices, then runs the checked transfers one after another on the UI
        /// thread and finally re-enables the two buttons. It stops with a message if no source
        /// database was saved, if the source has the target's host and catalog, or if no real
        /// firm/period is chosen.
        /// </summary>
        void VegaWinAktar(object sender, EventArgs e)
        {
            // Clears any earlier stop request so the new run can proceed.
            ErpProgram.IslemDursun = false;
            if (!VtSecildi)
            {
                MessageBox.Show(ProgramAdi + " Programı Veritabanı Seçmelisiniz.");
                return;
            }
            // The run is refused only when both host and catalog match; the same catalog name on
            // another host is allowed.
            if (Veritabani.Host == ErpProgram.dbInfo.Host & Veritabani.DataCatalog == ErpProgram.dbInfo.DataCatalog)
            {
                MessageBox.Show("ERP12 ve " + ProgramAdi + " Veritabanı aynı seçilmiş.");
                return;
            }
            // Null means no firm was ever chosen; "--" is the placeholder row.
            if (FirmaOnEk == null || FirmaOnEk.Trim() == "--")
            {
                MessageBox.Show(ProgramAdi + " Firma ve Dönem Seçmelisiniz");
                CBFirma.Focus();
                return;
            }
            // Called once per run, before any transfer writes.
            DataLayer.SQTemizle();
            // FrKarti stays false here, so the cari balance branch depends only on its checkbox.
            bool FrKarti = false;
            VTX.Enabled = false;
            BTX.Enabled = false;
            // A group step must run in this same run before the stock card step will write cards.
            StokGrupAktarildi = false;
            // Steps run in panel order. A step that needs data from another step finds it only if
            // that step ran earlier in this loop or in an earlier run.
            foreach (Control C in FLP.Controls)
            {
                // When a stop was requested, Dursunmu decides whether to leave the loop. The
                // transfer methods make the same check before and inside their row loops.
                if (ErpProgram.IslemDursun)
                {
                    if (DataLayer.Dursunmu(ref BTX)) { break; }
                }
                // Reset per checkbox, so each OzetSkor summary covers only that step.
                KayitToplam = 0;
                KayitHatali = 0;
                KayitTekrar = 0;
                KayitEklenen = 0;
                // Only CK_ controls are transfer options. Checked ones without a branch below only
                // get the "started" log line.
                if (C.Name.StartsWith("CK_"))
                {
                    CheckBox chk = ((CheckBox)C);
                    if (chk.Checked)
                    {
                        // Logged before the step, so a step that stops early still shows it
                        // started.
                        TX.Text += chk.Text + " Başladı.\r\n";
                        if (chk.Name == "CK_CariKart")
                        {
                            // Cards go first so the balance step, which follows in panel order,
                            // can find the caris by code.
                            Aktar_CariKart();
                        }
                        // A balance row is written only for caris already in the target; the
                        // others are logged and counted as failed.
                        if (!FrKarti & chk.Name == "CK_CariBakiye")
                        {
                            Aktar_CariBakiye();
                        }
                        if (chk.Name== "CK_TaksitleriAktarWinShop")
                        {
                            Aktar_Taksitler_WinShop();
                        }
                        if (chk.Name == "CK_StokKart")
                        {
                            // Groups, colors and sizes are written and cached before the cards.
                            // Card rows look groups up by name, and barcodes take color and size
                            // IDs from the hashtables these steps fill.
                            Aktar_StokGrup();
                            Aktar_Renkler();
                            Aktar_Bedenler();
                            Aktar_StokKart();
                        }
                        if (chk.Name == "CK_StokResimleri")
                        {
                            Aktar_StokResim();
                        }
                        if (chk.Name == "CK_StokAdetleriArti")
                        {
                            // ">" takes stocks with a positive net quantity per depot and writes
                            // stock-in slips.
                            Aktar_StokMiktar(">");
                        }
                        if (chk.Name == "CK_StokAdetleriEksi")
                        {
                            // "<" takes stocks with a negative net quantity per depot and writes
                            // stock-out slips.
                            Aktar_StokMiktar("<");
                        }
                        if (chk.Name == "CK_BankaKart")
                        {
                            Aktar_BankaKart();
                        }
                        if (chk.Name == "CK_BankaBakiye")
                        {
                            Aktar_BankaBakiye();
                        }
                        if (chk.Name == "CK_AlinanCekler")
                        {
                            Aktar_AlinanCekler();
                        }
                        if (chk.Name == "CK_VerilenCekler")
                        {
                            Aktar_VerilenCekler();
                        }
                        if (chk.Name == "CK_AlinanSenetler")
                        {
                            Aktar_AlinanSenetler();
                        }
                        if (chk.Name == "CK_VerilenSenetler")
                        {
                            Aktar_VerilenSenetler();
                        }
                        if (chk.Name == "CK_Recete")
                        {
                            Aktar_UretimReteleri();
                        }
                    }
                }
            }
            // Also reached when a stop request breaks the loop, so the buttons come back either
            // way.
            BTX.Enabled = true;
            VTX.Enabled = true;
        }

        /// <summary>
        /// Copies production recipes. Each row of the source recipe list becomes a RECETE for its
        /// stock, with the stock found or completed by BarkodKontrolEt. The lines whose EVRAKNO
        /// equals that row's IND become RECETE_DETAY rows. Nothing is written unless both the list
        /// and the line table have rows.
        /// </summary>
        void Aktar_UretimReteleri()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            // The list query is the plain list table under the firm prefix.
            string Sorgu = KomutGetir("CK_Recete");
            DataTable TBRecete = new DataTable();
            DataTable TBReceteler = new DataTable();

            DataLayer.TabloDoldur(ref TBRecete, Sorgu, Veritabani);
            // All lines are read into memory once and matched per recipe with DataTable.Select.
            DataLayer.TabloDoldur(ref TBReceteler, "SELECT * FROM " + FirmaOnEk + "TBLURERECETE", Veritabani);


            if (TBRecete != null && TBRecete.Rows.Count > 0 & TBReceteler != null && TBReceteler.Rows.Count > 0)
            {
                KayitToplam = TBRecete.Rows.Count;
                PBar.Maximum = TBRecete.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                // Every line is put on the first location. The number passed is the value returned
                // when the query finds none.
                long LokasyonId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 75919, ErpProgram.dbInfo);
                foreach(DataRow Rec in TBRecete.Rows)
                {
                    // IND must be numeric; it is the key the lines refer to through EVRAKNO.
                    long ReceteInd = long.Parse(Rec["IND"].ToString());
                    string Kodu = Rec["STOKKODU"].ToString();
                    decimal Miktar = decimal.One;
                    // A missing or unreadable quantity becomes 1.
                    if (!decimal.TryParse(Rec["MIKTAR"].ToString(), out Miktar)) { Miktar = decimal.One; }

                    long StokId = 0, StokStokBirimId = 0 ,StokBarkodId = 0;
                    string Barkod = string.Empty;
                    // Finds the stock by code, picks or creates its unit and finds or creates a
                    // barcode. The IDs come back through the ref arguments and stay 0 for a code
                    // that is not in the target.
                    BarkodKontrolEt(Kodu, ref StokId, ref StokStokBirimId, ref Barkod,ref StokBarkodId);
                    // Recipes whose stock code is not in the target are skipped without being
                    // counted.
                    if (StokId>0)
                    {
                        long ReceteId = DataLayer.SQLSequences("RECETE", ErpProgram.dbInfo);
                        string Sorgu1 = "INSERT INTO RECETE (ID,KOD,STOK,STOK_BIRIM,STOK_BARKOD,ACIKLAMA,DOVIZ_AD,MIKTAR,TARIH,ISLEM_TARIHI,AKTIF,RECETE_TIPI,CARI,GIRIS_CIKIS_URETIM_LOKASYONUNDAN,HK_MIKTAR_FIS,URETIM_SURESI,URETIM_MAKINASI,MAKINA_SAAT_UCRET,CALISACAK_ISCI_SAYISI,ISCI_SAAT_UCRET,MAKINA_UCRETI_MASRAF_KARTI,ISCILIK_UCRETI_MASFAF_KARTI,MALIYETLER_ELLE_GIRILIR) ";
                        // The quantity is printed with five decimals and any comma turned into a
                        // dot, so the SQL literal also works when the culture uses a decimal
                        // comma; 2.5 becomes 2.50000. The SELECT takes code, stock and unit from
                        // the chosen unit row, so nothing is inserted if that row is missing.
                        Sorgu1 += " SELECT " + ReceteId.ToString() + @"
,S.KOD,SSB.STOK,SSB.STOK_BIRIM," + StokBarkodId.ToString() + ",'',1," + Miktar.ToString("#0.#0000").Replace(",", ".") + @" MIKTAR,GETDATE(),GETDATE(),1,1,0,0,1,0,0,0,0,0,0,0,0
FROM STOK_STOK_BIRIM AS SSB
INNER JOIN STOK AS S ON S.ID = SSB.STOK
WHERE SSB.ID = "+ StokStokBirimId.ToString() + "";
                        // Only a written header counts as added, and only then are its lines
                        // copied.
                        if (DataLayer.SQLCalistir(Sorgu1, ErpProgram.dbInfo))
                        {
                            KayitEklenen++;
                            // EVRAKNO links a line to its recipe's IND.
                            DataRow[] Sonuclar = TBReceteler.Select("EVRAKNO=" + ReceteInd.ToString());
                            if (Sonuclar.Length>0)
                            {
                                foreach (DataRow SonRec in Sonuclar)
                                {
                                    string ReceteStokKodu = SonRec["STOKKODU"].ToString();
                                    string ReceteStokBirim = SonRec["BIRIM"].ToString();
                                    // A new ID is drawn for every line, also when the INSERT below
                                    // finds no match and writes nothing.
                                    long ReceteDetayId = DataLayer.SQLSequences("RECETE_DETAY", ErpProgram.dbInfo);
                                    decimal ReceteMiktar = decimal.One;
                                    if (!decimal.TryParse(SonRec["MIKTAR"].ToString(), out ReceteMiktar)) { ReceteMiktar = decimal.One; }
                                    // The INSERT ... SELECT resolves stock, unit and barcode from
                                    // the line's stock code and unit name. The target unit name is
                                    // upper-cased and compared with the source text as read. A
                                    // unit without a barcode, or with no match, inserts no row.
                                    // Line results are not counted.
                                    string Sorgu2 = "INSERT INTO RECETE_DETAY (ID,LOKASYON,RECETE,RECETE_GIRDI_CIKTI,STOK,STOK_BIRIM,BARKOD,RECETE_MIKTAR_TURU,MIKTAR,FIRE,MALIYET_ORANI,KOD,HK_MIKTAR_FIS,KAB)";
                                    Sorgu2 += " SELECT " + ReceteDetayId.ToString() + " ," + LokasyonId.ToString() + "," + ReceteId.ToString() + @" RECETE, 1 RECETE_GIRDI_CIKTI,SSB.STOK,SSB.STOK_BIRIM,BAR.BARKOD,1 RECETE_MIKTAR_TURU," + ReceteMiktar.ToString().Replace(",", ".") + @" MIKTAR,0 FIRE,0 MALIYET_ORANI,S.KOD,'',0
FROM STOK_STOK_BIRIM AS SSB
INNER JOIN STOK AS S ON S.ID=SSB.STOK
INNER JOIN STOK_BIRIM SB ON SB.ID=SSB.STOK_BIRIM
INNER JOIN STOK_BARKOD BAR ON BAR.STOK_STOK_BIRIM=SSB.ID
WHERE S.KOD='" + SqlMetin(ReceteStokKodu) + "' AND UPPER(SB.AD)='" + SqlMetin(ReceteStokBirim) + "'";
                                    DataLayer.SQLCalistir(Sorgu2, ErpProgram.dbInfo);
                                }
                            }
                        }
                    }
                }
                // The start button text shows this step finished until the next step writes over
                // it.
                BTX.Text = "Receteler Aktarıldı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
            }
        }

        /// <summary>
        /// Resolves a stock code to its stock, stock-unit and barcode, creating what is missing. It
        /// prefers the unit with factor 1, then the default unit. A stock with no unit gets one
        /// with unit ID 1012 and factor 1. A unit without a barcode gets a newly generated one.
        /// stokBarkodId is set only when a barcode already existed.
        /// </summary>
        void BarkodKontrolEt(string stokKodu, ref long stokId, ref long stokStokBirimId, ref string barkod,ref long stokBarkodId)
        {
            stokId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE KOD='" + SqlMetin(stokKodu) + "'", 0, ErpProgram.dbInfo);
            // Unknown code: the unit and barcode outputs are cleared, and stokBarkodId is left as
            // passed.
            if(stokId==0)
            {
                stokStokBirimId = 0;
                barkod = "";
                return;
            }
            // The ORDER BY puts a factor-1 unit first and, among those, a default one.
            stokStokBirimId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK="+stokId.ToString()+" ORDER BY CASE WHEN CARPAN=1 THEN 0 ELSE 1 END, ISNULL(VARSAYILAN,0) DESC", 0, ErpProgram.dbInfo);
            if(stokStokBirimId==0)
            {
                // The new row is inserted without checking the result; the barcode step below uses
                // this ID either way.
                stokStokBirimId = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);
                string Sorgu1 = "INSERT INTO STOK_STOK_BIRIM (ID, STOK, STOK_BIRIM, CARPAN, VARSAYILAN, AGIRLIK, HACIM, EN, BOY, YUKSEKLIK, VARSAYILAN_AMBALAJ, FK_ETIKET_BIRIM_ADI, FK_ETIKET_BOLENI, SIPARIS_CARPANI, BIRIM_KISI, FK_YAZICI)";
                Sorgu1 += " VALUES ("+ stokStokBirimId.ToString() + ", " + stokId.ToString() + ", 1012, 1, 1, 0, 0, 0, 0, 0, 0, null, 0, null, null, null)";
                DataLayer.SQLCalistir(Sorgu1, ErpProgram.dbInfo);
            }
            barkod = DataLayer.SQLString("SELECT TOP 1 BARKOD FROM STOK_BARKOD WHERE STOK_STOK_BIRIM=" + stokStokBirimId.ToString(), "", ErpProgram.dbInfo);
            if(barkod != "")
            {
                // The barcode ID is looked up by its text, which is unique only if barcodes are
                // not shared.
                stokBarkodId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD WHERE BARKOD='"+SqlMetin(barkod)+"'", 0, ErpProgram.dbInfo);
                return;
            }

            // A new barcode is generated and attached to the chosen unit; stokBarkodId stays as
            // the caller set it.
            barkod = YeniBarkodVer();
            BarkodEkle(barkod, stokStokBirimId);
        }
        /// <summary>
        /// Generates the next internal 13-digit barcode. It takes the highest first-12-digit number
        /// among numeric 13-character barcodes that start with 99, adds one and appends the check
        /// digit. Example: the highest such barcode 9990000000005 gives 999000000000 + 1 =
        /// 999000000001, check digit 2, result 9990000000012. With no such barcode, the SQL default
        /// 999000000000 plus one is used.
        /// </summary>
        public string YeniBarkodVer()
        {
            string Sorgu = @"SELECT  CAST(ISNULL(MAX(CONVERT(bigint,SUBSTRING(BARKOD,1,12))),999000000000)+1 AS DECIMAL(18,0)) AS BARKOD FROM STOK_BARKOD   WHERE (ISNUMERIC(BARKOD)>0) AND  ({ fn LENGTH(BARKOD) } = 13) AND (SUBSTRING(BARKOD, 1, 2)='99')";
            decimal Deger = DataLayer.SQLDecimal(Sorgu, decimal.Zero, ErpProgram.dbInfo);
            // Zero comes only from the call's own default, for example when the query fails. Then
            // 999000000000 is used without the increment.
            if(Deger==0) { Deger = 999000000000; }
            // The SQL casts to DECIMAL(18,0), so the text has no decimal part and is 12 digits
            // long.
            string preFix = Deger.ToString();
            return preFix + CheckDigit(preFix);
        }
        /// <summary>
        /// EAN-13 style check digit for a 12-digit string. Digits at even indexes count once and
        /// odd indexes three times, and the result is the distance up to the next multiple of ten.
        /// Example 999000000001: 9+27+9+0+...+0+3 = 48, next multiple 50, digit 2. A sum already
        /// divisible by ten gives 0. A string that is not numeric returns -1.
        /// </summary>
        public string CheckDigit(string data)
        {
            double rVal = -1;
            if (double.TryParse(data, out rVal))
            {
                rVal = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    int val = int.Parse(data.Substring(i, 1));
                    if (i % 2 == 0)
                    {
                        rVal += val;
                    }
                    else
                    {
                        rVal += (val * 3);
                    }
                }
                // Math.Ceiling of sum/10 times 10 is the next multiple of ten; subtracting the sum
                // leaves a digit from 0 to 9.
                rVal = (Math.Ceiling(rVal / 10) * 10) - rVal;
            }
            return rVal.ToString();
        }

        /// <summary>
        /// Copies stock pictures. For each source stock with a RESIM value, it finds the target
        /// stock by upper-cased, trimmed code and saves the picture with ResimKaydet at the next
        /// order number. Stocks not in the target count as repeats, and failed saves count as
        /// errors.
        /// </summary>
        void Aktar_StokResim()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            DataTable VTBResimler = new DataTable();
            // Only the key, code and picture columns are read, and only rows with a picture.
            DataLayer.TabloDoldur(ref VTBResimler, "SELECT IND,STOKKODU,RESIM FROM " + FirmaOnEk + "TBLSTOKLAR WHERE RESIM IS NOT NULL", Veritabani);
            if (VTBResimler != null && VTBResimler.Rows.Count > 0)
            {
                KayitToplam = VTBResimler.Rows.Count;
                PBar.Maximum = VTBResimler.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow Drm in VTBResimler.Rows)
                {
                    PBar.Value++;
                    string STOKKODU = Drm["STOKKODU"].ToString();
                    // -1 means the code is not in the target.
                    int StokId = DataLayer.SQLInt32("SELECT TOP 1 ID FROM STOK WHERE UPPER(KOD)='" + SqlMetin(STOKKODU.Trim()) + "'", -1, ErpProgram.dbInfo);
                    // The next SIRA is one past the highest the query returns for this stock. It
                    // is read before the existence check below.
                    int sirano = DataLayer.SQLInt32("SELECT MAX(SIRA) FROM RESIM WHERE ID=" + StokId.ToString(), 0, ErpProgram.dbInfo) + 1;
                    if (StokId > 0)
                    {
                        // A RESIM sequence value is drawn before each save; ResimKaydet receives
                        // the whole row, the stock ID and the order number.
                        DataLayer.SQLSequences("RESIM", ErpProgram.dbInfo);
                        bool Yazildi = DataLayer.ResimKaydet(Drm, StokId, sirano, ErpProgram.dbInfo);
                        if (!Yazildi)
                        {
                            KayitHatali++;
                        }
                        else
                        {
                            KayitEklenen++;
                            BTX.Text = "Stok Resimleri Aktarılıyor. \r\n [" + PBar.Value + " > " + PBar.Maximum + "] \r\n " + Drm["STOKKODU"].ToString();
                        }
                    }
                    else
                    {
                        KayitTekrar++;
                    }
                }
                BTX.Text = "Stok Resimleri Aktarıldı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
            }
        }

        /// <summary>
        /// Writes given promissory notes. Each source row becomes a FINANS_SENET of type 31 and a
        /// FINANS_DETAY on a shared FINANS header, with the cari as borçlu and the note as
        /// alacaklı. A note already there for the same cari, note number, due date and source IND
        /// (kept in ACIKLAMA) counts as a repeat. Without a cash register in the target, the step
        /// stops with a log line.
        /// </summary>
        private void Aktar_VerilenSenetler()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            // The currency table is loaded once and kept for later steps.
            if (TBDovizAd == null || TBDovizAd.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }

            // Source rows are given-out movements with IZAHAT 3 and STATUS 8, joined to their note
            // and cari.
            string Sorgu = KomutGetir("CK_VerilenSenetler");
            DataTable VTBS = new DataTable();
            DataLayer.TabloDoldur(ref VTBS, Sorgu, Veritabani);
            if (VTBS != null && VTBS.Rows.Count > 0)
            {
                // Notes need a KASA_AD; the first one is used. -1 means none exists.
                long KasaAdId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);
                if (KasaAdId == -1)
                {
                    TX.Text += "Tanımlı Kasa Bulunamadı. Çekleri Aktarabilmek için Kasa tanımlayınız.\r\n";
                    return;
                }
                long Ceki_Olustur_Id = 0;
                KayitToplam = VTBS.Rows.Count;
                PBar.Maximum = VTBS.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;

                // Created when the first note is written and shared by all detail rows of this
                // step. The closing step finds them by this header.
                long FinansId = 0;

                foreach (DataRow Sen in VTBS.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    // Lets the window repaint and process a stop click between rows.
                    Application.DoEvents();

                    long Id = 0;
                    // The source IND is kept in ACIKLAMA and is part of the repeat check; an
                    // unreadable IND becomes 0.
                    if (!long.TryParse(Sen["IND"].ToString(), out Id)) { Id = 0; };
                    string FirmaAd = Sen["KESIDEEDEN"].ToString();
                    DateTime Vade;
                    // An unreadable due date becomes today.
                    if (!DateTime.TryParse(Sen["VADE"].ToString(), out Vade)) { Vade = DateTime.Now.Date; }
                    decimal Tutar;
                    if (!decimal.TryParse(Sen["TUTAR"].ToString(), out Tutar)) { Tutar = 0; }
                    string ParaBirim = Sen["PARABIRIMI"].ToString();
                    string FisBelgeNo = Sen["BELGENO"].ToString();
                    string FirmaKodu = Sen["FIRMAKODU"].ToString();
                    string FirmaAdi = Sen["FIRMAADI"].ToString();
                    // Days until the due date, counted from now; GUN stores that plus one.
                    // Example: due at midnight ten days ahead, with now at 14:00, gives 9 days 10
                    // hours, so GUN is 10.
                    TimeSpan vdSpn = Vade.Subtract(DateTime.Now);
                    // TL, $ and € in the source currency become TRY, USD and EUR before the
                    // lookup. No match falls back to currency ID 1.
                    long DbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD='" + SqlMetin(ParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR")) + "'");
                    if (DbaDovizAd == -1) { DbaDovizAd = 1; }
                    decimal Kur;
                    // The written rate falls back to 1 when unreadable.
                    if (!decimal.TryParse(Sen["KUR"].ToString(), out Kur)) { Kur = 1; }
                    long DbaFirmaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SqlMetin(FirmaKodu.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    // Unknown cari codes are booked on the program's default cari.
                    if (DbaFirmaId == -1) { DbaFirmaId = ErpProgram.VarsayilanCariId; }

                    // Repeat check on cari, note number (BELGENO), due date and the source IND in
                    // ACIKLAMA.
                    long FinansSenetId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_SENET WHERE CARI_ID=" + DbaFirmaId.ToString() + " AND SENET_TANITIM_NO='" + SqlMetin(FisBelgeNo) + "' AND TARIH='" + Vade.ToString("yyyy-MM-dd") + "' AND ACIKLAMA='" + Id.ToString() + "'", -1, ErpProgram.dbInfo);
                    if (FinansSenetId == -1)
                    {
                        FinansSenetId = DataLayer.SQLSequences("FINANS_SENET", ErpProgram.dbInfo);
                        string SenSorgu = "INSERT INTO FINANS_SENET (ID,MUSTERI_EVRAGI,SAHIBI,ADRES,CIRO,TC,TARIH,DOVIZ_AD,TUTAR,FINANS_SENET_TURU,KASA_AD,CARI_ID,SENET_TANITIM_NO,MOBIL_MI,ACIKLAMA,GUN) VALUES ";
                        // Type 31 is written on the note and on its detail row alike; the closing
                        // step selects on that value.
                        SenSorgu += "(" + FinansSenetId.ToString() + ",0,'" + SqlMetin(FirmaAdi) + "',null,null,null,'" + Vade.ToString("yyyy-MM-dd") + "'," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(Tutar) + ",31," + KasaAdId.ToString() + "," + DbaFirmaId.ToString() + ",'" + SqlMetin(FisBelgeNo) + "',0,'" + Id.ToString() + "'," + (vdSpn.Days + 1).ToString() + ")";
                        if (DataLayer.SQLCalistir(SenSorgu, ErpProgram.dbInfo))
                        {
                            // The detail ID is drawn only after the note was written.
                            Ceki_Olustur_Id = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            // FinansIdBul returns 0 when its insert fails, so the next note tries
                            // again.
                            if (FinansId == 0)
                            {
                                FinansId = FinansIdBul();
                            }
                            string FinDtKaydet = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES ";
                            // The due date goes into VADE_TARIHI and today into ISLEM_TARIHI.
                            FinDtKaydet += "(" + Ceki_Olustur_Id.ToString() + "," + FinansId.ToString() + ",31," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + DbaFirmaId.ToString() + "," + FinansSenetId.ToString() + "," + DataLayer.RakamSQL(Tutar) + ",0,0,0,'" + Vade.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + DateTime.Now.ToString("yyyy-MM-dd") + "',0)";
                            if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                            {
                                KayitEklenen++;
                                BTX.Text = "Verilen Senetler [" + PBar.Value + " > " + PBar.Maximum + "] ";
                            }
                            else
                            {
                                KayitHatali++;
                                TX.Text += "Finans Kaydedilemedi.\r\n";
                            }
                        }
                        else
                        {
                            KayitHatali++;
                            TX.Text += "Senet Kaydedilemedi. \r\n";
                        }
                    }
                    else
                    {
                        KayitTekrar++;
                    }
                }
                // With the option checked, the type-31 rows of this step's header get a closing
                // row against the transfer cost card.
                if (cCekSenetBakiyeVerme.Checked)
                {
                    Aktar_CekSenetBakiyeKapat(FinansId, 31);
                }
                PBar.Value = 0;
                BTX.Text = "Verilen Senetler Aktarıldı..!";
                TX.Text += OzetSkor();
            }
        }

        /// <summary>
        /// Writes received promissory notes as FINANS_SENET rows of type 35, each with a detail row
        /// on a shared header; here the note is borçlu and the cari alacaklı. Notes whose source
        /// status shows they were passed on (9 to a cari, 19 to a bank) get a second detail row on
        /// a separate header. That row moves the note to the receiver and changes the note's type.
        /// A note already there for the same cari, number and due date counts as a repeat.
        /// </summary>
        void Aktar_AlinanSenetler()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            if (TBDovizAd == null || TBDovizAd.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            DataTable VTBCek = new DataTable();
            string Sorgu = KomutGetir("CK_AlinanSenetler");
            DataLayer.TabloDoldur(ref VTBCek, Sorgu, Veritabani);
            if (VTBCek != null && VTBCek.Rows.Count > 0)
            {
                long FinansId = 0;
                long DbaFinansD = 0;

                // Source statuses that mean the note was passed on: 9 to a cari, 19 to a bank.
                string[] IslemYonleri = new string[] { "9", "19" };

                // Separate header for the pass-on rows, created on the first one.
                long TahsilatCekId = 0;

                // Notes need a cash register; the first KASA_AD is used.
                long KasaAdId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);
                if (KasaAdId == -1)
                {
                    TX.Text += "Tanımlı Kasa Bulunamadı. Çekleri Aktarabilmek için Kasa tanımlayınız.\r\n";
                    return;
                }
                PBar.Maximum = VTBCek.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                KayitToplam = VTBCek.Rows.Count;
                foreach (DataRow Cek in VTBCek.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    // The source IND is used as the note number.
                    string SenetNo = Cek["IND"].ToString();
                    string FisBelgeNo = Cek["BELGENO"].ToString();
                    DateTime CekTarihi;
                    // Unreadable issue or due dates become now.
                    if (!DateTime.TryParse(Cek["KESIDETARIHI"].ToString(), out CekTarihi)) { CekTarihi = DateTime.Now; }
                    DateTime Vadetar;
                    if (!DateTime.TryParse(Cek["VADE"].ToString(), out Vadetar)) { Vadetar = DateTime.Now; }
                    // Here GUN counts from issue date to due date, plus one.
                    TimeSpan vdSpn = Vadetar.Subtract(CekTarihi);
                    string Sehir = Cek["SEHIR"].ToString();
                    string FirmaKodu = Cek["FIRMAKODU"].ToString();
                    decimal Tutar;
                    if (!decimal.TryParse(Cek["TUTAR"].ToString(), out Tutar)) { Tutar = 0; }
                    string NewStatus = Cek["STATUS"].ToString();
                    string ParaBirim = Cek["PARABIRIMI"].ToString();
                    long DbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD='" + SqlMetin(ParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR")) + "'");
                    if (DbaDovizAd == -1) { DbaDovizAd = 1; }
                    decimal Kur;
                    if (!decimal.TryParse(Cek["KUR"].ToString(), out Kur)) { Kur = 1; }

                    long DbaFirmaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SqlMetin(FirmaKodu.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    if (DbaFirmaId == -1) { DbaFirmaId = ErpProgram.VarsayilanCariId; }
                    // Repeat check on cari, note number and due date.
                    long FinansSenetId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_SENET WHERE CARI_ID=" + DbaFirmaId.ToString() + " AND SENET_TANITIM_NO='" + SqlMetin(SenetNo) + "' AND TARIH='" + Vadetar.ToString("yyyy-MM-dd") + "'", -1, ErpProgram.dbInfo);
                    if (FinansSenetId == -1)
                    {
                        {
                            // Without a source name, the cari's target name is used, or a fixed
                            // text when that is missing too.
                            string FirmaAd = Cek["FIRMAADI"].ToString();
                            if (FirmaAd.Trim() == "")
                            {
                                FirmaAd = DataLayer.SQLString("SELECT AD FROM CARI WHERE ID=" + DbaFirmaId.ToString(), "Cari Ad Yok", ErpProgram.dbInfo);
                            }
                            string Vergino = DataLayer.SQLString("SELECT TOP 1 VERGI_NUMARASI FROM CARI WHERE ID=" + DbaFirmaId.ToString(), "", ErpProgram.dbInfo);
                            FinansSenetId = DataLayer.SQLSequences("FINANS_SENET", ErpProgram.dbInfo);
                            // -1 means "no detail yet". Only a successfully written note sets it
                            // to a drawn ID, and that gates the pass-on below.
                            DbaFinansD = -1;
                            string SenSorgu = "INSERT INTO FINANS_SENET (ID,MUSTERI_EVRAGI,SAHIBI,ADRES,CIRO,TC,TARIH,DOVIZ_AD,TUTAR,FINANS_SENET_TURU,KASA_AD,CARI_ID,SENET_TANITIM_NO,MOBIL_MI,ACIKLAMA,GUN) VALUES ";
                            SenSorgu += "(" + FinansSenetId.ToString();
                            SenSorgu += ",0,'" + SqlMetin(FirmaAd) + "',NULL,NULL,NULL,'";
                            SenSorgu += Vadetar.ToString("yyyy-MM-dd") + "',";
                            SenSorgu += "" + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(Tutar) + ",35," + KasaAdId.ToString() + "," + DbaFirmaId.ToString() + ",'" + SqlMetin(SenetNo) + "',0,null," + (vdSpn.Days + 1).ToString() + ")";

                            if (DataLayer.SQLCalistir(SenSorgu, ErpProgram.dbInfo))
                            {
                                DbaFinansD = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                if (FinansId == 0)
                                {
                                    FinansId = FinansIdBul();
                                }
                                string FinDtKaydet = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                                // For received notes, the note is borçlu and the cari alacaklı,
                                // the reverse of given notes. ISLEM_TARIHI is the issue date.
                                FinDtKaydet += "(" + DbaFinansD.ToString() + "," + FinansId.ToString() + ",35," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + FinansSenetId.ToString() + "," + DbaFirmaId.ToString() + "," + DataLayer.RakamSQL(Tutar) + ",0,0,0,'" + Vadetar.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + CekTarihi.ToString("yyyy-MM-dd") + "',0)";

                                if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                                {
                                    KayitEklenen++;
                                    BTX.Text = "Alınan Senetler [" + PBar.Value + " > " + PBar.Maximum + "] ";
                                }
                                else
                                {
                                    KayitHatali++;
                                    TX.Text += "Finans Kaydedilemedi.\r\n";
                                }
                            }
                            else
                            {
                                TX.Text += "Çek Kaydedilemedi. \r\n";
                                KayitHatali++;
                            }
                        }
                        {
                            // Reached only for a newly written note. The result of the first
                            // detail insert is not part of this test.
                            if (DbaFinansD > 0)
                            {
                                if (IslemYonleri.Contains(NewStatus))
                                {
                                    long DbaBankaId = 0, DbaCariBanka = 0;
                                    // KARSIKOD is the receiver's code, taken from the endorsing
                                    // cari or else the bank in the source query.
                                    string SMBilgi = Cek["KARSIKOD"].ToString();
                                    // Status 9: the receiver is a cari found by exact code. When
                                    // none is found, -1 stays and nothing is moved.
                                    if (NewStatus == "9")
                                    {
                                        DbaBankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + SqlMetin(SMBilgi) + "'", -1, ErpProgram.dbInfo);
                                        DbaCariBanka = 36;
                                    }
                                    // Status 19: the receiver is a bank, created when missing.
                                    // Then a BANKA_HESAP of type 4 under it, named after the code
                                    // or unnamed, is found or created.
                                    if (NewStatus == "19")
                                    {
                                        long BankaBankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE KOD='" + SqlMetin(SMBilgi) + "'", -1, ErpProgram.dbInfo);
                                        if (BankaBankaId == -1)
                                        {
                                            Banka B = new Banka();
                                            BankaBankaId = B.BankaEkle(SMBilgi, SMBilgi, "Şube Giriniz", 0);
                                        }
                                        if (BankaBankaId > 0)
                                        {
                                            DbaBankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_HESAP WHERE BANKA_HESAP_TURU=4 AND BANKA=" + BankaBankaId.ToString() + " AND (ISNULL(AD,'')='" + SqlMetin(SMBilgi) + "' OR ISNULL(AD,'')='')", -1, ErpProgram.dbInfo);
                                            if (DbaBankaId <= 0)
                                            {
                                                BankaHesap BanHesp = new BankaHesap();
                                                DbaBankaId = BanHesp.BankaHesapEkle(BankaBankaId, SMBilgi, "H00001", "", DbaDovizAd, false, 4);
                                            }
                                        }
                                        DbaCariBanka = 37;
                                    }
                                    // Only a found or created receiver gets the pass-on rows.
                                    if (DbaBankaId > 0)
                                    {
                                        if (TahsilatCekId <= 0)
                                        {
                                            TahsilatCekId = FinansIdBul();
                                        }
                                        // The pass-on detail puts the receiver as borçlu and the
                                        // note as alacaklı, with type 36 for a cari and 37 for a
                                        // bank.
                                        long Ceki_Olustur_Id = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                        string FinDtKaydet = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                                        FinDtKaydet += "(" + Ceki_Olustur_Id.ToString() + "," + TahsilatCekId.ToString() + "," + DbaCariBanka.ToString() + "," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + DbaBankaId.ToString() + "," + FinansSenetId.ToString() + "," + DataLayer.RakamSQL(Tutar) + ",0,0,0,'" + Vadetar.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + CekTarihi.ToString("yyyy-MM-dd") + "',0)";
                                        // The note's own type is set to the same value, and only
                                        // when the detail insert succeeded.
                                        string Sorgu2 = "UPDATE FINANS_SENET SET FINANS_SENET_TURU=" + DbaCariBanka.ToString() + " WHERE ID=" + FinansSenetId.ToString();

                                        if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                                        {
                                            if (DataLayer.SQLCalistir(Sorgu2, ErpProgram.dbInfo))
                                            {

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        KayitTekrar++;
                    }
                }
                // Closing covers the type-35 rows of the main header and the type-36 rows of the
                // pass-on header.
                if (cCekSenetBakiyeVerme.Checked)
                {
                    Aktar_CekSenetBakiyeKapat(FinansId, 35);
                    Aktar_CekSenetBakiyeKapat(TahsilatCekId, 36);
                }
                PBar.Value = 0;
                BTX.Text = "Alınan Senetler Aktarıldı..!";
                TX.Text += OzetSkor();
            }
        }

        /// <summary>
        /// Adds, in one INSERT ... SELECT, closing rows that take cheque and note rows off the cari
        /// balances. It reads the detail rows of the given header and type, keeps the side that is
        /// a cari, and groups them. For each group it writes the same sum with the cari on the
        /// opposite side and ErpProgram.DevirMasrafId on the other. Example: borçlu cari 500,
        /// alacaklı note 900, amounts 100 and 50 give one row of type 63, borçlu the cost card,
        /// alacaklı 500, amount 150.
        /// </summary>
        void Aktar_CekSenetBakiyeKapat(long FinansId, long FinansIslemTuru)
        {
            string Sorgu = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) ";
            // IDs come from the database sequence named ID. The cari side decides the type: 63
            // when the cari was borçlu, 62 when it was alacaklı.
            Sorgu += "SELECT NEXT VALUE FOR ID, L.* ,'Çek Senet Bakiye Kapatma' ACIKLAMA, 0 TAKSIT_SAYISI,GETDATE() ISLEM_TARIHI,0 YENIDEN_TAKSIT FROM (SELECT FINANS ,CASE WHEN C.ID=KART_BORCLU THEN 63 ELSE 62 END FINANS_ISLEM_TURU, ";
            // The two CASE expressions swap the cari to the other side and put the cost card where
            // the cari was.
            Sorgu += "D.DOVIZ_AD, KUR,CASE WHEN C.ID=KART_BORCLU THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_ALACAKLI END KART_BORCLU,CASE WHEN C.ID=KART_ALACAKLI THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_BORCLU END KART_ALACAKLI, ";
            // The due date of the closing rows is today.
            Sorgu += "SUM(TUTAR) TUTAR, SECIM, TAHSILID, FIS, CAST(GETDATE() AS DATE) VADE, D.FK_PERSONEL ";
            Sorgu += "FROM FINANS_DETAY D ";
            // Joining CARI on either side keeps only the side that is a cari card.
            Sorgu += "INNER JOIN CARI C ON C.ID=D.KART_BORCLU OR C.ID=D.KART_ALACAKLI ";
            Sorgu += "WHERE D.FINANS =" + FinansId.ToString() + " AND FINANS_ISLEM_TURU=" + FinansIslemTuru.ToString();
            // The grouping repeats the select expressions, so amounts are summed per header, type,
            // currency, rate, card pair, personnel and description.
            Sorgu += "GROUP BY FINANS, CASE WHEN C.ID=KART_BORCLU THEN 63 ELSE 62 END , D.DOVIZ_AD, KUR,CASE WHEN C.ID=KART_BORCLU THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_ALACAKLI END ,";
            Sorgu += "CASE WHEN C.ID=KART_ALACAKLI THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_BORCLU END, SECIM, TAHSILID, FIS, D.FK_PERSONEL, ACIKLAMA";
            Sorgu += ") AS L";
            DataLayer.SQLCalistir(Sorgu, ErpProgram.dbInfo);
        }

        /// <summary>
        /// Writes given cheques as FINANS_CEK rows of type 17, each with a detail row on a shared
        /// header, with the cari as borçlu and the cheque as alacaklı. A cheque already there for
        /// the same cari, cheque number, due date and source IND counts as a repeat. Banks are
        /// matched by name and created when missing.
        /// </summary>
        private void Aktar_VerilenCekler()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            if (TBDovizAd == null || TBDovizAd.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            if (TBBankalar == null || TBBankalar.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBBankalar, "SELECT * FROM BANKA", ErpProgram.dbInfo);
            }
            // Source rows are given-out movements with IZAHAT 2 and STATUS 1, joined to cheque,
            // bank and cari.
            string Sorgu = KomutGetir("CK_VerilenCekler");

            DataTable VTBC = new DataTable();
            DataLayer.TabloDoldur(ref VTBC, Sorgu, Veritabani);
            if (VTBC != null && VTBC.Rows.Count > 0)
            {
                // Cheques need a cash register; the first one is used.
                long KasaAdId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);
                if (KasaAdId == -1)
                {
                    TX.Text += "Tanımlı Kasa Bulunamadı. Çekleri Aktarabilmek için Kasa tanımlayınız.\r\n";
                    return;
                }
                long Ceki_Olustur_Id = 0;
                KayitToplam = VTBC.Rows.Count;
                PBar.Maximum = VTBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;

                long FinansId = 0;

                foreach (DataRow Cek in VTBC.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    long cekId = 0;
                    // The source IND is written as CEK_TANITIM_NO and used in the repeat check.
                    if (!long.TryParse(Cek["IND"].ToString(), out cekId)) { cekId = 0; };
                    // KESIDEYERI is kept as FirmaKodu and written to KESIDE_YERI.
                    string FisBelgeNo = Cek["KESIDEEDEN"].ToString();
                    string FirmaKodu = Cek["KESIDEYERI"].ToString();
                    DateTime CekTarihi;
                    if (!DateTime.TryParse(Cek["KESIDETARIHI"].ToString(), out CekTarihi)) { CekTarihi = DateTime.Now; }
                    DateTime Vadetar;
                    if (!DateTime.TryParse(Cek["VADE"].ToString(), out Vadetar)) { Vadetar = DateTime.Now.Date; }
                    decimal Tutar;
                    if (!decimal.TryParse(Cek["TUTAR"].ToString(), out Tutar)) { Tutar = 0; }
                    decimal Kur;
                    if (!decimal.TryParse(Cek["KUR"].ToString(), out Kur)) { Kur = 0; }
                    string ParaBirim = Cek["PARABIRIMI"].ToString();
                    string BankaKodu = Cek["BANKAKOD"].ToString();
                    string BankaAdi = Cek["BANKAADI"].ToString();
                    string BankaHesap = Cek["BANKAHESAPNO"].ToString();
                    // FirmaAd holds the source FIRMAKODU and is used for the cari lookup. FirmaKod
                    // holds FIRMAADI and is written as SAHIBI.
                    string FirmaAd = Cek["FIRMAKODU"].ToString();
                    string FirmaKod = Cek["FIRMAADI"].ToString();
                    string Sube = Cek["SUBE"].ToString();
                    string CekBelgeNo = Cek["BELGENO"].ToString();
                    // GUN counts from issue date to due date, plus one.
                    TimeSpan vdSpn = Vadetar.Subtract(CekTarihi);

                    long DbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD='" + SqlMetin(ParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR")) + "'");
                    if (DbaDovizAd == -1) { DbaDovizAd = 1; }
                    decimal CekKur;
                    // The rate written is CekKur, which falls back to 1.
                    if (!decimal.TryParse(Cek["KUR"].ToString(), out CekKur)) { CekKur = 1; }
                    long DbaFirmaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SqlMetin(FirmaAd.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    if (DbaFirmaId == -1) { DbaFirmaId = ErpProgram.VarsayilanCariId; }
                    // Repeat check on cari, cheque number (BELGENO), due date and the source IND.
                    long FinansCekId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_CEK WHERE CARI_ID=" + DbaFirmaId.ToString() + " AND CEK_NO='" + SqlMetin(CekBelgeNo) + "' AND TARIH='" + Vadetar.ToString("yyyy-MM-dd") + "' AND CEK_TANITIM_NO=" + cekId.ToString(), -1, ErpProgram.dbInfo);
                    if (FinansCekId == -1)
                    {
                        {
                            string Vergin = DataLayer.SQLString("SELECT TOP 1 VERGI_NUMARASI FROM CARI WHERE ID=" + DbaFirmaId.ToString(), "", ErpProgram.dbInfo);

                            // The bank is looked up by KOD equal to the upper-cased source bank
                            // name.
                            long DbaBankaId = DataLayer.IdBulDataTable(TBBankalar, "KOD='" + SqlMetin(BankaAdi.Trim().ToUpper()) + "'");

                            if (DbaBankaId < 0)
                            {
                                Banka B = new Banka();
                                // BankaEkle gets the name as both code and name, plus the branch;
                                // its result is the bank written on the cheque.
                                DbaBankaId = B.BankaEkle(BankaAdi, BankaAdi, Sube, 0);
                            }

                            FinansCekId = DataLayer.SQLSequences("FINANS_CEK", ErpProgram.dbInfo);
                            Ceki_Olustur_Id = -1;
                            string SenSorgu = "INSERT INTO FINANS_CEK ([ID],[MUSTERI_EVRAGI],[BANKA],[SUBE],[HESAPNO],[SAHIBI],[CIRO],[CEK_NO],[KESIDE_YERI],[TARIH],[DOVIZ_AD],[TUTAR],[FINANS_CEK_TURU],[KASA_AD],[CARI_ID],[CEK_TANITIM_NO],[VERGI_NUMARASI],[MOBIL_MI],[GUN]) VALUES ";
                            // Type 17 on the cheque and its detail, VERGI_NUMARASI taken from the
                            // target cari, and the source branch and account number copied.
                            SenSorgu += "(" + FinansCekId.ToString() + ",0," + DbaBankaId.ToString() + ",'" + SqlMetin(Sube) + "','" + SqlMetin(BankaHesap) + "','" + SqlMetin(FirmaKod) + "',null,'" + SqlMetin(CekBelgeNo) + "','" + SqlMetin(FirmaKodu) + "','" + Vadetar.ToString("yyyy-MM-dd") + "'," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(Tutar) + ",17," + KasaAdId.ToString() + "," + DbaFirmaId.ToString() + "," + cekId.ToString() + ",'" + SqlMetin(Vergin) + "',0," + (vdSpn.Days + 1).ToString() + ")";
                            if (DataLayer.SQLCalistir(SenSorgu, ErpProgram.dbInfo))
                            {
                                Ceki_Olustur_Id = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                if (FinansId == 0)
                                {
                                    FinansId = FinansIdBul();
                                }
                                string FinDtKaydet = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                                // The cari is borçlu and the cheque alacaklı; ISLEM_TARIHI is the
                                // issue date.
                                FinDtKaydet += "(" + Ceki_Olustur_Id.ToString() + "," + FinansId.ToString() + ",17," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(CekKur) + "," + DbaFirmaId.ToString() + "," + FinansCekId.ToString() + "," + DataLayer.RakamSQL(Tutar) + ",0,0,0,'" + Vadetar.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + CekTarihi.ToString("yyyy-MM-dd") + "',0)";
                                if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                                {
                                    KayitEklenen++;
                                    BTX.Text = "Verilen Çekler [" + PBar.Value + " > " + PBar.Maximum + "] ";
                                }
                                else
                                {
                                    KayitHatali++;
                                    TX.Text += "Finans Kaydedilemedi.\r\n";
                                }
                            }
                            else
                            {
                                KayitHatali++;
                                TX.Text += "Finans Çek Kaydedilemedi.\r\n";
                            }
                        }
                    }
                    else
                    {
                        KayitTekrar++;
                    }
                }
                if (cCekSenetBakiyeVerme.Checked)
                {
                    // With the option checked, the type-17 rows get closing rows against the
                    // transfer cost card.
                    Aktar_CekSenetBakiyeKapat(FinansId, 17);
                }
                PBar.Value = 0;
                BTX.Text = "Verilen Çekler Aktarıldı..!";
                TX.Text += OzetSkor();
            }
        }

        /// <summary>
        /// Writes received cheques as FINANS_CEK rows of type 21 for their open amount, each with a
        /// detail row on a shared header where the cheque is borçlu and the cari alacaklı. Cheques
        /// whose source status is 2 (passed to a cari) or 15 (passed to a bank) get a second detail
        /// on a separate header that moves them, and their type is changed. A cheque already there
        /// for the same cari, number and due date counts as a repeat.
        /// </summary>
        void Aktar_AlinanCekler()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            if (TBDovizAd == null || TBDovizAd.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            if (TBBankalar == null || TBBankalar.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBBankalar, "SELECT * FROM BANKA", ErpProgram.dbInfo);
            }
            DataTable VTBCek = new DataTable();
            // The source query keeps only cheques with an open amount and filters some statuses
            // out; see KomutGetir.
            string Sorgu = KomutGetir("CK_AlinanCekler");

            DataLayer.TabloDoldur(ref VTBCek, Sorgu, Veritabani);
            if (VTBCek != null && VTBCek.Rows.Count > 0)
            {
                long FinansId = 0;
                long DbaFinansD = 0;
                // Source statuses that mean the cheque was passed on: 2 to a cari, 15 to a bank.
                string[] IslemYonleri = new string[] { "2", "15" };

                long TahsilatCekId = 0;

                long KasaAdId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);
                if (KasaAdId == -1)
                {
                    TX.Text += "Tanımlı Kasa Bulunamadı. Çekleri Aktarabilmek için Kasa tanımlayınız.\r\n";
                    return;
                }

                KayitToplam = VTBCek.Rows.Count;
                PBar.Maximum = VTBCek.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow Cek in VTBCek.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    long cekId = 0;
                    // PORTNO is used as the cheque key and written as CEK_TANITIM_NO.
                    if (!long.TryParse(Cek["PORTNO"].ToString(), out cekId)) { cekId = 0; };
                    long SenetNo = 0;
                    if (!long.TryParse(Cek["PORTNO"].ToString(), out SenetNo)) { SenetNo = 0; };
                    string FisBelgeNo = Cek["KESIDEEDEN"].ToString();
                    string FirmaKodu = Cek["KESIDEYERI"].ToString();
                    DateTime CekTarihi;
                    if (!DateTime.TryParse(Cek["KESIDETARIHI"].ToString(), out CekTarihi)) { CekTarihi = DateTime.Now; }
                    DateTime Vadetar;
                    if (!DateTime.TryParse(Cek["VADE"].ToString(), out Vadetar)) { Vadetar = DateTime.Now.Date; }
                    decimal Tutar;
                    if (!decimal.TryParse(Cek["TUTAR"].ToString(), out Tutar)) { Tutar = 0; }
                    decimal Kur;
                    if (!decimal.TryParse(Cek["KUR"].ToString(), out Kur)) { Kur = 0; }
                    decimal Tahsilat;
                    if (!decimal.TryParse(Cek["TAHSILAT"].ToString(), out Tahsilat)) { Tahsilat = 0; }
                    // The open amount is the face amount minus what was collected, floored at 0.
                    // Example: 1000 with 250 collected gives 750.
                    decimal Kalan = Tutar - Tahsilat;
                    if (Kalan < 0) { Kalan = 0; }
                    string ParaBirim = Cek["PARABIRIMI"].ToString();
                    long NewStatus;
                    if (!long.TryParse(Cek["STATUS"].ToString(), out NewStatus)) { NewStatus = 0; }
                    string BankaKodu = Cek["BANKAKODU"].ToString();
                    string BankaAdi = Cek["BANKAADI"].ToString();
                    string BankaHesapNo = Cek["BANKAHESAPNO"].ToString();
                    string FirmaAd = Cek["FIRMAKODU"].ToString();
                    string FirmaKod = Cek["FIRMAADI"].ToString();
                    string Sube = Cek["SUBE"].ToString();
                    string CekBelgeNo = Cek["BELGENO"].ToString();
                    TimeSpan vdSpn = Vadetar.Subtract(CekTarihi);

                    long DbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD='" + SqlMetin(ParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR")) + "'");
                    if (DbaDovizAd == -1) { DbaDovizAd = 1; }
                    decimal CekKur;
                    if (!decimal.TryParse(Cek["KUR"].ToString(), out CekKur)) { CekKur = 1; }
                    long DbaFirmaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SqlMetin(FirmaAd.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    if (DbaFirmaId == -1) { DbaFirmaId = ErpProgram.VarsayilanCariId; }
                    // The repeat check here does not include the source key.
                    long FinansCekId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_CEK WHERE CARI_ID=" + DbaFirmaId.ToString() + " AND CEK_NO='" + SqlMetin(CekBelgeNo) + "' AND TARIH='" + Vadetar.ToString("yyyy-MM-dd") + "'", -1, ErpProgram.dbInfo);
                    if (FinansCekId == -1)
                    {
                        {
                            string Vergin = DataLayer.SQLString("SELECT TOP 1 VERGI_NUMARASI FROM CARI WHERE ID=" + DbaFirmaId.ToString(), "", ErpProgram.dbInfo);

                            long DbaBankaId = DataLayer.IdBulDataTable(TBBankalar, "KOD='" + SqlMetin(BankaAdi.Trim().ToUpper()) + "'");
                            if (DbaBankaId < 0)
                            {
                                Banka B = new Banka();
                                DbaBankaId = B.BankaEkle(BankaAdi, BankaAdi, Sube, 0);
                            }


                            FinansCekId = DataLayer.SQLSequences("FINANS_CEK", ErpProgram.dbInfo);
                            DbaFinansD = -1;
                            string SenSorgu = "INSERT INTO FINANS_CEK ([ID],[MUSTERI_EVRAGI],[BANKA],[SUBE],[HESAPNO],[SAHIBI],[CIRO],[CEK_NO],[KESIDE_YERI],[TARIH],[DOVIZ_AD],[TUTAR],[FINANS_CEK_TURU],[KASA_AD],[CARI_ID],[CEK_TANITIM_NO],[VERGI_NUMARASI],[MOBIL_MI],[GUN]) VALUES ";
                            // Type 21, with the open amount, not the face amount, written as
                            // TUTAR.
                            SenSorgu += "(" + FinansCekId.ToString() + ",0," + DbaBankaId.ToString() + ",'" + SqlMetin(Sube) + "','" + SqlMetin(BankaHesapNo) + "','" + SqlMetin(FirmaKod) + "',null,'" + SqlMetin(CekBelgeNo) + "','" + SqlMetin(FirmaKodu) + "','" + Vadetar.ToString("yyyy-MM-dd") + "'," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(Kalan) + ",21," + KasaAdId.ToString() + "," + DbaFirmaId.ToString() + "," + cekId.ToString() + ",'" + SqlMetin(Vergin) + "',0," + (vdSpn.Days + 1).ToString() + ")";
                            if (DataLayer.SQLCalistir(SenSorgu, ErpProgram.dbInfo))
                            {
                                DbaFinansD = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                if (FinansId == 0)
                                {
                                    FinansId = FinansIdBul();
                                }
                                string FinDtKaydet = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                                // Cheque borçlu, cari alacaklı, open amount, issue date as
                                // ISLEM_TARIHI.
                                FinDtKaydet += "(" + DbaFinansD.ToString() + "," + FinansId.ToString() + ",21," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(CekKur) + "," + FinansCekId.ToString() + "," + DbaFirmaId.ToString() + "," + DataLayer.RakamSQL(Kalan) + ",0,0,0,'" + Vadetar.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + CekTarihi.ToString("yyyy-MM-dd") + "',0)";
                                if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                                {
                                    KayitEklenen++;
                                    BTX.Text = "Alınan Çekler [" + PBar.Value + " > " + PBar.Maximum + "] ";
                                }
                                else
                                {
                                    KayitHatali++;
                                    TX.Text += "Finans Kaydedilemedi.\r\n";
                                }
                            }
                            else
                            {
                                KayitHatali++;
                                TX.Text += "Çek Kaydedilemedi. \r\n";
                            }
                        }
                        // DbaFinansD is positive only when this row's cheque was just written.
                        if (DbaFinansD > 0)
                        {
                            if (IslemYonleri.Contains(NewStatus.ToString()))
                            {
                                long DbaBankaId = 0, DbaCariBanka = 0;
                                string SMBilgi = Cek["KARSIKOD"].ToString();
                                // Status 2: the receiver is a cari found by exact code; when none
                                // is found, nothing is moved.
                                if (NewStatus == 2)
                                {
                                    DbaBankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + SqlMetin(SMBilgi) + "'", -1, ErpProgram.dbInfo);
                                    DbaCariBanka = 22;
                                }
                                // Status 15: the bank is found by code or created, then a
                                // BANKA_HESAP of type 2 under it is found or created.
                                if (NewStatus == 15)
                                {
                                    long BankaBankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE KOD='" + SqlMetin(SMBilgi) + "'", -1, ErpProgram.dbInfo);
                                    if (BankaBankaId == -1)
                                    {
                                        Banka B = new Banka();
                                        BankaBankaId = B.BankaEkle(SMBilgi, SMBilgi, "Şube Giriniz", 0);
                                    }
                                    if (BankaBankaId > 0)
                                    {
                                        DbaBankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_HESAP WHERE BANKA_HESAP_TURU=2 AND BANKA=" + BankaBankaId.ToString() + " AND (ISNULL(AD,'')='" + SqlMetin(SMBilgi) + "' OR ISNULL(AD,'')='')", -1, ErpProgram.dbInfo);
                                        if (DbaBankaId <= 0)
                                        {
                                            BankaHesap BanHesp = new BankaHesap();
                                            DbaBankaId = BanHesp.BankaHesapEkle(BankaBankaId, SMBilgi, "H00001", "", DbaDovizAd, false, 2);
                                        }
                                    }
                                    DbaCariBanka = 23;
                                }
                                // The pass-on detail uses type 22 for a cari or 23 for a bank,
                                // with the receiver as borçlu and the cheque as alacaklı.
                                if (DbaBankaId > 0)
                                {
                                    if (TahsilatCekId <= 0)
                                    {
                                        TahsilatCekId = FinansIdBul();
                                    }
                                    long Ceki_Olustur_Id = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                    string FinDtKaydet = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                                    FinDtKaydet += "(" + Ceki_Olustur_Id.ToString() + "," + TahsilatCekId.ToString() + "," + DbaCariBanka.ToString() + "," + DbaDovizAd.ToString() + "," + DataLayer.RakamSQL(CekKur) + "," + DbaBankaId.ToString() + "," + FinansCekId.ToString() + "," + DataLayer.RakamSQL(Kalan) + ",0,0,0,'" + Vadetar.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + CekTarihi.ToString("yyyy-MM-dd") + "',0)";

                                    // The cheque's type follows the pass-on, set only after the
                                    // detail insert succeeded.
                                    string Sorgu2 = "UPDATE FINANS_CEK SET FINANS_CEK_TURU=" + DbaCariBanka.ToString() + " WHERE ID=" + FinansCekId.ToString();
                                    if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                                    {
                                        if (DataLayer.SQLCalistir(Sorgu2, ErpProgram.dbInfo))
                                        {

                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        KayitTekrar++;
                    }
                }
                // Closing covers the type-21 rows of the main header and the type-22 rows of the
                // pass-on header.
                if (cCekSenetBakiyeVerme.Checked)
                {
                    Aktar_CekSenetBakiyeKapat(FinansId, 21);
                    Aktar_CekSenetBakiyeKapat(TahsilatCekId, 22);
                }
                BTX.Text = "Alınan Çekler Aktarıldı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
                return;
            }
            // Reached only when the source query returned nothing: its error, or that there are none.
            TX.Text += (VTBCek == null ? DataLayer.HataMesaj.Message : "Alınan Çek Bulunamadı ..!") + "\r\n";
        }

        /// <summary>
        /// Creates a target stock group for each distinct non-empty value in the chosen source
        /// column, then reloads the group table. Only when at least one value was found does it set
        /// the flag that lets the stock card step run.
        /// </summary>
        private void Aktar_StokGrup()
        {
            if (CBStokGrup.SelectedIndex < 0)
            {
                // With nothing selected, the first entry (KOD1) is used. This needs the entries
                // that loading the firm list adds.
                CBStokGrup.SelectedIndex = 0;
            }
            if (CBStokGrup.SelectedIndex > -1)
            {
                TBStokGrup.Reset();
                // Index 2 selects column KOD3.
                StokGrupKolon = "KOD" + (CBStokGrup.SelectedIndex + 1).ToString();
                DataTable GrupTablosu = new DataTable();
                // The column name is taken straight from the combo index, so it is always one of
                // KOD1 to KOD10.
                DataLayer.TabloDoldur(ref GrupTablosu, @"SELECT DISTINCT " + StokGrupKolon + " GRUP FROM " + FirmaOnEk + "TBLSTOKLAR WHERE " + StokGrupKolon + " IS NOT NULL AND " + StokGrupKolon + "<>''", Veritabani);
                if (GrupTablosu != null && GrupTablosu.Rows.Count > 0)
                {
                    PBar.Maximum = GrupTablosu.Rows.Count;
                    PBar.Minimum = 0;
                    PBar.Value = 0;
                    TX.Text += "Stok Grupları [" + StokGrupKolon + "] Aktarılıyor.\r\n";
                    StokGrup SG = new StokGrup();
                    foreach (DataRow R in GrupTablosu.Rows)
                    {
                        // StokGrupKaydet returns -1 on failure; failures are logged, not counted.
                        if (SG.StokGrupKaydet(R["GRUP"].ToString()) == -1)
                        {
                            TX.Text += "Stok Grubu Eklenemedi [" + R["GRUP"].ToString() + "]\r\n";
                        }
                    }
                    StokGrupAktarildi = true;
                }
            }
            else
            {
                TX.Text += "Stok Grubu Seçilmemiş. Stok Aktarımları Yapılamaz.";
            }
            // Reloaded in every case, so card rows see the groups just written.
            DataLayer.TabloDoldur(ref TBStokGrup, "SELECT * FROM STOK_GRUP", ErpProgram.dbInfo);
        }

        /// <summary>
        /// Writes one opening balance per source bank and currency. The net of BORC minus ALACAK
        /// over the period's bank movements is booked between a bank account and the firm's
        /// transfer cost card. A row already there for the same account, type and description
        /// counts as a repeat.
        /// </summary>
        private void Aktar_BankaBakiye()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            if (TBDovizAd == null || TBDovizAd.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }

            DataTable VTBakiye = new DataTable();
            // The LEFT JOIN keeps movements whose bank is missing; their KOD is then empty.
            DataLayer.TabloDoldur(ref VTBakiye, @"SELECT H.BANKANO,B.KOD,H.PARABIRIMI,SUM(H.BORC-H.ALACAK) BAKIYE FROM " + FirmaOnEk + DonemOnEk + @"TBLBANKAHAREKETLERI H LEFT JOIN " + FirmaOnEk + @"TBLBANKALAR B ON B.IND=H.BANKANO
GROUP BY H.BANKANO,B.KOD,H.PARABIRIMI", Veritabani);
            if (VTBakiye != null && VTBakiye.Rows.Count > 0)
            {
                KayitToplam = VTBakiye.Rows.Count;
                PBar.Maximum = VTBakiye.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                // The counter card for all balance rows, from the firm constants; -1 when there is
                // none.
                long VarsayilanDevirTuru = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
                long FinansId = 0;
                Banka B = new Banka();
                BankaHesap BH = new BankaHesap();
                foreach (DataRow R in VTBakiye.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    string bknBanka = R["KOD"].ToString();
                    string bknParaBirim = R["PARABIRIMI"].ToString();
                    // Unknown currencies fall back to ID 1.
                    long bknDbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD='" + SqlMetin(bknParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR")) + "'");
                    if (bknDbaDovizAd <= 0) { bknDbaDovizAd = 1; }
                    decimal BakiyeDeger;
                    if (!decimal.TryParse(R["BAKIYE"].ToString(), out BakiyeDeger)) { BakiyeDeger = 0; }
                    long bknBankaHId = 0;
                    // BankaEkle returns the ID of an existing bank as well, so this yields the
                    // target bank for the code. BankaHesapEkle is then asked for an account of
                    // type 1 under it in the row's currency.
                    long bknCariBankaId = B.BankaEkle(bknBanka, bknBanka, "Şube Giriniz", 0);
                    if (bknCariBankaId > 0)
                    {
                        bknBankaHId = BH.BankaHesapEkle(bknCariBankaId, bknBanka, "", "", bknDbaDovizAd, false, 1);
                    }

                    if (bknBankaHId > 0)
                    {
                        string Det = "";
                        // A positive balance is type 64 and a negative one type 107.
                        if (BakiyeDeger > 0)
                        {
                            Det = "64";
                        }
                        else if (BakiyeDeger < 0)
                        {
                            Det = "107";
                        }
                        // The description holds the bank code and the balance text as read. A
                        // rerun with the same balance finds it and counts a repeat, while a
                        // changed balance writes a new row.
                        string Acikl = "VegaWin > " + bknBanka + " > " + R["BAKIYE"].ToString();

                        long DbaDetayId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_DETAY WHERE (KART_BORCLU=" + bknBankaHId.ToString() + " OR KART_ALACAKLI=" + bknBankaHId.ToString() + ") AND FINANS_ISLEM_TURU=" + Det + " AND ACIKLAMA='" + SqlMetin(Acikl) + "'", -1, ErpProgram.dbInfo);
                        if (DbaDetayId == -1)
                        {
                            if (FinansId == 0)
                            {
                                FinansId = FinansIdBul();
                            }
                            DbaDetayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            decimal Kur = 1;
                            // Foreign currencies take the latest selling rate, or 1 when no rate
                            // is found.
                            if (bknDbaDovizAd > 1)
                            {
                                Kur = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + bknDbaDovizAd.ToString() + "'", 1, ErpProgram.dbInfo);
                            }
                            string BorcKart = "0";
                            string AlacakKart = "0";
                            // A positive balance puts the bank account as borçlu and the cost card
                            // as alacaklı; a negative one swaps them.
                            if (BakiyeDeger > 0)
                            {
                                BorcKart = bknBankaHId.ToString();
                                AlacakKart = VarsayilanDevirTuru.ToString();
                            }
                            else if (BakiyeDeger < 0)
                            {
                                AlacakKart = bknBankaHId.ToString();
                                BorcKart = VarsayilanDevirTuru.ToString();
                            }

                            string FinDtKaydet = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES ";
                            // Rate and amount are printed with six decimals and a dot; the amount
                            // is absolute. Example: -1234.5 becomes 1234.500000.
                            FinDtKaydet += "(" + DbaDetayId.ToString() + "," + FinansId.ToString() + "," + Det + "," + bknDbaDovizAd.ToString() + "," + Kur.ToString("#0.#00000").Replace(",", ".") + "," + BorcKart + "," + AlacakKart + "," + Math.Abs(BakiyeDeger).ToString("#0.#00000").Replace(",", ".").Replace("-", "") + ",0,0,0,CAST(GETDATE() AS DATE),0,'" + SqlMetin(Acikl) + "',0,GETDATE(),0)";

                            if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                            {
                                KayitEklenen++;
                                BTX.Text = "Bakiye Aktarıldı..! Banka Kod : " + bknBanka + " , Bakiye : " + BakiyeDeger.ToString() + "\r\n";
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
                }
                PBar.Value = 0;
                BTX.Text = "Banka Bakiyeleri Aktarıldı..!";
                TX.Text += OzetSkor();
                return;
            }
        }

        /// <summary>
        /// Creates target banks from source banks with MUSBANKA 0. Only code, name and branch are
        /// passed to BankaEkle. A bank is counted as added when the call drew a new ID onto
        /// DataLayer.SQListe, and as a repeat otherwise.
        /// </summary>
        private void Aktar_BankaKart()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            DataTable VTBanka = new DataTable();
            DataLayer.TabloDoldur(ref VTBanka, "SELECT * FROM " + FirmaOnEk + "TBLBANKALAR WHERE MUSBANKA=0", Veritabani);
            if (VTBanka != null && VTBanka.Rows.Count > 0)
            {
                PBar.Maximum = VTBanka.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                KayitToplam = VTBanka.Rows.Count;
                foreach (DataRow R in VTBanka.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    long bknInd;
                    if (!long.TryParse(R["IND"].ToString(), out bknInd)) { bknInd = 0; }
                    string bknKod = R["KOD"].ToString();
                    string bknAd = R["ADI"].ToString();
                    string bknSube = R["SUBE"].ToString();
                    string bknTel = R["TEL"].ToString();
                    string bknFax = R["FAX"].ToString();
                    string bknYetk = R["YETKILI"].ToString();
                    string bknBankHesaNo = R["HESAPNO"].ToString();
                    string bknParaBirim = R["PARABIRIMI"].ToString();
                    Banka Bsavekle = new Banka();
                    // A bank already there comes back with its ID too; only a new one draws an ID onto SQListe.
                    int bknOnceki = DataLayer.SQListe.Count;
                    // A result of 0 or less is neither added nor repeat.
                    if (Bsavekle.BankaEkle(bknKod, bknAd, bknSube) > 0)
                    {
                        if (DataLayer.SQListe.Count > bknOnceki) KayitEklenen++; else KayitTekrar++;
                    }
                }
                BTX.Text = "Banka Kartları Açıldı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
            }
        }
        /// <summary>
        /// Writes opening stock quantities. Per depot and direction, one slip is found by its
        /// description or created, and each stock with a non-zero net quantity becomes one
        /// FIS_DETAY line at its purchase price. A line already on the slip with the same barcode
        /// or code and the fixed description counts as a repeat. Yonu must be "&gt;" or "&lt;".
        /// </summary>
        private void Aktar_StokMiktar(string Yonu)
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            // Depots are copied and the location hashtable filled first; rows whose depot is not
            // in it are skipped.
            Aktar_Depolar();
            DataTable VTBDepolar = new DataTable();
            // Only active source stocks are taken unless the passive stock option is checked.
            String Sorgu = " AND S.STATUS=1";
            if(cPasifStoklarAktar!=null && cPasifStoklarAktar.Checked)
            {
                Sorgu = "";
            }
            // Net inventory per depot, stock type, code, main-unit barcode and purchase price.
            // HAVING keeps positive (">") or negative ("<") sums, and ABS makes the quantity
            // positive either way. Stock type 7 is left out. Ordering by depot keeps each depot's
            // rows together, which the slip caching below relies on.
            string DpSorgu = "SELECT D.DEPOADI,S.STOKTIPI,S.STOKKODU,B.BARCODE,ABS(SUM(H.ENVANTER)) MIKTAR,S.ALISFIYATI FROM " + FirmaOnEk + DonemOnEk + @"TBLDEPOENVANTER H INNER JOIN " + FirmaOnEk + @"TBLDEPOLAR D ON D.IND=H.DEPO
INNER JOIN " + FirmaOnEk + @"TBLSTOKLAR S ON S.IND=H.STOKNO INNER JOIN " + FirmaOnEk + @"TBLBIRIMLEREX B ON B.IND=S.ANABIRIM WHERE S.STOKTIPI<>7 " + Sorgu + @" GROUP BY D.DEPOADI,S.STOKTIPI,S.STOKKODU,B.BARCODE,S.ALISFIYATI HAVING SUM(H.ENVANTER)" + Yonu + @"0 ORDER BY 1,2";
            DataLayer.TabloDoldur(ref VTBDepolar, DpSorgu, Veritabani);
            if (VTBDepolar != null && VTBDepolar.Rows.Count > 0)
            {
                KayitToplam = VTBDepolar.Rows.Count;
                PBar.Maximum = VTBDepolar.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                // Location of the slip held in FisId; the slip is looked up or created again only
                // when the depot changes.
                long fisLokasyon = 0;
                long FisId = 0;
                long StokId = 0;
                long FisGirisTurId = 0;
                decimal FisGiris = 0, FisCikis = 0;
                foreach (DataRow R in VTBDepolar.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    long depId;
                    if (HTLokasyon.Contains(R["DEPOADI"].ToString().ToUpper()))
                    {
                        depId = long.Parse(HTLokasyon[R["DEPOADI"].ToString().ToUpper()].ToString());
                    }
                    else
                    {
                        depId = 0;
                        TX.Text += "Lokasyon Bulunamadı [" + R["DEPOADI"].ToString() + "] \r\n";
                        Application.DoEvents();
                        continue;
                    }
                    if (depId != fisLokasyon)
                    {
                        // The slip is found by a description built from the location ID and the
                        // direction, so a rerun reuses the same slip.
                        FisId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FIS WHERE ACIKLAMA='VegaWin>Erp[" + depId.ToString() + "](" + Yonu + ")'", -1, ErpProgram.dbInfo);
                        if (FisId == -1)
                        {
                            Fis F = new Fis();
                            // Any other direction stops the step, since Yonu is also placed into
                            // the SQL.
                            if (Yonu != ">" & Yonu != "<")
                            {
                                TX.Text += "İşlem Yönü Uyumsuz [" + Yonu + "]";
                                Application.DoEvents();
                                return;
                            }
                            if (Yonu == ">")
                            {
                                // Stock-in slip for ">", stock-out slip for "<", dated now on the
                                // depot's location.
                                FisId = F.YeniStokGiris(DateTime.Now, depId, ref StokId, "VegaWin>Erp[" + depId.ToString() + "](" + Yonu + ")");
                            }
                            if (Yonu == "<")
                            {
                                FisId = F.YeniStokCikis(DateTime.Now, depId, ref StokId, "VegaWin>Erp[" + depId.ToString() + "](" + Yonu + ")");
                            }
                            // On failure fisLokasyon is not updated, so the next row of the same
                            // depot tries again.
                            if (FisId <= 0)
                            {
                                TX.Text += "Fiş Id Alınamadı.";
                                Application.DoEvents();
                                continue;
                            }
                        }
                        fisLokasyon = depId;
                    }
                    // Quotes are removed from the code here because it goes into the SQL without
                    // SqlMetin.
                    string stokCode = R["STOKKODU"].ToString().Replace("'", "");
                    string stokBarcode = R["BARCODE"].ToString();
                    decimal stokCount;
                    if (!decimal.TryParse(R["MIKTAR"].ToString(), out stokCount)) { stokCount = 0; }
                    decimal stokAlFy;
                    if (!decimal.TryParse(R["ALISFIYATI"].ToString(), out stokAlFy)) { stokAlFy = 0; }
                    // Repeat check on the slip, by barcode or code and the fixed line description.
                    long FisDetayId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FIS_DETAY WHERE FIS=" + FisId.ToString() + " AND (BARKOD='" + SqlMetin(stokBarcode) + "' OR KOD='" + stokCode.Trim() + "') AND ACIKLAMA='VegaWin > Erp12'", -1, ErpProgram.dbInfo);
                    // A zero quantity also counts as a repeat.
                    if (stokCount != 0 && FisDetayId == -1)
                    {
                        if (Yonu == ">")
                        {
                            // Type 19 with the quantity as MIKTAR_GIRIS for stock-in; type 20 with
                            // MIKTAR_CIKIS for stock-out.
                            FisGiris = stokCount;
                            FisCikis = 0;
                            FisGirisTurId = 19;
                        }
                        if (Yonu == "<")
                        {
                            FisGiris = 0;
                            FisCikis = stokCount;
                            FisGirisTurId = 20;
                        }
                        FisDetayId = DataLayer.SQLSequences("FIS_DETAY", ErpProgram.dbInfo);
                        string SOnc2 = @"INSERT INTO FIS_DETAY ([ID],[FIS],[LOKASYON],[STOK],[STOK_CINSI],[STOK_BIRIM],[BARKOD],[KOLI_BARKODU],[DOVIZ_AD],[CARPAN],[KAB],[MIKTAR_FIS],[MIKTAR_BEDELSIZ],[MIKTAR_GIRIS],[MIKTAR_CIKIS],[ANLASMA_FIYAT],[FIYAT],[DAHIL_FIYAT],[TUTAR],[DAHIL_TUTAR],[ISKONTO],[ISKONTO_HESAP],[OTV_ORAN],[OTV_TUTAR],[KDV_TOPTAN],[TEVKIF],[KUR],[PUAN],[FIYAT_FARKI],[SERINO_ZORUNLU],[FK_PERSONEL],[SATIR],[YEREL_KARSI_FIYAT],[BELGE_TARIHINDEKI_SON_ALIS_FIYATI],[HK_MIKTAR_FIS],[FATRALANDIRILMIS_IRSALIYEMI],[URETILENMI],[FK_VERGI_MUAFIYET_KODU],[TOPLAM_SATIR_ISKONTOSU],[TOPLAM_FIS_ISKONTOSU],[TOPLAM_OTV],[TOPLAM_KDV_MATRAHI],[TOPLAM_KDV],[TOPLAM_TEVKIF],[HESAPLANAN_FIYAT],[PRIM],[FIS_DETAY_SATIR_TURU],[LISTE_FIYATI],[RECETE_MALIYET_ORANI],[JOKER],[RECETE],[PARTINO],[PARTINO_ZORUNLU],[YEREL_FIYAT],[FIS_TARIHI],[ISLENDI],[ACIKLAMA],[KOD],[BAGLI_SATIR],[FIS_TURU],[MASA],[AMBALAJ_BIRIM],[AMBALAJ_MIKTAR],[AMBALAJ_CARPAN],[GTIPNO],[POS_PROMASYON],[POS_PROMASYON_TOPLAM],[FK_STOK_TEVKIF_LESTE]) ";
                        // TUTAR is quantity times purchase price, e.g. 3 × 12.5 = 37.5. The
                        // tax-inclusive price and amount are computed in SQL from the stock's
                        // KDV_TOPTAN. TOP 1 picks a single barcode row when the code has several.
                        SOnc2 += "SELECT TOP 1 " + FisDetayId.ToString() + "," + FisId.ToString() + "," + depId.ToString() + @",S.ID,S.STOK_CINSI,SSB.STOK_BIRIM,BAR.BARKOD,'',1,SSB.CARPAN,1," + DataLayer.RakamSQL(stokCount) + @",0," + DataLayer.RakamSQL(FisGiris) + "," + DataLayer.RakamSQL(FisCikis) + ",0," + DataLayer.RakamSQL(stokAlFy) + "," + DataLayer.RakamSQL(stokAlFy) + "*((V.KDV_TOPTAN+100)/100)," + DataLayer.RakamSQL(stokCount * stokAlFy) + "," + DataLayer.RakamSQL(stokCount * stokAlFy) + "*((V.KDV_TOPTAN+100)/100),'',0,0,0,V.KDV_TOPTAN,0,1,0,0,/*SERİ*/ 0,0,0,0," + DataLayer.RakamSQL(stokAlFy) + "," + DataLayer.RakamSQL(stokCount) + @",0,0,0,0,0,0," + DataLayer.RakamSQL(stokAlFy * stokCount) + "," + DataLayer.RakamSQL(stokAlFy * stokCount) + "*V.KDV_TOPTAN/100,0," + DataLayer.RakamSQL(stokAlFy) + @",0,0,0,0,'',0,'',0,0,GETDATE(),0,'VegaWin > Erp12',S.KOD,0," + FisGirisTurId.ToString() + @",0,SSB.VARSAYILAN_AMBALAJ,1,1,'',0,0,S.STOK_TEVKIF_LESTE   FROM STOK_BARKOD BAR 
INNER JOIN STOK_STOK_BIRIM SSB ON SSB.ID=BAR.STOK_STOK_BIRIM
INNER JOIN STOK S ON S.ID=SSB.STOK
LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI";
                        // Matches the target row by barcode or by stock code.
                        SOnc2 += @"  WHERE BAR.BARKOD='" + SqlMetin(stokBarcode) + "' OR S.KOD='" + stokCode + "'";
                        // HataMesaj carries the last database error and is added to the log.
                        if (!DataLayer.SQLCalistir(SOnc2, ErpProgram.dbInfo))
                        {
                            KayitHatali++;
                            TX.Text += "Eklenemedi... \r\n" + DataLayer.HataMesaj.ToString() + "\r\n";
                        }
                        else
                        {
                            BTX.Text = "Stok Miktarları Aktarılıyor [" + PBar.Value + " > " + PBar.Maximum + "] \r\n " + stokCode;
                            KayitEklenen++;
                        }

                    }
                    else
                    {
                        KayitTekrar++;
                    }
                }
                BTX.Text = "Stok Miktarları Aktarıldı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
                return;
            }
        }
        /// <summary>
        /// Creates a target location for each source depot through LokasyonEkle. It then fills the
        /// location hashtable with the upper-cased names and IDs of all target locations. If the
        /// source has no depots, the hashtable keeps what it held.
        /// </summary>
        private void Aktar_Depolar()
        {
            DataTable VTBDepolar = new DataTable();
            DataLayer.TabloDoldur(ref VTBDepolar, "SELECT * FROM " + FirmaOnEk + "TBLDEPOLAR", Veritabani);
            if (VTBDepolar != null && VTBDepolar.Rows.Count > 0)
            {
                Lokasyon L = new Lokasyon();
                foreach (DataRow R in VTBDepolar.Rows)
                {
                    L.LokasyonEkle(R["DEPOADI"].ToString(), 0);
                }
                TX.Text += "Lokasyonlar Aktarıldı..! \r\n";
                DataLayer.HashDoldur(ref HTLokasyon, "SELECT UPPER(AD) AD,ID FROM LOKASYON", ErpProgram.dbInfo);
            }
        }
        /// <summary>
        /// Matches source tax groups to target tax rows. A match takes the group's name and
        /// register department number; a group without a match gets a new tax row. Runs before
        /// every stock card transfer, so card rows can find their tax by department.
        /// </summary>
        private void Aktar_Departman()
        {
            DataTable TBDepartmanlar = new DataTable();
            DataLayer.TabloDoldur(ref TBDepartmanlar, "SELECT * FROM " + FirmaOnEk + "TBLKDVGRUPLARI", Veritabani);
            if (TBDepartmanlar != null && TBDepartmanlar.Columns.Count > 0 && TBDepartmanlar.Rows.Count > 0)
            {
                foreach (DataRow R in TBDepartmanlar.Rows)
                {
                    long Ind = 0;
                    if (!long.TryParse(R["IND"].ToString(), out Ind)) { Ind = 0; }
                    decimal kdv = 0;
                    if (!decimal.TryParse(R["KDV"].ToString(), out kdv)) { kdv = 0; }
                    string Acklma = R["ACIKLAMA"].ToString();
                    long Departman = 0;
                    if (!long.TryParse(R["DEPARTMAN"].ToString(), out Departman)) { Departman = 0; }
                    // A tax row matches when its retail rate equals the group's rate, printed with
                    // no decimals (18.00 gives 18), and its name starts with "KDV " or equals the
                    // group text.
                    long VergiId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE KDV_PAREKENDE=" + kdv.ToString("#0") + " AND (AD LIKE 'KDV %' OR AD='" + SqlMetin(Acklma) + "')", -1, ErpProgram.dbInfo);
                    if (VergiId > 0)
                    {
                        DataLayer.SQLCalistir("UPDATE STOK_VERGI SET AD='" + SqlMetin(Acklma) + "',KASA_DEPARTMAN_NO=" + Departman.ToString() + " WHERE ID=" + VergiId.ToString(), ErpProgram.dbInfo);
                    }
                    else
                    {
                        StokVergi SV = new StokVergi();
                        // The rate is cut to an integer and used for both rate arguments.
                        VergiId = SV.StokVergiEkle(Acklma, (int)kdv, (int)kdv, Departman, 1);
                    }
                }
            }
        }
        /// <summary>
        /// Copies stock cards and their units, barcodes and prices. Departments run first, and the
        /// step stops unless the group step ran in this run. A new card takes its group, tax,
        /// brand, origin and nine special codes from lookups that create missing entries. Every
        /// card, new or existing, then has its units, barcodes and prices added. Source type 7
        /// reads per-row colors and sizes; other types add barcodes and prices only for newly
        /// created units.
        /// </summary>
        private void Aktar_StokKart()
        {
            Aktar_Departman();
            if (!StokGrupAktarildi)
            {
                TX.Text += "Stok Grup Aktarılmamış. \r\n";
                return;
            }
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }

            StokOzelKod SozKod = new StokOzelKod();
            // Loads all special codes into SozKod.hListe, so most lookups below need no query.
            SozKod.TumunuOku();


            // Brand and origin columns come from their combos; the defaults set at load time are
            // KOD1 and KOD5.
            StokMarkaKolon = "KOD" + (CBMarka.SelectedIndex + 1).ToString();
            StokMenseiKolon = "KOD" + (CMMensei.SelectedIndex + 1).ToString();
            DataTable VTBStokKart = new DataTable();
            string SQLCmd = "";
            string Sorgu = " AND S.STATUS=1";
            if (cPasifStoklarAktar != null && cPasifStoklarAktar.Checked)
            {
                Sorgu = "";
            }
            // Only source stocks with IND above 99 and type other than 8 are taken, and only
            // active ones unless the passive option is checked.
            SQLCmd = "SELECT S.*,CAST(K.KDV AS INT) SATISKDVORANI,K.DEPARTMAN FROM " + FirmaOnEk + "TBLSTOKLAR S LEFT JOIN " + FirmaOnEk + @"TBLKDVGRUPLARI K ON K.IND=S.KDVGRUBU WHERE S.IND>99 AND STOKTIPI<>8" + Sorgu;
            if (TBBirimler != null && TBBirimler.Rows.Count > 0)
            {
                // Lookup tables are emptied and reloaded so they hold entries created by earlier
                // steps.
                TBBirimler.Clear();
            }
            if (TBStokGrup != null && TBStokGrup.Rows.Count > 0)
            {
                TBStokGrup.Clear();
            }
            if(TBStokVergi!= null && TBStokVergi.Rows.Count > 0)
            {
                TBStokVergi.Clear();
            }
            DataLayer.TabloDoldur(ref TBStokVergi, "SELECT * FROM STOK_VERGI", ErpProgram.dbInfo);
            DataLayer.TabloDoldur(ref TBBirimler, "SELECT * FROM STOK_BIRIM", ErpProgram.dbInfo);
            DataLayer.TabloDoldur(ref TBStokGrup, "SELECT * FROM STOK_GRUP", ErpProgram.dbInfo);
            DataLayer.TabloDoldur(ref VTBStokKart, SQLCmd, Veritabani);
            if (VTBStokKart != null && VTBStokKart.Rows.Count > 0)
            {
                KayitToplam = VTBStokKart.Rows.Count;
                PBar.Maximum = VTBStokKart.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow VTBStok in VTBStokKart.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    // Quotes are removed from the code because it is placed in SQL without
                    // SqlMetin.
                    string StokKodu = VTBStok["STOKKODU"].ToString().Replace("'", "");
                    string StokAdi = VTBStok["MALINCINSI"].ToString();
                    decimal StokOTV;
                    if (!decimal.TryParse(VTBStok["PRIM"].ToString(), out StokOTV)) { StokOTV = 0; }
                    long VegaStokTipi;
                    if (!long.TryParse(VTBStok["STOKTIPI"].ToString(), out VegaStokTipi)) { VegaStokTipi = 0; }
                    long StokRafOmru;
                    if(!long.TryParse(VTBStok["RAFOMRU"].ToString(),out StokRafOmru)) { StokRafOmru = 0; }
                    string StokKod1 = VTBStok["KOD1"].ToString();
                    string StokKod2 = VTBStok["KOD2"].ToString();
                    string StokKod3 = VTBStok["KOD3"].ToString();
                    string StokKod4 = VTBStok["KOD4"].ToString();
                    string StokKod5 = VTBStok["KOD5"].ToString();
                    string StokKod6 = VTBStok["KOD6"].ToString();
                    string StokKod7 = VTBStok["KOD7"].ToString();
                    string StokKod8 = VTBStok["KOD8"].ToString();
                    string StokKod9 = VTBStok["KOD9"].ToString();
                    string StokKod10 = VTBStok["KOD10"].ToString();
                    string StokGrup = VTBStok[StokGrupKolon].ToString();
                    string StokMarkaAd = VTBStok[StokMarkaKolon].ToString();
                    string StokMensei = VTBStok[StokMenseiKolon].ToString();


                    long StTaksitSayisi;
                    if (!long.TryParse(VTBStok["TAKSITSAYISI"].ToString(), out StTaksitSayisi)) { StTaksitSayisi = 0; }
                    string StokIstihbarat = VTBStok["ISTIHBARAT"].ToString();
                    decimal StAlisFiyat;
                    if (!decimal.TryParse(VTBStok["ALISFIYATI"].ToString(), out StAlisFiyat)) { StAlisFiyat = 0; }
                    DateTime StSonAlisTrh;
                    if (!DateTime.TryParse(VTBStok["SONALISTARIHI"].ToString(), out StSonAlisTrh)) { StSonAlisTrh = DateTime.MinValue; }
                    decimal StMaliyetFiyatTutar;
                    if (!decimal.TryParse(VTBStok["MALIYET"].ToString(), out StMaliyetFiyatTutar)) { StMaliyetFiyatTutar = 0; }
                    // A positive cost value replaces the purchase price written as SON_ALIS_FIYAT.
                    if (StMaliyetFiyatTutar > 0)
                    {
                        StAlisFiyat = StMaliyetFiyatTutar;
                    }
                    long Status;
                    if (!long.TryParse(VTBStok["STATUS"].ToString(), out Status)) { Status = 0; }
                    decimal StokAlisFiyatiDoviz;
                    if (!decimal.TryParse(VTBStok["DALISFIYATI"].ToString(), out StokAlisFiyatiDoviz)) { StokAlisFiyatiDoviz = 0; }
                    string StDovAd = VTBStok["APB"].ToString();
                    decimal StOIV;
                    if (!decimal.TryParse(VTBStok["OIV"].ToString(), out StOIV)) { StOIV = 0; }
                    decimal StOTV;
                    if (!decimal.TryParse(VTBStok["OTV"].ToString(), out StOTV)) { StOTV = 0; }
                    decimal StKarOran;
                    if (!decimal.TryParse(VTBStok["KARORANI"].ToString(), out StKarOran)) { StKarOran = 0; }
                    string StStokGrupTanimi = VTBStok["STOKGRUPTANIMI"].ToString();
                    decimal StIskonto;
                    if (!decimal.TryParse(VTBStok["ISK"].ToString(), out StIskonto)) { StIskonto = 0; }
                    decimal StIskontoSatisFiyat2;
                    if (!decimal.TryParse(VTBStok["ISKSATISFIYATI2"].ToString(), out StIskontoSatisFiyat2)) { StIskontoSatisFiyat2 = 0; }
                    decimal StIskontoSatisFiyat3;
                    if (!decimal.TryParse(VTBStok["ISKSATISFIYATI3"].ToString(), out StIskontoSatisFiyat3)) { StIskontoSatisFiyat3 = 0; }
                    long StAlisKdvOrani;
                    if (!long.TryParse(VTBStok["ALISKDVORANI"].ToString(), out StAlisKdvOrani)) { StAlisKdvOrani = 0; }
                    long StSatisKdvOrani;
                    if (!long.TryParse(VTBStok["SATISKDVORANI"].ToString(), out StSatisKdvOrani)) { StSatisKdvOrani = 0; }

                    decimal StAlisIskontoOran;
                    if (!decimal.TryParse(VTBStok["ALISISKORANI"].ToString(), out StAlisIskontoOran)) { StAlisIskontoOran = 0; }
                    // Source type mapped to the target stock kind; see StokCinsi.
                    long StVegaCinsId = StokCinsi(VegaStokTipi);

                    // Existing cards are matched by upper-cased code.
                    long DbaStokId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE UPPER(KOD)='" + StokKodu.ToUpper() + "'", -1, ErpProgram.dbInfo);
                    if (DbaStokId == -1)
                    {
                        // The group is found by name. Otherwise the first group row is used, and
                        // when that ID is below 1 the fixed ID 75983 is used.
                        long MserStGrp = DataLayer.IdBulDataTable(TBStokGrup, "AD='" + SqlMetin(StokGrup) + "'");
                        if (MserStGrp < 1)
                        {
                            if (!long.TryParse(TBStokGrup.Rows[0]["ID"].ToString(), out MserStGrp))
                            {
                                MserStGrp = 0;
                            }
                        }
                        if (MserStGrp < 1)
                        {
                            MserStGrp = 75983;
                        }

                        long DtmId, DbaDepId = 0;
                        if (!long.TryParse(VTBStok["DEPARTMAN"].ToString(), out DbaDepId)) { DbaDepId = 0; }

                        // The tax row is found by the source group's register department number.
                        DtmId = DataLayer.IdBulDataTable(TBStokVergi, "KASA_DEPARTMAN_NO="+DbaDepId.ToString());

                        if (DtmId == -1)
                        {
                            StokVergi VV = new StokVergi();
                            // The new tax row is named from both rates, e.g. "Vergi Oran T %18, P
                            // % 8".
                            DtmId = VV.StokVergiEkle("Vergi Oran T %" + StAlisKdvOrani.ToString() + ", P % " + StSatisKdvOrani.ToString(), (int)StSatisKdvOrani, (int)StAlisKdvOrani, DbaDepId, 1);
                        }

                        long StokMarkaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_MARKA WHERE UPPER(AD)='" + StokMarkaAd.Trim().Replace("'", "''").ToUpper() + "'", -1, ErpProgram.dbInfo);
                        // A missing brand is created; a -1 result becomes 0.
                        if (StokMarkaId == -1)
                        {
                            StokMarka SM = new StokMarka();
                            StokMarkaId = SM.StokMarkaEkle(StokMarkaAd);
                        }
                        if(StokMarkaId==-1)
                        { StokMarkaId = 0; }

                        long StokMenseId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ULKE WHERE UPPER(AD)='" + StokMensei.Trim().Replace("'", "''").ToUpper() + "'", -1, ErpProgram.dbInfo);
                        // An empty origin is 0. Otherwise a ULKE row is created with the first
                        // three characters as KOD, e.g. ALMANYA gives ALM; a failed insert gives
                        // 0.
                        if (StokMenseId==-1)
                        {
                            if(StokMensei.Trim().Equals(""))
                            {
                                StokMenseId = 0;
                            }
                            else
                            {
                                StokMenseId = DataLayer.SQLSequences("ULKE", ErpProgram.dbInfo);
                                string KSorg = "";
                                if (StokMensei.Trim().Length >= 3)
                                {
                                    KSorg = StokMensei.Substring(0, 3);
                                }
                                else
                                {
                                    KSorg = StokMensei;
                                }
                                if(!DataLayer.SQLCalistir("INSERT INTO ULKE (ID,KOD,AD) VALUES ("+StokMenseId.ToString()+",'"+ KSorg.Replace("'", "''") + "','"+StokMensei.Replace("'", "''") + "')", ErpProgram.dbInfo))
                                {
                                    StokMenseId = 0;
                                }
                            }
                        }

                        bool CokluBesin;
                        // Source type 100 sets this flag, which is written into SERINO_ZORUNLU.
                        if (VegaStokTipi == 100)
                        {
                            CokluBesin = true;
                        }
                        else
                        {
                            CokluBesin = false;
                        }
                        long StokOzelKod1 = 0;
                        // Each of KOD1 to KOD9 is looked up in the preloaded list for its slot.
                        // Otherwise StokOzelKodId finds or creates the code in that STOK_OZEL_KOD
                        // table.
                        if(SozKod.hListe[0]!=null && SozKod.hListe[0].Contains(StokKod1.Trim()))
                        {
                            StokOzelKod1 = long.Parse(SozKod.hListe[0][StokKod1.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod1 = SozKod.StokOzelKodId(StokKod1.Trim(), "STOK_OZEL_KOD_1");
                        }

                        long StokOzelKod2 = 0;
                        if (SozKod.hListe[1] != null && SozKod.hListe[1].Contains(StokKod2.Trim()))
                        {
                            StokOzelKod2 = long.Parse(SozKod.hListe[1][StokKod2.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod2 = SozKod.StokOzelKodId(StokKod2.Trim(), "STOK_OZEL_KOD_2");
                        }

                        long StokOzelKod3 = 0;
                        if (SozKod.hListe[2] != null && SozKod.hListe[2].Contains(StokKod3.Trim()))
                        {
                            StokOzelKod3 = long.Parse(SozKod.hListe[2][StokKod3.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod3 = SozKod.StokOzelKodId(StokKod3.Trim(), "STOK_OZEL_KOD_3");
                        }

                        long StokOzelKod4 = 0;
                        if (SozKod.hListe[3] != null && SozKod.hListe[3].Contains(StokKod4.Trim()))
                        {
                            StokOzelKod4 = long.Parse(SozKod.hListe[3][StokKod4.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod4 = SozKod.StokOzelKodId(StokKod4.Trim(), "STOK_OZEL_KOD_4");
                        }

                        long StokOzelKod5 = 0;
                        if (SozKod.hListe[4] != null && SozKod.hListe[4].Contains(StokKod5.Trim()))
                        {
                            StokOzelKod5 = long.Parse(SozKod.hListe[4][StokKod5.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod5 = SozKod.StokOzelKodId(StokKod5.Trim(), "STOK_OZEL_KOD_5");
                        }

                        long StokOzelKod6 = 0;
                        if (SozKod.hListe[5] != null && SozKod.hListe[5].Contains(StokKod6.Trim()))
                        {
                            StokOzelKod6 = long.Parse(SozKod.hListe[5][StokKod6.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod6 = SozKod.StokOzelKodId(StokKod6.Trim(), "STOK_OZEL_KOD_6");
                        }

                        long StokOzelKod7 = 0;
                        if (SozKod.hListe[6] != null && SozKod.hListe[6].Contains(StokKod7.Trim()))
                        {
                            StokOzelKod7 = long.Parse(SozKod.hListe[6][StokKod7.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod7 = SozKod.StokOzelKodId(StokKod7.Trim(), "STOK_OZEL_KOD_7");
                        }

                        long StokOzelKod8 = 0;
                        if (SozKod.hListe[7] != null && SozKod.hListe[7].Contains(StokKod8.Trim()))
                        {
                            StokOzelKod8 = long.Parse(SozKod.hListe[7][StokKod8.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod8 = SozKod.StokOzelKodId(StokKod8.Trim(), "STOK_OZEL_KOD_8");
                        }

                        long StokOzelKod9 = 0;
                        if (SozKod.hListe[8] != null && SozKod.hListe[8].Contains(StokKod9.Trim()))
                        {
                            StokOzelKod9 = long.Parse(SozKod.hListe[8][StokKod9.Trim()].ToString());
                        }
                        else
                        {
                            StokOzelKod9 = SozKod.StokOzelKodId(StokKod9.Trim(), "STOK_OZEL_KOD_9");
                        }

                        string strStIskonto;
                        // A discount of 0 or less is written as an empty string.
                        if (StIskonto > 0)
                        {
                            strStIskonto = StIskonto.ToString();
                        }
                        else
                        {
                            strStIskonto = "";
                        }

                        DbaStokId = DataLayer.SQLSequences("STOK", ErpProgram.dbInfo);
                        string SrgSND = "null";
                        // Without a last purchase date, SQL null is written.
                        if (StSonAlisTrh > DateTime.MinValue)
                        {
                            SrgSND = "'" + StSonAlisTrh.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                        }
                        string Grp = @"INSERT INTO STOK ([ID],[KOD],[STOK_GRUP],[AD],[STOK_CINSI],[STOK_VERGI],[KARMARJI],[OTV_ORAN],[OTV_TUTAR],[TEVKIF],[ISKONTO],[ISKONTO_TUTAR],[PRIM],[PUAN],[PUAN_YUZDE],[RAF_OMRU],[GARANTI_SURESI],[SERINO_ZORUNLU],[SON_ALIS_FIYAT],[SON_ALIS_TARIHI],[YAZICI],[YAZICI_2],[YAZICI_3],[AKTIF],[KISAYOL],[WEBDEYAYINLANIRMI],[STOK_MARKA],[STOK_OTV_LISTE],[STOK_TEVKIF_LESTE],[unboundWECART_ID],[SIRA],[PROMASYON_DISI],[STOK_BEDEN_GRUBU],[PISIRME_SURESI],[KALORI],[SON_DOVIZ_FIYAT],[SON_DOVIZ],[SON_KUR],[POSTA_TUTAR_SUREDEN_HESAPLANIR],[PARTINO_ZORUNLU],[MARS],[RESIM_POSTA_GOZUKURMU],[RENK],[FRANCHISEE_KULLANIR],[ISKONTO_ALIS],[CARI],[STOK_OZEL_KOD_1],[STOK_OZEL_KOD_2],[STOK_OZEL_KOD_3],[STOK_OZEL_KOD_4],[STOK_OZEL_KOD_5],[STOK_OZEL_KOD_6],[STOK_OZEL_KOD_7],[STOK_OZEL_KOD_8],[STOK_OZEL_KOD_9],[IKRAM_EDILEMEZ],[SICAK_ALIS_URUNU],[GARSONIYE],[ULKE]) VALUES ";
                        // Values in column order: code, group, name, kind, tax, margin, discount
                        // text, the PRIM column value, the type-100 flag, purchase price and date,
                        // AKTIF 1, brand, the nine special codes and the origin.
                        Grp += " (" + DbaStokId.ToString() + ",'" + StokKodu.Trim() + "'," + MserStGrp.ToString() + ",'" + StokAdi.Trim().Replace("'", "''") + "'," + StVegaCinsId.ToString() + "," + DtmId.ToString() + "," + DataLayer.RakamSQL(StKarOran) + ",0,0,0,'" + strStIskonto + "',0," + DataLayer.RakamSQL(StokOTV) + "," + DataLayer.RakamSQL(0) + ",0,0,0,'" + CokluBesin.ToString() + "'," + DataLayer.RakamSQL(StAlisFiyat) + "," + SrgSND + ",0,0,0,1,0,1," + StokMarkaId.ToString() + @",NULL,NULL,0,0,NULL,NULL,NULL,NULL,0,1,0,0,0,0,0,'',NULL,'',0," + StokOzelKod1.ToString() + "," + StokOzelKod2.ToString() + "," + StokOzelKod3.ToString() + "," + StokOzelKod4.ToString() + "," + StokOzelKod5.ToString() + "," + StokOzelKod6.ToString() + "," + StokOzelKod7.ToString() + "," + StokOzelKod8.ToString() + "," + StokOzelKod9.ToString() + ",0,0,0," + StokMenseId.ToString() + ")";
                        if (DataLayer.SQLCalistir(Grp, ErpProgram.dbInfo))
                        {
                            KayitEklenen++;
                            BTX.Text = "Stok Kartları Ekleniyor. \r\n [" + PBar.Value + " > " + PBar.Maximum + "] \r\n " + StokAdi;
                        }
                        else
                        {
                            TX.Text += "Eklenemedi [" + StokKodu + " | " + StokAdi + "]\r\n";
                            KayitHatali++;
                        }

                    }
                    else
                    {
                        // The card exists: counted as a repeat, but its units, barcodes and prices
                        // are still processed below.
                        KayitTekrar++;
                    }
                    //Birimler
                    if (DbaStokId > 0)
                    {
                        int BirimSayisi = 0;
                        string DovAd = string.Empty;
                        // Kind 5, from source types 7 and 8, reads units for this stock and for
                        // the stocks whose SERINO is this stock's IND. Each unit row brings its
                        // own color (KOD9) and size (KOD10) for the barcode.
                        if (StVegaCinsId == 5)
                        {
                            DataTable VTBStokBirim = new DataTable();
                            DataLayer.TabloDoldur(ref VTBStokBirim, "SELECT S.IND,B.BIRIMADI,B.CARPAN,B.EN,B.BOY,B.YUKSEKLIK,B.HACIM,B.AGIRLIK,B.BARCODE,B.BARCODESTD,S.KOD9,S.KOD10,B.ACIKLAMA,B.SATISFIYATI1,B.SATISFIYATI2,B.SATISFIYATI3,B.PB1,B.PB2,B.PB3,B.KDVDAHIL FROM " + FirmaOnEk + "TBLSTOKLAR S LEFT JOIN " + FirmaOnEk + "TBLBIRIMLEREX B ON B.STOKNO=S.IND WHERE S.IND=" + VTBStok["IND"].ToString() + " OR S.SERINO=" + VTBStok["IND"].ToString(), Veritabani);
                            if (VTBStokBirim != null && VTBStokBirim.Rows.Count > 0)
                            {
                                foreach (DataRow VegaStokBirim in VTBStokBirim.Rows)
                                {
                                    string BirimAdi = VegaStokBirim["BIRIMADI"].ToString();
                                    string BirimAcikalam = VegaStokBirim["ACIKLAMA"].ToString();
                                    decimal CarpaniNumara;
                                    if (!decimal.TryParse(VegaStokBirim["CARPAN"].ToString(), out CarpaniNumara)) { CarpaniNumara = 1; }

                                    decimal En;
                                    if (!decimal.TryParse(VegaStokBirim["EN"].ToString(), out En)) { En = 1; }

                                    decimal Boy;
                                    if (!decimal.TryParse(VegaStokBirim["BOY"].ToString(), out Boy)) { Boy = 1; }

                                    decimal Yukseklik;
                                    if (!decimal.TryParse(VegaStokBirim["YUKSEKLIK"].ToString(), out Yukseklik)) { Yukseklik = 1; }

                                    decimal Hacim;
                                    if (!decimal.TryParse(VegaStokBirim["HACIM"].ToString(), out Hacim)) { Hacim = 1; }

                                    decimal Agirlik;
                                    if (!decimal.TryParse(VegaStokBirim["AGIRLIK"].ToString(), out Agirlik)) { Agirlik = 1; }

                                    long StokBirimId = DataLayer.IdBulDataTable(TBBirimler, "AD='" + SqlMetin(BirimAdi.Trim()) + "'");
                                    if (StokBirimId == -1)
                                    {
                                        StokBirim SBS = new StokBirim();
                                        StokBirimId = SBS.StokBirimEkle(BirimAdi, CarpaniNumara);
                                    }

                                    long StokStokBirimId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK_BIRIM=" + StokBirimId.ToString() + " AND STOK=" + DbaStokId.ToString() + "", -1, ErpProgram.dbInfo);
                                    if (StokStokBirimId == -1)
                                    {
                                        StokStokBirimId = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);
                                        bool VarsayilanAmbalajMi = false;
                                        // The first unit written for this stock is marked as
                                        // default.
                                        if (BirimSayisi == 0)
                                        {
                                            VarsayilanAmbalajMi = true;
                                        }
                                        string BirimSorgu = "INSERT INTO STOK_STOK_BIRIM (ID,STOK,STOK_BIRIM,CARPAN,VARSAYILAN,AGIRLIK,HACIM,EN,BOY,YUKSEKLIK,VARSAYILAN_AMBALAJ) VALUES ";
                                        BirimSorgu += "(" + StokStokBirimId.ToString() + "," + DbaStokId.ToString() + "," + StokBirimId.ToString() + "," + DataLayer.RakamSQL(CarpaniNumara) + ",'" + VarsayilanAmbalajMi.ToString() + "'," + DataLayer.RakamSQL(Agirlik) + "," + DataLayer.RakamSQL(Hacim) + "," + DataLayer.RakamSQL(En) + "," + DataLayer.RakamSQL(Boy) + "," + DataLayer.RakamSQL(Yukseklik) + ",1)";
                                        if (!DataLayer.SQLCalistir(BirimSorgu, ErpProgram.dbInfo))
                                        {
                                            TX.Text += "Birim Kaydedilemedi ..! \r\n";
                                            // A failed unit insert skips the barcode and prices of
                                            // this unit row.
                                            continue;
                                        }
                                    }
                                    // Counted for existing units too, so only the first unit row
                                    // of the stock can become the default.
                                    BirimSayisi++;
                                    string StkBrkdk = VegaStokBirim["BARCODE"].ToString();
                                    int BarkodStndrt = 0;
                                    if (!int.TryParse(VegaStokBirim["BARCODESTD"].ToString(), out BarkodStndrt))
                                    {
                                        BarkodStndrt = 0;
                                    }
                                    string StokRenk = VegaStokBirim["KOD9"].ToString();
                                    string StokBeden = VegaStokBirim["KOD10"].ToString();

                                    BTX.Text = "Stoklar Ekleniyor.. !  [ " + PBar.Value + " > " + PBar.Maximum + " ] \r\n Stok [" + StokKodu + " | " + StkBrkdk + "(" + StokRenk + ":" + StokBeden + "]";
                                    Application.DoEvents();
                                    if (StkBrkdk != "")
                                    {
                                        // Standard 8 gets the gram scale prefix and 9 the count
                                        // prefix; with prefix 27, barcode 12345 becomes 2712345.
                                        if (BarkodStndrt == 8)
                                        {
                                            StkBrkdk = CMTeraziGram.Text + StkBrkdk;
                                        }
                                        if (BarkodStndrt == 9)
                                        {
                                            StkBrkdk = CMTeraziAdet.Text + StkBrkdk;
                                        }
                                        // Color and size are resolved or created inside
                                        // BarkodEkle.
                                        BarkodEkle(StkBrkdk, StokStokBirimId, StokRenk, StokBeden);
                                    }
                                    bool kdv;
                                    if (!bool.TryParse(VegaStokBirim["KDVDAHIL"].ToString(), out kdv))
                                    { kdv = true; }
                                    // An unreadable price becomes 1 and is then written like any
                                    // price above 0.
                                    decimal Tutar1;
                                    if (!decimal.TryParse(VegaStokBirim["SATISFIYATI1"].ToString(), out Tutar1))
                                    { Tutar1 = 1; }
                                    decimal Tutar2;
                                    if (!decimal.TryParse(VegaStokBirim["SATISFIYATI2"].ToString(), out Tutar2))
                                    { Tutar2 = 1; }
                                    decimal Tutar3;
                                    if (!decimal.TryParse(VegaStokBirim["SATISFIYATI3"].ToString(), out Tutar3))
                                    { Tutar3 = 1; }
                                    string PB1 = VegaStokBirim["PB1"].ToString();
                                    string PB2 = VegaStokBirim["PB2"].ToString();
                                    string PB3 = VegaStokBirim["PB3"].ToString();
                                    string FyatAdı = "";
                                    // The first unit row uses the price name Parekende, and later
                                    // rows use the previous row's description. For each price
                                    // written, the name gets a suffix for the next: Parekende,
                                    // Parekende01, Parekende0102.
                                    if (DovAd == "")
                                    {
                                        FyatAdı = "Parekende";
                                    }
                                    else
                                    {
                                        FyatAdı = BirimAcikalam;
                                    }

                                    if (Tutar1 > 0)
                                    {
                                        FiyatEkle(StokStokBirimId, FyatAdı, Tutar1, PB1, kdv);
                                        FyatAdı = FyatAdı + "01";
                                    }
                                    if (Tutar2 > 0)
                                    {
                                        FiyatEkle(StokStokBirimId, FyatAdı, Tutar2, PB2, kdv);
                                        FyatAdı = FyatAdı + "02";
                                    }
                                    if (Tutar3 > 0)
                                    {
                                        FiyatEkle(StokStokBirimId, FyatAdı, Tutar3, PB3, kdv);
                                    }
                                    // Remembered so later unit rows of the stock name their prices
                                    // from it.
                                    DovAd = BirimAcikalam;
                                }
                            }
                        }
                        else
                        {
                            DataTable VTBStokBirim = new DataTable();
                            // The other kinds read only the stock's own unit rows.
                            DataLayer.TabloDoldur(ref VTBStokBirim, "SELECT * FROM " + FirmaOnEk + "TBLBIRIMLEREX WHERE STOKNO=" + VTBStok["IND"].ToString(), Veritabani);
                            if (VTBStokBirim != null && VTBStokBirim.Rows.Count > 0)
                            {
                                foreach (DataRow VegaStokBirim in VTBStokBirim.Rows)
                                {
                                    string BirimAdi = VegaStokBirim["BIRIMADI"].ToString();
                                    decimal CarpaniNumara;
                                    if (!decimal.TryParse(VegaStokBirim["CARPAN"].ToString(), out CarpaniNumara)) { CarpaniNumara = 1; }
                                    string StkBrkdk = VegaStokBirim["BARCODE"].ToString();
                                    int BarkodStndrt;
                                    if (!int.TryParse(VegaStokBirim["BARCODESTD"].ToString(), out BarkodStndrt))
                                    {
                                        BarkodStndrt = 0;
                                    }
                                    bool kdv;
                                    if (!bool.TryParse(VegaStokBirim["KDVDAHIL"].ToString(), out kdv))
                                    { kdv = true; }
                                    decimal En;
                                    if (!decimal.TryParse(VegaStokBirim["EN"].ToString(), out En)) { En = 1; }

                                    decimal Boy;
                                    if (!decimal.TryParse(VegaStokBirim["BOY"].ToString(), out Boy)) { Boy = 1; }

                                    decimal Yukseklik;
                                    if (!decimal.TryParse(VegaStokBirim["YUKSEKLIK"].ToString(), out Yukseklik)) { Yukseklik = 1; }

                                    decimal Hacim;
                                    if (!decimal.TryParse(VegaStokBirim["HACIM"].ToString(), out Hacim)) { Hacim = 1; }

                                    decimal Agirlik;
                                    if (!decimal.TryParse(VegaStokBirim["AGIRLIK"].ToString(), out Agirlik)) { Agirlik = 1; }
                                    decimal Tutar1;
                                    if (!decimal.TryParse(VegaStokBirim["SATISFIYATI1"].ToString(), out Tutar1))
                                    { Tutar1 = 1; }
                                    decimal Tutar2;
                                    if (!decimal.TryParse(VegaStokBirim["SATISFIYATI2"].ToString(), out Tutar2))
                                    { Tutar2 = 1; }
                                    decimal Tutar3;
                                    if (!decimal.TryParse(VegaStokBirim["SATISFIYATI3"].ToString(), out Tutar3))
                                    { Tutar3 = 1; }
                                    string PB1 = VegaStokBirim["PB1"].ToString();
                                    string PB2 = VegaStokBirim["PB2"].ToString();
                                    string PB3 = VegaStokBirim["PB3"].ToString();
                                    long StokBirimId = DataLayer.IdBulDataTable(TBBirimler, "AD='" + SqlMetin(BirimAdi.Trim()) + "'");
                                    if (StokBirimId == -1)
                                    {
                                        StokBirim SBS = new StokBirim();
                                        StokBirimId = SBS.StokBirimEkle(BirimAdi, CarpaniNumara);
                                    }

                                    long StokStokBirimId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK_BIRIM=" + StokBirimId.ToString() + " AND STOK=" + DbaStokId.ToString() + "", -1, ErpProgram.dbInfo);
                                    if (StokStokBirimId == -1)
                                    {
                                        StokStokBirimId = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);
                                        bool VarsayilanAmbalajMi = false;
                                        if (BirimSayisi == 0)
                                        {
                                            VarsayilanAmbalajMi = true;
                                        }
                                        string BirimSorgu = "INSERT INTO STOK_STOK_BIRIM (ID,STOK,STOK_BIRIM,CARPAN,VARSAYILAN,AGIRLIK,HACIM,EN,BOY,YUKSEKLIK,VARSAYILAN_AMBALAJ,FK_ETIKET_BOLENI) VALUES ";
                                        BirimSorgu += "(" + StokStokBirimId.ToString() + "," + DbaStokId.ToString() + "," + StokBirimId.ToString() + "," + DataLayer.RakamSQL(CarpaniNumara) + ",'" + VarsayilanAmbalajMi.ToString() + "'," + DataLayer.RakamSQL(Agirlik) + "," + DataLayer.RakamSQL(Hacim) + "," + DataLayer.RakamSQL(En) + "," + DataLayer.RakamSQL(Boy) + "," + DataLayer.RakamSQL(Yukseklik) + ",1," + DataLayer.RakamSQL(Agirlik) + ")";
                                        // Barcodes and prices are added only for a unit created
                                        // here; an existing unit is left as it is.
                                        if (DataLayer.SQLCalistir(BirimSorgu, ErpProgram.dbInfo))
                                        {
                                            BirimSayisi++;

                                            // The scale prefix applies to standard 8 or 9 when a
                                            // barcode is present.
                                            if ((StkBrkdk).Trim() != "" && BarkodStndrt == 8 | BarkodStndrt == 9)
                                            {
                                                if (BarkodStndrt == 8)
                                                {
                                                    StkBrkdk = CMTeraziGram.Text + StkBrkdk;
                                                }
                                                if (BarkodStndrt == 9)
                                                {
                                                    StkBrkdk = CMTeraziAdet.Text + StkBrkdk;
                                                }
                                            }
                                            if (StkBrkdk.Trim() == "")
                                            {
                                                // An empty barcode is replaced by the source stock
                                                // IND, "000" and the unit row IND; stock 150 with
                                                // unit 7 gives 1500007.
                                                StkBrkdk = VTBStok["IND"].ToString() + "000" + VegaStokBirim["IND"].ToString();
                                            }

                                            BarkodEkle(StkBrkdk, StokStokBirimId);

                                            if (Tutar1 > 0)
                                            {
                                                // Fixed price names here: Parekende, Fiyat2 and
                                                // Fiyat3.
                                                FiyatEkle(StokStokBirimId, "Parekende", Tutar1, PB1, kdv);
                                            }
                                            if (Tutar2 > 0)
                                            {
                                                FiyatEkle(StokStokBirimId, "Fiyat2", Tutar2, PB2, kdv);
                                            }
                                            if (Tutar3 > 0)
                                            {
                                                FiyatEkle(StokStokBirimId, "Fiyat3", Tutar3, PB3, kdv);
                                            }
                                        }
                                    }
                                }
                            }

                            BTX.Text = "Stoklar Ekleniyor.. !  [ " + PBar.Value + " > " + PBar.Maximum + " ] \r\n Stok [" + StokKodu + " | " + StokAdi + "]";
                        }
                    }
                }
                BTX.Text = "Stok Aktarım Tamamlandı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
                return;
            }
        }

        /// <summary>
        /// Adds a barcode to a stock-unit when its text is not yet in STOK_BARKOD. A barcode
        /// already there is neither changed nor moved. Color and size start from the hashtables;
        /// non-empty names are then passed to RenkEkle and BedenEkle, whose results are used.
        /// </summary>
        private void BarkodEkle(string Barkodu,long RStokStokBirim,string Renk="",string Beden="")
        {
            long StokStokBirimId = 0;
            long RenkID = 0;
            if (HTRenk != null && HTRenk.Contains(Renk.Trim()))
            {
                RenkID = long.Parse(HTRenk[Renk.Trim()].ToString());
            }
            else
            {
                RenkID = 0;
            }
            long BedenId = 0;
            if (HTBeden != null && HTBeden.ContainsKey(Beden.Trim()))
            {
                BedenId = long.Parse(HTBeden[Beden.Trim()].ToString());
            }
            else
            {
                BedenId = 0;
            }

            // Despite its name, this holds the ID of an existing barcode with the same text, or
            // -1.
            StokStokBirimId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD WHERE BARKOD='" + SqlMetin(Barkodu) + "'", -1, ErpProgram.dbInfo);
            if (Renk.Trim() != "")
            {
                StokRenk R = new StokRenk();
                RenkID = R.RenkEkle(Renk.Trim(), "");
            }
            if (Beden.Trim() != "")
            {
                StokBeden B = new StokBeden();
                BedenId = B.BedenEkle(Beden.Trim());
            }
            if (StokStokBirimId == -1)
            {
                StokStokBirimId = DataLayer.SQLSequences("STOK_BARKOD", ErpProgram.dbInfo);
                string Sorgu = "INSERT INTO STOK_BARKOD ([ID],[STOK_STOK_BIRIM],[BARKOD],[IC_BARKOD],[STOK_RENK],[STOK_BEDEN],[STOK_DROP],[MIKTAR],[unboundFIS_SEZON],[KISAYOL],[TERAZI_SIRA_NO],[STOK_BARKOD_GRUP],[AKTIF],[AD],[unboundPOS_SIRA]) VALUES ";
                // Empty internal barcode, the color and size IDs (0 when none), and AKTIF 1.
                Sorgu += "(" + StokStokBirimId.ToString() + "," + RStokStokBirim.ToString() + ",'" + SqlMetin(Barkodu) + "',''," + RenkID.ToString() + "," + BedenId.ToString() + ",0,0,NULL,1,0,0,1,'',1)";
                DataLayer.SQLCalistir(Sorgu, ErpProgram.dbInfo);
            }
        }
        /// <summary>
        /// Finds or creates the price name, then adds a price for the stock-unit under that name
        /// only if none exists. An existing price keeps its value. The currency text is mapped as
        /// in the other steps, with ₺ also becoming TRY, and falls back to ID 1.
        /// </summary>
        private void FiyatEkle(long StokStokBirimId, string FiyatAd, decimal Fiyat, string ParaBirim,bool KdvDahil)
        {
            // Price names are matched case-insensitively; a new name is created with the given
            // tax-inclusive flag.
            long StokFiyatAdId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_FIYAT_AD WHERE UPPER(AD)='" + SqlMetin(FiyatAd.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            if (StokFiyatAdId == -1)
            {
                StokFiyatAd SF = new StokFiyatAd();
                StokFiyatAdId = SF.FiyatAdKaydet(FiyatAd, KdvDahil);
            }
            long StokFiyatId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM_FIYAT WHERE STOK_STOK_BIRIM=" + StokStokBirimId.ToString() + " AND STOK_FIYAT_AD=" + StokFiyatAdId.ToString(), -1, ErpProgram.dbInfo);
            if (StokFiyatId == -1)
            {
                StokFiyatId = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                // The currency table is loaded here as well, because this runs inside the stock
                // card step.
                if (TBDovizAd == null || TBDovizAd.Rows.Count == 0) DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
                long DbaDovAd = DataLayer.IdBulDataTable(TBDovizAd, "AD='" + SqlMetin(ParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR").Replace("₺", "TRY")) + "'");
                if (DbaDovAd < 1) { DbaDovAd = 1; }
                string Sorgu = "INSERT INTO STOK_STOK_BIRIM_FIYAT ([ID],[STOK_STOK_BIRIM],[DOVIZ_AD],[STOK_FIYAT_AD],[FIYAT],[KDV_DAHILMI]) VALUES ";
                Sorgu += "(" + StokFiyatId.ToString() + "," + StokStokBirimId.ToString() + "," + DbaDovAd.ToString() + "," + StokFiyatAdId.ToString() + "," + DataLayer.RakamSQL(Fiyat) + ",'" + KdvDahil.ToString() + "')";
                DataLayer.SQLCalistir(Sorgu, ErpProgram.dbInfo);
            }
        }
        /// <summary>
        /// Writes one opening balance per source cari and currency. The amount is the movements'
        /// net converted by their rates, booked between the cari and the firm's transfer cost card.
        /// A row already there for the same cari, type and description counts as a repeat. With the
        /// per-balance instalment option checked, the cari's instalments are written under the
        /// balance row, also for repeats.
        /// </summary>
        private void Aktar_CariBakiye()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            if (TBDovizAd == null || TBDovizAd.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            DataTable VTBakiye = new DataTable();
            // This writes to the source: movements with rate 0.000001 get rate 1 before the sums
            // divide by KUR.
            DataLayer.SQLCalistir("UPDATE " + FirmaOnEk + DonemOnEk + "TBLCARIHAREKETLERI SET KUR=1 WHERE KUR=0.00000100", Veritabani);
            // Sums are divided by each movement's rate. HAVING tests the undivided net, so a cari
            // is skipped when its raw net is 0.099 or less in absolute value.
            DataLayer.TabloDoldur(ref VTBakiye, "SELECT C.FIRMAKODU, H.PARABIRIMI, SUM(H.BORC/H.KUR) BORC , SUM(H.ALACAK/H.KUR) ALACAK , SUM(H.BORC/H.KUR)-SUM(H.ALACAK/H.KUR) KALAN  FROM " + FirmaOnEk + DonemOnEk + "TBLCARIHAREKETLERI H INNER JOIN " + FirmaOnEk + "TBLCARI C ON C.IND=H.FIRMANO WHERE C.IND>99 GROUP BY C.FIRMAKODU,H.PARABIRIMI HAVING ABS(SUM(H.BORC-H.ALACAK))>0.099", Veritabani);
            // Counter card for all balance rows, from the firm constants; -1 when there is none.
            long VarsayilanDevirTuru = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
            long FinansId = 0;
            if (VTBakiye != null && VTBakiye.Rows.Count > 0)
            {
                KayitToplam = VTBakiye.Rows.Count;
                PBar.Maximum = VTBakiye.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (DataRow R in VTBakiye.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    string CMCariKod = R["FIRMAKODU"].ToString();
                    string CMCariParaBirim = R["PARABIRIMI"].ToString();
                    // This overload takes the column and a quoted value instead of a filter text.
                    long CMCariDbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD", "'" + SqlMetin(CMCariParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR")) + "'");
                    decimal BakiyeDeger;
                    if (!decimal.TryParse(R["KALAN"].ToString(), out BakiyeDeger)) { BakiyeDeger = 0; }
                    long DbaCariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SqlMetin(CMCariKod.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    // Needs the cari in the target and a non-zero balance.
                    if (DbaCariId > -1 && BakiyeDeger != 0)
                    {

                        string Det = "";
                        // A positive balance is type 62 and a negative one type 63.
                        if (BakiyeDeger > 0)
                        {
                            Det = "62";
                        }
                        else
                        {
                            Det = "63";
                        }
                        // The description holds the code and the balance text, which is the repeat
                        // key. A changed balance writes a new row.
                        string Acikl = "VegaWin > " + CMCariKod + " > " + BakiyeDeger.ToString();

                        long DbaDetayId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_DETAY WHERE (KART_BORCLU=" + DbaCariId.ToString() + " OR KART_ALACAKLI=" + DbaCariId.ToString() + ") AND FINANS_ISLEM_TURU=" + Det + " AND ACIKLAMA='" + SqlMetin(Acikl) + "'", -1, ErpProgram.dbInfo);
                        if (DbaDetayId > -1)
                        {
                            KayitTekrar++;
                        }
                        else
                        {
                            decimal Kur = 1;
                            if (CMCariDbaDovizAd > 1)
                            {
                                // Foreign currencies take the latest selling rate, or 1.
                                Kur = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + CMCariDbaDovizAd.ToString() + "'", 1, ErpProgram.dbInfo);
                            }
                            string BorcKart = "0";
                            string AlacakKart = "0";
                            // A positive balance puts the cari as borçlu and the cost card as
                            // alacaklı; a negative one swaps them.
                            if (BakiyeDeger > 0)
                            {
                                BorcKart = DbaCariId.ToString();
                                AlacakKart = VarsayilanDevirTuru.ToString();
                            }
                            else
                            {
                                AlacakKart = DbaCariId.ToString();
                                BorcKart = VarsayilanDevirTuru.ToString();
                            }

                            if (FinansId == 0)
                            {
                                FinansId = FinansIdBul();
                            }
                            string Odeme = "0";
                            // YENIDEN_TAKSIT is 1 when instalments are to be written for the
                            // balance.
                            if (cTaksitAktarShopStar.Checked)
                            {
                                Odeme = "1";
                            }

                            DbaDetayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            string FinDtKaydet = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                            // Example: a balance of 1500.25 gives type 62, the cari as borçlu, and
                            // amount 1500.250000.
                            FinDtKaydet += DbaDetayId.ToString() + "," + FinansId.ToString() + "," + Det + "," + CMCariDbaDovizAd.ToString() + "," + Kur.ToString("#0.#00000").Replace(",", ".") + "," + BorcKart + "," + AlacakKart + "," + Math.Abs(BakiyeDeger).ToString("#0.#00000").Replace(",", ".").Replace("-", "") + ",0,0,0,CAST(GETDATE() AS DATE),0,'" + SqlMetin(Acikl) + "',0,GETDATE()," + Odeme + ")";


                            if (DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo))
                            {
                                KayitEklenen++;
                                BTX.Text = "Bakiye Aktarıldı..! Cari Kod : " + CMCariKod + " , Bakiye : " + Math.Abs(BakiyeDeger).ToString() + "\r\n";
                                Application.DoEvents();
                            }
                            else
                            {
                                KayitHatali++;
                                TX.Text += "Bakiye Eklenemedi ..! \r\n" + DataLayer.HataMesaj.ToString() + "\r\n";
                            }
                        }
                        // DbaDetayId is positive for a new row or a found repeat, so instalments
                        // are also attached to a balance row from an earlier run.
                        if (cTaksitAktarShopStar.Checked & DbaDetayId > 0)
                        {
                            Aktar_Taksitler_ShopStar(CMCariKod, DbaCariId, FinansId, DbaDetayId);
                        }
                    }
                    else
                    {
                        // Missing cari, zero balance or both are logged and counted as failed.
                        string MeserBulunamadı = "";
                        if (DbaCariId == -1)
                        {
                            MeserBulunamadı = "Cari Bulunamadı [" + CMCariKod + "]";
                        }
                        if (BakiyeDeger == 0)
                        {
                            MeserBulunamadı += "Bakiye Bulunamadı";
                        }
                        TX.Text += MeserBulunamadı + "\r\n";
                        KayitHatali++;
                    }

                }
                PBar.Value = 0;
                BTX.Text = "Bakiye Aktarımı Tamamlandı..!";
                TX.Text += OzetSkor();
                return;
            }

        }

        /// <summary>
        /// Writes the source instalments of one cari as TAKSIT rows under a balance detail row,
        /// then marks the cari as an instalment customer. Only positive amounts are written, and an
        /// instalment already under that row is skipped.
        /// </summary>
        private void Aktar_Taksitler_ShopStar(string CariKod, long CariId, long FinansId, long FinansDetayId)
        {
            // The instalments go under their balance row's FINANS, also when that row is from an earlier run.
            FinansId = DataLayer.SQLInt64("SELECT FINANS FROM FINANS_DETAY WHERE ID=@ID", FinansId, ErpProgram.dbInfo, new SqlParameter("@ID", FinansDetayId));
            DataTable VTBTaksit = new DataTable();
            // The cari is matched by upper-cased code, and rows with an empty or zero amount are
            // left out.
            DataLayer.TabloDoldur(ref VTBTaksit, "SELECT C.FIRMAKODU,W.IND, W.MUSTERINO,TARIH,TUTAR FROM " + FirmaOnEk + DonemOnEk + "TBLWSTAKSITLISATIS W LEFT JOIN " + FirmaOnEk + "TBLCARI C ON C.IND=W.MUSTERINO" + " WHERE ISNULL(TUTAR,0)<>0 AND UPPER(C.FIRMAKODU)='" + SqlMetin(CariKod.Trim().ToUpper()) + "'", Veritabani);
            if (VTBTaksit != null && VTBTaksit.Rows.Count > 0)
            {
                foreach (DataRow T in VTBTaksit.Rows)
                {
                    DateTime VadeTarih;
                    // An unreadable due date becomes now.
                    if (!DateTime.TryParse(T["TARIH"].ToString(), out VadeTarih)) { VadeTarih = DateTime.Now; }
                    decimal VadeTutar;
                    if (!decimal.TryParse(T["TUTAR"].ToString(), out VadeTutar)) { VadeTutar = 0; }
                    long CarId;
                    // The source row's IND becomes part of AD, which the repeat check compares.
                    if (!long.TryParse(T["IND"].ToString(), out CarId)) { CarId = 0; }
                    // Only positive amounts get here, so YON is always 1.
                    // An instalment already under this balance row is not written again.
                    if (VadeTutar > 0 && DataLayer.SQLInt64("SELECT TOP 1 ID FROM TAKSIT WHERE FINANS_DETAY=@DETAY AND AD=@AD", -1, ErpProgram.dbInfo, new SqlParameter("@DETAY", FinansDetayId), new SqlParameter("@AD", "Norsatia" + CarId.ToString())) == -1)
                    {
                        string YonAcikl = "1";
                        if (VadeTutar < 0)
                        {
                            YonAcikl = "-1";
                        }
                        string TrhSd = VadeTarih.ToString("yyyy-MM-dd");
                        long VdaId = DataLayer.SQLSequences("TAKSIT", ErpProgram.dbInfo);
                        string Sorgu = "INSERT INTO TAKSIT ([ID],[FINANS],[FINANS_DETAY],[VADE_TARIHI],[TUTAR],[FIS],[HANGI_YENIDEN_KAPATTI],[KART],[YENIDEN],[PERSONEL],[ISLEM_TARIHI],[YON],[AD]) VALUES ";
                        // KART is the cari, FIS 0, and ISLEM_TARIHI now.
                        Sorgu += " (" + VdaId.ToString() + "," + FinansId.ToString() + "," + FinansDetayId.ToString() + ",'" + TrhSd + "'," + DataLayer.RakamSQL(VadeTutar) + ",0,0," + CariId.ToString() + ",0,0,GETDATE()," + YonAcikl + ",'Norsatia" + CarId.ToString() + "')";
                        DataLayer.SQLCalistir(Sorgu, ErpProgram.dbInfo);
                    }
                }
                // Marked only when the source has instalment rows for this cari.
                DataLayer.SQLCalistir("UPDATE CARI SET TAKSITLI_SATIS_CARISI=1 WHERE ID=" + CariId.ToString(), ErpProgram.dbInfo);
            }
        }

        /// <summary>
        /// Writes open instalments per cari, computed from the source instalment entries. For each
        /// cari found in the target, one balance detail row of type 62 is written for the total of
        /// its open amounts. Each open amount then becomes a TAKSIT row on that balance row, due on
        /// the source due date. All rows share one FINANS header created at the start.
        /// </summary>
        private void Aktar_Taksitler_WinShop()
        {
            #region 
            // Each inner row is one instalment movement of IZAHAT 5 or 15. TUTAR is divided by its
            // rate (0 or null counts as 1), and TAHSILAT is the absolute sum of the collections
            // linked through TAHSILLINK. KALAN is TUTAR minus TAHSILAT, and BAKIYE sums KALAN per
            // cari over all its rows. Only rows with KALAN not zero remain, ordered by cari.
            // Rounding uses the source database's ROUNDYTL function.
            string TaksitSql = @"SELECT * 
,SUM(KALAN) OVER (PARTITION BY FIRMANO) BAKIYE
FROM (
SELECT
TBLCARI.IND AS FIRMANO,
TBLCARI.FIRMAKODU,
TBLBELGE.BELGENO,
TBLBELGE.IND,
TBLCARIBASLIK.TARIH,
TBLHAREKET.VADE,
DBO.ROUNDYTL((TBLHAREKET.TUTAR/CASE WHEN ISNULL(TBLHAREKET.KUR,1)=0 THEN 1 ELSE TBLHAREKET.KUR END)) *(CAST(TBLHAREKET.VADE AS FLOAT)+2) as TutarVade,
DBO.ROUNDYTL((TBLHAREKET.TUTAR/CASE WHEN ISNULL(TBLHAREKET.KUR,1)=0 THEN 1 ELSE TBLHAREKET.KUR END)) AS TUTAR,
abs(ISNULL(DBO.ROUNDYTL((SUM((TCG2.BORC-TCG2.ALACAK)/CASE WHEN ISNULL(TCG.KUR,1)=0 THEN 1 ELSE TCG.KUR END))),0)) AS TAHSILAT,
DBO.ROUNDYTL((TBLHAREKET.TUTAR/CASE WHEN ISNULL(TBLHAREKET.KUR,1)=0 THEN 1 ELSE TBLHAREKET.KUR END)) -
abs(ISNULL(DBO.ROUNDYTL((SUM((TCG2.BORC-TCG2.ALACAK)/CASE WHEN ISNULL(TCG.KUR,1)=0 THEN 1 ELSE TCG.KUR END))),0)) AS KALAN
FROM " + FirmaOnEk + DonemOnEk +@"TBLTAKSITGIRIS AS TBLBELGE
    INNER JOIN " + FirmaOnEk + DonemOnEk + @"TBLCARGIRHAREKET AS TBLHAREKET ON
    TBLBELGE.IND = TBLHAREKET.BELGELINK
    INNER JOIN " + FirmaOnEk + DonemOnEk + @"TBLCARIGENELHAREKET AS TCG ON
    TBLHAREKET.IND = TCG.ISLEMIND AND TBLHAREKET.FIRMANO=TCG.FIRMANO AND TBLHAREKET.IZAHAT=TCG.ISLEMIZAHAT
    LEFT JOIN " + FirmaOnEk + DonemOnEk + @"TBLCARIGENELHAREKET AS TCG2 ON
    TCG2.TAHSILLINK = TCG.IND AND TCG.FIRMANO=TCG2.FIRMANO
    INNER JOIN " + FirmaOnEk + DonemOnEk + @"TBLCARGIRBASLIK AS TBLCARIBASLIK ON
    TBLCARIBASLIK.IND = TBLHAREKET.EVRAKNO
    INNER JOIN " + FirmaOnEk + @"TBLCARI AS TBLCARI ON
    TBLCARI.IND = TBLCARIBASLIK.FIRMANO
    LEFT JOIN " + FirmaOnEk + DonemOnEk + @"VBASLIKLAR AS BASLIK ON
    TCG.BELGEIND=BASLIK.IND AND TCG.FIRMANO=BASLIK.FIRMANO AND TCG.BELGEIZAHAT=BASLIK.BELGETIPI
    WHERE TBLHAREKET.IZAHAT IN (5,15) AND TBLCARI.FIRMATIPI NOT IN (11,12) AND BASLIK.BELGETIPI NOT IN (161,141)
    GROUP BY
    TBLCARI.FIRMAKODU,
    TBLCARI.IND,
    TBLBELGE.BELGENO,
    TBLBELGE.IND,
    TBLCARIBASLIK.TARIH,
    TBLHAREKET.VADE,
    TBLHAREKET.STATUS,
    TBLHAREKET.TUTAR,
    TBLHAREKET.KUR,
    TBLHAREKET.IZAHAT,
    TBLHAREKET.PARABIRIMI,
    CAST(TBLHAREKET.ACIKLAMA AS NVARCHAR(100))
    ) AS L WHERE L.KALAN<>0 ORDER BY L.FIRMANO";
            #endregion
            // The counter card for the balance rows; -1 when there is none.
            long VarsayilanDevirTuru = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
            long FinansId = 0;
            if (TBDovizAd == null || TBDovizAd.Rows.Count == 0)
            {
                DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            DataTable VTBakiye = new DataTable();
            DataLayer.TabloDoldur(ref VTBakiye, TaksitSql, Veritabani);
            if (VTBakiye != null && VTBakiye.Rows.Count > 0)
            {
                KayitToplam = VTBakiye.Rows.Count;
                PBar.Maximum = VTBakiye.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                // One header for the whole step, created before any row.
                if (FinansId == 0)
                {
                    FinansId = FinansIdBul();
                }
                // Target ID of the cari handled by the previous row; a new balance row is written
                // only when it changes.
                long CariSayac=0;
                long DbaDetayId = 0;
                foreach (DataRow R in VTBakiye.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    string CMCariKod = R["FIRMAKODU"].ToString();
                    string CMCariParaBirim = "TRY";
                    // Every amount is booked in TRY here; the lookup uses the column-and-value
                    // overload.
                    long CMCariDbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD", "'" + CMCariParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'");
                    decimal BakiyeDeger;
                    if (!decimal.TryParse(R["BAKIYE"].ToString(), out BakiyeDeger)) { BakiyeDeger = 0; }
                    long DbaCariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + SqlMetin(CMCariKod.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
                    // The source rows come ordered by cari, so each cari found in the target gets one
                    // balance row.
                    if(DbaCariId > 0 && DbaCariId != CariSayac)
                    {
                        // YENIDEN_TAKSIT is 1 for these balance rows.
                        string Odeme = "1";
                        if (cTaksitAktarShopStar.Checked)
                        {
                            Odeme = "1";
                        }
                        DbaDetayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                        string FinDtKaydet = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                        // Rate 1, the cari as borçlu and the cost card as alacaklı. The amount is
                        // BAKIYE, the cari's total open amount, as an absolute value. Example:
                        // open rows of 300 and 200 give one balance row of 500.
                        FinDtKaydet += DbaDetayId.ToString() + "," + FinansId.ToString() + ",62," + CMCariDbaDovizAd.ToString() + ",1," + DbaCariId.ToString() + "," + VarsayilanDevirTuru.ToString() + "," + Math.Abs(BakiyeDeger).ToString("#0.#00000").Replace(",", ".").Replace("-", "") + ",0,0,0,CAST(GETDATE() AS DATE),0,'',0,GETDATE()," + Odeme + ")";
                        DataLayer.SQLCalistir(FinDtKaydet, ErpProgram.dbInfo);
                        // The cari is also marked as an instalment customer.
                        DataLayer.SQLCalistir("UPDATE CARI SET TAKSITLI_SATIS_CARISI=1 WHERE ID="+DbaCariId.ToString(), ErpProgram.dbInfo);
                    }                                              
                    // For an unknown cari this becomes -1, so no instalment rows are written for
                    // it.
                    CariSayac = DbaCariId;
                    decimal Kalan;
                    if (!decimal.TryParse(R["KALAN"].ToString(), out Kalan)) { Kalan = 0; }
                    // Each open row becomes a TAKSIT on the latest balance row; in the example
                    // above, 300 and 200 both go under the 500 row.
                    if (CariSayac > 0)
                    {
                        // VADE is cast directly to DateTime, so it must hold a date.
                        string TaksiDate = ((DateTime)R["VADE"]).ToString("yyyy-MM-dd");
                        long VdaId = DataLayer.SQLSequences("TAKSIT", ErpProgram.dbInfo);
                        string Sorgu = "INSERT INTO TAKSIT ([ID],[FINANS],[FINANS_DETAY],[VADE_TARIHI],[TUTAR],[FIS],[HANGI_YENIDEN_KAPATTI],[KART],[YENIDEN],[PERSONEL],[ISLEM_TARIHI],[YON],[AD]) VALUES ";
                        Sorgu += " (" + VdaId.ToString() + "," + FinansId.ToString() + "," + DbaDetayId.ToString() + ",'" + TaksiDate + "'," + DataLayer.RakamSQL(Kalan) + ",0,0," + DbaCariId.ToString() + ",0,0,GETDATE(),1,'WinShop')";
                        // Only written instalments are counted as added.
                        if (DataLayer.SQLCalistir(Sorgu, ErpProgram.dbInfo)) KayitEklenen++;
                    }
                }
                PBar.Value = 0;
                BTX.Text = "WinShop Taksit Aktarımı Tamamlandı..!";
                TX.Text += OzetSkor();
                return;
            }

        }

        /// <summary>
        /// Creates target caris from source caris with IND above 99 whose upper-cased code is not
        /// yet in the target. Each new cari gets a group by source company type, special codes, up
        /// to three addresses, a retail record and an optional note. Existing codes count as
        /// repeats, and nothing of them is changed.
        /// </summary>
        private void Aktar_CariKart()
        {
            if (ErpProgram.IslemDursun)
            {
                if (DataLayer.Dursunmu(ref BTX)) { return; }
            }
            DataTable VTBCari = new DataTable();
            Hashtable Gridi = new Hashtable();
            // The customer wallet join adds identity number and birth and marriage dates.
            DataLayer.TabloDoldur(ref VTBCari, "SELECT C.*,K.TCKIMLIKNO,K.DOGUMTARIHI,K.EVLILIKTARIHI FROM " + FirmaOnEk + "TBLCARI C LEFT JOIN " + FirmaOnEk + "TBLKREMUSCUZDAN K ON K.MUSTERINO=C.IND WHERE C.IND>99", Veritabani);
            // The currency table is always reloaded here.
            DataLayer.TabloDoldur(ref TBDovizAd, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            if (VTBCari != null && VTBCari.Rows.Count > 0)
            {
                KayitToplam = VTBCari.Rows.Count;
                PBar.Maximum = VTBCari.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                Application.DoEvents();

                foreach (DataRow VTBCarif in VTBCari.Rows)
                {
                    if (ErpProgram.IslemDursun)
                    {
                        if (DataLayer.Dursunmu(ref BTX)) { return; }
                    }
                    PBar.Value++;
                    Application.DoEvents();
                    // Quotes are removed from the code because it is placed in SQL without
                    // escaping.
                    string CCrKod = VTBCarif["FIRMAKODU"].ToString().Replace("'", "");
                    long DbaCariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + CCrKod.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);
                    if (DbaCariId == -1)
                    {
                        // UNVANI is the name, and FIRMAADI is used when it is empty.
                        string CCrAdi = SatirDeger(VTBCarif, "UNVANI");
                        if (CCrAdi.Trim().Equals(string.Empty))
                        {
                            CCrAdi = SatirDeger(VTBCarif, "FIRMAADI");
                        }
                        string Yetkili = SatirDeger(VTBCarif, "YETKILI");
                        string VergiDaire = SatirDeger(VTBCarif, "VERGIDAIRESI");
                        // Cut to the target's lengths: 50 for the tax office, 20 for the tax
                        // number with spaces removed, and 11 for the identity number.
                        if(VergiDaire.Length>50)
                        {
                            VergiDaire = VergiDaire.Substring(0, 50);
                        }
                        string Vergino = SatirDeger(VTBCarif, "VERGINO").Replace(" ", "");
                        if(Vergino.Length>20)
                        {
                            Vergino = Vergino.Substring(0, 20);
                        }
                        string TCKNo = SatirDeger(VTBCarif, "TCKIMLIKNO");
                        if (TCKNo.Length > 11) { TCKNo = TCKNo.Substring(0, 11); }
                        DateTime DTarihi;
                        // Unreadable dates become DateTime.MinValue, which is later written as SQL
                        // null.
                        if (!DateTime.TryParse(SatirDeger(VTBCarif, "DOGUMTARIHI"), out DTarihi)) { DTarihi = DateTime.MinValue; }
                        DateTime ETarihi;
                        if (!DateTime.TryParse(SatirDeger(VTBCarif, "EVLILIKTARIHI"), out ETarihi)) { ETarihi = DateTime.MinValue; }
                        decimal Risk;
                        if (!decimal.TryParse(SatirDeger(VTBCarif, "RISKLIMITI"), out Risk)) { Risk = 0; }
                        decimal Iskonto;
                        if (!decimal.TryParse(SatirDeger(VTBCarif, "ISKONTO"), out Iskonto)) { Iskonto = 0; }
                        decimal Vade;
                        if (!decimal.TryParse(SatirDeger(VTBCarif, "AYLIKVADE"), out Vade)) { Vade = 0; }
                        long Opsiyon;
                        if (!long.TryParse(SatirDeger(VTBCarif, "OPSIYON"), out Opsiyon)) { Opsiyon = 0; }
                        long FTipi;
                        if (!long.TryParse(SatirDeger(VTBCarif, "FIRMATIPI"), out FTipi)) { FTipi = 0; }
                        string Cr_Ozel1 = SatirDeger(VTBCarif, "KOD1");
                        string Cr_Ozel2 = SatirDeger(VTBCarif, "KOD2");
                        string Cr_Ozel3 = SatirDeger(VTBCarif, "KOD3");
                        string Cr_Ozel4 = SatirDeger(VTBCarif, "KOD4");
                        string Cr_Ozel5 = SatirDeger(VTBCarif, "KOD5");
                        long TaksitTipi;
                        if (!long.TryParse(VTBCarif["TAKSITTIPI"].ToString(), out TaksitTipi)) { TaksitTipi = 0; }
                        long TaksitGunu;
                        if (!long.TryParse(VTBCarif["TAKSITGUNU"].ToString(), out TaksitGunu)) { TaksitGunu = 0; }
                        long SatisKart;
                        if (!long.TryParse(VTBCarif["SATISKARTI"].ToString(), out SatisKart)) { SatisKart = 0; }
                        string Ad = SatirDeger(VTBCarif, "ADI");
                        string Soyad = SatirDeger(VTBCarif, "SOYADI");
                        string Istihbarat = SatirDeger(VTBCarif, "ISTIHBARAT");
                        string Unvan = SatirDeger(VTBCarif, "UNVAN");
                        string Sektor = SatirDeger(VTBCarif, "SEKTOR");
                        string Marka = SatirDeger(VTBCarif, "MARKA");
                        string Email = SatirDeger(VTBCarif, "EMAIL");
                        string Url = SatirDeger(VTBCarif, "URL");

                        string Tel1 = SatirDeger(VTBCarif, "TELEFON1");
                        string Tel2 = SatirDeger(VTBCarif, "TELEFON2");
                        string Tel3 = SatirDeger(VTBCarif, "TELEFON3");
                        string Fax1 = SatirDeger(VTBCarif, "FAKS");
                        string AdresPosta = SatirDeger(VTBCarif, "ADRESPOSTA");
                        string AdresSevk = SatirDeger(VTBCarif, "ADRESSEVK");
                        string AdresFatura = SatirDeger(VTBCarif, "ADRESFATURA");
                        long CmGecikmeFaiz;
                        if (!long.TryParse(SatirDeger(VTBCarif, "GECIKMEFAIZI"), out CmGecikmeFaiz)) { CmGecikmeFaiz = 0; }
                        string ParaBirim = SatirDeger(VTBCarif, "PARABIRIMI");
                        long Status;
                        if (!long.TryParse(SatirDeger(VTBCarif, "STATUS"), out Status)) { Status = 0; }
                        long PersonelNo;
                        if (!long.TryParse(SatirDeger(VTBCarif, "PERSONELNO"), out PersonelNo)) { PersonelNo = 0; }

                        bool SatisYapılmaz;
                        if (!bool.TryParse(SatirDeger(VTBCarif, "SATISYAPILMASIN"), out SatisYapılmaz)) { SatisYapılmaz = false; }
                        bool TahsilatYapilmaz;
                        if (!bool.TryParse(SatirDeger(VTBCarif, "TAHSILATYAPILMASIN"), out TahsilatYapilmaz)) { TahsilatYapilmaz = false; }
                        bool IadeFatKes;
                        if (!bool.TryParse(SatirDeger(VTBCarif, "IADEFATURASIKESILMESIN"), out IadeFatKes)) { IadeFatKes = false; }
                        bool OdemeYapilmaz;
                        if (!bool.TryParse(SatirDeger(VTBCarif, "ODEMEYAPILMASIN"), out OdemeYapilmaz)) { OdemeYapilmaz = false; }
                        // The source "must not" flags are inverted into "may" flags. Example:
                        // SATISYAPILMASIN true gives SATIS_YAPILIR False, and a missing or
                        // unreadable flag gives True.
                        if (SatisYapılmaz) { SatisYapılmaz = false; } else { SatisYapılmaz = true; }
                        if (TahsilatYapilmaz) { TahsilatYapilmaz = false; } else { TahsilatYapilmaz = true; }
                        if (IadeFatKes) { IadeFatKes = false; } else { IadeFatKes = true; }
                        if (OdemeYapilmaz) { OdemeYapilmaz = false; } else { OdemeYapilmaz = true; }

                        long OdemeTipi;
                        if (!long.TryParse(SatirDeger(VTBCarif, "ODEMESEKLI"), out OdemeTipi)) { OdemeTipi = 0; }
                        decimal Prim;
                        if (!decimal.TryParse(SatirDeger(VTBCarif, "PRIM"), out Prim)) { Prim = 0; }
                        string il = SatirDeger(VTBCarif, "IL");
                        string Sehir = SatirDeger(VTBCarif, "SEHIR");
                        bool EfaKullaniciMisiniz;
                        if (!bool.TryParse(SatirDeger(VTBCarif, "EFATURAKULLANICISI"), out EfaKullaniciMisiniz)) { EfaKullaniciMisiniz = false; }

                        // The new ID is drawn before the group and special codes are resolved.
                        DbaCariId = DataLayer.SQLSequences("CARI", ErpProgram.dbInfo);
                        long CrGrupId = 0;
                        // One group per source company type for each run, kept in Gridi. Types 1,
                        // 2, 3, 5, 6, 7 and 8 get fixed names, and any other type gets GENEL.
                        if (!Gridi.Contains(FTipi))
                        {
                            string CrGrupAd = "GENEL";
                            if (FTipi == 1) { CrGrupAd = "ALICI"; }
                            if (FTipi == 2) { CrGrupAd = "SATICI"; }
                            if (FTipi == 3) { CrGrupAd = "ALICI SATICI"; }
                            if (FTipi == 5) { CrGrupAd = "PERAKENDE MÜŞTERİ"; }
                            if (FTipi == 6) { CrGrupAd = "SM"; }
                            if (FTipi == 7) { CrGrupAd = "PK"; }
                            if (FTipi == 8) { CrGrupAd = "ASM"; }
                            CariGrup CG = new CariGrup();
                            CrGrupId = CG.CariGrupKaydet(CrGrupAd, 0, "", 0, 0, 0, 0, true, 7, false, false, false, false, false, false, false, true, true, false, 0, 0, 0, 0, 0);
                            Gridi.Add(FTipi, CrGrupId);
                        }
                        else
                        {
                            CrGrupId = (long)Gridi[FTipi];
                        }
                        // No match returns the lookup's own result; there is no fallback here.
                        long DbaDovizAd = DataLayer.IdBulDataTable(TBDovizAd, "AD", "'" + SqlMetin(ParaBirim.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR")) + "'");
                        CariOzelKod CrOzKod = new CariOzelKod();
                        // Special codes 1 to 5 are found or created in their CARI_OZEL_KOD tables.
                        long CrOzelKod1 = CrOzKod.CariOzelKodId(Cr_Ozel1, "CARI_OZEL_KOD_1", true);
                        long CrOzelKod2 = CrOzKod.CariOzelKodId(Cr_Ozel2, "CARI_OZEL_KOD_2", true);
                        long CrOzelKod3 = CrOzKod.CariOzelKodId(Cr_Ozel3, "CARI_OZEL_KOD_3", true);
                        long CrOzelKod4 = CrOzKod.CariOzelKodId(Cr_Ozel4, "CARI_OZEL_KOD_4", true);
                        long CrOzelKod5 = CrOzKod.CariOzelKodId(Cr_Ozel5, "CARI_OZEL_KOD_5", true);
                        long CrAnatemsilciID = 0;
                        long TaksitliSatis = 0;
                        // Company type 5 is marked as an instalment customer.
                        if (FTipi == 5) { TaksitliSatis = 1; }

                        string CrSpr = "INSERT INTO CARI ([ID],[CARI_TUR],[KOD],[AD],[CARI_GRUP],[USTID],[ISKONTO],[VADE],[VADE_SECENEKLERI],[VADE_FARKI],[RISK],[RISK_DAVRANISI],[STOK_FIYAT_AD],[VERGI_NUMARASI],[KIMLIK_NO],[VERGI_DAIRESI],[WEB],[EMAIL],[ALIS_YAPILIR],[SATIS_YAPILIR],[ODEME_YAPILIR],[IADE_ALINIR],[IADE_VERILIR],[SIPARIS_ZORUNLU],[DOVIZ_AD],[CARI_TAKIP_SEKLI],[TAKSIT_GUNU],[TAKSIT_KESIM_GUNU],[TAKSIT_SAYISI],[AKTIF],[TICARI_SICILNO],[MERSIS_NO],[unboundWECART_ID],[AYLIK_SATIS_LIMITI],[GUNLUK_SATIS_LIMITI],[TARIH],[TEMSILCI],[POS_EKRANIDA_GOZUKUR],[FRANCHISEE_MERKEZ],[FRANCHISEE_CARI],[FRANCHISEE_SATIS_FIYATI],[FRANCHISEE_PAKET_SATIS_FIYATI],[FRANCHISEE_SIPARIS_LOASYONU],[TAHSILAT_CARISI],[ISKONTO_ALIS],[AIDAT],[E_FATURA_TIPI],[EK_AD],[VERGI_MUAFIYETI],[TEVKIF],[CARI_OZEL_KOD_1],[CARI_OZEL_KOD_2],[CARI_OZEL_KOD_3],[CARI_OZEL_KOD_4],[CARI_OZEL_KOD_5],[NAKLIYE_ODEME_TIPI],[URUN_PROMASYONUNDAN_YARALANIR],[TOPLAM_PROMASYONLARINDAN_YARALANIR],[DOVIZ_KUR_SECIMI],[TAKSITLI_SATIS_CARISI],[MAX_TAKSIT_SAYISI],[PESINAT_YUZDESI])";
                        // Values include the cari type 1, the name, group, discount, due days,
                        // late interest, risk, default price list, tax and identity numbers, tax
                        // office, web, email, the inverted flags, the currency and the instalment
                        // day. The unvan goes into EK_AD, followed by the special codes, the
                        // instalment flag and a down-payment percentage of 10.
                        CrSpr += " VALUES (" + DbaCariId.ToString() + ",1,'" + CCrKod.Trim() + "','" + CCrAdi.Trim().Replace("'", "''") + "'," + CrGrupId.ToString() + ",0,'" + DataLayer.RakamSQL(Iskonto) + "'," + DataLayer.RakamSQL(Vade) + ",17," + CmGecikmeFaiz.ToString() + "," + DataLayer.RakamSQL(Risk) + ",3," + ErpProgram.VarsayilanFiyatId.ToString() + ",'" + SqlMetin(Vergino.Trim()) + "','" + SqlMetin(TCKNo.Trim()) + "','" + SqlMetin(VergiDaire.Trim()) + "','" + SqlMetin(Url) + "','" + SqlMetin(Email) + "',1,'" + SatisYapılmaz.ToString() + "','" + OdemeYapilmaz.ToString() + "','" + IadeFatKes.ToString() + "',1,0," + DbaDovizAd.ToString() + ",1," + TaksitGunu.ToString() + ",0,0,1,'','',null,0,0,GETDATE()," + CrAnatemsilciID.ToString() + ",0,0,0,0,0,75919,0,'',0,1,'" + Unvan.Replace("'", "''").Trim() + "',0,0," + CrOzelKod1.ToString() + "," + CrOzelKod2.ToString() + "," + CrOzelKod3.ToString() + "," + CrOzelKod4.ToString() + "," + CrOzelKod5.ToString() + ",0,0,0,2," + TaksitliSatis.ToString() + ",0,10)";

                        if (DataLayer.SQLCalistir(CrSpr, ErpProgram.dbInfo))
                        {
                            string StndrtAdrs = "1";
                            string crdt = "null";
                            // An instalment day from 1 to 7 is written as the address GUN,
                            // otherwise null.
                            if (TaksitGunu >= 1 & TaksitGunu <= 7)
                            {
                                crdt = TaksitGunu.ToString();
                            }
                            // With no address at all, an invoice address with a placeholder text
                            // is still written.
                            if (AdresFatura.Trim() == "" & AdresPosta.Trim() == "" & AdresSevk.Trim() == "")
                            {
                                AdresFatura = "Adres Giriniz";
                            }
                            // The first address that is written successfully becomes the default,
                            // and later ones are written as not default. Example: with no invoice
                            // address, the postal address becomes the default.
                            if (AdresFatura.Trim() != "")
                            {
                                long CrAdresId = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);
                                // Every address gets the program's default district and the fixed
                                // country ID 110392.
                                long DbaIlceId = ErpProgram.VarsayilanIlceId;
                                string Tel1fr = DataLayer.TelFormat(Tel1);
                                string Tel2fr = DataLayer.TelFormat(Tel2);
                                string Fax1fr = DataLayer.TelFormat(Fax1);
                                long DbaUlkeId = 110392;
                                string Sorg = " INSERT INTO CARI_ADRES ([ID],[CARI],[AD],[ADRES],[ILILCE],[POSTA_KODU],[YETKILI],[ENLEM],[BOYLAM],[GUN],[TELEFON],[TELEFON_CEP],[VARSAYILAN],[ALIAS],[FAX],[EMAIL],[ULKE],[ACIKLAMA]) VALUES ";
                                // The third phone is kept in the invoice address's ACIKLAMA.
                                Sorg += "(" + CrAdresId.ToString() + "," + DbaCariId.ToString() + ",'Fatura Adresi','" + AdresKontrol(AdresFatura) + "'," + DbaIlceId.ToString() + ",null,'','',''," + crdt + ",'" + SqlMetin(Tel1fr) + "','" + SqlMetin(Tel2fr) + "'," + StndrtAdrs + ",'','" + SqlMetin(Fax1fr) + "',NULL," + DbaUlkeId.ToString() + ",'" + SqlMetin(Tel3) + "')";
                                if (!DataLayer.SQLCalistir(Sorg, ErpProgram.dbInfo))
                                {
                                    TX.Text += "Adres Eklenemedi \n\r" + DataLayer.HataMesaj.ToString() + "\r\n";
                                }
                                else
                                {
                                    StndrtAdrs = "0";
                                }
                            }
                            if (AdresPosta.Trim() != "")
                            {
                                long CrAdresId = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);
                                long DbaIlceId = ErpProgram.VarsayilanIlceId;
                                string Tel1fr = DataLayer.TelFormat(Tel1);
                                string Tel2fr = DataLayer.TelFormat(Tel2);
                                string Fax1fr = DataLayer.TelFormat(Fax1);
                                long DbaUlkeId = 110392;
                                string Sorg = "INSERT INTO CARI_ADRES ([ID],[CARI],[AD],[ADRES],[ILILCE],[POSTA_KODU],[YETKILI],[ENLEM],[BOYLAM],[GUN],[TELEFON],[TELEFON_CEP],[VARSAYILAN],[ALIAS],[FAX],[EMAIL],[ULKE],[ACIKLAMA]) VALUES ";
                                Sorg += "(" + CrAdresId.ToString() + "," + DbaCariId.ToString() + ",'Posta Adresi','" + AdresKontrol(AdresPosta) + "'," + DbaIlceId.ToString() + ",null,'','',''," + crdt + ",'" + SqlMetin(Tel1fr) + "','" + SqlMetin(Tel2fr) + "'," + StndrtAdrs + ",'','" + SqlMetin(Fax1fr) + "',NULL," + DbaUlkeId.ToString() + ",'')";
                                if (!DataLayer.SQLCalistir(Sorg, ErpProgram.dbInfo))
                                {
                                    TX.Text += "Adres Eklenemedi \n\r" + DataLayer.HataMesaj.ToString() + "\r\n";
                                }
                                else
                                {
                                    StndrtAdrs = "0";
                                }
                            }
                            if (AdresSevk.Trim() != "")
                            {
                                long CrAdresId = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);
                                long DbaIlceId = ErpProgram.VarsayilanIlceId;
                                string Tel1fr = DataLayer.TelFormat(Tel1);
                                string Tel2fr = DataLayer.TelFormat(Tel2);
                                string Fax1fr = DataLayer.TelFormat(Fax1);
                                long DbaUlkeId = 110392;
                                string Sorg = "INSERT INTO CARI_ADRES ([ID],[CARI],[AD],[ADRES],[ILILCE],[POSTA_KODU],[YETKILI],[ENLEM],[BOYLAM],[GUN],[TELEFON],[TELEFON_CEP],[VARSAYILAN],[ALIAS],[FAX],[EMAIL],[ULKE],[ACIKLAMA]) VALUES ";
                                Sorg += "(" + CrAdresId.ToString() + "," + DbaCariId.ToString() + ",'Sevk Adresi','" + AdresKontrol(AdresSevk) + "'," + DbaIlceId.ToString() + ",null,'','',''," + crdt + ",'" + SqlMetin(Tel1fr) + "','" + SqlMetin(Tel2fr) + "'," + StndrtAdrs + ",'','" + SqlMetin(Fax1fr) + "',NULL," + DbaUlkeId.ToString() + ",'')";
                                if (!DataLayer.SQLCalistir(Sorg, ErpProgram.dbInfo))
                                {
                                    TX.Text += "Adres Eklenemedi \n\r" + DataLayer.HataMesaj.ToString() + "\r\n";
                                }
                                else
                                {
                                    StndrtAdrs = "0";
                                }
                            }
                            // One retail record per cari: the code as card number, plus birth and
                            // marriage dates.
                            long CaPerakendeKayitId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_PERAKENDE WHERE CARI=" + DbaCariId.ToString(), -1, ErpProgram.dbInfo);
                            if (CaPerakendeKayitId == -1)
                            {
                                string DTrh = "'" + DTarihi.ToString("yyyy-MM-dd") + "'";
                                string ETrh = "'" + ETarihi.ToString("yyyy-MM-dd") + "'";
                                if (DTarihi == DateTime.MinValue)
                                {
                                    DTrh = "null";
                                }
                                if (ETarihi == DateTime.MinValue)
                                {
                                    ETrh = "null";
                                }
                                CaPerakendeKayitId = DataLayer.SQLSequences("CARI_PERAKENDE", ErpProgram.dbInfo);
                                string KsrSorg = "INSERT INTO CARI_PERAKENDE (ID,CARI,KARTNO,DOGUMGUNU,EVLILIKGUNU) VALUES (";
                                KsrSorg += CaPerakendeKayitId.ToString() + "," + DbaCariId.ToString() + ",'" + CCrKod + "'," + DTrh + "," + ETrh + ")";
                                if (!DataLayer.SQLCalistir(KsrSorg, ErpProgram.dbInfo))
                                {
                                    TX.Text += "Ek Bilgiler Kaydedilemedi [" + CCrKod + " | " + CCrAdi + "] \r\n" + DataLayer.HataMesaj.ToString();
                                }
                            }

                            #region İstihbarat
                            // A non-empty note is wrapped in a fixed HTML page, with quotes
                            // doubled and line breaks turned into <br/>. It is stored with the
                            // cari's ID as its own ID.
                            if (Istihbarat != null & Istihbarat != "" & Istihbarat != "null")
                            {
                                if (!DataLayer.SQLCalistir(@"INSERT INTO ISTIHBARAT (ID,AD) VALUES (" + DbaCariId.ToString() + @",'<!DOCTYPE html PUBLIC ""-//W3C//DTD XHTML 1.0 Transitional//EN"" ""http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd""> " +
                        @" <html xmlns=""http://www.w3.org/1999/xhtml"">  " +
                        @"  <head>   <meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" /><title> " +
                        @"   </title>   <style type=""text/css""> " +
                        "    .cs95E872D0{text-align:left;text-indent:0pt;margin:0pt 0pt 0pt 0pt} " +
                        "    .cs1B16EEB5{color:#000000;background-color:transparent;font-family:Calibri;font-size:11pt;font-weight:normal;font-style:normal;}   </style>  " +
                        @" </head>  <body>    <p class=""cs95E872D0""><span class=""cs1B16EEB5"">" + Istihbarat.Trim().Replace("'", "''").Replace("\r\n", "<br/>") + "</span></p></body> " +
                        " </html>')", ErpProgram.dbInfo))
                                {
                                    TX.Text += "İstihbarat Kaydedilemedi.. \r\n" + DataLayer.HataMesaj.ToString();
                                }
                                else
                                {
                                    // A written note is recorded in DataLayer.SQListe with its
                                    // table and ID.
                                    DataLayer.SQListe.Add(new DataKayit("ISTIHBARAT", DbaCariId.ToString()));
                                }
                            }
                            #endregion

                            // Counted as added once the cari row exists, even when an address or
                            // extra record failed.
                            KayitEklenen++;
                            BTX.Text = "Cari Kartlar Ekleniyor. [" + PBar.Value + " > " + PBar.Maximum + "]  \r\n" + CCrAdi;
                            Application.DoEvents();
                        }
                        else
                        {
                            KayitHatali++;
                            BTX.Text = "Cari Kartlar Ekleniyor.  [" + PBar.Value + " > " + PBar.Maximum + "] \r\n" + CCrAdi;
                            TX.Text += "Eklenemedi [" + CCrKod + " | " + CCrAdi + " \r\n" + DataLayer.HataMesaj.ToString() + "\r\n"; ;
                        }
                    }
                    else
                    {
                        KayitTekrar++;
                        BTX.Text = "Cari Kartlar Ekleniyor.  [" + PBar.Value + " > " + PBar.Maximum + "] \r\n" + CCrKod;
                    }
                }
                PBar.Value = 0;
                BTX.Text = "Cari Aktarım Tamamlandı..!";
                TX.Text += OzetSkor();
            }
        }

        /// <summary>
        /// Inserts a new FINANS header on the first project, location and cash register found (0
        /// when none) with a fixed document number, and returns its ID. It returns 0 when the
        /// insert fails, so callers that cache the header try again on their next row.
        /// </summary>
        public long FinansIdBul()
        {
            long FinansId = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long LkId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0, ErpProgram.dbInfo);
            long KAId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0, ErpProgram.dbInfo);
            string PrjId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0, ErpProgram.dbInfo).ToString();
            if (DataLayer.SQLCalistir("INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) VALUES (" + FinansId.ToString() + "," + PrjId + "," + LkId.ToString() + "," + KAId.ToString() + ",'CA00000001',GETDATE(),GETDATE(),0,0,0)", ErpProgram.dbInfo))
            {
                return FinansId;
            }
            return 0;
        }

        /// <summary>
        /// Prepares an address for a quoted SQL literal. It doubles quotes, shrinks runs of spaces
        /// in two halving passes so up to four spaces become one, turns CRLF into a space, and cuts
        /// to 150 characters. The cut counts the doubled quotes.
        /// </summary>
        public string AdresKontrol(string Adres)
        {
            string Retrn = string.Empty;
            Retrn = Adres.Replace("'", "''").Replace("  ", " ").Replace("  ", " ").Replace("\r\n", " ");
            if (Retrn.Length > 150) { Retrn = Retrn.Substring(0, 150); }
            return Retrn;
        }

        /// <summary>
        /// Makes a text usable inside a single-quoted SQL literal: null becomes empty and each
        /// quote is doubled, so AB'C becomes AB''C.
        /// </summary>
        private static string SqlMetin(string deger)
        {
            return deger == null ? string.Empty : deger.Replace("'", "''");
        }

        /// <summary>
        /// Places the controls on the panel from Parametreler, top to bottom, two pixels apart.
        /// Each combo gets a right-aligned label with its text at the left and is disabled until
        /// the firm list loads. The flow panel keeps its docked position; other controls get the
        /// full width.
        /// </summary>
        public void Goster(ref Panel PNL)
        {
            int yerc = 6;
            foreach (Control C in Parametreler)
            {
                if (C.GetType().ToString() == "System.Windows.Forms.ComboBox")
                {
                    Label olut = new Label();
                    olut.Name = C.Name + "LB"; olut.Text = C.Text;
                    // The label takes 40 percent of the usable width, computed in whole hundreds.
                    // Example: a 420-wide panel gives 400/100 = 4, times 40 = 160; the combo gets
                    // 420 - 20 - 160 = 240.
                    olut.Location = new System.Drawing.Point(10, yerc); olut.Width = (PNL.Width - 20) / 100 * 40;
                    olut.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                    olut.Padding = new Padding(0, 0, 0, 0);
                    C.Width = PNL.Width - 20 - olut.Width;
                    C.Location = new System.Drawing.Point(olut.Width + olut.Left, yerc);
                    C.Enabled = false;
                    PNL.Controls.Add(olut);
                }
                else if (C.GetType().ToString() == "System.Windows.Forms.FlowLayoutPanel")
                {
                    // After the flow panel the position is set to its height plus 2, and the
                    // common step below adds that again.
                    yerc = (C.Height + 2);
                }
                else
                {
                    C.Width = PNL.Width - 20;
                    C.Location = new System.Drawing.Point(10, yerc);
                }
                PNL.Controls.Add(C);
                yerc = yerc + C.Height + 2;
            }
        }

        /// <summary>
        /// Opens the connection dialog with the current source description in Tag. If the dialog
        /// ends with its Text set to "Kaydet" and a Tag, that description is taken and the button
        /// turns green; otherwise the button turns pink and the database counts as not chosen. The
        /// firm list is reloaded in both cases.
        /// </summary>
        private void VeriTabanDegis(object sender, EventArgs e)
        {
            Button VButon = (Button)VtObje;
            FDBInfo F = new FDBInfo();
            F.Tag = Veritabani;
            F.Text = ProgramAdi + " Veritabanı";
            F.ShowDialog();
            DatabaseInfo DInfo = new DatabaseInfo();
            if (F.Text == "Kaydet" && F.Tag != null)
            {
                Veritabani = (DatabaseInfo)F.Tag;
                F.Dispose();
                VButon.BackColor = System.Drawing.Color.MediumAquamarine;
                VButon.Text = ProgramAdi + " Veritabanı" + "\r\n" + "Server : " + Veritabani.Host + " | DataBase : " + Veritabani.DataCatalog + "\r\nDeğiştirmek İçin Tıklayınız";
                VtSecildi = true;
            }
            else
            {
                F.Dispose();
                VButon.Text = ProgramAdi + " Veritabanı Seçmek İçin tıklayınız";
                VButon.BackColor = System.Drawing.Color.LightPink;
                VtSecildi = false;
            }
            VegaFirmaYukle();
        }

        /// <summary>
        /// With a database chosen, it loads the firm/period list and fills the setting combos. It
        /// picks defaults: KOD1 for brand, KOD5 for origin, and the first and second scale
        /// prefixes. If the list fails or the database is not chosen, the combos are disabled.
        /// </summary>
        private void VegaFirmaYukle()
        {
            if (VtSecildi)
            {
                TBVegaFirma = new DataTable();

                // The first row is a placeholder with "--" prefixes. Each firm-period pair gets
                // prefixes padded to five characters: firm IND 12 gives F0012, period IND 3 gives
                // D0003, and together F0012D0003 is the combo value.
                DataLayer.TabloDoldur(ref TBVegaFirma, "SELECT 0 IND,'  {Firma Dönem Seçiniz }' AD,'--' FIRMA_ONEK,'--' DONEM_ONEK,'--' FD_ONEK" +
                    " UNION SELECT F.IND,F.KOD + ' [ '+RTRIM(CAST(D.DONEM AS CHAR(6)))+' ]' AD,LEFT('F00000',5-LEN(RTRIM(CAST(F.IND AS CHAR(6))))) +RTRIM(CAST(F.IND AS CHAR(6))) FIRMA_ONEK " +
                    ",LEFT('D00000',5-LEN(RTRIM(CAST(D.IND AS CHAR(6))))) +RTRIM(CAST(D.IND AS CHAR(6))) DONEM_ONEK" +
                    ",LEFT('F00000',5-LEN(RTRIM(CAST(F.IND AS CHAR(6))))) +RTRIM(CAST(F.IND AS CHAR(6)))" +
                    "+LEFT('D00000',5-LEN(RTRIM(CAST(D.IND AS CHAR(6))))) +RTRIM(CAST(D.IND AS CHAR(6))) FD_ONEK " +
                    "FROM TBLFIRMA F LEFT JOIN TBLDONEM D ON D.FIND=F.IND", Veritabani);
                if (TBVegaFirma != null && TBVegaFirma.Rows.Count > 0)
                {
                    // Binding raises the selection event, which the firm handler guards against.
                    CBFirma.DataSource = TBVegaFirma;
                    CBFirma.DisplayMember = "AD";
                    CBFirma.ValueMember = "FD_ONEK";
                    CBFirma.Enabled = true;
                    CBStokGrup.DropDownStyle = ComboBoxStyle.DropDownList;
                    // The lists are emptied first, so picking a database again does not repeat them.
                    CBStokGrup.Items.Clear(); CBMarka.Items.Clear(); CMMensei.Items.Clear(); CMTeraziGram.Items.Clear(); CMTeraziAdet.Items.Clear();
                    // Ten entries, so a selected index maps to source columns KOD1 to KOD10.
                    CBStokGrup.Items.Add("ÖZEL KOD 1");
                    CBStokGrup.Items.Add("ÖZEL KOD 2");
                    CBStokGrup.Items.Add("ÖZEL KOD 3");
                    CBStokGrup.Items.Add("ÖZEL KOD 4");
                    CBStokGrup.Items.Add("ÖZEL KOD 5");
                    CBStokGrup.Items.Add("ÖZEL KOD 6");
                    CBStokGrup.Items.Add("ÖZEL KOD 7");
                    CBStokGrup.Items.Add("ÖZEL KOD 8");
                    CBStokGrup.Items.Add("ÖZEL KOD 9");
                    CBStokGrup.Items.Add("ÖZEL KOD 10");
                    CBStokGrup.Enabled = true;

                    CBMarka.DropDownStyle = ComboBoxStyle.DropDownList;
                    CBMarka.Items.Add("ÖZEL KOD 1");
                    CBMarka.Items.Add("ÖZEL KOD 2");
                    CBMarka.Items.Add("ÖZEL KOD 3");
                    CBMarka.Items.Add("ÖZEL KOD 4");
                    CBMarka.Items.Add("ÖZEL KOD 5");
                    CBMarka.Items.Add("ÖZEL KOD 6");
                    CBMarka.Items.Add("ÖZEL KOD 7");
                    CBMarka.Items.Add("ÖZEL KOD 8");
                    CBMarka.Items.Add("ÖZEL KOD 9");
                    CBMarka.Items.Add("ÖZEL KOD 10");
                    CBMarka.Enabled = true;
                    // Default brand column is KOD1.
                    CBMarka.SelectedIndex = 0;

                    CMMensei.DropDownStyle = ComboBoxStyle.DropDownList;
                    CMMensei.Items.Add("ÖZEL KOD 1");
                    CMMensei.Items.Add("ÖZEL KOD 2");
                    CMMensei.Items.Add("ÖZEL KOD 3");
                    CMMensei.Items.Add("ÖZEL KOD 4");
                    CMMensei.Items.Add("ÖZEL KOD 5");
                    CMMensei.Items.Add("ÖZEL KOD 6");
                    CMMensei.Items.Add("ÖZEL KOD 7");
                    CMMensei.Items.Add("ÖZEL KOD 8");
                    CMMensei.Items.Add("ÖZEL KOD 9");
                    CMMensei.Items.Add("ÖZEL KOD 10");
                    CMMensei.Enabled = true;
                    // Default origin column is KOD5.
                    CMMensei.SelectedIndex = 4;

                    CMTeraziGram.Items.Add("27");
                    CMTeraziGram.Items.Add("28");
                    CMTeraziGram.Items.Add("29");
                    CMTeraziGram.Enabled = true;
                    CMTeraziGram.MaxLength = 2;
                    // Default gram scale prefix is the first entry.
                    CMTeraziGram.SelectedIndex = 0;

                    CMTeraziAdet.Items.Add("27");
                    CMTeraziAdet.Items.Add("28");
                    CMTeraziAdet.Items.Add("29");
                    CMTeraziAdet.Enabled = true;
                    CMTeraziAdet.MaxLength = 2;
                    // Default count scale prefix is the second entry.
                    CMTeraziAdet.SelectedIndex = 1;
                }
                else
                {
                    TX.Text += ProgramAdi + " Firma ve Dönem Bilgilerine Ulaşılamadı.\r\n";
                    CBFirma.DataSource = null;
                    CBFirma.Enabled = false;
                    CBStokGrup.Enabled = false;
                    CBMarka.Enabled = false;
                    CMTeraziAdet.Enabled = false;
                    CMTeraziAdet.Enabled = false;
                }
            }
            else
            {
                TBVegaFirma = null;
                CBFirma.DataSource = null;
                CBFirma.Enabled = false;
                CBStokGrup.Enabled = false;
                CBMarka.Enabled = false;
            }
        }

        /// <summary>
        /// Maps a source stock type number to a target stock kind. Types 3, 12 and 17 give 4, types
        /// 7 and 8 give 5, 18 gives 8, 19 gives 2 and 21 gives 3. Every other listed or unlisted
        /// type gives 1.
        /// </summary>
        private long StokCinsi(long VegaTipNo)
        {
            switch (VegaTipNo)
            {
                case 0: return 1;
                case 1: return 1;
                case 2: return 1;
                case 3: return 4;
                case 4: return 1;
                case 5: return 1;
                case 6: return 1;
                case 7: return 5;
                case 8: return 5;
                case 9: return 1;
                case 10: return 1;
                case 11: return 1;
                case 12: return 4;
                case 13: return 1;
                case 14: return 1;
                case 15: return 1;
                case 16: return 1;
                case 17: return 4;
                case 18: return 8;
                case 19: return 2;
                case 20: return 1;
                case 21: return 3;
                case 22: return 1;
                case 23: return 1;
                case 24: return 1;
                case 25: return 1;
                case 26: return 1;
                case 27: return 1;
                case 28: return 1;
                case 29: return 1;
                case 30: return 1;
                case 31: return 1;
                case 32: return 1;
                case 33: return 1;
                case 34: return 1;
                case 35: return 1;
                case 100: return 1;
                case 101: return 1;
            }
            return 1;
        }

        /// <summary>
        /// Creates target colors for the distinct KOD9 values of the source stocks that are not yet
        /// target color names, then refills the color hashtable from STOK_RENK.
        /// </summary>
        private void Aktar_Renkler()
        {
            TX.Text += "Stok Renkleri ";
            Application.DoEvents();

            // Builds a quoted, comma-separated list of existing color names with FOR XML PATH,
            // with quotes doubled. Example: RED and BLUE give 'RED','BLUE', and after the last
            // comma is dropped this becomes " AND KOD9 NOT IN ('RED','BLUE')". An empty table
            // gives an empty string and no filter.
            string KDDegerleri = DataLayer.SQLString("DECLARE @DEGER NVARCHAR(MAX)=(SELECT CHAR(39)+REPLACE(LTRIM(AD),CHAR(39),CHAR(39)+CHAR(39))+CHAR(39)+',' FROM STOK_RENK FOR XML PATH('')) SELECT @DEGER X", "", ErpProgram.dbInfo);
            if(KDDegerleri!="")
            {
                KDDegerleri = " AND KOD9 NOT IN (" + KDDegerleri.Substring(0, KDDegerleri.Length - 1) + ")";
            }
            DataTable VTBStok = new DataTable();
            // Leading spaces are trimmed from the values read; the NOT IN compares the untrimmed
            // column.
            DataLayer.TabloDoldur(ref VTBStok, "SELECT DISTINCT LTRIM(KOD9) KOD9 FROM " + FirmaOnEk + "TBLSTOKLAR WHERE KOD9 IS NOT NULL AND KOD9<>'' "+ KDDegerleri, Veritabani);
            if (VTBStok != null && VTBStok.Rows.Count > 0)
            {
                StokRenk R = new StokRenk();
                foreach (DataRow vs in VTBStok.Rows)
                {
                    R.RenkEkle(vs["KOD9"].ToString(), "");
                }
            }
            if (HTRenk != null)
            {
                HTRenk.Clear();
            }
            DataTable TBRenk = new DataTable();
            // Refilled from the target after the inserts, so it holds the new colors too.
            DataLayer.HashDoldur(ref HTRenk, "SELECT ID,AD FROM STOK_RENK", ErpProgram.dbInfo);
            TX.Text += " Okundu..!\r\n";
        }

        /// <summary>
        /// Same as the color step, for sizes from KOD10 into STOK_BEDEN and the size hashtable.
        /// </summary>
        private void Aktar_Bedenler()
        {
            TX.Text += "Stok Bedenleri ";
            // The NOT IN list of existing size names is built the same way as for colors.
            string KDDegerleri = DataLayer.SQLString("DECLARE @DEGER NVARCHAR(MAX)=(SELECT CHAR(39)+REPLACE(LTRIM(AD),CHAR(39),CHAR(39)+CHAR(39))+CHAR(39)+',' FROM STOK_BEDEN FOR XML PATH('')) SELECT @DEGER X", "", ErpProgram.dbInfo);
            if(KDDegerleri != "")
            {
                KDDegerleri = " AND KOD10 NOT IN (" + KDDegerleri.Substring(0,KDDegerleri.Length-1)+")";
            }
            DataTable VTBStok = new DataTable();
            DataLayer.TabloDoldur(ref VTBStok, "SELECT DISTINCT LTRIM(KOD10) KOD10 FROM " + FirmaOnEk + "TBLSTOKLAR WHERE KOD10 IS NOT NULL AND KOD10<>'' "+ KDDegerleri, Veritabani);
            if (VTBStok != null && VTBStok.Rows.Count > 0)
            {
                StokBeden B = new StokBeden();
                foreach (DataRow vs in VTBStok.Rows)
                {
                    B.BedenEkle(vs["KOD10"].ToString());
                }
            }
            if (HTBeden != null)
            {
                HTBeden.Clear();
            }
            DataTable TBBeden = new DataTable();
            // Refilled after the inserts so BarkodEkle sees the new sizes.
            DataLayer.HashDoldur(ref HTBeden, "SELECT ID,AD FROM STOK_BEDEN", ErpProgram.dbInfo);
            TX.Text += " Okundu ..! \r\n";
        }

        /// <summary>
        /// Returns the source query for a transfer key, built with the current firm and period
        /// prefixes. The recipe key returns its query directly; an unknown key returns an empty
        /// string.
        /// </summary>
        private string KomutGetir(string KomutAd)
        {
            System.Text.StringBuilder Sqv = new System.Text.StringBuilder();

            if (KomutAd == "CK_AlinanCekler")
            {
                Sqv.AppendLine("SELECT L.*FROM(");
                Sqv.AppendLine("SELECT CGIR.PORTNO,CEK.IND,CEK.KESIDEEDEN,CEK.BELGENO,CEK.SUBE,CEK.KESIDETARIHI,CEK.KESIDEYERI,CEK.BANKAHESAPNO,CEK.TAKIPNO, CGIR.IZAHAT, CGIR.VADE, CGIR.TUTAR");
                // TAHSILAT adds the collections linked to the cheque's cari movement, converted by
                // rate, to the bank collection with IZAHAT 2 of the same document and port number.
                Sqv.AppendLine(", ISNULL((SELECT SUM((T.ALACAK - T.BORC) / T.KUR) FROM " + FirmaOnEk + DonemOnEk + "TBLCARIGENELHAREKET T WHERE T.FIRMANO = CGEN.FIRMANO AND T.TAHSILLINK = CGEN.IND), 0) + ISNULL((SELECT BTH.TUTAR / BTH.KUR FROM " + FirmaOnEk + DonemOnEk + "TBLBANKTAHSILHAREKET BTH WHERE BTH.BELGELINK = CGIR.BELGELINK AND BTH.PORTNO = CGIR.PORTNO AND IZAHAT = 2),0) AS TAHSILAT");
                Sqv.AppendLine(", CGIR.PARABIRIMI,CGIR.KUR,CGIR.STATUS");
                Sqv.AppendLine(", BN.KOD BANKAKODU, BN.ADI BANKAADI");
                Sqv.AppendLine(", C.FIRMAKODU,C.FIRMAADI");
                // The receiver is the cari of the endorsement movement with STATUS 3, or else the
                // bank of the bank entry for the same cheque.
                Sqv.AppendLine(", COALESCE(CIROCARI.FIRMAKODU, BT.KOD) KARSIKOD");
                Sqv.AppendLine(", COALESCE(CIROCARI.FIRMAADI, BT.ADI) KARSIAD");
                Sqv.AppendLine("FROM " + FirmaOnEk + DonemOnEk + "TBLCEKGIRIS CEK");
                Sqv.AppendLine("INNER JOIN " + FirmaOnEk + DonemOnEk + "TBLCARGIRHAREKET CGIR ON CGIR.BELGELINK = CEK.IND AND CGIR.EVRAKNO = CEK.EVRAKNO AND CGIR.IZAHAT = 2");
                Sqv.AppendLine("INNER JOIN " + FirmaOnEk + DonemOnEk + "TBLCARIGENELHAREKET CGEN ON CGEN.BELGEIND = CGIR.EVRAKNO AND CGEN.ISLEMIND = CGIR.IND AND CGEN.ISLEMIZAHAT = CGIR.IZAHAT--AND CGEN.BELGEIZAHAT = 13");
                Sqv.AppendLine("INNER JOIN " + FirmaOnEk + "TBLBANKALAR BN ON BN.IND = CEK.BANKA");
                Sqv.AppendLine("INNER JOIN " + FirmaOnEk + "TBLCARI C ON C.IND = CGIR.FIRMANO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLCARCIKHAREKET CCIK ON CCIK.BELGELINK = CGIR.BELGELINK AND CCIK.IZAHAT = CGIR.IZAHAT AND CCIK.STATUS = 3");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + "TBLCARI CIROCARI ON CIROCARI.IND = CCIK.FIRMANO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLBANKGIRHAREKET BGH ON BGH.BELGELINK = CGIR.BELGELINK AND BGH.IZAHAT = CGIR.IZAHAT AND BGH.PORTNO = CGIR.PORTNO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLBANKGIRBASLIK BGB ON BGB.IND = BGH.EVRAKNO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + "TBLBANKALAR BT ON BT.IND = BGB.BANKANO");
                // Keeps cheques with an open amount. Status 2 is kept only when due after 1
                // January of last year, and status 34 is left out.
                Sqv.AppendLine(") AS L WHERE L.IZAHAT = 2 AND L.TUTAR > L.TAHSILAT");
                Sqv.AppendLine("AND(L.STATUS <> 2 OR(L.STATUS = 2 AND L.VADE > CAST(CAST(YEAR(GETDATE()) - 1 AS CHAR(4)) + '-01-01' AS DATETIME)))");
                Sqv.AppendLine("AND L.STATUS NOT IN(34)");
                Sqv.AppendLine("ORDER BY IND");

            }
            // Given cheques: outgoing movements with IZAHAT 2 and STATUS 1, joined to cheque, bank
            // and cari.
            if (KomutAd == "CK_VerilenCekler")
            {
                Sqv.AppendLine("SELECT CEK.IND,CEK.BELGENO,CEK.KESIDEEDEN,CEK.KESIDEYERI,CEK.KESIDETARIHI,B.KOD BANKAKOD,B.ADI BANKAADI,CEK.SUBE,CEK.BANKAHESAPNO,CK.FIRMAKODU,CK.FIRMAADI,CCIK.TUTAR,CCIK.VADE,CCIK.PARABIRIMI,CCIK.KUR ");
                Sqv.AppendLine("FROM " + FirmaOnEk + DonemOnEk + "TBLCARCIKHAREKET CCIK");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLCEKCIKIS CEK ON CEK.IND=CCIK.BELGELINK");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + "TBLBANKALAR B ON B.IND=CCIK.BANKANO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + "TBLCARI CK ON CK.IND=CCIK.FIRMANO");
                Sqv.AppendLine("WHERE CCIK.IZAHAT=2 AND CCIK.STATUS=1");

            }
            // Given notes: outgoing movements with IZAHAT 3 and STATUS 8.
            if (KomutAd == "CK_VerilenSenetler")
            {
                Sqv.AppendLine("SELECT SEN.IND,SEN.BELGENO,SEN.KESIDEEDEN,SEN.KESIDETARIHI,CK.FIRMAKODU,CK.FIRMAADI,CCIK.TUTAR,CCIK.VADE,CCIK.PARABIRIMI,CCIK.KUR,CCIK.STATUS");
                Sqv.AppendLine("FROM " + FirmaOnEk + DonemOnEk + "TBLCARCIKHAREKET CCIK LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLSENETCIKIS SEN ON SEN.IND=CCIK.BELGELINK LEFT JOIN " + FirmaOnEk + "TBLCARI CK ON CK.IND=CCIK.FIRMANO");
                Sqv.AppendLine("WHERE CCIK.IZAHAT=3 AND CCIK.STATUS=8");
            }
            // Received notes with IZAHAT 3 and status 8, 9 or 19. The receiver code comes from an
            // outgoing movement with STATUS 10 or a bank entry with STATUS 20.
            if (KomutAd == "CK_AlinanSenetler")
            {
                Sqv.AppendLine("SELECT SEN.IND,IL.SEHIR,SEN.KESIDETARIHI,SEN.KESIDEEDEN,SEN.VERGIDAIRESI,SEN.VERGINO,SEN.BELGENO,CGIR.TUTAR,CGIR.VADE,CGIR.TUTAR,CGIR.PARABIRIMI,CGIR.KUR");
                Sqv.AppendLine(",CK.FIRMAKODU,CK.FIRMAADI,CGIR.STATUS,COALESCE(CC.FIRMAKODU,BN.KOD) KARSIKOD,COALESCE(CC.FIRMAADI,BN.ADI) KARSIADI");
                Sqv.AppendLine("FROM " + FirmaOnEk + DonemOnEk + "TBLCARGIRHAREKET CGIR");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLSENETGIRIS SEN ON SEN.IND = CGIR.BELGELINK");
                Sqv.AppendLine("LEFT JOIN TBLKODLAR IL ON IL.IND = SEN.SEHIR");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + "TBLCARI CK ON CK.IND = CGIR.FIRMANO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLCARCIKHAREKET CIK ON CIK.IZAHAT = CGIR.IZAHAT AND CIK.BELGELINK = CGIR.BELGELINK AND CIK.STATUS = 10");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + "TBLCARI CC ON CC.IND = CIK.FIRMANO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLBANKGIRHAREKET BG ON BG.IZAHAT = CGIR.IZAHAT AND BG.BELGELINK = CGIR.BELGELINK AND BG.STATUS = 20");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + DonemOnEk + "TBLBANKGIRBASLIK BB ON BB.IND = BG.EVRAKNO");
                Sqv.AppendLine("LEFT JOIN " + FirmaOnEk + "TBLBANKALAR BN ON BN.IND = BB.BANKANO");
                Sqv.AppendLine("WHERE CGIR.IZAHAT = 3 AND CGIR.STATUS IN(8,9,19)");
            }
            // Recipe headers: the whole recipe list table of the firm.
            if (KomutAd == "CK_Recete")
            {
                return "SELECT * FROM " + FirmaOnEk + "TBLURERECETELIST";
            }
            return Sqv.ToString();
        }
    }
}
