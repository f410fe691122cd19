/*
 * Tests the sheet tab of the main window through FMainSurucu: column and row tools, clearing a
 * mapped column, and shortcuts typed in a cell being edited. It also covers saving and applying
 * user settings and how a template turns a sheet cell into an SQL value. Handlers are reached by
 * name with F.Cagir. Every step that asks a question runs inside a Diyaloglar scope that gives the
 * answer. The EAN-13 check digit is tested on its own.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ErpImport.Sablonlar;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class ExcelSekmesiTests
    {
        public ExcelSekmesiTests(StandIn sunucu) { sunucu.Baglan(); }

        [Fact]
        public void KolonAraclari_EkleCogaltSilBarkodUret()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                DataTable Sayfa = FMainSurucu.Sayfa(new[] { "A", "B" },
                    new object[] { "x", "1" }, new object[] { "", "2" }, new object[] { "y", "3" }, new object[] { "z", "4" });
                F.SayfaSec(Sayfa);
                F.SablonSec("Stok Kart Aktarımı");
                // The current cell picks the column the tools work on.
                F.Grid.CurrentCell = F.Grid.Rows[0].Cells["A"];

                // KolonEkle adds an empty column, named YENIKOLON2 here.
                F.Cagir("KolonEkle", null, EventArgs.Empty);
                Assert.True(Sayfa.Columns.Contains("YENIKOLON2"));
                // KolonCogalt copies the current column under a Kopya- prefix. Because the second
                // call gives Kopya-Kopya-A, the copy becomes the current column after the first
                // call.
                F.Cagir("KolonCogalt", null, EventArgs.Empty);
                Assert.Equal("y", Sayfa.Rows[2]["Kopya-A"]);
                F.Cagir("KolonCogalt", null, EventArgs.Empty);
                Assert.Equal("y", Sayfa.Rows[2]["Kopya-Kopya-A"]);

                // The second row is the one with an empty A. After the Yes answer, three rows
                // remain.
                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    F.Cagir("BosSatirSil", null, EventArgs.Empty);
                Assert.Equal(3, Sayfa.Rows.Count);

                F.Grid.CurrentCell = F.Grid.Rows[0].Cells["B"];
                // SatirSil removes the current row, the first one, leaving B values 3 and 4.
                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    F.Cagir("SatirSil", null, EventArgs.Empty);
                Assert.Equal(new[] { "3", "4" }, Sayfa.Rows.Cast<DataRow>().Select(R => R["B"].ToString()));

                // A 99-prefixed barcode is put in STOK_BARKOD so the generator must count past
                // existing numbers. Row 0 gets its own barcode, which must survive.
                DataLayer.SQLCalistir("INSERT INTO STOK_BARKOD (ID, BARKOD) VALUES (900001, '9990000004562')", ErpProgram.dbInfo);
                Sayfa.Rows[0]["YENIKOLON2"] = "8690000000011";
                F.Grid.CurrentCell = F.Grid.Rows[0].Cells["YENIKOLON2"];
                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    F.Cagir("BarkodUret", null, EventArgs.Empty);
                // Son is the largest 12-digit body among barcodes starting with 99. Row 1 must get
                // Son + 1 followed by its check digit.
                long Son = DataLayer.SQLInt64("SELECT MAX(CAST(SUBSTRING(BARKOD,1,12) AS BIGINT)) FROM STOK_BARKOD WHERE BARKOD LIKE '99%'", 0, ErpProgram.dbInfo);
                Assert.Equal("8690000000011", Sayfa.Rows[0]["YENIKOLON2"]);
                Assert.Equal((Son + 1).ToString() + F.Pencere.CheckDigit((Son + 1).ToString()), Sayfa.Rows[1]["YENIKOLON2"]);
            }
        }

        /// <summary>Clearing a field's column also clears the field that depends on it.</summary>
        [Fact]
        public void SecimTemizle_BagliAlaniDaTemizler()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "GRUP", "ALTGRUP" }, new object[] { "G", "A" }));
                F.SablonSec("Stok Kart Aktarımı");
                // StokGrubu 1 depends on StokGrubu, so clearing GRUP must also clear the ALTGRUP
                // mapping and that column's Tag.
                F.Esle("StokGrubu", "GRUP");
                F.Esle("StokGrubu 1", "ALTGRUP");
                F.Grid.CurrentCell = F.Grid.Rows[0].Cells["GRUP"];
                F.Cagir("cmAlanTemizle_Click", null, EventArgs.Empty);
                Assert.Empty(F.Aktif.GetAlan("StokGrubu").Kolon);
                Assert.Empty(F.Aktif.GetAlan("StokGrubu 1").Kolon);
                Assert.Null(F.Grid.Columns["ALTGRUP"].Tag);
            }
        }

        /// <summary>Ctrl+D fills the row being edited too; after Ctrl+Delete on the last row being edited the grid still takes a right-click.</summary>
        [Fact]
        public void DuzenlenenSatir_KisayolIleDoldurVeSonSatirSil()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                DataTable Sayfa = FMainSurucu.Sayfa(new[] { "A", "B" }, new object[] { "a1", "b1" }, new object[] { "a2", "b2" });
                F.SayfaSec(Sayfa);
                F.SablonSec("Stok Kart Aktarımı");
                F.Grid.CurrentCell = F.Grid.Rows[0].Cells["B"];
                // The cell is left in edit mode with uncommitted text, which Ctrl+D must overwrite
                // as well.
                F.Grid.BeginEdit(true);
                F.Grid.EditingControl.Text = "yazılan";
                // Ctrl+D opens an FKolon window and returns only after it closes. A timer on the
                // UI thread therefore polls for that window, types X and clicks OK.
                using (Timer Doldur = new Timer { Interval = 200 })
                {
                    Doldur.Tick += (s, e) =>
                    {
                        FKolon Pencere = Application.OpenForms.OfType<FKolon>().FirstOrDefault();
                        if (Pencere == null) return;
                        Pencere.txDeger.Text = "X";
                        Pencere.btTamam.PerformClick();
                    };
                    Doldur.Start();
                    Kisayol(F, Keys.Control | Keys.D);
                }
                Assert.Equal(new[] { "X", "X" }, Sayfa.Rows.Cast<DataRow>().Select(R => R["B"].ToString()));

                // The last row is in edit mode when Ctrl+Delete removes it.
                F.Grid.CurrentCell = F.Grid.Rows[1].Cells["A"];
                F.Grid.BeginEdit(true);
                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    Kisayol(F, Keys.Control | Keys.Delete);
                // A right-click on the remaining row must still work, leaving one row with the
                // current cell on it.
                F.SagTikla(0, "A");
                Assert.Equal("a1", Sayfa.Rows.Cast<DataRow>().Single()["A"]);
                Assert.Equal(0, F.Grid.CurrentCell.RowIndex);
            }
        }

        /// <summary>A key pressed in the cell's editor, which hands its shortcuts on to the grid's menu.</summary>
        static void Kisayol(FMainSurucu F, Keys Tus)
        {
            // The message carries only the key code, with modifiers masked off by Keys.KeyCode.
            // The full Tus, modifiers included, goes as keyData.
            object[] Parametreler = { Message.Create(F.Grid.EditingControl.Handle, 0x100, (IntPtr)(int)(Tus & Keys.KeyCode), IntPtr.Zero), Tus };
            // ProcessCmdKey is protected, so it is taken from Control by reflection and invoked on
            // the editing control, where its override runs.
            typeof(Control).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(F.Grid.EditingControl, Parametreler);
        }

        [Fact]
        public void KullaniciAyari_KaydetUygulaSil_AktarimSonAktarimiSaklar()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP" }, new object[] { "KA-001", "Ayar Ürünü", "AYAR" }));
                F.SablonSec("Stok Kart Aktarımı");
                F.Esle("StokKodu", "KOD");
                F.Esle("StokAdı", "AD");
                // StokVergi is fixed to 1022 so the test can show that fixed values are saved and
                // restored along with column mappings.
                F.Sabit("StokVergi", 1022L);
                // The OK answer accepts the new setting, which is saved as Yeni for this template.
                using (new Diyaloglar(DialogResult.OK, F.Pencere))
                    F.Cagir("cmYeniKullaniciAyar_Click", null, EventArgs.Empty);
                Assert.Equal(1, StokSablonTests.Sayi("SELECT COUNT(*) FROM VERI_IMPORT_AYARLARI WHERE AD='Yeni' AND SABLON='Stok Kart Aktarımı'"));

                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    F.Cagir("cmTumAlanTemizle_Click", null, EventArgs.Empty);
                Assert.Empty(F.Aktif.GetAlan("StokKodu").Kolon);
                F.Sabit("StokVergi", 1021L);

                // Settings are stored as one line per field in the form field|[column]|...
                Assert.Contains("StokKodu|[KOD]|", DataLayer.SQLString("SELECT AYARLAR FROM VERI_IMPORT_AYARLARI WHERE AD='Yeni'", "", ErpProgram.dbInfo));
                ToolStripMenuItem Ayar = F.Alan<ToolStripMenuItem>("kaAna").DropDownItems.OfType<ToolStripMenuItem>().First(M => M.Name == "Ka1" && M.Text == "Yeni");
                // A line for 1.BirimAdı is put in front of the text held in the menu item's Tag.
                // Applying must still restore the saved mappings and the fixed 1022.
                Ayar.Tag = "1.BirimAdı|[GRUP]|--\r\n" + Ayar.Tag;
                F.Cagir("kullaniciAyarSec", Ayar, EventArgs.Empty);
                Assert.Equal("KOD", F.Aktif.GetAlan("StokKodu").Kolon.Single().Name);
                Assert.Equal("AD", F.Aktif.GetAlan("StokAdı").Kolon.Single().Name);
                Assert.Equal(1022L, Convert.ToInt64(F.Aktif.GetAlan("StokVergi").SabitSatir.Cells[2].Value));

                // Saving again after mapping StokGrubu writes that mapping into the same setting.
                F.Esle("StokGrubu", "GRUP");
                using (new Diyaloglar(DialogResult.OK, F.Pencere))
                    F.Cagir("cmKullaniciAyarKaydet_Click", null, EventArgs.Empty);
                Assert.Contains("[GRUP]", DataLayer.SQLString("SELECT AYARLAR FROM VERI_IMPORT_AYARLARI WHERE AD='Yeni'", "", ErpProgram.dbInfo));

                // Aktar writes the stock with the restored 1022 and keeps its mappings as the Son
                // Aktarım setting.
                F.Aktar();
                Assert.Equal(1, StokSablonTests.Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='KA-001' AND STOK_VERGI=1022"));
                Assert.Contains("[KOD]", DataLayer.SQLString("SELECT AYARLAR FROM VERI_IMPORT_AYARLARI WHERE AD='Son Aktarım' AND SABLON='Stok Kart Aktarımı'", "", ErpProgram.dbInfo));

                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    F.Cagir("cmKullaniciAyarSil_Click", null, EventArgs.Empty);
                Assert.Equal(0, StokSablonTests.Sayi("SELECT COUNT(*) FROM VERI_IMPORT_AYARLARI WHERE AD='Yeni'"));
            }
        }

        [Fact]
        public void DegerGetir_AlanTipineGore()
        {
            StokKartAktarim S = new StokKartAktarim();
            // The grid sits on a shown form so that binding Sayfa creates the columns the fields
            // are mapped to.
            DataGridView Grid = new DataGridView();
            DataTable Sayfa = FMainSurucu.Sayfa(new[] { "AD", "PUAN", "FIYAT", "AKTIF", "TARIH", "MARKA" },
                new object[] { "O'Neil", "7", "12.5", "Evet", "2026-05-04", "DegerMarka" });
            using (Form Pencere = new Form())
            {
                Pencere.Controls.Add(Grid);
                Pencere.Show();
                Grid.DataSource = Sayfa;
                foreach (var (Etiket, Kolon) in new[] { ("StokAdı", "AD"), ("PuanYüzde", "PUAN"), ("Prim", "FIYAT"), ("SerinoZorunlu", "AKTIF"), ("SonAlışTarih", "TARIH"), ("StokMarka", "MARKA") })
                    S.GetAlan(Etiket).KolonEkle(Grid.Columns[Kolon]);
                DataRow R = Sayfa.Rows[0];

                // DegerGetir returns SQL text: a string is quoted with its apostrophe doubled,
                // Prim has seven decimals, Evet becomes 1, and a date is written with its time. A
                // brand name becomes the id of a STOK_MARKA row with that name.
                Assert.Equal("'O''Neil'", S.DegerGetir(S.GetAlan("StokAdı"), R));
                Assert.Equal("7", S.DegerGetir(S.GetAlan("PuanYüzde"), R));
                Assert.Equal("12.5000000", S.DegerGetir(S.GetAlan("Prim"), R));
                Assert.Equal("1", S.DegerGetir(S.GetAlan("SerinoZorunlu"), R));
                Assert.Equal("2026-05-04 00:00:00", S.DegerGetir(S.GetAlan("SonAlışTarih"), R));
                long Marka = long.Parse(S.DegerGetir(S.GetAlan("StokMarka"), R));
                Assert.Equal("DegerMarka", DataLayer.SQLString("SELECT AD FROM STOK_MARKA WHERE ID=" + Marka, "", ErpProgram.dbInfo));

                // Fields with no mapped column give 0 for SonAlışFiyat and null for RafÖmrü and
                // SonAlışKur.
                Assert.Equal("0", S.DegerGetir(S.GetAlan("SonAlışFiyat"), R));
                Assert.Equal("null", S.DegerGetir(S.GetAlan("RafÖmrü"), R));
                Assert.Equal("null", S.DegerGetir(S.GetAlan("SonAlışKur"), R));
                // With the extra true argument, this integer value is still 7.
                Assert.Equal("7", S.DegerGetir(S.GetAlan("PuanYüzde"), R, true));
            }
        }

        [Fact]
        public void CheckDigit_Ean13()
        {
            Sablon S = new Sablon();
            // EAN-13 weighs digits in odd places by 1 and in even places by 3. For 999000000001
            // that gives 9+9+0+0+0+0 = 18 plus 3×(9+0+0+0+0+1) = 30, a total of 48, and (10 - 48
            // mod 10) mod 10 = 2.
            Assert.Equal("2", S.CheckDigit("999000000001"));
            Assert.Equal("1", S.CheckDigit("400638133393"));
        }
    }
}
