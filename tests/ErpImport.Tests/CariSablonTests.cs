/*
 * Runs whole customer imports through FMainSurucu: it builds a sheet, picks a template, maps
 * columns by name, runs the import and keeps the log, then queries what was written. It covers
 * card import with groups, default addresses, opening balances, notes and retail cards, plus extra
 * addresses, a missing group, and address-only, installment, point, reconciliation and identity
 * imports. A row naming an unknown customer code must show up in the log while the other rows are
 * written. Several tests run the same import twice to show that the second run doesn't duplicate.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class CariSablonTests
    {
        public CariSablonTests(StandIn sunucu) { sunucu.Baglan(); }

        static DataTable Sorgu(string Sql) => StokSablonTests.Sorgu(Sql);
        static long Sayi(string Sql) => StokSablonTests.Sayi(Sql);

        static readonly string[] AdresKolonlari = { "V.Adres", "V.Sehir", "V.Ilce", "V.Telefon" };

        /// <summary>
        /// Imports cards with every column mapped by name and no fixed values, then returns the
        /// log. Other tests use it to create the cards they write onto.
        /// </summary>
        static string CariKartAktar(string[] Kolonlar, params object[][] Satirlar)
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(Kolonlar, Satirlar));
                F.SablonSec("Cari Kart Aktarımı");
                F.HepsiniEsle();
                return F.Aktar();
            }
        }

        /// <summary>Cards with a few columns, "Vade" typed and "Cari Tür" picked in the fixed-value grid.</summary>
        [Fact]
        public void CariKartAktarimi_GrupAdresBakiyePerakendeYazar()
        {
            string Log;
            using (FMainSurucu F = new FMainSurucu())
            {
                // The sheet mixes a positive, a negative and a zero balance, a note with an
                // apostrophe, and one retail card number. It also has three address shapes: a full
                // one, an unknown district and an empty one.
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "CariKartKodu", "Cari Adı", "CariGrubu", "Devir Bakiye", "İstihbarat", "Perakende KartNo" }.Concat(AdresKolonlari).ToArray(),
                    new object[] { "CK-001", "Ayşe'nin Dükkanı", "BAYİLER", 150.5, "Ayşe'nin notu", "", "Moda Cad. 1", "İstanbul", "Kadıköy", "5321234567" },
                    new object[] { "CK-002", "Mehmet Ticaret", "BAYİLER", -20.0, "", "K-778", "Kızılay", "ANKARA", "Yok İlçe", "" },
                    new object[] { "CK-003", "Üç Ltd", "BAYİLER", 0.0, "", "", "", "", "", "" }));
                F.SablonSec("Cari Kart Aktarımı");
                F.HepsiniEsle();
                F.SabitSec("Vade", "30");
                F.SabitSec("Cari Tür", "Satıcı");
                Log = F.Aktar();
            }

            DataTable Cari = Sorgu("SELECT C.KOD, C.AD, C.VADE, C.CARI_TUR, G.AD GRUP FROM CARI C JOIN CARI_GRUP G ON G.ID=C.CARI_GRUP WHERE C.KOD LIKE 'CK-%' ORDER BY C.KOD");
            // Log is passed as the message, so a failure shows the import's own log.
            Assert.True(Cari.Rows.Count == 3, Log);
            Assert.Equal("Ayşe'nin Dükkanı", Cari.Rows[0]["AD"]);
            Assert.Equal(30, Cari.Rows[0]["VADE"]);
            // The picked Cari Tür Satıcı is stored as CARI_TUR 2.
            Assert.Equal(2L, Cari.Rows[0]["CARI_TUR"]);
            // Three rows name BAYİLER, yet the group is written once and reused.
            Assert.Equal(1, Sayi("SELECT COUNT(*) FROM CARI_GRUP WHERE AD='BAYİLER'"));

            DataTable Adres = Sorgu("SELECT C.KOD, A.ADRES, A.ILILCE, A.TELEFON, A.VARSAYILAN FROM CARI_ADRES A JOIN CARI C ON C.ID=A.CARI WHERE C.KOD LIKE 'CK-%' ORDER BY C.KOD");
            Assert.Equal(3, Adres.Rows.Count);
            // Rows are ordered by code, so row 0 is CK-001. Its city and district give ILILCE 807,
            // and its ten-digit phone is written as (532) 123-4567.
            Assert.Equal(807L, Adres.Rows[0]["ILILCE"]);
            Assert.Equal("(532) 123-4567", Adres.Rows[0]["TELEFON"]);
            // CK-002's district Yok İlçe isn't under ANKARA, and its ILILCE is expected as 811.
            Assert.Equal(811L, Adres.Rows[1]["ILILCE"]);
            // CK-003 had no address at all yet still gets one, with the text Adres Giriniz and
            // ILILCE 807.
            Assert.Equal("Adres Giriniz", Adres.Rows[2]["ADRES"]);
            Assert.Equal(807L, Adres.Rows[2]["ILILCE"]);

            // The positive 150.5 puts the card on the KART_ALACAKLI side of a FINANS_DETAY row
            // with FINANS_ISLEM_TURU 63. CK-002's -20 goes on the KART_BORCLU side as 20.
            Assert.Equal(150.5m, DataLayer.SQLDecimal("SELECT D.TUTAR FROM FINANS_DETAY D JOIN CARI C ON C.ID=D.KART_ALACAKLI WHERE C.KOD='CK-001' AND D.FINANS_ISLEM_TURU=63", 0, ErpProgram.dbInfo));
            Assert.Equal(20m, DataLayer.SQLDecimal("SELECT D.TUTAR FROM FINANS_DETAY D JOIN CARI C ON C.ID=D.KART_BORCLU WHERE C.KOD='CK-002'", 0, ErpProgram.dbInfo));
            // The note is matched between '>' and '<' inside ISTIHBARAT.AD, with its apostrophe
            // kept.
            Assert.Contains(">Ayşe'nin notu<", DataLayer.SQLString("SELECT I.AD FROM ISTIHBARAT I JOIN CARI C ON C.ID=I.ID WHERE C.KOD='CK-001'", "", ErpProgram.dbInfo));
            DataTable Perakende = Sorgu("SELECT C.KOD, P.KARTNO FROM CARI_PERAKENDE P JOIN CARI C ON C.ID=P.CARI WHERE C.KOD LIKE 'CK-%'");
            // Only CK-002 had a card number, so an empty number writes no CARI_PERAKENDE row.
            Assert.Single(Perakende.Rows);
            Assert.Equal("K-778", Perakende.Rows[0]["KARTNO"]);
        }

        [Fact]
        public void CariKartAktarimi_YeniAdresEkle()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                // The 1. columns describe an extra address beside the V. columns of the default
                // one. Yeni Adres Ekle is chosen before HepsiniEsle so that those fields exist to
                // be matched.
                string[] Kolonlar = new[] { "CariKartKodu", "Cari Adı", "CariGrubu", "1.AdresAdı", "1.Adres", "1.Ilce", "1.Sehir", "1.Gün" }.Concat(AdresKolonlari).ToArray();
                F.SayfaSec(FMainSurucu.Sayfa(Kolonlar,
                    new object[] { "CA-001", "İki Adresli", "ADRESLİ", "DEPO", "Depo Sok. 5", "Konak", "İzmir", "Salı", "Merkez Cad.", "İzmir", "Konak", "" }));
                F.SablonSec("Cari Kart Aktarımı");
                F.EkMenu("Yeni Adres Ekle");
                F.HepsiniEsle();
                string Log = F.Aktar();
                // Ordering by VARSAYILAN puts the non-default extra address first.
                DataTable Adres = Sorgu("SELECT A.AD, A.ADRES, A.VARSAYILAN, A.GUN FROM CARI_ADRES A JOIN CARI C ON C.ID=A.CARI WHERE C.KOD='CA-001' ORDER BY A.VARSAYILAN");
                Assert.True(Adres.Rows.Count == 2, Log);
                Assert.Equal("DEPO", Adres.Rows[0]["AD"]);
                Assert.Equal("Depo Sok. 5", Adres.Rows[0]["ADRES"]);
                // The day name Salı in 1.Gün is stored as GUN 2.
                Assert.Equal(2L, Adres.Rows[0]["GUN"]);
            }
        }

        /// <summary>No group column and an empty fixed group (an ERP with no customer group yet): each row is refused with a message.</summary>
        [Fact]
        public void CariKartAktarimi_GrupYoksaSatirAtlanir()
        {
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "CariKartKodu", "Cari Adı" }, new object[] { "CG-001", "Grupsuz" }));
                F.SablonSec("Cari Kart Aktarımı");
                F.HepsiniEsle();
                // Clearing the CariGrubu fixed value leaves the card with no group from either the
                // sheet or a fixed value.
                F.Sabit("CariGrubu", null);
                Assert.Contains("Cari Grubu Bulunanadı", F.Aktar());
            }
            Assert.Equal(0, Sayi("SELECT COUNT(*) FROM CARI WHERE KOD='CG-001'"));
        }

        /// <summary>A sheet of customer codes and addresses alone: the address name takes its default, a city without a district its MERKEZ district, the phones stay empty.</summary>
        [Fact]
        public void CariAdresAktarimi_VarOlanCarilereAdresEkler()
        {
            // CariVar imports AD-001 through the card template, which already gives it a default
            // address. The two addresses added here make three.
            CariVar("AD-001");
            using (FMainSurucu F = new FMainSurucu())
            {
                // Row one has an empty city, row two a city with no district, and row three an
                // unknown code that only reaches the log.
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "CariKodu", "V.Adres", "V.Sehir" },
                    new object[] { "AD-001", "Şube Cad. 3", "" }, new object[] { "AD-001", "Depo Cad. 4", "İzmir" }, new object[] { "AD-YOK", "Ev Sok. 1", "" }));
                F.SablonSec("Cari Adres Aktarımı");
                F.HepsiniEsle();
                Assert.Contains("AD-YOK", F.Aktar());
            }
            DataTable Adres = Sorgu("SELECT A.AD, A.ADRES, A.ILILCE, A.TELEFON, A.TELEFON_CEP, A.FAX, A.EMAIL, A.VARSAYILAN FROM CARI_ADRES A JOIN CARI C ON C.ID=A.CARI WHERE C.KOD='AD-001' ORDER BY A.ID");
            Assert.Equal(3, Adres.Rows.Count);
            // Rows are ordered by ID. Row 0 is the card's own default address. Row 1 is the Şube
            // address, which takes the name İŞ and is not the default. Row 2 is the İzmir address.
            Assert.Equal("İŞ", Adres.Rows[1]["AD"]);
            Assert.Equal("Depo Cad. 4", Adres.Rows[2]["ADRES"]);
            // İzmir without a district gets ILILCE 813, while the empty city falls back to 807.
            Assert.Equal(813L, Adres.Rows[2]["ILILCE"]);
            Assert.Equal(807L, Adres.Rows[1]["ILILCE"]);
            Assert.Equal(false, Adres.Rows[1]["VARSAYILAN"]);
            foreach (string Kolon in new[] { "TELEFON", "TELEFON_CEP", "FAX", "EMAIL" })
                Assert.Equal("", Adres.Rows[1][Kolon]);

            long CariId = Sayi("SELECT ID FROM CARI WHERE KOD='AD-001'");
            // CariAdresId takes its name and address as ready SQL literals. Asking for a second
            // default address on a card that already has one returns -1.
            Assert.Equal(-1, new CariAdres().CariAdresId(CariId, "'İKİNCİ'", "'Varsayılan Olamaz'", 807, true));
            // A non-default address with district -1 and Gun 9 is still written and returns its
            // new id. Its GUN is then read back as 1.
            Assert.True(new CariAdres().CariAdresId(CariId, "'EK'", "'Ek Adres'", -1, false, Gun: "9") > 0);
            Assert.Equal(1L, Sorgu("SELECT GUN, ILILCE FROM CARI_ADRES WHERE AD='EK'").Rows[0]["GUN"]);
        }

        /// <summary>
        /// Creates a card under the FİNANS group, named after its code.
        /// </summary>
        static void CariVar(string Kod) =>
            CariKartAktar(new[] { "CariKartKodu", "Cari Adı", "CariGrubu" }, new object[] { Kod, Kod + " Adı", "FİNANS" });

        /// <summary>A second run adds only its new installment, under the balance row and its FINANS from the first run.</summary>
        [Fact]
        public void CariTaksitAktarimi_IkinciAktarimdaEklemez()
        {
            CariVar("TK-001");
            // TK-YOK has no card, so its row must appear in the log of each run.
            DataTable Sayfa = FMainSurucu.Sayfa(new[] { "CariKodu", "TaksitTutarı", "TaksitVadesi", "DövizAd" },
                new object[] { "TK-001", 100.0, "2027-01-15", "USD" }, new object[] { "TK-001", 50.0, "2027-02-15", "USD" }, new object[] { "TK-YOK", 10.0, "2027-01-15", "TL" });
            string Log = "";
            for (int Tur = 0; Tur < 2; Tur++)
                using (FMainSurucu F = new FMainSurucu())
                {
                    // Only the second run gets the extra row. Each run is given a copy of Sayfa,
                    // so the driver never works on the shared table itself.
                    if (Tur == 1) Sayfa.Rows.Add("TK-001", 25.0, "2027-03-15", "USD");
                    F.SayfaSec(Sayfa.Copy());
                    F.SablonSec("Cari Taksit Aktarımı");
                    F.HepsiniEsle();
                    Log = F.Aktar();
                }
            Assert.Contains("TK-YOK", Log);
            DataTable Taksit = Sorgu("SELECT T.TUTAR, T.VADE_TARIHI, D.TUTAR TOPLAM, D.DOVIZ_AD, T.FINANS, D.FINANS DETAY_FINANS FROM TAKSIT T JOIN FINANS_DETAY D ON D.ID=T.FINANS_DETAY JOIN CARI C ON C.ID=T.KART WHERE C.KOD='TK-001' ORDER BY T.VADE_TARIHI");
            // Three installments rather than five: the two from the first run are not written
            // again.
            Assert.Equal(3, Taksit.Rows.Count);
            // All installments share one FINANS_DETAY whose TUTAR is their sum, 100 + 50 + 25 =
            // 175, with USD stored as DOVIZ_AD 2.
            Assert.Equal(175m, Taksit.Rows[0]["TOPLAM"]);
            Assert.Equal(2L, Taksit.Rows[0]["DOVIZ_AD"]);
            // Row 2 has the latest due date, so it is the one the second run added. Its FINANS
            // must match its FINANS_DETAY's.
            Assert.Equal(Taksit.Rows[2]["DETAY_FINANS"], Taksit.Rows[2]["FINANS"]);
        }

        [Fact]
        public void CariPuanVeMutabakatAktarimi()
        {
            CariVar("PM-001");
            using (FMainSurucu F = new FMainSurucu())
            {
                F.SayfaSec(FMainSurucu.Sayfa(new[] { "CariKodu", "Puan" },
                    new object[] { "PM-001", 25.0 }, new object[] { "PM-001", -5.0 }, new object[] { "PM-YOK", 3.0 }));
                F.SablonSec("Cari Puan Aktarımı");
                F.HepsiniEsle();
                Assert.Contains("PM-YOK", F.Aktar());
            }
            DataTable Puan = Sorgu("SELECT KAZANILAN, HARCANAN FROM PUAN P JOIN CARI C ON C.ID=P.CARI WHERE C.KOD='PM-001' ORDER BY P.ID");
            // A positive Puan goes to KAZANILAN. A negative one goes to HARCANAN without its sign,
            // so -5 is stored as 5.
            Assert.Equal(25m, Puan.Rows[0]["KAZANILAN"]);
            Assert.Equal(5m, Puan.Rows[1]["HARCANAN"]);

            // Run twice: the second run finds the balances it wrote, a dollar balance in dollars; a row without a date is refused.
            string Log = "";
            for (int Tur = 0; Tur < 2; Tur++)
                using (FMainSurucu F = new FMainSurucu())
                {
                    // Each run has a TL and a USD balance for PM-001, an unknown code, and a row
                    // with an empty date.
                    F.SayfaSec(FMainSurucu.Sayfa(new[] { "CariKodu", "Bakiye", "MutabakatTarihi", "DövizAd" },
                        new object[] { "PM-001", 80.0, "2026-12-31", "TL" }, new object[] { "PM-001", 100.0, "2026-12-31", "USD" },
                        new object[] { "PM-YOK", 1.0, "2026-12-31", "TL" }, new object[] { "PM-001", 5.0, "", "TL" }));
                    F.SablonSec("Cari Mutabakat Aktarımı");
                    F.HepsiniEsle();
                    Log = F.Aktar();
                }
            Assert.Contains("PM-YOK", Log);
            Assert.Contains("Tarih Değeri Geçersiz", Log);
            // Signed sum of the card's detail rows in one currency: a row counts negative where
            // the card is KART_ALACAKLI and positive where it is KART_BORCLU. The currency id is
            // appended to the query.
            string Bakiye = "SELECT SUM(D.TUTAR*IIF(D.KART_ALACAKLI=C.ID,-1,1)) FROM FINANS_DETAY D JOIN CARI C ON C.ID IN (D.KART_BORCLU, D.KART_ALACAKLI) WHERE C.KOD='PM-001' AND D.DOVIZ_AD=";
            // After two runs the TL net is still 80 and the USD net 100, so the second run didn't
            // double them.
            Assert.Equal(80m, DataLayer.SQLDecimal(Bakiye + "1", 0, ErpProgram.dbInfo));
            Assert.Equal(100m, DataLayer.SQLDecimal(Bakiye + "2", 0, ErpProgram.dbInfo));
        }

        [Fact]
        public void KimlikBilgileri_VarOlanCariyeYazar()
        {
            CariVar("KB-001");
            using (FMainSurucu F = new FMainSurucu())
            {
                string[] Kolonlar = { "Cari Kod", "Adı", "Soyadı", "TCKimlikNo", "Baba Adı", "Ana Adı", "Doğum Yeri", "Doğum Tarihi", "Uyruk", "KimlikSeriNo",
                    "Şehir (İl)", "İlçe", "Mahalle", "CiltNo", "Aile Sıra No", "SıraNo", "Verildiği Yer", "Verildiği Tarih", "Veriliş Nedeni",
                    "Telefon Ev", "Telefon Cep", "Telefon İş", "Plaka", "Aylık Gelir", "Adres Ev", "Adres İş" };
                // Every column holds a value except Telefon İş. The same row is used for KB-001
                // and for KB-YOK, which has no card.
                object[] Satir(string Kod) => new object[] { Kod, "Ayşe", "Yılmaz", "12345678901", "Ali", "Fatma", "Kadıköy", "1990-05-04", "TC", "A12",
                    "İstanbul", "Kadıköy", "Moda", "1", "2", "3", "Kadıköy", "2010-01-02", "Yenileme", "2161234567", "5321234567", "", "34AB12", 15000.0, "Ev", "İş" };
                F.SayfaSec(FMainSurucu.Sayfa(Kolonlar, Satir("KB-001"), Satir("KB-YOK")));
                F.SablonSec("Kimlik Bilgileri");
                F.HepsiniEsle();
                string Log = F.Aktar();
                Assert.Contains("KB-YOK", Log);
            }
            DataTable Kimlik = Sorgu("SELECT K.AD, K.SOYAD, K.KIMLIK_NO, K.ILILCE, K.DOGUM_TARIHI, K.AYLIK_GELIR, K.KIMLIK_BILGILERI_KIMIN, K.ULKE, K.KIMLIK_TURU FROM KIMLIK_BILGILERI K JOIN CARI C ON C.ID=K.CARI WHERE C.KOD='KB-001'");
            Assert.Single(Kimlik.Rows);
            Assert.Equal("Yılmaz", Kimlik.Rows[0]["SOYAD"]);
            // İstanbul with Kadıköy resolves to ILILCE 807, as in the card test.
            Assert.Equal(807L, Kimlik.Rows[0]["ILILCE"]);
            Assert.Equal(new DateTime(1990, 5, 4), Kimlik.Rows[0]["DOGUM_TARIHI"]);
            Assert.Equal(15000m, Kimlik.Rows[0]["AYLIK_GELIR"]);
            // These columns have no sheet field, and each one is expected to be 1.
            foreach (string Varsayilan in new[] { "KIMLIK_BILGILERI_KIMIN", "ULKE", "KIMLIK_TURU" })
                Assert.Equal(1L, Kimlik.Rows[0][Varsayilan]);
        }
    }
}
