/*
 * Updates existing stock cards from a grid of imported rows, matching each row to a STOK record by
 * its stock code. The constructor flags the field descriptors and registers them in AlanListesi.
 * AktarimBaslat runs Aktar, which checks that the grid has rows and that every mandatory field is
 * mapped, and stops if any check fails. Otherwise Aktar resolves related IDs for each row (group
 * via StokGrupKaydet, brand, tax, kind, special codes) and builds an UPDATE that sets only the
 * columns whose values resolved. Rows whose code matches no stock card are only logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using ErpImport.Sablonlar;

namespace ErpImport
{
    class StokKartGuncelle : Sablon
    {
        /// <summary>
        /// Only configures descriptors: visibility, the SabitOlamaz, YoksaEkle and Tekrarlanamaz
        /// flags, the group parent chain, and which fields go into AlanListesi, the list the
        /// mandatory-field check in Aktar walks.
        /// </summary>
        public StokKartGuncelle()
        {
            SablonAdi = "Stok Kart Güncelleme (Stok Kodundan)";
            SablonSinif = "STOK";

            stokId.Gorunur = false;

            stokId.SabitOlamaz = true;
            kod.SabitOlamaz = true;
            ad.SabitOlamaz = true;
            sonAlisFiyat.SabitOlamaz = true;
            stokGrup1.SabitOlamaz = true;
            stokGrup2.SabitOlamaz = true;
            stokGrup3.SabitOlamaz = true;
            stokGrup0.SabitOlamaz = true;
            stokCinsi.SabitOlamaz = true;
            stokMarka.SabitOlamaz = true;
            stokVergi.SabitOlamaz = true;


            // Chains each group level to the one above it, so StokGrubu 3 depends on 2, 2 on 1 and
            // 1 on StokGrubu, matching the parent-first lookup order in StokGrupKaydet.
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


            stokId.Tekrarlanamaz = true;
            kod.Tekrarlanamaz = true;

            // Only fields added here are scanned by the mandatory-field check in Aktar; karmarji
            // and the iskonto descriptors are declared below but not added.
            AlanListesi.Add(stokId);
            AlanListesi.Add(kod);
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

            sonAlisFiyat.DecimalCevrimYok = true;
        }

        /// <summary>
        /// Counts validation failures for one run; Aktar resets it to 0 at the start, and any
        /// non-zero value skips the whole row loop. Per-row "not found" messages do not increment
        /// it.
        /// </summary>
        short HataSay = 0;

        List<Alanlar> Ondegerler = new List<Alanlar>();
        List<Alanlar> HaricAlanlar = new List<Alanlar>();

        internal string text = "Stok Kart Güncelle";

        internal Alanlar stokId = new Alanlar("StokId", "ID", false, "STOK", "bigint", 0, 0, "STOK", "", "Genel");
        internal Alanlar kod = new Alanlar("StokKodu", "KOD", true, "STOK", "nvarchar", 100, 0, "+", "+|null", "Genel");
        internal Alanlar ad = new Alanlar("StokAdı", "AD", true, "STOK", "nvarchar", 200, 0, "", "", "Genel");
        internal Alanlar stokGrup0 = new Alanlar("StokGrubu", "STOK_GRUP", true, "STOK", "bigint", 0, 0, "", "STOK_GRUP", "Genel");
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

        /// <summary>
        /// This template's import runs first, then the base class's AktarimBaslat with the same
        /// grid, text box and progress bar.
        /// </summary>
        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);

            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }

        private void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // TekrarlanamazListeGuncelle is called at the start of every run, before any
            // validation or row processing.
            TekrarlanamazListeGuncelle();

            HataSay = 0;


            // An unbound or empty grid counts as an error, so the loop below never runs on a
            // missing DataSource.
            if (GRD.DataSource == null || GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }


            Ondegerler.Add(stokGrup0);
            HaricAlanlar.Add(stokGrup1);
            HaricAlanlar.Add(stokGrup2);
            HaricAlanlar.Add(stokGrup3);

            // A mandatory field fails when it has no mapped column (Kolon is null) and no fixed
            // row, or the fixed row's third cell is null. The label "V.BirimÇarpan" is exempt from
            // this check.
            foreach (Alanlar al in AlanListesi)
            {
                if (al.Zorunlu)
                {
                    var SatirDegeri = al.SabitSatir;
                    if (al.Kolon == null && (SatirDegeri == null || SatirDegeri.Cells[2].Value == null) && al.Etiket != "V.BirimÇarpan")
                    {
                        HataSay++;
                        HataYaz("Mecburi Alan Boş Olamaz : " + al.Etiket, ref TXT);
                    }
                }
            }

            // Validation is all-or-nothing: with even one error no row is updated, which keeps a
            // bad mapping from partially applying.
            if (HataSay == 0)
            {
                var datatbl = (DataTable)GRD.DataSource;

                // Maximum is the row count plus one and Value rises by one before each row, so
                // with 10 rows the bar ends at 10 of 11 before being reset to 0 below.
                PBAR.Maximum = datatbl.Rows.Count + 1;
                PBAR.Minimum = 0;
                PBAR.Value = 0;

                StokMarka marka = new StokMarka();
                StokVergi vergi = new StokVergi();
                StokCinsi cins = new StokCinsi();
                StokOzelKod ozel = new StokOzelKod();

                // Loads the special-code data once before the loop rather than once per row.
                ozel.TumunuOku();


                foreach (DataRow satir in datatbl.Rows)
                {
                    PBAR.Value++;
                    // The stock code is the match key for the lookup that follows.
                    string kodd = DegerGetir(kod, satir, true);

                    // Rows whose stock code has no match get -1 and are logged and skipped, so this template
                    // only updates existing cards and never creates them. Single quotes are
                    // doubled to keep the code inside the N'' literal.
                    long StokId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK WHERE KOD=N'" + (kodd ?? "").Replace("'", "''") + "'", -1, ErpProgram.dbInfo);

                    if(StokId>-1)
                    {
                        // Returns -1 when no group can be resolved, which leaves STOK_GRUP out of
                        // the UPDATE.
                        long StokGrp = StokGrupKaydet(satir, ref TXT);

                        long StokMrk = -1;
                        string StokMrkAdi = DegerGetir(stokMarka, satir, true);
                        // An empty cell or the literal text "null" leaves the brand unchanged.
                        if (StokMrkAdi.Trim() != "" && StokMrkAdi != "null")
                        {
                            StokMrk = marka.StokMarkaEkle(StokMrkAdi);
                        }

                        long StokVrg = -1;
                        long vergiOrani;
                        // The tax cell must parse as a whole number; "18" gives StokVergiEkle("Kdv
                        // 18", 18, 18, 0, 0), while "18.5" or an empty cell fails to parse,
                        // becomes -1 and leaves STOK_VERGI unchanged.
                        if (!long.TryParse(DegerGetir(stokVergi, satir, true), out vergiOrani))
                        {
                            vergiOrani = -1;
                        }
                        if (vergiOrani > -1)
                        {
                            StokVrg = vergi.StokVergiEkle("Kdv " + vergiOrani, vergiOrani, vergiOrani, 0, 0);
                        }

                        long sCins = -1;
                        string CinsAdi = DegerGetir(stokCinsi, satir, true);
                        // Looks the kind up by name only; if no STOK_CINSI row matches, the -1
                        // default keeps STOK_CINSI out of the UPDATE.
                        sCins = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_CINSI WHERE AD='" + (CinsAdi ?? "").Replace("'", "''") + "'",-1, ErpProgram.dbInfo); 


                        string sADi = DegerGetir(ad, satir, true);
                        // These three use -1 as the default, so a missing value is skipped by the
                        // "> -1" tests below, while an explicit 0 is still written.
                        decimal sonAlis = DegerGetirDec(sonAlisFiyat, satir, -1);
                        decimal cPrim = DegerGetirDec(prim, satir, -1);
                        decimal cPuan = DegerGetirDec(puan, satir, -1);

                        long Ozk1;
                        // Special codes that do not parse become -1; since the tests below require
                        // a value above 0, a 0 in the sheet is also ignored.
                        if (!long.TryParse(DegerGetir(ozelkod1, satir), out Ozk1)) { Ozk1 = -1; }

                        long Ozk2;
                        if (!long.TryParse(DegerGetir(ozelkod2, satir), out Ozk2)) { Ozk2 = -1; }

                        long Ozk3;
                        if (!long.TryParse(DegerGetir(ozelkod3, satir), out Ozk3)) { Ozk3 = -1; }

                        long Ozk4;
                        if (!long.TryParse(DegerGetir(ozelkod4, satir), out Ozk4)) { Ozk4 = -1; }

                        long Ozk5;
                        if (!long.TryParse(DegerGetir(ozelkod5, satir), out Ozk5)) { Ozk5 = -1; }

                        long Ozk6;
                        if (!long.TryParse(DegerGetir(ozelkod6, satir), out Ozk6)) { Ozk6 = -1; }

                        long Ozk7;
                        if (!long.TryParse(DegerGetir(ozelkod7, satir), out Ozk7)) { Ozk7 = -1; }

                        long Ozk8;
                        if (!long.TryParse(DegerGetir(ozelkod8, satir), out Ozk8)) { Ozk8 = -1; }

                        long Ozk9;
                        if (!long.TryParse(DegerGetir(ozelkod9, satir), out Ozk9)) { Ozk9 = -1; }

                        // SIRA=SIRA is a no-op assignment that makes the SET list valid on its
                        // own, so every optional clause can start with a comma and the statement
                        // still runs when no field qualifies.
                        string query = "UPDATE STOK SET SIRA=SIRA";

                        if (StokGrp > -1) { query += ",STOK_GRUP=" + StokGrp; }
                        if (StokMrk > -1) { query += ",STOK_MARKA=" + StokMrk; }
                        if (StokVrg > -1) { query += ",STOK_VERGI=" + StokVrg; }
                        if (sCins > -1) { query += ",STOK_CINSI=" + sCins; }

                        // The name is written as an N'' literal with single quotes doubled; a
                        // blank or whitespace-only name keeps the current AD.
                        if (sADi.Trim() != "") { query += ",AD=N'" + sADi.Replace("'", "''") + "'"; }
                        if (sonAlis > -1) { query += ",SON_ALIS_FIYAT=" + DataLayer.RakamSQL(sonAlis); }
                        // The last purchase date is stamped with the server time only when a
                        // purchase price is written in the same statement.
                        if (sonAlis > -1) { query += ",SON_ALIS_TARIHI=GETDATE()"; }
                        if (cPrim > -1) { query += ",PRIM=" + DataLayer.RakamSQL(cPrim); }
                        if (cPuan > -1) { query += ",PUAN=" + DataLayer.RakamSQL(cPuan); }

                        if (Ozk1 > 0) { query += ",STOK_OZEL_KOD_1=" + Ozk1; }
                        if (Ozk2 > 0) { query += ",STOK_OZEL_KOD_2=" + Ozk2; }
                        if (Ozk3 > 0) { query += ",STOK_OZEL_KOD_3=" + Ozk3; }
                        if (Ozk4 > 0) { query += ",STOK_OZEL_KOD_4=" + Ozk4; }
                        if (Ozk5 > 0) { query += ",STOK_OZEL_KOD_5=" + Ozk5; }
                        if (Ozk6 > 0) { query += ",STOK_OZEL_KOD_6=" + Ozk6; }
                        if (Ozk7 > 0) { query += ",STOK_OZEL_KOD_7=" + Ozk7; }
                        if (Ozk8 > 0) { query += ",STOK_OZEL_KOD_8=" + Ozk8; }
                        if (Ozk9 > 0) { query += ",STOK_OZEL_KOD_9=" + Ozk9; }

                        // StokId is the ID found by the code lookup, so each UPDATE touches at
                        // most that one card.
                        query += " WHERE ID=" + StokId;

                        DataLayer.SQLCalistir(query, ErpProgram.dbInfo);
                    }
                    else
                        HataYaz(kodd + " kodlu stok bulunamadı", ref TXT);

                }
                PBAR.Value = 0;
            }


        }


        /// <summary>
        /// Resolves the stock group ID for one row. A fixed, editable StokGrubu row whose third
        /// cell parses as a number is returned as is. Otherwise the group names are walked top
        /// down, each level looked up under the previous level's ID. The walk stops at the first
        /// empty name or at an ID of 0 or less, and the last ID obtained is returned. A blank first
        /// level gives -1.
        /// </summary>
        public virtual long StokGrupKaydet(DataRow SATIR, ref TextBox TXT)
        {
            long StokGrupID = 0;

            if (stokGrup0.SabitSatir != null && !stokGrup0.SabitSatir.ReadOnly)
            {
                // ToString is called on the cell value without a null check, so the fixed row must
                // hold a value here; if parsing fails the method falls through to the name lookup.
                if (long.TryParse(stokGrup0.SabitSatir.Cells[2].Value.ToString(), out StokGrupID))
                    return StokGrupID;
            }


            StokGrup Grup = new StokGrup();

            string Grup1 = DegerGetir(stokGrup0, SATIR, true);
            string Grup2 = DegerGetir(stokGrup1, SATIR, true); 
            string Grup3 = DegerGetir(stokGrup2, SATIR, true);
            string Grup4 = DegerGetir(stokGrup3, SATIR, true);

            // Without a first-level name there is no parent to search under, so -1 is returned and
            // no group is assigned.
            if (Grup1 != "")
                StokGrupID = Grup.StokGrupId(Grup1);
            else
                StokGrupID = -1;

            // Example: names "A", "B" and blank resolve A, then B under A's ID, then stop at the
            // blank third level and return B's ID. If the lookup for B returns 0 or less, that
            // value is returned rather than A's ID, so the row gets no group.
            if (StokGrupID > 0 & Grup2 != "")
            {
                StokGrupID = Grup.StokGrupId(Grup2, StokGrupID);
                if (StokGrupID > 0 & Grup3 != "")
                {
                    StokGrupID = Grup.StokGrupId(Grup3, StokGrupID);
                    if (StokGrupID > 0 & Grup4 != "")
                    {
                        // Only reached when all four levels have names; the fourth-level result is
                        // returned by the final statement whatever its value.
                        StokGrupID = Grup.StokGrupId(Grup4, StokGrupID);
                    }
                    else
                    {
                        return StokGrupID;
                    }
                }
                else
                {
                    return StokGrupID;
                }

            }
            else
            {
                return StokGrupID;
            }
            
            return StokGrupID;
        }
    }
}
