/*
 * Copies customers with their groups, addresses, balances and points, stock units, groups, taxes
 * and cards with barcodes and prices, stock quantities, bank accounts, cards, POS terminals and
 * balances, and cheques and promissory notes from a user-chosen source SQL Server database into
 * the target ERP database in ErpProgram.dbInfo. The constructor builds a panel of checkboxes and a
 * start button. The start handler walks the panel in order and calls one Aktar_ method for each
 * checked CK_ box, while CP_ boxes only change how those methods behave. Each method reads source
 * rows, skips rows already in the target, draws new IDs from DataLayer.SQLSequences, inserts with
 * DataLayer.SQLCalistir, and tallies inserted, repeated and failed rows in counters declared
 * outside this class.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using ExcelDataReader.Exceptions;
using ExcelDataReader.Core;
using ExcelDataReader;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Data.Sql;

namespace ErpImport
{
    /// <summary>
    /// Veritabani, ProgramAdi, VtObje, Parametreler, the Kayit counters, SkorReset and OzetSkor are
    /// used here but not declared in this class. Every import runs inside a button click on the UI
    /// thread, kept responsive only by Application.DoEvents calls in the loops.
    /// </summary>
    internal class DPNorsatia : DigerProgram
    {
        /// <summary>
        /// Set to true only when the database dialog returns with Kaydet. EmextenAktar refuses to
        /// start while it is false, so no step can read from a source that was never chosen.
        /// </summary>
        private bool VtSecildi;
        /// <summary>
        /// Log box that every step appends to. With the parameterless constructor it is a private
        /// TextBox that no form shows, so the log text is still built but never seen.
        /// </summary>
        private TextBox TX;
        /// <summary>
        /// Shared progress bar. Each step sets Maximum to its own row count, raises Value once per
        /// row and sets it back to 0 at the end.
        /// </summary>
        private ToolStripProgressBar PBar;
        /// <summary>
        /// Out target for decimal.TryParse in CariIskontoGetir. Because it is a field and not a
        /// local, it keeps the last parsed discount between calls, and each loop pass overwrites
        /// it.
        /// </summary>
        private decimal IsKontoDec;
        /// <summary>
        /// Start button. Its Text also serves as the live status line, and it is passed by ref to
        /// DataLayer.Dursunmu whenever a step checks for a stop request.
        /// </summary>
        private Button BTX;
        /// <summary>
        /// Database picker button. EmextenAktar disables it for the whole run so the source cannot
        /// change halfway through.
        /// </summary>
        private Button VTX;
        /// <summary>
        /// When checked, stock entries written by Aktar_DepoStokArtilar also get serial numbers
        /// through Aktar_SeriNo, and stock cards keep the serial-required flag from the source.
        /// </summary>
        private CheckBox cSeriNoAktarma;
        /// <summary>
        /// Target DOVIZ_AD rows shared by several steps. The cheque and note steps fill it only
        /// when it is empty, while Aktar_CariBakiye reloads it every time it runs.
        /// </summary>
        private System.Data.DataTable tbDoviz = new System.Data.DataTable();
        /// <summary>
        /// Target BANKA rows, filled once when empty. The cheque steps search it by KOD before they
        /// fall back to BankaEkle.
        /// </summary>
        private System.Data.DataTable tbBanka = new System.Data.DataTable();
        /// <summary>
        /// When checked, a customer whose source address is empty gets a placeholder address text,
        /// so the row is not skipped and an address record is still written.
        /// </summary>
        private CheckBox cVarsayinAdres;
        /// <summary>
        /// When checked, every cheque or note step ends with Aktar_CekSenetBakiyeKapat, which posts
        /// offsetting lines against the step's own lines.
        /// </summary>
        private CheckBox cCekSenetBakiyeVerme;
        /// <summary>
        /// When checked, Aktar_CariBakiye also writes the unpaid source instalments of each
        /// customer through Aktar_CariTaksit.
        /// </summary>
        private CheckBox cTaksitliBakiye;
        /// <summary>
        /// Switches Aktar_StokKart from building groups out of the source main groups and subgroups
        /// to building flat groups from the source departments.
        /// </summary>
        private CheckBox cStokDepartmanGruba;
        /// <summary>
        /// Holds every checkbox. EmextenAktar iterates its Controls in the order they were added,
        /// so that add order is also the order in which the imports run.
        /// </summary>
        private FlowLayoutPanel FLP;
        /// <summary>
        /// Creates a private log box and progress bar so the import methods always have a target to
        /// write to, even when no host controls are given.
        /// </summary>
        public DPNorsatia()
        {
            TX = new TextBox();
            PBar = new ToolStripProgressBar();
            DPNorsatia_Baslat();
        }
        /// <summary>
        /// Uses the host form's log box and progress bar, so the log text and progress appear in
        /// the caller's window.
        /// </summary>
        public DPNorsatia(ref TextBox TXT, ref ToolStripProgressBar progressBar)
        {
            TX = TXT;
            PBar = progressBar;
            DPNorsatia_Baslat();
        }
        /// <summary>
        /// Builds the option UI and the source database descriptor. Parametreler ends up holding
        /// the picker, the start button and the checkbox panel, in that order, which is what Goster
        /// later shows.
        /// </summary>
        private void DPNorsatia_Baslat() {
            // The descriptor starts with only its type set to MS SQL. Host and catalog are filled
            // later by VeriTabanDegis through the dialog.
            Veritabani = new DatabaseInfo();
            Veritabani.DatabaseType = DatabaseInfo.databasetype.MsSQL;
            ProgramAdi = "Norsatia";
            FLP = new FlowLayoutPanel();

            // Picker button docked at the top. Clicking it opens the database dialog, and its
            // colour and text show whether a source has been chosen.
            Button vtx = new Button();
            vtx.Name = "LBVeritabani";
            vtx.Text = "Norsatia Veritabanı Seçmek İçin tıklayınız";
            vtx.Size = new Size(50, 50);
            vtx.BackColor = Color.LightPink;
            vtx.Click += VeriTabanDegis;
            vtx.TextAlign = ContentAlignment.MiddleCenter;
            vtx.Dock = DockStyle.Top;
            // VeriTabanDegis casts VtObje back to a Button to restyle it, so VtObje and VTX must
            // refer to this same control.
            VtObje = vtx;
            VTX = vtx;


            // The Name of each CK_ box is the key EmextenAktar compares against. Renaming one
            // makes its step silently stop running.
            CheckBox CK_CariKart = new CheckBox();
            CK_CariKart.Name = "CK_CariKart";
            CK_CariKart.Text = "Cari Kartlar";
            CK_CariKart.Checked = false;

            // Names starting with CP_ do not pass EmextenAktar's CK_ filter. These boxes act only
            // through the fields they are stored in.
            CheckBox cPrm_VarsayilanVerme = new CheckBox();
            cPrm_VarsayilanVerme.Name = "CP_CariAdresV";
            cPrm_VarsayilanVerme.Text = "Adresi Olmayan Carilere Adres Aç";
            cPrm_VarsayilanVerme.Checked = false;
            cVarsayinAdres = cPrm_VarsayilanVerme;

            CheckBox CK_CariBakiye = new CheckBox();
            CK_CariBakiye.Name = "CK_CariBakiye";
            CK_CariBakiye.Text = "Cari Bakiyeler";
            CK_CariBakiye.Checked = false;

            // Stored in a field because Aktar_CariBakiye reads its Checked state when deciding
            // whether to write instalments.
            cTaksitliBakiye = new CheckBox();
            cTaksitliBakiye.Name = "CP_CariBakiyeTaksitsiz";
            cTaksitliBakiye.Text = "Cari Bakiyeler Taksitli Aktarılsın";
            cTaksitliBakiye.Checked = false;

            // Runs Aktar_Puan, which writes one net points row per customer.
            CheckBox CK_CariPuan = new CheckBox();
            CK_CariPuan.Name = "CK_Puan";
            CK_CariPuan.Text = "Cari Puan Bakiyeleri";
            CK_CariPuan.Checked = false;



            // The name starts with CK_, but no branch in EmextenAktar matches it. Checking it only
            // logs a start line, and Aktar_StokKart reads it as an option.
            cStokDepartmanGruba = new CheckBox();
            cStokDepartmanGruba.Name = "CK_StokDepartmanlar_GrupOlsun";
            cStokDepartmanGruba.Text = "Stok Departmanlarını Stok Grubu Olarak Aktar";
            cStokDepartmanGruba.Checked = false;

            // Runs Aktar_StokKart, which writes units, groups and taxes before the cards
            // themselves.
            CheckBox CK_StokKart = new CheckBox();
            CK_StokKart.Name = "CK_StokKart";
            CK_StokKart.Text = "Stok Kartları";
            CK_StokKart.Checked = false;

            // Both quantity boxes call Aktar_StokMiktar. This one passes "+" for positive stock,
            // and the next passes "-" for negative stock.
            CheckBox CK_StokArti = new CheckBox();
            CK_StokArti.Name = "CK_StokAdetleriArti";
            CK_StokArti.Text = "Stok Miktarları (Artılar)";
            CK_StokArti.Checked = false;

            CheckBox CK_StokEksi = new CheckBox();
            CK_StokEksi.Name = "CK_StokAdetleriEksi";
            CK_StokEksi.Text = "Stok Miktarları (Eksiler)";
            CK_StokEksi.Checked = false;

            // Like the department box, this name starts with CK_ but matches no branch in
            // EmextenAktar. Its effect comes only through cSeriNoAktarma.
            CheckBox cPrm_SeriNo = new CheckBox();
            cPrm_SeriNo.Name = "CK_SeriNumara";
            cPrm_SeriNo.Text = "Seri Numaraları Aktarılsın";
            cPrm_SeriNo.Checked = false;
            cSeriNoAktarma = cPrm_SeriNo;

            // Creates banks, accounts, credit cards and POS terminals. Aktar_BankaBakiye can only
            // match balances to records this step or the user has already created.
            CheckBox CK_BankaKart = new CheckBox();
            CK_BankaKart.Name = "CK_BankaKart";
            CK_BankaKart.Text = "Banka Kartları";
            CK_BankaKart.Checked = false;

            CheckBox CK_BankaBakiye = new CheckBox();
            CK_BankaBakiye.Name = "CK_BankaBakiye";
            CK_BankaBakiye.Text = "Banka Bakiyeleri";
            CK_BankaBakiye.Checked = false;

            CheckBox CK_CeklerAlinan = new CheckBox();
            CK_CeklerAlinan.Name = "CK_CeklerAlinan";
            CK_CeklerAlinan.Text = "Alınan Çekler";
            CK_CeklerAlinan.Checked = false;

            CheckBox CK_CeklerVerilen = new CheckBox();
            CK_CeklerVerilen.Name = "CK_CeklerVerilen";
            CK_CeklerVerilen.Text = "Verilen Çekler";
            CK_CeklerVerilen.Checked = false;

            CheckBox CK_SenetlerAlinan = new CheckBox();
            CK_SenetlerAlinan.Name = "CK_SenetlerAlinan";
            CK_SenetlerAlinan.Text = "Alınan Senetler";
            CK_SenetlerAlinan.Checked = false;
            CheckBox CK_SenetlerVerilen = new CheckBox();
            CK_SenetlerVerilen.Name = "CK_SenetlerVerilen";
            CK_SenetlerVerilen.Text = "Verilen Senetler";
            CK_SenetlerVerilen.Checked = false;

            // Read by all four cheque and note steps after their loops finish.
            cCekSenetBakiyeVerme = new CheckBox();
            cCekSenetBakiyeVerme.Name = "CP_CekSenetBakiyeEtkilemesin";
            cCekSenetBakiyeVerme.Text = "Çek ve Senetler Bakiye Etkilemesin";
            cCekSenetBakiyeVerme.Checked = false;


            // This local variable has the same name as the field and hides it. The assignment to
            // this.BTX below is what makes the button available to the other methods.
            Button BTX = new Button();
            BTX.Text = "Aktarım Başlat";
            BTX.Name = "BASLAT";
            BTX.Height = 50;
            BTX.Dock = DockStyle.Bottom;
            // The click handler runs the entire import synchronously, without returning to the
            // form between steps.
            BTX.Click += EmextenAktar;
            this.BTX = BTX;


            // The panel fills the host while the two buttons dock over its top and bottom edges.
            FLP.Dock = DockStyle.Fill;
            FLP.FlowDirection = FlowDirection.TopDown;
            FLP.AutoScroll = true;
            // With both buttons 50 pixels high, the top and bottom padding each come to 53 pixels,
            // which keeps the first and last checkbox clear of the buttons.
            FLP.Padding = new Padding(3, vtx.Height + 3, 3, BTX.Height + 3);
            // The handler is attached before any box is added so every box gets AutoSize. It casts
            // each added control to CheckBox, so adding any other control type to FLP would throw.
            FLP.ControlAdded += ParametreEklendi;
            // GrowOnly lets the panel grow with its contents but never shrink below its set size.
            FLP.AutoSizeMode = AutoSizeMode.GrowOnly;
            // The picker goes first in Parametreler, followed by the start button and the panel,
            // and Goster adds them to the host in that order.
            Parametreler.Add(vtx);

            // This add order is the run order. Customer cards come before customer balances, which
            // look customers up by KOD. Stock cards come before quantities, which join to STOK.
            // Bank cards come before bank balances, which look up BANKA records.
            FLP.Controls.Add(CK_CariKart);
            FLP.Controls.Add(cPrm_VarsayilanVerme);
            FLP.Controls.Add(CK_CariBakiye);
            FLP.Controls.Add(CK_CariPuan);
            FLP.Controls.Add(cTaksitliBakiye);
            FLP.Controls.Add(cStokDepartmanGruba);
            FLP.Controls.Add(CK_StokKart);
            FLP.Controls.Add(CK_StokArti);
            FLP.Controls.Add(CK_StokEksi);
            FLP.Controls.Add(cPrm_SeriNo);
            FLP.Controls.Add(CK_BankaKart);
            FLP.Controls.Add(CK_BankaBakiye);
            FLP.Controls.Add(CK_CeklerAlinan);
            FLP.Controls.Add(CK_CeklerVerilen);
            FLP.Controls.Add(CK_SenetlerAlinan);
            FLP.Controls.Add(CK_SenetlerVerilen);
            FLP.Controls.Add(cCekSenetBakiyeVerme);

            // The start button is added after the picker so both docked buttons sit around the
            // panel added next.
            Parametreler.Add(BTX);
            Parametreler.Add(FLP);

        }
        /// <summary>
        /// Fires for each control added to FLP. AutoSize lets long option labels show in full
        /// instead of being clipped to the default width.
        /// </summary>
        private void ParametreEklendi(object sender, ControlEventArgs e) {
            CheckBox chk = (CheckBox)e.Control;
            chk.AutoSize = true;
        }


        /// <summary>
        /// Runs every checked CK_ step in panel order, each with its own score reset, and then
        /// restores the buttons.
        /// </summary>
        private void EmextenAktar(object sender, EventArgs e) {
            // Clears the stop flag that a previous run may have left set. Every step polls it
            // together with DataLayer.Dursunmu and returns early when a stop is requested.
            ErpProgram.IslemDursun = false;

            // Stops here until a source has been chosen through the picker.
            if (!VtSecildi) {
                System.Windows.Forms.MessageBox.Show("Norsatia Programı Veritabanı Seçmelisiniz.");
                return;
            }

            // The non-short-circuit & evaluates both comparisons. A match on both host and catalog
            // means the run would read from and write to the same database, so it is refused.
            if (Veritabani.Host == ErpProgram.dbInfo.Host & Veritabani.DataCatalog == ErpProgram.dbInfo.DataCatalog) {
                System.Windows.Forms.MessageBox.Show("ERP12 ve Norsatia Veritabanı aynı seçilmiş.");
                return;
            }

            // Called once, before the first step runs.
            DataLayer.SQTemizle();

            // Both buttons are disabled because the loops call Application.DoEvents. Without this,
            // a click during a run could start a second run or switch the source database.
            VTX.Enabled = false;
            BTX.Enabled = false;
            foreach (var itm in FLP.Controls) {
                // The check is for the exact type CheckBox, and only names beginning with CK_ are
                // treated as import steps.
                if (itm.GetType() == typeof(CheckBox) && ((Control)itm).Name.StartsWith("CK_")) {
                    var item = (CheckBox)itm;
                    // Runs before every CK_ box, checked or not, so the OzetSkor summary that each
                    // step appends counts only that step's rows.
                    SkorReset();
                    if (item.Checked) {
                        // Each checked box logs its label first. This happens even for the two CK_
                        // boxes that have no method of their own.
                        TX.Text += item.Text + " Başladı.\r\n";
                        // These are independent ifs that compare names. Each name maps to at most
                        // one method, so at most one runs per box.
                        if (item.Name == "CK_CariKart") Aktar_CariKart();
                        if (item.Name == "CK_CariBakiye") Aktar_CariBakiye();
                        if (item.Name == "CK_Puan") Aktar_Puan();
                        if (item.Name == "CK_StokKart") Aktar_StokKart();
                        // The sign character selects which of the two per-location quantity passes
                        // Aktar_StokMiktar runs.
                        if (item.Name == "CK_StokAdetleriArti") Aktar_StokMiktar("+");
                        if (item.Name == "CK_StokAdetleriEksi") Aktar_StokMiktar("-");
                        if (item.Name == "CK_BankaKart") Aktar_BankaKart();
                        if (item.Name == "CK_BankaBakiye") Aktar_BankaBakiye();
                        if (item.Name == "CK_CeklerAlinan") Aktar_AlinanCekler();
                        if (item.Name == "CK_CeklerVerilen") Aktar_VerilenCekler();
                        if (item.Name == "CK_SenetlerAlinan") Aktar_AlinanSenetler();
                        if (item.Name == "CK_SenetlerVerilen") Aktar_VerilenSenetler();
                    }
                }
            }
            // The buttons are re-enabled only after every step has returned, and the start
            // button's caption is reset from the last status text.
            BTX.Enabled = true;
            BTX.Text = "Aktarım Başlat";
            VTX.Enabled = true;
        }

        /// <summary>
        /// Nets each customer's earned points minus spent points in the source and writes one PUAN
        /// row per customer whose net is not zero. For example, 120 earned and 150 spent gives -30,
        /// which is written as earned 0 and spent 30.
        /// </summary>
        private void Aktar_Puan() {
            System.Data.DataTable TBK = new System.Data.DataTable();
            // COALESCE turns a null earned or spent value into 0, so a missing side does not make
            // the whole sum null.
            DataLayer.TabloDoldur(ref TBK, "SELECT CariKodu,SUM(coalesce(KazanilanPuan,0)-Coalesce(HarcanaPuan,0)) Kalan  FROM E_Puan Group by CariKodu", Veritabani);
            if (TBK != null && TBK.Rows.Count > 0) {
                foreach (System.Data.DataRow itm in TBK.Rows) {
                    string __cariKod = itm["CariKodu"].ToString();
                    decimal __odsPuan = 0;
                    // A net value that does not parse becomes 0, and the != 0 test below then
                    // skips that row.
                    if (!decimal.TryParse(itm["Kalan"].ToString(), out __odsPuan)) __odsPuan = 0;

                    // Customers are matched on their exact KOD, and -1 comes back when the code is
                    // not in the target.
                    long __cariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + __cariKod + "'", -1, ErpProgram.dbInfo);
                    // The non-short-circuit & evaluates both tests. A row goes on only when the
                    // customer exists and the net is not zero.
                    if (__cariId > 0 & __odsPuan != 0) {
                        long PuanId = DataLayer.SQLSequences("PUAN", ErpProgram.dbInfo);
                        decimal KazanilanPuan = 0;
                        decimal HarcananPuan = 0;
                        // Only one side is ever non-zero. A positive net fills KAZANILAN, and the
                        // absolute value of a negative net fills HARCANAN.
                        if (__odsPuan > 0) KazanilanPuan = __odsPuan;
                        if (__odsPuan < 0) HarcananPuan = -__odsPuan;
                        // POS_GECICI and FIS are written as 0 because these rows come from no
                        // receipt.
                        DataLayer.SQLCalistir("INSERT INTO PUAN (ID,CARI,POS_GECICI,FIS,KAZANILAN,HARCANAN) VALUES (" + PuanId.ToString() + "," + __cariId.ToString() + ",0,0," + DataLayer.RakamSQL(KazanilanPuan) + "," + DataLayer.RakamSQL(HarcananPuan) + ")", ErpProgram.dbInfo);
                    }
                }
            }
        }
        /// <summary>
        /// Imports the company's own notes ('Kendi Senetimiz'). Each new note becomes a
        /// FINANS_SENET row of type 31 and one FINANS_DETAY line under a single FINANS header that
        /// the step shares across all rows. A row counts as a repeat when a note with the same
        /// customer, converted CekID, due date and note number is already there.
        /// </summary>
        private void Aktar_VerilenSenetler() {
            // Checks for a stop request before any reads, so a stop given during an earlier step
            // ends this one at once.
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            // The currency and bank caches are loaded only when empty, so the four cheque and note
            // steps in one run share a single read.
            if (tbDoviz == null || tbDoviz.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbDoviz, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            if (tbBanka == null || tbBanka.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbBanka, "SELECT * FROM BANKA", ErpProgram.dbInfo);
            }

            System.Data.DataTable TBC = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM E_Senet  WHERE Çektürü='Kendi Senetimiz'", Veritabani);
            if (TBC != null && TBC.Rows.Count > 0) {
                // KayitToplam is set to the source row count for the OzetSkor summary.
                KayitToplam = TBC.Rows.Count;

                // FinansId stays 0 until the first note insert succeeds. FinansIdBul then creates
                // one header that every later row of this step reuses.
                long FinansId = 0;
                long FinansDetayId = 0;
                // Takes the first KASA_AD row. Unlike the two received-document steps, this one
                // does not stop when no cash box exists and uses the value as returned.
                long RKasa = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);

                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;
                    // Application.DoEvents lets the bar repaint and lets a stop click reach the
                    // flag that is checked at the top of the next row.
                    PBar.Value++;
                    Application.DoEvents();
                    string CekID = item["CekID"].ToString();
                    string SeriNo = item["ÇekNo"].ToString();
                    // Source dates are text. DataLayer.NorsatiaTarih turns both the issue date and
                    // the due date into DateTime values.
                    DateTime BasTarih = DataLayer.NorsatiaTarih(item["İşlemTarihi"].ToString());
                    DateTime Vade = DataLayer.NorsatiaTarih(item["VadeTarihi"].ToString());
                    // The span feeds GUN as its day count plus one. For example, a due date ten
                    // days after the issue date gives GUN 11.
                    TimeSpan GunAraligi = Vade.Subtract(BasTarih);
                    string CariKodu = item["CekSahibiKodu"].ToString();
                    decimal Alacak; if (!decimal.TryParse(item["Alacak"].ToString(), out Alacak)) Alacak = 0;
                    decimal Borc; if (!decimal.TryParse(item["Borç"].ToString(), out Borc)) Borc = 0;
                    string SenetNerde = item["ÇekNerde"].ToString();
                    string Doviz = item["DövizCisi"].ToString();
                    // The source currency text is normalised (TL to TRY, $ to USD, € to EUR) and
                    // then looked up in the cache. When no match is found, currency ID 1 is used.
                    long RDoviz = DataLayer.IdBulDataTable(tbDoviz, "AD='" + Doviz.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'"); if (RDoviz == -1) RDoviz = 1;
                    // An exchange rate that does not parse falls back to 1.
                    decimal Kur; if (!decimal.TryParse(item["DovizKuru"].ToString(), out Kur)) Kur = 1;
                    // The customer code is trimmed and compared in upper case. A code not found
                    // goes to ErpProgram.VarsayilanCariId, so no note is dropped because its
                    // customer is unknown.
                    long __cariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + CariKodu.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);
                    if (__cariId == -1) __cariId = ErpProgram.VarsayilanCariId;
                    // Duplicate check. Dots in CekID become "000" so it can be used as a number,
                    // so "12.5" becomes 120005. The note number is kept in ACIKLAMA.
                    long Senet = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_SENET WHERE CARI_ID=" + __cariId.ToString() + " AND SENET_TANITIM_NO=" + CekID.Replace(".", "000") + " AND TARIH='" + Vade.ToString("yyyy-MM-dd") + "' AND ACIKLAMA='" + SeriNo + "'", -1, ErpProgram.dbInfo);
                    if (Senet == -1) {
                        string MusteriAdi = item["KeşideYeri"].ToString();
                        string CekSahibi = item["CekSahibiAdı"].ToString();
                        // When the source owner name is empty, the customer's AD is used instead,
                        // and a placeholder text is used when that lookup also fails.
                        if (CekSahibi.Trim() == "") CekSahibi = DataLayer.SQLString("SELECT AD FROM CARI WHERE ID=" + __cariId.ToString(), "Cari Ad Yok", ErpProgram.dbInfo);
                        // A new FINANS_SENET ID is drawn only for notes that were not found above.
                        Senet = DataLayer.SQLSequences("FINANS_SENET", ErpProgram.dbInfo);
                        string __s = "INSERT INTO FINANS_SENET (ID,MUSTERI_EVRAGI,SAHIBI,ADRES,CIRO,TC,TARIH,DOVIZ_AD,TUTAR,FINANS_SENET_TURU,KASA_AD,CARI_ID,SENET_TANITIM_NO,MOBIL_MI,ACIKLAMA,GUN) VALUES ";
                        // LEFT(...,50) trims the owner name in SQL. The amount comes from the
                        // Alacak column, the type is 31 and the cash box is RKasa.
                        __s = __s + "(" + Senet.ToString() + ",0,LEFT('" + CekSahibi + "',50),null,null,null,'" + Vade.ToString("yyyy-MM-dd") + "'," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Alacak) + ",31," + RKasa.ToString() + "," + __cariId.ToString() + "," + CekID.Replace(".", "000") + ",0,'" + SeriNo + "'," + (GunAraligi.Days + 1).ToString() + ")";

                        // The detail line is written only after the note row has been inserted, so
                        // a line never points at a missing note.
                        if (DataLayer.SQLCalistir(__s, ErpProgram.dbInfo)) {
                            FinansDetayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            // The header is created lazily, at the first successful note.
                            if (FinansId == 0) FinansId = FinansIdBul();
                            string __cariDetay = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES ";
                            // The customer is KART_BORCLU and the note ID is KART_ALACAKLI. The
                            // amount is Alacak, and the due date and issue date become VADE_TARIHI
                            // and ISLEM_TARIHI.
                            __cariDetay = __cariDetay + "(" + FinansDetayId.ToString() + "," + FinansId.ToString() + ",31," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + __cariId.ToString() + "," + Senet.ToString() + "," + DataLayer.RakamSQL(Alacak) + ",0,0,0,'" + Vade.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + BasTarih.ToString("yyyy-MM-dd") + "',0)";
                            if (DataLayer.SQLCalistir(__cariDetay, ErpProgram.dbInfo)) {
                                // A note counts as added only when both the note and its line have
                                // been written.
                                KayitEklenen++;
                                BTX.Text = "Verilen Senetler [" + PBar.Value.ToString() + " > " + PBar.Maximum.ToString() + "] ";
                            }
                            else {
                                KayitHatali++;
                                TX.Text += "Finans Kaydedilemedi.\r\n";
                            }
                        }
                        else {
                            KayitHatali++;
                            TX.Text += "Senet Kaydedilemedi. \r\n";
                        }
                    }
                    else {
                        // A note that already exists is counted as a repeat, and nothing is
                        // written for it.
                        KayitTekrar++;
                    }
                }

                // The header and type 31 are passed, so only this step's note lines are offset.
                if (cCekSenetBakiyeVerme.Checked) {
                    Aktar_CekSenetBakiyeKapat(FinansId, 31);
                }

                // These end-of-step lines run only when the source returned rows.
                PBar.Value = 0;
                BTX.Text = "Verilen Senetler Aktarıldı..!";
                TX.Text += OzetSkor();
            }
        }
        /// <summary>
        /// Imports customer notes ('Müşteri Seneti') that are in the portfolio or held outside it.
        /// Each note gets a type 35 FINANS_SENET row and a FINANS_DETAY line under one header.
        /// Notes held outside also get a movement line under a second header, and their type is
        /// changed to the movement type.
        /// </summary>
        private void Aktar_AlinanSenetler() {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            if (tbDoviz == null || tbDoviz.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbDoviz, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            if (tbBanka == null || tbBanka.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbBanka, "SELECT * FROM BANKA", ErpProgram.dbInfo);
            }
            System.Data.DataTable TBC = new System.Data.DataTable();
            // Only these four location values are read. Notes in any other state never reach the
            // loop.
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM E_Senet WHERE Çektürü='Müşteri Seneti' And ÇekNerde IN ('Pörtföyde','Takasta','Teminatta','Ciroda')", Veritabani);
            if (TBC != null && TBC.Rows.Count > 0) {
                long FinansId = 0;
                long FDId = 0;
                // The portfolio state is left out on purpose, so those notes keep type 35 and get
                // no movement line.
                string[] AktiflikArr = { "Ciroda", "Takasta", "Teminatta" };
                // Despite its name, this holds the ID of a second FINANS header created by
                // FinansIdBul, which is used only for movement lines.
                long FinansDetay2Id = 0;

                long RKasa = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);
                // Without a cash box the whole step stops before the progress bar or counters are
                // touched.
                if (RKasa == -1) {
                    TX.Text += "Tanımlı Kasa Bulunamadı. Çekleri Aktarabilmek için Kasa tanımlayınız.\r\n";
                    return;
                }

                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                KayitToplam = TBC.Rows.Count;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();
                    string CekID = item["CekID"].ToString();
                    string SeriNo = item["ÇekNo"].ToString();
                    DateTime BasTarih = DataLayer.NorsatiaTarih(item["İşlemTarihi"].ToString());
                    DateTime Vade = DataLayer.NorsatiaTarih(item["VadeTarihi"].ToString());
                    TimeSpan GunAraligi = Vade.Subtract(BasTarih);
                    string MusteriAdi = item["KeşideYeri"].ToString();
                    string CariKodu = item["CekSahibiKodu"].ToString();
                    decimal Alacak; if (!decimal.TryParse(item["Alacak"].ToString(), out Alacak)) Alacak = 0;
                    decimal Borc; if (!decimal.TryParse(item["Borç"].ToString(), out Borc)) Borc = 0;
                    string SenetNerde = item["ÇekNerde"].ToString();
                    string Doviz = item["DövizCisi"].ToString();
                    long RDoviz = DataLayer.IdBulDataTable(tbDoviz, "AD='" + Doviz.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'"); if (RDoviz == -1) RDoviz = 1;
                    decimal Kur; if (!decimal.TryParse(item["DovizKuru"].ToString(), out Kur)) Kur = 1;
                    long __cariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + CariKodu.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);
                    if (__cariId == -1) __cariId = ErpProgram.VarsayilanCariId;
                    // The duplicate check puts columns the opposite way round from own notes. The
                    // note number goes into SENET_TANITIM_NO through the @SERI parameter, and the
                    // converted CekID goes into ACIKLAMA.
                    long CekId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_SENET WHERE CARI_ID=" + __cariId.ToString() + " AND SENET_TANITIM_NO=@SERI AND TARIH='" + Vade.ToString("yyyy-MM-dd") + "' AND ACIKLAMA='" + CekID.Replace(".", "000") + "'", -1, ErpProgram.dbInfo, new SqlParameter("@SERI", SeriNo));
                    if (CekId == -1) {
                        string CekSahibi = item["CekSahibiAdı"].ToString();
                        if (CekSahibi.Trim() == "") CekSahibi = DataLayer.SQLString("SELECT AD FROM CARI WHERE ID=" + __cariId.ToString(), "Cari Ad Yok", ErpProgram.dbInfo);
                        string __cariVn = DataLayer.SQLString("SELECT TOP 1 VERGI_NUMARASI FROM CARI WHERE ID=" + __cariId.ToString(), "", ErpProgram.dbInfo);

                        CekId = DataLayer.SQLSequences("FINANS_SENET", ErpProgram.dbInfo);
                        // Reset to -1 for every new note so that a failed insert below cannot
                        // reuse the previous note's line ID and trigger a movement.
                        FDId = -1;
                        string __s = "INSERT INTO FINANS_SENET (ID,MUSTERI_EVRAGI,SAHIBI,ADRES,CIRO,TC,TARIH,DOVIZ_AD,TUTAR,FINANS_SENET_TURU,KASA_AD,CARI_ID,SENET_TANITIM_NO,MOBIL_MI,ACIKLAMA,GUN) VALUES ";
                        // The amount comes from the Borç column, the type is 35, and
                        // SENET_TANITIM_NO is bound to the same @SERI parameter.
                        __s = __s + "(" + CekId.ToString() + ",0,left('" + CekSahibi + "',50),NULL,NULL,NULL,'" + Vade.ToString("yyyy-MM-dd") + "'," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Borc) + ",35," + RKasa.ToString() + "," + __cariId.ToString() + ",@SERI,0,'" + CekID.Replace(".", "000") + "'," + (GunAraligi.Days + 1).ToString() + ")";

                        if (DataLayer.SQLCalistir(__s, ErpProgram.dbInfo, new SqlParameter("@SERI", SeriNo))) {
                            FDId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            // Header zero-check as in Aktar_VerilenSenetler. Because FinansIdBul
                            // returns 0 on failure, the next row simply tries again.
                            if (FinansId == 0) FinansId = FinansIdBul();
                            string __kayit = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                            // The sides are the reverse of own notes. The note is KART_BORCLU and
                            // the customer is KART_ALACAKLI.
                            __kayit = __kayit + "(" + FDId.ToString() + "," + FinansId.ToString() + ",35," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + CekId.ToString() + "," + __cariId.ToString() + "," + DataLayer.RakamSQL(Borc) + ",0,0,0,'" + Vade.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + BasTarih.ToString("yyyy-MM-dd") + "',0)";
                            if (DataLayer.SQLCalistir(__kayit, ErpProgram.dbInfo)) {
                                KayitEklenen++;
                                BTX.Text = "Alınan Senetler [" + PBar.Value.ToString() + " > " + PBar.Maximum.ToString() + "] ";
                            }
                            else {
                                KayitHatali++;
                                TX.Text += "Finans Kaydedilemedi.\r\n";
                            }
                        }
                        else {
                            KayitHatali++;
                            TX.Text += "Çek Kaydedilemedi. \r\n";
                        }

                        // A movement is written only when the note's line was inserted (FDId above
                        // 0) and the note's location is one of the three outside states.
                        if (FDId > 0 && AktiflikArr.Contains(SenetNerde)) {
                            long __kasaId = 0;
                            long FinansIslemTuru = 0;
                            string AlinanYerKod = item["CiroKodu"].ToString();
                            // Endorsed: the target is the customer whose KOD equals CiroKodu, with
                            // movement type 36. If no customer matches, -1 stays and no movement
                            // is written.
                            if (SenetNerde == "Ciroda") {
                                __kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + AlinanYerKod + "'", -1, ErpProgram.dbInfo);
                                FinansIslemTuru = 36;
                            }
                            // At collection: the bank is found by KOD or created with CiroKodu as
                            // both code and name. Then an account of BANKA_HESAP_TURU 4, named
                            // CiroKodu or unnamed, is found or created. The movement type is 37.
                            if (SenetNerde == "Takasta") {
                                long __bankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE KOD='" + AlinanYerKod + "'", -1, ErpProgram.dbInfo);
                                if (__bankaId == -1) { Banka BK = new Banka(); __bankaId = BK.BankaEkle(AlinanYerKod, AlinanYerKod, "Şube Giriniz", 0); }
                                if (__bankaId > 0) {
                                    __kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_HESAP WHERE BANKA_HESAP_TURU=4 AND BANKA=" + __bankaId.ToString() + " AND (ISNULL(AD,'')='" + AlinanYerKod + "' OR ISNULL(AD,'')='')", -1, ErpProgram.dbInfo);
                                    if (__kasaId <= 0) {
                                        BankaHesap BH = new BankaHesap();
                                        __kasaId = BH.BankaHesapEkle(__bankaId, AlinanYerKod, "H00001", "", RDoviz, false, 4, 75919);
                                    }
                                }
                                FinansIslemTuru = 37;
                            }
                            // As collateral: same path as collection, but with account type 5 and
                            // movement type 38.
                            if (SenetNerde == "Teminatta") {
                                long __bankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE KOD='" + AlinanYerKod + "'", -1, ErpProgram.dbInfo);
                                if (__bankaId == -1) {
                                    Banka BK = new Banka();
                                    __bankaId = BK.BankaEkle(AlinanYerKod, AlinanYerKod, "Şube Giriniz", 0);
                                }
                                if (__bankaId > 0) {
                                    __kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_HESAP WHERE BANKA_HESAP_TURU=5 AND BANKA=" + __bankaId.ToString() + " AND (ISNULL(AD,'')='" + AlinanYerKod + "' OR ISNULL(AD,'')='')", -1, ErpProgram.dbInfo);
                                    if (__kasaId <= 0) {
                                        BankaHesap BH = new BankaHesap();
                                        __kasaId = BH.BankaHesapEkle(__bankaId, AlinanYerKod, "H00001", "", RDoviz, false, 5, 75919);
                                    }
                                }
                                FinansIslemTuru = 38;
                            }
                            // A target that was not found, or an account that could not be
                            // created, leaves the value at 0 or -1, and the note keeps type 35.
                            if (__kasaId > 0) {
                                // The second header is created lazily, the first time a movement
                                // is written.
                                if (FinansDetay2Id <= 0) {
                                    FinansDetay2Id = FinansIdBul();
                                }
                                long FinansDetayAlinan = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                string __s1 = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                                // The target is KART_BORCLU and the note is KART_ALACAKLI, using
                                // the same Borç amount and the same dates as the note's first
                                // line.
                                __s1 = __s1 + "(" + FinansDetayAlinan.ToString() + "," + FinansDetay2Id.ToString() + "," + FinansIslemTuru.ToString() + "," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + __kasaId.ToString() + "," + CekId.ToString() + "," + DataLayer.RakamSQL(Borc) + ",0,0,0,'" + Vade.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + BasTarih.ToString("yyyy-MM-dd") + "',0)";
                                if (DataLayer.SQLCalistir(__s1, ErpProgram.dbInfo)) {
                                    // Once the movement is written, the note's type is changed to
                                    // the movement type. The empty block means the result is not
                                    // used.
                                    if (DataLayer.SQLCalistir("UPDATE FINANS_SENET SET FINANS_SENET_TURU=" + FinansIslemTuru.ToString() + " WHERE ID=" + CekId.ToString(), ErpProgram.dbInfo)) { }
                                }
                            }
                        }
                    }
                    else {
                        KayitTekrar++;
                    }
                }
                // Type-35 lines in the first header are offset. In the second header only type-36
                // lines are passed, so collection (37) and collateral (38) movements are not
                // summed.
                if (cCekSenetBakiyeVerme.Checked) {
                    Aktar_CekSenetBakiyeKapat(FinansId, 35);
                    Aktar_CekSenetBakiyeKapat(FinansDetay2Id, 36);
                }
                PBar.Value = 0;
                TX.Text += OzetSkor();
                BTX.Text = "Alınan Senetler Aktarıldı..!";
            }
        }
        /// <summary>
        /// Imports the company's own cheques ('Kendi Çekimiz') as FINANS_CEK rows of type 17, each
        /// with one FINANS_DETAY line under a shared header. The cheque's bank is found in the
        /// cached BANKA rows or created.
        /// </summary>
        private void Aktar_VerilenCekler() {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            if (tbDoviz == null || tbDoviz.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbDoviz, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            if (tbBanka == null || tbBanka.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbBanka, "SELECT * FROM BANKA", ErpProgram.dbInfo);
            }
            System.Data.DataTable TBC = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM E_Cek  WHERE Çektürü='Kendi Çekimiz'", Veritabani);
            if (TBC != null && TBC.Rows.Count > 0) {
                long FinansId = 0;
                long FDId = 0;
                long RKasa = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);
                KayitToplam = TBC.Rows.Count;
                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();
                    string CekID = item["CekID"].ToString();
                    string SeriNo = item["ÇekNo"].ToString();
                    string __banka = item["BankaAdı"].ToString();
                    DateTime BasTarih = DataLayer.NorsatiaTarih(item["İşlemTarihi"].ToString());
                    DateTime Vade = DataLayer.NorsatiaTarih(item["VadeTarihi"].ToString());
                    TimeSpan GunAraligi = Vade.Subtract(BasTarih);
                    string __Sehir = item["KeşideYeri"].ToString();
                    string CariKodu = item["CekSahibiKodu"].ToString();
                    string SubeAdi = item["SubeAdi"].ToString();
                    // An empty branch name becomes a placeholder text, both for the cheque row and
                    // for any bank created below.
                    if (SubeAdi.Trim() == "") SubeAdi = "Şube Giriniz";
                    decimal Alacak; if (!decimal.TryParse(item["Alacak"].ToString(), out Alacak)) Alacak = 0;
                    decimal Borc; if (!decimal.TryParse(item["Borç"].ToString(), out Borc)) Borc = 0;
                    string SenetNerde = item["ÇekNerde"].ToString();
                    string Doviz = item["DövizCisi"].ToString();
                    long RDoviz = DataLayer.IdBulDataTable(tbDoviz, "AD='" + Doviz.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'"); if (RDoviz == -1) RDoviz = 1;
                    decimal Kur; if (!decimal.TryParse(item["DovizKuru"].ToString(), out Kur)) Kur = 1;
                    long __cariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + CariKodu.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);

                    if (__cariId == -1) __cariId = ErpProgram.VarsayilanCariId;
                    // Duplicate check on customer, cheque number, due date and the converted
                    // CekID.
                    long CekId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_CEK WHERE CARI_ID=" + __cariId.ToString() + " AND CEK_NO='" + SeriNo + "' AND TARIH='" + Vade.ToString("yyyy-MM-dd") + "' AND CEK_TANITIM_NO=" + CekID.Replace(".", "000"), -1, ErpProgram.dbInfo);
                    if (CekId == -1) {
                        string HesapNo = item["HesapNo"].ToString();
                        // An empty account number becomes "Cari:" followed by the customer ID, for
                        // example "Cari:42".
                        if (HesapNo.Trim() == "") HesapNo = "Cari:" + __cariId.ToString();
                        string __musteriAdi = item["CekSahibiAdı"].ToString();
                        if (__musteriAdi.Trim() == "") __musteriAdi = DataLayer.SQLString("SELECT AD FROM CARI WHERE ID=" + __cariId.ToString(), "Cari Ad Yok", ErpProgram.dbInfo);
                        string __cariVn = DataLayer.SQLString("SELECT TOP 1 VERGI_NUMARASI FROM CARI WHERE ID=" + __cariId.ToString(), "", ErpProgram.dbInfo);

                        // The bank name from the source is trimmed, upper-cased and matched
                        // against the KOD column of the cache.
                        long __bankaId = DataLayer.IdBulDataTable(tbBanka, "KOD='" + __banka.Trim().ToUpper() + "'");
                        if (__bankaId < 0) {
                            Banka BK = new Banka();
                            // A bank that is not found is created with the source name as both its
                            // code and its name, plus the branch.
                            __bankaId = BK.BankaEkle(__banka, __banka, SubeAdi, 0);
                        }
                        CekId = DataLayer.SQLSequences("FINANS_CEK", ErpProgram.dbInfo);
                        string __cekEkle = "INSERT INTO FINANS_CEK ([ID],[MUSTERI_EVRAGI],[BANKA],[SUBE],[HESAPNO],[SAHIBI],[CIRO],[CEK_NO],[KESIDE_YERI],[TARIH],[DOVIZ_AD],[TUTAR],[FINANS_CEK_TURU],[KASA_AD],[CARI_ID],[CEK_TANITIM_NO],[VERGI_NUMARASI],[MOBIL_MI],[GUN]) VALUES ";
                        // The amount is Alacak and the type is 17. The owner is trimmed to 50
                        // characters in SQL, and the customer's tax number is copied onto the
                        // cheque.
                        __cekEkle = __cekEkle + "(" + CekId.ToString() + ",0," + __bankaId.ToString() + ",'" + SubeAdi + "','" + HesapNo + "',LEFT('" + __musteriAdi + "',50),null,'" + SeriNo + "','" + __Sehir + "','" + Vade.ToString("yyyy-MM-dd") + "'," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Alacak) + ",17," + RKasa.ToString() + "," + __cariId.ToString() + "," + CekID.Replace(".","000") + ",'" + __cariVn + "',0," + (GunAraligi.Days + 1).ToString() + ")";
                        if (DataLayer.SQLCalistir(__cekEkle, ErpProgram.dbInfo)) {
                            FDId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            if (FinansId == 0) FinansId = FinansIdBul();
                            string __cekEkle2 = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                            // The customer is KART_BORCLU and the cheque is KART_ALACAKLI, the
                            // same layout as own notes.
                            __cekEkle2 = __cekEkle2 + "(" + FDId.ToString() + "," + FinansId.ToString() + ",17," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + __cariId.ToString() + "," + CekId.ToString() + "," + DataLayer.RakamSQL(Alacak) + ",0,0,0,'" + Vade.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + BasTarih.ToString("yyyy-MM-dd") + "',0)";
                            if (DataLayer.SQLCalistir(__cekEkle2, ErpProgram.dbInfo)) {
                                KayitEklenen++;
                                BTX.Text = "Verilen Çekler [" + PBar.Value.ToString() + " > " + PBar.Maximum.ToString() + "] ";
                            }
                            else {
                                KayitHatali++;
                                TX.Text += "Finans Kaydedilemedi.\r\n";
                            }
                        }
                        else {
                            KayitHatali++;
                            TX.Text += "Çek Kaydedilemedi. \r\n";
                        }
                    }
                    else {
                        KayitTekrar++;
                    }
                }
                if (cCekSenetBakiyeVerme.Checked) {
                    // The offset covers only the type-17 lines in this step's header.
                    Aktar_CekSenetBakiyeKapat(FinansId, 17);
                }
                PBar.Value = 0;
                BTX.Text = "Verilen Çekler Aktarıldı..!";
                TX.Text += OzetSkor();
            }
        }
        /// <summary>
        /// In one INSERT...SELECT, offsets the given header's lines of one type against
        /// ErpProgram.DevirMasrafId. Lines are grouped by the side that joins to CARI plus
        /// currency, rate and the other grouping columns. When the customer was KART_BORCLU, the
        /// new line has type 63 and moves the customer to KART_ALACAKLI. Otherwise it has type 62
        /// and the customer becomes KART_BORCLU. For example, two lines of 100 and 250 with the
        /// same customer as borrower, same currency and same rate give one type-63 line of 350.
        /// </summary>
        private void Aktar_CekSenetBakiyeKapat(long FinansId, long FinansIslemTuru) {
            string __finansTopla = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) ";
            // IDs come from the database sequence named ID. The due date is today's date and the
            // process date is GETDATE(). The fixed description marks these lines as offsets.
            __finansTopla = __finansTopla + "SELECT NEXT VALUE FOR ID, L.* ,'Çek Senet Bakiye Kapatma' ACIKLAMA, 0 TAKSIT_SAYISI,GETDATE() ISLEM_TARIHI,0 YENIDEN_TAKSIT FROM (SELECT FINANS ,CASE WHEN C.ID=KART_BORCLU THEN 63 ELSE 62 END FINANS_ISLEM_TURU, D.DOVIZ_AD, KUR,CASE WHEN C.ID=KART_BORCLU THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_ALACAKLI END KART_BORCLU,CASE WHEN C.ID=KART_ALACAKLI THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_BORCLU END KART_ALACAKLI, SUM(TUTAR) TUTAR, SECIM, TAHSILID, FIS, CAST(GETDATE() AS DATE) VADE, D.FK_PERSONEL ";
            __finansTopla += "FROM FINANS_DETAY D ";
            // The join matches a CARI row on either side of the line, so the CASE expressions can
            // tell which side held the customer.
            __finansTopla += "INNER JOIN CARI C ON C.ID=D.KART_BORCLU OR C.ID=D.KART_ALACAKLI ";
            // When the calling step added nothing, FinansId is still 0 and the filter targets
            // header 0.
            __finansTopla = __finansTopla + "WHERE D.FINANS =" + FinansId.ToString() + " AND FINANS_ISLEM_TURU=" + FinansIslemTuru.ToString();
            __finansTopla = __finansTopla + "GROUP BY FINANS, CASE WHEN C.ID=KART_BORCLU THEN 63 ELSE 62 END , D.DOVIZ_AD, KUR,CASE WHEN C.ID=KART_BORCLU THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_ALACAKLI END ,CASE WHEN C.ID=KART_ALACAKLI THEN " + ErpProgram.DevirMasrafId.ToString() + " ELSE KART_BORCLU END, SECIM, TAHSILID, FIS, D.FK_PERSONEL, ACIKLAMA";
            __finansTopla += ") AS L";

            // The result is not checked, and nothing is logged or counted for the offset.
            DataLayer.SQLCalistir(__finansTopla, ErpProgram.dbInfo);
        }
        /// <summary>
        /// Imports customer cheques ('Müşteri Çeki') in the portfolio or held outside it, following
        /// the same two-header flow as Aktar_AlinanSenetler. The cheque type is 21, movements are
        /// 22, 23 or 24, and the account types are 2 and 3.
        /// </summary>
        private void Aktar_AlinanCekler() {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            if (tbDoviz == null || tbDoviz.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbDoviz, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            if (tbBanka == null || tbBanka.Rows.Count == 0) {
                DataLayer.TabloDoldur(ref tbBanka, "SELECT * FROM BANKA", ErpProgram.dbInfo);
            }
            System.Data.DataTable TBC = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM E_Cek WHERE Çektürü='Müşteri Çeki' And ÇekNerde IN ('Pörtföyde','Takasta','Teminatta','Ciroda')", Veritabani);
            if (TBC != null && TBC.Rows.Count > 0) {
                long FinansId = 0;
                long FDId = 0;
                string[] AktiflikArr = { "Ciroda", "Takasta", "Teminatta" };
                long FinansDetay2Id = 0;

                long RKasa = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", -1, ErpProgram.dbInfo);
                // As with received notes, the step stops before any progress is shown when there
                // is no cash box.
                if (RKasa == -1) {
                    TX.Text += "Tanımlı Kasa Bulunamadı. Çekleri Aktarabilmek için Kasa tanımlayınız.\r\n";
                    return;
                }

                KayitToplam = TBC.Rows.Count;

                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();
                    string CekID = item["CekID"].ToString();
                    string SeriNo = item["ÇekNo"].ToString();
                    string __banka = item["BankaAdı"].ToString();
                    DateTime BasTarih = DataLayer.NorsatiaTarih(item["İşlemTarihi"].ToString());
                    DateTime Vade = DataLayer.NorsatiaTarih(item["VadeTarihi"].ToString());
                    TimeSpan GunAraligi = Vade.Subtract(BasTarih);
                    string __Sehir = item["KeşideYeri"].ToString();
                    string CariKodu = item["CekSahibiKodu"].ToString();
                    string SubeAdi = item["SubeAdi"].ToString();
                    if (SubeAdi.Trim() == "") SubeAdi = "Şube Giriniz";
                    decimal Alacak; if (!decimal.TryParse(item["Alacak"].ToString(), out Alacak)) Alacak = 0;
                    decimal Borc; if (!decimal.TryParse(item["Borç"].ToString(), out Borc)) Borc = 0;
                    string SenetNerde = item["ÇekNerde"].ToString();
                    string Doviz = item["DövizCisi"].ToString();
                    long RDoviz = DataLayer.IdBulDataTable(tbDoviz, "AD='" + Doviz.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'"); if (RDoviz == -1) RDoviz = 1;
                    decimal Kur; if (!decimal.TryParse(item["DovizKuru"].ToString(), out Kur)) Kur = 1;
                    long __cariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE UPPER(KOD)='" + CariKodu.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);

                    if (__cariId == -1) __cariId = ErpProgram.VarsayilanCariId;
                    // The duplicate check uses only customer, cheque number and due date. CekID is
                    // not part of it here.
                    long CekId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_CEK WHERE CARI_ID=" + __cariId.ToString() + " AND CEK_NO='" + SeriNo + "' AND TARIH='" + Vade.ToString("yyyy-MM-dd") + "'", -1, ErpProgram.dbInfo);

                    if (CekId == -1) {
                        string HesapNo = item["HesapNo"].ToString();
                        if (HesapNo.Trim() == "") HesapNo = "Cari:" + __cariId.ToString();
                        string __musteriAdi = item["CekSahibiAdı"].ToString();
                        if (__musteriAdi.Trim() == "") __musteriAdi = DataLayer.SQLString("SELECT AD FROM CARI WHERE ID=" + __cariId.ToString(), "Cari Ad Yok", ErpProgram.dbInfo);
                        // The owner name is trimmed to 50 characters in C#, where the other steps
                        // use LEFT in SQL.
                        if (__musteriAdi.Length > 50) __musteriAdi = __musteriAdi.Substring(0, 50);
                        string __cariVn = DataLayer.SQLString("SELECT TOP 1 VERGI_NUMARASI FROM CARI WHERE ID=" + __cariId.ToString(), "", ErpProgram.dbInfo);

                        long __bankaId = DataLayer.IdBulDataTable(tbBanka, "KOD='" + __banka.Trim().ToUpper() + "'");
                        if (__bankaId < 0) {
                            Banka BK = new Banka();
                            __bankaId = BK.BankaEkle(__banka, __banka, SubeAdi, 0);
                        }
                        CekId = DataLayer.SQLSequences("FINANS_CEK", ErpProgram.dbInfo);
                        // Reset for every new cheque so a failed insert cannot trigger a movement
                        // line for this row.
                        FDId = -1;
                        string __cekEkle = "INSERT INTO FINANS_CEK ([ID],[MUSTERI_EVRAGI],[BANKA],[SUBE],[HESAPNO],[SAHIBI],[CIRO],[CEK_NO],[KESIDE_YERI],[TARIH],[DOVIZ_AD],[TUTAR],[FINANS_CEK_TURU],[KASA_AD],[CARI_ID],[CEK_TANITIM_NO],[VERGI_NUMARASI],[MOBIL_MI],[GUN]) VALUES ";
                        // The amount is Borç and the type is 21. CEK_TANITIM_NO takes CekID as it
                        // stands, without the dot conversion used by the other steps.
                        __cekEkle = __cekEkle + "(" + CekId.ToString() + ",0," + __bankaId.ToString() + ",'" + SubeAdi + "','" + HesapNo + "','" + __musteriAdi + "',null,'" + SeriNo + "','" + __Sehir + "','" + Vade.ToString("yyyy-MM-dd") + "'," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Borc) + ",21," + RKasa.ToString() + "," + __cariId.ToString() + "," + CekID + ",'" + __cariVn + "',0," + (GunAraligi.Days + 1).ToString() + ")";
                        if (DataLayer.SQLCalistir(__cekEkle, ErpProgram.dbInfo)) {
                            FDId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            if (FinansId == 0) FinansId = FinansIdBul();
                            string __cekEkle2 = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                            // The cheque is KART_BORCLU and the customer is KART_ALACAKLI.
                            __cekEkle2 = __cekEkle2 + "(" + FDId.ToString() + "," + FinansId.ToString() + ",21," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + CekId.ToString() + "," + __cariId.ToString() + "," + DataLayer.RakamSQL(Borc) + ",0,0,0,'" + Vade.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + BasTarih.ToString("yyyy-MM-dd") + "',0)";
                            if (DataLayer.SQLCalistir(__cekEkle2, ErpProgram.dbInfo)) {
                                KayitEklenen++;
                                BTX.Text = "Alınan Çekler [" + PBar.Value.ToString() + " > " + PBar.Maximum.ToString() + "] ";
                            }
                            else {
                                KayitHatali++;
                                TX.Text += "Finans Kaydedilemedi.\r\n";
                            }
                        }
                        else {
                            KayitHatali++;
                            TX.Text += "Çek Kaydedilemedi. \r\n";
                            // The error dialog is modal, so the loop waits until the user closes
                            // it.
                            MessageBox.Show(DataLayer.HataMesaj.Message);
                        }
                        if (FDId > 0 && AktiflikArr.Contains(SenetNerde)) {
                            long __kasaId = 0;
                            long FinansIslemTuru = 0;
                            string AlinanYerKod = item["CiroKodu"].ToString();
                            // Endorsed: the customer whose KOD equals CiroKodu, with movement type
                            // 22.
                            if (SenetNerde == "Ciroda") {
                                __kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + AlinanYerKod + "'", -1, ErpProgram.dbInfo);
                                FinansIslemTuru = 22;
                            }
                            if (SenetNerde == "Takasta") {
                                // This reuses __bankaId from the cheque's own bank and overwrites
                                // it with the collection bank found or created from CiroKodu.
                                __bankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE KOD='" + AlinanYerKod + "'", -1, ErpProgram.dbInfo);
                                if (__bankaId == -1) { Banka BK = new Banka(); __bankaId = BK.BankaEkle(AlinanYerKod, AlinanYerKod, "Şube Giriniz", 0); }
                                if (__bankaId > 0) {
                                    // The collection account is BANKA_HESAP_TURU 2, created if
                                    // missing, with movement type 23.
                                    __kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_HESAP WHERE BANKA_HESAP_TURU=2 AND BANKA=" + __bankaId.ToString() + " AND (ISNULL(AD,'')='" + AlinanYerKod + "' OR ISNULL(AD,'')='')", -1, ErpProgram.dbInfo);
                                    if (__kasaId <= 0) {
                                        BankaHesap BH = new BankaHesap();
                                        __kasaId = BH.BankaHesapEkle(__bankaId, AlinanYerKod, "H00001", "", RDoviz, false, 2, 75919);
                                    }
                                }
                                FinansIslemTuru = 23;
                            }
                            if (SenetNerde == "Teminatta") {
                                __bankaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA WHERE KOD='" + AlinanYerKod + "'", -1, ErpProgram.dbInfo);
                                if (__bankaId == -1) {
                                    Banka BK = new Banka();
                                    __bankaId = BK.BankaEkle(AlinanYerKod, AlinanYerKod, "Şube Giriniz", 0);
                                }
                                if (__bankaId > 0) {
                                    // The collateral account is BANKA_HESAP_TURU 3, created if
                                    // missing, with movement type 24.
                                    __kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM BANKA_HESAP WHERE BANKA_HESAP_TURU=3 AND BANKA=" + __bankaId.ToString() + " AND (ISNULL(AD,'')='" + AlinanYerKod + "' OR ISNULL(AD,'')='')", -1, ErpProgram.dbInfo);
                                    if (__kasaId <= 0) {
                                        BankaHesap BH = new BankaHesap();
                                        __kasaId = BH.BankaHesapEkle(__bankaId, AlinanYerKod, "H00001", "", RDoviz, false, 3, 75919);
                                    }
                                }
                                FinansIslemTuru = 24;
                            }
                            if (__kasaId > 0) {
                                if (FinansDetay2Id <= 0) {
                                    FinansDetay2Id = FinansIdBul();
                                }
                                long FinansDetayAlinan = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                string __s1 = "INSERT INTO FINANS_DETAY ([ID],[FINANS],[FINANS_ISLEM_TURU],[DOVIZ_AD],[KUR],[KART_BORCLU],[KART_ALACAKLI],[TUTAR],[SECIM],[TAHSILID],[FIS],[VADE_TARIHI],[FK_PERSONEL],[ACIKLAMA],[TAKSIT_SAYISI],[ISLEM_TARIHI],[YENIDEN_TAKSIT]) VALUES ";
                                // Same movement layout as received notes. The target is
                                // KART_BORCLU and the cheque is KART_ALACAKLI.
                                __s1 = __s1 + "(" + FinansDetayAlinan.ToString() + "," + FinansDetay2Id.ToString() + "," + FinansIslemTuru.ToString() + "," + RDoviz.ToString() + "," + DataLayer.RakamSQL(Kur) + "," + __kasaId.ToString() + "," + CekId.ToString() + "," + DataLayer.RakamSQL(Borc) + ",0,0,0,'" + Vade.ToString("yyyy-MM-dd") + "',0,NULL,0,'" + BasTarih.ToString("yyyy-MM-dd") + "',0)";
                                if (DataLayer.SQLCalistir(__s1, ErpProgram.dbInfo)) {
                                    // After a successful movement, the cheque's type becomes the
                                    // movement type.
                                    if (DataLayer.SQLCalistir("UPDATE FINANS_CEK SET FINANS_CEK_TURU=" + FinansIslemTuru.ToString() + " WHERE ID=" + CekId.ToString(), ErpProgram.dbInfo)) { }
                                }
                            }
                        }
                    }
                    else {
                        KayitTekrar++;
                    }
                }
                if (cCekSenetBakiyeVerme.Checked) {
                    // Offsets type-21 lines in the first header and type-22 lines in the second.
                    Aktar_CekSenetBakiyeKapat(FinansId, 21);
                    Aktar_CekSenetBakiyeKapat(FinansDetay2Id, 22);
                }
                PBar.Value = 0;

                BTX.Text = "Alınan Çekler Aktarıldı..!";
                TX.Text += OzetSkor();
            }
        }
        /// <summary>
        /// Writes one opening-balance FINANS_DETAY line for each source bank account, credit card
        /// or POS, against the DEVIR_MASRAF_KARTI card, in a header created once for the step. A
        /// line whose description already exists counts as a repeat.
        /// </summary>
        private void Aktar_BankaBakiye() {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;
            // The carry-over card comes from company settings. When none is set, -1 is written as
            // the counter side.
            long RKasaDevir = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
            long TBBakiyeFinansId = 0;
            System.Data.DataTable TBC = new System.Data.DataTable();

            // Source cash movements are matched to accounts, cards and POS by name, and TakipBorcu
            // minus TakipAlacak is summed for each record and currency. Tip carries the target
            // table name that is later joined by name.
            DataLayer.TabloDoldur(ref TBC, "SELECT B.BankaKodu Kodu ,B.Adi, B.Tip , E.İşlemDöviz Doviz , Sum(TakipBorcu-TakipAlacak) Bakiye FROM E_Kasa E INNER JOIN (SELECT BankaKodu,Adi,'BANKA_HESAP' Tip FROM E_Banka Union SELECT KartNo,Kartadı,'BANKA_KART' Tip FROM E_Kredikartlari Union SELECT Posno,PosAdı,'BANKA_POS' Tip FROM E_PosTanimlari) B ON B.Adi=e.CBPAdı GROUP BY B.BankaKodu,B.Adi,B.Tip,E.İşlemDöviz ORDER BY B.Tip", Veritabani);
            if (TBC != null && TBC.Rows.Count > 0) {
                KayitToplam = TBC.Rows.Count;
                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();
                    string BankaKodu = item["Kodu"].ToString();
                    string BankaAdi = item["Adi"].ToString();
                    // Same currency normalisation as the other steps, with ID 1 used when no match
                    // is found.
                    string Doviz = item["Doviz"].ToString().Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR");
                    string Tip = item["Tip"].ToString();
                    long RDoviz = DataLayer.SQLInt64("SELECT TOP 1 ID FROM DOVIZ_AD WHERE AD='" + Doviz + "'", 1, ErpProgram.dbInfo);
                    decimal Bakiye; if (!decimal.TryParse(item["Bakiye"].ToString(), out Bakiye)) Bakiye = 0;
                    string UnboundAlias = BankaAdi.Trim() + "[" + BankaKodu.Trim() + "]"; //POS da 20 KART DA 50 Karakter Max
                    // Cuts the excess length from the end of the name and keeps "[code]" whole.
                    // For example, a 20-character POS limit, an 18-character name and "[P01]" give
                    // 23 characters, so 3 are cut from the name.
                    if (Tip == "BANKA_KART" & UnboundAlias.Length > 50) {
                        int __k = UnboundAlias.Length - 50;
                        int __n = UnboundAlias.IndexOf("[");
                        UnboundAlias = UnboundAlias.Substring(0, UnboundAlias.IndexOf("[") - __k) + UnboundAlias.Substring(__n, UnboundAlias.Length - __n);
                    }
                    if (Tip == "BANKA_POS" & UnboundAlias.Length > 20) {
                        int __k = UnboundAlias.Length - 20;
                        int __n = UnboundAlias.IndexOf("[");
                        UnboundAlias = UnboundAlias.Substring(0, UnboundAlias.IndexOf("[") - __k) + UnboundAlias.Substring(__n, UnboundAlias.Length - __n);
                    }
                    // The first attempt finds a bank whose AD and KOD equal the source name and
                    // code, and takes a record of type Tip under it.
                    long __bakiyeKartId = DataLayer.SQLInt64("SELECT H.ID FROM BANKA B INNER JOIN " + Tip + " H ON H.BANKA=B.ID WHERE B.AD='" + BankaAdi.Trim() + "' AND B.KOD='" + BankaKodu.Trim() + "'", -1, ErpProgram.dbInfo);
                    // Cards and POS get a second try by their "Name[Code]" alias, which is the
                    // name Aktar_BankaKart gives them. Bank accounts do not.
                    if (__bakiyeKartId == -1 && Tip != "BANKA_HESAP") __bakiyeKartId = DataLayer.SQLInt64("SELECT H.ID FROM BANKA B INNER JOIN " + Tip + " H ON H.BANKA=B.ID WHERE H.AD ='" + UnboundAlias + "'", -1, ErpProgram.dbInfo);

                    // Rows with a zero balance also take the else branch, which logs the not-found
                    // message and counts the row as failed.
                    if (__bakiyeKartId != -1 && Bakiye != 0) {

                        string __kasaDevirTuru = "";
                        if (Bakiye > 0) {
                            // Positive balances use types 64, 66 and 65 for account, POS and card.
                            // Negative balances use 107, 107 and 106.
                            if (Tip == "BANKA_HESAP") __kasaDevirTuru = "64";
                            if (Tip == "BANKA_POS") __kasaDevirTuru = "66";
                            if (Tip == "BANKA_KART") __kasaDevirTuru = "65";
                        }
                        if (Bakiye < 0) {
                            if (Tip == "BANKA_HESAP") __kasaDevirTuru = "107";
                            if (Tip == "BANKA_POS") __kasaDevirTuru = "107";
                            if (Tip == "BANKA_KART") __kasaDevirTuru = "106";
                        }

                        // The description includes the code and the raw balance text and serves as
                        // the duplicate key. A rerun with the same balance is a repeat, while a
                        // changed balance writes a new line.
                        string Aciklama = "Norsatia > " + BankaKodu + " > " + item["Bakiye"].ToString();
                        long kFinansDetayId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_DETAY WHERE (KART_BORCLU=" + __bakiyeKartId.ToString() + " OR KART_ALACAKLI=" + __bakiyeKartId.ToString() + ") AND FINANS_ISLEM_TURU=" + __kasaDevirTuru + " AND ACIKLAMA='" + Aciklama + "'", -1, ErpProgram.dbInfo);
                        if (kFinansDetayId != -1) {
                            KayitTekrar++;
                        }
                        else {
                            decimal Doviz_Kur = 1;
                            // Currency ID 1 keeps rate 1. Any other currency takes the latest
                            // SATIS rate, with 1 as the fallback.
                            if (RDoviz > 1) Doviz_Kur = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + RDoviz.ToString() + "'", 1, ErpProgram.dbInfo);
                            string __kasaBorclu = "0";
                            string __kasaAlacakli = "0";
                            // A positive balance makes the record the borrower and the carry-over
                            // card the creditor. A negative balance swaps the two.
                            if (Bakiye > 0) {
                                __kasaBorclu = __bakiyeKartId.ToString();
                                __kasaAlacakli = RKasaDevir.ToString();
                            }
                            if (Bakiye < 0) {
                                __kasaAlacakli = __bakiyeKartId.ToString();
                                __kasaBorclu = RKasaDevir.ToString();
                            }
                            if (TBBakiyeFinansId == 0) TBBakiyeFinansId = FinansIdBul();
                            kFinansDetayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                            string __bakiyeAktar = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                            // The rate and amount are formatted with a fixed pattern and commas
                            // are replaced by dots, so a comma-decimal culture still produces a
                            // SQL numeric literal. The amount is made positive with Abs, and the
                            // sign is carried by the side and type instead.
                            __bakiyeAktar = __bakiyeAktar + kFinansDetayId.ToString() + "," + TBBakiyeFinansId.ToString() + "," + __kasaDevirTuru + "," + RDoviz.ToString() + "," + Doviz_Kur.ToString("#0.#00000").Replace(",", ".") + "," + __kasaBorclu + "," + __kasaAlacakli + "," + System.Math.Abs(Bakiye).ToString("#0.#00000").Replace(",", ".").Replace("-", "") + ",0,0,0,CAST(GETDATE() AS DATE),0,'" + Aciklama + "',0,GETDATE(),0)";
                            if (DataLayer.SQLCalistir(__bakiyeAktar, ErpProgram.dbInfo)) {
                                KayitEklenen++;
                                BTX.Text = "Bakiye Aktarıldı..! Banka Kod : " + BankaKodu + " , Bakiye : " + Bakiye.ToString() + "\r\n";
                            }
                            else {
                                KayitHatali++;
                            }
                        }
                    }
                    else {
                        KayitHatali++;
                        TX.Text += "Banka Bulunamadı ..!  " + BankaKodu + " | " + BankaAdi + "\r\n";
                    }
                }
                PBar.Value = 0;
                TX.Text += OzetSkor();
                BTX.Text = "Banka Bakiyeleri Aktarıldı..!";
            }
        }
        /// <summary>
        /// Runs three passes. The first goes over bank accounts from the union, the second over
        /// every source credit card, and the third over every source POS terminal. Only the account
        /// pass updates counters and progress text.
        /// </summary>
        private void Aktar_BankaKart() {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            System.Data.DataTable TBC = new System.Data.DataTable();
            // The union tags each source with Tip. This pass handles only the BANKA_HESAP rows.
            DataLayer.TabloDoldur(ref TBC, "SELECT id,BankaKodu,Adi,'BANKA_HESAP' Tip,SubeKodu,SubeAdi,HesapNo,DovizCinsi,Adi,IBAN FROM E_Banka " +
                    "Union " +
                    "SELECT id,KartNo,Kartadı,'BANKA_KART' Tip,'' SubeKodu,'' SubeAdi,HesapNo,DovizCinsi,BankaAdı,'' IBAN FROM E_Kredikartlari " +
                    "Union " +
                    "SELECT id,Posno,PosAdı,'BANKA_POS' Tip,'' SubeKodu,SubeAdı,BankaHEsapNo,DovizCinsi,BankaAdı,'' IBAN FROM E_PosTanimlari", Veritabani);
            
            if (TBC != null && TBC.Rows.Count > 0) {
                KayitToplam = TBC.Rows.Count;
                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    PBar.Value++;
                    Application.DoEvents();
                    // Card and POS rows are skipped here because the dedicated passes below read
                    // their full columns.
                    if (item["Tip"].ToString() != "BANKA_HESAP") continue;
                    string __bankaKodu = item["BankaKodu"].ToString();
                    string __bankaAdi = item["Adi"].ToString();
                    string __subeKodu = item["SubeKodu"].ToString();
                    string __subeAdi = item["SubeAdi"].ToString();
                    Banka BK = new Banka();
                    // BankaEkle receives the source bank code, name and branch.
                    long __bankaId = BK.BankaEkle(__bankaKodu, __bankaAdi, __subeAdi, 0);
                    if (__bankaId > 0) {
                        string __hesapNo = item["HesapNo"].ToString();
                        string __doviz = item["DovizCinsi"].ToString().Replace("TL","TRY").Replace("$","USD").Replace("€","EUR");
                        long RDoviz = DataLayer.SQLInt64("SELECT TOP 1 ID FROM DOVIZ_AD WHERE AD='" + __doviz + "'", 1, ErpProgram.dbInfo);
                        string __hesapAd = item["Adi"].ToString();
                        string __iban = item["IBAN"].ToString();
                        if (__hesapAd.Trim() == "") __hesapAd = __bankaAdi;
                        BankaHesap BH = new BankaHesap();
                        // An account already there comes back with its ID too; only a new one draws an ID onto SQListe.
                        int __onceki = DataLayer.SQListe.Count;
                        // -1 means the account could not be written. Otherwise the SQListe count
                        // tells a new account from one that already existed.
                        if (BH.BankaHesapEkle(__bankaId, __hesapAd, __hesapNo, __iban, RDoviz, false, 1, 75919) == -1) {
                            KayitHatali++;
                            TX.Text += "Hesap Eklenemedi " + __hesapNo + "\r\n" + DataLayer.HataMesaj.ToString();
                        }
                        else if (DataLayer.SQListe.Count == __onceki) {
                            KayitTekrar++;
                        }
                        else {
                            KayitEklenen++;
                            BTX.Text = "Hesap Eklendi \r\n";
                        }
                    }
                    else {
                        BTX.Text += "Banka Eklenemedi \r\n" + DataLayer.HataMesaj.ToString() + "\r\n";
                        // A bank that could not be created is counted as a repeat, and its error
                        // is appended to the button caption.
                        KayitTekrar++;
                    }
                }
                // The summary covers only the account pass. The card and POS passes report per row
                // in the log.
                BTX.Text = "Banka KartlarıAktarıldı..!";
                TX.Text += OzetSkor();
                PBar.Value = 0;
            }
            // Reset removes the columns as well as the rows, so the next fill builds the card
            // table's own schema.
            TBC.Reset();
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM E_Kredikartlari", Veritabani);
            if (TBC != null && TBC.Rows.Count > 0) {
                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    string KartKodu = item["KartNo"].ToString();
                    string KartAdi = item["Kartadı"].ToString();
                    string HesapNo = item["HesapNo"].ToString();
                    string BankaAdi = item["BankaAdı"].ToString();
                    string __aciklama = item["Açıklama"].ToString();
                    string SubeAdi = item["ŞubeAdı"].ToString();
                    string Doviz = item["DovizCinsi"].ToString().Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR");
                    string KartSahibi = item["KartUzerindekiIsim"].ToString();
                    string KartNo = item["KartNumarasi"].ToString();
                    string KartTipi = item["KartTipi"].ToString();
                    string CCV = item["CCV"].ToString();
                    string SonKullanma = item["SonKullanma"].ToString();
                    TX.Text += "Banka : " + KartKodu + " | " + KartAdi + " : ";
                    decimal KartLimiti; if (!decimal.TryParse(item["KartLimiti"].ToString(), out KartLimiti)) KartLimiti = 0;
                    // Closing day and payment day both default to 20 when the text does not parse.
                    long KesimGunu; if (!long.TryParse(item["KesimGunu"].ToString(), out KesimGunu)) KesimGunu = 20;
                    long OdemeGunu; if (!long.TryParse(item["SonOdemeGunu"].ToString(), out OdemeGunu)) OdemeGunu = 20;
                    // When the card has no bank name, the card name is used as the bank name.
                    if (BankaAdi.Trim() == "") BankaAdi = KartAdi;
                    Banka BK = new Banka();
                    // The bank is opened with the card's code as its code.
                    long __bankaId = BK.BankaEkle(KartKodu, BankaAdi, SubeAdi, 0);
                    if (__bankaId > -1) {
                        BankaHesap BH = new BankaHesap();
                        // The card type defaults to 1. MASTER anywhere in the text gives 2. Both
                        // VİSA and VISA are checked because culture-sensitive upper-casing of
                        // "visa" can produce either form.
                        long __kartTipi = 1;
                        if (KartTipi.Trim().ToUpper() == "VİSA" || KartTipi.Trim().ToUpper() == "VISA") __kartTipi = 1;
                        if (KartTipi.Trim().ToUpper().Contains("MASTER")) __kartTipi = 2;
                        // The card is named "Name[Code]", the alias Aktar_BankaBakiye searches
                        // for. No 50-character trim is applied here.
                        if (BH.BankaKrediKartEkle(__bankaId, KartAdi.Trim() + "[" + KartKodu.Trim() + "]", KartNo, KartSahibi, HesapNo, "", KesimGunu, OdemeGunu, KartLimiti, (long)__kartTipi, 75919) == -1) {
                            TX.Text += "Hesap Eklenemedi \r\n";
                            MessageBox.Show(DataLayer.HataMesaj.ToString());
                        }
                        else {
                            TX.Text += "Hesap Eklendi \r\n";
                        }
                    }
                    else {
                        TX.Text += "Banka Açılamadı \r\n" + DataLayer.HataMesaj.ToString();
                    }
                }
                PBar.Value = 0;
            }
            TBC.Reset();
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM E_PosTanimlari", Veritabani);
            if (TBC != null && TBC.Rows.Count > 0) {
                PBar.Maximum = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TBC.Rows) {
                    PBar.Value++;
                    string KartKodu = item["PosNo"].ToString();
                    string KartAdi = item["PosAdı"].ToString();
                    string BankaAdi = item["BankaAdı"].ToString();
                    string SubeAdi = item["SubeAdı"].ToString();
                    string HesapNo = item["BankaHEsapNo"].ToString();
                    // The transfer period defaults to 1 when it does not parse.
                    long Recete; if (!long.TryParse(item["GeçişSuresi"].ToString(), out Recete)) Recete = 1;
                    string __gecisSuresiTipi = item["SüreTuru"].ToString();
                    string __aciklama = item["Açıklma"].ToString();
                    string Doviz = item["DovizCinsi"].ToString();
                    long Komisyon; if (!long.TryParse(item["komisyon"].ToString(), out Komisyon)) Komisyon = 0;
                    Banka BK = new Banka();
                    long __bankaId = BK.BankaEkle(KartKodu, BankaAdi, SubeAdi, 0);
                    if (__bankaId > -1) {
                        BankaHesap BH = new BankaHesap();
                        long __gecisTip = 1;
                        // "İş Günü" selects transfer-period type 1, and any other text selects 2.
                        if (__gecisSuresiTipi == "İş Günü") __gecisTip = 1; else __gecisTip = 2;
                        // Keeps name plus brackets plus code within 20 characters. For example, a
                        // 16-character name and 4-character code give 22, so the name is cut to
                        // 14.
                        if (KartAdi.Trim().Length + KartKodu.Trim().Length + 2 > 20) {
                            int __k = (2 + KartKodu.Trim().Length + KartAdi.Trim().Length) - 20;
                            KartAdi = KartAdi.Trim().Substring(0, KartAdi.Trim().Length - __k) + "[" + KartKodu.Trim() + "]";
                        }
                        else KartAdi = KartAdi.Trim() + "[" + KartKodu.Trim() + "]";
                        // POS is written with the transfer period, its type and the commission.
                        if (BH.BankaPosEkle(__bankaId, KartAdi, HesapNo, "", Recete, __gecisTip, Komisyon, 0, 75919) == -1) {
                            TX.Text += "Hesap Eklenemedi \r\n";
                        }
                    }
                    else {
                        TX.Text += "Banka Açılamadı \r\n";
                    }
                }
                PBar.Value = 0;
            }
        }

        /// <summary>
        /// First makes sure every source warehouse exists as a LOKASYON. Then, for every target
        /// location, it runs the positive or negative pass, matching the source Depo by the
        /// location's trimmed AD.
        /// </summary>
        private void Aktar_StokMiktar(string Tip) {
            System.Data.DataTable TBInfo = new System.Data.DataTable();

            //LOKASYONLAR
            DataLayer.TabloDoldur(ref TBInfo, "SELECT * FROM E_Depolar", Veritabani);
            if (TBInfo != null && TBInfo.Rows.Count > 0) {
                foreach (System.Data.DataRow item in TBInfo.Rows) {
                    string __lokasyonAd = item["Adi"].ToString();
                    Lokasyon rLok = new Lokasyon();
                    // LokasyonEkle returns -1 on failure. Any other value is logged as added.
                    if (rLok.LokasyonEkle(__lokasyonAd, 0, 1007, true, true, 0, "", true, true, true, 1016, "", "", true, "", 0, "", "", "", 0, true, 0, 0, false, 0, "") == -1)
                        TX.Text += "Lokasyon Eklenemedi ..! " + DataLayer.HataMesaj.ToString() + "\r\n";
                    else
                        TX.Text += "Lokasyon Eklendi ..! [" + __lokasyonAd + "]\r\n";
                }
            }

            TBInfo.Reset();
            // All target locations are read, including ones that did not come from the source.
            // Their names match no Depo, so their passes read no rows.
            DataLayer.TabloDoldur(ref TBInfo, "SELECT * FROM LOKASYON", ErpProgram.dbInfo);
            if (TBInfo != null && TBInfo.Rows.Count > 0) {
                foreach (System.Data.DataRow item in TBInfo.Rows) {
                    long __lokasyonId = 0;
                    if (long.TryParse(item["ID"].ToString(), out __lokasyonId)) {
                        if (Tip == "+") {
                            Aktar_DepoStokArtilar(__lokasyonId, item["AD"].ToString().Trim());
                        }
                        if (Tip == "-") {
                            Aktar_DepoStokEksiler(__lokasyonId, item["AD"].ToString().Trim());
                        }
                    }
                    else { TX.Text += "Depo Okunamadı \r\n"; }
                }
            }
        }
        /// <summary>
        /// Writes one stock-entry line (FIS_TURU 19) per positive stock row of one warehouse, in a
        /// receipt created on first need. A line counts as a repeat when the same code, location,
        /// type and fixed marker text already exist.
        /// </summary>
        private void Aktar_DepoStokArtilar(long LokasyonId, string Lokasyon) {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            Fis StokFis = new Fis();
            long RProje = 0;
            TX.Text += Lokasyon + " Depo Aktarılıyor \r\n";
            long RFis = 0;
            System.Data.DataTable TB = new System.Data.DataTable();
            // Builds the filter for the warehouse name with a positive quantity. The two filter
            // variables hold the same text.
            string _nStokFiltre1 = "Depo='" + Lokasyon + "'";
            string _nStokFiltre2 = _nStokFiltre1;
            string _nStokFiltre3 = " And Miktar>0";
            DataLayer.TabloDoldur(ref TB, "SELECT Depo,StokKodu, Fiyat, AliFiyati,AlisKdvsi, Miktar,ParaBirimiİsmi FROM R_Stokenvanteri " +
            " Where " + _nStokFiltre2 + " " + _nStokFiltre3, Veritabani);

            if (TB != null && TB.Rows.Count > 0) {
                KayitToplam = TB.Rows.Count;
                PBar.Maximum = TB.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TB.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();

                    string __stokKodu = item["StokKodu"].ToString();
                    decimal Miktar; if (!decimal.TryParse(item["Miktar"].ToString(), out Miktar)) Miktar = 0;

                    decimal Kdv; if (!decimal.TryParse(item["AlisKdvsi"].ToString(), out Kdv)) Kdv = 0;
                    decimal AlisFiyat; if (!decimal.TryParse(item["AliFiyati"].ToString(), out AlisFiyat)) AlisFiyat = 0;
                    // Removes VAT from the purchase price. For example, 118 with 18% VAT gives 118
                    // / 1.18 = 100.
                    AlisFiyat = AlisFiyat / ((Kdv + 100) / 100);
                    // The SQL already filters for positive quantities, but a quantity that does
                    // not parse becomes 0 and is skipped here.
                    if (Miktar > 0) {
                        long __bakiyeDetayId = DataLayer.SQLInt64("SELECT TOP 1 D.ID FROM FIS_DETAY D " +
                                                                    "INNER JOIN STOK S ON S.ID=D.STOK " +
                                                                    "WHERE S.KOD='" + __stokKodu + "' AND D.LOKASYON=" + LokasyonId.ToString() + " AND D.FIS_TURU=19 AND ACIKLAMA='Norsatia > Erp12'", -1, ErpProgram.dbInfo);
                        if (__bakiyeDetayId == -1) {
                            __bakiyeDetayId = DataLayer.SQLSequences("FIS_DETAY", ErpProgram.dbInfo);
                            // The receipt is created only for the first line that needs one. When
                            // every row is a repeat, RFis stays 0.
                            if (RFis == 0) RFis = StokFis.YeniStokGiris(System.DateTime.Now, LokasyonId, ref RProje, "Norsatia Aktarım");
                            string __sql = "INSERT INTO FIS_DETAY ([ID],[FIS],[LOKASYON],[STOK],[STOK_CINSI],[STOK_BIRIM],[BARKOD],[KOLI_BARKODU],[DOVIZ_AD],[CARPAN],[KAB],[MIKTAR_FIS],[MIKTAR_BEDELSIZ],[MIKTAR_GIRIS],[MIKTAR_CIKIS],[ANLASMA_FIYAT],[FIYAT],[DAHIL_FIYAT],[TUTAR],[DAHIL_TUTAR],[ISKONTO],[ISKONTO_HESAP],[OTV_ORAN],[OTV_TUTAR],[KDV_TOPTAN],[TEVKIF],[KUR],[PUAN],[FIYAT_FARKI],[SERINO_ZORUNLU],[FK_PERSONEL],[SATIR],[YEREL_KARSI_FIYAT],[BELGE_TARIHINDEKI_SON_ALIS_FIYATI],[HK_MIKTAR_FIS],[FATRALANDIRILMIS_IRSALIYEMI],[URETILENMI],[FK_VERGI_MUAFIYET_KODU],[TOPLAM_SATIR_ISKONTOSU],[TOPLAM_FIS_ISKONTOSU],[TOPLAM_OTV],[TOPLAM_KDV_MATRAHI],[TOPLAM_KDV],[TOPLAM_TEVKIF],[HESAPLANAN_FIYAT],[PRIM],[FIS_DETAY_SATIR_TURU],[LISTE_FIYATI],[RECETE_MALIYET_ORANI],[JOKER],[RECETE],[PARTINO],[PARTINO_ZORUNLU],[YEREL_FIYAT],[FIS_TARIHI],[ISLENDI],[ACIKLAMA],[KOD],[BAGLI_SATIR],[FIS_TURU],[MASA],[AMBALAJ_BIRIM],[AMBALAJ_MIKTAR],[AMBALAJ_CARPAN],[GTIPNO],[POS_PROMASYON],[POS_PROMASYON_TOPLAM],[FK_STOK_TEVKIF_LESTE]) ";
                            // TOP 1 over STOK joined to its units writes one line for the first
                            // matching unit. For example, 5 units at net 100 with 18% VAT give
                            // TUTAR 500 and DAHIL_TUTAR 590. When the code has no STOK row,
                            // nothing is written.
                            __sql = __sql + "SELECT TOP 1 " + __bakiyeDetayId.ToString() + "," + RFis.ToString() + "," + LokasyonId.ToString() + ",S.ID,S.STOK_CINSI,SSB.STOK_BIRIM,'','',1,SSB.CARPAN,1," + DataLayer.RakamSQL(Miktar) + ",0," + DataLayer.RakamSQL(Miktar) + ",0,0," + DataLayer.RakamSQL(AlisFiyat) + "," + DataLayer.RakamSQL(AlisFiyat) + "*((V.KDV_TOPTAN+100)/100)," + DataLayer.RakamSQL(Miktar * AlisFiyat) + "," + DataLayer.RakamSQL(Miktar * AlisFiyat) + "*((V.KDV_TOPTAN+100)/100),'',0,0,0,V.KDV_TOPTAN,0,1,0,0,/*SERİ*/ 0,0,0,0," + DataLayer.RakamSQL(AlisFiyat) + "," + DataLayer.RakamSQL(Miktar) + ",0,0,0,0,0,0," + DataLayer.RakamSQL(AlisFiyat * Miktar) + "," + DataLayer.RakamSQL(AlisFiyat * Miktar) + "*V.KDV_TOPTAN/100,0," + DataLayer.RakamSQL(AlisFiyat) + ",0,0,0,0,'',0,'',0,0,GETDATE(),0,'Norsatia > Erp12',S.KOD,0,19,0,SSB.VARSAYILAN_AMBALAJ,1,1,'',0,0,S.STOK_TEVKIF_LESTE " +
                                        "FROM STOK S INNER JOIN STOK_STOK_BIRIM SSB ON SSB.STOK=S.ID " +
                                        "LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI WHERE UPPER(KOD)='" + __stokKodu.Trim().ToUpper() + "'";
                            if (DataLayer.SQLCalistir(__sql, ErpProgram.dbInfo)) {
                                // Serial numbers are written only after the line exists, so they
                                // can point at the receipt and line IDs.
                                if (cSeriNoAktarma.Checked) Aktar_SeriNo(RFis, __bakiyeDetayId, Lokasyon, __stokKodu, Miktar);
                                BTX.Text = "Giriş Eklendi ..! [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "] \r\n [" + __stokKodu + "] +" + Miktar.ToString();
                                KayitEklenen++;
                            }
                            else {
                                KayitHatali++;
                            }
                        }
                        else {
                            KayitTekrar++;
                            BTX.Text = "Giriş Eklendi ..! [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "] \r\n [" + __stokKodu + "] +" + Miktar.ToString();
                        }
                    }
                }
                // Lines were written with an empty barcode. This fills each line of the receipt
                // with a barcode of its stock unit.
                DataLayer.SQLCalistir("UPDATE D SET D.BARKOD=B.BARKOD FROM FIS_DETAY D INNER JOIN STOK_STOK_BIRIM SSB ON SSB.STOK=D.STOK AND SSB.STOK_BIRIM=D.STOK_BIRIM INNER JOIN STOK_BARKOD B ON B.STOK_STOK_BIRIM=SSB.ID WHERE D.FIS=" + RFis.ToString() + "", ErpProgram.dbInfo);
                PBar.Value = 0;
                TX.Text += OzetSkor();
                BTX.Text = "Stok Miktarları (Artılar) Aktarıldı..!";
            }
        }
        /// <summary>
        /// Copies serial numbers held on site ('Bizde') for one stock code in one warehouse onto an
        /// entry line, stopping once as many have been written as the line's quantity. For example,
        /// a quantity of 3 with 5 serials writes the first 3 that succeed.
        /// </summary>
        private void Aktar_SeriNo(long RFisId, long RFisDetay, string Depo, string Kodu, decimal Miktar) {
            System.Data.DataTable TBC = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM E_Serino Where StokKodu='" + Kodu + "' And Depo='" + Depo + "' And Nerde='Bizde'", Veritabani);
            long _yazilan = 0;
            if (TBC != null && TBC.Rows.Count > 0) {
                foreach (System.Data.DataRow item in TBC.Rows) {
                    string _serino = item["Serino"].ToString();
                    // The non-short-circuit & evaluates both tests. Empty serials are skipped and
                    // do not count toward the limit.
                    if (_serino != "" & _yazilan < Miktar) {
                        long __serinoId = DataLayer.SQLSequences("SERI_NO", ErpProgram.dbInfo);
                        long __stokId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE KOD='" + Kodu + "'", -1, ErpProgram.dbInfo);
                        string __seriNoSql = "INSERT INTO SERI_NO (ID,STOK,FIS,FIS_DETAY,SERI_NO,GARANTI_SURESI,SATIR,SAYIM_MI,PASIF_YAPAN_FIS) VALUES (";
                        __seriNoSql = __seriNoSql + __serinoId.ToString() + "," + __stokId.ToString() + "," + RFisId.ToString() + "," + RFisDetay.ToString() + ",'" + _serino + "',0,0,0,null)";
                        // Only successful inserts raise the count, so a failed serial leaves room
                        // for the next one.
                        if (DataLayer.SQLCalistir(__seriNoSql, ErpProgram.dbInfo)) _yazilan++;
                    }
                }
            }

        }
        /// <summary>
        /// Mirror of Aktar_DepoStokArtilar for negative stock. It writes stock-exit lines (FIS_TURU
        /// 20) on a receipt from YeniStokCikis and writes no serial numbers.
        /// </summary>
        private void Aktar_DepoStokEksiler(long LokasyonId, string Lokasyon) {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            Fis StokFis = new Fis();
            long RProje = 0;
            TX.Text += Lokasyon + " Depo Aktarılıyor \r\n";
            long RFis = 0;
            System.Data.DataTable TB = new System.Data.DataTable();
            string _nStokFiltre1 = "Depo='" + Lokasyon + "'";
            string _nStokFiltre2 = _nStokFiltre1;
            string _nStokFiltre3 = " And Miktar<0";
            DataLayer.TabloDoldur(ref TB, "SELECT Depo,StokKodu, Fiyat, AliFiyati,AlisKdvsi, Miktar,ParaBirimiİsmi FROM R_Stokenvanteri " +
            " Where " + _nStokFiltre2 + " " + _nStokFiltre3, Veritabani);

            if (TB != null && TB.Rows.Count > 0) {
                KayitToplam = TB.Rows.Count;
                PBar.Maximum = TB.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                foreach (System.Data.DataRow item in TB.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();

                    string __stokKodu = item["StokKodu"].ToString();
                    decimal Miktar; if (!decimal.TryParse(item["Miktar"].ToString(), out Miktar)) Miktar = 0;

                    decimal Kdv; if (!decimal.TryParse(item["AlisKdvsi"].ToString(), out Kdv)) Kdv = 0;
                    decimal AlisFiyat; if (!decimal.TryParse(item["AliFiyati"].ToString(), out AlisFiyat)) AlisFiyat = 0;
                    AlisFiyat = AlisFiyat / ((Kdv + 100) / 100);
                    if (Miktar < 0) {
                        // Flips the sign so the exit line carries a positive quantity. For
                        // example, -4 becomes an exit of 4.
                        Miktar = -1 * Miktar;
                        long __bakiyeDetayId = DataLayer.SQLInt64("SELECT TOP 1 D.ID FROM FIS_DETAY D " +
                                                                    "INNER JOIN STOK S ON S.ID=D.STOK " +
                                                                    "WHERE S.KOD='" + __stokKodu + "' AND D.LOKASYON=" + LokasyonId.ToString() +
                                                                    " AND D.FIS_TURU=20 AND ACIKLAMA='Norsatia > Erp12'", -1, ErpProgram.dbInfo);
                        if (__bakiyeDetayId == -1) {
                            __bakiyeDetayId = DataLayer.SQLSequences("FIS_DETAY", ErpProgram.dbInfo);
                            if (RFis == 0) RFis = StokFis.YeniStokCikis(System.DateTime.Now, LokasyonId, ref RProje, "Norsatia Aktarım");
                            string __sql = "INSERT INTO FIS_DETAY ([ID],[FIS],[LOKASYON],[STOK],[STOK_CINSI],[STOK_BIRIM],[BARKOD],[KOLI_BARKODU],[DOVIZ_AD],[CARPAN],[KAB],[MIKTAR_FIS],[MIKTAR_BEDELSIZ],[MIKTAR_GIRIS],[MIKTAR_CIKIS],[ANLASMA_FIYAT],[FIYAT],[DAHIL_FIYAT],[TUTAR],[DAHIL_TUTAR],[ISKONTO],[ISKONTO_HESAP],[OTV_ORAN],[OTV_TUTAR],[KDV_TOPTAN],[TEVKIF],[KUR],[PUAN],[FIYAT_FARKI],[SERINO_ZORUNLU],[FK_PERSONEL],[SATIR],[YEREL_KARSI_FIYAT],[BELGE_TARIHINDEKI_SON_ALIS_FIYATI],[HK_MIKTAR_FIS],[FATRALANDIRILMIS_IRSALIYEMI],[URETILENMI],[FK_VERGI_MUAFIYET_KODU],[TOPLAM_SATIR_ISKONTOSU],[TOPLAM_FIS_ISKONTOSU],[TOPLAM_OTV],[TOPLAM_KDV_MATRAHI],[TOPLAM_KDV],[TOPLAM_TEVKIF],[HESAPLANAN_FIYAT],[PRIM],[FIS_DETAY_SATIR_TURU],[LISTE_FIYATI],[RECETE_MALIYET_ORANI],[JOKER],[RECETE],[PARTINO],[PARTINO_ZORUNLU],[YEREL_FIYAT],[FIS_TARIHI],[ISLENDI],[ACIKLAMA],[KOD],[BAGLI_SATIR],[FIS_TURU],[MASA],[AMBALAJ_BIRIM],[AMBALAJ_MIKTAR],[AMBALAJ_CARPAN],[GTIPNO],[POS_PROMASYON],[POS_PROMASYON_TOPLAM],[FK_STOK_TEVKIF_LESTE]) ";
                            // The quantity goes into MIKTAR_CIKIS with MIKTAR_GIRIS 0, the reverse
                            // of the entry pass.
                            __sql = __sql + "SELECT TOP 1 " + __bakiyeDetayId.ToString() + "," + RFis.ToString() + "," + LokasyonId.ToString() + ",S.ID,S.STOK_CINSI,SSB.STOK_BIRIM,'','',1,SSB.CARPAN,1," + DataLayer.RakamSQL(Miktar) + ",0,0," + DataLayer.RakamSQL(Miktar) + ",0," + DataLayer.RakamSQL(AlisFiyat) + "," + DataLayer.RakamSQL(AlisFiyat) + "*((V.KDV_TOPTAN+100)/100)," + DataLayer.RakamSQL(Miktar * AlisFiyat) + "," + DataLayer.RakamSQL(Miktar * AlisFiyat) + "*((V.KDV_TOPTAN+100)/100),'',0,0,0,V.KDV_TOPTAN,0,1,0,0,/*SERİ*/ 0,0,0,0," + DataLayer.RakamSQL(AlisFiyat) + "," + DataLayer.RakamSQL(Miktar) + ",0,0,0,0,0,0," + DataLayer.RakamSQL(AlisFiyat * Miktar) + "," + DataLayer.RakamSQL(AlisFiyat * Miktar) + "*V.KDV_TOPTAN/100,0," + DataLayer.RakamSQL(AlisFiyat) + ",0,0,0,0,'',0,'',0,0,GETDATE(),0,'Norsatia > Erp12',S.KOD,0,20,0,SSB.VARSAYILAN_AMBALAJ,1,1,'',0,0,S.STOK_TEVKIF_LESTE " +
                                        "FROM STOK S INNER JOIN STOK_STOK_BIRIM SSB ON SSB.STOK=S.ID " +
                                        "LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI WHERE UPPER(KOD)='" + __stokKodu.Trim().ToUpper() + "'";
                            if (DataLayer.SQLCalistir(__sql, ErpProgram.dbInfo)) {
                                BTX.Text = "Çıkış Eklendi ..! [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "] \r\n [" + __stokKodu + "] +" + Miktar.ToString();
                                KayitEklenen++;
                            }
                            else {
                                KayitHatali++;
                            }
                        }
                        else {
                            BTX.Text = "Çıkış Eklendi ..! [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "] \r\n [" + __stokKodu + "] +" + Miktar.ToString();
                            KayitTekrar++;
                        }
                    }
                }
                // Same barcode fill-in as the entry pass, applied to the exit receipt.
                DataLayer.SQLCalistir("UPDATE D SET D.BARKOD=B.BARKOD FROM FIS_DETAY D INNER JOIN STOK_STOK_BIRIM SSB ON SSB.STOK=D.STOK AND SSB.STOK_BIRIM=D.STOK_BIRIM INNER JOIN STOK_BARKOD B ON B.STOK_STOK_BIRIM=SSB.ID WHERE D.FIS=" + RFis.ToString() + "", ErpProgram.dbInfo);
                PBar.Value = 0;
                TX.Text += OzetSkor();
                BTX.Text = "Stok Miktarları (Eksiler) Aktarıldı..!";
            }
        }
        /// <summary>
        /// Runs in a fixed order: missing units, then groups, then department taxes, then stock
        /// cards with their base unit, barcodes, prices and second unit. Each stage refreshes a
        /// target table that the next stage reads.
        /// </summary>
        private void Aktar_StokKart() {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            System.Data.DataTable TBBirim = new System.Data.DataTable();
            //Eksik Stok Birimi Varsa Yeni ekler
            DataLayer.TabloDoldur(ref TBBirim, "SELECT * FROM E_Birim Where Adi In (SELECT Distinct Birimi FROM (SELECT Birimi FROM E_Stokkart Union All SELECT birim2 FROM E_Stokkart Union All SELECT BagbiBirim From E_Barkodlar ) A WHERE A.Birimi Is Not Null AND A.Birimi<>'')", Veritabani);
            if (TBBirim != null && TBBirim.Rows.Count > 0) {
                foreach (System.Data.DataRow _row in TBBirim.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    string __birimAdi = _row["Adi"].ToString();
                    // The package factor defaults to 1 when it does not parse.
                    decimal __katsayi; if (!decimal.TryParse(_row["Pakette"].ToString(), out __katsayi)) __katsayi = 1;
                    // A unit is added only when no STOK_BIRIM has the same name, ignoring case.
                    if (DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE UPPER(AD)='" + __birimAdi.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo) == -1) {
                        StokBirim Sbrm = new StokBirim();
                        Sbrm.StokBirimEkle(__birimAdi.Trim(), __katsayi, true, 0, 0, 0, false);
                        TX.Text += "Stok Birim Eklendi [" + __birimAdi + " x " + __katsayi.ToString() + "]\r\n";
                    }
                }
            }
            if (TBBirim == null) TBBirim = new System.Data.DataTable();
            TBBirim.Reset();
            // Re-reads the target units so the table includes the units just added.
            DataLayer.TabloDoldur(ref TBBirim, "SELECT * FROM STOK_BIRIM", ErpProgram.dbInfo);
            //GRUPLAR
            System.Data.DataTable TBGrup = new System.Data.DataTable();

            if (cStokDepartmanGruba.Checked == false) {
                // Brings in main groups, a fixed ungrouped entry, and subgroups with their parent
                // names. Names starting with TANIM are left out. Ordering by AnaGrup puts the main
                // groups, whose parent is empty, first, so they exist before their subgroups look
                // them up.
                DataLayer.TabloDoldur(ref TBGrup, "SELECT G.* FROM (SELECT Kod,Adi Grup,'' AnaGrup FROM E_Ana_Grup Where Adi In (SELECT Distinct AnaGrup FROM E_Stokkart) AND Adi Not Like 'TANIM%' " +
                    "Union " +
                    "SELECT '000' Kod,'Norsatia Grupsuz' Grup,'' AnaGrup " +
                    "Union " +
                    "SELECT Kod,AltGurup,AnaGurup FROM E_Alt_Grup Where AltGurup In (SELECT Distinct AltGurup FROM E_Stokkart) And AltGurup Not Like 'TANIM%') G ORDER BY G.AnaGrup", Veritabani);

                if (TBGrup != null && TBGrup.Rows.Count > 0) {
                    foreach (System.Data.DataRow _row in TBGrup.Rows) {
                        if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                        string __grupAdi = _row["Grup"].ToString();
                        string __anaGrupAdi = _row["AnaGrup"].ToString();
                        long __anaGrupId = 0;
                        // The parent ID is looked up among top-level groups by name.
                        if (__anaGrupAdi != "") __anaGrupId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_GRUP WHERE USTID=0 AND UPPER(AD)='" + __anaGrupAdi.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);

                        // A group is saved only when no group with the same name exists under the
                        // same parent.
                        if (DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_GRUP WHERE UPPER(AD)='" + __grupAdi.Trim().ToUpper() + "' AND USTID=" + __anaGrupId.ToString(), -1, ErpProgram.dbInfo) == -1) {
                            StokGrup SK = new StokGrup();
                            SK.StokGrupKaydet(__grupAdi.Trim(), __anaGrupId, 0, 0, 0, 0, false, 0, 0, 0, null, 0, true, 0, 0, 0, 0, "", true, false, false, 0, "","",false,false);
                            TX.Text += "Stok Grup Eklendi ..  [" + __grupAdi + "]\r\n";
                            Application.DoEvents();
                        }
                    }
                }
                if (TBGrup == null) TBGrup = new System.Data.DataTable();
            }
            if (cStokDepartmanGruba.Checked == true) {
                // In department mode, each source department becomes a top-level group.
                DataLayer.TabloDoldur(ref TBGrup, "SELECT * FROM E_Departman WHERE ISNULL(Departman,'')<>''", Veritabani);

                if (TBGrup != null && TBGrup.Rows.Count > 0) {
                    foreach (System.Data.DataRow _row in TBGrup.Rows) {
                        if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                        string __grupAdi = _row["Departman"].ToString();
                        long __anaGrupId = 0;

                        if (DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_GRUP WHERE UPPER(AD)='" + __grupAdi.Trim().ToUpper() + "' AND USTID=" + __anaGrupId.ToString(), -1, ErpProgram.dbInfo) == -1) {
                            StokGrup SK = new StokGrup();
                            SK.StokGrupKaydet(__grupAdi.Trim(), __anaGrupId, 0, 0, 0, 0, false, 0, 0, 0, null, 0, true, 0, 0, 0, 0, "", true, false, false, 0, "","",false,false);
                            TX.Text += "Stok Grup Eklendi ..  [" + __grupAdi + "]\r\n";
                            Application.DoEvents();
                        }
                    }
                }
            }
            if (TBGrup == null) TBGrup = new System.Data.DataTable();
            TBGrup.Reset();
            // The card loop looks up groups in this refreshed copy, so it sees groups created in
            // either mode.
            DataLayer.TabloDoldur(ref TBGrup, "SELECT * FROM STOK_GRUP", ErpProgram.dbInfo);
            //Vergiler-KDV-ÖTV
            System.Data.DataTable TBDepartmanlar = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBDepartmanlar, "SELECT * FROM E_Departman WHERE ISNULL(Departman,'')<>''", Veritabani);
            if (TBDepartmanlar != null && TBDepartmanlar.Rows.Count > 0) {
                foreach (System.Data.DataRow rDepartman in TBDepartmanlar.Rows) {
                    // Wholesale and retail VAT rates that do not parse become -1.
                    long __toptan; if (!long.TryParse(rDepartman["Toptan Kdv"].ToString(), out __toptan)) __toptan = -1;
                    long __parekende; if (!long.TryParse(rDepartman["Parekende Kdv"].ToString(), out __parekende)) __parekende = -1;
                    // Nothing happens when a tax with the department's name and the same two rates
                    // already exists.
                    if (DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE UPPER(AD)='" + rDepartman["Departman"].ToString().ToUpper() + "' AND KDV_PAREKENDE=" + __parekende.ToString() + " AND KDV_TOPTAN=" + __toptan.ToString(), -1, ErpProgram.dbInfo) == -1) {
                        // Otherwise an existing "KDV ..." tax with the same rates is renamed to
                        // the department, and its till department number is set. A later
                        // department with the same rates no longer finds that row and gets a new
                        // one.
                        long __idKdv = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE AD LIKE 'KDV %' AND KDV_PAREKENDE=" + __parekende.ToString() + " AND KDV_TOPTAN=" + __toptan.ToString(), -1, ErpProgram.dbInfo);
                        if (__idKdv > 0) {
                            if (DataLayer.SQLCalistir("UPDATE STOK_VERGI SET AD='" + rDepartman["Departman"].ToString() + "',KASA_DEPARTMAN_NO=" + rDepartman["Kod"].ToString() + " WHERE ID=" + __idKdv.ToString(), ErpProgram.dbInfo)) { }
                        }
                        else if (__idKdv == -1) {
                            long __yeniRVergi = DataLayer.SQLSequences("STOK_VERGI", ErpProgram.dbInfo);
                            // A new tax takes the department code as both its till department
                            // number and its sort order.
                            DataLayer.SQLCalistir("INSERT INTO STOK_VERGI (ID,AD,KDV_PAREKENDE,KDV_TOPTAN,KASA_DEPARTMAN_NO,STOK_KDV_SIRA) VALUES (" + __yeniRVergi.ToString() + ",'" + rDepartman["Departman"].ToString() + "'," + __parekende.ToString() + "," + __toptan.ToString() + "," + rDepartman["Kod"].ToString() + "," + rDepartman["Kod"]?.ToString() + ")", ErpProgram.dbInfo);
                        }
                    }
                }
            }
            //EKLENEN STOKLAR
            System.Data.DataTable TBStok = new System.Data.DataTable();
            // Snapshot of the existing stock codes, used to skip cards that are already present.
            DataLayer.TabloDoldur(ref TBStok, "SELECT ID,KOD,AD FROM STOK", ErpProgram.dbInfo);
            System.Data.DataTable TBStkCrt = new System.Data.DataTable();
            System.Data.DataTable TBBarkod = new System.Data.DataTable();
            System.Data.DataTable TBFiyatlar = new System.Data.DataTable();
            // A purchase price is taken only when the stock has exactly one price row (F.A=1),
            // with VAT removed. For example, 236 with 18% gives 200. Stocks with several price
            // rows get null, which parses to 0 below.
            DataLayer.TabloDoldur(ref TBStkCrt, "SELECT S.*,IsNull(F.AliFiyati,0)/((100+F.Kdv)/100) AlisFiyat,ISNULL(F.AlisFiyTar,'') AlTarih FROM E_Stokkart S " +
            "LEFT JOIN (SELECT StokKodu,AliFiyati,AlisFiytar,AlisKdvsi Kdv ,COUNT(Fiyatİsmi) OVER (PARTITION BY StokKodu) A FROM E_Fiyatlar ) F " +
            "ON F.A=1 AND F.StokKodu=S.StokKodu", Veritabani);
            DataLayer.TabloDoldur(ref TBBarkod, "SELECT * FROM E_Barkodlar", Veritabani);
            DataLayer.TabloDoldur(ref TBFiyatlar, "SELECT * FROM E_Fiyatlar", Veritabani);
            if (TBStkCrt != null && TBStkCrt.Rows.Count > 0) {
                StokOzelKod SOK = new StokOzelKod();
                // Reads all special codes once, before the card loop.
                SOK.TumunuOku();
                PBar.Maximum = TBStkCrt.Rows.Count;
                PBar.Minimum = 0;
                PBar.Value = 0;
                KayitToplam = TBStkCrt.Rows.Count;
                foreach (System.Data.DataRow item in TBStkCrt.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;
                    PBar.Value++;
                    Application.DoEvents();
                    string StokKodu = item["StokKodu"].ToString();
                    string StokAdi = item["StokAdi"].ToString();
                    string __stokAciklama = item["Açıklama"].ToString();
                    string __stokCinsi = item["Cinsi"].ToString();
                    // Both VAT rates default to 18 when they do not parse.
                    long Parekendevergi; if (!long.TryParse(item["PVergi"].ToString(), out Parekendevergi)) Parekendevergi = 18;
                    long Toptanvergi; if (!long.TryParse(item["TVergi"].ToString(), out Toptanvergi)) Toptanvergi = 18;
                    string __raf = item["Raf"].ToString();
                    decimal __teraziNo; if (!decimal.TryParse(item["OzelKod5"].ToString(), out __teraziNo)) __teraziNo = 0;
                    string __paraBirimi = item["DovizCinsi"].ToString();
                    string AnaGrup = item["AnaGrup"].ToString();
                    string AltGrup = item["AltGrup"].ToString();
                    string Tedarikci = item["SaticiFirma1"].ToString();
                    string __marka = item["Marka"].ToString();
                    string __departman = item["Departman"].ToString();
                    long MinSeviye; if (!long.TryParse(item["MinSeviye"].ToString(), out MinSeviye)) MinSeviye = 0;
                    long MaxServive; if (!long.TryParse(item["MinSeviye"].ToString(), out MaxServive)) MaxServive = 0;
                    long Vade; if (!long.TryParse(item["MinSeviye"].ToString(), out Vade)) Vade = 0;
                    decimal KarOrani; if (!decimal.TryParse(item["KarOrani"].ToString(), out KarOrani)) KarOrani = 0;
                    decimal PrimOrani; if (!decimal.TryParse(item["PrimOrani"].ToString(), out PrimOrani)) PrimOrani = 0;
                    decimal Puan; if (!decimal.TryParse(item["Puani"].ToString(), out Puan)) Puan = 0;
                    decimal AlisFiyat; if (!decimal.TryParse(item["AlisFiyat"].ToString(), out AlisFiyat)) AlisFiyat = 0;
                    // An empty or invalid purchase date becomes the current time.
                    DateTime AlisTarih; if (!DateTime.TryParse(item["AlTarih"].ToString(), out AlisTarih)) AlisTarih = System.DateTime.Now;
                    string __indirim = item["IndirimOrani"].ToString().Trim();
                    long __stokVadeId = 0;
                    if (!long.TryParse(item["Vade"].ToString(), out __stokVadeId)) __stokVadeId = 0;
                    string OzelKod1 = item["OzelKod1"].ToString();
                    string OzelKod2 = item["OzelKod2"].ToString();
                    string OzelKod3 = item["OzelKod3"].ToString();
                    string OzelKod4 = item["OzelKod4"].ToString();
                    string OzelKod5 = item["OzelKod5"].ToString();
                    string SeriTakibi = item["SeriNoTakibi"].ToString().Trim();
                    string StokBirimi = item["Birimi"].ToString();
                    // A stock card with no unit gets "Adet".
                    if (StokBirimi == "") StokBirimi = "Adet";
                    string Birim2 = item["birim2"].ToString();
                    // Only codes missing from the snapshot are inserted. Codes already there count
                    // as repeats.
                    long RStokId = DataLayer.IdBulDataTable(TBStok, "KOD='" + StokKodu.Trim() + "'");
                    if (RStokId ==-1) { 
                        RStokId = DataLayer.SQLSequences("STOK", ErpProgram.dbInfo);
                        long __grupId = 0;

                        if (cStokDepartmanGruba.Checked == false) {
                            long Ozeligrup = 0;
                            long Altobjegrup = 0;
                            // An empty main group maps to the ungrouped entry. The subgroup under
                            // the found main group is used when present, otherwise the main group.
                            // When the main group is not found, the first STOK_GRUP row is used.
                            if (AnaGrup.Trim() == "") AnaGrup = "Norsatia Grupsuz";
                            if (AnaGrup.Trim() != "") Ozeligrup = DataLayer.IdBulDataTable(TBGrup, "AD='" + AnaGrup.Trim() + "' AND USTID=0");
                            if (Ozeligrup > 0 & AltGrup.Trim() != "") {
                                if (AltGrup.Trim() != "") Altobjegrup = DataLayer.IdBulDataTable(TBGrup, "AD='" + AltGrup.Trim() + "' AND USTID=" + Ozeligrup.ToString());
                                if (Altobjegrup > 0) {
                                    __grupId = Altobjegrup;
                                }
                                else {
                                    __grupId = Ozeligrup;
                                }
                            }
                            else if (Ozeligrup > 0 & AltGrup.Trim() == "") {
                                __grupId = Ozeligrup;
                            }
                            else if (Ozeligrup == 0 | Ozeligrup == -1) {
                                if (!long.TryParse(TBGrup.Rows[0]["ID"].ToString(), out __grupId)) {
                                    __grupId = 0;
                                }
                            }
                        }
                        if (cStokDepartmanGruba.Checked) {
                            // Department mode uses the department's top-level group, then a group
                            // named GENEL, and then the first STOK_GRUP row.
                            __grupId = DataLayer.IdBulDataTable(TBGrup, "AD='" + __departman.Trim() + "' AND USTID=0");
                            if (__grupId == -1) __grupId = DataLayer.IdBulDataTable(TBGrup, "AD='GENEL' AND USTID=0");
                            if (__grupId == -1) __grupId = long.Parse(TBGrup.Rows[0]["ID"].ToString());
                        }
                        long RStokCinsi = StokCinsiBul(__stokCinsi);
                        // The tax is found by the department name. When none matches, a tax named
                        // after the card's own rates is created.
                        long RVergiId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE UPPER(AD)='" + __departman + "'", -1, ErpProgram.dbInfo);
                        if (RVergiId == -1) {
                            StokVergi KSV = new StokVergi();
                            RVergiId = KSV.StokVergiEkle("Vergi Oran T %" + Toptanvergi.ToString() + ", P % " + Parekendevergi.ToString(), Parekendevergi, Toptanvergi, 0, 1);
                        }
                        long RMarkaId = 0;
                        if (__marka.Trim() != "") {
                            StokMarka SMarka = new StokMarka();
                            // A brand is created or reused only when the card has a brand text.
                            // Otherwise 0 is written.
                            RMarkaId = SMarka.StokMarkaEkle(__marka.Trim());
                        }
                        bool _seriTakibi;

                        if (SeriTakibi == "VAR")
                            _seriTakibi = true;
                        else
                            _seriTakibi = false;
                        // Serial tracking is set only when the source says VAR and the serial
                        // option is checked.
                        if (!cSeriNoAktarma.Checked) { _seriTakibi = false; }
                        // Each special-code text is turned into its ID for the matching code
                        // column.
                        long __c1 = SOK.StokOzelKodId(OzelKod1, "STOK_OZEL_KOD_1");
                        long __c2 = SOK.StokOzelKodId(OzelKod2, "STOK_OZEL_KOD_2");
                        long __c3 = SOK.StokOzelKodId(OzelKod3, "STOK_OZEL_KOD_3");
                        long __c4 = SOK.StokOzelKodId(OzelKod4, "STOK_OZEL_KOD_4");
                        long __c5 = SOK.StokOzelKodId(OzelKod5, "STOK_OZEL_KOD_5");
                        // The second special code is treated as a country. It is looked up in ULKE
                        // by name, and otherwise inserted with its first three characters as the
                        // code, for example "Türkiye" giving "Tür". ULKE stays NULL when the text
                        // is empty.
                        string __ulkeKey = "NULL";
                        if (!OzelKod2.Trim().Equals("")) {
                            long __ulkeId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ULKE WHERE UPPER(AD)='" + OzelKod2.ToUpper().Trim() + "'", 0, ErpProgram.dbInfo);
                            if (__ulkeId > 0)
                                __ulkeKey = __ulkeId.ToString("#");
                            else {
                                string __ulkeKod = "";
                                if (OzelKod2.Trim().Length > 2)
                                    __ulkeKod = OzelKod2.Substring(0, 3);
                                else
                                    __ulkeKod = OzelKod2;
                                if (DataLayer.SQLCalistir("INSERT INTO ULKE (ID,KOD,AD) SELECT NEXT VALUE FOR ID,'" + __ulkeKod + "','" + OzelKod2 + "' FROM FIRMASABITLERI", ErpProgram.dbInfo))
                                    __ulkeKey = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ULKE WHERE UPPER(AD)='" + OzelKod2.ToUpper().Trim() + "'", 0, ErpProgram.dbInfo).ToString("#");
                            }
                        }
                        string __sql = "INSERT INTO STOK ([ID],[KOD],[STOK_GRUP],[AD],[STOK_CINSI],[STOK_VERGI],[KARMARJI],[OTV_ORAN],[OTV_TUTAR],[TEVKIF],[ISKONTO],[ISKONTO_TUTAR],[PRIM],[PUAN],[PUAN_YUZDE],[RAF_OMRU],[GARANTI_SURESI],[SERINO_ZORUNLU],[SON_ALIS_FIYAT],[SON_ALIS_TARIHI],[YAZICI],[YAZICI_2],[YAZICI_3],[AKTIF],[KISAYOL],[WEBDEYAYINLANIRMI],[STOK_MARKA],[STOK_OTV_LISTE],[STOK_TEVKIF_LESTE],[unboundWECART_ID],[SIRA],[PROMASYON_DISI],[STOK_BEDEN_GRUBU],[PISIRME_SURESI],[KALORI],[SON_DOVIZ_FIYAT],[SON_DOVIZ],[SON_KUR],[POSTA_TUTAR_SUREDEN_HESAPLANIR],[PARTINO_ZORUNLU],[MARS],[RESIM_POSTA_GOZUKURMU],[RENK],[FRANCHISEE_KULLANIR],[ISKONTO_ALIS],[CARI],[STOK_OZEL_KOD_1],[STOK_OZEL_KOD_2],[STOK_OZEL_KOD_3],[STOK_OZEL_KOD_4],[STOK_OZEL_KOD_5],[STOK_OZEL_KOD_6],[STOK_OZEL_KOD_7],[STOK_OZEL_KOD_8],[STOK_OZEL_KOD_9],[IKRAM_EDILEMEZ],[SICAK_ALIS_URUNU],[GARSONIYE],ULKE) VALUES ";
                        // The text fields are concatenated into the statement. SQLBit turns the
                        // serial flag into 1 or 0.
                        __sql = __sql + " (" + RStokId.ToString() + ",'" + StokKodu.Trim() + "'," + __grupId.ToString() + ",'" + StokAdi.Trim() + "'," + RStokCinsi.ToString() + "," + RVergiId.ToString() + "," + DataLayer.RakamSQL(KarOrani) + ",0,0,0,'" + __indirim + "',0," + DataLayer.RakamSQL(PrimOrani) + "," + DataLayer.RakamSQL(Puan) + ",0,0,0," + SQLBit(_seriTakibi) + "," + DataLayer.RakamSQL(AlisFiyat) + ",'" + AlisTarih.ToString("yyyy-MM-dd HH:mm:ss") + "',0,0,0,1,1,1," + RMarkaId.ToString() + ",NULL,NULL,0,0,NULL,NULL,NULL,NULL,0,1,0,0,0,0,0,'',NULL,'',0," + __c1.ToString() + "," + __c2.ToString() + "," + __c3.ToString() + "," + __c4.ToString() + "," + __c5.ToString() + ",0,0,0,0,0,0,0," + __ulkeKey + ")";
                        if (DataLayer.SQLCalistir(__sql, ErpProgram.dbInfo)) {
                            // The base unit is found by name. When it is missing, no unit, barcode
                            // or price rows are written and no counter changes for this card.
                            long RStBirim = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE UPPER(AD)='" + StokBirimi.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);
                            //StOK_STOK_BIRİM
                            if (RStBirim > -1) {
                                long RStokStokBirimId = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);

                                decimal Uzunluk;
                                // The source width, length and height fields default to 0 and also
                                // feed the volume below.
                                if (!decimal.TryParse(item["En"].ToString(), out Uzunluk))
                                    Uzunluk = 0;
                                decimal Genislik;
                                if (!decimal.TryParse(item["Boy"].ToString(), out Genislik))
                                    Genislik = 0;
                                decimal Yukseklik;
                                if (!decimal.TryParse(item["Dik"].ToString(), out Yukseklik))
                                    Yukseklik = 0;
                                string Agirlik = item["Ağırlık"].ToString().Trim();
                                decimal Magaza;
                                Magaza = 0;
                                String Birim = "";
                                long ReceteBirimAd = 0;
                                if (!Agirlik.Equals("")) {
                                    // The weight text has the form "unit|amount". GRAM maps to
                                    // Kilo and M.LİTRE to Litre, and the amount is divided by 1000
                                    // unless the whole text is ADET. For example, "Gram|500" gives
                                    // Kilo with a divisor of 0.5.
                                    string[] _ag = Agirlik.Split('|');
                                    Birim = _ag[0].ToString().Trim();
                                    if (Birim.Trim().ToUpper() == "GRAM") Birim = "Kilo";
                                    if (Birim.Trim().ToUpper() == "M.LİTRE") Birim = "Litre";
                                    ReceteBirimAd = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FK_ETIKET_BIRIM_ADI WHERE UPPER(AD)='" + Birim.Trim().ToUpper() + "'", 0, ErpProgram.dbInfo);
                                    if (_ag.Length > 1)
                                        if (!decimal.TryParse(_ag[1].ToString(), out Magaza))
                                            Magaza = 0;
                                    // When the label unit is not found and the amount is above 1,
                                    // label unit 1012 is used.
                                    if (Magaza > 1 && ReceteBirimAd == 0) ReceteBirimAd = 1012;
                                    if (Agirlik.ToUpper() != "ADET" & Magaza != 0) Magaza = Magaza / 1000;
                                }
                                // Volume is the product of the three dimensions. For example, 2 ×
                                // 3 × 4 gives 24.
                                var _m3 = Uzunluk * Genislik * Yukseklik;
                                string __yeniBirim = "INSERT INTO STOK_STOK_BIRIM (ID,STOK,STOK_BIRIM,CARPAN,VARSAYILAN,AGIRLIK,HACIM,EN,BOY,YUKSEKLIK,VARSAYILAN_AMBALAJ,FK_ETIKET_BIRIM_ADI,FK_ETIKET_BOLENI) VALUES ";
                                // The base unit is written with factor 1 and marked as both the
                                // default unit and the default package.
                                __yeniBirim = __yeniBirim + "(" + RStokStokBirimId.ToString() + "," + RStokId.ToString() + "," + RStBirim.ToString() + ",1,1,0," + DataLayer.RakamSQL(_m3) + "," + DataLayer.RakamSQL(Uzunluk) + "," + DataLayer.RakamSQL(Genislik) + "," + DataLayer.RakamSQL(Yukseklik) + ",1," + ReceteBirimAd.ToString() + "," + Magaza.ToString("#0.#0000").Replace(",", ".") + ")";
                                if (DataLayer.SQLCalistir(__yeniBirim, ErpProgram.dbInfo)) {
                                    // A card counts as added only after its base unit is written.
                                    // A card inserted without a unit is not counted.
                                    KayitEklenen++;
                                    //BARKOD
                                    BarkodEkle(ref TBBarkod, StokKodu, RStokStokBirimId, __raf, __teraziNo.ToString("#0"), RStokId);
                                    //FİYATLAR
                                    FiyatEkle(ref TBFiyatlar, StokKodu, RStokStokBirimId);
                                    //İKİNCİ BİRİM VARSA EKLE
                                    if (Birim2 != "") {
                                        // The second unit's factor is read from STOK_BIRIM,
                                        // defaulting to 1, and the row is also marked VARSAYILAN
                                        // 1.
                                        long iBirimId2 = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE UPPER(AD)='" + Birim2.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);
                                        decimal Carpan2 = DataLayer.SQLDecimal("SELECT TOP 1 CARPAN FROM STOK_BIRIM WHERE ID=" + iBirimId2.ToString(), 1, ErpProgram.dbInfo);
                                        long RStokStokBirimId2 = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);
                                        string _yeniBirim2 = "INSERT INTO STOK_STOK_BIRIM (ID,STOK,STOK_BIRIM,CARPAN,VARSAYILAN,AGIRLIK,HACIM,EN,BOY,YUKSEKLIK,VARSAYILAN_AMBALAJ) VALUES ";
                                        _yeniBirim2 = _yeniBirim2 + "(" + RStokStokBirimId2.ToString() + "," + RStokId.ToString() + "," + iBirimId2.ToString() + "," + DataLayer.RakamSQL(Carpan2) + ",1,0,0,0,0,0,0)";
                                        DataLayer.SQLCalistir(_yeniBirim2, ErpProgram.dbInfo);
                                    }
                                    BTX.Text = "Stok Eklendi [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "]\r\n " + StokKodu + "|" + StokAdi;
                                    Application.DoEvents();
                                }
                                else {
                                    KayitHatali++;
                                }
                            }
                        }
                        else {
                            TX.Text += "Stok Eklenemedi .. \r\n" + DataLayer.HataMesaj.ToString();
                        }
                    }
                    else {
                        KayitTekrar++;
                    }
                }
                PBar.Value = 0;
                BTX.Text = "Stok Kartları Aktarıldı..!";
                TX.Text += OzetSkor();
            }
        }
        /// <summary>
        /// FİYAT EKLER
        /// </summary>
        private string FiyatEkle(ref System.Data.DataTable TBFiyat, string StokKodu, long RStokStokBirimId) {
            // For each source price row of the code, makes sure the price name exists and writes a
            // STOK_STOK_BIRIM_FIYAT row when the amount is positive and the unit has no price
            // under that name yet. It returns the new IDs in brackets, for example "[101][102]".
            string _eklenenler = "";

            // The code is matched as a DataTable filter against the preloaded price rows.
            var __fiyatRow = TBFiyat.Select("StokKodu='" + StokKodu + "'");
            if (__fiyatRow.Length > 0) {

                StokFiyatAd SFAD = new StokFiyatAd();
                int kFiyat = 0;
                foreach (System.Data.DataRow itm in __fiyatRow) {
                    string FiyatAdi = itm["Fiyatİsmi"].ToString().Trim();
                    decimal fTutar; if (!decimal.TryParse(itm["Fiyat"].ToString(), out fTutar)) fTutar = 0;
                    string Doviz = itm["ParaBirimiİsmi"].ToString().Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR");
                    long RDoviz = DataLayer.SQLInt64("SELECT TOP 1 ID FROM DOVIZ_AD WHERE AD='" + Doviz + "'", 1, ErpProgram.dbInfo);
                    string FiyatKDV = itm["Kdv"].ToString();
                    bool __dahilMi = false;
                    // Only the text "1" marks a price as VAT-inclusive, and the same raw text is
                    // written to KDV_DAHILMI.
                    if (FiyatKDV == "1") __dahilMi = true;
                    // This price name is renamed before it is saved, matching the rename done when
                    // customer price names are imported.
                    if (FiyatAdi == "SON KULLANICI") FiyatAdi = "Parekende";
                    long __stokFiyatAdId = SFAD.FiyatAdKaydet(FiyatAdi, __dahilMi);
                    long __stokStokBirimFiyatId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM_FIYAT WHERE STOK_STOK_BIRIM=" + RStokStokBirimId.ToString() + " AND STOK_FIYAT_AD=" + __stokFiyatAdId.ToString(), -1, ErpProgram.dbInfo);
                    // The non-short-circuit & evaluates both tests. Zero and negative prices are
                    // never written.
                    if (fTutar > 0 & __stokStokBirimFiyatId == -1) {
                        __stokStokBirimFiyatId = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                        string fs = "INSERT INTO STOK_STOK_BIRIM_FIYAT ([ID],[STOK_STOK_BIRIM],[DOVIZ_AD],[STOK_FIYAT_AD],[FIYAT],[KDV_DAHILMI]) VALUES ";
                        fs = fs + "(" + __stokStokBirimFiyatId.ToString() + "," + RStokStokBirimId.ToString() + "," + RDoviz.ToString() + "," + __stokFiyatAdId.ToString() + "," + DataLayer.RakamSQL(fTutar) + "," + FiyatKDV + ")";
                        if (DataLayer.SQLCalistir(fs, ErpProgram.dbInfo)) {
                            kFiyat++;
                            _eklenenler = _eklenenler + "[" + __stokStokBirimFiyatId.ToString() + "]";
                        }
                    }
                }
                //DEFAULT DUMMY FİYAT EKLENSİN, BOŞ SATIŞ AMBALARI ÇIKMASIN.
                if (kFiyat == 0) {
                    long __stokStokBirimFiyatId2 = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                    long RDoviz2 = 1;
                    long __stokFiyatAdId2 = 1016; 
                    string fs = "INSERT INTO STOK_STOK_BIRIM_FIYAT ([ID],[STOK_STOK_BIRIM],[DOVIZ_AD],[STOK_FIYAT_AD],[FIYAT],[KDV_DAHILMI]) VALUES ";
                    fs = fs + "(" + __stokStokBirimFiyatId2.ToString() + "," + RStokStokBirimId.ToString() + "," + RDoviz2.ToString() + "," + __stokFiyatAdId2.ToString() + ",0,1)";
                    if (DataLayer.SQLCalistir(fs, ErpProgram.dbInfo)) 
                        _eklenenler = "[" + __stokStokBirimFiyatId2.ToString() + "]";
                    
                }
            }
            return _eklenenler;
        }
        /// <summary>
        /// For each source barcode of the stock, picks the stock unit it belongs to and writes a
        /// STOK_BARKOD row when that barcode text is not in the target yet. It returns the written
        /// barcodes in brackets.
        /// </summary>
        private string BarkodEkle(ref System.Data.DataTable TB, string StokKodu, long RStokStokBirim, string Raf, string TeraziSiraNo, long RStokId) {
            //Stok Id Barkodlar tablosunda yoktur
            string _eklenenler = "";
            long _k = 0;
            long _stokStokBirimId = RStokStokBirim;
            var __barkodRow = TB.Select("StokKodu='" + StokKodu + "'");
            if (__barkodRow.Length > 0) {
                StokBarkod SR = new StokBarkod();
                StokStokBirim SSBR = new StokStokBirim(false);
                foreach (System.Data.DataRow itm in __barkodRow) {
                    // Resets to the base unit on every barcode, so a unit chosen for one barcode
                    // does not carry over to the next.
                    RStokStokBirim = _stokStokBirimId;
                    string __barkod = "";
                    if (itm["BagbiBirim"] != System.DBNull.Value && itm["BagbiBirim"].ToString() != "") {
                        __barkod = itm["BagbiBirim"].ToString();
                        // The linked unit has the form "Name-Factor". For example, "Koli-12" gives
                        // unit Koli with factor 12, and the dot in the factor is replaced with
                        // DataLayer.Ondalik before parsing. The factor defaults to 1.
                        string[] __sb = __barkod.Split('-');
                        var __sbAd = __sb[0];
                        decimal __sbCarpan = 1;
                        if (__sb.Length > 1 && !decimal.TryParse(__sb[1].ToString().Replace(".", DataLayer.Ondalik), out __sbCarpan)) __sbCarpan = 1;
                        // Looks for that unit already attached to this stock. When it is not
                        // there, the unit is attached with the parsed factor.
                        RStokStokBirim = DataLayer.SQLInt64("SELECT TOP 1 SSB.ID FROM STOK_STOK_BIRIM SSB INNER JOIN STOK_BIRIM SB ON SB.ID=SSB.STOK_BIRIM WHERE UPPER(SB.AD)='" + __sbAd.ToUpper() + "' AND SSB.STOK='" + RStokId.ToString() + "'", -1, ErpProgram.dbInfo);
                        if (RStokStokBirim == -1) {
                            var __sb2Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE UPPER(AD)='" + __sbAd.ToUpper() + "'", -1, ErpProgram.dbInfo);
                            RStokStokBirim = SSBR.StokStokBirimKaydet(RStokId, __sb2Id, __sbCarpan, false, 0, 0, 0, 0, 0, false, 0, 0);
                        }
                    }
                    string __barkod2 = itm["Barkodu"].ToString().Trim();
                    // The duplicate check covers all stocks. A barcode already used anywhere is
                    // skipped.
                    _k = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD WHERE BARKOD='" + __barkod2 + "'", -1, ErpProgram.dbInfo);
                    if (_k == -1) {
                        long __rafId = 0;
                        // A non-empty shelf text is turned into a barcode group ID.
                        if (Raf != "") __rafId = SR.StokBarkodGrupId(Raf);
                        _k = DataLayer.SQLSequences("STOK_BARKOD", ErpProgram.dbInfo);
                        string _sqlBarkodStr = "INSERT INTO STOK_BARKOD ([ID],[STOK_STOK_BIRIM],[BARKOD],[IC_BARKOD],[STOK_RENK],[STOK_BEDEN],[STOK_DROP],[MIKTAR],[unboundFIS_SEZON],[KISAYOL],[TERAZI_SIRA_NO],[STOK_BARKOD_GRUP],[AKTIF],[AD],[unboundPOS_SIRA]) VALUES ";
                        // The scale sequence number is inserted as given. The caller passes the
                        // fifth special code formatted with "#0".
                        _sqlBarkodStr = _sqlBarkodStr + "(" + _k.ToString() + "," + RStokStokBirim.ToString() + ",'" + __barkod2 + "','',0,0,0,0,NULL,1," + TeraziSiraNo + "," + __rafId.ToString() + ",1,'',1)";
                        if (DataLayer.SQLCalistir(_sqlBarkodStr, ErpProgram.dbInfo)) {
                            _eklenenler = _eklenenler + "[" + __barkod2 + "]";
                        }
                    }
                }
            }
            return _eklenenler;
        }
        /// <summary>
        /// Maps the source stock kind name to a numeric kind ID, and any unknown or empty name
        /// gives 1. For example, "Hizmet" gives 4, while "Ara Mamül", "Yarı Mamul" and "Yan Mamül"
        /// all give 3.
        /// </summary>
        private long StokCinsiBul(string Cinsi) {
            if (Cinsi == "Ticari Mal") {
                return 1;
            }
            else if (Cinsi == "İlk Madde") {
                return 8;
            }
            else if (Cinsi == "Ara Mamül") {
                return 3;
            }
            else if (Cinsi == "Yarı Mamul") {
                return 3;
            }
            else if (Cinsi == "Mamül") {
                return 2;
            }
            else if (Cinsi == "Yan Mamül") {
                return 3;
            }
            else if (Cinsi == "İşletme Malzemesi") {
                return 1;
            }
            else if (Cinsi == "Tüketim Malzemesi") {
                return 1;
            }
            else if (Cinsi == "Yedek Madde") {
                return 1;
            }
            else if (Cinsi == "Hizmet") {
                return 4;
            }
            else if (Cinsi == "Karkas") {
                return 6;
            }
            else if (Cinsi == "Promasyon") {
                return 1;
            }
            else if (Cinsi == "Karma Koli") {
                return 7;
            }
            else if (Cinsi == "Hal Ürünü") {
                return 1;
            }
            else if (Cinsi == "Asorti") {
                return 5;
            }
            else if (Cinsi == "Depozito") {
                return 1;
            }
            else {
                return 1;
            }
        }
        /// <summary>
        /// Imports customer groups and price names, then customer cards, then customer addresses in
        /// the same step. Scores are reset between cards and addresses so each part gets its own
        /// summary.
        /// </summary>
        private void Aktar_CariKart() {
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            System.Data.DataTable TBCariGrp = new System.Data.DataTable();

            DataLayer.TabloDoldur(ref TBCariGrp, "SELECT * FROM E_CariGurup", Veritabani);
            if (TBCariGrp != null && TBCariGrp.Rows.Count > 0) {
                CariGrup CG = new CariGrup();
                foreach (System.Data.DataRow item in TBCariGrp.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    string CariAdi = item["Adi"].ToString();
                    // Any non-negative result from CariGrupKaydet is logged as added.
                    if (CG.CariGrupKaydet(CariAdi, 0, "", 0, 0, 0, 0, true, 7, false, false, false, false, false, false, false, true, true, false, 0, 0, 0, 0, 0) > -1) {
                        TX.Text += "Cari Grup Eklendi [" + CariAdi + "]\r\n";
                        BTX.Text = "Cari Grup Aktarılıyor \r\n Eklenen : " + CariAdi;
                    }
                }
            }
            else {
                TX.Text += "E_CariGrup tablosu bulunamadı veya Boş \r\n";
            }
            if (TBCariGrp == null) TBCariGrp = new System.Data.DataTable();
            TBCariGrp.Clear();
            TBCariGrp.Reset();
            // Refreshed so new customers can be matched to groups by name.
            DataLayer.TabloDoldur(ref TBCariGrp, "SELECT * FROM CARI_GRUP", ErpProgram.dbInfo);

            System.Data.DataTable TBFiyat = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBFiyat, "SELECT * FROM E_FiyatKodlari", Veritabani);
            if (TBFiyat != null && TBFiyat.Rows.Count > 0) {
                foreach (System.Data.DataRow item in TBFiyat.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;
                    StokFiyatAd SFAD = new StokFiyatAd();
                    // The same price-name rename is applied here as in FiyatEkle.
                    string FiyatAdi = item["Adi"].ToString().Replace("SON KULLANICI", "Parekende");
                    if (SFAD.FiyatAdKaydet(FiyatAdi, true) > -1) {
                        TX.Text += "Fiyat Eklendi [" + item["Adi"].ToString() + "]\r\n";
                        BTX.Text = "Fiyat Adları Aktarılıyor \r\n Eklenen : " + item["Adi"].ToString();
                    }
                    Application.DoEvents();
                }
            }
            else {
                TX.Text += "E_FiyatKodlari tablosu bulunamadı veya Boş \r\n";
            }
            TBFiyat.Clear();
            TBFiyat.Reset();
            // Refreshed so customers can be matched to price names.
            DataLayer.TabloDoldur(ref TBFiyat, "SELECT * FROM STOK_FIYAT_AD", ErpProgram.dbInfo);

            System.Data.DataTable TBCari = new System.Data.DataTable();
            // Snapshot of the existing customer codes, used to skip cards that are already
            // present.
            DataLayer.TabloDoldur(ref TBCari, "SELECT ID,KOD FROM CARI", ErpProgram.dbInfo);
            System.Data.DataTable TBDoviz = new System.Data.DataTable();
            System.Data.DataTable TBDovizKur = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBDoviz, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            DataLayer.TabloDoldur(ref TBDovizKur, "SELECT * FROM DOVIZ_KUR_SECIMI", ErpProgram.dbInfo);

            System.Data.DataTable TBInfo = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBInfo, "SELECT * FROM E_CariKart", Veritabani);

            if (TBInfo != null && TBInfo.Rows.Count > 0) {
                KayitToplam = TBInfo.Rows.Count;
                PBar.Minimum = 0;
                PBar.Maximum = TBInfo.Rows.Count;
                PBar.Value = 0;
                foreach (System.Data.DataRow Row in TBInfo.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    string _cariKodu = Row["CariKodu"].ToString();
                    string _cariAdi = Row["CariAdi"].ToString();
                    string __cariGrupKodu = Row["GrupKodu"].ToString();
                    string __paraBirimi = Row["DovizCinsi"].ToString();
                    string __vergiDairesi = Row["VergiDairesi"].ToString();
                    string __vergiNo = Row["VergiNumarası"].ToString();
                    string __webAdres = Row["WebAdresi"].ToString();
                    string __eposta = Row["EMail"].ToString();
                    string __iskonto = CariIskontoGetir(Row);
                    // DataLayer.RakamSQL with a "0" default turns empty or invalid numeric text
                    // into a SQL number.
                    string __vadeGun = DataLayer.RakamSQL(Row["CariVadesi"].ToString().Trim(), "0");
                    string __gecikme = DataLayer.RakamSQL(Row["VadeFarkıOranı"].ToString().Trim(), "0");
                    string __fiyatAd = Row["FiyatKodu"].ToString().Replace("SON KULLANICI", "Parekende");
                    string __kurKodu = Row["KurFesaplamaKodu"].ToString();
                    string __kartNumarasi = Row["KartNumarasi"].ToString();
                    string __takipSekli = Row["CariTakipSekli"].ToString();
                    string __riskLimiti = DataLayer.RakamSQL(Row["RiskLimiti"].ToString(), "0");
                    string __taksitGun = DataLayer.RakamSQL(Row["TaksitOdemeGunu"].ToString(), "0");
                    string _ozelkod1 = Row["C_Ozel1"].ToString();
                    string _ozelkod2 = Row["C_Ozel2"].ToString();
                    string _ozelkod3 = Row["C_Ozel3"].ToString();
                    string _ozelkod4 = Row["C_Ozel4"].ToString();
                    string _ozelkod5 = Row["C_Ozel5"].ToString();
                    string __cariEkAdi = Row["EkAdi"].ToString();
                    string __plasyiyerKodu = Row["PlasiyerKodu"].ToString();

                    // Quotes in the code are doubled before it goes into the filter text.
                    long _cariId = DataLayer.IdBulDataTable(TBCari, "KOD", "'" + _cariKodu.Trim().Replace("'", "''") + "'");
                    if (_cariId > -1) {
                        KayitTekrar++;
                        BTX.Text = "Cari Kart Bulundu [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "] \r\n Bulunan : " + _cariAdi;
                        Application.DoEvents();
                    }
                    else {
                        _cariId = DataLayer.SQLSequences("CARI", ErpProgram.dbInfo);

                        //GRUP
                        long __grupId = DataLayer.IdBulDataTable(TBCariGrp, "AD", "'" + __cariGrupKodu + "'");
                        //DOVİZ
                        long __dovizId = DataLayer.IdBulDataTable(TBDoviz, "AD", "'" + __paraBirimi.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'");
                        //KUR
                        long __kurId = DataLayer.IdBulDataTable(TBDovizKur, "AD", "'" + __kurKodu.Replace("Satis", "Satış").Replace("Alis", "Alış") + "'");
                        //FİYAT
                        long __fiyatId = DataLayer.IdBulDataTable(TBFiyat, "AD", "'" + __fiyatAd + "'");
                        // A price name that is not found falls back to
                        // ErpProgram.VarsayilanFiyatId.
                        if (__fiyatId <= 0) __fiyatId = ErpProgram.VarsayilanFiyatId;
                        //TAHSİLAT Para Br
                        long __dovizId2 = DataLayer.IdBulDataTable(TBDoviz, "AD", "'" + __takipSekli.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'");
                        //Plasiyer Agent
                        long __tahCariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD=@KOD AND KOD<>''", 0, ErpProgram.dbInfo, new SqlParameter("@KOD", __plasyiyerKodu));

                        string __eTcKn = "";
                        // An 11-digit tax number is moved to the identity-number field, and the
                        // tax number is cleared.
                        if (__vergiNo.Length == 11) {
                            __eTcKn = __vergiNo;
                            __vergiNo = "";
                        }
                        // A customer whose group is not found gets the first CARI_GRUP row.
                        if (__grupId <= 0) __grupId = long.Parse(TBCariGrp.Rows[0]["ID"].ToString());
                        if (__dovizId <= 0) __dovizId = 1;
                        if (__dovizId2 <= 0) __dovizId2 = 1;
                        if (__kurId <= 0) __kurId = 2;
                        CariOzelKod COZK = new CariOzelKod();
                        long iCOZdKodu1 = COZK.CariOzelKodId(_ozelkod1, "CARI_OZEL_KOD_1");
                        long iCOZdKodu2 = COZK.CariOzelKodId(_ozelkod2, "CARI_OZEL_KOD_2");
                        long iCOZdKodu3 = COZK.CariOzelKodId(_ozelkod3, "CARI_OZEL_KOD_3");
                        long iCOZdKodu4 = COZK.CariOzelKodId(_ozelkod4, "CARI_OZEL_KOD_4");
                        long iCOZdKodu5 = COZK.CariOzelKodId(_ozelkod5, "CARI_OZEL_KOD_5");
                        // Special codes that are not found are written as 0 instead of -1.
                        if (iCOZdKodu1 == -1) iCOZdKodu1 = 0;
                        if (iCOZdKodu2 == -1) iCOZdKodu2 = 0;
                        if (iCOZdKodu3 == -1) iCOZdKodu3 = 0;
                        if (iCOZdKodu4 == -1) iCOZdKodu4 = 0;
                        if (iCOZdKodu5 == -1) iCOZdKodu5 = 0;
                        string __sql = "INSERT INTO CARI ([ID],[CARI_TUR],[KOD],[AD],[CARI_GRUP],[USTID],[ISKONTO],[VADE],[VADE_SECENEKLERI],[VADE_FARKI],[RISK],[RISK_DAVRANISI],[STOK_FIYAT_AD],[VERGI_NUMARASI],[KIMLIK_NO],[VERGI_DAIRESI],[WEB],[EMAIL],[ALIS_YAPILIR],[SATIS_YAPILIR],[ODEME_YAPILIR],[IADE_ALINIR],[IADE_VERILIR],[SIPARIS_ZORUNLU],[DOVIZ_AD],[CARI_TAKIP_SEKLI],[TAKSIT_GUNU],[TAKSIT_KESIM_GUNU],[TAKSIT_SAYISI],[AKTIF],[TICARI_SICILNO],[MERSIS_NO],[unboundWECART_ID],[AYLIK_SATIS_LIMITI],[GUNLUK_SATIS_LIMITI],[TARIH],[TEMSILCI],[POS_EKRANIDA_GOZUKUR],[FRANCHISEE_MERKEZ],[FRANCHISEE_CARI],[FRANCHISEE_SATIS_FIYATI],[FRANCHISEE_PAKET_SATIS_FIYATI],[FRANCHISEE_SIPARIS_LOASYONU],[TAHSILAT_CARISI],[ISKONTO_ALIS],[AIDAT],[E_FATURA_TIPI],[EK_AD],[VERGI_MUAFIYETI],[TEVKIF],[CARI_OZEL_KOD_1],[CARI_OZEL_KOD_2],[CARI_OZEL_KOD_3],[CARI_OZEL_KOD_4],[CARI_OZEL_KOD_5],[NAKLIYE_ODEME_TIPI],[URUN_PROMASYONUNDAN_YARALANIR],[TOPLAM_PROMASYONLARINDAN_YARALANIR],[DOVIZ_KUR_SECIMI],[TAKSITLI_SATIS_CARISI],[MAX_TAKSIT_SAYISI],[PESINAT_YUZDESI])";
                        // Text fields go in as SqlParameters, while numeric and ID fields are
                        // concatenated into the statement.
                        __sql = __sql + " VALUES (" + _cariId.ToString() + ",1,@KOD,@AD," + __grupId.ToString() + ",0,@ISKONTO," + __vadeGun + ",17," + __gecikme + "," + __riskLimiti + ",3," + __fiyatId.ToString() + ",@VERGI_NUMARASI,@KIMLIK_NO,@VERGI_DAIRESI,@WEB,@EMAIL,1,1,1,1,1,0," + __dovizId.ToString() + "," + __dovizId2.ToString() + "," + __taksitGun + ",0,0,1,'','',null,0,0,GETDATE()," + __tahCariId.ToString() + ",1,0,0,0,0,75919,0,'',0,1,@EK_AD,0,0," + iCOZdKodu1.ToString() + "," + iCOZdKodu2.ToString() + "," + iCOZdKodu3.ToString() + "," + iCOZdKodu4.ToString() + "," + iCOZdKodu5.ToString() + ",0,0,0," + __kurId.ToString() + ",0,0,10)";
                        if (DataLayer.SQLCalistir(__sql, ErpProgram.dbInfo, new SqlParameter("@KOD", _cariKodu.Trim()), new SqlParameter("@AD", _cariAdi.Trim()), new SqlParameter("@ISKONTO", __iskonto),
                                new SqlParameter("@VERGI_NUMARASI", __vergiNo.Trim()), new SqlParameter("@KIMLIK_NO", __eTcKn.Trim()), new SqlParameter("@VERGI_DAIRESI", __vergiDairesi.Trim()),
                                new SqlParameter("@WEB", __webAdres), new SqlParameter("@EMAIL", __eposta), new SqlParameter("@EK_AD", __cariEkAdi))) {
                            KayitEklenen++;
                            //PERAKENDE KART İSE YAZ
                            if (__kartNumarasi != "" & __kartNumarasi != ";") {
                                long _pkartId = DataLayer.SQLSequences("CARI_PERAKENDE", ErpProgram.dbInfo);
                                DataLayer.SQLCalistir("INSERT INTO CARI_PERAKENDE (ID,CARI,KARTNO) VALUES (" + _pkartId.ToString() + "," + _cariId.ToString() + ",'" + __kartNumarasi.Replace(";","") + "')", ErpProgram.dbInfo);
                            }
                            BTX.Text = "Cari Kart Eklendi [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "] \r\n Eklenen : " + _cariAdi;
                            Application.DoEvents();
                        }
                        else {
                            KayitHatali++;
                        }
                    }
                }
                PBar.Value = 0;
                BTX.Text = "Cari Kartlar Aktarıldı..!";
                TX.Text += OzetSkor();
            }
            else {
                TX.Text += "E_CariCari tablosu bulunamadı veya Boş \r\n";
            }
            // A second stop check before addresses, so a stop given during the card loop also
            // skips the address part.
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;
            SkorReset();
            TBCari.Reset();
            TX.Text += "Cari Adresler Aktarılıyor \r\n";
            System.Data.DataTable TBAdres = new System.Data.DataTable();
            // The LEFT JOIN starts from the customers. A customer without addresses still yields
            // one row with empty fields, which the placeholder option can turn into an address.
            DataLayer.TabloDoldur(ref TBAdres, "SELECT A.id, A.CariYetkili, A.Adresno, A.Adres, A.PostaKodu, A.İl, A.İlçe, A.Ülke, A.Telfonlar, A.Faxlar, A.Yön, A.Uzaklık,"
                    + " A.IslemMerkezi, A.SubeAdi, A.Bolge, A.KargoFirmasi, A.Kargoodemesi, A.L, A.E, A.zg, A.zs, C.CariKodu"
                    + " FROM E_Carikart AS C LEFT JOIN"
                    + " E_Adresler AS A ON A.CariKodu = C.CariKodu", Veritabani);


            // Re-reads all customers, including those just inserted, so their addresses can be
            // attached.
            DataLayer.TabloDoldur(ref TBCari, "SELECT * FROM CARI", ErpProgram.dbInfo);
            System.Data.DataTable TBAdresler = new System.Data.DataTable();
            TBAdresler = TBAdres;

            // Company-wide default province and district, used when IlIlceBul finds nothing.
            long VarsayilanIlIlce = DataLayer.SQLInt64("SELECT TOP 1 ILILCE FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
            // Remembers the last customer that got an address. Only the first inserted address of
            // a run of consecutive rows for one customer is marked default, so a customer's rows
            // need to come one after another.
            long __onceki = 0;
            if (TBAdresler != null && TBAdresler.Rows.Count > 0) {
                KayitToplam = TBAdresler.Rows.Count;
                PBar.Minimum = 0;
                PBar.Maximum = TBAdresler.Rows.Count;
                PBar.Value = 0;
                foreach (System.Data.DataRow dr in TBAdresler.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    string __cariKodu = dr["CariKodu"].ToString();
                    string __adresNo = dr["Adresno"].ToString();
                    string __adres = dr["Adres"].ToString();
                    string __postaKodu = dr["PostaKodu"].ToString();
                    string __Sehir = dr["İl"].ToString();
                    string __Ilce = dr["İlçe"].ToString();
                    string __ulke = dr["Ülke"].ToString();
                    string __telefonlar = dr["Telfonlar"].ToString();
                    string __fax = dr["Faxlar"].ToString();
                    string __gunAd = dr["zg"].ToString();
                    string __alias = "İş";
                    string __varsayilan = "0";
                    long __cariId2 = DataLayer.IdBulDataTable(TBCari, "KOD", "'" + __cariKodu.Trim() + "'");
                    if (__cariId2 > -1) {
                        // Empty addresses are skipped unless the placeholder option is checked.
                        if (__adres == "" && cVarsayinAdres.Checked) __adres = "Adres Giriniz";
                        // The duplicate check is the customer plus the address text compared in
                        // upper case.
                        long __cariAdresId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI_ADRES WHERE CARI=" + __cariId2.ToString() + " AND UPPER(ADRES)='" + __adres.Trim().ToUpper() + "'", -1, ErpProgram.dbInfo);
                        if (__cariAdresId == -1 && __adres != "") {
                            __cariAdresId = DataLayer.SQLSequences("CARI_ADRES", ErpProgram.dbInfo);
                            int __gun = GunNoBul(__gunAd);
                            long _RIlIlce = IlIlceBul(__Sehir, __Ilce);
                            if (_RIlIlce <= 0) _RIlIlce = VarsayilanIlIlce;
                            long _ReklenenUlke = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ULKE WHERE AD='" + __ulke.ToUpper().Trim() + "'", 0, ErpProgram.dbInfo);
                            string _telefonFormat = DataLayer.TelFormat(__telefonlar);
                            string _faxformat = DataLayer.TelFormat(__fax);
                            if (__cariId2 != __onceki) __varsayilan = "1";
                            // The address name defaults to İş. If the number is the customer's
                            // invoice address it becomes Fatura Adresi, and if it is also the
                            // shipping address, Sevk Adresi wins.
                            if (DataLayer.SQLInt64("SELECT TOP 1 1 FROM E_Carikart WHERE CariKodu='" + __cariKodu + "' AND FaturaAdresNo='" + __adresNo + "'", -1, Veritabani) > 0) __alias = "Fatura Adresi";
                            if (DataLayer.SQLInt64("SELECT TOP 1 1 FROM E_Carikart WHERE CariKodu='" + __cariKodu + "' AND SevkAdresNo='" + __adresNo + "'", -1, Veritabani) > 0) __alias = "Sevk Adresi";

                            string __sql = " INSERT INTO CARI_ADRES ([ID],[CARI],[AD],[ADRES],[ILILCE],[POSTA_KODU],[YETKILI],[ENLEM],[BOYLAM],[GUN],[TELEFON],[TELEFON_CEP],[VARSAYILAN],[ALIAS],[FAX],[EMAIL],[ULKE],[ACIKLAMA]) VALUES ";
                            // Quotes in the address are doubled. The source address number is kept
                            // in ACIKLAMA.
                            __sql = __sql + "(" + __cariAdresId.ToString() + "," + __cariId2.ToString() + ",'" + __alias + "','" + __adres.Replace("'","''") + "'," + _RIlIlce.ToString() + ",'" + __postaKodu + "','','',''," + __gun.ToString() + ",'" + _telefonFormat + "',''," + __varsayilan + ",'','" + _faxformat + "',NULL," + _ReklenenUlke.ToString() + ",'" + __adresNo + "')";
                            if (DataLayer.SQLCalistir(__sql, ErpProgram.dbInfo)) {
                                KayitEklenen++;
                                __onceki = __cariId2;
                                BTX.Text = "Cari Adres Eklendi [" + PBar.Maximum.ToString() + " > " + PBar.Value.ToString() + "] \r\n Eklenen : " + __cariKodu;
                                Application.DoEvents();
                            }
                            else {
                                KayitHatali++;
                            }
                        }
                        else {
                            KayitTekrar++;
                            Application.DoEvents();
                        }
                    }
                }
                PBar.Value = 0;
                BTX.Text = "Cari Adresler Aktarıldı..!";
                TX.Text += OzetSkor();
            }
            else {
                TX.Text += "E_Adresler tablosu bulunamadı veya Boş \r\n";
            }
        }
        /// <summary>
        /// Creates a FINANS header with the first location, cash box and project found and a fixed
        /// document number, and returns its ID. It returns 0 when the insert fails, which makes the
        /// lazy checks in the callers try again on the next row.
        /// </summary>
        public long FinansIdBul() {
            long __finansId = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long __lokasyonId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0, ErpProgram.dbInfo);
            long __kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0, ErpProgram.dbInfo);
            string __projeId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0, ErpProgram.dbInfo).ToString();
            if (DataLayer.SQLCalistir("INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) " +
                                        "VALUES (" + __finansId.ToString() + "," + __projeId + "," + __lokasyonId.ToString() + "," + __kasaId.ToString() + ",'CA00000001',GETDATE(),GETDATE(),0,0,0)", ErpProgram.dbInfo)) return __finansId;
            return 0; ;
        }
        /// <summary>
        /// CARİ BAKİYELER
        /// </summary>
        private void Aktar_CariBakiye() {
            // The instalment option is read once, before the stop check, and applies to every row.
            bool _taksitle = cTaksitliBakiye.Checked;
            if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

            // The currency table is reloaded whenever the field is not null, even when other steps
            // already filled it.
            if (tbDoviz != null) {
                DataLayer.TabloDoldur(ref tbDoviz, "SELECT * FROM DOVIZ_AD", ErpProgram.dbInfo);
            }
            System.Data.DataTable TBC = new System.Data.DataTable();
            // Only source rows with a non-zero balance are read.
            DataLayer.TabloDoldur(ref TBC, "SELECT * FROM CariBakiyesi WHERE Bakiye<>0", Veritabani);
            long RKasaDevir = DataLayer.SQLInt64("SELECT TOP 1 DEVIR_MASRAF_KARTI FROM FIRMASABITLERI", -1, ErpProgram.dbInfo);
            long TBBakiyeFinansId = 0;
            // The header is created at once, even when the source returns no rows.
            if (TBBakiyeFinansId == 0) TBBakiyeFinansId = FinansIdBul();
           
            if (TBC != null && TBC.Rows.Count > 0) {
                KayitToplam = TBC.Rows.Count;
                PBar.Minimum = 0;
                PBar.Maximum = TBC.Rows.Count;
                PBar.Value = 0;
                foreach (System.Data.DataRow row in TBC.Rows) {
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref BTX)) return;

                    PBar.Value++;
                    Application.DoEvents();
                    string CariKodu = row["CariKodu"].ToString();
                    long __RCariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD='" + CariKodu.Trim() + "'", -1, ErpProgram.dbInfo);
                    if (__RCariId == -1) { //Böyle bir cari kodu yoksa geç
                        KayitHatali++;
                    }
                    else {

                        string CariAdi = row["CariAdi"].ToString();
                        string __kurKodu = row["DovizCinsi"].ToString();
                        // Unknown currencies and IDs below 1 become 1.
                        long RDoviz = DataLayer.IdBulDataTable(tbDoviz, "AD='" + __kurKodu.Replace("TL", "TRY").Replace("$", "USD").Replace("€", "EUR") + "'"); if (RDoviz < 1) RDoviz = 1;
                        decimal Doviz_Kur = 1;
                        if (RDoviz > 1) Doviz_Kur = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + RDoviz.ToString() + "'", 1, ErpProgram.dbInfo);
                        // A balance that does not parse is logged and counted as failed, and
                        // nothing is written for it.
                        decimal Bakiye; if (!decimal.TryParse(row["Bakiye"].ToString(), out Bakiye)) { TX.Text += "Bakiye Değeri Problemli, Cari : " + CariKodu + " | " + CariAdi; KayitHatali++; }
                        else
                        if (Bakiye != 0) {
                            string __kasaDevirTuru = "";
                            // A positive balance uses type 62, a negative one 63.
                            if (Bakiye > 0) { __kasaDevirTuru = "62"; } else __kasaDevirTuru = "63";
                            // The description holds the code and the raw balance text and serves
                            // as the duplicate key, as with bank balances.
                            string Aciklama = "Norsatia > " + CariKodu + " > " + row["Bakiye"].ToString();
                            long iFinansDetayId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM FINANS_DETAY WHERE (KART_BORCLU=" + __RCariId.ToString() + " OR KART_ALACAKLI=" + __RCariId.ToString() + ") AND FINANS_ISLEM_TURU=" + __kasaDevirTuru + " AND ACIKLAMA='" + Aciklama + "'", -1, ErpProgram.dbInfo);
                            // When the line already exists, instalments are still written for it
                            // when the option is on, using the current step's header ID.
                            if (iFinansDetayId > -1) {
                                KayitTekrar++;
                                BTX.Text = "Bakiye Aktarılıyor [" + PBar.Value.ToString() + " > " + PBar.Maximum.ToString() + "] \r\n Cari Kod : " + CariKodu + " , Bakiye : " + Bakiye.ToString();
                                if (_taksitle)
                                    Aktar_CariTaksit(CariKodu, __RCariId, TBBakiyeFinansId, iFinansDetayId);
                            }
                            else {
                                string __kasaBorclu = "0";
                                string __kasaAlacakli = "0";
                                // A positive balance makes the customer the borrower against the
                                // carry-over card. A negative balance makes the customer the
                                // creditor.
                                if (Bakiye > 0) {
                                    __kasaBorclu = __RCariId.ToString();
                                    __kasaAlacakli = RKasaDevir.ToString();
                                }
                                if (Bakiye < 0) {
                                    __kasaAlacakli = __RCariId.ToString();
                                    __kasaBorclu = RKasaDevir.ToString();
                                }
                                iFinansDetayId = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                string __cariGirisi = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                                // Same fixed-decimal formatting and positive amount as the bank
                                // balances, with the sign carried by side and type.
                                __cariGirisi = __cariGirisi + iFinansDetayId.ToString() + "," + TBBakiyeFinansId.ToString() + "," + __kasaDevirTuru + "," + RDoviz.ToString() + "," + Doviz_Kur.ToString("#0.#00000").Replace(",", ".") + "," + __kasaBorclu + "," + __kasaAlacakli + "," + Math.Abs(Bakiye).ToString("#0.#00000").Replace(",", ".").Replace("-", "") + ",0,0,0,CAST(GETDATE() AS DATE),0,'" + Aciklama + "',0,GETDATE(),0)";
                                if (DataLayer.SQLCalistir(__cariGirisi, ErpProgram.dbInfo)) {
                                    KayitEklenen++;
                                    BTX.Text = "Bakiye Aktarılıyor [" + PBar.Value.ToString() + " > " + PBar.Maximum.ToString() + "] \r\n Cari Kod : " + CariKodu + " , Bakiye : " + Bakiye.ToString();
                                    if (_taksitle)
                                        Aktar_CariTaksit(CariKodu, __RCariId, TBBakiyeFinansId, iFinansDetayId);
                                }
                                else {
                                    KayitHatali++;
                                }
                            }
                        }
                    }
                }
                PBar.Value = 0;
                BTX.Text = "Bakiyeler Aktarıldı.";
                TX.Text += OzetSkor();
            }
            else {
                TX.Text += "CariBakiyesi View bulunamadı veya Boş \r\n";
            }
        }
        /// <summary>
        /// Finds the unpaid part of each source instalment due date. Debts are summed per date, and
        /// the running total of paid amount minus cumulative debt gives K, with dates where K is
        /// negative left unpaid. For example, debts of 100, 100 and 100 with 150 paid give K values
        /// of 50, -50 and -150, so the second date owes 50 and the third 100. One TAKSIT row is
        /// written per unpaid date.
        /// </summary>
        private void Aktar_CariTaksit(string cariKod, long RCariId, long FinansId, long FinansDetayId) {
            string CarileTahsilatSipSan = "With Borclar as (Select VadeTarihi,Sum(Borç) Borc,Max(id) id FROM E_Taksitler Where KartKodu='" + cariKod + "' And Borç>0 Group By VadeTarihi)";
            CarileTahsilatSipSan = CarileTahsilatSipSan + ", Alacaklar As(Select COALESCE(Sum(Alacak),0) Alacak FROM E_Taksitler Where KartKodu = '" + cariKod + "' And Alacak > 0)";
            // Z is the unpaid part of one date, capped at that date's own debt.
            CarileTahsilatSipSan += "SELECT L.*,CASE WHEN ABS(L.K) < L.Borc THEN ABS(L.K) ELSE L.Borc END Z FROM(Select B.* ,A.Alacak - Sum(B.Borc) Over(Order By VadeTarihi) K From Borclar B Cross Join Alacaklar A) AS L WHERE L.K < 0";
            System.Data.DataTable TBTaksit = new System.Data.DataTable();
            DataLayer.TabloDoldur(ref TBTaksit, CarileTahsilatSipSan, Veritabani);
            if (TBTaksit != null && TBTaksit.Rows.Count > 0) {
                // The customer is flagged for instalment sales, and the balance line is marked for
                // re-instalment only if that first update succeeds.
                if (DataLayer.SQLCalistir("UPDATE CARI SET TAKSITLI_SATIS_CARISI=1 WHERE ID=" + RCariId.ToString(), ErpProgram.dbInfo)) {
                    DataLayer.SQLCalistir("UPDATE FINANS_DETAY SET YENIDEN_TAKSIT=1 WHERE ID=" + FinansDetayId.ToString(), ErpProgram.dbInfo);
                }
                foreach (System.Data.DataRow Rows in TBTaksit.Rows) {
                    string __taksitId = Rows["id"].ToString();
                    DateTime __tarih = DataLayer.NorsatiaTarih(Rows["VadeTarihi"].ToString());
                    decimal __tutar = decimal.Parse(Rows["Z"].ToString());
                    // The duplicate check is the customer, the balance line, and a name built from
                    // the largest source instalment ID of that date.
                    long RTaksitId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM TAKSIT WHERE KART=" + RCariId.ToString() + " AND FINANS_DETAY=" + FinansDetayId.ToString() + " AND AD='Norsatia" + __taksitId + "'", -1, ErpProgram.dbInfo);
                    string _rYon = "1";
                    // Only positive amounts are inserted below, so the direction written is always
                    // 1.
                    if (__tutar < 0) _rYon = "-1";
                    if (__tutar > 0 && RTaksitId == -1) {
                        string __tarihS = __tarih.ToString("yyyy-MM-dd");
                        RTaksitId = DataLayer.SQLSequences("TAKSIT", ErpProgram.dbInfo);
                        string _taksitIcerik = "INSERT INTO TAKSIT ([ID],[FINANS],[FINANS_DETAY],[VADE_TARIHI],[TUTAR],[FIS],[HANGI_YENIDEN_KAPATTI],[KART],[YENIDEN],[PERSONEL],[ISLEM_TARIHI],[YON],[AD]) VALUES ";
                        _taksitIcerik = _taksitIcerik + " (" + RTaksitId.ToString() + "," + FinansId.ToString() + "," + FinansDetayId.ToString() + ",'" + __tarihS + "'," + DataLayer.RakamSQL(__tutar) + ",0,0," + RCariId.ToString() + ",0,0,GETDATE()," + _rYon + ",'Norsatia" + __taksitId + "')";
                        if (!DataLayer.SQLCalistir(_taksitIcerik, ErpProgram.dbInfo)) {
                            TX.Text += "Taksit Kaydedilemedi : Cari " + cariKod + ", Taksit Id" + __taksitId;
                        }
                        else {
                            BTX.Text = "Taksit Kaydedildi. Cari : " + cariKod + "\r\n Vade : " + __tarih.ToShortDateString() + ",  Tutar : " + __tutar.ToString();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves a province and district to an ILILCE ID. It finds the province among top-level
        /// rows, then the district under it. It falls back to the province's MERKEZ district, then
        /// to the province's first district, and returns 0 when nothing matches.
        /// </summary>
        private long IlIlceBul(string Sehir, string Ilce) {
            long _Ril = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ILILCE WHERE USTID=0 AND UPPER(AD)='" + Sehir.ToUpper().Trim() + "'", 0, ErpProgram.dbInfo);
            long _Ric = 0;

            // An empty district with a known province returns the province's first child.
            if (_Ril > 0 & Ilce == "") {
                _Ric = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ILILCE WHERE USTID=" + _Ril.ToString(), 0, ErpProgram.dbInfo);
                return _Ric;
            }
            string __ilceKodu = "SELECT TOP 1 ID FROM ILILCE WHERE AD='" + Ilce.ToUpper().Trim() + "'";
            // The district is searched under the province only when the province was found.
            // Otherwise any row with that name matches.
            if (_Ril > 0) __ilceKodu = __ilceKodu + " AND USTID=" + _Ril.ToString();
            _Ric = DataLayer.SQLInt64(__ilceKodu, 0, ErpProgram.dbInfo);
            // Swaps the district name in the query text for MERKEZ, to use the central district of
            // the found province.
            if (_Ril > 0 & _Ric == 0) _Ric = DataLayer.SQLInt64(__ilceKodu.Replace(Ilce, "MERKEZ"), 0, ErpProgram.dbInfo);
            if (_Ril > 0 & _Ric == 0) _Ric = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ILILCE WHERE USTID=" + _Ril.ToString(), 0, ErpProgram.dbInfo);
            return _Ric;
        }
        /// <summary>
        /// Joins the positive values of the six discount columns, each formatted by
        /// DataLayer.RakamSQL, with "+" between them. For example, 10, 0 and 5 give the 10 and the
        /// 5 joined, and no positive values give an empty string.
        /// </summary>
        private string CariIskontoGetir(System.Data.DataRow rCari) {
            string CariIsko = "";
            for (int i = 1; i < 7; i++) {
                // The null check guards the value before TryParse writes into the IsKontoDec
                // field.
                if (rCari["Cariiskontosu" + i.ToString()] != null && decimal.TryParse(rCari["Cariiskontosu" + i.ToString()].ToString(), out IsKontoDec) && IsKontoDec > 0) {
                    if (CariIsko != "") CariIsko += "+";
                    CariIsko += DataLayer.RakamSQL(IsKontoDec);
                }
            }
            return CariIsko;
        }
        /// <summary>
        /// Opens the database dialog with the current source descriptor in Tag. The dialog signals
        /// a save by setting its Text to Kaydet and leaving the new descriptor in Tag. Any other
        /// outcome marks the source as not chosen.
        /// </summary>
        private void VeriTabanDegis(object sender, EventArgs e) {
            Button LBVeriTabani = (Button)VtObje;
            FDBInfo DBI = new FDBInfo();
            DBI.Tag = Veritabani;
            DBI.Text = "Norsatia Veritabanı";
            DBI.ShowDialog();
            DatabaseInfo DI = new DatabaseInfo();
            if (DBI.Text == "Kaydet" && DBI.Tag != null) {
                Veritabani = (DatabaseInfo)DBI.Tag;
                DBI.Dispose();
                LBVeriTabani.BackColor = Color.MediumAquamarine;
                // Shows the chosen host and catalog on the picker button and turns it green-blue.
                LBVeriTabani.Text = "Norsatia Veritabanı\r\nServer : " + Veritabani.Host + " | DataBase : " + Veritabani.DataCatalog + "\r\nDeğiştirmek İçin Tıklayınız";
                VtSecildi = true;
            }
            else {
                // Cancelling also clears an earlier choice, so the start button refuses to run
                // until a source is chosen again.
                DBI.Dispose();
                LBVeriTabani.Text = "Norsatia Veritabanı Seçmek İçin tıklayınız";
                LBVeriTabani.BackColor = Color.LightPink;
                VtSecildi = false;
            }
        }
        /// <summary>
        /// Maps an upper-cased Turkish day name to 1 for Monday through 7 for Sunday, and unknown
        /// or empty names give 1. Matching PAZARTESİ and CUMARTESİ with the dotted İ depends on a
        /// Turkish-aware ToUpper.
        /// </summary>
        private int GunNoBul(string GunAd) {
            if (GunAd.ToUpper().Trim() == "PAZARTESİ") {
                return 1;
            }
            else if (GunAd.ToUpper().Trim() == "SALI") {
                return 2;
            }
            else if (GunAd.ToUpper().Trim() == "ÇARŞAMBA") {
                return 3;
            }
            else if (GunAd.ToUpper().Trim() == "PERŞEMBE") {
                return 4;
            }
            else if (GunAd.ToUpper().Trim() == "CUMA") {
                return 5;
            }
            else if (GunAd.ToUpper().Trim() == "CUMARTESİ") {
                return 6;
            }
            else if (GunAd.ToUpper().Trim() == "PAZAR") {
                return 7;
            }
            else {
                return 1;
            }
        }
        /// <summary>
        /// Adds each control in Parametreler to the host panel in list order: picker, start button,
        /// then the checkbox panel. Their Dock settings decide where they appear.
        /// </summary>
        public void Goster(ref Panel PNL) {
            int _y = 6;
            foreach (Control itm in Parametreler) {

                PNL.Controls.Add(itm);
                _y += itm.Height + 1;
            }
        }
        /// <summary>
        /// Turns a bool into the text "1" or "0" for bit columns in concatenated SQL.
        /// </summary>
        public string SQLBit(bool Deger) {
            if (Deger) {
                return "1";
            }
            else {
                return "0";
            }
        }
    }
}
