/*
 * Checks the import of customer and stock cards, balances and quantities from an Advan and an Eta
 * source database into the database at ErpProgram.dbInfo. The shared StandIn fixture builds the
 * source databases once. Each test runs an import through DigerProgramSurucu, runs it a second
 * time, and then queries the target tables. The row counts and single values it expects therefore
 * also hold after a repeated import. The Eta test finally adds a card to the source and imports it
 * with no brand chosen.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ErpImport.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time and gives them the same fixture, which
    /// these tests rely on: they share static source databases and all write to the one
    /// ErpProgram.dbInfo.
    /// </summary>
    [Collection("StandIn")]
    public class AdvanEtaTests
    {
        /// <summary>
        /// Static because xUnit makes a new instance for every test; a non-null Advan marks the
        /// source databases as already built.
        /// </summary>
        static DatabaseInfo Advan, Eta;

        /// <summary>
        /// Runs before every test: Baglan is called each time, but everything after the Advan check
        /// runs only for the first test.
        /// </summary>
        public AdvanEtaTests(StandIn sunucu)
        {
            sunucu.Baglan();
            if (Advan != null) return;
            Advan = sunucu.Kaynak("ADVAN_T", "advan.sql");
            // ETA_MASTERV8 is made without a script, so the KDVKISIM table and its three rows (1 →
            // 1, 2 → 10, 3 → 20) are created here instead.
            sunucu.Kaynak("ETA_MASTERV8", null);
            Eta = sunucu.Kaynak("ETA_T", "eta.sql");
            Assert.True(DataLayer.SQLCalistir("CREATE TABLE KDVKISIM (KDVKISNO int, KDVKISORAN decimal(18,2)) INSERT INTO KDVKISIM VALUES (1, 1), (2, 10), (3, 20)", sunucu.Veritabani("ETA_MASTERV8")), DataLayer.HataMesaj?.Message);
            // The result is not checked, so a row left from an earlier run does not stop setup;
            // 'ETAMARKA' is the brand the Eta stock test expects on its cards.
            DataLayer.SQLCalistir("INSERT INTO STOK_MARKA (ID, AD) VALUES (990001, 'ETAMARKA')", ErpProgram.dbInfo);
        }

        /// <summary>
        /// Each call gets a new log box and progress bar, passed by ref to DPAdvan, and points the
        /// importer at the Advan source. Aktar then runs AdvandanAktar for the named check boxes,
        /// and its result is what the tests search as log text.
        /// </summary>
        static string AdvanAktar(params string[] Kutular)
        {
            TextBox Log = new TextBox();
            ToolStripProgressBar Bar = new ToolStripProgressBar();
            DPAdvan Aktarici = new DPAdvan(ref Log, ref Bar);
            DigerProgramSurucu.Veritabani(Aktarici, Advan);
            return DigerProgramSurucu.Aktar(Aktarici, Log, "AdvandanAktar", Kutular);
        }

        static string EtaAktar(params string[] Kutular) => EtaAktar(2, Kutular);

        /// <summary>
        /// Unlike the Advan path, EtaBilgiYukle is called before the stock group (index 1) and
        /// brand (index Marka) are chosen. The overload above passes 2, and 0 is used below for no
        /// brand.
        /// </summary>
        static string EtaAktar(int Marka, params string[] Kutular)
        {
            TextBox Log = new TextBox();
            ToolStripProgressBar Bar = new ToolStripProgressBar();
            DPEta Aktarici = new DPEta(ref Log, ref Bar);
            DigerProgramSurucu.Veritabani(Aktarici, Eta);
            DigerProgramSurucu.Cagir(Aktarici, "EtaBilgiYukle");
            DigerProgramSurucu.Sec(Aktarici, "CBStokGrup", 1);
            DigerProgramSurucu.Sec(Aktarici, "CBStokMarka", Marka);
            return DigerProgramSurucu.Aktar(Aktarici, Log, "EtadanAktar", Kutular);
        }

        static DataTable Sorgu(string Sql) => StokSablonTests.Sorgu(Sql);
        static long Sayi(string Sql) => StokSablonTests.Sayi(Sql);

        [Fact]
        public void Advan_CariKartlarAdresPerakendeVeBakiyeler()
        {
            // The second identical run makes every count below also a check that re-importing adds
            // no duplicates: three ADV- customers, not six.
            AdvanAktar("CK_CariKart", "CK_CariBakiye");
            AdvanAktar("CK_CariKart", "CK_CariBakiye");

            DataTable Cari = Sorgu("SELECT C.KOD, C.KIMLIK_NO, F.AD FIYAT, A.ADRES, A.ILILCE, A.TELEFON, A.TELEFON_CEP, A.FAX FROM CARI C JOIN STOK_FIYAT_AD F ON F.ID=C.STOK_FIYAT_AD LEFT JOIN CARI_ADRES A ON A.CARI=C.ID WHERE C.KOD LIKE 'ADV-%' ORDER BY C.KOD");
            Assert.Equal(3, Cari.Rows.Count);
            Assert.Equal("ADVAN TOPTAN", Cari.Rows[0]["FIYAT"]);
            // Integer columns come back as long, hence 807L rather than 807.
            Assert.Equal(807L, Cari.Rows[0]["ILILCE"]);
            Assert.Equal("2162223344", Cari.Rows[0]["TELEFON"]);
            Assert.Equal("12345678901", Cari.Rows[1]["KIMLIK_NO"]);
            Assert.Equal("Adres Giriniz", Cari.Rows[1]["ADRES"]);
            Assert.Equal("AK-001", DataLayer.SQLString("SELECT P.KARTNO FROM CARI_PERAKENDE P JOIN CARI C ON C.ID=P.CARI WHERE C.KOD='ADV-00000001'", "", ErpProgram.dbInfo));

            DataTable Bakiye = Sorgu("SELECT C.KOD, D.DOVIZ_AD, D.TUTAR FROM FINANS_DETAY D JOIN CARI C ON C.ID IN (D.KART_BORCLU, D.KART_ALACAKLI) WHERE D.ACIKLAMA='Advan Bakiye Aktarımı' AND C.KOD LIKE 'ADV-%' ORDER BY C.KOD");
            Assert.Equal(2, Bakiye.Rows.Count);
            Assert.Equal(450m, Bakiye.Rows[0]["TUTAR"]);
            Assert.Equal(2L, Bakiye.Rows[1]["DOVIZ_AD"]);
        }

        [Fact]
        public void Advan_StokKartlariVeMiktarlari()
        {
            AdvanAktar("CK_StokKart", "CK_StokMiktar");
            // Only the second run's log is kept; the missing-stock message for ADV-0000000088 must
            // appear on that run too.
            string Log = AdvanAktar("CK_StokKart", "CK_StokMiktar");

            DataTable Stok = Sorgu("SELECT S.KOD, G.AD GRUP, V.KDV_PAREKENDE FROM STOK S LEFT JOIN STOK_GRUP G ON G.ID=S.STOK_GRUP LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI WHERE S.KOD LIKE 'ADV-%' ORDER BY S.KOD");
            Assert.Equal(3, Stok.Rows.Count);
            Assert.Equal("ADVAN SICAK", Stok.Rows[0]["GRUP"]);
            Assert.Equal(20m, Stok.Rows[1]["KDV_PAREKENDE"]);
            Assert.Equal("PAKET", DataLayer.SQLString("SELECT B.AD FROM STOK_BARKOD BR JOIN STOK_STOK_BIRIM SB ON SB.ID=BR.STOK_STOK_BIRIM JOIN STOK_BIRIM B ON B.ID=SB.STOK_BIRIM WHERE BR.BARKOD='8690100000028'", "", ErpProgram.dbInfo));
            Assert.Equal(4.5m, DataLayer.SQLDecimal("SELECT F.FIYAT FROM STOK_STOK_BIRIM_FIYAT F JOIN STOK_STOK_BIRIM SB ON SB.ID=F.STOK_STOK_BIRIM JOIN STOK_FIYAT_AD A ON A.ID=F.STOK_FIYAT_AD JOIN STOK S ON S.ID=SB.STOK WHERE S.KOD='ADV-0000000001' AND A.AD='ADVAN TOPTAN' AND SB.CARPAN=1", 0, ErpProgram.dbInfo));

            DataTable Hareket = Sorgu("SELECT S.KOD, F.FIS_TURU, D.MIKTAR_GIRIS, D.MIKTAR_CIKIS FROM FIS_DETAY D JOIN FIS F ON F.ID=D.FIS JOIN STOK S ON S.ID=D.STOK WHERE S.KOD LIKE 'ADV-%' ORDER BY S.KOD");
            Assert.Equal(2, Hareket.Rows.Count);
            Assert.Equal(40m, Hareket.Rows[0]["MIKTAR_GIRIS"]);
            Assert.Equal(0m, Hareket.Rows[0]["MIKTAR_CIKIS"]);
            Assert.Equal(6m, Hareket.Rows[1]["MIKTAR_CIKIS"]);
            Assert.Contains("Stok Bulunamadı [ADV-0000000088]", Log);
        }

        [Fact]
        public void Eta_CariKartlarAdresAciklamaVeBakiyeler()
        {
            EtaAktar("CK_CariKart", "CK_CariBakiye");
            EtaAktar("CK_CariKart", "CK_CariBakiye");

            DataTable Cari = Sorgu("SELECT C.KOD, A.ADRES, A.ILILCE, A.TELEFON, A.EMAIL FROM CARI C JOIN CARI_ADRES A ON A.CARI=C.ID WHERE C.KOD LIKE 'E00%' ORDER BY C.KOD");
            Assert.Equal(3, Cari.Rows.Count);
            Assert.Equal(809L, Cari.Rows[0]["ILILCE"]);
            Assert.Equal("info@eta.com", Cari.Rows[0]["EMAIL"]);
            Assert.Equal("(212) 123-4567", Cari.Rows[0]["TELEFON"]);
            Assert.Equal("Adres Giriniz", Cari.Rows[2]["ADRES"]);
            Assert.Contains("İlk not", DataLayer.SQLString("SELECT K.AD FROM KART_ACIKLAMA K JOIN CARI C ON C.ID=K.ID WHERE C.KOD='E001'", "", ErpProgram.dbInfo));

            DataTable Bakiye = Sorgu("SELECT FINANS_ISLEM_TURU, TUTAR FROM FINANS_DETAY WHERE ACIKLAMA LIKE 'Eta > E00%' ORDER BY ACIKLAMA");
            Assert.Equal(2, Bakiye.Rows.Count);
            // Convert.ToInt32 accepts the column whether it comes back as int or long.
            Assert.Equal(62, Convert.ToInt32(Bakiye.Rows[0]["FINANS_ISLEM_TURU"]));
            Assert.Equal(300m, Bakiye.Rows[0]["TUTAR"]);
            Assert.Equal(120m, Bakiye.Rows[1]["TUTAR"]);
        }

        [Fact]
        public void Eta_StokKartlariGrupMarkaVergiVeMiktarlar()
        {
            EtaAktar("CK_StokKart", "CK_StokMiktar");
            string Log = EtaAktar("CK_StokKart", "CK_StokMiktar");
            // The second run reports the three ES cards already imported by the first as repeated
            // records.
            Assert.Contains("Tekrar Kayıt Sayısı    : 3", Log);

            DataTable Stok = Sorgu("SELECT S.KOD, G.AD GRUP, M.AD MARKA, V.KDV_PAREKENDE FROM STOK S JOIN STOK_GRUP G ON G.ID=S.STOK_GRUP LEFT JOIN STOK_MARKA M ON M.ID=S.STOK_MARKA LEFT JOIN STOK_VERGI V ON V.ID=S.STOK_VERGI WHERE S.KOD LIKE 'ES%' ORDER BY S.KOD");
            Assert.Equal(3, Stok.Rows.Count);
            Assert.Equal("ETA KIRTASİYE", Stok.Rows[0]["GRUP"]);
            Assert.Equal("ETAMARKA", Stok.Rows[0]["MARKA"]);
            Assert.Equal(20m, Stok.Rows[0]["KDV_PAREKENDE"]);
            Assert.Equal("KOLI", DataLayer.SQLString("SELECT B.AD FROM STOK_BARKOD BR JOIN STOK_STOK_BIRIM SB ON SB.ID=BR.STOK_STOK_BIRIM JOIN STOK_BIRIM B ON B.ID=SB.STOK_BIRIM WHERE BR.BARKOD='8691200000023'", "", ErpProgram.dbInfo).ToUpperInvariant());
            Assert.Equal(2L, DataLayer.SQLInt64("SELECT F.DOVIZ_AD FROM STOK_STOK_BIRIM_FIYAT F JOIN STOK_FIYAT_AD A ON A.ID=F.STOK_FIYAT_AD JOIN STOK_STOK_BIRIM SB ON SB.ID=F.STOK_STOK_BIRIM JOIN STOK S ON S.ID=SB.STOK WHERE S.KOD='ES001' AND A.AD='ETA TOPTAN'", 0, ErpProgram.dbInfo));

            DataTable Hareket = Sorgu("SELECT S.KOD, L.AD, D.MIKTAR_GIRIS, D.MIKTAR_CIKIS FROM FIS_DETAY D JOIN STOK S ON S.ID=D.STOK JOIN LOKASYON L ON L.ID=D.LOKASYON WHERE S.KOD LIKE 'ES%' ORDER BY S.KOD");
            Assert.Equal(2, Hareket.Rows.Count);
            Assert.Equal(25m, Hareket.Rows[0]["MIKTAR_GIRIS"]);
            Assert.Equal("ETA MERKEZ", Hareket.Rows[0]["AD"]);
            Assert.Equal(8m, Hareket.Rows[1]["MIKTAR_CIKIS"]);

            // No brand chosen ("Seçiniz"): a new card is written without a brand.
            Assert.True(DataLayer.SQLCalistir("INSERT INTO STKKART VALUES ('EM001', N'Eta Markasız', N'ETA GIDA', N'ETAMARKA', '', '', '', 0, 1, 'ADET', '', '', '', '', 0, 0, 0, 0, 2)", Eta));
            EtaAktar(0, "CK_StokKart");
            Assert.Equal(0L, DataLayer.SQLInt64("SELECT STOK_MARKA FROM STOK WHERE KOD='EM001'", -1, ErpProgram.dbInfo));
        }
    }
}
