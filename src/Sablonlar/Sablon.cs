/*
 * Holds an import template: target fields (Alanlar) mapped either to columns of an Excel grid or
 * to rows of a fixed-values grid, and turns each Excel DataRow into SQL INSERT statements.
 * KaydetTablo builds the column and value lists for one table and calls DegerGetir per field.
 * DegerGetir resolves each value from the mapped column, the fixed row, a lookup in a related
 * table (or a newly created row there), a sequence, or a default. RecId is the state they share:
 * KaydetTablo resets it and DegerGetir sets it when an ID comes from a sequence. Other members
 * save and load user mappings in VERI_IMPORT_AYARLARI, generate barcodes, and drop and later
 * recreate non-primary indexes, so IndexSil must run before IndexleriOlustur.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ErpImport.Sablonlar
{
    internal class Sablon
    {
        #region Özellikler
        /// <summary>
        /// Template name; also the SABLON key under which user settings are stored and looked up,
        /// and what ToString shows.
        /// </summary>
        private string sablonAdi;

        private string sablonSinif;

        private List<Alanlar> alanListesi = new List<Alanlar>();

        private List<Alanlar> parametreler = new List<Alanlar>();

        /// <summary>
        /// Row counter added to OSatirNo to build generated codes for fields whose AramaTablo is
        /// "+|null".
        /// </summary>
        private int satirNo;

        /// <summary>
        /// Main table; defaults to "STOK" until a template sets it.
        /// </summary>
        private string anaTablo = "STOK";

        /// <summary>
        /// Comma-separated table names whose non-primary indexes IndexSil drops; empty means
        /// IndexSil does nothing.
        /// </summary>
        private string ilgiliTablolar = "";

        /// <summary>
        /// ID of the row being inserted; KaydetTablo zeroes it, DegerGetir fills it from a
        /// sequence, and KaydetTablo returns it on success.
        /// </summary>
        private long RecId;

        private List<ToolStripMenuItem> ekMenu = new List<ToolStripMenuItem>();

        private ToolStripMenuItem eklenenMenu = new ToolStripMenuItem("Eklenen Alanlar");

        /// <summary>
        /// Creation scripts of indexes dropped by IndexSil, replayed by IndexleriOlustur.
        /// </summary>
        private List<string> silinenIndexler = new List<string>();

        public string SablonAdi
        {
            get => sablonAdi;
            set => sablonAdi = value;
        }

        public string SablonSinif
        {
            get => sablonSinif;
            set => sablonSinif = value;
        }

        public string AnaTablo
        {
            get => anaTablo;
            set => anaTablo = value;
        }

        internal List<Alanlar> AlanListesi
        {
            get => alanListesi;
            set => alanListesi = value;
        }

        internal List<Alanlar> Parametreler
        {
            get => parametreler;
            set => parametreler = value;
        }

        public int SatirNo
        {
            get => satirNo;
            set => satirNo = value;
        }

        public int OSatirNo { get; set; }

        public ToolStripMenuItem EklenenMenu
        {
            get => eklenenMenu;
            set => eklenenMenu = value;
        }

        public List<ToolStripMenuItem> EkMenu
        {
            get => ekMenu;
            set => ekMenu = value;
        }

        public string IlgiliTablolar
        {
            get => ilgiliTablolar;
            set => ilgiliTablolar = value;
        }

        #endregion Özellikler

        #region Fonksiyonlar

        /// <summary>
        /// Appends one line "[date : time] text" to the log box; existing text is kept.
        /// </summary>
        internal void HataYaz(string Hata, ref TextBox TXT)
        {
            TXT.Text += "[" + System.DateTime.Now.ToShortDateString() + " : " + System.DateTime.Now.ToShortTimeString() + "] " + Hata + System.Environment.NewLine;
        }

        /// <summary>
        /// Returns the first mapped column's value parsed as decimal, but only for decimal fields;
        /// no column, another type or unparsable text all give VDeger. The reset after a failed
        /// TryParse is needed because TryParse sets DONEN to 0.
        /// </summary>
        public decimal DegerGetirDec(Alanlar Alan, DataRow SATIR, decimal VDeger)
        {
            var DONEN = VDeger;

            DataGridViewColumn KOLON = null;
            if (Alan.Kolon.Count > 0)
                KOLON = Alan.Kolon[0];

            if (KOLON != null & Alan.AlanTipi == "decimal")
                if (decimal.TryParse(SATIR[KOLON.Name].ToString(), out DONEN) == false)
                    DONEN = VDeger;

            return DONEN;
        }

        /// <summary>
        /// Produces the SQL literal for one field of one row, trying stages in order: mapped
        /// column, fixed row, sequence ID, then default or null. Text comes back quoted, while
        /// dates come back bare and are quoted by KaydetTablo. Bit defaults come back as the marker
        /// [V], and an unresolved lookup returns text beginning "#Hata".
        /// </summary>
        public string DegerGetir(Alanlar Alan, DataRow SATIR)
        {
            var DONEN = string.Empty;
            DataGridViewColumn KOLON = null;
            if (Alan.Kolon.Count > 0)
                KOLON = Alan.Kolon[0];

            var SABIT = Alan.SabitSatir;
            var TABLOID = DataLayer.TabloIdBul(Alan);

            // Hidden non-ID fields start from Varsayilan. A non-empty start skips the fixed-row
            // and fallback stages below, though a column branch can still overwrite it.
            if (Alan.Gorunur == false & Alan.AlanAdi != "ID")
                DONEN = Alan.Varsayilan;


            // The else-if chain below hangs on the nvarchar test, so every type branch runs only
            // when a column is mapped.
            if (KOLON != null)
                if (Alan.AlanTipi == "nvarchar")
                    return "'" + NullSe(SATIR[KOLON.Name], "").Replace("'", "''") + "'";
                else if (Alan.AlanTipi == "bigint" & Alan.AlanAdi != "ID" & Alan.AramaTablo != "")
                {
                    if (TABLOID > 0)
                    {
                        // Aliases are normalised first (e.g. "tl" becomes "TRY", "ad." becomes
                        // "Adet"), then quotes are doubled for the WHERE clause.
                        string YENIDEGER = TirnakKacir(YerineDeger(SATIR[KOLON.Name].ToString()));
                        // The table queried is AlanAdi with SON_DOVIZ renamed to DOVIZ_AD and
                        // TEMSILCI to PERSONEL, matched on AD; -1 means no row.
                        var ACTABLOID = DataLayer.SQLInt64("SELECT ID FROM " + Alan.AlanAdi.Replace("SON_DOVIZ", "DOVIZ_AD").Replace("TEMSILCI", "PERSONEL") + " WHERE AD='" + YENIDEGER + "'", -1, ErpProgram.dbInfo);
                        // STOK_VERGI is looked up by AD again and, if still not found, by its
                        // KDV_PAREKENDE value.
                        if(Alan.AlanAdi == "STOK_VERGI")
                            ACTABLOID = DataLayer.SQLInt64("SELECT ID FROM " + Alan.AlanAdi + " WHERE AD='" + YENIDEGER + "'", -1, ErpProgram.dbInfo);
                        if(ACTABLOID==-1 && Alan.AlanAdi =="STOK_VERGI")
                            ACTABLOID = DataLayer.SQLInt64("SELECT ID FROM " + Alan.AlanAdi + " WHERE KDV_PAREKENDE='" + YENIDEGER + "'", -1, ErpProgram.dbInfo);
                        // A match returns its ID and an empty cell returns "0"; a non-empty
                        // unmatched value continues to creation only when YoksaEkle is set.
                        if (ACTABLOID > 0)
                            return ACTABLOID.ToString();
                        else if (SATIR[KOLON.Name].ToString() == "")
                            return "0";
                        // Each branch creates the missing row and returns its new ID. A result of
                        // -1 falls through, ending in the "#Hata" text, except for the
                        // special-code fields, which fall back to Varsayilan.
                        if (SATIR[KOLON.Name].ToString() != "" & Alan.YoksaEkle == true)
                        {
                            if (Alan.AlanAdi == "STOK_MARKA")
                            {
                                var SANLMARKA = new StokMarka();
                                var SSON = SANLMARKA.StokMarkaEkle(SATIR[KOLON.Name].ToString());
                                if (SSON > -1)
                                    return SSON.ToString();
                            }
                            if (Alan.AlanAdi == "STOK_GRUP")
                            {
                                var SANLGRUP = new StokGrup();
                                // Only the name comes from the cell; the remaining arguments are
                                // fixed values passed to StokGrupKaydet.
                                var SSON = SANLGRUP.StokGrupKaydet(SATIR[KOLON.Name].ToString(), 0, 0, 0, 0, 0, false, 0, 0, 0, null, 0, true, 0, 0, 0, 0, "", true, false, false, 0, "", "", false, false);
                                if (SSON > -1)
                                    return SSON.ToString();
                            }
                            if (Alan.AlanAdi == "STOK_RENK")
                            {
                                var SANLRENK = new StokRenk();
                                var SSON = SANLRENK.RenkEkle(SATIR[KOLON.Name].ToString(), "");
                                if (SSON > -1)
                                    return SSON.ToString();
                            }
                            if (Alan.AlanAdi == "STOK_BEDEN")
                            {
                                var SANLBEDEN = new StokBeden();
                                var SSON = SANLBEDEN.BedenEkle(SATIR[KOLON.Name].ToString());
                                if (SSON > -1)
                                    return SSON.ToString();
                            }
                            if (Alan.AlanAdi == "STOK_DROP")
                            {
                                var SANLDROP = new StokDrop();
                                var SSON = SANLDROP.DropEkle(SATIR[KOLON.Name].ToString());
                                if (SSON > -1)
                                    return SSON.ToString();
                            }
                            if (Alan.AlanAdi == "STOK_BIRIM")
                            {
                                var SANLBIRIM = new StokBirim();
                                // Only the unit name comes from the cell; the other arguments are
                                // fixed values passed to StokBirimEkle.
                                var SSON = SANLBIRIM.StokBirimEkle(SATIR[KOLON.Name].ToString(), 1, true, 0, 0, 0, false);
                                if (SSON > -1)
                                    return SSON.ToString();
                            }
                            if (Alan.AlanAdi.StartsWith("STOK_OZEL_KOD"))
                            {
                                var SANLSTOKOZEL = new StokOzelKod();
                                var SSON = SANLSTOKOZEL.StokOzelKodId(SATIR[KOLON.Name].ToString(), Alan.AramaTablo, true);
                                if (SSON > -1)
                                    return SSON.ToString();
                                return Alan.Varsayilan;
                            }
                            if (Alan.AlanAdi.StartsWith("CARI_OZEL_KOD"))
                            {
                                var SANLCARIOZEL = new CariOzelKod();
                                var SSON = SANLCARIOZEL.CariOzelKodId(SATIR[KOLON.Name].ToString(), Alan.AramaTablo, true);
                                if (SSON > -1)
                                    return SSON.ToString();
                                return Alan.Varsayilan;
                            }
                        }
                    }
                    // Reached when TABLOID is not positive, when creation is off or fails; the
                    // text ends with the cell's own content.
                    DONEN = "#Hata " + Alan.AlanTablo + "." + Alan.AlanAdi + " Değeri Bulunamadı. Satır No " + SATIR[KOLON.Name].ToString();
                }
                else if (Alan.AlanTipi == "decimal")
                {
                    decimal DEC;
                    // Parsing follows the current culture, and the format always gives seven
                    // decimals: 12,5 becomes "12,5000000", then "12.5000000" once the comma is
                    // replaced by the dot SQL expects.
                    if (decimal.TryParse(SATIR[KOLON.Name].ToString(), out DEC))
                        DONEN = DEC.ToString("#0.#000000").Replace(",", ".");
                    else
                        DONEN = Alan.Varsayilan;
                }
                else if (Alan.AlanTipi == "bit")
                {
                    var GELENDEGER = SATIR[KOLON.Name].ToString();
                    // ToUpper follows the current culture, so both dotted and dotless spellings
                    // are listed; the second test runs only if no true word matched.
                    if (GELENDEGER.ToUpper() == "E" | GELENDEGER.ToUpper() == "EVET" | GELENDEGER.ToUpper() == "1" | GELENDEGER.ToUpper() == "D" | GELENDEGER.ToUpper() == "DAHIL" | GELENDEGER.ToUpper() == "DAHİL" | GELENDEGER.ToUpper() == "DOĞRU" | GELENDEGER.ToUpper() == "T" | GELENDEGER.ToUpper() == "TRUE")
                        DONEN = "1";
                    if (DONEN == "" & (GELENDEGER.ToUpper() == "H" | GELENDEGER.ToUpper() == "HAYIR" | GELENDEGER.ToUpper() == "0" | GELENDEGER.ToUpper() == "HARIÇ" | GELENDEGER.ToUpper() == "HARİÇ" | GELENDEGER.ToUpper() == "YANLİŞ" | GELENDEGER.ToUpper() == "YANLIŞ" | GELENDEGER.ToUpper() == "F" | GELENDEGER.ToUpper() == "FALSE"))
                        DONEN = "0";
                    // Text that is neither a true word nor a false word leaves the [V] marker
                    // instead of a 0 or 1.
                    if (DONEN == "")
                        DONEN = "[V]";
                }
                else if (Alan.AlanTipi == "date")
                {
                    System.DateTime TARIH;
                    // Date branches return at once, skipping the fixed-row stage; an empty result
                    // becomes '' once KaydetTablo quotes it.
                    if (System.DateTime.TryParse(SATIR[KOLON.Name].ToString(), out TARIH))
                        return TARIH.ToString("yyyy-MM-dd");
                    else if (Alan.Varsayilan == "Bugün")
                        return System.DateTime.Now.ToString("yyyy-MM-dd");
                    else
                        return "";
                }
                else if (Alan.AlanTipi == "datetime")
                {
                    System.DateTime TARIH;
                    if (System.DateTime.TryParse(SATIR[KOLON.Name].ToString(), out TARIH))
                        return TARIH.ToString("yyyy-MM-dd HH:mm:ss");
                    else if (Alan.Varsayilan == "Bugün")
                        return System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    else
                        return "";
                }
                else if (Alan.AlanTipi == "int")
                    DONEN = int.TryParse(SATIR[KOLON.Name].ToString(), out int INT) ? INT.ToString() : Alan.Varsayilan;
                else
                    DONEN = Alan.Etiket + "[" + Alan.AlanAdi + "]";

            // Fixed-row stage: cell 2 of the fixed-values grid row holds the chosen value, used
            // only when nothing was found so far.
            if (DONEN == string.Empty & SABIT != null)
                if (Alan.AlanTipi == "nvarchar")
                {
                    DONEN = "'" + TirnakKacir(NullSe(SABIT.Cells[2].Value, "")) + "'";
                    // "+|null" generates a code from the table name and the padded row counter:
                    // AlanTablo STOK, OSatirNo 10, SatirNo 2 gives 'STOK-0000000012'.
                    if (Alan.AramaTablo == "+|null")
                        DONEN = "'" + Alan.AlanTablo + "-" + ((OSatirNo + SatirNo).ToString().PadLeft(10, '0')) + "'";
                }
                else if (Alan.AlanTipi == "bigint" & TABLOID > 0)
                {
                    // For lookup fields the combo's Value is already the ID; no selection means
                    // "0".
                    var COMBO = (DataGridViewComboBoxCell)SABIT.Cells[2];
                    if (COMBO.Value != null)
                        DONEN = COMBO.Value.ToString();
                    else
                        DONEN = "0";
                }
                else if (Alan.AlanTipi == "decimal" | Alan.AlanTipi == "int")
                {
                    var COMBO = (DataGridViewComboBoxCell)SABIT.Cells[2];
                    if (COMBO.Value != null && COMBO.Value.ToString() != "")
                        DONEN = COMBO.Value.ToString();
                    else
                        DONEN = "0";
                }
                else if (Alan.AlanTipi == "bit")
                {
                    var COMBO = (DataGridViewComboBoxCell)SABIT.Cells[2];
                    // The displayed text decides first: Varsayılan or nothing gives [V], Dahil
                    // gives 1, and Haric gives 0.
                    if (SABIT.Cells[2].EditedFormattedValue == null || SABIT.Cells[2].EditedFormattedValue.ToString() == "Varsayılan")
                        DONEN = "[V]";
                    else if (SABIT.Cells[2].EditedFormattedValue.ToString() == "Dahil")
                        DONEN = "1";
                    else if (SABIT.Cells[2].EditedFormattedValue.ToString() == "Haric")
                        DONEN = "0";
                    else if (Alan.Tablo != null && Alan.Tablo.Rows.Count > 1)
                    {
                        // Otherwise the combo's ID is found in Alan.Tablo. In a three-row table ID
                        // 2 means 0 and any other ID means 1; in other tables ID 0 means 1. With
                        // no matching row, Varsayilan must parse as a bool.
                        var SATIRLAR = Alan.Tablo.Select("ID=" + COMBO.Value.ToString());
                        if (SATIRLAR.Length > 0)
                            if (Alan.Tablo.Rows.Count == 3)
                            {
                                if (SATIRLAR[0]["ID"].ToString() == "2")
                                    DONEN = "0";
                                else
                                    DONEN = "1";
                            }
                            else if (SATIRLAR[0]["ID"].ToString() == "0")
                                DONEN = "1";
                            else
                                DONEN = "0";
                        else if (bool.Parse(Alan.Varsayilan))
                            DONEN = "1";
                        else
                            DONEN = "0";
                    }
                }
                else
                    DONEN = Alan.Etiket + "[" + Alan.AlanAdi + "]";
            // An unmapped bigint ID field takes the table's next sequence value; storing it in
            // RecId is what lets KaydetTablo return the new row's ID.
            if (DONEN == string.Empty & KOLON == null & SABIT == null & Alan.AlanAdi == "ID" & Alan.AlanTipi == "bigint")
            {
                var i = DataLayer.SQLSequences(Alan.AlanTablo, ErpProgram.dbInfo);
                if (i != -1)
                {
                    RecId = i;
                    DONEN = i.ToString();
                }
            }
            // Last fallback: required fields and decimals take Varsayilan, and other optional
            // fields become the SQL keyword null.
            if (DONEN == string.Empty & KOLON == null & SABIT == null)
            {
                if (Alan.AlanTipi == "decimal")
                    DONEN = Alan.Varsayilan;
                if (Alan.Zorunlu)
                    DONEN = Alan.Varsayilan;
                else if (Alan.AlanTipi != "decimal")
                    DONEN = "null";
            }
            return DONEN;
        }

        /// <summary>
        /// Returns the district ID for a row from ILILCE, where cities have USTID 0 and districts
        /// point to their city. The district name is tried first, then the city's first district
        /// ending in MERKEZ. If the city is not found, the district's fixed-row value is used, or
        /// else FIRMASABITLERI.ILILCE.
        /// </summary>
        public string IlceDegerGetir(Alanlar AlanSehir, Alanlar AlanIlce, DataRow SATIR)
        {
            var DONEN = string.Empty;
            var SEHIR = string.Empty;
            var ILCE = string.Empty;

            long SEHIRID = -1, ILCEID = -1;

            DataGridViewColumn KOLON = null;
            DataGridViewColumn IKOLON = null;
            if (AlanSehir.Kolon.Count > 0)
                KOLON = AlanSehir.Kolon[0];
            if (AlanIlce.Kolon.Count > 0)
                IKOLON = AlanIlce.Kolon[0];
            var SABIT = AlanSehir.SabitSatir;
            var ISABIT = AlanIlce.SabitSatir;
            if (KOLON != null)
                SEHIR = SATIR[KOLON.Name].ToString();
            if(IKOLON != null)
                ILCE = SATIR[IKOLON.Name].ToString();
            // City and district names are compared case-insensitively via UPPER on both sides.
            if (SEHIR != null && SEHIR!="")
                    SEHIRID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ILILCE WHERE UPPER(AD)=UPPER('" + TirnakKacir(SEHIR) + "') AND USTID=0", -1, ErpProgram.dbInfo);

            if (SEHIRID > -1)
            {
                if (ILCE != "") ILCEID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ILILCE WHERE UPPER(AD)=UPPER('" + TirnakKacir(ILCE) + "') AND USTID=" + SEHIRID.ToString(), -1, ErpProgram.dbInfo);

                if (ILCEID > -1)
                    DONEN = ILCEID.ToString();
                else
                {
                    // If no district ending in MERKEZ exists either, this yields "-1".
                    ILCEID = DataLayer.SQLInt64("SELECT TOP 1 ID FROM ILILCE WHERE UPPER(AD) LIKE '%MERKEZ' AND USTID=" + SEHIRID.ToString(), -1, ErpProgram.dbInfo);
                    DONEN = ILCEID.ToString();
                }
            }
            else if (ISABIT != null)
                DONEN = ((DataGridViewComboBoxCell)ISABIT.Cells[2]).Value.ToString();
            else
                DONEN = DataLayer.SQLInt64("SELECT TOP 1 ILILCE FROM FIRMASABITLERI", 0, ErpProgram.dbInfo).ToString();

            return DONEN;
        }

        /// <summary>
        /// Returns Yerine only for a real null; DBNull values pass through ToString and give an
        /// empty string.
        /// </summary>
        private string NullSe(object Metin, string Yerine)
        {
            if (Metin == null)
                return Yerine;
            else
                return Metin.ToString();
        }

        /// <summary>
        /// Doubles single quotes for SQL literals; null becomes an empty string.
        /// </summary>
        private string TirnakKacir(string Metin)
        {
            if (Metin == null)
                return "";
            else
                return Metin.Replace("'", "''");
        }

        /// <summary>
        /// Inserts one row into tabloAd from the template fields that belong to it. Both loops walk
        /// AlanListesi in the same order, so the Nth column lines up with the Nth value. Returns
        /// RecId on success and 0 on failure, after logging the SQL to TXT; RecId stays 0 unless an
        /// ID field drew a sequence value.
        /// </summary>
        internal long KaydetTablo(string tabloAd, DataRow SATIR, ref TextBox TXT, List<Alanlar> OnDegerAlanlar = null, List<Alanlar> HaricAlanlar = null)
        {
            RecId = 0;
            if (HaricAlanlar == null)
                HaricAlanlar = new List<Alanlar>();
            string SQL = string.Empty;
            string KOLON = string.Empty;
            string DEGER = string.Empty;
            foreach (var AL in AlanListesi)
                if (AL.AlanTablo == tabloAd & !HaricAlanlar.Contains(AL))
                    KOLON += Ayrac(KOLON) + AL.AlanAdi;
            foreach (var AL in AlanListesi)
                if (AL.AlanTablo == tabloAd)
                {
                    string ALDEGER = string.Empty;
                    // Fields in OnDegerAlanlar insert Varsayilan verbatim, so it must already be a
                    // valid SQL literal.
                    if (OnDegerAlanlar != null && OnDegerAlanlar.Contains(AL))
                        ALDEGER = AL.Varsayilan;
                    else if (HaricAlanlar.Contains(AL))
                        continue;
                    else if (!HaricAlanlar.Contains(AL))
                    {
                        if (AL != null)
                            ALDEGER = DegerGetir(AL, SATIR);
                        else
                            return 0;

                        // Dates arrive bare from DegerGetir; any quotes are stripped and the value
                        // is wrapped in one pair, while the null keyword stays unquoted.
                        if ((AL.AlanTipi.StartsWith("date")) && ALDEGER != "null")
                            ALDEGER = "'" + ALDEGER.TrimEnd('\'').TrimStart('\'') + "'";

                        // For unique fields a value already in TekrarListe makes the method return
                        // the existing row's ID without inserting. New values are recorded with
                        // the current RecId, which is the new ID only if the ID field came earlier
                        // in AlanListesi.
                        if (AL.Tekrarlanamaz)
                            if (AL.TekrarListe[DataLayer.TirnakTemizle(ALDEGER)] != null)
                                return DataLayer.SQLInt64("SELECT TOP 1 ID FROM " + AL.AlanTablo + " WHERE " + AL.AlanAdi + "=" + ALDEGER, 0, ErpProgram.dbInfo);
                            else
                                AL.TekrarListe.Add(DataLayer.TirnakTemizle(ALDEGER), RecId);
                    }

                    DEGER += Ayrac(DEGER) + ALDEGER;
                }
            SQL = "INSERT INTO " + tabloAd + " (" + KOLON + ") VALUES (" + DEGER + ")";
            if (DataLayer.SQLCalistir(SQL, ErpProgram.dbInfo) == true)
                return RecId;
            else
            {
                HataYaz(SQL, ref TXT);
                return 0;
            }
        }

        /// <summary>
        /// Gives a comma before every item except the first, so lists build up as "A,B,C".
        /// </summary>
        internal string Ayrac(string Metin)
        {
            if (Metin == "")
                return "";
            else
                return ",";
        }

        /// <summary>
        /// Matches on Etiket, not AlanAdi; returns the first match or null.
        /// </summary>
        internal Alanlar AlanBul(string AlanAdi)
        {
            var AlanList = alanListesi.Where(x => x.Etiket == AlanAdi).ToList();
            if (AlanList != null & AlanList.Count > 0)
                return AlanList[0];
            return null;
        }

        /// <summary>
        /// Refreshes TekrarListe of every unique field; these lists are what KaydetTablo checks for
        /// duplicates.
        /// </summary>
        public void TekrarlanamazListeGuncelle()
        {
            foreach (var Alan in alanListesi)
                if (Alan.Tekrarlanamaz)
                    Alan.TekrarListeGuncelle();
        }

        /// <summary>
        /// Maps currency and unit abbreviations case-insensitively; any other text is returned
        /// unchanged.
        /// </summary>
        public string YerineDeger(string Metin)
        {
            if (Metin.ToUpper() == "TL" | Metin.ToUpper() == "₺" | Metin.ToUpper() == "TRL")
                return "TRY";
            if (Metin.ToUpper() == "AD" | Metin.ToUpper() == "AD." | Metin.ToUpper() == "ADET")
                return "Adet";

            return Metin;
        }

        /// <summary>
        /// Returns the first field whose BagliAlan is UstAlan, or null.
        /// </summary>
        public Alanlar AltAlan(Alanlar UstAlan)
        {
            foreach (var Alan in alanListesi)
                if (Alan.BagliAlan == UstAlan)
                    return Alan;
            return null;
        }

        /// <summary>
        /// Resets every mapping to the unmapped state: column colours and headers go back to
        /// default, Tag is cleared and Alan.KolonTemizle runs. Fixed rows become editable, and
        /// menus of dependent fields (BagliAlan set) are disabled.
        /// </summary>
        public void KolonTemizle()
        {
            foreach (var Alan in alanListesi)
            {
                if (Alan.Kolon != null)
                {
                    foreach (DataGridViewColumn item in Alan.Kolon)
                    {
                        item.DefaultCellStyle.BackColor = System.Drawing.Color.White;
                        item.HeaderText = item.Name;
                        item.Tag = null;
                    }
                    Alan.KolonTemizle();
                }
                if (Alan.SabitSatir != null)
                {
                    Alan.SabitSatir.DefaultCellStyle.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                    Alan.SabitSatir.ReadOnly = false;
                }
                if (Alan.Menu != null)
                {
                    Alan.Menu.BackColor = System.Windows.Forms.Control.DefaultBackColor;
                    if (Alan.BagliAlan != null)
                        Alan.Menu.Enabled = false;
                    else
                        Alan.Menu.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Returns the raw text of the kolonNo-th mapped column, or "" when none is mapped; kolonNo
        /// must be below Kolon.Count.
        /// </summary>
        public string DegerGetir(Alanlar Alan, DataRow SATIR, bool Listeden, int kolonNo = 0)
        {
            string donen = "";
            if (Alan.Kolon.Count > 0)
                donen = SATIR[Alan.Kolon[kolonNo].Name].ToString();
            else
                donen = "";
            return donen;
        }

        public string YeniBarkodVer()
        {
            // Takes 13-character numeric barcodes starting with "99", reads their first 12 digits
            // as a number and adds 1 to the largest; with no such barcode ISNULL supplies
            // 999000000000 before the +1.
            var BARKOD = DataLayer.SQLDecimal("SELECT  CAST(ISNULL(MAX(CONVERT(bigint,SUBSTRING(BARKOD,1,12))),999000000000)+1 AS DECIMAL(18,0)) AS BARKOD FROM STOK_BARKOD   WHERE (ISNUMERIC(BARKOD)>0) AND  ({ fn LENGTH(BARKOD) } = 13) AND (SUBSTRING(BARKOD, 1, 2)='99')", 0, ErpProgram.dbInfo);
            // Zero is the query's failure value, so the same seed is used then.
            if (BARKOD == 0)
                BARKOD = 999000000000;
            var barkodMetin = BARKOD.ToString();
            // Gives 13 digits. For 999000000001 the weighted sum is 9+27+9+3 = 48, the check digit
            // is 50-48 = 2, and the result is "9990000000012".
            return barkodMetin + CheckDigit(barkodMetin);
        }

        public string CheckDigit(string data)
        {
            //calculates a EAN-13 Checksum and returns it as a string	
            double sum = -1;
            // A failed TryParse sets sum to 0, so non-numeric input returns "0".
            if (double.TryParse(data, out sum))//check if value is numeric
            {
                sum = 0;
                //calculate the checkdigit
                for (int i = 0; i < data.Length; ++i)
                {
                    int number = int.Parse(data.Substring(i, 1));

                    //depending on if i is odd or even the algorythm changes slightly...
                    if (i % 2 == 0)
                        sum += number;
                    else
                        sum += number * 3;
                }
                // Distance to the next multiple of ten: a sum of 45 gives 5, and a sum of 50 gives
                // 0.
                sum = System.Math.Ceiling(sum / 10) * 10 - sum;
            }
            return sum.ToString();
        }


        /// <summary>
        /// Virtual entry point for an import run; the base version only writes the completion line
        /// to the log.
        /// </summary>
        public virtual void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            HataYaz("AKTARIM TAMAMLANDI", ref TXT);
        }

        /// <summary>
        /// Deletes the named setting of this template; returns false when none exists or the delete
        /// fails.
        /// </summary>
        public bool KullaniciAyarSil(string ayarAdi)
        {
            var id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM VERI_IMPORT_AYARLARI WHERE AD='" + TirnakKacir(ayarAdi) + "' AND SABLON='" + TirnakKacir(this.sablonAdi) + "'", -1, ErpProgram.dbInfo);
            if (id != -1)
                if (DataLayer.SQLCalistir("DELETE FROM VERI_IMPORT_AYARLARI WHERE ID=" + id.ToString(), ErpProgram.dbInfo) == true)
                {
                    MessageBox.Show("Kullanıcı Ayarı Silindi");
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Saves one line per field as "Etiket|[col1][col2]|fixed value", using "--" for a missing
        /// mapping; e.g. a field mapped to column A without a fixed row gives "Stok Kodu|[A]|--".
        /// Updates the row found by name and template, or inserts it, and shows a message only when
        /// Mesaj is true.
        /// </summary>
        public virtual void KullaniciAyarKaydet(DataGridView GRDExcel, DataGridView GRDSabit, string ayaradi,bool Mesaj = true)
        {
            var AYARLAR = new System.Text.StringBuilder();
            foreach (var ALAN in AlanListesi)
            {
                string str = ALAN.Etiket + "|";
                if (ALAN.Kolon.Count > 0)
                {
                    string colName = "";
                    foreach (var item in ALAN.Kolon)
                        colName += "[" + item.Name + "]";
                    str += colName + "|";
                }
                else
                    str += "--|";
                if (ALAN.SabitSatir != null)
                    str += ALAN.SabitSatir.Cells[2].Value;
                else
                    str += "--";
                AYARLAR.Append(str).Append("\r\n"); // CRLF as on Windows: KullaniciAyarUygula splits on it
            }
      
            var id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM VERI_IMPORT_AYARLARI WHERE AD='" + TirnakKacir(ayaradi) + "' AND SABLON='" + TirnakKacir(this.sablonAdi) + "'", -1, ErpProgram.dbInfo);
            if (id == -1)
                if (DataLayer.SQLCalistir("INSERT INTO VERI_IMPORT_AYARLARI (SABLON,AD,AYARLAR,TARIH) VALUES ('" + TirnakKacir(this.sablonAdi) + "','" + TirnakKacir(ayaradi) + "','" + TirnakKacir(AYARLAR.ToString()) + "',GETDATE())", ErpProgram.dbInfo) == true)
                {
                    if (Mesaj)
                        MessageBox.Show("Ayar Kaydedildi..!");
                }
                else
                {
                    if (Mesaj)
                        MessageBox.Show("Ayar Kaydedilemedi");
                }
            else
            if (DataLayer.SQLCalistir("UPDATE VERI_IMPORT_AYARLARI SET AYARLAR='" + TirnakKacir(AYARLAR.ToString()) + "',TARIH=GETDATE() WHERE ID=" + id.ToString(), ErpProgram.dbInfo) == true)
            {
                if (Mesaj)
                    MessageBox.Show("Ayar Kaydedildi..!");
            }
            else
            {
                if (Mesaj)
                    MessageBox.Show("Ayar Kaydedilemedi");
            }
        }

        /// <summary>
        /// Empty schema with the same columns as a settings list, Sira auto-numbered from 1.
        /// </summary>
        private DataTable tbKullaniciAyar()
        {
            DataTable TABLO = new DataTable();
            DataColumn SIRANO = new DataColumn("Sira", System.Type.GetType("System.Int64"));
            DataColumn ALAN = new DataColumn("Alan", System.Type.GetType("System.String"));
            DataColumn EXCEL = new DataColumn("Excel", System.Type.GetType("System.String"));
            DataColumn SABIT = new DataColumn("Sabit", System.Type.GetType("System.String"));

            SIRANO.AutoIncrement = true;
            SIRANO.AutoIncrementSeed = 1;
            SIRANO.AutoIncrementStep = 1;

            TABLO.Columns.Add(SIRANO);
            TABLO.Columns.Add(ALAN);
            TABLO.Columns.Add(EXCEL);
            TABLO.Columns.Add(SABIT);
            return TABLO;
        }

        /// <summary>
        /// Loads all saved settings of this template; if TabloDoldur leaves the table null, the
        /// empty schema is returned instead.
        /// </summary>
        public DataTable kullaniciAyarListesi()
        {
            DataTable TABLO = new DataTable();
            DataLayer.TabloDoldur(ref TABLO, "SELECT * FROM VERI_IMPORT_AYARLARI WHERE SABLON='" + TirnakKacir(this.sablonAdi) + "'", ErpProgram.dbInfo);
            if (TABLO == null)
                TABLO = tbKullaniciAyar();
            return TABLO;
        }

        /// <summary>
        /// Same lookup as AlanBul: first field whose Etiket matches, or null.
        /// </summary>
        public Alanlar GetAlan(string alanAdi)
        {
            foreach (var AL in AlanListesi)
                if (AL.Etiket == alanAdi)
                    return AL;
            return null;
        }

        /// <summary>
        /// Ensures the text is wrapped in single quotes: "abc" becomes 'abc', "'abc" becomes 'abc',
        /// and blank text becomes ''. Only the ends are checked; inner quotes are left as they are.
        /// </summary>
        public string metinSQL(string metin)
        {
            if (metin.Trim().Equals("''"))
                return metin;
            if (metin.Trim().Equals(string.Empty))
                return "''";
            if (!metin.Trim().StartsWith("'"))
                metin = "'" + metin;

            if (!metin.Trim().EndsWith("'"))
                metin = metin + "'";
            return metin;
        }

        /// <summary>
        /// Blank or unparsable text gives the SQL keyword null; otherwise a quoted date, with the
        /// time included unless SaatYok is set.
        /// </summary>
        public string tarihSQL(string metin, bool SaatYok = false)
        {
            if (metin.Trim().Equals(string.Empty))
                return "null";
            System.DateTime TAR = System.DateTime.MinValue;
            if (System.DateTime.TryParse(metin, out TAR))
            {
                var str = "yyyy-MM-dd";
                if (SaatYok == false)
                    str = "yyyy-MM-dd HH:mm:ss";
                return "'" + TAR.ToString(str) + "'";
            }
            return "null";
        }

        /// <summary>
        /// For each non-primary index on the tables in ilgiliTablolar (e.g. "STOK,STOK_BARKOD"
        /// becomes IN ('STOK','STOK_BARKOD')), asks INDEX_SCRIPT_HAZIRLA for its creation script.
        /// An index is stored and dropped only when a script came back, so every dropped index can
        /// be rebuilt.
        /// </summary>
        public void IndexSil()
        {
            if (ilgiliTablolar != "")
            {
                silinenIndexler.Clear();
                var DT = new DataTable();
                DataLayer.TabloDoldur(ref DT, "SELECT I.name,t.name tableName FROM sys.indexes I inner join sys.tables t on t.object_id=I.object_id where t.name IN ('" + ilgiliTablolar.Replace(",", "','") + "') AND I.is_primary_key=0", ErpProgram.dbInfo);
                if (DT != null && DT.Rows.Count > 0)
                    foreach (DataRow ROW in DT.Rows)
                    {
                        var SQL = DataLayer.SQLString("EXEC INDEX_SCRIPT_HAZIRLA '" + ROW["name"].ToString() + "'", "", ErpProgram.dbInfo);
                        if(SQL!="")
                        {
                            silinenIndexler.Add(SQL);
                            DataLayer.SQLCalistir("DROP INDEX [" + ROW["name"].ToString() + "] ON [dbo].[" + ROW["tableName"].ToString() + "]", ErpProgram.dbInfo);
                        }
                    }
            }
        }

        /// <summary>
        /// Replays the saved scripts; the list is not cleared here, only at the next IndexSil.
        /// </summary>
        public void IndexleriOlustur()
        {
            if (silinenIndexler.Count > 0)
                foreach (string item in silinenIndexler)
                {
                    DataLayer.SQLCalistir(item, ErpProgram.dbInfo);
                }
        }

        public override string ToString()
        {
            return SablonAdi;
        }

        #endregion Fonksiyonlar
    }
}
