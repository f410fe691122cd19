/*
 * Reads sample spreadsheets from the test binaries' Data folder through IExcelFile and checks the
 * resulting DataSet. Each sheet should become a DataTable named after it, with the first row as
 * column names and the rest as data rows. A missing file or a wrong extension should set Durum to
 * false with a fixed Aciklama text. The last test runs FKolon against a grid bound to a DataTable
 * and checks that it edits only the current cell's column, across every row.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ErpImport.Class;
using Xunit;

namespace ErpImport.Tests
{
    public class ExcelVeKolonTests
    {
        /// <summary>
        /// Data files are found under the test binaries' base directory, so the tests do not depend
        /// on the working directory.
        /// </summary>
        static string Veri(string Ad) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", Ad);

        [Fact]
        public void Xlsx_HerSayfayiBaslikSatiriylaOkur()
        {
            IExcelFile Dosya = new IExcelFile(Veri("ornek.xlsx"));

            // Aciklama is passed as the failure message, so a failed read shows its reason.
            Assert.True(Dosya.Durum, Dosya.Aciklama);
            // Sheets are expected in workbook order.
            Assert.Equal(new[] { "Stoklar", "Cariler" }, Dosya.Sayfalar);
            DataTable Stok = Dosya.ExcelDataSet.Tables["Stoklar"];
            Assert.Equal(new[] { "KOD", "AD", "FIYAT" }, new[] { Stok.Columns[0].ColumnName, Stok.Columns[1].ColumnName, Stok.Columns[2].ColumnName });
            // Two data rows means the header row became column names and was not counted as data.
            Assert.Equal(2, Stok.Rows.Count);
            Assert.Equal("Silgi", Stok.Rows[1]["AD"].ToString());
            Assert.Equal(12.5, Convert.ToDouble(Stok.Rows[0]["FIYAT"]));
            Assert.Equal("Ayşe Ticaret", Dosya.ExcelDataSet.Tables["Cariler"].Rows[0]["UNVAN"].ToString());
        }

        [Fact]
        public void Xls_Excel97SayfasiniOkur()
        {
            IExcelFile Dosya = new IExcelFile(Veri("ornek.xls"));

            Assert.True(Dosya.Durum, Dosya.Aciklama);
            Assert.Equal(new[] { "Stoklar" }, Dosya.Sayfalar);
            DataTable Stok = Dosya.ExcelDataSet.Tables["Stoklar"];
            Assert.Equal(2, Stok.Rows.Count);
            Assert.Equal("Kalem", Stok.Rows[0]["AD"].ToString());
            Assert.Equal(3.0, Convert.ToDouble(Stok.Rows[1]["FIYAT"]));
        }

        [Fact]
        public void Csv_BaslikSatiriVeSatirlar()
        {
            IExcelFile Dosya = new IExcelFile(Veri("ornek.csv"));

            Assert.True(Dosya.Durum, Dosya.Aciklama);
            // A CSV has no sheets, so exactly one table is expected, and it is read by index
            // rather than by name.
            Assert.Single(Dosya.Sayfalar);
            DataTable Tablo = Dosya.ExcelDataSet.Tables[0];
            Assert.Equal(2, Tablo.Rows.Count);
            Assert.Equal("S002", Tablo.Rows[1]["KOD"].ToString());
        }

        [Fact]
        public void OlmayanDosyaVeYanlisUzanti_DurumFalse()
        {
            string Yok = Veri("yok.xlsx");
            IExcelFile Olmayan = new IExcelFile(Yok);
            Assert.False(Olmayan.Durum);
            Assert.Equal("Dosya Bulunamadı ..! [ " + Yok + " ]", Olmayan.Aciklama);

            // A real file with a .txt extension, so the check that fails is the type and not the
            // file's existence.
            string Metin = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(Metin, "x");
            IExcelFile Yanlis = new IExcelFile(Metin);
            File.Delete(Metin);
            Assert.False(Yanlis.Durum);
            Assert.Equal("Dosya tipi uygun değil. Uzantı : .txt", Yanlis.Aciklama);
        }

        [Fact]
        public void FKolon_DoldururVeDegistirir()
        {
            DataTable Tablo = new DataTable();
            Tablo.Columns.Add("KOD", typeof(object));
            Tablo.Columns.Add("AD", typeof(object));
            Tablo.Rows.Add("S1", "Kırmızı Kalem");
            Tablo.Rows.Add("S2", "Mavi Kalem");
            using (Form Pencere = new Form())
            {
                DataGridView Grid = new DataGridView();
                Pencere.Controls.Add(Grid);
                Grid.DataSource = Tablo;
                // The form is shown so the grid creates its rows and can take a CurrentCell.
                Pencere.Show();
                Grid.CurrentCell = Grid.Rows[0].Cells["AD"];

                // DEGISTIR replaces the txDeger text with txYeni inside every value of the current
                // cell's column, so 'Kırmızı Kalem' becomes 'Kırmızı Silgi' and KOD is not
                // touched.
                FKolon Degistir = new FKolon(Grid, "DEGISTIR");
                Degistir.txDeger.Text = "Kalem";
                Degistir.txYeni.Text = "Silgi";
                Degistir.Uygula();
                Assert.Equal("Kırmızı Silgi", Tablo.Rows[0]["AD"]);
                Assert.Equal("Mavi Silgi", Tablo.Rows[1]["AD"]);
                Assert.Equal("S1", Tablo.Rows[0]["KOD"]);

                Grid.CurrentCell = Grid.Rows[1].Cells["KOD"];
                // DOLDUR writes txDeger into every row of the current column, including the row
                // above the current one, and leaves AD as the previous step left it.
                FKolon Doldur = new FKolon(Grid, "DOLDUR");
                Doldur.txDeger.Text = "X";
                Doldur.Uygula();
                Assert.Equal("X", Tablo.Rows[0]["KOD"]);
                Assert.Equal("X", Tablo.Rows[1]["KOD"]);
                Assert.Equal("Mavi Silgi", Tablo.Rows[1]["AD"]);
            }
        }
    }
}
