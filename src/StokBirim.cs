/*
 * Defines the STOK_BIRIM columns as Alanlar fields and finds or adds units by name. Constructing
 * it loads the ID and AD caches and the e-invoice unit choice table. StokBirimIdVer and
 * StokBirimEkle consult the AD cache before inserting.
 */
namespace ErpImport
{
    class StokBirim : Alanlar
    {
        internal Alanlar stokBirimId = new Alanlar("StokBirimID", "ID", true, "STOK_BIRIM", "bigint", 0, 0, "", "", "Genel");
        internal Alanlar stokBirimAd = new Alanlar("StokBirimAd", "AD", true, "STOK_BIRIM", "nvarchar", 100, 0, "", "", "Genel");
        internal Alanlar carpan = new Alanlar("Çarpan", "CARPAN", true, "STOK_BIRIM", "decimal", 18, 8, "", "", "Genel");
        internal Alanlar noktali = new Alanlar("Noktalı", "NOKTALI", true, "STOK_BIRIM", "bit", 0, 0, "", "", "Genel");
        internal Alanlar agirlik = new Alanlar("Ağırlık", "AGIRLIK", true, "STOK_BIRIM", "decimal", 18, 8, "", "", "Genel");
        internal Alanlar hacim = new Alanlar("Hacim", "HACIM", true, "STOK_BIRIM", "decimal", 18, 8, "", "", "Genel");
        /// <summary>
        /// A single-word source, so this field's constructor reads that table's ID and AD into its
        /// choice table.
        /// </summary>
        internal Alanlar fkStokBirimEFatura = new Alanlar("EFaturaBirim", "FK_STOK_BRIM_EFATURA", true, "STOK_BIRIM", "bigint", 0, 0, "FK_STOK_BRIM_EFATURA", "", "Genel");
        internal Alanlar karkasBirim = new Alanlar("Karkas Birimi", "KARKAS_BIRIM", true, "STOK_BIRIM", "bit", 0, 0, "", "", "Genel");

        public StokBirim()
        {
            stokBirimId.Tekrarlanamaz = true;
            stokBirimAd.Tekrarlanamaz = true;
            AlanListe.Add(stokBirimId);
            AlanListe.Add(stokBirimAd);
            AlanListe.Add(carpan);
            AlanListe.Add(noktali);
            AlanListe.Add(agirlik);
            AlanListe.Add(hacim);
            AlanListe.Add(fkStokBirimEFatura);
            AlanListe.Add(karkasBirim);

        }

        /// <summary>
        /// The name must match a cache key exactly. Without a match it returns 0, unless YoksaEkle
        /// sends it to StokBirimEkle.
        /// </summary>
        public long StokBirimIdVer(string BirimAd, bool YoksaEkle = false)
        {
            if (stokBirimAd.TekrarListe[BirimAd] != null)
            {
                return long.Parse(stokBirimAd.TekrarListe[BirimAd].ToString());
            }
            else
            {
                if (YoksaEkle)
                {
                    return StokBirimEkle(BirimAd);
                }
            }
            return 0;
        }

        public long StokBirimEkle(string BirimAdi, decimal Carpan = 1, bool Noktali = true, decimal Agirlik = 0, decimal Hacim = 0, long EFaturaBirimId = 0,bool KarkasBirim=false)
        {
            if (stokBirimAd.TekrarListe != null && stokBirimAd.TekrarListe.Contains(BirimAdi))
            {
                return long.Parse(stokBirimAd.TekrarListe[BirimAdi].ToString());
            }
            long Id = DataLayer.SQLSequences("STOK_BIRIM", ErpProgram.dbInfo);
            string Komut = "INSERT INTO STOK_BIRIM (ID,AD,CARPAN,NOKTALI,AGIRLIK,HACIM,FK_STOK_BRIM_EFATURA,KARKAS_BIRIM) VALUES ";
            // Decimals are written with '.' so a comma-decimal culture still yields valid SQL,
            // e.g. 1,5 becomes 1.5.
            Komut += " (" + Id.ToString() + ",'" + SqlMetin(BirimAdi) + "'," + Carpan.ToString().Replace(",", ".") + "," + DegerVer(Noktali) +
                     "," + Agirlik.ToString().Replace(",", ".") + "," + Hacim.ToString().Replace(",", ".") + "," + EFaturaBirimId.ToString() + "," + DegerVer(KarkasBirim) + ")";
            // The new unit is not added to the AD cache here; it appears there after
            // TekrarListeGuncelle. A failed insert returns 0.
            if (DataLayer.SQLCalistir(Komut, ErpProgram.dbInfo))
            {
                return Id;
            }
            else
            {
                return 0;
            }
        }
    }
}
