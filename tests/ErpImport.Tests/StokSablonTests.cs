using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class StokSablonTests
    {
        public StokSablonTests(StandIn sunucu) { sunucu.Baglan(); }

        internal static DataTable Sorgu(string Sql)
        {
            DataTable T = new DataTable();
            DataLayer.TabloDoldur(ref T, Sql, ErpProgram.dbInfo);
            return T;
        }

        internal static long Sayi(string Sql) => DataLayer.SQLInt64(Sql, -1, ErpProgram.dbInfo);

        static void StokKartEsle(FMainSurucu F)
        {
            F.SablonSec("Stok Kart Aktarımı");
            F.Esle("StokKodu", "KOD");
            F.Esle("StokAdı", "AD");
            F.Esle("StokGrubu", "GRUP");
            F.Esle("StokMarka", "MARKA");
            F.Esle("V.Barkod", "BARKOD");
            F.Esle("V.BirimFiyat", "FIYAT");
            F.Esle("V.EtiketBölen", "BOLEN");
        }

        /// <summary>Stocks with their group, brand, unit, barcodes and price, and an extra unit set.</summary>
        [Fact]
        public void StokKartAktarimi_BirimSetiIleYazar()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "BARKOD", "FIYAT", "BOLEN", "PUANY", "KOLI", "KOLIBARKOD", "KOLIBOLEN" },
                    new object[] { "SK-001", "Kırmızı Kalem", "YAZI", "Faber", "8690000000011", 12.5, 1, 5, "Kg", "8690000000103", 1 },
                    new object[] { "SK-002", "Mavi Kalem", "yazı", "Faber", "8690000000028", 13.0, 1, 5, "Kg", "8690000000110", 1 },
                    new object[] { "SK-003", "Silgi", "YAZI", "Pelikan", "", 3.0, 1, 2, "Kg", "", 1 },
                    new object[] { "SK-002", "Mavi Kalem Tekrar", "YAZI", "Faber", "", 13.0, 1, 5, "Kg", "", 1 }));
                StokKartEsle(F);
                F.Esle("PuanYüzde", "PUANY");
                F.EkMenu("Birim Seti Ekle");
                F.Esle("1.BirimAdı", "KOLI");
                F.Esle("1.Barkod", "KOLIBARKOD");
                F.Esle("1.EtiketBölen", "KOLIBOLEN");
                string Log = F.Aktar();

                DataTable Stok = Sorgu("SELECT S.KOD, S.AD, G.AD GRUP, M.AD MARKA, S.PUAN_YUZDE, S.SON_DOVIZ_FIYAT FROM STOK S JOIN STOK_GRUP G ON G.ID=S.STOK_GRUP JOIN STOK_MARKA M ON M.ID=S.STOK_MARKA WHERE S.KOD LIKE 'SK-%' ORDER BY S.KOD");
                Assert.True(Stok.Rows.Count == 3, Log);
                Assert.Equal("Mavi Kalem", Stok.Rows[1]["AD"]);
                Assert.Equal("Pelikan", Stok.Rows[2]["MARKA"]);
                Assert.Equal(5, Stok.Rows[0]["PUAN_YUZDE"]);
                Assert.Equal(0m, Stok.Rows[0]["SON_DOVIZ_FIYAT"]);
                Assert.Equal(1, Sayi("SELECT COUNT(*) FROM STOK_GRUP WHERE AD='YAZI'"));
                Assert.Equal(2, Sayi("SELECT COUNT(*) FROM STOK_MARKA WHERE AD IN ('Faber','Pelikan')"));

                DataTable Birim = Sorgu("SELECT S.KOD, B.AD BIRIM, SB.VARSAYILAN, BR.BARKOD, F.FIYAT FROM STOK S JOIN STOK_STOK_BIRIM SB ON SB.STOK=S.ID JOIN STOK_BIRIM B ON B.ID=SB.STOK_BIRIM LEFT JOIN STOK_BARKOD BR ON BR.STOK_STOK_BIRIM=SB.ID LEFT JOIN STOK_STOK_BIRIM_FIYAT F ON F.STOK_STOK_BIRIM=SB.ID WHERE S.KOD LIKE 'SK-%' ORDER BY S.KOD, SB.VARSAYILAN DESC");
                Assert.Equal(4, Birim.Rows.Cast<DataRow>().Count(R => R["KOD"].ToString() != "SK-002"));
                Assert.Equal("Adet", Birim.Rows[0]["BIRIM"]);
                Assert.Equal("8690000000011", Birim.Rows[0]["BARKOD"]);
                Assert.Equal(12.5m, Birim.Rows[0]["FIYAT"]);
                Assert.Equal("Kg", Birim.Rows[1]["BIRIM"]);
                Assert.Equal("8690000000103", Birim.Rows[1]["BARKOD"]);
                Assert.StartsWith("99", Birim.Rows.Cast<DataRow>().First(R => R["KOD"].ToString() == "SK-003")["BARKOD"].ToString());
            }
        }

        /// <summary>Codes made automatically continue from the STOK- codes already there.</summary>
        [Fact]
        public void StokKartAktarimi_OtomatikKodIkinciAktarimdaYeniKodVerir()
        {
            for (int Tur = 0; Tur < 2; Tur++)
                using (FMainSurucu F = new FMainSurucu())
                {
                    F.SayfaSec(FMainSurucu.Sayfa(new[] { "AD", "GRUP", "BOLEN" },
                        new object[] { "Oto Ürün A" + Tur, "OTO", 1 }, new object[] { "Oto Ürün B" + Tur, "OTO", 1 }, new object[] { "Oto Ürün C" + Tur, "OTO", 1 }));
                    F.SablonSec("Stok Kart Aktarımı");
                    F.Esle("StokAdı", "AD");
                    F.Esle("StokGrubu", "GRUP");
                    F.Esle("V.EtiketBölen", "BOLEN");
                    F.Aktar();
                }
            DataTable Stok = Sorgu("SELECT KOD FROM STOK WHERE AD LIKE 'Oto Ürün%' ORDER BY KOD");
            Assert.Equal(6, Stok.Rows.Count);
            Assert.Equal(6, Stok.Rows.Cast<DataRow>().Select(R => R["KOD"].ToString()).Distinct().Count());
            Assert.All(Stok.Rows.Cast<DataRow>(), R => Assert.StartsWith("STOK-", R["KOD"].ToString()));
        }

        [Fact]
        public void MecburiAlanBossaYazmaz()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "BARKOD", "FIYAT", "BOLEN" },
                    new object[] { "MZ-001", "Adsız", "MZ", "", "", 1.0, 1 }));
                StokKartEsle(F);
                F.Grid.CurrentCell = F.Grid.Rows[0].Cells["AD"];
                F.Cagir("cmAlanTemizle_Click", null, System.EventArgs.Empty);
                string Log = F.Aktar();

                Assert.Contains("Mecburi Alan Boş Olamaz : StokAdı", Log);
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='MZ-001'"));
            }
        }

        static void StokVar(string Kod, string Barkod)
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "BARKOD", "FIYAT", "BOLEN" },
                    new object[] { Kod, "Eski Ad", "ESKI", "", Barkod, 10.0, 1 }));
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
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "KDV", "CINS" },
                    new object[] { "GK-001", "Yeni Ad", "YENI GRUP", "Rotring", 8, "Hizmet" },
                    new object[] { "GK-YOK", "Olmayan", "YENI GRUP", "Rotring", 8, "Hizmet" }));
                F.SablonSec("Stok Kart Güncelleme (Stok Kodundan)");
                F.Esle("StokKodu", "KOD");
                F.Esle("StokAdı", "AD");
                F.Esle("StokGrubu", "GRUP");
                F.Esle("StokMarka", "MARKA");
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

        static void FiyatEsle(FMainSurucu F, string Sablon, string Anahtar, string Kolon)
        {
            F.SablonSec(Sablon);
            F.Esle(Anahtar, Kolon);
            F.Esle("Fiyat", "FIYAT");
            F.Esle("SonAlisFiyat", "ALIS");
            F.Esle("Kdv Dahil", "KDVD");
            F.Sabit("SonAlisTarih", "2026-12-01");
            F.Sabit("SonAlisKur", "1");
            F.Sabit("FiyatAd", 1017L);
        }

        [Fact]
        public void FiyatGuncelle_StokKodundanVeBarkodtan()
        {
            StokVar("FG-001", "8692000000018");
            StokVar("FG-002", "8692000000025");
            DataLayer.SQLCalistir("UPDATE STOK SET STOK_VERGI=1021 WHERE KOD IN ('FG-001','FG-002')", ErpProgram.dbInfo);
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "FIYAT", "ALIS", "KDVD" },
                    new object[] { "FG-001", 20.0, 11.8, "V" }, new object[] { "FG-YOK", 5.0, 1.0, "V" }));
                FiyatEsle(F, "Fiyat Güncelle Stok Kodundan", "StokKodu", "KOD");
                F.Parametre("Fiyat Yoksa Ekle", true);
                F.Parametre("Alış Fiyat Kdv Dahil", true);
                string Log = F.Aktar();
                Assert.Contains("FG-YOK", Log);
            }
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "BARKOD", "FIYAT", "ALIS", "KDVD" },
                    new object[] { "8692000000025", 30.0, 15.0, "V" }, new object[] { "8692999999999", 5.0, 1.0, "V" }));
                FiyatEsle(F, "Fiyat Güncelle Barkodtan", "Barkod", "BARKOD");
                F.Parametre("Fiyat Yoksa Ekle", true);
                string Log = F.Aktar();
                Assert.Contains("8692999999999", Log);
            }
            DataTable Fiyat = Sorgu("SELECT S.KOD, F.FIYAT, F.KDV_DAHILMI, S.SON_ALIS_FIYAT FROM STOK S JOIN STOK_STOK_BIRIM SB ON SB.STOK=S.ID JOIN STOK_STOK_BIRIM_FIYAT F ON F.STOK_STOK_BIRIM=SB.ID AND F.STOK_FIYAT_AD=1017 WHERE S.KOD LIKE 'FG-%' ORDER BY S.KOD");
            Assert.Equal(2, Fiyat.Rows.Count);
            Assert.Equal(20m, Fiyat.Rows[0]["FIYAT"]);
            Assert.Equal(false, Fiyat.Rows[0]["KDV_DAHILMI"]);
            Assert.Equal(10m, decimal.Round((decimal)Fiyat.Rows[0]["SON_ALIS_FIYAT"], 4));
            Assert.Equal(30m, Fiyat.Rows[1]["FIYAT"]);
            Assert.Equal(false, Fiyat.Rows[1]["KDV_DAHILMI"]);
            Assert.Equal(15m, Fiyat.Rows[1]["SON_ALIS_FIYAT"]);
        }

        [Fact]
        public void GeriAl_AktarilanlariSiler_DurdurAktarimiKeser()
        {
            DataLayer.SQTemizle();
            StokVar("GA-001", "8693000000017");
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='GA-001'"));
            using (FMainSurucu F = new FMainSurucu())
            {
                using (new Diyaloglar(DialogResult.Yes, F.Pencere))
                    F.Cagir("STZaman_Click", null, System.EventArgs.Empty);
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='GA-001'"));
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK_BARKOD WHERE BARKOD='8693000000017'"));
                Assert.Empty(DataLayer.SQListe);

                F.SayfaSec(FMainSurucu.Sayfa(new[] { "KOD", "AD", "GRUP", "MARKA", "BARKOD", "FIYAT", "BOLEN" },
                    new object[] { "DR-001", "Durdurulan", "DR", "", "", 1.0, 1 }));
                StokKartEsle(F);
                F.Cagir("STDur_Click", null, System.EventArgs.Empty);
                F.Aktar();
                Assert.Equal(0, Sayi("SELECT COUNT(*) FROM STOK WHERE KOD='DR-001'"));
                Assert.False(ErpProgram.IslemDursun);

                F.Cagir("cmlogTemizle_Click", null, System.EventArgs.Empty);
                Assert.Equal("", F.Log.Text);
            }
        }
    }
}
