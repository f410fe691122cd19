namespace ErpImport
{
    partial class FMain
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FMain));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.STDurum = new System.Windows.Forms.ToolStripStatusLabel();
            this.STFirma = new System.Windows.Forms.ToolStripStatusLabel();
            this.STAciklama = new System.Windows.Forms.ToolStripStatusLabel();
            this.prgBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.STDur = new System.Windows.Forms.ToolStripStatusLabel();
            this.STZaman = new System.Windows.Forms.ToolStripStatusLabel();
            this.STSatir = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabExcel = new System.Windows.Forms.TabPage();
            this.tableLayoutPanelExcel = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.comboSablon = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnExcelDosyaBul = new System.Windows.Forms.Button();
            this.comboExcelSayfa = new System.Windows.Forms.ComboBox();
            this.textExcelDosya = new System.Windows.Forms.TextBox();
            this.GRDExcel = new System.Windows.Forms.DataGridView();
            this.cmenuSablon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmAlanTemizle = new System.Windows.Forms.ToolStripMenuItem();
            this.cmTumAlanTemizle = new System.Windows.Forms.ToolStripMenuItem();
            this.GRDSabit = new System.Windows.Forms.DataGridView();
            this.colSIRA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAd = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDeger = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.btnExcelAktar = new System.Windows.Forms.Button();
            this.lbSecilenKullaniciAyar = new System.Windows.Forms.Label();
            this.groupParametreler = new System.Windows.Forms.Panel();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label4 = new System.Windows.Forms.Label();
            this.comboDigerProgram = new System.Windows.Forms.ComboBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.TXTLog = new System.Windows.Forms.TextBox();
            this.tabLOG = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label5 = new System.Windows.Forms.Label();
            this.TXTKayit = new System.Windows.Forms.TextBox();
            this.cmenuLog = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmlogTemizle = new System.Windows.Forms.ToolStripMenuItem();
            this.tabExport = new System.Windows.Forms.TabPage();
            this.tabExportTab = new System.Windows.Forms.TabControl();
            this.tabExpFiltre = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.label7 = new System.Windows.Forms.Label();
            this.cmbExportSablon = new System.Windows.Forms.ComboBox();
            this.PanelFiltre = new System.Windows.Forms.Panel();
            this.btExportBaslat = new System.Windows.Forms.Button();
            this.ResimList1 = new System.Windows.Forms.ImageList(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabExcel.SuspendLayout();
            this.tableLayoutPanelExcel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GRDExcel)).BeginInit();
            this.cmenuSablon.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GRDSabit)).BeginInit();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tabLOG.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.cmenuLog.SuspendLayout();
            this.tabExport.SuspendLayout();
            this.tabExportTab.SuspendLayout();
            this.tabExpFiltre.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.STDurum,
            this.STFirma,
            this.STAciklama,
            this.prgBar1,
            this.STDur,
            this.STZaman,
            this.STSatir});
            this.statusStrip1.Location = new System.Drawing.Point(0, 553);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(800, 39);
            this.statusStrip1.TabIndex = 3;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // STDurum
            // 
            this.STDurum.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.STDurum.Image = ((System.Drawing.Image)(resources.GetObject("STDurum.Image")));
            this.STDurum.Name = "STDurum";
            this.STDurum.Size = new System.Drawing.Size(76, 34);
            this.STDurum.Text = "Durum";
            // 
            // STFirma
            // 
            this.STFirma.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.STFirma.Name = "STFirma";
            this.STFirma.Size = new System.Drawing.Size(122, 34);
            this.STFirma.Text = "[ERP Program Bilgisi]";
            // 
            // STAciklama
            // 
            this.STAciklama.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.STAciklama.Name = "STAciklama";
            this.STAciklama.Size = new System.Drawing.Size(254, 34);
            this.STAciklama.Spring = true;
            this.STAciklama.Text = "Açıklama";
            this.STAciklama.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // prgBar1
            // 
            this.prgBar1.Name = "prgBar1";
            this.prgBar1.Size = new System.Drawing.Size(100, 33);
            // 
            // STDur
            // 
            this.STDur.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.STDur.Image = ((System.Drawing.Image)(resources.GetObject("STDur.Image")));
            this.STDur.Name = "STDur";
            this.STDur.Size = new System.Drawing.Size(83, 34);
            this.STDur.Text = "Duraklat";
            this.STDur.Click += new System.EventHandler(this.STDur_Click);
            // 
            // STZaman
            // 
            this.STZaman.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.STZaman.Image = ((System.Drawing.Image)(resources.GetObject("STZaman.Image")));
            this.STZaman.Name = "STZaman";
            this.STZaman.Size = new System.Drawing.Size(122, 34);
            this.STZaman.Text = "Aktarımı Geri Al";
            this.STZaman.Click += new System.EventHandler(this.STZaman_Click);
            // 
            // STSatir
            // 
            this.STSatir.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.STSatir.Name = "STSatir";
            this.STSatir.Size = new System.Drawing.Size(26, 34);
            this.STSatir.Text = "S:0";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label6);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(800, 36);
            this.panel1.TabIndex = 4;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.label6.ForeColor = System.Drawing.Color.Sienna;
            this.label6.Location = new System.Drawing.Point(10, 9);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(152, 18);
            this.label6.TabIndex = 0;
            this.label6.Text = "ERP 12 Veri Import";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabExcel);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabLOG);
            this.tabControl1.Controls.Add(this.tabExport);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.ItemSize = new System.Drawing.Size(58, 28);
            this.tabControl1.Location = new System.Drawing.Point(0, 36);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(800, 517);
            this.tabControl1.TabIndex = 5;
            // 
            // tabExcel
            // 
            this.tabExcel.Controls.Add(this.tableLayoutPanelExcel);
            this.tabExcel.Location = new System.Drawing.Point(4, 32);
            this.tabExcel.Name = "tabExcel";
            this.tabExcel.Padding = new System.Windows.Forms.Padding(3);
            this.tabExcel.Size = new System.Drawing.Size(792, 481);
            this.tabExcel.TabIndex = 0;
            this.tabExcel.Text = "Excelden Veri Aktarımı";
            this.tabExcel.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanelExcel
            // 
            this.tableLayoutPanelExcel.ColumnCount = 3;
            this.tableLayoutPanelExcel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 240F));
            this.tableLayoutPanelExcel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanelExcel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelExcel.Controls.Add(this.label3, 0, 3);
            this.tableLayoutPanelExcel.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanelExcel.Controls.Add(this.comboSablon, 0, 1);
            this.tableLayoutPanelExcel.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanelExcel.Controls.Add(this.tableLayoutPanel1, 0, 3);
            this.tableLayoutPanelExcel.Controls.Add(this.GRDExcel, 2, 0);
            this.tableLayoutPanelExcel.Controls.Add(this.GRDSabit, 0, 5);
            this.tableLayoutPanelExcel.Controls.Add(this.btnExcelAktar, 2, 7);
            this.tableLayoutPanelExcel.Controls.Add(this.lbSecilenKullaniciAyar, 0, 7);
            this.tableLayoutPanelExcel.Controls.Add(this.groupParametreler, 0, 6);
            this.tableLayoutPanelExcel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelExcel.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanelExcel.Name = "tableLayoutPanelExcel";
            this.tableLayoutPanelExcel.RowCount = 8;
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanelExcel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelExcel.Size = new System.Drawing.Size(786, 475);
            this.tableLayoutPanelExcel.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label3.ForeColor = System.Drawing.Color.Chocolate;
            this.label3.Location = new System.Drawing.Point(3, 88);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(234, 20);
            this.label3.TabIndex = 8;
            this.label3.Text = "Sabit Alanlar";
            this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.ForeColor = System.Drawing.Color.Chocolate;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(234, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "Veri Alım Tipi Seçiniz";
            this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // comboSablon
            // 
            this.comboSablon.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboSablon.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.tableLayoutPanelExcel.SetColumnSpan(this.comboSablon, 2);
            this.comboSablon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboSablon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSablon.FormattingEnabled = true;
            this.comboSablon.Location = new System.Drawing.Point(1, 21);
            this.comboSablon.Margin = new System.Windows.Forms.Padding(1);
            this.comboSablon.Name = "comboSablon";
            this.comboSablon.Size = new System.Drawing.Size(328, 21);
            this.comboSablon.TabIndex = 1;
            this.comboSablon.SelectedIndexChanged += new System.EventHandler(this.comboSablon_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.ForeColor = System.Drawing.Color.Chocolate;
            this.label2.Location = new System.Drawing.Point(3, 44);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(234, 20);
            this.label2.TabIndex = 2;
            this.label2.Text = "Excel Dosyası Seçiniz";
            this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanelExcel.SetColumnSpan(this.tableLayoutPanel1, 2);
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.btnExcelDosyaBul, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboExcelSayfa, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.textExcelDosya, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 64);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(330, 24);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // btnExcelDosyaBul
            // 
            this.btnExcelDosyaBul.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnExcelDosyaBul.Image = ((System.Drawing.Image)(resources.GetObject("btnExcelDosyaBul.Image")));
            this.btnExcelDosyaBul.Location = new System.Drawing.Point(305, 0);
            this.btnExcelDosyaBul.Margin = new System.Windows.Forms.Padding(0);
            this.btnExcelDosyaBul.Name = "btnExcelDosyaBul";
            this.btnExcelDosyaBul.Size = new System.Drawing.Size(25, 24);
            this.btnExcelDosyaBul.TabIndex = 0;
            this.btnExcelDosyaBul.UseVisualStyleBackColor = true;
            this.btnExcelDosyaBul.Click += new System.EventHandler(this.btnExcelDosyaBul_Click);
            // 
            // comboExcelSayfa
            // 
            this.comboExcelSayfa.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboExcelSayfa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboExcelSayfa.FormattingEnabled = true;
            this.comboExcelSayfa.Location = new System.Drawing.Point(185, 1);
            this.comboExcelSayfa.Margin = new System.Windows.Forms.Padding(2, 1, 0, 0);
            this.comboExcelSayfa.Name = "comboExcelSayfa";
            this.comboExcelSayfa.Size = new System.Drawing.Size(120, 21);
            this.comboExcelSayfa.TabIndex = 1;
            this.comboExcelSayfa.SelectedIndexChanged += new System.EventHandler(this.comboExcelSayfa_SelectedIndexChanged);
            // 
            // textExcelDosya
            // 
            this.textExcelDosya.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textExcelDosya.ForeColor = System.Drawing.Color.Gray;
            this.textExcelDosya.Location = new System.Drawing.Point(1, 1);
            this.textExcelDosya.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
            this.textExcelDosya.Name = "textExcelDosya";
            this.textExcelDosya.ReadOnly = true;
            this.textExcelDosya.Size = new System.Drawing.Size(182, 21);
            this.textExcelDosya.TabIndex = 2;
            this.textExcelDosya.Text = "{Dosya seçilmedi}";
            // 
            // GRDExcel
            // 
            this.GRDExcel.AllowUserToAddRows = false;
            this.GRDExcel.AllowUserToDeleteRows = false;
            this.GRDExcel.AllowUserToOrderColumns = true;
            this.GRDExcel.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.GRDExcel.ColumnHeadersHeight = 50;
            this.GRDExcel.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.GRDExcel.ContextMenuStrip = this.cmenuSablon;
            this.GRDExcel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GRDExcel.GridColor = System.Drawing.Color.BurlyWood;
            this.GRDExcel.Location = new System.Drawing.Point(333, 3);
            this.GRDExcel.Name = "GRDExcel";
            this.GRDExcel.RowHeadersVisible = false;
            this.GRDExcel.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.tableLayoutPanelExcel.SetRowSpan(this.GRDExcel, 7);
            this.GRDExcel.Size = new System.Drawing.Size(450, 429);
            this.GRDExcel.TabIndex = 4;
            this.GRDExcel.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.GRDExcel_RowsAdded);
            this.GRDExcel.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.GRDExcel_RowsRemoved);
            this.GRDExcel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.GRDExcel_MouseDown);
            // 
            // cmenuSablon
            // 
            this.cmenuSablon.BackColor = System.Drawing.Color.LightGoldenrodYellow;
            this.cmenuSablon.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.cmenuSablon.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.cmenuSablon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmAlanTemizle,
            this.cmTumAlanTemizle});
            this.cmenuSablon.Name = "cmenuSablon";
            this.cmenuSablon.Size = new System.Drawing.Size(185, 70);
            this.cmenuSablon.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(this.cmenuSablon_ItemAdded);
            this.cmenuSablon.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.CmenuSablon_ItemClicked);
            this.cmenuSablon.Opening += new System.ComponentModel.CancelEventHandler(this.cmenuSablon_Opening);
            // 
            // cmAlanTemizle
            // 
            this.cmAlanTemizle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cmAlanTemizle.Name = "cmAlanTemizle";
            this.cmAlanTemizle.Size = new System.Drawing.Size(184, 22);
            this.cmAlanTemizle.Text = "Seçim Temizle";
            this.cmAlanTemizle.Click += new System.EventHandler(this.cmAlanTemizle_Click);
            // 
            // cmTumAlanTemizle
            // 
            this.cmTumAlanTemizle.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.cmTumAlanTemizle.Name = "cmTumAlanTemizle";
            this.cmTumAlanTemizle.Size = new System.Drawing.Size(184, 22);
            this.cmTumAlanTemizle.Text = "Tüm Seçimleri Temizle";
            this.cmTumAlanTemizle.Click += new System.EventHandler(this.cmTumAlanTemizle_Click);
            // 
            // GRDSabit
            // 
            this.GRDSabit.AllowUserToAddRows = false;
            this.GRDSabit.AllowUserToDeleteRows = false;
            this.GRDSabit.BackgroundColor = System.Drawing.Color.WhiteSmoke;
            this.GRDSabit.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.GRDSabit.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSIRA,
            this.colAd,
            this.colDeger});
            this.tableLayoutPanelExcel.SetColumnSpan(this.GRDSabit, 2);
            this.GRDSabit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.GRDSabit.Location = new System.Drawing.Point(1, 109);
            this.GRDSabit.Margin = new System.Windows.Forms.Padding(1);
            this.GRDSabit.Name = "GRDSabit";
            this.GRDSabit.RowHeadersVisible = false;
            this.GRDSabit.Size = new System.Drawing.Size(328, 205);
            this.GRDSabit.TabIndex = 5;
            this.GRDSabit.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.GRDSabit_CellValidating);
            this.GRDSabit.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.GRDSabit_CellValueChanged);
            this.GRDSabit.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.GRDSabit_CellFormatting);
            this.GRDSabit.CurrentCellDirtyStateChanged += new System.EventHandler(this.GRDSabit_CurrentCellDirtyStateChanged);
            this.GRDSabit.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.GRDSabit_DataError);
            this.GRDSabit.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.GRDSabit_EditingControlShowing);
            this.GRDSabit.MouseHover += new System.EventHandler(this.GRDSabit_MouseHover);
            // 
            // colSIRA
            // 
            this.colSIRA.HeaderText = "Sıra";
            this.colSIRA.Name = "colSIRA";
            this.colSIRA.Width = 32;
            // 
            // colAd
            // 
            this.colAd.HeaderText = "Alan Adı";
            this.colAd.Name = "colAd";
            this.colAd.Width = 135;
            // 
            // colDeger
            // 
            this.colDeger.HeaderText = "Değer";
            this.colDeger.Name = "colDeger";
            this.colDeger.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colDeger.Width = 130;
            // 
            // btnExcelAktar
            // 
            this.btnExcelAktar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExcelAktar.Location = new System.Drawing.Point(678, 438);
            this.btnExcelAktar.Name = "btnExcelAktar";
            this.btnExcelAktar.Size = new System.Drawing.Size(105, 34);
            this.btnExcelAktar.TabIndex = 7;
            this.btnExcelAktar.Text = "Aktarım Başlat";
            this.btnExcelAktar.UseVisualStyleBackColor = true;
            this.btnExcelAktar.Click += new System.EventHandler(this.btnExcelAktar_Click);
            // 
            // lbSecilenKullaniciAyar
            // 
            this.lbSecilenKullaniciAyar.AutoSize = true;
            this.lbSecilenKullaniciAyar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSecilenKullaniciAyar.ForeColor = System.Drawing.Color.DarkGray;
            this.lbSecilenKullaniciAyar.Location = new System.Drawing.Point(3, 435);
            this.lbSecilenKullaniciAyar.Name = "lbSecilenKullaniciAyar";
            this.lbSecilenKullaniciAyar.Size = new System.Drawing.Size(234, 40);
            this.lbSecilenKullaniciAyar.TabIndex = 9;
            this.lbSecilenKullaniciAyar.Text = "Kullanıcı Ayar\r\nSeçilmedi";
            // 
            // groupParametreler
            // 
            this.groupParametreler.AutoScroll = true;
            this.tableLayoutPanelExcel.SetColumnSpan(this.groupParametreler, 2);
            this.groupParametreler.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupParametreler.Location = new System.Drawing.Point(3, 318);
            this.groupParametreler.Name = "groupParametreler";
            this.groupParametreler.Size = new System.Drawing.Size(324, 114);
            this.groupParametreler.TabIndex = 10;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.tableLayoutPanel3);
            this.tabPage2.Location = new System.Drawing.Point(4, 32);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(792, 481);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Diğer Yazılımlardan Veri Aktarımı";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 4;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 300F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.comboDigerProgram, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.panel3, 2, 1);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 6.190476F));
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 93.80952F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(786, 475);
            this.tableLayoutPanel3.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(3, 6);
            this.label4.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(114, 23);
            this.label4.TabIndex = 0;
            this.label4.Text = "Program";
            this.label4.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboDigerProgram
            // 
            this.comboDigerProgram.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comboDigerProgram.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDigerProgram.FormattingEnabled = true;
            this.comboDigerProgram.Items.AddRange(new object[] {
            "Program Seçiniz",
            "Norsatia",
            "Advan",
            "VegaWin",
            "Eta"});
            this.comboDigerProgram.Location = new System.Drawing.Point(123, 3);
            this.comboDigerProgram.Name = "comboDigerProgram";
            this.comboDigerProgram.Size = new System.Drawing.Size(294, 21);
            this.comboDigerProgram.TabIndex = 1;
            this.comboDigerProgram.SelectedIndexChanged += new System.EventHandler(this.comboDigerProgram_SelectedIndexChanged);
            // 
            // panel2
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.panel2, 2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 32);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(414, 440);
            this.panel2.TabIndex = 2;
            // 
            // panel3
            // 
            this.tableLayoutPanel3.SetColumnSpan(this.panel3, 2);
            this.panel3.Controls.Add(this.TXTLog);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(423, 32);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(360, 440);
            this.panel3.TabIndex = 3;
            // 
            // TXTLog
            // 
            this.TXTLog.BackColor = System.Drawing.Color.Gainsboro;
            this.TXTLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TXTLog.Location = new System.Drawing.Point(0, 0);
            this.TXTLog.Multiline = true;
            this.TXTLog.Name = "TXTLog";
            this.TXTLog.ScrollBars = System.Windows.Forms.ScrollBars.Horizontal;
            this.TXTLog.Size = new System.Drawing.Size(360, 440);
            this.TXTLog.TabIndex = 0;
            // 
            // tabLOG
            // 
            this.tabLOG.Controls.Add(this.tableLayoutPanel2);
            this.tabLOG.Location = new System.Drawing.Point(4, 32);
            this.tabLOG.Name = "tabLOG";
            this.tabLOG.Padding = new System.Windows.Forms.Padding(3);
            this.tabLOG.Size = new System.Drawing.Size(792, 481);
            this.tabLOG.TabIndex = 2;
            this.tabLOG.Text = "Aktarım Logları";
            this.tabLOG.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 2;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.label5, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.TXTKayit, 1, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 475F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(786, 475);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Dock = System.Windows.Forms.DockStyle.Top;
            this.label5.ForeColor = System.Drawing.Color.Gray;
            this.label5.Location = new System.Drawing.Point(3, 9);
            this.label5.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(114, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Aktarım Kayıtları";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // TXTKayit
            // 
            this.TXTKayit.ContextMenuStrip = this.cmenuLog;
            this.TXTKayit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TXTKayit.Font = new System.Drawing.Font("Consolas", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.TXTKayit.Location = new System.Drawing.Point(123, 3);
            this.TXTKayit.Multiline = true;
            this.TXTKayit.Name = "TXTKayit";
            this.TXTKayit.Size = new System.Drawing.Size(660, 469);
            this.TXTKayit.TabIndex = 3;
            this.TXTKayit.TextChanged += new System.EventHandler(this.TXTKayit_TextChanged);
            // 
            // cmenuLog
            // 
            this.cmenuLog.ImageScalingSize = new System.Drawing.Size(28, 28);
            this.cmenuLog.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmlogTemizle});
            this.cmenuLog.Name = "cmenuLog";
            this.cmenuLog.Size = new System.Drawing.Size(137, 26);
            // 
            // cmlogTemizle
            // 
            this.cmlogTemizle.Name = "cmlogTemizle";
            this.cmlogTemizle.Size = new System.Drawing.Size(136, 22);
            this.cmlogTemizle.Text = "Log Temizle";
            this.cmlogTemizle.Click += new System.EventHandler(this.cmlogTemizle_Click);
            // 
            // tabExport
            // 
            this.tabExport.Controls.Add(this.tabExportTab);
            this.tabExport.Location = new System.Drawing.Point(4, 32);
            this.tabExport.Name = "tabExport";
            this.tabExport.Padding = new System.Windows.Forms.Padding(3);
            this.tabExport.Size = new System.Drawing.Size(792, 481);
            this.tabExport.TabIndex = 3;
            this.tabExport.Text = "Export İşlemleri";
            this.tabExport.UseVisualStyleBackColor = true;
            // 
            // tabExportTab
            // 
            this.tabExportTab.Controls.Add(this.tabExpFiltre);
            this.tabExportTab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabExportTab.Location = new System.Drawing.Point(3, 3);
            this.tabExportTab.Name = "tabExportTab";
            this.tabExportTab.SelectedIndex = 0;
            this.tabExportTab.Size = new System.Drawing.Size(786, 475);
            this.tabExportTab.TabIndex = 1;
            // 
            // tabExpFiltre
            // 
            this.tabExpFiltre.Controls.Add(this.tableLayoutPanel4);
            this.tabExpFiltre.Location = new System.Drawing.Point(4, 22);
            this.tabExpFiltre.Name = "tabExpFiltre";
            this.tabExpFiltre.Padding = new System.Windows.Forms.Padding(3);
            this.tabExpFiltre.Size = new System.Drawing.Size(778, 449);
            this.tabExpFiltre.TabIndex = 0;
            this.tabExpFiltre.Text = "Filtre";
            this.tabExpFiltre.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 4;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel4.Controls.Add(this.label7, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.cmbExportSablon, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.PanelFiltre, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.btExportBaslat, 3, 0);
            this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 4;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(772, 443);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label7.Location = new System.Drawing.Point(3, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(74, 28);
            this.label7.TabIndex = 0;
            this.label7.Text = "Export Tipi";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cmbExportSablon
            // 
            this.tableLayoutPanel4.SetColumnSpan(this.cmbExportSablon, 2);
            this.cmbExportSablon.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cmbExportSablon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbExportSablon.FormattingEnabled = true;
            this.cmbExportSablon.Items.AddRange(new object[] {
            "  Export Şablonu Seçiniz..!",
            "Fatura Aktarımı (Univera Generic Format)",
            "Cari Kart Aktarımı (Univera Generic Format)",
            "Cari Bakiye (Univera Generic Format)",
            "Son Stok Durum (Univera Generic Format)",
            "Alış Fatura Aktarımı (Logo Format)",
            "Satış Fatura Aktarımı (Logo Format)",
            "Stok Envanter Aktarımı (Logo Format)"});
            this.cmbExportSablon.Location = new System.Drawing.Point(83, 3);
            this.cmbExportSablon.Name = "cmbExportSablon";
            this.cmbExportSablon.Size = new System.Drawing.Size(566, 21);
            this.cmbExportSablon.TabIndex = 1;
            this.cmbExportSablon.SelectedIndexChanged += new System.EventHandler(this.cmbExportSablon_SelectedIndexChanged);
            // 
            // PanelFiltre
            // 
            this.PanelFiltre.AutoScroll = true;
            this.tableLayoutPanel4.SetColumnSpan(this.PanelFiltre, 4);
            this.PanelFiltre.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelFiltre.Location = new System.Drawing.Point(3, 31);
            this.PanelFiltre.Name = "PanelFiltre";
            this.tableLayoutPanel4.SetRowSpan(this.PanelFiltre, 3);
            this.PanelFiltre.Size = new System.Drawing.Size(766, 409);
            this.PanelFiltre.TabIndex = 2;
            // 
            // btExportBaslat
            // 
            this.btExportBaslat.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btExportBaslat.Location = new System.Drawing.Point(653, 1);
            this.btExportBaslat.Margin = new System.Windows.Forms.Padding(1);
            this.btExportBaslat.Name = "btExportBaslat";
            this.btExportBaslat.Size = new System.Drawing.Size(118, 26);
            this.btExportBaslat.TabIndex = 3;
            this.btExportBaslat.Text = "Başlat";
            this.btExportBaslat.UseVisualStyleBackColor = true;
            this.btExportBaslat.Click += new System.EventHandler(this.btExportBaslat_Click);
            // 
            // ResimList1
            // 
            this.ResimList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ResimList1.ImageStream")));
            this.ResimList1.TransparentColor = System.Drawing.Color.Transparent;
            this.ResimList1.Images.SetKeyName(0, "Status_16x16.png");
            this.ResimList1.Images.SetKeyName(1, "Issue_16x16.png");
            this.ResimList1.Images.SetKeyName(2, "Save_16x16.png");
            this.ResimList1.Images.SetKeyName(3, "DeleteFooter_16x16.png");
            this.ResimList1.Images.SetKeyName(4, "DeleteHeader_16x16.png");
            this.ResimList1.Images.SetKeyName(5, "EditPageHF_16x16.png");
            this.ResimList1.Images.SetKeyName(6, "AlignVerticalCenter_16x16.png");
            this.ResimList1.Images.SetKeyName(7, "Stretch_16x16.png");
            this.ResimList1.Images.SetKeyName(8, "Add_16x16.png");
            this.ResimList1.Images.SetKeyName(9, "Group_16x16.png");
            this.ResimList1.Images.SetKeyName(10, "Properties_16x16.png");
            this.ResimList1.Images.SetKeyName(11, "Download_16x16.png");
            this.ResimList1.Images.SetKeyName(12, "Convert_16x16.png");
            this.ResimList1.Images.SetKeyName(13, "None_16x16.png");
            this.ResimList1.Images.SetKeyName(14, "Next_16x16.png");
            this.ResimList1.Images.SetKeyName(15, "RemoveItem_16x16.png");
            // 
            // timer1
            // 
            this.timer1.Interval = 3000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 592);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.statusStrip1);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ERP12 Dış Veri Alma Aracı";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabExcel.ResumeLayout(false);
            this.tableLayoutPanelExcel.ResumeLayout(false);
            this.tableLayoutPanelExcel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GRDExcel)).EndInit();
            this.cmenuSablon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GRDSabit)).EndInit();
            this.tabPage2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tabLOG.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.cmenuLog.ResumeLayout(false);
            this.tabExport.ResumeLayout(false);
            this.tabExportTab.ResumeLayout(false);
            this.tabExpFiltre.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel STDurum;
        private System.Windows.Forms.ToolStripStatusLabel STAciklama;
        private System.Windows.Forms.ToolStripStatusLabel STZaman;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabExcel;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelExcel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboSablon;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Button btnExcelDosyaBul;
        private System.Windows.Forms.ComboBox comboExcelSayfa;
        private System.Windows.Forms.TextBox textExcelDosya;
        private System.Windows.Forms.DataGridView GRDExcel;
        private System.Windows.Forms.ContextMenuStrip cmenuSablon;
        private System.Windows.Forms.ToolStripMenuItem cmAlanTemizle;
        private System.Windows.Forms.DataGridView GRDSabit;
        private System.Windows.Forms.Button btnExcelAktar;
        private System.Windows.Forms.TabPage tabLOG;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TXTKayit;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSIRA;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAd;
        private System.Windows.Forms.DataGridViewComboBoxColumn colDeger;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ToolStripMenuItem cmTumAlanTemizle;
        private System.Windows.Forms.ImageList ResimList1;
        private System.Windows.Forms.ContextMenuStrip cmenuLog;
        private System.Windows.Forms.ToolStripMenuItem cmlogTemizle;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox comboDigerProgram;
        private System.Windows.Forms.ToolStripProgressBar prgBar1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox TXTLog;
        private System.Windows.Forms.ToolStripStatusLabel STDur;
        private System.Windows.Forms.ToolStripStatusLabel STFirma;
        private System.Windows.Forms.ToolStripStatusLabel STSatir;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lbSecilenKullaniciAyar;
        private System.Windows.Forms.TabPage tabExport;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cmbExportSablon;
        private System.Windows.Forms.Panel PanelFiltre;
        private System.Windows.Forms.TabControl tabExportTab;
        private System.Windows.Forms.TabPage tabExpFiltre;
        private System.Windows.Forms.Button btExportBaslat;
        private System.Windows.Forms.Panel groupParametreler;
    }
}
