/*
 * A dialog with four labelled text boxes, a Windows-authentication check box and Save/Cancel
 * buttons. OnLoad copies the DatabaseInfo the caller put in Tag into the boxes, and Kaydet builds
 * a new MS SQL DatabaseInfo from the boxes and tests it. Only a successful test replaces Tag and
 * Text, so after any other close the caller still finds its own values there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    /// Edits a source database's connection. The caller puts the current DatabaseInfo in Tag and a
    /// title in Text; a tested save puts the new DatabaseInfo in Tag and sets Text to "Kaydet".
    /// </summary>
    class FDBInfo : Form
    {
        internal TextBox txServer = new TextBox();
        internal TextBox txKullanici = new TextBox();
        internal TextBox txSifre = new TextBox();
        internal TextBox txDataBase = new TextBox();
        internal CheckBox ckWindows = new CheckBox();
        internal Button btKaydet = new Button();
        Button btIptal = new Button();

        public FDBInfo()
        {
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new Size(380, 200);
            txSifre.UseSystemPasswordChar = true;
            FLogin.Satir(this, "Server", txServer, 0);
            FLogin.Satir(this, "Kullanıcı", txKullanici, 1);
            FLogin.Satir(this, "Şifre", txSifre, 2);
            FLogin.Satir(this, "Veritabanı", txDataBase, 3);
            ckWindows.Text = "Windows Kimlik Doğrulaması";
            // Placed just below the fourth Satir row, which runs from y 97 to 119.
            ckWindows.SetBounds(110, 126, 260, 22);
            btKaydet.Text = "Kaydet";
            btKaydet.SetBounds(250, 160, 120, 28);
            btKaydet.Click += Kaydet;
            btIptal.Text = "İptal";
            btIptal.SetBounds(120, 160, 120, 28);
            // Cancel and Escape only close the form, leaving Tag and Text as the caller set them.
            btIptal.Click += (s, e) => Close();
            Controls.Add(ckWindows);
            Controls.Add(btKaydet);
            Controls.Add(btIptal);
            AcceptButton = btKaydet;
            CancelButton = btIptal;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Done in OnLoad, not the constructor, because the caller sets Tag after construction
            // and before showing. ckWindows is not set from DBI, so it starts unchecked each time.
            DatabaseInfo DBI = Tag as DatabaseInfo;
            if (DBI != null)
            {
                txServer.Text = DBI.Host;
                txKullanici.Text = DBI.Userid;
                txSifre.Text = DBI.Password;
                txDataBase.Text = DBI.DataCatalog;
            }
        }

        void Kaydet(object sender, EventArgs e)
        {
            DatabaseInfo DBI = new DatabaseInfo(DatabaseInfo.databasetype.MsSQL, txServer.Text, txKullanici.Text, txSifre.Text, txDataBase.Text, ckWindows.Checked);
            if (!DataLayer.BaglantiTest(DBI))
            {
                MessageBox.Show(DataLayer.HataMesaj.Message, "Bağlantı Kurulamadı");
                return;
            }
            Tag = DBI;
            Text = "Kaydet";
            Close();
        }
    }
}
