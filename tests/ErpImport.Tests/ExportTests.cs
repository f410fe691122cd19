/*
 * Seeds the ERP catalog with customers, stocks, invoices and finance rows, then drives each export
 * template on FMainSurucu's last tab and reads the XML it writes. Aktar selects a template by its
 * title and passes the template's export object to a lambda that sets its filters. It then points
 * the export at a temporary file and starts it, while Diyaloglar answers OK to any modal dialog.
 * When no file is written, Aktar returns null. The tests check which rows each filter lets
 * through, field values derived from the seed data, and the WHERE fragments exportFilterObje
 * builds for each operator and type.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace ErpImport.Tests
{
    /// <summary>
    /// Shares the single StandIn server with the other classes in the collection, so their catalog
    /// writes run one after another.
    /// </summary>
    [Collection("StandIn")]
    public class ExportTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this static flag limits the seed inserts
        /// to one per process, while Baglan still logs in for every test.
        /// </summary>
        static bool Hazir;

        public ExportTests(StandIn sunucu)
        {
            sunucu.Baglan();
            if (Hazir) return;
            Hazir = true;
            // Dates are taken from the current day, so the seeded invoices always fall on the run
            // date with a due date 30 days later. S-2 is seeded with a NULL due date instead.
            string Bugun = DateTime.Now.ToString("yyyy-MM-dd");
            string Vade = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd");
            // Each insert uses fixed IDs that later tests pick through Sec and match in asserts. A
            // failed insert stops the constructor with the database's error message.
            foreach (string Sql in new[]
            {
                "INSERT INTO CARI (ID, KOD, AD, CARI_GRUP, CARI_TUR, ISKONTO, VADE, AKTIF) VALUES (710001, 'EX-001', 'Export Alıcı', 75895, 1, '10+5', 30, 1), (710002, 'EX-002', 'Export Satıcı', 75895, 2, '', 0, 1)",
                "INSERT INTO CARI_ADRES (ID, CARI, AD, ADRES, ILILCE, VARSAYILAN, TELEFON) VALUES (760001, 710001, 'İŞ', 'Moda Cad. 1', 807, 1, '(532) 123-4567')",
                "INSERT INTO STOK (ID, KOD, AD, STOK_GRUP, AKTIF) VALUES (720001, 'EXS-001', 'Export Kalem', 1, 1), (720002, 'EXS-002', 'Export Silgi', 1, 1)",
                "INSERT INTO STOK_STOK_BIRIM (ID, STOK, STOK_BIRIM, CARPAN, VARSAYILAN) VALUES (721001, 720001, 1012, 1, 1), (721002, 720002, 1012, 1, 1)",
                "INSERT INTO FIS (ID, FIS_TURU, CARI, BELGENO, DOVIZ_KUR, FIS_TARIHI, VADE, FIS_ISKONTO_ORAN, YAZILDI, ACIKLAMA, LOKASYON) VALUES " +
                    "(730001, 1, 710002, 'A-1', 1, '" + Bugun + " 10:00:00', '" + Vade + "', '', 0, 'alış', 75919), (730002, 2, 710001, 'S-1', 1, '" + Bugun + " 11:00:00', '" + Vade + "', '10+5', 1, 'satış', 75919), " +
                    "(730003, 2, 710002, 'S-2', 1, '" + Bugun + " 12:00:00', NULL, '', 0, 'vadesiz', 75919)",
                "INSERT INTO FIS_DETAY (ID, FIS, STOK, LOKASYON, STOK_BIRIM, FIS_TURU, FIS_TARIHI, MIKTAR_GIRIS, MIKTAR_CIKIS, MIKTAR_FIS, FATRALANDIRILMIS_IRSALIYEMI, FIYAT, KUR, TUTAR, CARPAN, ISKONTO, ISKONTO_HESAP, OTV_ORAN, OTV_TUTAR, TOPLAM_OTV, KDV_TOPTAN, TOPLAM_TEVKIF) VALUES " +
                    "(740001, 730001, 720001, 75919, 1012, 1, '" + Bugun + " 10:00:00', 10, 0, 10, 0, 5, 1, 50, 1, '', 0, 0, 0, 0, 18, 0), " +
                    "(740002, 730002, 720001, 75919, 1012, 2, '" + Bugun + " 11:00:00', 0, 3, 3, 0, 8, 1, 24, 1, '10', 10, 0, 0, 0, 18, 0), " +
                    "(740003, 730002, 720002, 75919, 1012, 2, '" + Bugun + " 11:00:00', 0, 2, 2, 0, 4, 1, 8, 1, '', 0, 0, 0, 0, 8, 0), " +
                    "(740004, 730003, 720001, 75919, 1012, 2, '" + Bugun + " 12:00:00', 0, 1, 1, 0, 8, 1, 8, 1, '', 0, 0, 0, 0, 18, 0)",
                "INSERT INTO FINANS_DETAY (ID, FINANS, FINANS_ISLEM_TURU, DOVIZ_AD, KUR, KART_BORCLU, KART_ALACAKLI, TUTAR) VALUES (750001, 0, 63, 1, 1, 710001, 75995, 100), (750002, 0, 63, 1, 1, 75995, 710002, 40)",
                "INSERT INTO STOK_MARKA (ID, AD) VALUES (770001, 'Export Hareketsiz Marka')",
            })
                Assert.True(DataLayer.SQLCalistir(Sql, ErpProgram.dbInfo), DataLayer.HataMesaj?.Message);
        }

        /// <summary>Chooses the export in the combo, lets the test set its filters, and runs it into a file.</summary>
        static XDocument Aktar(string Baslik, Action<export> Filtre, out string Mesaj)
        {
            // A new GUID name for each call keeps separate runs from reading each other's output.
            string Dosya = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".XML");
            using (FMainSurucu F = new FMainSurucu())
            {
                TabControl Sekmeler = F.Alan<TabControl>("tabControl1");
                // The export templates are on the last tab.
                Sekmeler.SelectedIndex = Sekmeler.TabCount - 1;
                ComboBox Combo = F.Alan<ComboBox>("cmbExportSablon");
                Combo.SelectedItem = Baslik;
                // Pumps pending messages so the selection is processed before the combo's Tag is
                // read.
                Application.DoEvents();
                export Ihracat = (export)Combo.Tag;
                Filtre(Ihracat);
                Ihracat.exportFileName = Dosya;
                // Modal dialogs opened during the export are answered OK and their texts gathered
                // into Mesaj; the main window itself is left alone.
                using (Diyaloglar D = new Diyaloglar(DialogResult.OK, F.Pencere))
                {
                    Ihracat.AktarimBaslat();
                    Mesaj = string.Join(" | ", D.Metinler);
                }
            }
            // No file means the export stopped before writing, as it does when nothing matches.
            if (!File.Exists(Dosya)) return null;
            XDocument Belge = XDocument.Load(Dosya);
            File.Delete(Dosya);
            return Belge;
        }

        static void Sec(exportFilterObje Filtre, long Id)
        {
            // The list's items are DataRowViews, so their ID column identifies the item. Every
            // item with that ID is checked, and no match leaves the filter unchanged.
            CheckedListBox Liste = (CheckedListBox)Filtre.control1;
            for (int i = 0; i < Liste.Items.Count; i++)
                if (Convert.ToInt64(((System.Data.DataRowView)Liste.Items[i])["ID"]) == Id) Liste.SetItemChecked(i, true);
        }

        static string[] Degerler(XDocument Belge, string Eleman) => Belge.Descendants(Eleman).Select(E => E.Value).ToArray();

        [Fact]
        public void FaturaUniveraGeneric_CariFiltresiSatirlariSecer()
        {
            XDocument Hepsi = Aktar("Fatura Aktarımı (Univera Generic Format)", E => { }, out _);
            Assert.Contains("S-1", Degerler(Hepsi, "MatbuNo"));
            Assert.Contains("A-1", Degerler(Hepsi, "MatbuNo"));
            // MatbuNo and VadeGunu values come back in the same document order, so the index of
            // S-2 picks its due-day value. S-2 was seeded with a NULL due date and 0 is expected.
            Assert.Equal("0", Degerler(Hepsi, "VadeGunu")[Array.IndexOf(Degerler(Hepsi, "MatbuNo"), "S-2")]);

            // Among the seeds, only S-1 belongs to cari 710001, and it has two detail rows, so
            // both lines carry S-1 and the stocks appear in detail order.
            XDocument Birinci = Aktar("Fatura Aktarımı (Univera Generic Format)", E => Sec(((exUniveraGenericFis)E).CariKart, 710001), out _);
            Assert.Equal(new[] { "S-1", "S-1" }, Degerler(Birinci, "MatbuNo"));
            Assert.Equal(new[] { "EXS-001", "EXS-002" }, Degerler(Birinci, "UrunKod"));
            // S-1 is the only seeded invoice with YAZILDI set to 1.
            Assert.Equal("1", Degerler(Birinci, "BasimKod")[0]);

            // No seeded invoice belongs to 437809, so the export writes nothing and the message
            // box text is captured instead.
            XDocument Bos = Aktar("Fatura Aktarımı (Univera Generic Format)", E => Sec(((exUniveraGenericFis)E).CariKart, 437809), out string Mesaj);
            Assert.Null(Bos);
            Assert.Contains("Aktarılacak Kayıt Bulunamadı", Mesaj);
        }

        [Fact]
        public void CariKartVeCariBakiyeUnivera_FiltreUygulanir()
        {
            XDocument Kart = Aktar("Cari Kart Aktarımı (Univera Generic Format)", E => Sec(((exUniveraCariKart)E).CariKart, 710001), out _);
            Assert.Equal(new[] { "EX-001" }, Degerler(Kart, "ErpKod2"));
            // The seeded ISKONTO '10+5' is expected as 14.5, which matches 10 % and then 5 %
            // applied in turn: 1 − 0.90 × 0.95 = 0.145.
            Assert.Equal("14.5", Degerler(Kart, "IskontoOran")[0]);
            Assert.Equal("Moda Cad. 1", Degerler(Kart, "Adres1")[0]);

            XDocument Bakiye = Aktar("Cari Bakiye (Univera Generic Format)", E => Sec(((exUniveraCariBakiye)E).CariKart, 710002), out _);
            Assert.Equal(new[] { "EX-002" }, Degerler(Bakiye, "MusteriReferansKod"));
            // 710002 appears only on the credit side of the 40 row (750002), so its balance comes
            // out as −40.
            Assert.Equal(new[] { "-40" }, Degerler(Bakiye, "Bakiye"));
        }

        /// <summary>A filter that matches nothing writes no file and shows DataLayer.HataMesaj.</summary>
        [Fact]
        public void BosSonuc_CariKartCariBakiyeStokDurum_MesajGosterir()
        {
            foreach (string Baslik in new[] { "Cari Kart Aktarımı (Univera Generic Format)", "Cari Bakiye (Univera Generic Format)", "Son Stok Durum (Univera Generic Format)" })
            {
                XDocument Bos = Aktar(Baslik, E =>
                {
                    // 710001 was seeded with CARI_TUR 1, so also checking type 2 leaves no cari.
                    // Brand 770001 has no stocks at all.
                    if (E is exUniveraCariKart Kart) { Sec(Kart.CariKart, 710001); Sec(Kart.CariTur, 2); }
                    if (E is exUniveraCariBakiye Bakiye) { Sec(Bakiye.CariKart, 710001); Sec(Bakiye.CariTur, 2); }
                    if (E is exUniveraStokDurum Stok) Sec(Stok.StokMarka, 770001);
                }, out string Mesaj);
                Assert.Null(Bos);
                Assert.Contains("Aktarılacak Kayıt Bulunamadı", Mesaj);
            }
        }

        [Fact]
        public void SonStokDurumUnivera_DurumSecimiHavingOlur()
        {
            // With the status left at its default, only stocks with a positive net quantity are
            // listed. EXS-001 has 10 in and 3 + 1 out, a net of 6, while EXS-002 has only 2 out, a
            // net of −2.
            XDocument Pozitif = Aktar("Son Stok Durum (Univera Generic Format)", E => { }, out _);
            Assert.Contains("EXS-001", Degerler(Pozitif, "UrunTextKod"));
            Assert.DoesNotContain("EXS-002", Degerler(Pozitif, "UrunTextKod"));

            // Setting the status combo's value to 2 turns the selection to the stock with a
            // negative net.
            XDocument Negatif = Aktar("Son Stok Durum (Univera Generic Format)", E => ((ComboBox)((exUniveraStokDurum)E).StokDurum.control1).SelectedValue = 2, out _);
            Assert.Contains("EXS-002", Degerler(Negatif, "UrunTextKod"));
            Assert.DoesNotContain("EXS-001", Degerler(Negatif, "UrunTextKod"));
        }

        [Fact]
        public void LogoAlisSatisVeEnvanter()
        {
            XDocument Alis = Aktar("Alış Fatura Aktarımı (Logo Format)", E => { }, out _);
            // Purchases (FIS_TURU 1) go under a PURCHASE_INVOICES root and sales (FIS_TURU 2)
            // under SALES_INVOICES, and each leaves out the other's invoice numbers.
            Assert.Equal("PURCHASE_INVOICES", Alis.Root.Name.LocalName);
            Assert.Contains("A-1", Degerler(Alis, "NUMBER"));
            Assert.DoesNotContain("S-1", Degerler(Alis, "NUMBER"));

            XDocument Satis = Aktar("Satış Fatura Aktarımı (Logo Format)", E => { }, out _);
            Assert.Equal("SALES_INVOICES", Satis.Root.Name.LocalName);
            Assert.Contains("S-1", Degerler(Satis, "NUMBER"));
            // S-1 has two detail rows, so its INVOICE element holds two TRANSACTION elements.
            Assert.Equal(2, Satis.Descendants("INVOICE").Where(I => I.Element("NUMBER")?.Value == "S-1").Descendants("TRANSACTION").Count());

            // The first filter's date is set to tomorrow so that the movements seeded earlier
            // today fall before it.
            XDocument Envanter = Aktar("Stok Envanter Aktarımı (Logo Format)", E => ((DateTimePicker)((exLogoEnvanter)E).filtreler[0].control1).Value = DateTime.Today.AddDays(1), out _);
            Assert.Contains("EXS-001", Degerler(Envanter, "UrunTextKod"));
        }
    
        [Fact]
        public void FiltreParcalari_OperatorVeTipeGore()
        {
            exportFilterObje Aralik = new exportFilterObje("T", "Tarih", filterObjeType.TarihSaat, "F", "FIS_TARIHI", "", Operator.Aralik);
            // filtreOlustur creates control1, and control2 for Aralik, so it must run before their
            // values are set. GetWhere then prefixes ' AND ' and the alias given in the
            // constructor.
            Aralik.filtreOlustur();
            ((DateTimePicker)Aralik.control1).Value = new DateTime(2026, 5, 1);
            ((DateTimePicker)Aralik.control2).Value = new DateTime(2026, 5, 31, 23, 59, 59);
            // A date range becomes BETWEEN with both ends formatted as yyyy-MM-dd HH:mm:ss, and
            // the end keeps its 23:59:59.
            Assert.Equal(" AND F.FIS_TARIHI BETWEEN '2026-05-01 00:00:00' AND '2026-05-31 23:59:59'", Aralik.GetWhere());

            exportFilterObje Kucuk = new exportFilterObje("T", "Tarih", filterObjeType.TarihSaat, "D", "FIS_TARIHI", "", Operator.KucukEsit);
            Kucuk.filtreOlustur();
            ((DateTimePicker)Kucuk.control1).Value = new DateTime(2026, 5, 1, 8, 30, 0);
            Assert.Equal(" AND D.FIS_TARIHI<='2026-05-01 08:30:00'", Kucuk.GetWhere());

            exportFilterObje Metin = new exportFilterObje("M", "Ad", filterObjeType.Metin, "C", "AD", "", Operator.EsitDegil);
            Metin.filtreOlustur();
            Metin.control1.Text = "O'Neil";
            // Text is quoted and its apostrophe is doubled, so O'Neil stays a single literal.
            Assert.Equal(" AND C.AD<>'O''Neil'", Metin.GetWhere());

            exportFilterObje Sayi = new exportFilterObje("S", "Miktar", filterObjeType.Sayi, "D", "MIKTAR_FIS", "", Operator.Aralik);
            Sayi.filtreOlustur();
            Sayi.control1.Text = "5";
            Sayi.control2.Text = "12";
            // Numbers are written without quotes.
            Assert.Equal(" AND D.MIKTAR_FIS BETWEEN 5 AND 12", Sayi.GetWhere());

            exportFilterObje Liste = new exportFilterObje("L", "Tür", filterObjeType.Liste, "F", "FIS_TURU", "SELECT ID,AD FROM FIS_TURU WHERE ID IN (1,2)", Operator.Icerir, true);
            // GetWhere returns defaultValue while no item is checked.
            Liste.defaultValue = " AND F.FIS_TURU IN (1,2)";
            Liste.filtreOlustur();
            using (Form Pencere = new Form())
            {
                // Hosting the panel in a shown form lets the list load its rows from the SQL
                // before Sec looks for ID 2.
                Pencere.Controls.Add(Liste.GetPanel());
                Pencere.Show();
                Assert.Equal(" AND F.FIS_TURU IN (1,2)", Liste.GetWhere());
                Sec(Liste, 2);
                // Once an item is checked, the checked IDs replace the default.
                Assert.Equal(" AND F.FIS_TURU IN (2)", Liste.GetWhere());
            }
        }
    }
}
