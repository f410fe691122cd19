/*
 * Integration tests drive the VegaWin import panel against a seeded source database and check the
 * rows it writes into the target ERP tables. A source database is built once from vegawin.sql and
 * kept in a static field that every test shares. Each test calls Aktar with the names of the boxes
 * to tick, often twice, and then queries the target through the query helpers of StokSablonTests.
 * Running twice lets the row counts show that a repeat import adds no duplicates.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class VegaWinTests
    {
        /// <summary>
        /// Static because xUnit creates a new instance for every test; the null check in the
        /// constructor means vegawin.sql is loaded only for the first test.
        /// </summary>
        static DatabaseInfo Vega;

        public VegaWinTests(StandIn sunucu)
        {
            // Called before the early return, so every test connects even when the source already
            // exists.
            sunucu.Baglan();
            if (Vega != null) return;
            // Assigned only after Kaynak returns, so if that call throws, the next test tries to
            // load again.
            Vega = sunucu.Kaynak("VEGA_T", "vegawin.sql");
        }

        /// <summary>The VegaWin panel: database, firm and period, group/brand/origin combos, the given boxes, Aktarım Başlat.</summary>
        internal static string Aktar(params string[] Kutular)
        {
            // Log and Bar are handed to DPVegaWin by ref; the text the importer leaves in Log is
            // what Aktar returns.
            TextBox Log = new TextBox();
            ToolStripProgressBar Bar = new ToolStripProgressBar();
            DPVegaWin Aktarici = new DPVegaWin(ref Log, ref Bar);
            // The panel form lives only inside this using block and is disposed after the import,
            // so every call starts from a fresh importer and form.
            using (Form Pencere = DigerProgramSurucu.Panele(Aktarici))
            {
                DigerProgramSurucu.Veritabani(Aktarici, Vega);
                // The firm list is loaded before CBFirma is set to index 1; each combo index is
                // fixed, so every test imports with the same selections.
                DigerProgramSurucu.Cagir(Aktarici, "VegaFirmaYukle");
                DigerProgramSurucu.Sec(Aktarici, "CBFirma", 1);
                DigerProgramSurucu.Sec(Aktarici, "CBStokGrup", 0);
                DigerProgramSurucu.Sec(Aktarici, "CBStokMarka", 1);
                DigerProgramSurucu.Sec(Aktarici, "CMMensei", 4);
                // The returned log holds the run summary; tests search it for lines such as the
                // repeat count.
                return DigerProgramSurucu.Aktar(Aktarici, Log, "VegaWinAktar", Kutular);
            }
        }

        static DataTable Sorgu(string Sql) => StokSablonTests.Sorgu(Sql);

        static long Sayi(string Sql) => StokSablonTests.Sayi(Sql);

        [Fact]
        public void CariKartlar_AdresYetkiPerakendeIstihbarat()
        {
            // Run twice; the count of 3 below shows that the second run added no duplicate cari.
            Aktar("CK_CariKart");
            Aktar("CK_CariKart");

            DataTable Cari = Sorgu("SELECT KOD, AD, DOVIZ_AD, KIMLIK_NO, ALIS_YAPILIR, SATIS_YAPILIR, ODEME_YAPILIR, IADE_ALINIR FROM CARI WHERE KOD LIKE 'V0%' ORDER BY KOD");
            Assert.Equal(3, Cari.Rows.Count);
            Assert.Equal("Vega Bir Ticaret", Cari.Rows[0]["AD"]);
            Assert.Equal("10000000146", Cari.Rows[0]["KIMLIK_NO"]);
            Assert.Equal(true, Cari.Rows[0]["ALIS_YAPILIR"]);
            Assert.Equal(false, Cari.Rows[0]["SATIS_YAPILIR"]);
            Assert.Equal(true, Cari.Rows[0]["ODEME_YAPILIR"]);
            // DOVIZ_AD comes back as Int64, so the expected value is written as 2L for Equal to
            // match.
            Assert.Equal(2L, Cari.Rows[1]["DOVIZ_AD"]);
            DataTable Adres = Sorgu("SELECT A.AD, A.ADRES FROM CARI_ADRES A JOIN CARI C ON C.ID=A.CARI WHERE C.KOD='V001' ORDER BY A.ID");
            // Ordered by A.ID, so this asserts the order in which the three addresses were
            // inserted.
            Assert.Equal(new[] { "Fatura Bulv. 3", "Posta Sok. 1", "Sevk Cad. 2" }, new[] { Adres.Rows[0]["ADRES"], Adres.Rows[1]["ADRES"], Adres.Rows[2]["ADRES"] });
            Assert.Contains("Güvenilir müşteri", DataLayer.SQLString("SELECT I.AD FROM ISTIHBARAT I JOIN CARI C ON C.ID=I.ID WHERE C.KOD='V001'", "", ErpProgram.dbInfo));
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM CARI_PERAKENDE P JOIN CARI C ON C.ID=P.CARI WHERE C.KOD='V001'"));
        }

        [Fact]
        public void CariBakiyelerShopStarVeWinShopTaksitleri()
        {
            // Only the first run imports cari cards; the second relies on them already existing,
            // and the WinShop installments run on their own.
            Aktar("CK_CariKart", "CK_CariBakiye", "CK_TaksitleriAktarShopStar");
            Aktar("CK_CariBakiye", "CK_TaksitleriAktarShopStar");
            Aktar("CK_TaksitleriAktarWinShop");

            DataTable Bakiye = Sorgu("SELECT FINANS_ISLEM_TURU, DOVIZ_AD, TUTAR FROM FINANS_DETAY WHERE ACIKLAMA LIKE 'VegaWin > V00%' ORDER BY ACIKLAMA");
            // Two balance rows after two runs show that the balances were not doubled.
            Assert.Equal(2, Bakiye.Rows.Count);
            Assert.Equal(700m, Bakiye.Rows[0]["TUTAR"]);
            Assert.Equal(63, Convert.ToInt32(Bakiye.Rows[1]["FINANS_ISLEM_TURU"]));
            Assert.Equal(2L, Bakiye.Rows[1]["DOVIZ_AD"]);
            Assert.Equal(2, Sayi("SELECT COUNT(*) FROM TAKSIT T JOIN CARI C ON C.ID=T.KART WHERE C.KOD='V001' AND T.TUTAR=350"));
            // Every installment of V001 must point at the same FINANS as its FINANS_DETAY row.
            Assert.Equal(0, Sayi("SELECT COUNT(*) FROM TAKSIT T JOIN FINANS_DETAY D ON D.ID=T.FINANS_DETAY JOIN CARI C ON C.ID=T.KART WHERE C.KOD='V001' AND T.FINANS<>D.FINANS"));
            DataTable WinShop = Sorgu("SELECT T.TUTAR FROM TAKSIT T JOIN CARI C ON C.ID=T.KART WHERE C.KOD='V002' AND T.AD='WinShop' ORDER BY T.VADE_TARIHI");
            // Ordered by due date, so 250 is the earlier installment and 400 the later.
            Assert.Equal(new[] { 250m, 400m }, new[] { (decimal)WinShop.Rows[0][0], (decimal)WinShop.Rows[1][0] });
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM CARI WHERE KOD='V002' AND TAKSITLI_SATIS_CARISI=1"));

            // A cari that the target does not have gets no balance row.
            DataLayer.SQLCalistir("UPDATE CARI SET KOD='V002-X' WHERE KOD='V002'", ErpProgram.dbInfo);
            // With V002 renamed, the importer cannot match that cari.
            Aktar("CK_TaksitleriAktarWinShop");
            // The code is restored before the assertion, so later queries and tests that look up
            // V002 still find it.
            DataLayer.SQLCalistir("UPDATE CARI SET KOD='V002' WHERE KOD='V002-X'", ErpProgram.dbInfo);
            // No row with KART_BORCLU of -1 means an unmatched cari got no row with a placeholder
            // card.
            Assert.Equal(0, Sayi("SELECT COUNT(*) FROM FINANS_DETAY WHERE KART_BORCLU=-1"));
        }

        [Fact]
        public void StokKartlari_GrupMarkaMenseiBirimFiyatResim()
        {
            // Two runs; the count of 3 below and the single BEYAZ and L rows show that stock,
            // colour and size were not duplicated.
            Aktar("CK_StokKart", "CK_StokResimleri");
            Aktar("CK_StokKart", "CK_StokResimleri");

            DataTable Stok = Sorgu("SELECT S.KOD, G.AD GRUP, M.AD MARKA, U.AD ULKE, V.KDV_PAREKENDE FROM STOK S JOIN STOK_GRUP G ON G.ID=S.STOK_GRUP LEFT JOIN STOK_MARKA M ON M.ID=S.STOK_MARKA LEFT JOIN ULKE U ON U.ID=S.ULKE LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI WHERE S.KOD LIKE 'VS%' ORDER BY S.KOD");
            Assert.Equal(3, Stok.Rows.Count);
            Assert.Equal("GİYİM", Stok.Rows[0]["GRUP"]);
            Assert.Equal("Vega Marka", Stok.Rows[0]["MARKA"]);
            Assert.Equal("İTALYA", Stok.Rows[0]["ULKE"]);
            Assert.Equal(20m, Stok.Rows[0]["KDV_PAREKENDE"]);
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM STOK_RENK WHERE AD='BEYAZ'"));
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM STOK_BEDEN WHERE AD='L'"));
            // This barcode must hang on the stock unit whose multiplier is 10, not on the base
            // unit.
            Assert.Equal(10m, DataLayer.SQLDecimal("SELECT SB.CARPAN FROM STOK_BARKOD BR JOIN STOK_STOK_BIRIM SB ON SB.ID=BR.STOK_STOK_BIRIM WHERE BR.BARKOD='8692300000028'", 0, ErpProgram.dbInfo));
            // CARPAN=1 keeps only base-unit prices; ordering by FIYAT DESC puts the highest price
            // of each code first, so row 0 is VS001's 99.
            DataTable Fiyat = Sorgu("SELECT S.KOD, A.AD, F.FIYAT, F.DOVIZ_AD FROM STOK_STOK_BIRIM_FIYAT F JOIN STOK_FIYAT_AD A ON A.ID=F.STOK_FIYAT_AD JOIN STOK_STOK_BIRIM SB ON SB.ID=F.STOK_STOK_BIRIM JOIN STOK S ON S.ID=SB.STOK WHERE S.KOD IN ('VS001','VS002') AND SB.CARPAN=1 ORDER BY S.KOD, F.FIYAT DESC");
            Assert.Equal(3, Fiyat.Rows.Count);
            Assert.Equal(99m, Fiyat.Rows[0]["FIYAT"]);
            Assert.Equal("Fiyat2", Fiyat.Rows[1]["AD"]);
            Assert.Equal(2L, Fiyat.Rows[2]["DOVIZ_AD"]);
            // The imported picture of VS001 is stored as exactly 4 bytes.
            Assert.Equal(4L, DataLayer.SQLInt64("SELECT length(R.RESIM) FROM RESIM R JOIN STOK S ON S.ID=R.ID WHERE S.KOD='VS001'", 0, ErpProgram.dbInfo));
        }

        [Fact]
        public void StokMiktarlari_ArtiVeEksi()
        {
            Aktar("CK_StokKart", "CK_StokAdetleriArti", "CK_StokAdetleriEksi");
            // The second run repeats only the quantity boxes; three movement rows show that it
            // added none.
            Aktar("CK_StokAdetleriArti", "CK_StokAdetleriEksi");

            DataTable Hareket = Sorgu("SELECT S.KOD, L.AD, D.MIKTAR_GIRIS, D.MIKTAR_CIKIS FROM FIS_DETAY D JOIN STOK S ON S.ID=D.STOK JOIN LOKASYON L ON L.ID=D.LOKASYON WHERE S.KOD LIKE 'VS%' ORDER BY S.KOD");
            Assert.Equal(3, Hareket.Rows.Count);
            Assert.Equal(25m, Hareket.Rows[0]["MIKTAR_GIRIS"]);
            Assert.Equal("VEGA MERKEZ", Hareket.Rows[0]["AD"]);
            Assert.Equal(4m, Hareket.Rows[1]["MIKTAR_CIKIS"]);
            Assert.Equal(100m, Hareket.Rows[2]["MIKTAR_GIRIS"]);
        }

        [Fact]
        public void BankalarCeklerSenetler()
        {
            // CK_CekSenetBakiyeEtkilemesin is ticked only in the first run, so the closing rows
            // checked at the end come from that run alone.
            Aktar("CK_CariKart", "CK_BankaKart", "CK_BankaBakiye", "CK_AlinanCekler", "CK_VerilenCekler", "CK_AlinanSenetler", "CK_VerilenSenetler", "CK_CekSenetBakiyeEtkilemesin");
            // The log of the second run is kept to check how many repeats it reported.
            string Log = Aktar("CK_BankaKart", "CK_BankaBakiye", "CK_AlinanCekler", "CK_VerilenCekler", "CK_AlinanSenetler", "CK_VerilenSenetler");

            DataTable Banka = Sorgu("SELECT FINANS_ISLEM_TURU, DOVIZ_AD, TUTAR FROM FINANS_DETAY WHERE ACIKLAMA LIKE 'VegaWin > VB0%' ORDER BY ACIKLAMA");
            Assert.Equal(2, Banka.Rows.Count);
            Assert.Equal(4000m, Banka.Rows[0]["TUTAR"]);
            Assert.Equal(107, Convert.ToInt32(Banka.Rows[1]["FINANS_ISLEM_TURU"]));
            // The single-character wildcard in 'V_-00%' takes both the received and the given
            // cheque series.
            DataTable Cek = Sorgu("SELECT CEK_NO, SAHIBI, FINANS_CEK_TURU, TUTAR FROM FINANS_CEK WHERE CEK_NO LIKE 'V_-00%' ORDER BY CEK_NO");
            Assert.Equal(5, Cek.Rows.Count);
            Assert.Equal(22, Convert.ToInt32(Cek.Rows[1]["FINANS_CEK_TURU"]));
            Assert.Equal(17, Convert.ToInt32(Cek.Rows[2]["FINANS_CEK_TURU"]));
            Assert.Equal("Vega Müşteri İki", Cek.Rows[3]["SAHIBI"]);
            Assert.Equal(3, Sayi("SELECT COUNT(*) FROM FINANS_SENET WHERE FINANS_SENET_TURU=31 AND TUTAR IN (330, 220, 110)"));
            Assert.Equal(3, Sayi("SELECT COUNT(*) FROM FINANS_SENET WHERE TUTAR IN (900, 450, 80)"));
            // The second run must report three repeated records.
            Assert.Contains("Tekrar Kayıt Sayısı    : 3", Log);
            // Four closing entries for V001, counted whether it is the debit or the credit card.
            Assert.Equal(4, Sayi("SELECT COUNT(*) FROM FINANS_DETAY D JOIN CARI C ON C.ID IN (D.KART_BORCLU, D.KART_ALACAKLI) WHERE D.ACIKLAMA='Çek Senet Bakiye Kapatma' AND C.KOD='V001'"));
        }

        [Fact]
        public void UretimReceteleri_VeOzelKodListesiTekrarlanmaz()
        {
            string Ozet = Aktar("CK_StokKart", "CK_Recete");
            DataTable Recete = Sorgu("SELECT R.KOD, D.KOD DKOD, D.MIKTAR FROM RECETE R JOIN RECETE_DETAY D ON D.RECETE=R.ID WHERE R.KOD LIKE 'VS%' ORDER BY R.KOD");
            Assert.Equal(2, Recete.Rows.Count);
            Assert.Equal(0, Sayi("SELECT COUNT(*) FROM RECETE_DETAY WHERE RECETE NOT IN (SELECT ID FROM RECETE)")); // VSYOK's line has no recipe to join
            // The search starts at the recipe section, so the count read is that section's and not
            // an earlier one's.
            Assert.Contains("Aktarılan Kayıt Sayısı : 2", Ozet.Substring(Ozet.IndexOf("Üretim Reçeteleri")));
            Assert.Equal("VS004", Recete.Rows[0]["DKOD"]);
            Assert.Equal(3m, Recete.Rows[1]["MIKTAR"]);

            // This importer gets no panel form; only the combos it fills are inspected.
            TextBox Log = new TextBox();
            ToolStripProgressBar Bar = new ToolStripProgressBar();
            DPVegaWin Aktarici = new DPVegaWin(ref Log, ref Bar);
            DigerProgramSurucu.Veritabani(Aktarici, Vega);
            DigerProgramSurucu.Cagir(Aktarici, "VegaFirmaYukle");
            // The firm list is loaded a second time on purpose: ten group entries show that
            // reloading does not append the list again.
            DigerProgramSurucu.Cagir(Aktarici, "VegaFirmaYukle");
            Assert.Equal(10, DigerProgramSurucu.Alan<ComboBox>(Aktarici, "CBStokGrup").Items.Count);
        }
    }
}
