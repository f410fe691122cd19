/*
 * Checks start-up against the StandIn server. Logging in fills ErpProgram's connection and firm
 * constants. A login to a missing catalog reports that catalog and keeps the dialog open. Building
 * FMain creates its settings table, key and procedure once, and every template resolves its lookup
 * tables. The tests share the StandIn fixture and the static ErpProgram.dbInfo, so they sit in one
 * xUnit collection and never run in parallel with each other.
 */
using System.Linq;
using System.Windows.Forms;
using ErpImport.Sablonlar;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class BaslangicTests
    {
        readonly StandIn Sunucu;
        public BaslangicTests(StandIn sunucu) { Sunucu = sunucu; }

        [Fact]
        public void Giris_FirmaSabitleriniVeTablolariOkur()
        {
            // Baglan connects through the login, after which ErpProgram holds the host, catalog
            // and firm values asserted below.
            Sunucu.Baglan();

            Assert.Equal("127.0.0.1," + Sunucu.Port, ErpProgram.dbInfo.Host);
            Assert.Equal(StandIn.Katalog, ErpProgram.dbInfo.DataCatalog);
            Assert.Equal("ÖRNEK TİCARET A.Ş.", ErpProgram.lisansSahibi);
            Assert.Equal(1016, ErpProgram.VarsayilanFiyatId);
            Assert.Equal(75995, ErpProgram.DevirMasrafId);
            Assert.True(DataLayer.TabloIdBul("STOK") > 0);
        }

        [Fact]
        public void Giris_OlmayanKatalogHataVerirVeDiyalogAcikKalir()
        {
            using (FLogin Giris = new FLogin())
            {
                Giris.Show();
                Giris.cbVeritabani.SelectedIndex = 0;
                Giris.txServer.Text = "127.0.0.1," + Sunucu.Port;
                Giris.txDataBase.Text = "YOKKATALOG";
                using (Diyaloglar D = new Diyaloglar(Giris))
                {
                    // Clicking Sec with an unknown catalog must show a message naming that
                    // catalog, and the form must neither change its title to Secim nor close.
                    Giris.btSec.PerformClick();
                    Assert.Contains(D.Metinler, M => M.StartsWith("Bağlantı Kurulamadı") && M.Contains("YOKKATALOG"));
                }
                Assert.NotEqual("Secim", Giris.Text);
                Assert.True(Giris.Visible);
            }
        }

        [Fact]
        public void FMain_TabloKontrolBirKezOlusturur_SablonlarListeleriYukler()
        {
            Sunucu.Baglan();
            using (Diyaloglar D = new Diyaloglar())
            {
                // FMain is built twice. The second build must find the table, index and procedure
                // from the first and show no message, so each count below is exactly one.
                new FMain().Dispose();
                new FMain().Dispose();
                Assert.Empty(D.Metinler);
            }
            Assert.True(DataLayer.SQLInt64("SELECT TOP 1 object_id FROM SYS.tables WHERE name='VERI_IMPORT_AYARLARI'", -1, ErpProgram.dbInfo) > 0);
            Assert.Equal(1, DataLayer.SQLInt64("SELECT COUNT(*) FROM sys.indexes WHERE name='PK_VERI_AYARLARI'", -1, ErpProgram.dbInfo));
            Assert.Equal(1, DataLayer.SQLInt64("SELECT COUNT(*) FROM sys.procedures WHERE name='INDEX_SCRIPT_HAZIRLA'", -1, ErpProgram.dbInfo));

            Sablon[] Sablonlar = { new StokKartAktarim(), new StokKartGuncelle(), new StokKartGuncelleBarkod(), new FiyatGuncelleStokKodu(),
                new FiyatGuncelleBarkod(), new CariKartAktarim(), new CariAdresAktarim(), new CariMutabakatAktarim(), new CariTaksitAktarim(),
                new CariPuanAktarim(), new KimlikBilgileri() };
            // Only fields whose AramaTablo is one plain table name, with no '|' or space, must
            // have Tablo loaded. The failure message names the template and the field.
            foreach (Sablon S in Sablonlar)
                foreach (Alanlar A in S.AlanListesi.Where(A => A.AramaTablo != "" && !A.AramaTablo.Contains("|") && !A.AramaTablo.Contains(" ")))
                    Assert.True(A.Tablo != null, S.SablonAdi + " : " + A.Etiket + " (" + A.AramaTablo + ")");
        }
    }
}
