/*
 * Imports a Norsatia source database into the ERP catalog through DPNorsatia and checks the rows
 * it writes. The source catalog NORSATIA_T is created and filled from norsatia.sql once per
 * process, and every test logs in again. Aktar points the importer at that source, checks the
 * named boxes, starts the import and returns the log text. Most tests import twice, so the second
 * log must report three repeated records and each table must still hold each row only once. Row
 * positions in the asserts follow each query's ORDER BY.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class NorsatiaTests
    {
        static DatabaseInfo Kaynak;

        public NorsatiaTests(StandIn sunucu)
        {
            sunucu.Baglan();
            // xUnit creates a new instance for each test; the static Kaynak ensures the source
            // catalog is created and filled only once.
            if (Kaynak != null) return;
            Kaynak = sunucu.Kaynak("NORSATIA_T", "norsatia.sql");
        }

        /// <summary>The Norsatia panel: the database FDBInfo chose, the given boxes checked, Aktarım Başlat.</summary>
        internal static string Aktar(params string[] Kutular)
        {
            TextBox Log = new TextBox();
            ToolStripProgressBar Bar = new ToolStripProgressBar();
            // The importer writes its progress into these two controls, and Log is read back as
            // the result.
            DPNorsatia Aktarici = new DPNorsatia(ref Log, ref Bar);
            DigerProgramSurucu.Veritabani(Aktarici, Kaynak);
            // The log returned here is what the repeat-count asserts read after a second run.
            return DigerProgramSurucu.Aktar(Aktarici, Log, "EmextenAktar", Kutular);
        }

        /// <summary>
        /// Both helpers query the ERP catalog chosen at login, not the Norsatia source.
        /// </summary>
        static DataTable Sorgu(string Sql) => StokSablonTests.Sorgu(Sql);
        static long Sayi(string Sql) => StokSablonTests.Sayi(Sql);

        static long Kodlu(string Tablo, string Kosul) => Sayi("SELECT COUNT(*) FROM " + Tablo + " WHERE " + Kosul);

        [Fact]
        public void CariKartlar_AdresleriyleIkinciAktarimdaTekrar()
        {
            // The first run writes the caris; the second must find all three already present and
            // count them only as repeats.
            Aktar("CK_CariKart", "CP_CariAdresV");
            string Log = Aktar("CK_CariKart", "CP_CariAdresV");

            DataTable Cari = Sorgu("SELECT KOD, AD, DOVIZ_AD, KIMLIK_NO, ISKONTO FROM CARI WHERE KOD LIKE 'N00%' ORDER BY KOD");
            // Three rows after two runs shows that the second run added nothing.
            Assert.Equal(3, Cari.Rows.Count);
            Assert.Equal("10+5", Cari.Rows[0]["ISKONTO"]);
            Assert.Equal(2L, Cari.Rows[1]["DOVIZ_AD"]);
            Assert.Equal("12345678901", Cari.Rows[1]["KIMLIK_NO"]);
            Assert.Equal("Üç'üncü Müşteri", Cari.Rows[2]["AD"]);
            Assert.Contains("Tekrar Kayıt Sayısı    : 3", Log);

            // Addresses are ordered by cari code and then by address ID, so the first two rows are
            // the first cari's two addresses.
            DataTable Adres = Sorgu("SELECT C.KOD, A.AD, A.ADRES, A.ILILCE, A.GUN FROM CARI_ADRES A JOIN CARI C ON C.ID=A.CARI WHERE C.KOD LIKE 'N00%' ORDER BY C.KOD, A.ID");
            Assert.Equal(4, Adres.Rows.Count);
            Assert.Equal("Fatura Adresi", Adres.Rows[0]["AD"]);
            Assert.Equal(807L, Adres.Rows[0]["ILILCE"]);
            Assert.Equal(2L, Adres.Rows[0]["GUN"]);
            Assert.Equal("Sevk Adresi", Adres.Rows[1]["AD"]);
            Assert.Equal(808L, Adres.Rows[1]["ILILCE"]);
            Assert.Equal("Adres Giriniz", Adres.Rows[2]["ADRES"]);
        }

        [Fact]
        public void CariBakiyeler_TaksitleriyleBirKez()
        {
            // The first run brings in the caris together with their balances, and the second
            // repeats only the balances. Two balance rows afterwards show the balances are not
            // written again.
            Aktar("CK_CariKart", "CK_CariBakiye", "CP_CariBakiyeTaksitsiz");
            Aktar("CK_CariBakiye", "CP_CariBakiyeTaksitsiz");

            DataTable Bakiye = Sorgu("SELECT FINANS_ISLEM_TURU, DOVIZ_AD, TUTAR FROM FINANS_DETAY WHERE ACIKLAMA LIKE 'Norsatia > N00%' ORDER BY ACIKLAMA");
            Assert.Equal(2, Bakiye.Rows.Count);
            // Rows are ordered by ACIKLAMA, which holds the cari code after 'Norsatia > ', so the
            // first row belongs to the lower code.
            Assert.Equal(62, Convert.ToInt32(Bakiye.Rows[0]["FINANS_ISLEM_TURU"]));
            Assert.Equal(250m, Bakiye.Rows[0]["TUTAR"]);
            Assert.Equal(63, Convert.ToInt32(Bakiye.Rows[1]["FINANS_ISLEM_TURU"]));
            Assert.Equal(2L, Bakiye.Rows[1]["DOVIZ_AD"]);
            DataTable Taksit = Sorgu("SELECT TUTAR FROM TAKSIT WHERE AD LIKE 'Norsatia%' AND KART IN (SELECT ID FROM CARI WHERE KOD LIKE 'N00%') ORDER BY VADE_TARIHI");
            // Installments are checked in due-date order across all of the Norsatia caris.
            Assert.Equal(new[] { 100m, 150m, 40m }, Taksit.Rows.Cast<DataRow>().Select(R => (decimal)R[0]).ToArray());
            // Both N001 and N002 are expected to carry TAKSITLI_SATIS_CARISI 1.
            Assert.Equal(2, Kodlu("CARI", "KOD IN ('N001','N002') AND TAKSITLI_SATIS_CARISI=1"));
        }

        [Fact]
        public void CariPuanlari()
        {
            // A single run writes one PUAN row for each of the three caris, ordered by code.
            Aktar("CK_CariKart", "CK_Puan");
            DataTable Puan = Sorgu("SELECT C.KOD, P.KAZANILAN, P.HARCANAN FROM PUAN P JOIN CARI C ON C.ID=P.CARI WHERE C.KOD LIKE 'N00%' ORDER BY C.KOD");
            Assert.Equal(3, Puan.Rows.Count);
            Assert.Equal(80m, Puan.Rows[0]["KAZANILAN"]);
            Assert.Equal(50m, Puan.Rows[1]["KAZANILAN"]);
            Assert.Equal(20m, Puan.Rows[2]["HARCANAN"]);
        }

        [Fact]
        public void StokKartlari_UlkeBirimBarkodSeriTakibi()
        {
            // Stocks and serial numbers are imported twice; three stocks and a repeat count of 3
            // show the second run wrote no new cards.
            Aktar("CK_StokKart", "CK_SeriNumara");
            string Log = Aktar("CK_StokKart", "CK_SeriNumara");

            DataTable Stok = Sorgu("SELECT S.KOD, G.AD GRUP, M.AD MARKA, U.AD ULKE, S.SERINO_ZORUNLU FROM STOK S JOIN STOK_GRUP G ON G.ID=S.STOK_GRUP LEFT JOIN STOK_MARKA M ON M.ID=S.STOK_MARKA LEFT JOIN ULKE U ON U.ID=S.ULKE WHERE S.KOD LIKE 'NS%' ORDER BY S.KOD");
            Assert.Equal(3, Stok.Rows.Count);
            Assert.Equal("KALEM", Stok.Rows[0]["GRUP"]);
            Assert.Equal("Faber", Stok.Rows[0]["MARKA"]);
            Assert.Equal("ALMANYA", Stok.Rows[0]["ULKE"]);
            Assert.Equal(true, Stok.Rows[0]["SERINO_ZORUNLU"]);
            // The barcode must hang from a stock unit row whose unit is named KOLI.
            Assert.Equal("KOLI", DataLayer.SQLString("SELECT B.AD FROM STOK_BARKOD BR JOIN STOK_STOK_BIRIM SB ON SB.ID=BR.STOK_STOK_BIRIM JOIN STOK_BIRIM B ON B.ID=SB.STOK_BIRIM WHERE BR.BARKOD='8680000000028'", "", ErpProgram.dbInfo));
            Assert.Equal(0, Kodlu("STOK_STOK_BIRIM", "STOK_BIRIM=-1"));
            Assert.Contains("Tekrar Kayıt Sayısı    : 3", Log);
        }

        [Fact]
        public void StokMiktarlari_ArtiEksiVeSeriNumaralari()
        {
            // Quantities and serial numbers are imported twice. Three movement rows and two serial
            // numbers afterwards show that neither is repeated.
            Aktar("CK_StokKart", "CK_StokAdetleriArti", "CK_StokAdetleriEksi", "CK_SeriNumara");
            Aktar("CK_StokAdetleriArti", "CK_StokAdetleriEksi", "CK_SeriNumara");

            // Each movement is joined to its receipt, stock and location and ordered by stock
            // code.
            DataTable Hareket = Sorgu("SELECT S.KOD, L.AD, F.FIS_TURU, D.MIKTAR_GIRIS, D.MIKTAR_CIKIS, D.TOPLAM_KDV FROM FIS_DETAY D JOIN FIS F ON F.ID=D.FIS JOIN STOK S ON S.ID=D.STOK JOIN LOKASYON L ON L.ID=D.LOKASYON WHERE S.KOD LIKE 'NS%' ORDER BY S.KOD");
            Assert.Equal(3, Hareket.Rows.Count);
            Assert.Equal(50m, Hareket.Rows[0]["MIKTAR_GIRIS"]);
            Assert.Equal("NORS MERKEZ DEPO", Hareket.Rows[0]["AD"]);
            Assert.Equal(3m, Hareket.Rows[1]["MIKTAR_CIKIS"]);
            Assert.Equal(4m, Hareket.Rows[2]["TOPLAM_KDV"]); // 40 at 10 %
            Assert.Equal(3m, Hareket.Rows[1]["TOPLAM_KDV"]); // 15 at 20 %
            Assert.Equal(20m, Hareket.Rows[2]["MIKTAR_GIRIS"]);
            Assert.Equal(2, Kodlu("SERI_NO", "SERI_NO LIKE 'SN-%'"));
        }

        [Fact]
        public void BankaKartlariVeBakiyeleri()
        {
            Aktar("CK_BankaKart", "CK_BankaBakiye");
            Aktar("CK_BankaKart", "CK_BankaBakiye");

            // After two runs there are three cards, three POS rows and one row per account number,
            // so nothing was doubled.
            Assert.Equal(3, Kodlu("BANKA_KART", "KART_NO LIKE '540000000000000%'"));
            Assert.Equal(3, Kodlu("BANKA_POS", "AD LIKE '%[NP0%'"));
            Assert.Equal(1, Kodlu("BANKA_HESAP", "HESAP_NO='111111'"));
            Assert.Equal(1, Kodlu("BANKA_HESAP", "HESAP_NO='12345678901234567890'"));
            // In LIKE, _ matches any single character, so these are the descriptions with N, one
            // character and then 0 after 'Norsatia > '.
            DataTable Bakiye = Sorgu("SELECT FINANS_ISLEM_TURU, TUTAR FROM FINANS_DETAY WHERE ACIKLAMA LIKE 'Norsatia > N_0%' ORDER BY ACIKLAMA");
            Assert.Equal(3, Bakiye.Rows.Count);
            Assert.Equal(64, Convert.ToInt32(Bakiye.Rows[0]["FINANS_ISLEM_TURU"]));
            Assert.Equal(800m, Bakiye.Rows[0]["TUTAR"]);
            Assert.Equal(106, Convert.ToInt32(Bakiye.Rows[1]["FINANS_ISLEM_TURU"]));
        }

        [Fact]
        public void CeklerVeSenetler_SahibiCaridenGelir()
        {
            // The first run also checks CP_CekSenetBakiyeEtkilemesin; the second leaves it out and
            // is checked only for its repeat count.
            Aktar("CK_CariKart", "CK_CeklerAlinan", "CK_CeklerVerilen", "CK_SenetlerAlinan", "CK_SenetlerVerilen", "CP_CekSenetBakiyeEtkilemesin");
            string Log = Aktar("CK_CeklerAlinan", "CK_CeklerVerilen", "CK_SenetlerAlinan", "CK_SenetlerVerilen");

            DataTable Cek = Sorgu("SELECT CEK_NO, SAHIBI, FINANS_CEK_TURU FROM FINANS_CEK WHERE CEK_NO LIKE 'MC-%' OR CEK_NO LIKE 'KC-%' ORDER BY CEK_NO");
            Assert.Equal(6, Cek.Rows.Count);
            // SAHIBI carries the cari's name; the third cheque in number order is expected with
            // PERAKENDE MÜŞTERİ.
            Assert.Equal("Norsatia Müşteri İki", Cek.Rows[0]["SAHIBI"]);
            Assert.Equal("PERAKENDE MÜŞTERİ", Cek.Rows[2]["SAHIBI"]);
            Assert.Equal("Norsatia Müşteri Bir", Cek.Rows[3]["SAHIBI"]);
            Assert.Equal(22, Convert.ToInt32(Cek.Rows[4]["FINANS_CEK_TURU"]));
            // Notes are selected by their six amounts and ordered largest first, so the 700 note
            // comes first.
            DataTable Senet = Sorgu("SELECT SAHIBI, FINANS_SENET_TURU, TUTAR FROM FINANS_SENET WHERE TUTAR IN (700, 350, 120, 600, 150, 90) ORDER BY TUTAR DESC");
            Assert.Equal(6, Senet.Rows.Count);
            Assert.Equal("Norsatia Müşteri Bir", Senet.Rows[0]["SAHIBI"]);
            Assert.Equal("Norsatia Müşteri İki", Senet.Rows[1]["SAHIBI"]);
            Assert.Contains("Tekrar Kayıt Sayısı    : 3", Log);

            // "Çek ve Senetler Bakiye Etkilemesin": a closing row takes the cheques' and the notes' amounts off the customer's balance.
            long N001 = Sayi("SELECT ID FROM CARI WHERE KOD='N001'");
            // Kapanis selects every row of the closing finance entries in which N001 is either
            // debtor or creditor.
            string Kapanis = " FROM FINANS_DETAY WHERE FINANS IN (SELECT FINANS FROM FINANS_DETAY WHERE ACIKLAMA='Çek Senet Bakiye Kapatma') AND " + N001 + " IN (KART_BORCLU, KART_ALACAKLI)";
            Assert.Equal(2, Sayi("SELECT COUNT(*)" + Kapanis + " AND ACIKLAMA='Çek Senet Bakiye Kapatma'"));
            // Counting N001's debit rows as plus and its credit rows as minus, the closing entries
            // must sum to 0.
            Assert.Equal(0m, DataLayer.SQLDecimal("SELECT SUM(CASE WHEN KART_BORCLU=" + N001 + " THEN TUTAR ELSE -TUTAR END)" + Kapanis, -1, ErpProgram.dbInfo));
        }
    }
}
