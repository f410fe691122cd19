/*
 * Updates existing stock records from the rows of a grid-bound DataTable, finding each stock by
 * its barcode. StokKartGuncelleBarkod declares its field descriptors, sets their flags and parent
 * links in the constructor, and registers them in AlanListesi. Aktar scans that list and reports
 * any required field that has neither a column nor a fixed value. When no errors are counted, it
 * walks the rows, resolves group, brand, tax, kind and custom-code IDs, and runs one UPDATE per
 * matched row that sets only the columns with usable values. StokGrupKaydet resolves the group
 * hierarchy level by level, and AktarimBaslat runs Aktar before handing control to the base
 * template.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    /// Holds one flat list of objects and one list of object lists; the class shown here does not
    /// fill either of them.
    /// </summary>
    class StokKart
    {
        //#Excel Kolon Tanımları#
        internal List<object> GenelAlanlar = new List<object>();
        internal List<List<object>> Gruplar = new List<List<object>>();
        public StokKart() { }
    }

    class StokKartGuncelleBarkod : ErpImport.Sablonlar.Sablon
    {
        internal string text = "Stok Kart Güncelle (Barkodtan)";
        /// <summary>
        /// Error counter for a single run. Aktar resets it at the start and only imports when it is
        /// still zero after the input checks.
        /// </summary>
        short HataSay = 0;
        List<Alanlar> Ondegerler = new List<Alanlar>();
        List<Alanlar> HaricAlanlar = new List<Alanlar>();
        /// <summary>
        /// Hidden in the constructor. Aktar gets the stock ID from the barcode lookup, not from
        /// this field.
        /// </summary>
        internal Alanlar stokId = new Alanlar("StokId", "ID", false, "STOK", "bigint", 0, 0, "STOK", "", "Genel");
        internal Alanlar barkod = new Alanlar("Barkodu", "BARKOD", true, "STOK_BARKOD", "nvarchar", 20, 0, "", "", "Genel");
        internal Alanlar ad = new Alanlar("StokAdı", "AD", true, "STOK", "nvarchar", 200, 0, "", "", "Genel");
        internal Alanlar stokGrup0 = new Alanlar("StokGrubu", "STOK_GRUP", true, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        /// <summary>
        /// The three extra group levels form a chain with stokGrup0, and StokGrupKaydet reads them
        /// in that order as nested subgroups.
        /// </summary>
        internal Alanlar stokGrup1 = new Alanlar("StokGrubu 1", "STOK_GRUP", false, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        internal Alanlar stokGrup2 = new Alanlar("StokGrubu 2", "STOK_GRUP", false, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        internal Alanlar stokGrup3 = new Alanlar("StokGrubu 3", "STOK_GRUP", false, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
        internal Alanlar stokCinsi = new Alanlar("StokCinsi", "STOK_CINSI", true, "STOK", "bigint", 0, 0, "", "STOK_CINSI", "Genel");
        internal Alanlar stokVergi = new Alanlar("StokVergi", "STOK_VERGI", true, "STOK", "bigint", 0, 0, "KDV %18", "STOK_VERGI", "Genel");
        internal Alanlar stokMarka = new Alanlar("StokMarka", "STOK_MARKA", false, "STOK", "bigint", 0, 0, "", "STOK_MARKA", "Genel");
        internal Alanlar sonAlisFiyat = new Alanlar("SonAlışFiyat", "SON_ALIS_FIYAT", false, "STOK", "decimal", 18, 8, "0", "", "Genel");
        internal Alanlar karmarji = new Alanlar("KarMarjı", "KARMARJI", false, "STOK", "decimal", 18, 2, "0", "", "Diğer Alanlar");
        internal Alanlar iskonto = new Alanlar("Satışİskonto", "ISKONTO", false, "ISKONTOLAR", "nvarchar", 50, 0, "0", "", "Diğer Alanlar");
        internal Alanlar iskontoAlis = new Alanlar("Alışİskonto", "ISKONTO_ALIS", false, "ISKONTOLAR", "nvarchar", 100, 0, "0", "", "Diğer Alanlar");
        internal Alanlar iskontoSatFiyatAd = new Alanlar("SatışİskFiyatAdı", "STOK_FIYAT_AD", false, "ISKONTOLAR", "bigint", 0, 0, "0", "STOK_FIYAT_AD", "Diğer Alanlar");
        internal Alanlar iskontoAliFiyatAd = new Alanlar("AlışİskFiyatAdı", "STOK_FIYAT_AD", false, "ISKONTOLAR", "bigint", 0, 0, "0", "STOK_FIYAT_AD", "Diğer Alanlar");
        internal Alanlar prim = new Alanlar("Prim", "PRIM", false, "STOK", "decimal", 18, 2, "0", "", "Diğer Alanlar");
        internal Alanlar puan = new Alanlar("Puan", "PUAN", false, "STOK", "decimal", 18, 2, "0", "", "Diğer Alanlar");
        internal Alanlar ozelkod1 = new Alanlar("ÖzelKod1", "STOK_OZEL_KOD_1", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_1", "Özel Kodlar");
        internal Alanlar ozelkod2 = new Alanlar("ÖzelKod2", "STOK_OZEL_KOD_2", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_2", "Özel Kodlar");
        internal Alanlar ozelkod3 = new Alanlar("ÖzelKod3", "STOK_OZEL_KOD_3", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_3", "Özel Kodlar");
        internal Alanlar ozelkod4 = new Alanlar("ÖzelKod4", "STOK_OZEL_KOD_4", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_4", "Özel Kodlar");
        internal Alanlar ozelkod5 = new Alanlar("ÖzelKod5", "STOK_OZEL_KOD_5", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_5", "Özel Kodlar");
        internal Alanlar ozelkod6 = new Alanlar("ÖzelKod6", "STOK_OZEL_KOD_6", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_6", "Özel Kodlar");
        internal Alanlar ozelkod7 = new Alanlar("ÖzelKod7", "STOK_OZEL_KOD_7", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_7", "Özel Kodlar");
        internal Alanlar ozelkod8 = new Alanlar("ÖzelKod8", "STOK_OZEL_KOD_8", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_8", "Özel Kodlar");
        internal Alanlar ozelkod9 = new Alanlar("ÖzelKod9", "STOK_OZEL_KOD_9", false, "STOK", "bigint", 0, 0, "", "STOK_OZEL_KOD_9", "Özel Kodlar");

        public StokKartGuncelleBarkod()
        {
            //#Sablon Tanımları#
            SablonAdi = "Stok Kart Güncelleme (Barkodtan)";
            SablonSinif = "STOK";
            stokId.Gorunur = false;
            #region({SabitTanimlar})
            stokId.SabitOlamaz = true;
            barkod.SabitOlamaz = true;
            ad.SabitOlamaz = true;
            sonAlisFiyat.SabitOlamaz = true; 
            stokGrup1.SabitOlamaz = true;
            stokGrup2.SabitOlamaz = true;
            stokGrup3.SabitOlamaz = true;
            stokGrup0.SabitOlamaz = true;
            stokCinsi.SabitOlamaz = true;
            stokMarka.SabitOlamaz = true;
            stokVergi.SabitOlamaz = true;
            #endregion
            #region({BagliAlanlar})
            // Each group level is linked to the level above it, so level 3 depends on level 2,
            // level 2 on level 1, and level 1 on stokGrup0.
            stokGrup1.BagliAlan = stokGrup0;
            stokGrup2.BagliAlan = stokGrup1;
            stokGrup3.BagliAlan = stokGrup2;
            stokMarka.YoksaEkle = true;
            stokGrup0.YoksaEkle = true;
            stokGrup1.YoksaEkle = true;
            stokGrup2.YoksaEkle = true;
            stokGrup3.YoksaEkle = true;
            ozelkod1.YoksaEkle = true;
            ozelkod2.YoksaEkle = true;
            ozelkod3.YoksaEkle = true;
            ozelkod4.YoksaEkle = true;
            ozelkod5.YoksaEkle = true;
            ozelkod6.YoksaEkle = true;
            ozelkod7.YoksaEkle = true;
            ozelkod8.YoksaEkle = true;
            ozelkod9.YoksaEkle = true;
            #endregion
            #region({Mecburiyet})
            #endregion
            #region({Tekrarlanmazlar})
            stokId.Tekrarlanamaz = true;
            barkod.Tekrarlanamaz = true;
            #endregion
            // Only the fields added here are scanned by Aktar's required-field check, and they are
            // scanned in this order.
            AlanListesi.Add(stokId);
            AlanListesi.Add(barkod);
            AlanListesi.Add(ad);
            AlanListesi.Add(stokGrup0);
            AlanListesi.Add(stokGrup1);
            AlanListesi.Add(stokGrup2);
            AlanListesi.Add(stokGrup3);
            AlanListesi.Add(stokCinsi);
            AlanListesi.Add(stokVergi);
            AlanListesi.Add(stokMarka);
            AlanListesi.Add(sonAlisFiyat);
            AlanListesi.Add(prim);
            AlanListesi.Add(puan);
            AlanListesi.Add(ozelkod1);
            AlanListesi.Add(ozelkod2);
            AlanListesi.Add(ozelkod3);
            AlanListesi.Add(ozelkod4);
            AlanListesi.Add(ozelkod5);
            AlanListesi.Add(ozelkod6);
            AlanListesi.Add(ozelkod7);
            AlanListesi.Add(ozelkod8);
            AlanListesi.Add(ozelkod9);
            #region({Miscellaneous})
            // Applies only to the last purchase price. Aktar still reads that value through
            // DegerGetirDec.
            sonAlisFiyat.DecimalCevrimYok = true;
            #endregion
        }
        #region({Metodlar})
        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // The rows are written first, and the base template's own start logic runs only after
            // Aktar returns.
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
        private void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // Refreshes the template's no-repeat data before the checks, so the run works from
            // current values.
            TekrarlanamazListeGuncelle();
            HataSay = 0;
            // The non-short-circuit | evaluates both operands. A missing data source or zero rows
            // counts as one error, which blocks the import below.
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }
            Ondegerler.Add(stokGrup0);
            HaricAlanlar.Add(stokGrup1);
            HaricAlanlar.Add(stokGrup2);
            HaricAlanlar.Add(stokGrup3);

            foreach (Alanlar alan in AlanListesi)
            {
                if (alan.Zorunlu)
                {
                    DataGridViewRow sabit = alan.SabitSatir;
                    // A required field fails when it has no mapped column and either has no fixed
                    // row or that row's third cell is empty. Fields labelled "V.BirimÇarpan" are
                    // exempt from this check.
                    if (alan.Kolon == null & (sabit == null || sabit.Cells[2].Value == null) & alan.Etiket != "V.BirimÇarpan")
                    { HataSay++; HataYaz("Mecburi Alan Boş Olamaz : " + alan.Etiket, ref TXT); }
                }
            }
            if (HataSay == 0)
            {
                // The grid must be bound to a DataTable, or this cast throws before any row is
                // processed.
                DataTable DTB = (DataTable)GRD.DataSource;
                // The maximum is one more than the row count, so the single increment per row
                // never goes past the maximum.
                PBAR.Maximum = DTB.Rows.Count + 1;
                PBAR.Minimum = 0;
                PBAR.Value = 0;
                StokMarka CLSMARKA = new StokMarka();
                StokVergi CLSVERGI = new StokVergi();
                StokCinsi CLSCINSI = new StokCinsi();
                StokOzelKod CLSOZEL = new StokOzelKod();
                // The custom-code data is read once before the loop rather than once per row.
                CLSOZEL.TumunuOku();
                foreach (DataRow satir in DTB.Rows)
                {
                    PBAR.Value++;
                    string brk = DegerGetir(barkod, satir, true);
                    long STOKID = 0;
                    // Only the first stock found for the barcode is updated. A barcode that
                    // matches nothing yields -1, and that row is logged and skipped.
                    STOKID = DataLayer.SQLInt64("SELECT TOP 1 SSB.STOK FROM STOK_STOK_BIRIM SSB INNER JOIN STOK_BARKOD BAR ON BAR.STOK_STOK_BIRIM=SSB.ID WHERE BAR.BARKOD='" + brk.Replace("'", "''") + "'", -1, ErpProgram.dbInfo);
                    if (STOKID > -1)
                    {
                        // Resolved per row. A result of -1 leaves STOK_GRUP untouched in the
                        // UPDATE built below.
                        long STOKGRUP = StokGrupKaydet(satir, ref TXT);
                        long STOKMARKA = -1;
                        string xmarka = DegerGetir(stokMarka, satir, true);
                        // The brand is skipped when the cell is blank or holds the literal text
                        // "null". Otherwise StokMarkaEkle supplies the ID that gets written.
                        if (xmarka.Trim() != "" & xmarka.Trim() != "null") { STOKMARKA = CLSMARKA.StokMarkaEkle(xmarka); }
                        long STOKVERGI = -1;
                        long VergiOrani;
                        // The tax cell must parse as a whole number. For example, "18" gives
                        // StokVergiEkle("Kdv 18", 18, 18, 0, 0), while "18.5" or empty text gives
                        // -1, and the tax is then left unchanged.
                        if (!long.TryParse(DegerGetir(stokVergi, satir, true), out VergiOrani)) VergiOrani = -1;
                        if (VergiOrani > -1) STOKVERGI = CLSVERGI.StokVergiEkle("Kdv " + VergiOrani.ToString(), VergiOrani, VergiOrani, 0, 0);
                        long STOKCINS = -1;
                        string cins = DegerGetir(stokCinsi, satir, true);
                        // Stock kind is only looked up by exact name and never inserted. An
                        // unknown name returns -1, and STOK_CINSI is then not updated.
                        STOKCINS = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_CINSI WHERE AD='" + cins.Replace("'", "''") + "'", -1, ErpProgram.dbInfo);
                        string adi = DegerGetir(ad, satir, true);
                        // The default is -1, so zero is a real value here. A price of 0 is still
                        // written, because the test below is > -1.
                        decimal AlisF = DegerGetirDec(sonAlisFiyat, satir, -1);
                        decimal PRIM = DegerGetirDec(prim, satir, -1);
                        decimal PUAN = DegerGetirDec(puan, satir, -1);
                        // Custom codes are read without the extra flag the other fields pass.
                        // Non-numeric text becomes -1, and only values above 0 are written, so a
                        // code of 0 never reaches the UPDATE.
                        long OZELKOD1; if (!long.TryParse(DegerGetir(ozelkod1, satir), out OZELKOD1)) OZELKOD1 = -1;
                        long OZELKOD2; if (!long.TryParse(DegerGetir(ozelkod2, satir), out OZELKOD2)) OZELKOD2 = -1;
                        long OZELKOD3; if (!long.TryParse(DegerGetir(ozelkod3, satir), out OZELKOD3)) OZELKOD3 = -1;
                        long OZELKOD4; if (!long.TryParse(DegerGetir(ozelkod4, satir), out OZELKOD4)) OZELKOD4 = -1;
                        long OZELKOD5; if (!long.TryParse(DegerGetir(ozelkod5, satir), out OZELKOD5)) OZELKOD5 = -1;
                        long OZELKOD6; if (!long.TryParse(DegerGetir(ozelkod6, satir), out OZELKOD6)) OZELKOD6 = -1;
                        long OZELKOD7; if (!long.TryParse(DegerGetir(ozelkod7, satir), out OZELKOD7)) OZELKOD7 = -1;
                        long OZELKOD8; if (!long.TryParse(DegerGetir(ozelkod8, satir), out OZELKOD8)) OZELKOD8 = -1;
                        long OZELKOD9; if (!long.TryParse(DegerGetir(ozelkod9, satir), out OZELKOD9)) OZELKOD9 = -1;
                        // Every optional assignment below starts with a comma. For example, stock
                        // 42 with group 5 and name X gives "UPDATE STOK SET
                        // SIRA=SIRA,STOK_GRUP=5,AD='X' WHERE ID=42".
                        string sql = "UPDATE STOK SET SIRA=SIRA"; //Sqlde hata vermesin diye ilk deger veriliyor
                        if (STOKGRUP > -1) sql = sql + ",STOK_GRUP=" + STOKGRUP;
                        if (STOKMARKA > -1) sql = sql + ",STOK_MARKA=" + STOKMARKA;
                        if (STOKVERGI > -1) sql = sql + ",STOK_VERGI=" + STOKVERGI;
                        if (STOKCINS > -1) sql = sql + ",STOK_CINSI=" + STOKCINS;
                        // An empty or whitespace-only name keeps the stored name. Quotes are
                        // doubled so they stay inside the SQL string literal.
                        if (adi.Trim() != "") sql = sql + ",AD='" + adi.Replace("'", "''") + "'";
                        if (AlisF > -1) sql = sql + ",SON_ALIS_FIYAT=" + DataLayer.RakamSQL(AlisF);
                        // The purchase date is stamped with the server time only when a purchase
                        // price is written in the same UPDATE.
                        if (AlisF > -1) sql = sql + ",SON_ALIS_TARIHI=GETDATE()";
                        if (PRIM > -1) sql = sql + ",PRIM=" + DataLayer.RakamSQL(PRIM);
                        if (PUAN > -1) sql = sql + ",PUAN=" + DataLayer.RakamSQL(PUAN);
                        if (OZELKOD1 > 0) sql = sql + ",STOK_OZEL_KOD_1=" + OZELKOD1;
                        if (OZELKOD2 > 0) sql = sql + ",STOK_OZEL_KOD_2=" + OZELKOD2;
                        if (OZELKOD3 > 0) sql = sql + ",STOK_OZEL_KOD_3=" + OZELKOD3;
                        if (OZELKOD4 > 0) sql = sql + ",STOK_OZEL_KOD_4=" + OZELKOD4;
                        if (OZELKOD5 > 0) sql = sql + ",STOK_OZEL_KOD_5=" + OZELKOD5;
                        if (OZELKOD6 > 0) sql = sql + ",STOK_OZEL_KOD_6=" + OZELKOD6;
                        if (OZELKOD7 > 0) sql = sql + ",STOK_OZEL_KOD_7=" + OZELKOD7;
                        if (OZELKOD8 > 0) sql = sql + ",STOK_OZEL_KOD_8=" + OZELKOD8;
                        if (OZELKOD9 > 0) sql = sql + ",STOK_OZEL_KOD_9=" + OZELKOD9;
                        sql = sql + " WHERE ID=" + STOKID;
                        // Runs as a separate statement for each matched row, so rows already
                        // written stay written even if a later row fails.
                        DataLayer.SQLCalistir(sql, ErpProgram.dbInfo);
                    }
                    else
                        HataYaz(brk + " barkod bulunamadı", ref TXT);
                }
                // Resets the progress bar once every row has been handled.
                PBAR.Value = 0;
            }
        }

        /// <summary>
        /// Returns a group ID, or -1 when the first level is empty. Aktar writes STOK_GRUP only
        /// when the result is above -1.
        /// </summary>
        public virtual long StokGrupKaydet(DataRow SATIR, ref TextBox TXT)
        {
            long sGrupId = 0;
            // A fixed group value takes priority only if its row exists, is not read-only, and its
            // third cell parses as a long. That value is returned as it is, and the row's cells
            // are not read.
            if (stokGrup0.SabitSatir != null && !stokGrup0.SabitSatir.ReadOnly && long.TryParse(stokGrup0.SabitSatir.Cells[2].Value.ToString(), out sGrupId))
            {
                return sGrupId;
            }
            StokGrup Grup = new StokGrup();
            string Grup1 = DegerGetir(stokGrup0, SATIR, true, 0);
            string Grup2 = DegerGetir(stokGrup1, SATIR, true, 0);
            string Grup3 = DegerGetir(stokGrup2, SATIR, true, 0);
            string Grup4 = DegerGetir(stokGrup3, SATIR, true, 0);
            // Each level is looked up under the previous level's ID, with level 1 under parent 0.
            // For example, "A","B","","" resolves A, then B under A, and returns B's ID because
            // level 3 is empty.
            if (Grup1 != "")
            {
                sGrupId = Grup.StokGrupId(Grup1, 0, true);
                // The walk stops at the first level whose name is empty or whose lookup gives an
                // ID of 0 or less. The ID from the last lookup is returned.
                if (sGrupId > 0 & Grup2 != "")
                {
                    sGrupId = Grup.StokGrupId(Grup2, sGrupId, true);
                    if (sGrupId > 0 & Grup3 != "")
                    {
                        sGrupId = Grup.StokGrupId(Grup3, sGrupId, true);
                        if (sGrupId > 0 & Grup4 != "")
                        {
                            sGrupId = Grup.StokGrupId(Grup4, sGrupId, true);
                        }
                        else { return sGrupId; }
                    }
                    else { return sGrupId; }
                }
                else { return sGrupId; }
            }
            else { sGrupId = -1; }
            return sGrupId;
        }//Grup Kaydet
        #endregion
    }
}
