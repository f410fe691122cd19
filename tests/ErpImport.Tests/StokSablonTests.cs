/*
 * Drives the import templates through FMainSurucu against the ERP catalog. Each test builds a
 * sheet from column names and rows, picks a template and maps template fields to sheet columns. It
 * can also set fixed values and parameters before running the import, and then reads the tables
 * back with SQL. Sorgu and Sayi are the query helpers, also used by the Norsatia tests, and
 * StokVar seeds one stock through the stock card template so that the update tests have a record
 * to change. The log text returned by Aktar serves as a failure message and also shows which rows
 * had no match.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class StokSablonTests
    {
        /// <summary>
        /// Each test logs in again through FLogin before it uses the catalog.
        /// </summary>
        public StokSablonTests(StandIn sunucu) { sunucu.Baglan(); }

        internal static DataTable Sorgu(string Sql)
        {
            DataTable T = new DataTable();
            // The table is filled through DataLayer from the catalog chosen at login.
            DataLayer.TabloDoldur(ref T, Sql, ErpProgram.dbInfo);
            return T;
        }

        internal static long Sayi(string Sql) => DataLayer.SQLInt64(Sql, -1, ErpProgram.dbInfo);

        /// <summary>
        /// Maps the code, name, group, brand, unit, barcode and price fields, so any sheet used
        /// with it needs all seven columns.
        /// </summary>
        static void StokKartEsle(FMainSurucu F)
        {
            F.SablonSec("Stok Kart Aktarımı");
            F.Esle("StokKodu", "KOD");
            F.Esle("StokAdı", "AD");
            F.Esle("StokGrubu", "GRUP");
            F.Esle("StokMarka", "MARKA");
            F.Esle("V.BirimAdı", "BIRIM");
            F.Esle("V.Barkod", "BARKOD");
            F.Esle("V.BirimFiyat", "FIYAT");
        }

        /// <summary>Stocks with their group, brand, unit, barcodes and price, the tax picked from its list, and an extra unit set with its price.</summary>
        [Fact]
        public void StokKartAktarimi_BirimSetiIleYazar()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                // SK-002 appears twice, and its later row must neither add a fourth stock nor
                // replace the first row's name. Row two's group is the lower-case 'yazı', and
                // SK-003 has no barcodes.
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "BIRIM", "BARKOD", "FIYAT", "PUANY", "KOLI", "KOLIBARKOD", "KOLIFIYAT" },
                    new object[] { "SK-001", "Kırmızı Kalem", "YAZI", "Faber", "Adet", "8690000000011", 12.5, 5, "Kg", "8690000000103", 150.0 },
                    new object[] { "SK-002", "Mavi Kalem", "yazı", "Faber", "Adet", "8690000000028", 13.0, 5, "Kg", "8690000000110", 156.0 },
                    new object[] { "SK-003", "Silgi", "YAZI", "Pelikan", "Adet", "", 3.0, 2, "Kg", "", 36.0 },
                    new object[] { "SK-002", "Mavi Kalem Tekrar", "YAZI", "Faber", "Adet", "", 13.0, 5, "Kg", "", 156.0 }));
                StokKartEsle(F);
                // The tax is a fixed value picked from its list rather than a column. It is stored
                // as STOK_VERGI 1022 and saved in the last-run settings.
                F.SabitSec("StokVergi", "KDV %8");
                F.Esle("PuanYüzde", "PUANY");
                // Adding a unit set makes the 1. fields available, and they are mapped to the Kg
                // columns.
                F.EkMenu("Birim Seti Ekle");
                F.Esle("1.BirimAdı", "KOLI");
                F.Esle("1.Barkod", "KOLIBARKOD");
                F.Esle("1.BirimFiyat", "KOLIFIYAT");
                string Log = F.Aktar();

                DataTable Stok = Sorgu("SELECT S.KOD, S.AD, G.AD GRUP, M.AD MARKA, S.PUAN_YUZDE, S.SON_DOVIZ_FIYAT, S.STOK_VERGI FROM STOK S JOIN STOK_GRUP G ON G.ID=S.STOK_GRUP JOIN STOK_MARKA M ON M.ID=S.STOK_MARKA WHERE S.KOD LIKE 'SK-%' ORDER BY S.KOD");
                // The log is passed as the failure message, so a failed import shows its reasons.
                Assert.True(Stok.Rows.Count == 3, Log);
                Assert.Equal("Mavi Kalem", Stok.Rows[1]["AD"]);
                Assert.Equal("Pelikan", Stok.Rows[2]["MARKA"]);
                // Assert.Equal compares boxed values here, so each expected literal's type (int,
                // decimal, long) must match the column's type as read back.
                Assert.Equal(5, Stok.Rows[0]["PUAN_YUZDE"]);
                Assert.Equal(0m, Stok.Rows[0]["SON_DOVIZ_FIYAT"]);
                Assert.Equal(1022L, Stok.Rows[0]["STOK_VERGI"]);
                // The saved settings hold one line per fixed value, in the form field|--|value
                // followed by CRLF.
                Assert.Contains("StokVergi|--|1022\r\n", DataLayer.SQLString("SELECT AYARLAR FROM VERI_IMPORT_AYARLARI WHERE AD='Son Aktarım' AND SABLON='Stok Kart Aktarımı'", "", ErpProgram.dbInfo));
                // The YAZI group and each brand exist once, although several rows name them.
                Assert.Equal(1, Sayi("SELECT COUNT(*) FROM STOK_GRUP WHERE AD='YAZI'"));
                Assert.Equal(2, Sayi("SELECT COUNT(*) FROM STOK_MARKA WHERE AD IN ('Faber','Pelikan')"));

                DataTable Birim = Sorgu("SELECT S.KOD, B.AD BIRIM, SB.VARSAYILAN, BR.BARKOD, F.FIYAT, F.DOVIZ_AD, F.KDV_DAHILMI FROM STOK S JOIN STOK_STOK_BIRIM SB ON SB.STOK=S.ID JOIN STOK_BIRIM B ON B.ID=SB.STOK_BIRIM LEFT JOIN STOK_BARKOD BR ON BR.STOK_STOK_BIRIM=SB.ID LEFT JOIN STOK_STOK_BIRIM_FIYAT F ON F.STOK_STOK_BIRIM=SB.ID WHERE S.KOD LIKE 'SK-%' ORDER BY S.KOD, SB.VARSAYILAN DESC");
                // SK-001 and SK-003 have two unit rows each, the default Adet and the added Kg;
                // SK-002 is not counted.
                Assert.Equal(4, Birim.Rows.Cast<DataRow>().Count(R => R["KOD"].ToString() != "SK-002"));
                // With VARSAYILAN sorted descending, each stock's default unit comes first, so
                // rows 0 and 1 are SK-001's Adet and Kg.
                Assert.Equal("Adet", Birim.Rows[0]["BIRIM"]);
                Assert.Equal("8690000000011", Birim.Rows[0]["BARKOD"]);
                Assert.Equal(12.5m, Birim.Rows[0]["FIYAT"]);
                Assert.Equal("Kg", Birim.Rows[1]["BIRIM"]);
                Assert.Equal("8690000000103", Birim.Rows[1]["BARKOD"]);
                Assert.Equal(150m, Birim.Rows[1]["FIYAT"]);
                // The added unit's price is written with DOVIZ_AD 1 and KDV_DAHILMI true, although
                // the sheet gives only the amount.
                Assert.Equal(1L, Birim.Rows[1]["DOVIZ_AD"]);
                Assert.Equal(true, Birim.Rows[1]["KDV_DAHILMI"]);
                // SK-003's empty barcode is replaced by a generated one that starts with 99.
                Assert.StartsWith("99", Birim.Rows.Cast<DataRow>().First(R => R["KOD"].ToString() == "SK-003")["BARKOD"].ToString());
            }
        }

        /// <summary>Codes made automatically continue from the STOK- codes already there; the second run's drop, written with a space before it, is the one the first run added.</summary>
        [Fact]
        public void StokKartAktarimi_OtomatikKodIkinciAktarimdaYeniKodVerir()
        {
            // Two rounds of three stocks with no code column; the round number in the names and
            // barcodes keeps every row distinct.
            for (int Tur = 0; Tur < 2; Tur++)
                using (FMainSurucu F = new FMainSurucu())
                {
                    string Drop = (Tur == 0 ? "" : " ") + "Oto Drop";
                    F.SayfaSec(FMainSurucu.Sayfa(new[] { "AD", "GRUP", "DROP", "BARKOD" },
                        new object[] { "Oto Ürün A" + Tur, "OTO", Drop, "OTO-A" + Tur }, new object[] { "Oto Ürün B" + Tur, "OTO", Drop, "OTO-B" + Tur }, new object[] { "Oto Ürün C" + Tur, "OTO", Drop, "OTO-C" + Tur }));
                    F.SablonSec("Stok Kart Aktarımı");
                    F.Esle("StokAdı", "AD");
                    F.Esle("StokGrubu", "GRUP");
                    F.Esle("Drop", "DROP");
                    F.Esle("V.Barkod", "BARKOD");
                    F.Aktar();
                }
            DataTable Stok = Sorgu("SELECT KOD FROM STOK WHERE AD LIKE 'Oto Ürün%' ORDER BY KOD");
            // Six distinct STOK- codes show that the second round continued the numbering rather
            // than reusing the first round's codes.
            Assert.Equal(6, Stok.Rows.Count);
            Assert.Equal(6, Stok.Rows.Cast<DataRow>().Select(R => R["KOD"].ToString()).Distinct().Count());
            Assert.All(Stok.Rows.Cast<DataRow>(), R => Assert.StartsWith("STOK-", R["KOD"].ToString()));
            // All six barcodes point at the single drop named Oto Drop.
            Assert.Equal(6, Sayi("SELECT COUNT(*) FROM STOK_BARKOD BR JOIN STOK_STOK_BIRIM SB ON SB.ID=BR.STOK_STOK_BIRIM JOIN STOK S ON S.ID=SB.STOK WHERE S.AD LIKE 'Oto Ürün%' AND BR.STOK_DROP=(SELECT ID FROM STOK_DROP WHERE AD='Oto Drop')"));
        }

        /// <summary>
        /// Imports one stock with the given code and barcode, group ESKI, no brand and price 10,
        /// for the update and price tests.
        /// </summary>
        static void StokVar(string Kod, string Barkod)
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "BIRIM", "BARKOD", "FIYAT" },
                    new object[] { Kod, "Eski Ad", "ESKI", "", "Adet", Barkod, 10.0 }));
                StokKartEsle(F);
                F.Aktar();
            }
        }

        [Fact]
        public void StokKartGuncelleme_StokKodundanAdMarkaVergiGunceller()
        {
            StokVar("GK-001", "8691000000019");
            using (FMainSurucu F = new FMainSurucu())
            {
                // The second row's code does not exist; it must be listed in the log and must not
                // be created.
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "KDV", "CINS" },
                    new object[] { "GK-001", "Yeni Ad", "YENI GRUP", "Rotring", 8, "Hizmet" },
                    new object[] { "GK-YOK", "Olmayan", "YENI GRUP", "Rotring", 8, "Hizmet" }));
                F.SablonSec("Stok Kart Güncelleme (Stok Kodundan)");
                F.Esle("StokKodu", "KOD");
                F.Esle("StokAdı", "AD");
                F.Esle("StokGrubu", "GRUP");
                F.Esle("StokMarka", "MARKA");
                // StokVergi is a column here holding the rate 8, which must resolve to a tax row
                // whose KDV_PAREKENDE is 8.
                F.Esle("StokVergi", "KDV");
                F.Esle("StokCinsi", "CINS");
                string Log = F.Aktar();

                DataTable Stok = Sorgu("SELECT S.AD, G.AD GRUP, M.AD MARKA, V.KDV_PAREKENDE, C.AD CINS FROM STOK S JOIN STOK_GRUP G ON G.ID=S.STOK_GRUP JOIN STOK_MARKA M ON M.ID=S.STOK_MARKA JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI JOIN STOK_CINSI C ON C.ID=S.STOK_CINSI WHERE S.KOD='GK-001'");
                Assert.True(Stok.Rows.Count == 1, Log);
                Assert.Equal("Yeni Ad", Stok.Rows[0]["AD"]);
                Assert.Equal("YENI GRUP", Stok.Rows[0]["GRUP"]);
                Assert.Equal("Rotring", Stok.Rows[0]["MARKA"]);
                Assert.Equal(8m, Stok.Rows[0]["KDV_PAREKENDE"]);
                Assert.Equal("Hizmet", Stok.Rows[0]["CINS"]);
                Assert.Contains("GK-YOK", Log);
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='GK-YOK'"));
            }
        }

        [Fact]
        public void StokKartGuncelleme_BarkodtanAdVeMarkaGunceller()
        {
            StokVar("GB-001", "8691000000026");
            using (FMainSurucu F = new FMainSurucu())
            {
                // The second barcode matches no stock and is expected in the log.
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "BARKOD", "AD", "GRUP", "MARKA", "KDV", "CINS" },
                    new object[] { "8691000000026", "Barkodla Yeni Ad", "BARKOD GRUP", "Staedtler", 18, "Ticari Mal" },
                    new object[] { "0000000000000", "Yok", "BARKOD GRUP", "Staedtler", 18, "Ticari Mal" }));
                F.SablonSec("Stok Kart Güncelleme (Barkodtan)");
                F.Esle("Barkodu", "BARKOD");
                F.Esle("StokAdı", "AD");
                F.Esle("StokGrubu", "GRUP");
                F.Esle("StokMarka", "MARKA");
                F.Esle("StokVergi", "KDV");
                F.Esle("StokCinsi", "CINS");
                string Log = F.Aktar();

                DataTable Stok = Sorgu("SELECT S.AD, M.AD MARKA FROM STOK S JOIN STOK_MARKA M ON M.ID=S.STOK_MARKA WHERE S.KOD='GB-001'");
                Assert.True(Stok.Rows.Count == 1, Log);
                Assert.Equal("Barkodla Yeni Ad", Stok.Rows[0]["AD"]);
                Assert.Equal("Staedtler", Stok.Rows[0]["MARKA"]);
                Assert.Contains("0000000000000", Log);
            }
        }

        /// <summary>
        /// By code, code and price alone update the default price name's price; by barcode, the price name picked from its
        /// list gets a new price with its own KDV setting ("Varsayılan"), and the purchase price loses its KDV.
        /// </summary>
        [Fact]
        public void FiyatGuncelle_StokKodundanVeBarkodtan()
        {
            // Both stocks start with StokVar's price of 10, and their tax is then set to 1021,
            // which the barcode step uses when it takes KDV out of the purchase price.
            StokVar("FG-001", "8692000000018");
            StokVar("FG-002", "8692000000025");
            DataLayer.SQLCalistir("UPDATE STOK SET STOK_VERGI=1021 WHERE KOD IN ('FG-001','FG-002')", ErpProgram.dbInfo);
            using (FMainSurucu F = new FMainSurucu())
            {
                // FG-YOK matches no stock and is reported in the log.
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "FIYAT" }, new object[] { "FG-001", 20.0 }, new object[] { "FG-YOK", 5.0 }));
                F.SablonSec("Fiyat Güncelle Stok Kodundan");
                F.Esle("StokKodu", "KOD");
                F.Esle("Fiyat", "FIYAT");
                Assert.Contains("FG-YOK", F.Aktar());
            }
            using (FMainSurucu F = new FMainSurucu())
            {
                // FG-002's barcode gets a sale price of 30 and a purchase price of 11.8; the
                // second barcode matches no stock.
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "BARKOD", "FIYAT", "ALIS" },
                    new object[] { "8692000000025", 30.0, 11.8 }, new object[] { "8692999999999", 5.0, 1.0 }));
                F.SablonSec("Fiyat Güncelle Barkodtan");
                F.Esle("Barkod", "BARKOD");
                F.Esle("Fiyat", "FIYAT");
                F.Esle("SonAlisFiyat", "ALIS");
                // The price name comes from its list rather than from a column.
                F.SabitSec("FiyatAd", "Alış Fiyatı");
                F.Parametre("Fiyat Yoksa Ekle", true);
                F.Parametre("Alış Fiyat Kdv Dahil", true);
                Assert.Contains("8692999999999", F.Aktar());
            }
            // The purchase price alone, with "Fiyat Yoksa Ekle": the price that is there stays the only one.
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "BARKOD", "ALIS" }, new object[] { "8692000000018", 7.0 }));
                F.SablonSec("Fiyat Güncelle Barkodtan");
                F.Esle("Barkod", "BARKOD");
                F.Esle("SonAlisFiyat", "ALIS");
                F.Parametre("Fiyat Yoksa Ekle", true);
                F.Aktar();
            }
            DataTable Fiyat = Sorgu("SELECT S.KOD, F.STOK_FIYAT_AD, F.FIYAT, F.KDV_DAHILMI, S.SON_ALIS_FIYAT FROM STOK S JOIN STOK_STOK_BIRIM SB ON SB.STOK=S.ID JOIN STOK_STOK_BIRIM_FIYAT F ON F.STOK_STOK_BIRIM=SB.ID WHERE S.KOD LIKE 'FG-%' ORDER BY S.KOD, F.STOK_FIYAT_AD");
            // Three price rows: FG-001's default price, plus FG-002's default price and its new
            // Alış Fiyatı price.
            Assert.Equal(3, Fiyat.Rows.Count);
            Assert.Equal(20m, Fiyat.Rows[0]["FIYAT"]);
            // 7 comes from the third run, which changed only the purchase price.
            Assert.Equal(7m, Fiyat.Rows[0]["SON_ALIS_FIYAT"]);
            // FG-002's default price stays at StokVar's 10.
            Assert.Equal(10m, Fiyat.Rows[1]["FIYAT"]);
            // 1017 is the ID stored for the picked price name, and ordering by STOK_FIYAT_AD puts
            // it after the default price.
            Assert.Equal(1017L, Fiyat.Rows[2]["STOK_FIYAT_AD"]);
            Assert.Equal(30m, Fiyat.Rows[2]["FIYAT"]);
            Assert.Equal(false, Fiyat.Rows[2]["KDV_DAHILMI"]);
            // The 11.8 entered with 'Alış Fiyat Kdv Dahil' is stored without KDV as 10. It is
            // rounded to 4 places because that division need not come out exact.
            Assert.Equal(10m, decimal.Round((decimal)Fiyat.Rows[2]["SON_ALIS_FIYAT"], 4));
        }

        [Fact]
        public void GeriAl_AktarilanlariSiler_DurdurAktarimiKeser()
        {
            // DataLayer.SQTemizle is called before the import, and SQListe is expected to be empty
            // once STZaman_Click has run.
            DataLayer.SQTemizle();
            StokVar("GA-001", "8693000000017");
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='GA-001'"));
            using (FMainSurucu F = new FMainSurucu())
            {
                // STZaman_Click asks for confirmation, which is answered Yes, and it then deletes
                // the stock and barcode imported just before.
                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    F.Cagir("STZaman_Click", null, System.EventArgs.Empty);
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='GA-001'"));
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK_BARKOD WHERE BARKOD='8693000000017'"));
                Assert.Empty(DataLayer.SQListe);

                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "BIRIM", "BARKOD", "FIYAT" },
                    new object[] { "DR-001", "Durdurulan", "DR", "", "Adet", "", 1.0 }));
                StokKartEsle(F);
                // STDur_Click sets the stop flag before Aktar starts, so the import writes nothing
                // and the flag is back to false when it ends.
                F.Cagir("STDur_Click", null, System.EventArgs.Empty);
                F.Aktar();
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='DR-001'"));
                Assert.False(ErpProgram.IslemDursun);

                // cmlogTemizle_Click empties the log box.
                F.Cagir("cmlogTemizle_Click", null, System.EventArgs.Empty);
                Assert.Equal("", F.Log.Text);
            }
        }
    }
}
