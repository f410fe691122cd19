/*
 * Defines table-field descriptors and save helpers for stock units, unit prices, withholding
 * entries and tax rates, plus an import template that reconciles customer balances from a grid.
 * Each descriptor class adds its Alanlar fields to AlanListe in its constructor and then adds that
 * list to GrupListe. The save helpers look up an existing row, take a new ID from
 * DataLayer.SQLSequences when they insert, build the SQL text by concatenation and run it through
 * DataLayer. The reconciliation template runs through AktarimBaslat into Aktar, which checks the
 * field mapping and then compares each row's stated balance with the booked one. For every nonzero
 * difference it writes one FINANS header and one FINANS_DETAY line.
 */
namespace ErpImport
{
    #region Sınıflar


    /// <summary>
    /// Describes one row of STOK_STOK_BIRIM, a unit attached to a stock item, together with its
    /// barcode and price child lists. StokStokBirimKaydet writes that row.
    /// </summary>
    internal class StokStokBirim : Alanlar
    {
        internal Alanlar stokStokBirimId = new Alanlar("StokBirimNo", "ID", true, "STOK_STOK_BIRIM", "bigint", 0, 0, "", "", "Genel");
        internal Alanlar stokId = new Alanlar("StokId", "STOK", true, "STOK_STOK_BIRIM", "bigint", 0, 0, "", "", "Genel");
        /// <summary>
        /// The unit is a nested descriptor rather than a plain column, and the constructor marks it
        /// with BirAdet.
        /// </summary>
        internal StokBirim stokBirim = new StokBirim();
        /// <summary>
        /// The multiplier's construction value is "1", while the other numeric fields here use "0".
        /// </summary>
        internal Alanlar carpan = new Alanlar("StokBirimCarpan", "CARPAN", true, "STOK_STOK_BIRIM", "decimal", 0, 0, "1", "", "Genel");
        internal Alanlar varsayilanBirim = new Alanlar("StokBirimVarsayılan", "VARSAYILAN", true, "STOK_STOK_BIRIM", "bit", 0, 0, "0", "", "Genel");
        internal Alanlar agirlik = new Alanlar("StokBirimAgirlik", "AGIRLIK", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "0", "", "Genel");
        internal Alanlar hacim = new Alanlar("StokBirimHacim", "HACIM", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "0", "", "Genel");
        internal Alanlar en = new Alanlar("StokBirimEn", "EN", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "0", "", "Genel");
        internal Alanlar boy = new Alanlar("StokBirimBoy", "BOY", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "0", "", "Genel");
        internal Alanlar yukseklik = new Alanlar("StokBirimYukseklik", "YUKSEKLIK", true, "STOK_STOK_BIRIM", "decimal", 18, 3, "0", "", "Genel");
        internal Alanlar varsayilanAmbalaj = new Alanlar("StokBirimVarsayilanAmbalaj", "VARSAYILAN_AMBALAJ", true, "STOK_STOK_BIRIM", "bit", 0, 0, "0", "", "Genel");
        /// <summary>
        /// Starts empty, and the constructor adds one default StokBarkod, so the group always
        /// carries one barcode entry.
        /// </summary>
        internal System.Collections.Generic.List<StokBarkod> barkodlar = new System.Collections.Generic.List<StokBarkod>();
        internal System.Collections.Generic.List<StokStokBirimFiyat> fiyatlar = new System.Collections.Generic.List<StokStokBirimFiyat>();

        public StokStokBirim(bool VarsayilanBirim = false)
        {
            // Replaces the "0" given at construction, so the caller decides whether this unit is
            // the item's default.
            if (VarsayilanBirim) varsayilanBirim.Varsayilan = "1";
            else varsayilanBirim.Varsayilan = "0";

            stokBirim.BirAdet = true;
            // One placeholder barcode and one placeholder price are added, so each list holds
            // exactly one element after construction.
            barkodlar.Add(new StokBarkod());
            fiyatlar.Add(new StokStokBirimFiyat());

            // The order of these Add calls is the order of the entries in AlanListe. It mixes
            // single fields, the nested unit and the two child lists.
            AlanListe.Add(stokStokBirimId);
            AlanListe.Add(stokId);
            AlanListe.Add(stokBirim);
            AlanListe.Add(carpan);
            AlanListe.Add(varsayilanBirim);
            AlanListe.Add(agirlik);
            AlanListe.Add(hacim);
            AlanListe.Add(en);
            AlanListe.Add(boy);
            AlanListe.Add(yukseklik);
            AlanListe.Add(varsayilanAmbalaj);
            AlanListe.Add(barkodlar);
            AlanListe.Add(fiyatlar);

            // The group is registered only after all of its fields are in AlanListe.
            GrupListe.Add(AlanListe);
        }
        /// <summary>
        /// Inserts a unit row for a stock/unit pair and returns its new ID. It returns 0 both when
        /// the pair already exists and when the insert fails, so callers cannot tell those two
        /// cases apart.
        /// </summary>
        public long StokStokBirimKaydet(long StokId, long StokBirimId, decimal Carpan = 1, bool Varsayilan = false, decimal Agirlik = 0, decimal Hacim = 0, decimal En = 0, decimal Boy = 0, decimal Yukseklik = 0, bool VarsayilanAmbalaj = false, long etiketBirim = 0, decimal etiketBolen = 0)
        {
            // SQLInt64 falls back to 0 when no row matches, so 0 here means the stock/unit pair is
            // not yet stored.
            if (DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM WHERE STOK=" + StokId + " AND STOK_BIRIM=" + StokBirimId, 0, ErpProgram.dbInfo) == 0)
            {
                string etiketBirimSQL = "";
                string etiketBolenSQL = "";

                // The sequence value is taken only after the existence check, so no ID is used up
                // for a pair that is already stored.
                long sayac = DataLayer.SQLSequences("STOK_STOK_BIRIM", ErpProgram.dbInfo);

                // An optional label unit or divisor of 0 is written as SQL NULL instead of the
                // number 0.
                if (etiketBirim == 0) etiketBirimSQL = "NULL"; else etiketBirimSQL = etiketBirim.ToString();
                // The format keeps six decimals, and the comma is swapped for a dot for comma
                // cultures. For example, 2.5 becomes "2,500000" and then "2.500000".
                if (etiketBolen == 0) etiketBolenSQL = "NULL"; else etiketBolenSQL = etiketBolen.ToString("#0.#00000").Replace(",", ".");

                // The invariant culture always writes a dot as the decimal separator, whatever the
                // machine's culture, so the decimals in the VALUES list stay valid SQL.
                System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
                string sorgu = "INSERT INTO STOK_STOK_BIRIM (ID,STOK,STOK_BIRIM,CARPAN,VARSAYILAN,AGIRLIK,HACIM,EN,BOY,YUKSEKLIK,VARSAYILAN_AMBALAJ,FK_ETIKET_BIRIM_ADI,FK_ETIKET_BOLENI) VALUES ";
                sorgu += "(" + sayac + "," + StokId + "," + StokBirimId + "," + Carpan.ToString(inv) + "," + DegerVer(Varsayilan) + "," + Agirlik.ToString(inv) + "," + Hacim.ToString(inv) + "," + En.ToString(inv) + "," + Boy.ToString(inv) + "," + Yukseklik.ToString(inv) + "," + DegerVer(VarsayilanAmbalaj) + "," + etiketBirimSQL + "," + etiketBolenSQL + ")";

                // The sequence ID is returned only when SQLCalistir reports success.
                if (DataLayer.SQLCalistir(sorgu, ErpProgram.dbInfo)) return sayac;

            }
            return 0;
        }
    }
    /// <summary>
    /// Describes one STOK_STOK_BIRIM_FIYAT row, the price of a stock unit under one price name and
    /// currency.
    /// </summary>
    internal class StokStokBirimFiyat : Alanlar
    {
        internal Alanlar stokStokBirimFiyatId = new Alanlar("StokFiyatId", "ID", true, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, " ", "", "Genel");
        internal Alanlar stokStokBirimId = new Alanlar("StokBirimId", "STOK_STOK_BIRIM", true, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, " ", "", "Genel");

        internal Alanlar dovizAd = new Alanlar("StokFiyatDoviz", "DOVIZ_AD", true, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, " ", "", "Genel");
        /// <summary>
        /// The price name is a nested descriptor, like the unit in StokStokBirim.
        /// </summary>
        internal StokFiyatAd stokFiyatAd = new StokFiyatAd();

        internal Alanlar fiyat = new Alanlar("StokFiyat", "FIYAT", true, "STOK_STOK_BIRIM_FIYAT", "decimal", 0, 0, " ", "", "Genel");
        internal Alanlar kdvDahilmi = new Alanlar("KdvDahil", "KDV_DAHILMI", true, "STOK_STOK_BIRIM_FIYAT", "bit", 0, 0, " ", "", "Genel");

        public StokStokBirimFiyat()
        {
            AlanListe.Add(stokStokBirimFiyatId);
            AlanListe.Add(stokStokBirimId);
            AlanListe.Add(dovizAd);
            AlanListe.Add(stokFiyatAd);
            AlanListe.Add(fiyat);
            AlanListe.Add(kdvDahilmi);
            GrupListe.Add(AlanListe);
        }
        /// <summary>
        /// Updates or inserts the price for a unit and price name, with the two flags choosing
        /// which of those is allowed. It returns the row ID on success and 0 otherwise. A failed
        /// update, or an existing row with VarsaGuncelle false, also returns 0 and never falls
        /// through to an insert.
        /// </summary>
        public long StokStokBirimFiyatKaydet(decimal Fiyat, string StokStokBirimId, string StokFiyatAdId = "", string DovizId = "", bool KdvDahil = true, bool VarsaGuncelle = true, bool YoksaEkle = true)
        {
            long key = 0;

            // An empty, "-1" or "0" price name means the company default is used instead. The
            // single | operators evaluate all three tests.
            if (StokFiyatAdId == "" | StokFiyatAdId == "-1" | StokFiyatAdId == "0")
            {
                // If FIRMASABITLERI has no row, this yields "-1". The lookup below then finds
                // nothing, and the insert still runs with price name -1.
                StokFiyatAdId = DataLayer.SQLInt64("SELECT TOP 1 STOK_FIYAT_AD_VARSAYILAN FROM FIRMASABITLERI", -1, ErpProgram.dbInfo).ToString();
            }

            string sorgu = string.Empty;
            // Calls the string overload, which returns -1 both when nothing matches and when
            // either ID is not numeric.
            key = StokStokBirimFiyatIdGetir(StokStokBirimId, StokFiyatAdId);

            // Any key of 0 or more counts as an existing row.
            if (key > -1 & VarsaGuncelle)
            {
                sorgu = "UPDATE STOK_STOK_BIRIM_FIYAT SET FIYAT=" + Fiyat.ToString("#0.#000000").Replace(",", ".") + ", KDV_DAHILMI=" + DegerVer(KdvDahil) + " WHERE ID=" + key;
                if (DataLayer.SQLCalistir(sorgu, ErpProgram.dbInfo)) return key;
            }
            // Reached only when no row was found. The insert needs a numeric DovizId, and with the
            // default empty string it returns 0.
            if (key == -1 & YoksaEkle)
            {
                long birimId, dovizId, fiyatAdId;
                // All three IDs must parse as long before anything is written, so they are
                // concatenated into the SQL as numbers.
                if (!long.TryParse(StokStokBirimId, out birimId) || !long.TryParse(DovizId, out dovizId) || !long.TryParse(StokFiyatAdId, out fiyatAdId)) return 0;
                // The sequence ID is drawn only after validation passes.
                key = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                sorgu = "INSERT INTO STOK_STOK_BIRIM_FIYAT (ID,STOK_STOK_BIRIM,DOVIZ_AD,STOK_FIYAT_AD,FIYAT,KDV_DAHILMI) VALUES (";
                sorgu += key + "," + birimId + "," + dovizId + "," + fiyatAdId + "," + Fiyat.ToString("#0.#000000").Replace(",", ".") + "," + DegerVer(KdvDahil) + ")";
                if (DataLayer.SQLCalistir(sorgu, ErpProgram.dbInfo)) return key;
            }
            return 0;
        }
        /// <summary>
        /// Returns the first matching price row ID, or -1 when none exists.
        /// </summary>
        public long StokStokBirimFiyatIdGetir(long StokStokBirimId, long StokFiyatAdId)
        {
            return DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_STOK_BIRIM_FIYAT WHERE STOK_STOK_BIRIM=" + StokStokBirimId + " AND STOK_FIYAT_AD=" + StokFiyatAdId, -1, ErpProgram.dbInfo);
        }
        /// <summary>
        /// Parses both text IDs and returns -1 if either one is not numeric. It does not query the
        /// database in that case.
        /// </summary>
        public long StokStokBirimFiyatIdGetir(string StokStokBirimId, string StokFiyatAdId)
        {
            long birimId, fiyatAdId;
            if (!long.TryParse(StokStokBirimId, out birimId) || !long.TryParse(StokFiyatAdId, out fiyatAdId)) return -1;
            return StokStokBirimFiyatIdGetir(birimId, fiyatAdId);
        }

    }


    /// <summary>
    /// Descriptor of STOK_TEVKIF_LESTE with four fields. KOD and ORAN are both declared as
    /// nvarchar(100).
    /// </summary>
    internal class StokTevkifListe : Alanlar
    {
        private Alanlar stokTevkifId = new Alanlar("StokTevkifNo", "ID", true, "STOK_TEVKIF_LESTE", "bigint", 0, 0, "", "", "Genel");
        private Alanlar stokTevkifAd = new Alanlar("StokTevkifAd", "AD", true, "STOK_TEVKIF_LESTE", "nvarchar", 300, 0, "", "", "Genel");
        private Alanlar kod = new Alanlar("StokTevkifKod", "KOD", true, "STOK_TEVKIF_LESTE", "nvarchar", 100, 0, "", "", "Genel");
        private Alanlar oran = new Alanlar("StokTevkifOran", "ORAN", true, "STOK_TEVKIF_LESTE", "nvarchar", 100, 0, "", "", "Genel");

        public StokTevkifListe()
        {
            AlanListe.Add(stokTevkifId);
            AlanListe.Add(stokTevkifAd);
            AlanListe.Add(kod);
            AlanListe.Add(oran);
            GrupListe.Add(AlanListe);
        }
    }
    /// <summary>
    /// Describes STOK_VERGI rows. StokVergiEkle finds a rate by name or creates it.
    /// </summary>
    internal class StokVergi : Alanlar
    {
        private Alanlar stokVergiId = new Alanlar("StokVergiId", "ID", true, "STOK_VERGI", "bigint", 0, 0, " ", "", "Genel");
        private Alanlar stokVergiAd = new Alanlar("StokVergiAdı", "AD", true, "STOK_VERGI", "nvarchar", 100, 0, " ", "", "Genel");
        private Alanlar kdvPerakende = new Alanlar("KdvOranıPerakende", "KDV_PAREKENDE", true, "STOK_VERGI", "decimal", 18, 2, " ", "", "Genel");
        private Alanlar kdvToptan = new Alanlar("KdvOranıToptan", "KDV_TOPTAN", true, "STOK_VERGI", "decimal", 18, 2, " ", "", "Genel");
        private Alanlar kasaDepartmanNo = new Alanlar("KasaDepartmanNo", "KASA_DEPARTMAN_NO", true, "STOK_VERGI", "int", 0, 0, " ", "", "Genel");
        private Alanlar stokKdvSira = new Alanlar("StokKdvSira", "STOK_KDV_SIRA", true, "STOK_VERGI", "int", 0, 0, " ", "", "Genel");
        public StokVergi()
        {
            AlanListe.Add(stokVergiId);
            AlanListe.Add(stokVergiAd);
            AlanListe.Add(kdvPerakende);
            AlanListe.Add(kdvToptan);
            AlanListe.Add(kasaDepartmanNo);
            AlanListe.Add(stokKdvSira);

            GrupListe.Add(AlanListe);
        }
        /// <summary>
        /// Returns the ID of the tax row with this name, inserting one if needed. It returns -1 if
        /// the insert fails.
        /// </summary>
        public long StokVergiEkle(string VergiAdi, long PerakendeKdv, long ToptanKdv, long DepartmanNo, long StokSiraNo)
        {
            // The name is trimmed and its single quotes are doubled, so "KDV'18 " is matched as
            // 'KDV''18'.
            long key = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE AD='" + (VergiAdi ?? "").Trim().Replace("'", "''") + "'", -1, ErpProgram.dbInfo);
            // An existing name is returned as is, and its stored rates are left unchanged.
            if (key > -1) return key;
            key = DataLayer.SQLSequences("STOK_VERGI", ErpProgram.dbInfo);
            string sorgu = "INSERT INTO STOK_VERGI (ID,AD,KDV_PAREKENDE,KDV_TOPTAN,KASA_DEPARTMAN_NO,STOK_KDV_SIRA) VALUES ";
            // STOK_KDV_SIRA is always written as 1. The other values are concatenated as long
            // integers, so the rates are whole numbers.
            sorgu += "(" + key + ",'" + VergiAdi.Trim().Replace("'", "''") + "'," + PerakendeKdv + "," + ToptanKdv + "," + DepartmanNo + ",1)";
            if (DataLayer.SQLCalistir(sorgu, ErpProgram.dbInfo)) return key;
            return -1;
        }
    }
    #endregion

    /// <summary>
    /// Import template that compares each customer's stated balance on a date with the booked
    /// balance, and posts the difference as a finance entry.
    /// </summary>
    internal class CariMutabakatAktarim : ErpImport.Sablonlar.Sablon
    {
        /// <summary>
        /// Counts only the problems found before the row loop. A nonzero count stops the whole
        /// import, while row-level errors are logged and do not add to it.
        /// </summary>
        private short HataSay = 0;
        /// <summary>
        /// Holds the header ID for the current row's entry. It is reset at the start of each run
        /// and after each successful detail insert.
        /// </summary>
        private long FinansId = 0;

        internal string text = "Cari Mutabakat Aktarımı";
        internal Alanlar cariKod = new Alanlar("CariKodu", "KOD", true, "CARI", "nvarchar", 150, 0, "", "CARI", "Genel");
        internal Alanlar bakiye = new Alanlar("Bakiye", "BAKIYE", true, "", "decimal", 18, 8, "0", "", "Genel");
        internal Alanlar tarih = new Alanlar("MutabakatTarihi", "TARIH", true, "FINANS_DETAY", "datetime", 0, 0, "", "", "Genel");
        internal Alanlar dovizAd = new Alanlar("DövizAd", "DOVIZ_AD", true, "FINANS_DETAY", "bigint", 0, 0, "1", "DOVIZ_AD", "Genel");
        /// <summary>
        /// Customer code, balance and date are mandatory fields that cannot be given a fixed value,
        /// while the currency defaults to "1".
        /// </summary>
        public CariMutabakatAktarim()
        {
            SablonAdi = "Cari Mutabakat Aktarımı";
            SablonSinif = "CARI";

            cariKod.SabitOlamaz = true;
            bakiye.SabitOlamaz = true;
            tarih.SabitOlamaz = true;

            AlanListesi.Add(cariKod);
            AlanListesi.Add(bakiye);
            AlanListesi.Add(tarih);
            AlanListesi.Add(dovizAd);
        }
        /// <summary>
        /// Checks the grid and mapping first, and then processes every row on its own. A bad row is
        /// logged and skipped without stopping the rows after it.
        /// </summary>
        private void Aktar(ref System.Windows.Forms.DataGridView GRD, ref System.Windows.Forms.TextBox TXT, ref System.Windows.Forms.ToolStripProgressBar PBAR)
        {
            FinansId = 0;
            SatirNo = 0;

            HataSay = 0;

            // An empty grid or missing data source adds an error, and the row loop is then
            // skipped.
            if (GRD.DataSource == null | GRD.Rows.Count == 0) { HataSay++; HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT); }

            foreach (Alanlar alan in AlanListesi)
            {
                if (alan.Zorunlu)
                {
                    System.Windows.Forms.DataGridViewRow satir = alan.SabitSatir;
                    // A mandatory field fails when it has no column and no fixed value in cell 2
                    // of its fixed row. The field labelled "V.BirimÇarpan" is exempt.
                    if (alan.Kolon == null & (satir == null || satir.Cells[2].Value == null) & alan.Etiket != "V.BirimÇarpan") { HataSay++; HataYaz("Mecburi Alan Boş Olamaz : " + alan.Etiket, ref TXT); }
                }
            }

            if (HataSay == 0)
            {
                // Rows are read from the bound DataTable, not from the grid cells.
                System.Data.DataTable tablo = (System.Data.DataTable)GRD.DataSource;
                // The maximum is the row count plus 1, so the bar never exceeds its range while
                // SatirNo runs from 1 to the row count.
                PBAR.Maximum = tablo.Rows.Count + 1; PBAR.Minimum = 0; PBAR.Value = 0;
                SatirNo = 0;

                foreach (System.Data.DataRow satir in tablo.Rows)
                {
                    SatirNo++;
                    PBAR.Value = SatirNo;

                    string Kod = DegerGetir(cariKod, satir); //Cari
                    string Tarih = DegerGetir(tarih, satir); //tarih
                    string Doviz = DegerGetir(dovizAd, satir); //döviz
                    decimal numBakiye = 0; string Bakiye = DegerGetir(bakiye, satir); //bakiye
                    // When the database decimal mark is a comma, dots become commas before
                    // TryParse, so "1250.75" is parsed as "1250,75".
                    if (DataLayer.Ondalik == ",") Bakiye = Bakiye.Replace(".", ",");
                    decimal Kur = 1;

                    long dovizId;
                    // The currency ID must be numeric, because it goes unquoted into both the rate
                    // query and the detail insert.
                    if (!long.TryParse(Doviz, out dovizId))
                    {
                        HataYaz("Döviz Değeri Numerik Değil ..! CariKod : " + Kod + ",  Döviz : " + Doviz, ref TXT);
                        continue;
                    }
                    // Quotes in the date text are doubled because it is placed inside quotes in
                    // the balance query and in VADE_TARIHI.
                    string tarihDegeri = (Tarih ?? "").Replace("'", "''");

                    // Only currency "1" keeps the rate at 1. Other currencies take the latest sell
                    // rate, or 1 when no rate is found.
                    if (Doviz != "1") Kur = DataLayer.SQLDecimal("SELECT TOP 1 SATIS FROM DOVIZ_KUR_SON WHERE DOVIZ_AD='" + dovizId + "'", 1, ErpProgram.dbInfo);
                    // The balance parse uses the current culture, which is why the separator was
                    // normalised above.
                    if (decimal.TryParse(Bakiye, out numBakiye))
                    {
                        long CariId = 0;
                        // An empty code or a bare pair of quotes is not looked up, which leaves
                        // CariId at 0 and logs that the customer was not found.
                        if (Kod != "" && Kod != "''")
                        {
                            CariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD=" + MetinDegeri(Kod), 0, ErpProgram.dbInfo);
                        }
                        if (CariId > 0)
                        {
                            // The booked balance adds debit lines and subtracts credit lines, up to
                            // the reconciliation date and only in the row's currency, in that
                            // currency's amounts, as the stated balance is.
                            decimal findekiBakiye = DataLayer.SQLDecimal("SELECT SUM(D.TUTAR*IIF(D.KART_ALACAKLI=" + CariId + ",-1,1)) FROM FINANS_DETAY D INNER JOIN FINANS F ON F.ID=D.FINANS WHERE (D.KART_BORCLU=" + CariId + " OR D.KART_ALACAKLI=" + CariId + ") AND F.TARIH<='" + tarihDegeri + "' AND D.DOVIZ_AD=" + dovizId, 0, ErpProgram.dbInfo);
                            // The sign chooses the side. A stated 1500 against a booked 1200 gives
                            // 300, posted with the customer as debtor, and a stated 1000 against
                            // 1250 gives -250, posted as credit.
                            decimal bakiyeFarki = numBakiye - findekiBakiye;
                            string borclu = "0";
                            string alacakli = "0";
                            // The customer ID goes on one side only, and the other side stays "0".
                            if (bakiyeFarki > 0) { borclu = CariId.ToString(); alacakli = "0"; }
                            if (bakiyeFarki < 0) { alacakli = CariId.ToString(); borclu = "0"; }

                            if (bakiyeFarki != 0)
                            {
                                // A new FINANS header is created for every adjusted row, and its
                                // date is the row's reconciliation date. A row without a readable
                                // date is logged and skipped.
                                System.DateTime mutabakatTarihi;
                                if (!System.DateTime.TryParse(Tarih, out mutabakatTarihi)) { HataYaz("Tarih Değeri Geçersiz ..! CariKod : " + Kod + ",  Tarih : " + Tarih, ref TXT); continue; }
                                // The header is created only after the date parses, so skipped
                                // rows leave no empty FINANS record. FinansIdBul returns 0 if its
                                // insert fails.
                                FinansId = FinansIdBul(mutabakatTarihi);

                                long sayac = DataLayer.SQLSequences("FINANS_DETAY", ErpProgram.dbInfo);
                                string sorgu = "INSERT INTO FINANS_DETAY (ID,FINANS,FINANS_ISLEM_TURU,DOVIZ_AD,KUR,KART_BORCLU,KART_ALACAKLI,TUTAR,SECIM,TAHSILID,FIS,VADE_TARIHI,FK_PERSONEL,ACIKLAMA,TAKSIT_SAYISI,ISLEM_TARIHI,YENIDEN_TAKSIT) VALUES (";
                                // Posts the absolute difference with seven decimals and the rate
                                // with six. The date text is reused as the due date, and
                                // ISLEM_TARIHI is the server time.
                                sorgu += sayac + "," + FinansId + ",84," + dovizId + "," + Kur.ToString("#0.#00000").Replace(",", ".") + "," + borclu + "," + alacakli + "," + System.Math.Abs(bakiyeFarki).ToString("#0.#000000").Replace(",", ".") + ",0,0,0,'" + tarihDegeri + "',0,'ERP Import Cari Mutabakat Aktarımı',0,GETDATE(),0)";
                                // On failure the DataLayer error message is logged and FinansId
                                // keeps the header ID. On success it is cleared.
                                if (!DataLayer.SQLCalistir(sorgu, ErpProgram.dbInfo))
                                {
                                    HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                                }
                                else FinansId = 0;
                            }
                            else
                            {
                                // A zero difference is logged as information, and nothing is
                                // written for that row.
                                HataYaz("Bakiyelerde Fark Bulunamadı.. Cari Kod = " + Kod, ref TXT);
                            }
                        }
                        else
                        {
                            HataYaz("Cari Bulunamadı. Kod : " + Kod, ref TXT);
                        }
                    }
                    else
                    {
                        HataYaz("Bakiye Değeri Numerik Değil ..! CariKod : " + Kod + ",  Bakiye : " + Bakiye, ref TXT);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the value as a quoted SQL literal with its inner quotes doubled, so "AB'C"
        /// becomes 'AB''C'.
        /// </summary>
        private static string MetinDegeri(string deger)
        {
            string icerik = deger ?? "";
            // A value already wrapped in quotes is unwrapped first. That way "'AB''C'" also gives
            // 'AB''C' instead of gaining extra quotes.
            if (icerik.Length >= 2 && icerik.StartsWith("'") && icerik.EndsWith("'")) icerik = icerik.Substring(1, icerik.Length - 2).Replace("''", "'");
            return "'" + icerik.Replace("'", "''") + "'";
        }
        /// <summary>
        /// Runs this template's import first and the base class's AktarimBaslat after it.
        /// </summary>
        public override void AktarimBaslat(ref System.Windows.Forms.DataGridView GRD, ref System.Windows.Forms.TextBox TXT, ref System.Windows.Forms.ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
        /// <summary>
        /// Creates a FINANS header dated with the server's current time. It takes the first
        /// LOKASYON, KASA_AD and PROJE IDs, or 0 when a table is empty, and returns the new ID or 0
        /// on failure.
        /// </summary>
        private long FinansIdBul()
        {
            long key = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long lokasyonId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0, ErpProgram.dbInfo);
            long kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0, ErpProgram.dbInfo);
            string projeId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0, ErpProgram.dbInfo).ToString();
            if (DataLayer.SQLCalistir("INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) VALUES (" + key + "," + projeId + "," + lokasyonId + "," + kasaId + ",'CA00000001',GETDATE(),GETDATE(),0,84,0)", ErpProgram.dbInfo)) return key;
            return 0;
        }
        /// <summary>
        /// Same as the overload above, except that TARIH is the given date instead of GETDATE().
        /// </summary>
        private long FinansIdBul(System.DateTime tarih)
        {
            long key = DataLayer.SQLSequences("FINANS", ErpProgram.dbInfo);
            long lokasyonId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM LOKASYON", 0, ErpProgram.dbInfo);
            long kasaId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM KASA_AD", 0, ErpProgram.dbInfo);
            string projeId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM PROJE", 0, ErpProgram.dbInfo).ToString();
            // The date is written as "yyyy-MM-dd HH:mm:ss" text, so a reconciliation date of 31
            // March at midnight is sent with its time set to 00:00:00.
            if (DataLayer.SQLCalistir("INSERT INTO FINANS (ID,PROJE,LOKASYON,KASA_AD,BELGENO,TARIH,ISLEM_TARIHI,FIS,BAGLI_FINANS,MOBIL_MI) VALUES (" + key + "," + projeId + "," + lokasyonId + "," + kasaId + ",'CA00000001','" + tarih.ToString("yyyy-MM-dd HH:mm:ss") + "',GETDATE(),0,84,0)", ErpProgram.dbInfo)) return key;
            return 0;
        }
    }
}
