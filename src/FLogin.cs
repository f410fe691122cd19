/*
 * A login dialog listing the ERP databases that DataPath finds, after a first "manual entry" item
 * whose boxes are prefilled from saved settings. Choosing a listed database disables the manual
 * boxes. Sec tests the chosen DatabaseInfo and, only on success, registers it with
 * ErpProgram.Tanimla and runs DataLayer.Baslangic_Degerler before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ErpImport.Properties;

namespace ErpImport
{
    /// <summary>
    /// Chooses the ERP database: one of the connection strings of the ERP's config file, or a server
    /// typed in. A working choice sets Text to "Secim"; FMain ends the program otherwise.
    /// </summary>
    class FLogin : Form
    {
        readonly DataPath Yol = new DataPath();
        internal ComboBox cbVeritabani = new ComboBox();
        internal TextBox txServer = new TextBox();
        internal TextBox txKullanici = new TextBox();
        internal TextBox txSifre = new TextBox();
        internal TextBox txDataBase = new TextBox();
        internal Button btSec = new Button();
        Button btYenile = new Button();

        public FLogin()
        {
            Text = "Veritabanı Seçimi";
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new Size(380, 200);
            cbVeritabani.DropDownStyle = ComboBoxStyle.DropDownList;
            txSifre.UseSystemPasswordChar = true;
            // Settings are only read here; this form never writes them back.
            txServer.Text = Settings.Default.ServerName;
            txKullanici.Text = Settings.Default.UserId;
            txSifre.Text = Settings.Default.Password;
            txDataBase.Text = Settings.Default.DataBase;
            Satir(this, "ERP Veritabanı", cbVeritabani, 0);
            Satir(this, "Server", txServer, 1);
            Satir(this, "Kullanıcı", txKullanici, 2);
            Satir(this, "Şifre", txSifre, 3);
            Satir(this, "Veritabanı", txDataBase, 4);
            btYenile.Text = "Listeyi Yenile";
            btYenile.SetBounds(110, 160, 120, 28);
            // The config is re-read before the list is rebuilt.
            btYenile.Click += (s, e) => { Yol.ErpConfigYenile(); ListeYukle(); };
            btSec.Text = "Bağlan";
            btSec.SetBounds(250, 160, 120, 28);
            btSec.Click += Sec;
            Controls.Add(btYenile);
            Controls.Add(btSec);
            AcceptButton = btSec;
            // Index 0 is manual entry; -1, when nothing is selected, also enables the boxes.
            cbVeritabani.SelectedIndexChanged += (s, e) => { bool Elle = cbVeritabani.SelectedIndex <= 0; txServer.Enabled = txKullanici.Enabled = txSifre.Enabled = txDataBase.Enabled = Elle; };
            ListeYukle();
        }

        /// <summary>A labelled row of the small dialogs (FLogin, FDBInfo, FKolon).</summary>
        internal static void Satir(Form F, string Etiket, Control C, int Sira)
        {
            Label L = new Label();
            L.Text = Etiket;
            // Rows are 29 pixels apart and the label sits 3 pixels lower than its control: for
            // Sira 2 the label is at y 71 and the control at y 68.
            L.SetBounds(10, 13 + Sira * 29, 95, 20);
            C.SetBounds(110, 10 + Sira * 29, 260, 22);
            F.Controls.Add(L);
            F.Controls.Add(C);
        }

        void ListeYukle()
        {
            cbVeritabani.Items.Clear();
            cbVeritabani.Items.Add("{ Elle Giriş }");
            try
            {
                // A failure here is only stored in DataLayer.HataMesaj and not shown; the list
                // then holds whatever DBListe contains.
                Yol.DBBul();
            }
            catch (Exception HATA)
            {
                DataLayer.HataMesaj = HATA;
            }
            foreach (DatabaseInfo DB in Yol.DBListe)
                cbVeritabani.Items.Add(DB.text);
            // Clearing the items leaves the index at -1, so this assignment always fires
            // SelectedIndexChanged and sets the boxes' Enabled state.
            cbVeritabani.SelectedIndex = Yol.DBListe.Count > 0 ? 1 : 0;
        }

        void Sec(object sender, EventArgs e)
        {
            // The manual path passes no Windows-authentication flag, unlike the six-argument call
            // in FDBInfo.
            DatabaseInfo DBI = cbVeritabani.SelectedIndex > 0
                ? Yol.ListedenDataBul(cbVeritabani.Text)
                : new DatabaseInfo(DatabaseInfo.databasetype.MsSQL, txServer.Text, txKullanici.Text, txSifre.Text, txDataBase.Text);
            // The test runs on the UI thread, so the form does not respond until it returns.
            Cursor = Cursors.WaitCursor;
            bool Baglandi = DataLayer.BaglantiTest(DBI);
            Cursor = Cursors.Default;
            if (!Baglandi)
            {
                MessageBox.Show(DataLayer.HataMesaj.Message, "Bağlantı Kurulamadı");
                return;
            }
            // Runs only after a successful test, and before Text marks the choice.
            ErpProgram.Tanimla(Application.ProductName, DBI, "");
            DataLayer.Baslangic_Degerler();
            Text = "Secim";
            Close();
        }
    }
}
