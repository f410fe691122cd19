/*
 * Calls DataLayer's SQL helpers directly against a DatabaseInfo from the StandIn fixture. It
 * covers sequence numbers, the single-value readers and their fallback argument, column checks and
 * table fills, and how each one behaves when the query fails.
 */
using System;
using System.Data;
using Xunit;

namespace ErpImport.Tests
{
    [Collection("StandIn")]
    public class DataLayerTests
    {
        readonly DatabaseInfo Vt;
        public DataLayerTests(StandIn sunucu) { Vt = sunucu.Veritabani(); }

        [Fact]
        public void SQLSequences_TablonunEnBuyukIdsininUstundenSayarVeKaydeder()
        {
            Assert.True(DataLayer.SQLCalistir("INSERT INTO STOK_MARKA (ID, AD) VALUES (5000, 'SEQ TEST')", Vt));
            // A row with ID 5000 goes in first, so the sequence must count above the table's
            // largest ID. The next call must then give exactly one more.
            long Ilk = DataLayer.SQLSequences("STOK_MARKA", Vt);
            long Ikinci = DataLayer.SQLSequences("STOK_MARKA", Vt);

            Assert.True(Ilk > 5000);
            Assert.Equal(Ilk + 1, Ikinci);
            // Each number handed out is recorded in SEQUNCES_DEGISIKLIK with KOD_PC 1212 and added
            // to DataLayer.SQListe.
            Assert.Equal(1, DataLayer.SQLInt64("SELECT COUNT(*) FROM SEQUNCES_DEGISIKLIK WHERE TABLO='STOK_MARKA' AND SEQUNCES=" + Ikinci + " AND KOD_PC=1212", -1, Vt));
            Assert.Contains(DataLayer.SQListe, K => K.Tablo == "STOK_MARKA" && K.Id == Ikinci.ToString());
        }

        [Fact]
        public void Okuyucular_SatirYoksaVeHatadaVarsayilaniVerir()
        {
            Assert.Equal(34.25m, DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='2'", 1, Vt));
            Assert.Equal("Satış Fiyatı", DataLayer.SQLString("SELECT TOP 1 AD FROM STOK_FIYAT_AD WHERE ID=1016", "", Vt));
            Assert.Equal(1012, DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE AD='ADET'", -1, Vt));

            // When the query returns no row, each reader returns the fallback passed to it.
            Assert.Equal(-1, DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE KOD='YOK'", -1, Vt));
            Assert.Equal(7m, DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD=99", 7, Vt));
            Assert.Equal("yok", DataLayer.SQLString("SELECT TOP 1 AD FROM CARI WHERE ID=-5", "yok", Vt));

            // HataMesaj is reset so the next check proves this failing query set it. Failing
            // readers return their fallback, and SQLCalistir returns false.
            DataLayer.HataMesaj = null;
            Assert.Equal(-1, DataLayer.SQLInt64("SELECT ID FROM OLMAYAN_TABLO", -1, Vt));
            Assert.NotNull(DataLayer.HataMesaj);
            Assert.Equal(3m, DataLayer.SQLDecimal("SELECT SATIS FROM OLMAYAN_TABLO", 3, Vt));
            Assert.Equal("h", DataLayer.SQLString("SELECT AD FROM OLMAYAN_TABLO", "h", Vt));
            Assert.False(DataLayer.SQLCalistir("INSERT INTO OLMAYAN_TABLO VALUES (1)", Vt));
        }

        [Fact]
        public void KolonVarmiVeTabloDoldur()
        {
            Assert.True(DataLayer.KolonVarmi("STOK", "KOD", Vt));
            Assert.False(DataLayer.KolonVarmi("STOK", "OLMAYAN", Vt));

            DataTable Tablo = new DataTable();
            DataLayer.TabloDoldur(ref Tablo, "SELECT ID, AD FROM DOVIZ_AD ORDER BY ID", Vt);
            Assert.Equal(3, Tablo.Rows.Count);
            Assert.Equal("USD", Tablo.Rows[1]["AD"]);
            // TabloDoldur brings the ID column back as long.
            Assert.Equal(typeof(long), Tablo.Columns["ID"].DataType);

            // On a failing query the ref table is set to null instead of being kept.
            DataLayer.TabloDoldur(ref Tablo, "SELECT * FROM OLMAYAN_TABLO", Vt);
            Assert.Null(Tablo);
        }
    }
}
