/*
 * A small dialog for the grid's current column: the constructor shows one text box or two
 * depending on IslemTipi, and Tamam runs Uygula over every row of the grid's DataTable and then
 * closes.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    /// "DOLDUR" fills the grid's current column with a typed value; "DEGISTIR" replaces a typed text
    /// with another in that column.
    /// </summary>
    class FKolon : Form
    {
        readonly DataGridView Grid;
        readonly string Islem;
        internal TextBox txDeger = new TextBox();
        internal TextBox txYeni = new TextBox();
        internal Button btTamam = new Button();

        public FKolon(DataGridView GRD, string IslemTipi)
        {
            Grid = GRD;
            Islem = IslemTipi;
            // The header text is used only in the title; Uygula finds the column by its
            // DataPropertyName.
            string Kolon = GRD.CurrentCell != null ? GRD.CurrentCell.OwningColumn.HeaderText : "";
            Text = (Islem == "DOLDUR" ? "Kolon Doldur : " : "Kolon Değiştir : ") + Kolon;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            // The replace mode is 30 pixels taller to fit the second row, and the button is always
            // placed 38 pixels above the bottom edge.
            ClientSize = new Size(380, Islem == "DOLDUR" ? 80 : 110);
            FLogin.Satir(this, Islem == "DOLDUR" ? "Değer" : "Aranan", txDeger, 0);
            if (Islem == "DEGISTIR")
                FLogin.Satir(this, "Yeni Değer", txYeni, 1);
            btTamam.Text = "Tamam";
            btTamam.SetBounds(250, ClientSize.Height - 38, 120, 28);
            btTamam.Click += (s, e) => { Uygula(); Close(); };
            Controls.Add(btTamam);
            AcceptButton = btTamam;
        }

        internal void Uygula()
        {
            DataTable DT = Grid.DataSource as DataTable;
            if (DT == null || Grid.CurrentCell == null)
                return;
            string Kolon = Grid.CurrentCell.OwningColumn.DataPropertyName;
            foreach (DataRow DR in DT.Rows)
            {
                // Deleted rows are skipped because reading their values throws.
                if (DR.RowState == DataRowState.Deleted)
                    continue;
                // Any IslemTipi other than "DOLDUR" acts as replace.
                if (Islem == "DOLDUR")
                    DR[Kolon] = txDeger.Text;
                else if (txDeger.Text != "")
                    DR[Kolon] = DR[Kolon].ToString().Replace(txDeger.Text, txYeni.Text);
            }
        }
    }
}
