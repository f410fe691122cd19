/*
 * Lists the four STOK_OTV_LISTE columns (ID, AD, KOD and KISALTMA) as Alanlar fields and registers
 * them as one group. None has a lookup source, so no choice tables are built.
 */
using System.Windows.Forms;

namespace ErpImport
{
    class StokOtvListe : Alanlar
    {
        internal Alanlar stokOtvId = new Alanlar("OtvListeId", "ID", true, "STOK_OTV_LISTE", "bigint", 0, 0, "", "", "Genel");
        internal Alanlar stokOtvAd = new Alanlar("OtvListeAdı", "AD", true, "STOK_OTV_LISTE", "nvarchar", 300, 0, "", "", "Genel");
        internal Alanlar kod = new Alanlar("OtvListeKod", "KOD", true, "STOK_OTV_LISTE", "nvarchar", 100, 0, "", "", "Genel");
        internal Alanlar kisaltma = new Alanlar("OtvListeKısaltma", "KISALTMA", true, "STOK_OTV_LISTE", "nvarchar", 100, 0, "", "", "Genel");
        public StokOtvListe()
        {
            AlanListe.Add(stokOtvId);
            AlanListe.Add(stokOtvAd);
            AlanListe.Add(kod);
            AlanListe.Add(kisaltma);
            GrupListe.Add(AlanListe);
        }
    }
}
