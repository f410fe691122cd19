/*
 * Describes the DOVIZ_AD table as a field group: five Alanlar entries name its columns and their
 * SQL types. The constructor adds the entries to AlanListe and then adds that list, as a single
 * group, to GrupListe.
 */
namespace ErpImport
{
    class DovizAd :Alanlar
    {
        internal Alanlar dovizId = new Alanlar("DövizId", "ID", true, "DOVIZ_AD", "bigint", 0, 0, @" ","", "Genel");
        internal Alanlar dovizAd = new Alanlar("DövizAd", "AD", true, "DOVIZ_AD", "nvarchar", 0, 0, @" ", "", "Genel");
        internal Alanlar aciklama = new Alanlar("DövizAçıklama", "ACIKLAMA", true, "DOVIZ_AD", "nvarchar", 0, 0, @" ", "", "Genel");
        internal Alanlar altAd = new Alanlar("DövizAltAdı", "ALT_AD", true, "DOVIZ_AD", "nvarchar", 0, 0, @" ", "", "Genel");
        internal Alanlar kasaId = new Alanlar("DovizKasaNo", "KASA_ID", true, "DOVIZ_AD", "int", 0, 0, @" ", "", "Genel");

        public DovizAd()
        {
            // The order of these Add calls sets the order of the fields in AlanListe.
            this.AlanListe.Add(this.dovizId);
            this.AlanListe.Add(this.dovizAd);
            this.AlanListe.Add(this.aciklama);
            this.AlanListe.Add(this.altAd);
            this.AlanListe.Add(this.kasaId);
            GrupListe.Add(AlanListe);
        }
    }

}
