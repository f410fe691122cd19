/*
 * Imports spreadsheet rows into the ERP database through a chosen template, and also hosts imports
 * from other programs and file exports. Construction logs in if needed, makes sure the settings
 * table, its key and a helper procedure exist, then fills the template list. Choosing a template
 * rebuilds the grid's context menu, the fixed-value grid GRDSabit and the parameter boxes;
 * choosing a file and a sheet binds a DataTable from DS to GRDExcel. Right-clicking a column and
 * picking a field maps that column to the field, and the start button hands both grids to
 * AktifSablon. AktifSablon, SecAyar and the ka* menu references are shared by the handlers and
 * rebuilt whenever the template changes.
 */
using ErpImport.Class;
using ErpImport.Properties;
using ErpImport.Sablonlar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ErpImport
{
    public partial class FMain : Form
    {
        internal bool Dur;

        public bool Indexsiz;
        /// <summary>
        /// Set by CmenuSablon_ItemClicked when an item named yeniEkle is clicked;
        /// GRDSabit_MouseHover then adds the fixed rows of the newly added fields and clears it
        /// again.
        /// </summary>
        bool yeniAlanEklendi=false;


        /// <summary>
        /// The saved-settings menu item last applied; its Tag holds the stored settings text and
        /// its Text is the name used to save over it or delete it. KullaniciAyarTemizle sets it
        /// back to null.
        /// </summary>
        private ToolStripMenuItem SecAyar;
        /// <summary>
        /// kaYeni, kaKaydet, kaSil and kaAna point at the Kullanıcı Ayarları submenu that
        /// KullaniciAyarYukle builds anew each time, so Save and Delete can be enabled only while a
        /// setting is applied.
        /// </summary>
        private ToolStripMenuItem kaYeni;
        private ToolStripMenuItem kaKaydet;
        private ToolStripMenuItem kaSil;
        private ToolStripMenuItem kaAna;
        /// <summary>
        /// Separator placed just before kaAna, so KullaniciAyarBosalt can take both off the menu
        /// together.
        /// </summary>
        private ToolStripSeparator kaSpr;
        /// <summary>
        /// Item 0 is a placeholder named "Şablon Seçiniz"; the list order is the order of
        /// comboSablon's items.
        /// </summary>
        List<Sablon> SablonListe = new List<Sablon>();

        /// <summary>
        /// Template picked in comboSablon; every menu, fixed-row and parameter routine reads it, so
        /// it must be set before sablonYukle runs.
        /// </summary>
        Sablon AktifSablon;

        /// <summary>
        /// Workbook read by IExcelFile; each sheet is a DataTable looked up by the name shown in
        /// comboExcelSayfa.
        /// </summary>
        private DataSet DS;



        public FMain()
        {
            // Login must come first, since TabloKontrol and the server label read
            // ErpProgram.dbInfo; the controls touched below exist only after InitializeComponent.
            LoginKontrol();
            TabloKontrol();
            InitializeComponent();
            STFirma.Text = "Server : " + ErpProgram.dbInfo.Host + " | DataBase : " + ErpProgram.dbInfo.DataCatalog;
            // Images are taken by their index in ResimList1's designer list, so reordering that
            // list changes these icons.
            cmAlanTemizle.Image = ResimList1.Images[4];
            cmTumAlanTemizle.Image = ResimList1.Images[5];
            TXTKayit.ContextMenu = null; // Mono's text box has a menu of its own, which hides cmenuLog

            // This raises cmbExportSablon_SelectedIndexChanged for the placeholder, which clears
            // PanelFiltre and leaves no exporter in the Tag.
            cmbExportSablon.SelectedIndex = 0;
            // Ends by selecting index 0, which runs comboSablon_SelectedIndexChanged for the
            // placeholder entry.
            SablonListesiYukle();
            // Index 0 is the "Program Seçiniz" entry, which matches no importer, so panel2 is only
            // cleared.
            comboDigerProgram.SelectedIndex = 0;
            Indexsiz = true;

        }

        /// <summary>
        /// Creates, only where missing, the VERI_IMPORT_AYARLARI table that holds user settings,
        /// its clustered key PK_VERI_AYARLARI and the INDEX_SCRIPT_HAZIRLA procedure. Each check
        /// queries the system catalog and passes -1 as the fallback of SQLInt64, so a -1 result is
        /// read as not found. A failed CREATE or ALTER only shows a message, with
        /// DataLayer.HataMesaj where given, and the form still opens.
        /// </summary>
        private void TabloKontrol()
        {

            long tabloSonuc = DataLayer.SQLInt64(@"SELECT TOP 1 object_id FROM SYS.tables WHERE name='VERI_IMPORT_AYARLARI'", -1, ErpProgram.dbInfo);
            if (tabloSonuc == -1)
            {
                // Columns are an identity ID, the setting name AD, the template name SABLON, the
                // settings text AYARLAR and the save time TARIH; the key is created together with
                // the table.
                string komut = "CREATE TABLE [dbo].[VERI_IMPORT_AYARLARI](" +
                    "    [ID][bigint] IDENTITY(1, 1) NOT NULL," +
                    "    [AD] [nvarchar] (50) NULL," +
                    "	[SABLON] [nvarchar] (100) NULL," +
                    "	[AYARLAR] [ntext] NULL," +
                    "	[TARIH] [datetime] NULL," +
                    " CONSTRAINT[PK_VERI_AYARLARI] PRIMARY KEY CLUSTERED" +
                    "(" +
                    "   [ID] ASC" +
                    ")WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY]" +
                    ") ON[PRIMARY] TEXTIMAGE_ON[PRIMARY]";

                if (DataLayer.SQLCalistir(komut, ErpProgram.dbInfo) == false)
                {
                    MessageBox.Show($"Tablo Oluşamadı [VERI_IMPORT_AYARLARI] \r\n \r\n{DataLayer.HataMesaj}");
                }
            }

            // Checked on its own, so a table that exists without this key gets it added by the
            // ALTER below.
            long indexSonuc = DataLayer.SQLInt64("Select * from sys.indexes where name='PK_VERI_AYARLARI'", -1, ErpProgram.dbInfo);
            if (indexSonuc == -1)
            {
                if (DataLayer.SQLCalistir("ALTER TABLE [dbo].[VERI_IMPORT_AYARLARI] ADD  CONSTRAINT [PK_VERI_AYARLARI] PRIMARY KEY CLUSTERED ([ID] ASC) WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, IGNORE_DUP_KEY = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]", ErpProgram.dbInfo) == false)
                {
                    MessageBox.Show($"Tablon Index Oluşamadı [PK_VERI_AYARLARI]\r\n \r\n {DataLayer.HataMesaj}");
                }
            }


            long procSonuc = DataLayer.SQLInt64("SELECT TOP 1 1 FROM sys.procedures WHERE name='INDEX_SCRIPT_HAZIRLA'", -1, ErpProgram.dbInfo);
            if (procSonuc == -1)
            {

                // Given an index name pattern @AD matched with LIKE, the procedure joins key
                // columns (key_ordinal 1) with ASC or DESC and included columns (key_ordinal 0)
                // through FOR XML PATH, trims the trailing comma, wraps included ones in INCLUDE
                // (...), and returns one CREATE ... INDEX statement per matching index with its
                // padding, lock and fill factor options.
                string procSkript = @"CREATE PROC [dbo].[INDEX_SCRIPT_HAZIRLA](@AD NVARCHAR(MAX)) 
                AS BEGIN 
                DECLARE @Alanlar NVarChar(Max)=Coalesce((
	select  '['+ cl.name + '] ' + IIF(ic.is_descending_key=0,' ASC ',' DESC')+',' 
	from sys.indexes I 
	inner join sys.tables t on t.object_id=I.object_id
	inner join sys.index_columns ic on ic.object_id=I.object_id and ic.index_id=I.index_id
	inner join sys.all_columns cl on cl.object_id=ic.object_id and cl.column_id=ic.column_id
	where I.name LIKE @AD AND ic.key_ordinal=1 FOR XML PATH('')
	),'')
	if Right(@Alanlar,1)=',' Set @Alanlar=LEFT(@Alanlar,LEN(@Alanlar)-1)

	DECLARE @Included NVarChar(Max)=COALESCE((
	select  '['+ cl.name + '],' 
	from sys.indexes I 
	inner join sys.tables t on t.object_id=I.object_id
	inner join sys.index_columns ic on ic.object_id=I.object_id and ic.index_id=I.index_id
	inner join sys.all_columns cl on cl.object_id=ic.object_id and cl.column_id=ic.column_id
	where I.name LIKE @AD AND ic.key_ordinal=0 FOR XML PATH('')
	),'')

	if Right(@Included,1)=',' Set @Included=LEFT(@Included,LEN(@Included)-1)
	if @Included<>'' Set @Included='INCLUDE (' + @Included + ')'



	select 'CREATE '+ I.type_desc + ' INDEX ['+ I.name COLLATE Latin1_General_CI_AS_KS_WS +'] ON ['+ t.name+'] ( '+ @Alanlar +') '+@Included+' WITH (PAD_INDEX = '+IIF(I.is_padded=1,'ON','OFF')+', STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = '+IIF(I.allow_row_locks =1,'ON','OFF')+', ALLOW_PAGE_LOCKS = '+IIF(I.allow_page_locks=1,'ON','OFF')+', FILLFACTOR = ' + Cast(I.fill_factor as char(5)) +') ON [PRIMARY]' komut
	from sys.indexes I 
	inner join sys.tables t on t.object_id=I.object_id
	where I.name LIKE @AD 

    END
";
                if (DataLayer.SQLCalistir(procSkript, ErpProgram.dbInfo) == false)
                {
                    MessageBox.Show("Procedure Oluşmadı...!");
                }
            }

        }

        /// <summary>
        /// Shows FLogin until ErpProgram.dbInfo is set. The dialog's Text is the signal: anything
        /// other than "Secim" once it closes ends the process with exit code 1, while "Secim" calls
        /// this method again, which shows the dialog once more if dbInfo is still null.
        /// </summary>
        private void LoginKontrol()
        {
            if (ErpProgram.dbInfo == null)
            {
                FLogin FL = new FLogin();
                FL.ShowDialog();
                if (FL.Text != "Secim")
                {
                    Environment.Exit(1);
                }
                else
                {
                    LoginKontrol();
                }


            }
        }

        private void SablonListesiYukle()
        {
            Sablon bosSablon = new Sablon();
            StokKartAktarim stok = new StokKartAktarim();
            StokKartGuncelle stokg = new StokKartGuncelle();
            StokKartGuncelleBarkod stokgb = new StokKartGuncelleBarkod();
            CariKartAktarim cari = new CariKartAktarim();
            FiyatGuncelleStokKodu fgstok = new FiyatGuncelleStokKodu();
            FiyatGuncelleBarkod fgBarkod = new FiyatGuncelleBarkod();
            CariMutabakatAktarim mutabakat = new CariMutabakatAktarim();
            CariTaksitAktarim taksit = new CariTaksitAktarim();
            CariPuanAktarim puan = new CariPuanAktarim();
            KimlikBilgileri kimlik = new KimlikBilgileri();
            CariAdresAktarim cariAdres = new CariAdresAktarim();

            bosSablon.SablonAdi = "Şablon Seçiniz";
            // The placeholder goes first so comboSablon index 0 means no template, which
            // cmYeniKullaniciAyar_Click relies on with SelectedIndex > 0. The add order below, not
            // the construction order above, sets the list order.
            SablonListe.Add(bosSablon);
            SablonListe.Add(stok);
            SablonListe.Add(stokg);
            SablonListe.Add(stokgb);
            SablonListe.Add(fgstok);
            SablonListe.Add(fgBarkod);
            SablonListe.Add(cari);
            SablonListe.Add(cariAdres);
            SablonListe.Add(mutabakat);
            SablonListe.Add(taksit);
            SablonListe.Add(puan);
            SablonListe.Add(kimlik);


            foreach (Sablon s in SablonListe)
            {
                comboSablon.Items.Add(s);
            }
            // Selecting raises comboSablon_SelectedIndexChanged, which builds the menus for the
            // chosen entry.
            comboSablon.SelectedIndex = 0;
        }

        private void btnExcelDosyaBul_Click(object sender, EventArgs e)
        {

            STAciklama.Text = "Excel Dosyası Seçiliyor";

            // Constructing IExcelFile does the choosing and reading; Durum reports whether a
            // workbook was loaded.
            IExcelFile Drm = new IExcelFile();
            if (Drm.Durum == true)
            {
                DS = Drm.ExcelDataSet;
                // Binding the sheet names selects one of them, and
                // comboExcelSayfa_SelectedIndexChanged then binds that sheet to GRDExcel.
                comboExcelSayfa.DataSource = Drm.Sayfalar;
                textExcelDosya.ForeColor = Color.Black;
                textExcelDosya.Text = Drm.DosyaAdi;
                STAciklama.Text = "Dosya Okuma : " + Drm.SureMs.ToString() + " ms";
            }
            else
            {
                // DS keeps the previous workbook here; only the sheet list and the file label are
                // reset.
                comboExcelSayfa.DataSource = null;
                textExcelDosya.ForeColor = Color.Gray;
                textExcelDosya.Text = "{Dosya seçilmedi}";
            }

        }

        private void comboExcelSayfa_SelectedIndexChanged(object sender, EventArgs e)
        {

            try
            {
                // Mappings point at the old sheet's grid columns, so they are dropped before those
                // columns are cleared.
                if (AktifSablon != null)
                {
                    AktifSablon.KolonTemizle();

                }
                // Mono's grid keeps its horizontal scroll, and the columns the tools added, across
                // tables: back to the first column, and the old table's columns go with it.
                if (GRDExcel.Rows.Count > 0) GRDExcel.CurrentCell = GRDExcel.Rows[0].Cells[0];
                GRDExcel.Columns.Clear();
                // With no workbook read yet DS is null and this throws, and the exception text is
                // shown in STAciklama instead of a dialog; an unknown sheet name gives a null
                // table and an empty grid.
                GRDExcel.DataSource = DS.Tables[comboExcelSayfa.Text];
            }
            catch (Exception ex)
            {
                STAciklama.Text = ex.ToString();

            }

        }

        private void comboSablon_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The direct base type's name is compared, so only items of a class derived directly
            // from a class named Sablon become AktifSablon; an item whose class is Sablon itself
            // passes only if Sablon's own base carries that name.
            if (comboSablon.SelectedItem != null && comboSablon.SelectedItem.GetType().BaseType.Name == "Sablon")
            {

                AktifSablon = (Sablon)comboSablon.SelectedItem;
                sablonYukle(AktifSablon);
            }
        }

        /// <summary>
        /// Clears GRDSabit and removes the field groups MenuGrup created, found by their "Alan"
        /// Tag. Groups are collected first and removed afterwards, since removing from
        /// cmenuSablon.Items inside the foreach would break the enumeration.
        /// </summary>
        private void sablonMenuAlanTemizle()
        {

            GRDSabit.Rows.Clear();
            List<ToolStripMenuItem> Grup = new List<ToolStripMenuItem>();

            foreach (object o in cmenuSablon.Items)
            {

                if (o.GetType().Name == "ToolStripMenuItem")
                {
                    ToolStripMenuItem MItem = (ToolStripMenuItem)o;
                    if (MItem.Tag != null && MItem.Tag.ToString() == "Alan")
                    {
                        MItem.DropDownItems.Clear();
                        Grup.Add(MItem);
                    }
                }
            }


            if (Grup.Count > 0)
            {
                foreach (ToolStripMenuItem g in Grup)
                {
                    cmenuSablon.Items.Remove(g);
                }
            }

        }

        private void Menutemizle()
        {
            cmenuSablon.Close();

            // Items 0 and 1 are the two designer clear items; removal stops at index 2 and leaves
            // that item to sablonMenuAlanTemizle, which removes it when it is a field group.
            // Walking backwards keeps the indices still to visit valid.
            for (int i = cmenuSablon.Items.Count - 1; i > 2; i--)
            {
                cmenuSablon.Items.RemoveAt(i);

            }
            // AktifSablon is already the newly chosen template here; dropping its fields' row
            // links lets SabitListeyeAlanEkle add them again to the cleared GRDSabit when a
            // template is chosen a second time.
            foreach (Alanlar Al in AktifSablon.AlanListesi)
            {
                Al.SabitSatir = null;
            }
        }

        private void sablonYukle(Sablon Sab)
        {



            // The menu is emptied before field groups, extra items, edit tools and the settings
            // submenu are appended in that order, so the settings submenu ends up last.
            // KullaniciAyarTemizle runs last to show no setting as chosen and to disable Save and
            // Delete on the fresh submenu.
            Menutemizle();
            sablonMenuAlanTemizle();
            MenuAlanYukle(Sab);
            EkMenuYukle(Sab);
            KolonDuzenlemeYukle();
            ParametreYukle(Sab);
            KullaniciAyarYukle();
            KullaniciAyarTemizle();

        }

        private void KullaniciAyarYukle()
        {
            // Removes the previous submenu and its separator before a new one is built.
            KullaniciAyarBosalt();
            // Each row holds a setting's name in AD and its stored text in AYARLAR.
            DataTable KL = AktifSablon.kullaniciAyarListesi();

            ToolStripMenuItem TAna = new ToolStripMenuItem("Kullanıcı Ayarları");


            ToolStripMenuItem TYen = new ToolStripMenuItem("Yeni", null, cmYeniKullaniciAyar_Click);
            ToolStripMenuItem TKaydet = new ToolStripMenuItem("Kaydet", null, cmKullaniciAyarKaydet_Click);
            ToolStripMenuItem TSil = new ToolStripMenuItem("Sil", null, cmKullaniciAyarSil_Click);
            kaYeni = TYen; kaKaydet = TKaydet; kaSil = TSil; kaAna = TAna;

            TAna.ImageScaling = ToolStripItemImageScaling.None;
            TSil.ImageScaling = ToolStripItemImageScaling.None;
            TKaydet.ImageScaling = ToolStripItemImageScaling.None;
            TYen.ImageScaling = ToolStripItemImageScaling.None;


            TAna.DropDownItems.Add(TYen);
            TAna.DropDownItems.Add(TKaydet);
            TAna.DropDownItems.Add(TSil);


            if (KL != null && KL.Rows.Count > 0)
            {
                ToolStripSeparator ts = new ToolStripSeparator();
                TAna.DropDownItems.Add(ts);

                foreach (DataRow d in KL.Rows)
                {
                    ToolStripMenuItem ayarMenu = new ToolStripMenuItem();
                    // This name does not start with cmKullanici, which is how KullaniciAyarBosalt
                    // and KullaniciAyarSecimTemizle pick out setting items.
                    ayarMenu.Name = "Ka1";
                    ayarMenu.Text = d["AD"].ToString();
                    // The settings text rides in Tag and is parsed by KullaniciAyarUygula when the
                    // item is clicked.
                    ayarMenu.Tag = d["AYARLAR"].ToString();
                    ayarMenu.Click += kullaniciAyarSec;
                    TAna.DropDownItems.Add(ayarMenu);
                }
            }

            // A new separator is made each call, since KullaniciAyarBosalt removed the previous
            // one.
            kaSpr = new ToolStripSeparator();
            cmenuSablon.Items.Add(kaSpr);
            cmenuSablon.Items.Add(TAna);

        }

        private void kullaniciAyarSec(object sender, EventArgs e)
        {
            // sender is one of the setting items made in KullaniciAyarYukle.
            ToolStripMenuItem TS = (ToolStripMenuItem)sender;
            SecAyar = TS;
            KullaniciAyarUygula();
            if (kaSil != null) { kaSil.Enabled = true; }
            if (kaKaydet != null) { kaKaydet.Enabled = true; }

        }

        /// <summary>
        /// Rebuilds the fixed rows and column mappings from SecAyar's text. Lines are split on CRLF
        /// or '&gt;' and each is AlanAdi|Kolonlar|OnDeger; lines with another number of parts are
        /// skipped. For example "ALAN1|--|3" adds ALAN1's fixed row with lookup ID 3 chosen and
        /// maps no column, while "ALAN2|[A][B]|x" maps columns A and B and keeps the default value,
        /// since x is not a number. Only fields named in the text get a fixed row.
        /// </summary>
        private void KullaniciAyarUygula()
        {
            GRDSabit.Rows.Clear();

            String[] KulAyarlari = SecAyar.Tag.ToString().Replace("\r\n", ">").Split('>');

            if (KulAyarlari.Length > 0)
            {

                foreach (String XS in KulAyarlari)
                {
                    String[] Satir = XS.Split('|');
                    if (Satir.Length == 3)
                    {
                        String AlanAdi = Satir[0];
                        String Kolonlar = Satir[1];
                        String OnDeger = Satir[2];
                        Alanlar Alan = AktifSablon.GetAlan(AlanAdi);
                        // A field added by a set (1.Birim..., 1.Adres...) that this template does not hold yet is passed over.
                        if (Alan == null) { continue; }
                        // Cleared so SabitListeyeAlanEkle does not skip this field.
                        Alan.SabitSatir = null;
                        long onSecimID;

                        // -5000 is the "no preset" value SabitListeyeAlanEkle checks for.
                        if (long.TryParse(OnDeger, out onSecimID) == false) { onSecimID = -5000; }

                        if (Alan.SabitOlamaz == false)
                        {
                            SabitListeyeAlanEkle(Alan, onSecimID);
                        }

                        // Columns are mapped only while a sheet is bound; "--" marks a field that
                        // had no column.
                        if (GRDExcel.Columns.Count > 0 & Kolonlar != "--")
                        {
                            // Splitting "[A][B]" on ']' gives "[A", "[B" and "", and the stripped
                            // empty name matches no column, so menuyeKolonSec ignores it.
                            foreach (String C in Kolonlar.Split(']'))
                            {

                                menuyeKolonSec(Alan, C.Replace("[", "").Replace("]", ""));
                            }
                        }

                    }
                }
            }
            // Unchecks every setting item before checking the applied one.
            KullaniciAyarSecimTemizle();
            SecAyar.Checked = true;
            lbSecilenKullaniciAyar.Text = "Kullanıcı Ayar\r\n" + SecAyar.Text;
            lbSecilenKullaniciAyar.ForeColor = Color.Crimson;
        }

        /// <summary>
        /// With more than three entries the submenu holds saved settings too; items whose Name does
        /// not start with cmKullanici are collected and removed outside the enumeration. Then the
        /// separator and the submenu leave cmenuSablon. On first use kaAna and kaSpr are null and
        /// nothing is removed.
        /// </summary>
        private void KullaniciAyarBosalt()
        {
            if (kaAna != null)
            {

                if (kaAna.DropDownItems.Count > 3)
                {

                    List<ToolStripMenuItem> TLS = new List<ToolStripMenuItem>();


                    foreach (object o in kaAna.DropDownItems)
                    {
                        if (o.GetType().Name == "ToolStripMenuItem")
                        {
                            ToolStripMenuItem TS = (ToolStripMenuItem)o;

                            if (TS.Name.StartsWith("cmKullanici") == false)
                            {
                                TLS.Add(TS);
                            }
                        }
                    }

                    if (TLS.Count > 0)
                    {
                        foreach (ToolStripMenuItem T in TLS)
                        {
                            kaAna.DropDownItems.Remove(T);
                        }
                    }
                }
            }


            if (kaSpr != null) cmenuSablon.Items.Remove(kaSpr);
            if (kaAna != null) cmenuSablon.Items.Remove(kaAna);
        }

        /// <summary>
        /// Needs kaAna set, which KullaniciAyarYukle does; three or fewer entries means there are
        /// no saved settings to uncheck.
        /// </summary>
        private void KullaniciAyarSecimTemizle()
        {
            if (kaAna.DropDownItems.Count > 3)
            {
                foreach (object o in kaAna.DropDownItems)
                {
                    if (o.GetType().Name == "ToolStripMenuItem")
                    {
                        ToolStripMenuItem TS = (ToolStripMenuItem)o;

                        if (TS.Name.StartsWith("cmKullanici") == false)
                        {
                            TS.Checked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets to the not-chosen state: gray label, no SecAyar, Save and Delete disabled.
        /// </summary>
        private void KullaniciAyarTemizle()
        {
            lbSecilenKullaniciAyar.Text = "Kullanıcı Ayar\r\nSeçilmedi";
            lbSecilenKullaniciAyar.ForeColor = Color.DarkGray;
            SecAyar = null;
            if (kaSil != null) kaSil.Enabled = false;
            if (kaKaydet != null) kaKaydet.Enabled = false;
        }

        /// <summary>
        /// Adds one GRDSabit row per field, numbered from 1 in column 0, and links row and field
        /// both ways through the row's Tag and the field's SabitSatir; a field that already has a
        /// row is skipped, which keeps repeated calls from duplicating it. Only a field with a
        /// lookup table and no BagliAlan gets a list in its value combo; the others take typed
        /// text.
        /// </summary>
        private void SabitListeyeAlanEkle(Alanlar Alan, long onDeger = -5000)
        {

            if (Alan.SabitSatir != null) return;

            int Sat = GRDSabit.Rows.Add();
            GRDSabit.Rows[Sat].Cells[0].Value = Sat + 1;
            GRDSabit.Rows[Sat].Cells[1].Value = Alan.Etiket;

            Alan.SabitSatir = GRDSabit.Rows[Sat];
            GRDSabit.Rows[Sat].Tag = Alan;

            DataGridViewComboBoxCell CBS = (DataGridViewComboBoxCell)GRDSabit.Rows[Sat].Cells[2];

            if (Alan.Tablo != null & Alan.BagliAlan == null)
            {
                CBS.DataSource = Alan.Tablo;
                CBS.DisplayMember = "AD";
                CBS.ValueMember = "ID";
                // Varsayilan names the default; a preset ID found in the table replaces it with
                // that row's AD, and the row whose AD matches is selected, else the first row.
                // With rows 1 "Adet" and 2 "Kg" and Varsayilan "Kg": no preset gives 2, preset 1
                // gives 1, preset 9 gives 2, and Varsayilan "Lt" gives 1.
                String DefaultText = Alan.Varsayilan;

                if (onDeger != -5000)
                {
                    DataRow[] DR = Alan.Tablo.Select("ID=" + onDeger.ToString());
                    if (DR.Length > 0) DefaultText = DR[0]["AD"].ToString();
                }



                if (Alan.Tablo.Rows.Count > 0)
                {
                    // Single quotes are doubled for the DataTable filter syntax, and a null
                    // default is searched as empty text.
                    DataRow[] DRow = Alan.Tablo.Select("AD='" + (DefaultText ?? "").Replace("'", "''") + "'");
                    if (DRow.Length > 0)
                    {
                        CBS.Value = DRow[0]["ID"];
                    }
                    else
                    {
                        CBS.Value = Alan.Tablo.Rows[0]["ID"];
                    }
                }
            }
        }

        /// <summary>
        /// For each visible field: a fixed row unless SabitOlamaz, and a menu item under the group
        /// named GrupAdi, which MenuGrup creates on first use. Item and field point at each other
        /// through Tag and Alan.Menu, which MenuyeTikla and Alantemizle use to recolor and enable
        /// it. Fields that take several columns (BirAdet false) start with a count of zero in their
        /// text; fields with BagliAlan start disabled until the field they depend on is mapped.
        /// </summary>
        private void MenuAlanYukle(Sablon Sab)
        {

            foreach (Alanlar Alan in Sab.AlanListesi)
            {
                if (Alan.Gorunur == true)
                {

                    if (Alan.SabitOlamaz == false)
                    {
                        SabitListeyeAlanEkle(Alan);
                    }
                    ToolStripMenuItem MG = MenuGrup(Alan.GrupAdi);
                    MG.Image = ResimList1.Images[9];
                    ToolStripMenuItem MI = new ToolStripMenuItem(Alan.Etiket);
                    MI.Image = ResimList1.Images[7];
                    MI.ImageScaling = ToolStripItemImageScaling.None;
                    Alan.Menu = MI;
                    MI.Tag = Alan;
                    if (Alan.BirAdet == false) MI.Text = MI.Text + " [ 0 ]";
                    if (Alan.BagliAlan != null) MI.Enabled = false;
                    MI.Click += MenuyeTikla;

                    MG.DropDownItems.Add(MI);
                }


            }
        }

        private void EkMenuYukle(Sablon Sab)
        {
            // The added-fields menu is named EKLENEN; extra items follow a separator only when the
            // template has any.
            Sab.EklenenMenu.Name = "EKLENEN";
            if (Sab.EkMenu.Count > 0)
            {
                cmenuSablon.Items.Add(new ToolStripSeparator());
                foreach (ToolStripMenuItem MItem in Sab.EkMenu)
                {
                    MItem.Image = ResimList1.Images[8];
                    MItem.ImageScaling = ToolStripItemImageScaling.None;
                    cmenuSablon.Items.Add(MItem);
                }
            }
        }

        /// <summary>
        /// One checkbox per template parameter, stacked 20 pixels apart from y = 18, so the third
        /// sits at 58; ParamObje keeps the box on its field. Varsayilan "1" or "0" becomes true or
        /// false, and text that does not then read true or false makes bool.Parse throw.
        /// </summary>
        private void ParametreYukle(Sablon Sab)
        {
            groupParametreler.Controls.Clear();
            foreach (Alanlar Alan in Sab.Parametreler)
            {
                int Sayi = groupParametreler.Controls.Count;

                CheckBox CH = new CheckBox();
                CH.Location = new Point(5, 18 + (Sayi * 20));
                CH.AutoSize = true;
                CH.Name = Alan.AlanAdi + "Prm";
                CH.Text = Alan.Etiket;
                CH.Checked = bool.Parse(Alan.Varsayilan.Replace("1", "true").Replace("0", "false"));
                CH.ForeColor = Color.DimGray;
                Alan.ParamObje = CH;
                groupParametreler.Controls.Add(CH);
            }
        }


        /// <summary>
        /// Appends a separator and the Düzenle submenu of grid tools: add, fill, replace and
        /// duplicate a column, generate barcodes, delete the current row, delete empty rows.
        /// Shortcuts are Ctrl+F10, Ctrl+D, Ctrl+H, Ctrl+P, Ctrl+Delete and Ctrl+Shift+Delete;
        /// barcode generation has none.
        /// </summary>
        private void KolonDuzenlemeYukle()
        {
            cmenuSablon.Items.Add(new ToolStripSeparator());
            ToolStripMenuItem KolonDuz = new ToolStripMenuItem("Düzenle");
            KolonDuz.Image = ResimList1.Images[10];
            KolonDuz.ImageScaling = ToolStripItemImageScaling.None;
            cmenuSablon.Items.Add(KolonDuz);

            ToolStripMenuItem KolonYeni = new ToolStripMenuItem("KolonEkle");
            KolonYeni.Click += KolonEkle;
            KolonYeni.Image = ResimList1.Images[6];
            KolonYeni.ImageScaling = ToolStripItemImageScaling.None;
            KolonYeni.ShortcutKeys = (Keys.F10 | Keys.Control);

            ToolStripMenuItem KolonDoldurMenu = new ToolStripMenuItem("Doldur");
            KolonDoldurMenu.Click += KolonDoldur;
            KolonDoldurMenu.Image = ResimList1.Images[11];
            KolonDoldurMenu.ImageScaling = ToolStripItemImageScaling.None;
            KolonDoldurMenu.ShortcutKeys = (Keys.D | Keys.Control);

            ToolStripMenuItem KolonDegistirMenu = new ToolStripMenuItem("Değiştir");
            KolonDegistirMenu.Click += KolonDegistir;
            KolonDegistirMenu.Image = ResimList1.Images[12];
            KolonDegistirMenu.ImageScaling = ToolStripItemImageScaling.None;
            KolonDegistirMenu.ShortcutKeys = (Keys.H | Keys.Control);


            ToolStripMenuItem KolonKopyala = new ToolStripMenuItem("Çoğalt");
            KolonKopyala.Click += KolonCogalt;
            KolonKopyala.Image = ResimList1.Images[12];
            KolonKopyala.ImageScaling = ToolStripItemImageScaling.None;
            KolonKopyala.ShortcutKeys = (Keys.P | Keys.Control);

            ToolStripMenuItem KolonSatirSil = new ToolStripMenuItem("Satır Sil");
            KolonSatirSil.Click += SatirSil;
            KolonSatirSil.Image = ResimList1.Images[15];
            KolonSatirSil.ImageScaling = ToolStripItemImageScaling.None;
            KolonSatirSil.ShortcutKeys = (Keys.Delete | Keys.Control);

            ToolStripMenuItem KolonBosSil = new ToolStripMenuItem("Tüm Boş Satırları Sil");
            KolonBosSil.Click += BosSatirSil;
            KolonBosSil.Image = ResimList1.Images[13];
            KolonBosSil.ImageScaling = ToolStripItemImageScaling.None;
            KolonBosSil.ShortcutKeys = (Keys.Delete | Keys.Shift | Keys.Control);

            ToolStripMenuItem KolonBarkodUret = new ToolStripMenuItem("Barkod Üret");
            KolonBarkodUret.Click += BarkodUret;
            KolonBarkodUret.Image = ResimList1.Images[0];
            KolonBarkodUret.ImageScaling = ToolStripItemImageScaling.None;

            KolonDuz.DropDownItems.Add(KolonYeni);
            KolonDuz.DropDownItems.Add(KolonDoldurMenu);
            KolonDuz.DropDownItems.Add(KolonDegistirMenu);
            KolonDuz.DropDownItems.Add(KolonKopyala);
            KolonDuz.DropDownItems.Add(new ToolStripSeparator());
            KolonDuz.DropDownItems.Add(KolonBarkodUret);
            KolonDuz.DropDownItems.Add(KolonSatirSil);
            KolonDuz.DropDownItems.Add(KolonBosSil);

        }

        /// <summary>
        /// Fills blank cells of the current column after a confirmation that defaults to No. Cells
        /// that already hold trimmed text are skipped and use up no number, so with base
        /// 999000000001 and blanks on rows 1 and 4 those rows get 9990000000012 and 9990000000029.
        /// EndEdit first commits a pending cell edit.
        /// </summary>
        private void BarkodUret(object sender, EventArgs e)
        {
            GRDExcel.EndEdit();
            if (GRDExcel.DataSource != null && GRDExcel.Columns.Count > 0 && GRDExcel.Rows.Count > 0)
            {
                if (MessageBox.Show("Tüm Boş Satırlara Barkod Üretilsin mi?", "UYARI", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    // Each empty row of the current column gets the next sequential 12-digit base
                    // followed by its check digit, so the written values are 13 digits.
                    long BR = Convert.ToInt64(YeniBarkodVer());
                    foreach (DataGridViewRow R in GRDExcel.Rows)
                    {
                        if (Convert.ToString(R.Cells[GRDExcel.CurrentCell.ColumnIndex].Value).Trim() != "") continue;
                        R.Cells[GRDExcel.CurrentCell.ColumnIndex].Value = BR.ToString("#0") + CheckDigit(BR.ToString("#0"));
                        BR++;
                    }
                    GRDExcel.EndEdit();
                }
            }
        }

        /// <summary>
        /// Looks at stored barcodes that are numeric, 13 characters long and start with 99, takes
        /// the largest 12-digit prefix and adds one; with none found it gives 999000000001. A
        /// result of 0, the fallback passed to SQLDecimal, becomes 999000000000.
        /// </summary>
        public string YeniBarkodVer()
        {
            decimal kod = DataLayer.SQLDecimal("SELECT  " +
                        "CAST(ISNULL(MAX(CONVERT(bigint,SUBSTRING(BARKOD,1,12))),999000000000)+1 AS DECIMAL(18,0)) AS BARKOD " +
                        "FROM STOK_BARKOD   " +
                      "WHERE (ISNUMERIC(BARKOD)>0) AND " +
                      " ({ fn LENGTH(BARKOD) } = 13) AND " +
                      "(SUBSTRING(BARKOD, 1, 2)='99')", 0.00M, ErpProgram.dbInfo);

            if (kod == 0) kod = 999000000000;
            return kod.ToString();
        }

        /// <summary>
        /// Weights the digits 1 and 3 alternately from the left and returns what brings the sum up
        /// to the next multiple of ten. For 999000000001 the weight-1 digits sum to 18 and the
        /// weight-3 digits to 10, giving 18 + 30 = 48 and 50 - 48 = 2; a sum already a multiple of
        /// ten gives 0. Input that does not parse as a number returns "-1".
        /// </summary>
        public string CheckDigit(string data)
        {
            double result = -1;

            if (double.TryParse(data, out result))
            {
                result = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    int bit = int.Parse(data.Substring(i, 1));
                    if (i % 2 == 0)
                    {
                        result += bit;
                    }
                    else
                    {
                        result += bit * 3;
                    }
                }
                result = Math.Ceiling(result / 10) * 10 - result;
            }

            return result.ToString();
        }

        /// <summary>
        /// Adds a "Kopya-" column with the same type and copies the values row by row. A name already
        /// in the table takes one more "Kopya-" in front.
        /// </summary>
        private void KolonCogalt(object sender, EventArgs e)
        {
            GRDExcel.EndEdit();
            if (GRDExcel.Columns.Count > 0 && GRDExcel.CurrentCell != null)
            {
                String KN = GRDExcel.Columns[GRDExcel.CurrentCell.ColumnIndex].Name;
                if (KN != null && KN != "")
                {
                    DataTable DT = (DataTable)GRDExcel.DataSource;
                    DataColumn DC = DT.Columns[KN];

                    DataColumn NDC = new DataColumn();
                    NDC.ColumnMapping = DC.ColumnMapping;
                    NDC.ColumnName = "Kopya-" + DC.ColumnName;
                    while (DT.Columns.Contains(NDC.ColumnName)) NDC.ColumnName = "Kopya-" + NDC.ColumnName;
                    NDC.DataType = DC.DataType;
                    DT.Columns.Add(NDC);
                    // When the grid made no column for the new table column, one is added by hand
                    // and bound to it by DataPropertyName.
                    if (!GRDExcel.Columns.Contains(NDC.ColumnName)) GRDExcel.Columns.Add(new DataGridViewTextBoxColumn { Name = NDC.ColumnName, DataPropertyName = NDC.ColumnName });

                    foreach (DataRow DRow in DT.Rows)
                    {
                        DRow[NDC.ColumnName] = DRow[DC.ColumnName];
                    }

                }
            }
        }

        /// <summary>
        /// Removes every row whose value in the current column is empty text; a DBNull cell counts
        /// as empty, because its ToString is "". The grid column's Name is used as the DataTable
        /// column name. Rows are gathered first and removed after the loop, so the enumeration is
        /// not changed under it.
        /// </summary>
        private void BosSatirSil(object sender, EventArgs e)
        {
            GRDExcel.EndEdit();
            if (GRDExcel.Columns.Count > 0 && GRDExcel.Rows.Count > 0)
            {
                if (GRDExcel.CurrentCell != null)
                {
                    DataGridViewColumn DC = GRDExcel.Columns[GRDExcel.CurrentCell.ColumnIndex];
                    if (MessageBox.Show(DC.HeaderText + " Kolununa göre boş satırlar silinsinmi?", "Silme Onayı", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        DataTable DT = (DataTable)GRDExcel.DataSource;
                        List<DataRow> DRS = new List<DataRow>();
                        foreach (DataRow DR in DT.Rows)
                        {
                            if (DR[DC.Name] == null || DR[DC.Name].ToString() == "") DRS.Add(DR);
                        }

                        if (DRS.Count > 0)
                        {
                            foreach (DataRow DR in DRS)
                            {
                                DT.Rows.Remove(DR);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deleting the bound row only marks a loaded DataRow as Deleted. The loop then removes
        /// that row from the table. It returns at once because only one row is affected, and
        /// because the collection has just changed under the foreach.
        /// </summary>
        private void SatirSil(object sender, EventArgs e)
        {
            GRDExcel.EndEdit();
            if (GRDExcel.Rows.Count > 0)
            {
                if (GRDExcel.CurrentRow != null && MessageBox.Show("Seçili satır silinsin mi?", "Silme Onayı", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Deleted through the bound row: Mono's grid would remove only its own row.
                    ((DataRowView)GRDExcel.CurrentRow.DataBoundItem).Delete();
                    DataTable DT = (DataTable)GRDExcel.DataSource;
                    foreach (DataRow DR in DT.Rows)
                    {
                        if (DR.RowState == DataRowState.Deleted)
                        {
                            DT.Rows.Remove(DR);
                            return;
                        }
                    }
                }
            }
        }

        private void KolonDegistir(object sender, EventArgs e)
        {
            GRDExcel.EndEdit();
            if (GRDExcel.DataSource != null && GRDExcel.Columns.Count > 0 && GRDExcel.Rows.Count > 0)
            {
                // Opens FKolon modally on the bound grid in DEGISTIR mode; the dialog works on
                // GRDExcel itself.
                FKolon KE = new FKolon(GRDExcel, "DEGISTIR");
                KE.ShowDialog();
            }
        }

        private void KolonDoldur(object sender, EventArgs e)
        {
            GRDExcel.EndEdit();
            if (GRDExcel.DataSource != null && GRDExcel.Columns.Count > 0 && GRDExcel.Rows.Count > 0)
            {

                // Same dialog in DOLDUR mode, shown only when a sheet with rows is bound.
                FKolon KE = new FKolon(GRDExcel, "DOLDUR");
                KE.ShowDialog();
            }
        }

        /// <summary>
        /// Adds a text column named YENIKOLON plus the table's column count before the add, e.g.
        /// YENIKOLON5 for a five-column sheet. DefaultValue "" gives existing rows empty text
        /// instead of DBNull. DisplayIndex puts it where the current column was, shifting that
        /// column right; with no current cell it goes first.
        /// </summary>
        private void KolonEkle(object sender, EventArgs e)
        {

            DataTable DT = (DataTable)GRDExcel.DataSource;
            if (DT != null)
            {
                string YeniAdi = "YENIKOLON" + DT.Columns.Count.ToString();
                int kolIndex = 0;
                if (GRDExcel.CurrentCell != null) kolIndex = GRDExcel.CurrentCell.ColumnIndex;

                DataColumn DC = new DataColumn(YeniAdi, System.Type.GetType("System.String"));
                DC.DefaultValue = "";
                DT.Columns.Add(DC);
                // Mono's grid does not add a column for a table column added after binding.
                if (!GRDExcel.Columns.Contains(YeniAdi)) GRDExcel.Columns.Add(new DataGridViewTextBoxColumn { Name = YeniAdi, DataPropertyName = YeniAdi });

                GRDExcel.Columns[YeniAdi].DisplayIndex = kolIndex;
            }
        }

        /// <summary>
        /// Returns the top-level menu item whose text equals GrupAd, or adds a new one tagged
        /// "Alan" so that sablonMenuAlanTemizle can find and remove it.
        /// </summary>
        private ToolStripMenuItem MenuGrup(String GrupAd)
        {

            foreach (object o in cmenuSablon.Items)
            {
                if (o.GetType().Name == "ToolStripMenuItem")
                {
                    ToolStripMenuItem MItem = (ToolStripMenuItem)o;
                    if (MItem.Text == GrupAd) return MItem;
                }
            }

            ToolStripMenuItem MGrup = new ToolStripMenuItem(GrupAd);
            MGrup.Tag = "Alan";
            cmenuSablon.Items.Add(MGrup);

            return MGrup;
        }

        /// <summary>
        /// Maps the current GRDExcel column to the field behind the clicked item. A one-column
        /// field (BirAdet) drops its earlier column first and its item is disabled until cleared.
        /// The header shows the column name with the field label below, the column turns yellow and
        /// carries the field in Tag for cmAlanTemizle_Click, and the field's fixed row turns gray
        /// and read-only because the column now supplies the value. The dependent field from
        /// AltAlan becomes pickable.
        /// </summary>
        private void MenuyeTikla(object sender, EventArgs e)
        {
            if (GRDExcel.Columns.Count > 0 && GRDExcel.CurrentCell != null)
            {
                ToolStripMenuItem Menu = (ToolStripMenuItem)sender;
                Alanlar Alan = (Alanlar)Menu.Tag;
                DataGridViewColumn Kol = GRDExcel.Columns[GRDExcel.CurrentCell.ColumnIndex];
                DataGridViewRow SatirTemp = Alan.SabitSatir;
                if (Alan.BirAdet == true) Alan.KolonTemizle();
                Alan.KolonEkle(Kol);
                Kol.Tag = Alan;
                if (Alan.BirAdet) Alan.Menu.Enabled = false;
                Kol.HeaderText = Kol.Name + Environment.NewLine + "[" + Alan.Etiket + "]";
                Kol.DefaultCellStyle.BackColor = Color.Yellow;
                Alanlar AA = AktifSablon.AltAlan(Alan);
                if (AA != null) AA.Menu.Enabled = true;
                if (SatirTemp != null)
                {
                    SatirTemp.DefaultCellStyle.BackColor = Color.DimGray;
                    SatirTemp.ReadOnly = true;
                }
                Menu.BackColor = Color.LightGreen;
            }
        }

        /// <summary>
        /// The same mapping by column name, used when a saved setting is applied; a name not in the
        /// grid is ignored, and the field's own menu item is colored since there is no clicked
        /// sender.
        /// </summary>
        private void menuyeKolonSec(Alanlar Alan, String KolonAd)
        {
            if (GRDExcel.Columns.Contains(KolonAd))
            {
                DataGridViewColumn Kol = GRDExcel.Columns[KolonAd];
                DataGridViewRow SatirTemp = Alan.SabitSatir;
                if (Alan.BirAdet == true) Alan.KolonTemizle();
                Alan.KolonEkle(Kol);
                Kol.Tag = Alan;
                if (Alan.BirAdet) Alan.Menu.Enabled = false;
                Kol.HeaderText = Kol.Name + Environment.NewLine + "[" + Alan.Etiket + "]";
                Kol.DefaultCellStyle.BackColor = Color.Yellow;
                Alanlar AA = AktifSablon.AltAlan(Alan);
                if (AA != null) AA.Menu.Enabled = true;
                if (SatirTemp != null)
                {
                    SatirTemp.DefaultCellStyle.BackColor = Color.DimGray;
                    SatirTemp.ReadOnly = true;
                }
                Alan.Menu.BackColor = Color.LightGreen;
            }
        }

        /// <summary>
        /// Acts only on a column that carries a field in its Tag; the item is enabled again after
        /// Alantemizle.
        /// </summary>
        private void cmAlanTemizle_Click(object sender, EventArgs e)
        {
            if (GRDExcel.Columns.Count > 0 && GRDExcel.CurrentCell != null && GRDExcel.Columns[GRDExcel.CurrentCell.ColumnIndex].Tag != null)
            {

                Alanlar Alan = (Alanlar)GRDExcel.Columns[GRDExcel.CurrentCell.ColumnIndex].Tag;
                Alantemizle(Alan);
                Alan.Menu.Enabled = true;
            }
        }

        /// <summary>
        /// Undoes one mapping: the column is looked up in the field's Kolon list by the current
        /// cell's column, its header, color and Tag go back to plain, KolonCikar drops it, the
        /// fixed row becomes editable again, and the dependent field from AltAlan is cleared the
        /// same way. The menu item is re-enabled but disabled for a field with BagliAlan. Needs a
        /// current cell in GRDExcel.
        /// </summary>
        private void Alantemizle(Alanlar Al)
        {
            Al.Menu.Enabled = true;
            Al.Menu.BackColor = Control.DefaultBackColor;
            if (Al.BagliAlan != null) Al.Menu.Enabled = false;

            int idx = Al.Kolon.IndexOf(GRDExcel.Columns[GRDExcel.CurrentCell.ColumnIndex]);
            // A dependent field, reached through AltAlanTemizle, is cleared from its own column.
            if (idx == -1 && Al.Kolon.Count > 0) idx = 0;
            if (idx > -1)
            {
                Al.Kolon[idx].HeaderText = Al.Kolon[idx].Name;
                Al.Kolon[idx].DefaultCellStyle.BackColor = Color.White;
                Al.Kolon[idx].Tag = null;
                Al.KolonCikar(Al.Kolon[idx]);
                DataGridViewRow Satir = Al.SabitSatir;
                if (Satir != null)
                {
                    Satir.DefaultCellStyle.BackColor = Control.DefaultBackColor;
                    Satir.ReadOnly = false;
                }

                AltAlanTemizle(Al);
            }
        }

        /// <summary>
        /// Recursion ends when AltAlan gives null, so a chain of dependent fields is cleared link
        /// by link.
        /// </summary>
        private void AltAlanTemizle(Alanlar Al)
        {
            Alanlar Alan = AktifSablon.AltAlan(Al);
            if (Alan != null && Alan.Kolon != null)
            {
                Alantemizle(Alan);
            }
        }

        private void btnExcelAktar_Click(object sender, EventArgs e)
        {

            DialogResult sonuc = MessageBox.Show("Aktarım Başlansınmı?", "Aktarım", MessageBoxButtons.YesNo);
            long AktarimSure = 0;
            // The stopwatch runs from the confirmation on, and whole seconds are logged: 2500 ms
            // shows as 2.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            if (sonuc == DialogResult.Yes && AktifSablon != null)
            {
                // Before running, the current mapping is stored under the name "Son Aktarım".
                AktifSablon.KullaniciAyarKaydet(GRDExcel, GRDSabit, "Son Aktarım", false);
                TXTKayit.Text += "Veri Aktarım Tip Adı    : " + AktifSablon.SablonAdi + Environment.NewLine;
                TXTKayit.Text += "Excel Dosyası : " + textExcelDosya.Text + Environment.NewLine;
                TXTKayit.Text += "Başlangıç     : " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString() + Environment.NewLine;
                TXTKayit.Text += new string('-', 50) + Environment.NewLine;
                tabControl1.SelectedTab = tabLOG;
                // The timer refreshes the progress label every 3 seconds; its ticks run on the UI
                // thread, so they appear only while AktarimBaslat lets messages through.
                timer1.Enabled = true;
                // Grid, log box and progress bar are handed over by reference; this call returns
                // when the import ends or stops.
                AktifSablon.AktarimBaslat(ref GRDExcel, ref TXTKayit, ref prgBar1);
                AktarimSure = (sw.ElapsedMilliseconds / 1000);
                TXTKayit.Text += "Aktarım Süresi : " + AktarimSure.ToString() + " saniye ";
                timer1.Enabled = false;
                prgBar1.Value = 0;
                // STDur_Click sets this shared flag; it is cleared here so it does not carry over
                // to the next import.
                ErpProgram.IslemDursun = false;
            }
        }

        private void GRDSabit_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // A combo with no lookup list takes typed text, which CellValidating makes its value.
            // Mono parses the edited text with the type of the value already there: held as text,
            // a picked name is taken, and CellValueChanged puts its ID back.
            if (e.Control is ComboBox CB && GRDSabit.CurrentCell is DataGridViewComboBoxCell Cell)
            {
                CB.DropDownStyle = Cell.DataSource == null ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                if (Cell.Value != null) Cell.Value = Cell.Value.ToString();
            }

        }

        /// <summary>
        /// For the value column only: when the combo's shown text is "Custom", focus moves to the
        /// row's first cell and editing starts there.
        /// </summary>
        private void GRDSabit_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (GRDSabit == null || GRDSabit.CurrentCell.ColumnIndex != 2) return;

            DataGridViewComboBoxCell Ccb = (DataGridViewComboBoxCell)GRDSabit.CurrentCell;

            if (Ccb.FormattedValue != null)
            {
                if (Ccb.FormattedValue.ToString() == "Custom")
                {
                    GRDSabit.CurrentCell = GRDSabit.Rows[GRDSabit.CurrentCell.RowIndex].Cells[0];
                    GRDSabit.BeginEdit(true);
                }
            }
        }

        /// <summary>
        /// For a combo with no lookup table, the typed text becomes its only item and its value, so
        /// the cell accepts text it never listed; typing "ABC" leaves Items ["ABC"] and Value
        /// "ABC", and empty text leaves no items.
        /// </summary>
        private void GRDSabit_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {

            if (e.ColumnIndex == 2)
            {
                DataGridViewComboBoxCell Current = (DataGridViewComboBoxCell)GRDSabit.CurrentRow.Cells[e.ColumnIndex];
                if (Current.DataSource == null)
                {
                    Current.Items.Clear();
                    if (e.FormattedValue.ToString() != "") Current.Items.Add(e.FormattedValue.ToString());
                    Current.Value = e.FormattedValue;
                }
            }
        }

        /// <summary>
        /// Mono's combo cell keeps the picked item's text as its value: the item's ID is put in its
        /// place, as the templates and the saved settings read it.
        /// </summary>
        private void GRDSabit_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 2 && GRDSabit.Rows[e.RowIndex].Cells[2] is DataGridViewComboBoxCell Cell && Cell.DataSource is DataTable Tablo && Cell.Value is string Metin)
            {
                // With rows 1 "Adet" and 2 "Kg", picking "Kg" leaves the value 2; text with no
                // matching row stays as it is.
                DataRow[] DR = Tablo.Select("AD='" + Metin.Replace("'", "''") + "'");
                if (DR.Length > 0) Cell.Value = DR[0]["ID"];
            }
        }

        /// <summary>
        /// Mono shows a combo cell's value itself: the lookup item's name is shown for its ID, and
        /// DegerGetir's bit branch reads that name ("Varsayılan", "Dahil", "Haric").
        /// </summary>
        private void GRDSabit_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 2 && e.Value != null && GRDSabit.Rows[e.RowIndex].Cells[2] is DataGridViewComboBoxCell Cell && Cell.DataSource is DataTable Tablo && long.TryParse(e.Value.ToString(), out long Id))
            {
                // ID 2 shows as "Kg" in that example; a value that is not a whole number, or an ID
                // not in the table, is shown as it is.
                DataRow[] DR = Tablo.Select("ID=" + Id);
                if (DR.Length > 0) { e.Value = DR[0]["AD"]; e.FormattingApplied = true; }
            }
        }

        /// <summary>
        /// A value-column error is handled by emptying the cell; handling the event keeps the grid
        /// from showing its own error dialog.
        /// </summary>
        private void GRDSabit_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

            if (e.ColumnIndex == 2)
            {

                DataGridViewComboBoxCell Current = (DataGridViewComboBoxCell)GRDSabit.Rows[e.RowIndex].Cells[e.ColumnIndex];
                Current.Value = null;


            }
        }

        /// <summary>
        /// After confirmation every mapping of the template is dropped through KolonTemizle.
        /// </summary>
        private void cmTumAlanTemizle_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Tüm Seçili Alanlar Temizlensin mi?", "Temizleme Uyarısı", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (AktifSablon != null)
                {
                    AktifSablon.KolonTemizle();
                }
            }
        }

        /// <summary>
        /// Raised for each item added, so the Eklenen Alanlar item gets its handler whenever it
        /// joins the menu.
        /// </summary>
        private void cmenuSablon_ItemAdded(object sender, ToolStripItemEventArgs e)
        {

            if (e.Item.Text == "Eklenen Alanlar")
            {
                ((ToolStripMenuItem)e.Item).DropDownOpened += MenuTiklaDoldur;
            }
        }

        /// <summary>
        /// On opening, each item two levels down gets MenuyeTikla wired exactly once: removing it
        /// first keeps repeated openings from stacking handlers. The price-name field among them
        /// also gets its fixed row.
        /// </summary>
        private void MenuTiklaDoldur(object sender, EventArgs e)
        {
            ToolStripMenuItem MI = (ToolStripMenuItem)sender;

            foreach (ToolStripMenuItem T in MI.DropDownItems)
            {
                foreach (ToolStripMenuItem T1 in T.DropDownItems)
                {
                    T1.Click -= MenuyeTikla;
                    T1.Click += MenuyeTikla;
                    SabitlereEkFiyatEkle(T1);
                }
            }
        }

        /// <summary>
        /// Only a group tagged "E" is processed; its fields get fixed rows unless SabitOlamaz, and
        /// the Tag becomes "H" so later calls skip it.
        /// </summary>
        private void SabitListeyeEkAlanEkle(ToolStripMenuItem TMI)
        {

            if (TMI.Tag.ToString() == "E")
            {
                foreach (ToolStripMenuItem T1 in TMI.DropDownItems)
                {
                    if (T1.Tag != null)
                    {
                        Alanlar Al = (Alanlar)T1.Tag;
                        if (Al.SabitOlamaz == false) SabitListeyeAlanEkle(Al);
                    }
                }
                TMI.Tag = "H";
            }
        }

        /// <summary>
        /// Only the STOK_FIYAT_AD field is added; repeat calls add nothing, because
        /// SabitListeyeAlanEkle skips fields that already have a row.
        /// </summary>
        private void SabitlereEkFiyatEkle(ToolStripMenuItem TSMI)
        {

            if (TSMI.Tag != null)
            {
                Alanlar Al = (Alanlar)TSMI.Tag;
                if (Al.AlanAdi == "STOK_FIYAT_AD")
                {
                    SabitListeyeAlanEkle(Al);
                }
            }
        }

        private void cmlogTemizle_Click(object sender, EventArgs e)
        {
            TXTKayit.Text = "";
        }

        private void TXTKayit_TextChanged(object sender, EventArgs e)
        {
            // Progress is shown as maximum / value each time the import writes to the log.
            STAciklama.Text = prgBar1.Maximum.ToString() + " / " + prgBar1.Value.ToString();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The same progress text, refreshed between log writes while the timer runs.
            STAciklama.Text = prgBar1.Maximum.ToString() + " / " + prgBar1.Value.ToString();
        }

        /// <summary>
        /// Builds the chosen importer's controls in panel2, passing the log box and progress bar by
        /// reference. Matching is by the shown text, so the combo entries and these strings must
        /// stay in step.
        /// </summary>
        private void comboDigerProgram_SelectedIndexChanged(object sender, EventArgs e)
        {
            panel2.Controls.Clear();
            if (comboDigerProgram.Text == "Norsatia")
            {
                DPNorsatia DE = new DPNorsatia(ref TXTLog, ref prgBar1);
                DE.Goster(ref panel2);
            }
            if (comboDigerProgram.Text == "Advan")
            {
                DPAdvan DE = new DPAdvan(ref TXTLog, ref prgBar1);
                DE.Goster(ref panel2);
            }
            if (comboDigerProgram.Text == "VegaWin")
            {
                DPVegaWin DE = new DPVegaWin(ref TXTLog, ref prgBar1);
                DE.Goster(ref panel2);
            }
            if (comboDigerProgram.Text == "Eta")
            {
                DPEta DE = new DPEta(ref TXTLog, ref prgBar1);
                DE.Goster(ref panel2);
            }
        }

        /// <summary>
        /// Undoes recorded inserts: each DataKayit in DataLayer.SQListe names a table and row ID,
        /// and rows are deleted newest first, so with three records the loop reads indexes 2, 1 and
        /// 0. Deletes that fail are put at the front of HataliKayit, which keeps their original
        /// order, and become the new list, so another click retries only them.
        /// </summary>
        private void STZaman_Click(object sender, EventArgs e)
        {

            if (DataLayer.SQListe != null && DataLayer.SQListe.Count > 0)
            {
                if (MessageBox.Show("Aktarılan İşlemler Geri Alınacak Eminmisiniz", "DİKKAT", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    List<DataKayit> HataliKayit = new List<DataKayit>();
                    STAciklama.Text = "İşlemler Geri Alınıyor [" + DataLayer.SQListe.Count + "]";
                    // Lets the label repaint before the delete loop starts.
                    Application.DoEvents();
                    prgBar1.Minimum = 0;
                    prgBar1.Maximum = DataLayer.SQListe.Count;
                    prgBar1.Value = 0;

                    for (int i = DataLayer.SQListe.Count; i > 0; i--)
                    {

                        prgBar1.Value++;
                        STAciklama.Text = "Aktarım Geri Alınıyor ...!  [ " + prgBar1.Maximum + " > " + prgBar1.Value + " ]";
                        DataKayit dKayit = DataLayer.SQListe[i - 1];
                        String Skript = "DELETE FROM " + dKayit.Tablo + " WHERE ID=" + dKayit.Id;
                        if (DataLayer.SQLCalistir(Skript, ErpProgram.dbInfo) == false)
                        {
                            HataliKayit.Insert(0, dKayit);
                        }
                    }

                    DataLayer.SQListe.Clear();
                    DataLayer.SQListe.AddRange(HataliKayit);
                    MessageBox.Show("İşlemler Geri Alındı..!");
                }

                // Runs even when the confirmation is declined.
                STAciklama.Text = "";
                prgBar1.Value = 0;
            }
        }

        private void STDur_Click(object sender, EventArgs e)
        {
            // Sets the shared stop flag; btnExcelAktar_Click clears it once AktarimBaslat returns.
            ErpProgram.IslemDursun = true;
            STAciklama.Text = "AKTARIM DURDURULDU....!";
        }

        private void GRDExcel_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Shows the grid's row count as "S : n" after rows are added.
            STSatir.Text = "S : " + GRDExcel.Rows.Count.ToString();
        }

        private void GRDExcel_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // The same count, refreshed after rows are removed.
            STSatir.Text = "S : " + GRDExcel.Rows.Count.ToString();
        }

        private void cmYeniKullaniciAyar_Click(object sender, EventArgs e)
        {
            // Needs a real template, since index 0 is the placeholder, and a bound sheet. InputBox
            // gives "" when cancelled, so nothing is saved then; after saving, the submenu is
            // rebuilt to list the new setting.
            if (comboSablon.SelectedIndex > 0 & GRDExcel.Columns.Count > 0)
            {
                String ADI = Microsoft.VisualBasic.Interaction.InputBox("Kullanıcı Ayar Adını Giriniz", "Kullanıcı Ayarı", "Yeni", -1, -1);
                if (ADI.Trim() != "")
                {
                    AktifSablon.KullaniciAyarKaydet(GRDExcel, GRDSabit, ADI, true);
                    KullaniciAyarYukle();
                }
            }
        }

        private void cmKullaniciAyarKaydet_Click(object sender, EventArgs e)
        {
            // Saves the current mapping again under the applied setting's name, then rebuilds the
            // submenu.
            if (SecAyar != null)
            {
                AktifSablon.KullaniciAyarKaydet(GRDExcel, GRDSabit, SecAyar.Text, true);
                KullaniciAyarYukle();
            }
        }

        private void cmKullaniciAyarSil_Click(object sender, EventArgs e)
        {
            if (SecAyar != null)
            {
                if (MessageBox.Show("Seçilen Kullanıcı Ayarı Silinsinmi?", "SİLME ONAYI", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // After a delete the submenu is rebuilt and the selection reset; nothing
                    // changes when KullaniciAyarSil returns false.
                    if (AktifSablon.KullaniciAyarSil(SecAyar.Text) == true)
                    {
                        KullaniciAyarYukle();
                        KullaniciAyarTemizle();
                    }
                }
            }
        }

        /// <summary>
        /// The exporter for the chosen text fills PanelFiltre with its filter controls and is kept
        /// in the combo's Tag for btExportBaslat_Click. The Tag is cleared first, so the
        /// placeholder or a text with no match leaves the start button without effect. Matching is
        /// by the shown text, so these strings must equal the designer's entries.
        /// </summary>
        private void cmbExportSablon_SelectedIndexChanged(object sender, EventArgs e)
        {
            PanelFiltre.Controls.Clear();
            cmbExportSablon.Tag = null;

            if (cmbExportSablon.SelectedIndex > 0)
            {

                if (cmbExportSablon.Text == "Alış Fatura Aktarımı (Logo Format)")
                {
                    exLogoFisAlis ExportFis = new exLogoFisAlis();
                    ExportFis.exportSablonYukle(ref PanelFiltre);
                    cmbExportSablon.Tag = ExportFis;

                }
                if (cmbExportSablon.Text == "Satış Fatura Aktarımı (Logo Format)")
                {
                    exLogoFisSatis ExportFisSatis = new exLogoFisSatis();
                    ExportFisSatis.exportSablonYukle(ref PanelFiltre);
                    cmbExportSablon.Tag = ExportFisSatis;

                }
                if (cmbExportSablon.Text == "Stok Envanter Aktarımı (Logo Format)")
                {
                    exLogoEnvanter ExEnvanter = new exLogoEnvanter();
                    ExEnvanter.exportSablonYukle(ref PanelFiltre);
                    cmbExportSablon.Tag = ExEnvanter;

                }
                if (cmbExportSablon.Text == "Fatura Aktarımı (Univera Generic Format)")
                {
                    exUniveraGenericFis ExportGenerikFatura = new exUniveraGenericFis();
                    ExportGenerikFatura.exportSablonYukle(ref PanelFiltre);
                    cmbExportSablon.Tag = ExportGenerikFatura;

                }
                if (cmbExportSablon.Text == "Cari Kart Aktarımı (Univera Generic Format)")
                {
                    exUniveraCariKart ExportCariKart = new exUniveraCariKart();
                    ExportCariKart.exportSablonYukle(ref PanelFiltre);
                    cmbExportSablon.Tag = ExportCariKart;

                }
                if (cmbExportSablon.Text == "Cari Bakiye (Univera Generic Format)")
                {
                    exUniveraCariBakiye ExportCariBakiye = new exUniveraCariBakiye();
                    ExportCariBakiye.exportSablonYukle(ref PanelFiltre);
                    cmbExportSablon.Tag = ExportCariBakiye;

                }
                if (cmbExportSablon.Text == "Son Stok Durum (Univera Generic Format)")
                {
                    exUniveraStokDurum ExportStokDurum = new exUniveraStokDurum();
                    ExportStokDurum.exportSablonYukle(ref PanelFiltre);
                    cmbExportSablon.Tag = ExportStokDurum;

                }
            }
        }

        /// <summary>
        /// Templates with a fixed file name ask only for a folder. One without its own name gets
        /// one built from the current time, and the startup folder is used when no folder is chosen.
        /// </summary>
        private void btExportBaslat_Click(object sender, EventArgs e)
        {
            if (cmbExportSablon.Tag != null)
            {
                export EXP = (export)cmbExportSablon.Tag;
                String DosyaAdi = "";
                if (!EXP.SabitDosyaAdi) DosyaAdi = kaydedilecekDosya(EXP);
                else
                {
                    // The generated name is stored on the exporter, so later runs with this
                    // exporter reuse it.
                    if (EXP.exportFileNameSafe == "") EXP.exportFileNameSafe = "FATURASONDURUM_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".XML";
                    String DosyaYolu = kaydedilecekKlasor();
                    if (DosyaYolu == "") DosyaYolu = System.Windows.Forms.Application.StartupPath;
                    // Folder and file name are joined with a backslash.
                    DosyaAdi = DosyaYolu + "\\" + EXP.exportFileNameSafe;
                }

                // A cancelled save dialog starts no export.
                if (DosyaAdi == "") return;
                EXP.exportFileName = DosyaAdi;
                EXP.AktarimBaslat();
            }
        }



        /// <summary>
        /// Returns the chosen folder, or "" when the dialog is cancelled.
        /// </summary>
        private string kaydedilecekKlasor()
        {

            using (FolderBrowserDialog excelKaydet = new FolderBrowserDialog())
            {
                if (excelKaydet.ShowDialog() == DialogResult.OK)
                {

                    return excelKaydet.SelectedPath;
                }
                else
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// Asks for an XML file name, starting in the user's documents folder; returns "" on
        /// cancel.
        /// </summary>
        private static String kaydedilecekDosya(export EXP)
        {
            using (SaveFileDialog saveFile = new SaveFileDialog())
            {
                saveFile.Title = EXP.name + " Export İşlemi";
                saveFile.Filter = "XML Dosyası|*.XML";
                saveFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    return saveFile.FileName;
                }
            }

            return "";
        }

        /// <summary>
        /// A right-click on a data cell makes it current, so the menu tools and field items act on
        /// the clicked column; clicks on headers or outside cells give a negative index and change
        /// nothing.
        /// </summary>
        private void GRDExcel_MouseDown(object sender, MouseEventArgs e)
        {
            if (GRDExcel.Columns.Count > 0)
            {
                if (GRDExcel.Rows.Count > 0)
                {
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        DataGridView.HitTestInfo info = GRDExcel.HitTest(e.X, e.Y);
                        if (info.RowIndex < 0 || info.ColumnIndex < 0) return;
                        GRDExcel.ClearSelection();
                        GRDExcel.CurrentCell = GRDExcel.Rows[info.RowIndex].Cells[info.ColumnIndex];


                    }
                }
            }
        }

        /// <summary>
        /// Mono opens the right-clicked cell's editor: the edit ends when the menu opens, so that the
        /// next right-click on that cell opens this menu again rather than the editor's own.
        /// </summary>
        private void cmenuSablon_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            GRDExcel.EndEdit();
        }

        /// <summary>
        /// Runs once after an add: every group of EklenenMenu is offered to SabitListeyeEkAlanEkle,
        /// which handles only groups still tagged "E".
        /// </summary>
        private void GRDSabit_MouseHover(object sender, EventArgs e)
        {
            if (yeniAlanEklendi)
            {
                foreach (ToolStripMenuItem T in AktifSablon.EklenenMenu.DropDownItems)
                {
                    SabitListeyeEkAlanEkle(T);
                }
                yeniAlanEklendi = false;
            }
        }

        /// <summary>
        /// ItemClicked is raised for cmenuSablon's own items, so only a top-level item named
        /// yeniEkle sets the flag.
        /// </summary>
        private void CmenuSablon_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if(e.ClickedItem.Name== "yeniEkle")
            {
                yeniAlanEklendi = true;
            }
        }
    }
}
