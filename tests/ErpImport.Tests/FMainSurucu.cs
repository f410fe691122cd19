using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ErpImport.Sablonlar;

namespace ErpImport.Tests
{
    /// <summary>
    /// Drives FMain the way a user does: a sheet bound to the grid, a template chosen in the combo,
    /// columns mapped from the context menu, fixed values typed in the grid, the import started.
    /// </summary>
    sealed class FMainSurucu : IDisposable
    {
        public readonly FMain Pencere;

        public FMainSurucu()
        {
            Pencere = new FMain();
            Pencere.Show();
        }

        public T Alan<T>(string ad) => (T)typeof(FMain).GetField(ad, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Pencere);
        public object Cagir(string metod, params object[] parametreler) =>
            typeof(FMain).GetMethod(metod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Pencere, parametreler);

        public DataGridView Grid => Alan<DataGridView>("GRDExcel");
        public DataGridView Sabitler => Alan<DataGridView>("GRDSabit");
        public TextBox Log => Alan<TextBox>("TXTKayit");
        public Sablon Aktif => Alan<Sablon>("AktifSablon");

        /// <summary>A sheet as IExcelFile gives it: columns typed object, the first row as names.</summary>
        public static DataTable Sayfa(string[] kolonlar, params object[][] satirlar)
        {
            DataTable Tablo = new DataTable("Sayfa1");
            foreach (string K in kolonlar) Tablo.Columns.Add(K, typeof(object));
            foreach (object[] S in satirlar) Tablo.Rows.Add(S);
            return Tablo;
        }

        public void SayfaSec(DataTable Tablo)
        {
            DataSet DS = new DataSet();
            DS.Tables.Add(Tablo);
            typeof(FMain).GetField("DS", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Pencere, DS);
            Alan<ComboBox>("comboExcelSayfa").DataSource = new List<string> { Tablo.TableName };
        }

        public void SablonSec(string Ad)
        {
            ComboBox Combo = Alan<ComboBox>("comboSablon");
            Combo.SelectedItem = Combo.Items.Cast<Sablon>().First(S => S.SablonAdi == Ad);
        }

        public void Esle(string Etiket, string Kolon)
        {
            Alanlar A = Aktif.GetAlan(Etiket) ?? throw new ArgumentException(Etiket);
            Grid.CurrentCell = Grid.Rows[0].Cells[Kolon];
            Cagir("MenuyeTikla", A.Menu, EventArgs.Empty);
        }

        /// <summary>A right-click on a cell as the grid takes it (its own mouse-down, then its context menu opening); the menu is closed again.</summary>
        public void SagTikla(int Satir, string Kolon)
        {
            System.Drawing.Rectangle Hucre = Grid.GetCellDisplayRectangle(Grid.Columns[Kolon].Index, Satir, false);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, Hucre.X + 5, Hucre.Y + 5, 0) });
            ContextMenuStrip Menu = Alan<ContextMenuStrip>("cmenuSablon");
            Menu.Show(Grid, Hucre.Location);
            Menu.Close();
        }

        /// <summary>Clicks an extra menu item of the template, then hovers the fixed grid, which adds the new fields' rows.</summary>
        public void EkMenu(string Metin)
        {
            ToolStripMenuItem Oge = Aktif.EkMenu.First(M => M.Text == Metin);
            Cagir("CmenuSablon_ItemClicked", Alan<ContextMenuStrip>("cmenuSablon"), new ToolStripItemClickedEventArgs(Oge));
            Oge.PerformClick();
            Cagir("GRDSabit_MouseHover", Sabitler, EventArgs.Empty);
        }

        /// <summary>Maps every sheet column that bears a field's label to that field.</summary>
        public void HepsiniEsle()
        {
            foreach (DataGridViewColumn K in Grid.Columns.Cast<DataGridViewColumn>().ToList())
                if (Aktif.GetAlan(K.Name) != null) Esle(K.Name, K.Name);
        }

        public void Sabit(string Etiket, object Deger) => Aktif.GetAlan(Etiket).SabitSatir.Cells[2].Value = Deger;

        /// <summary>In the fixed-value grid's editor, picks the item of that name from a lookup list or types the text, then clicks the field's name.</summary>
        public void SabitSec(string Etiket, string Metin)
        {
            Sabitler.CurrentCell = Aktif.GetAlan(Etiket).SabitSatir.Cells[2];
            Sabitler.BeginEdit(true);
            ComboBox Editor = (ComboBox)Sabitler.EditingControl;
            if (Editor.DropDownStyle == ComboBoxStyle.DropDownList) Editor.SelectedIndex = Editor.FindStringExact(Metin);
            else Editor.Text = Metin;
            Sabitler.CurrentCell = Sabitler.CurrentRow.Cells[1];
        }

        public void Parametre(string Etiket, bool Deger) => Aktif.Parametreler.First(P => P.Etiket == Etiket).ParamObje.Checked = Deger;

        /// <summary>Aktarım Başlat, answering "Evet" to its question.</summary>
        public string Aktar()
        {
            Log.Text = "";
            using (new Diyaloglar(DialogResult.Yes, Pencere))
                Cagir("btnExcelAktar_Click", null, EventArgs.Empty);
            return Log.Text;
        }

        public void Dispose() => Pencere.Dispose();
    }

    /// <summary>
    /// Drives an importer's panel: the source database set as FDBInfo sets it, the given boxes checked
    /// (and combos set), then the start button's handler, with its message boxes answered "Evet".
    /// </summary>
    static class DigerProgramSurucu
    {
        public static T Alan<T>(object Nesne, string Ad) => (T)Nesne.GetType().GetField(Ad, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Nesne);

        public static void Cagir(object Nesne, string Metod, params object[] Parametreler) =>
            Nesne.GetType().GetMethod(Metod, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Nesne, Parametreler);

        static Control Bul(DigerProgram Aktarici, string Ad)
        {
            foreach (object O in Aktarici.Parametreler)
                if (O is Control C)
                {
                    if (C.Name == Ad) return C;
                    Control[] Alt = C.Controls.Find(Ad, true);
                    if (Alt.Length > 0) return Alt[0];
                }
            throw new ArgumentException(Ad);
        }

        /// <summary>Shows the importer's panel on a form, as FMain's other-programs tab does with Goster.</summary>
        public static Form Panele(DigerProgram Aktarici)
        {
            Form Pencere = new Form { Width = 400, Height = 700 };
            Panel Alan = new Panel { Dock = DockStyle.Fill };
            Pencere.Controls.Add(Alan);
            Aktarici.GetType().GetMethod("Goster").Invoke(Aktarici, new object[] { Alan });
            Pencere.Show();
            return Pencere;
        }

        public static void Veritabani(DigerProgram Aktarici, DatabaseInfo Kaynak)
        {
            Aktarici.Veritabani = Kaynak;
            Aktarici.GetType().GetField("VtSecildi", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Aktarici, true);
        }

        public static void Sec(DigerProgram Aktarici, string Ad, int Sira) => ((ComboBox)Bul(Aktarici, Ad)).SelectedIndex = Sira;

        public static string Aktar(DigerProgram Aktarici, TextBox Log, string Baslat, params string[] Kutular)
        {
            foreach (object O in Aktarici.Parametreler)
                if (O is Control C)
                    foreach (CheckBox K in C.Controls.OfType<CheckBox>().Concat(C is CheckBox ? new[] { (CheckBox)C } : new CheckBox[0]))
                        K.Checked = Kutular.Contains(K.Name);
            Log.Text = "";
            using (new Diyaloglar(DialogResult.Yes))
                Cagir(Aktarici, Baslat, null, EventArgs.Empty);
            return Log.Text;
        }
    }
}
