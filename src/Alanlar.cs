/*
 * Describes one importable database column: its name, table, SQL type, size, decimals, default and
 * lookup source, the grid columns mapped to it, and an optional cache of the values already
 * stored. The full constructor fills the fields and then builds a lookup DataTable, either from
 * the database or from a '|'-separated list. Creating an Alanlar therefore costs a query whenever
 * a single table name or a query is given as the source. Subclasses create several Alanlar as
 * fields, add them to AlanListe, and add find-or-create methods that build SQL text escaped with
 * SqlMetin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Collections;

namespace ErpImport
{
    class Alanlar
    {
        short alanSira, alanBoyu, ondalik;
        string alanAdi, alanTablo, etiket, varsayilan, grupAdi, aramaTablo;
        string alanTipi;
        private bool zorunlu, gorunur, birAdet, sabitOlamaz, yoksaEkle;
        private bool tekrarlanamaz;
        /// <summary>
        /// Cache of the column's existing values, filled only while Tekrarlanamaz is true or after
        /// TekrarListeGuncelle; StokBirim reads it as a value-to-lowest-ID map.
        /// </summary>
        private Hashtable tekrarListe;
        private ToolStripMenuItem menu;
        private DataGridViewRow sabitSatir;
        private CheckBox paramObje;
        /// <summary>
        /// Grid columns currently mapped to this field. Only the full constructor creates it, so it
        /// is null on objects made with the parameterless constructor.
        /// </summary>
        private readonly List<DataGridViewColumn> kolon;
        internal List<object> AlanListe = new List<object>();
        internal List<List<object>> GrupListe = new List<List<object>>();
        private DataTable tablo;
        private Alanlar bagliAlan;
        private bool decimalCevrimYok;

        public string AlanAdi { get => alanAdi; set => alanAdi = value; }
        public string AlanTipi { get => alanTipi; set => alanTipi = value; }
        public short AlanSira { get => alanSira; set => alanSira = value; }
        public string AlanTablo { get => alanTablo; set => alanTablo = value; }
        public bool Zorunlu { get => zorunlu; set => zorunlu = value; }
        public short AlanBoyu { get => alanBoyu; set => alanBoyu = value; }
        public string Etiket { get => etiket; set => etiket = value; }
        public string Varsayilan { get => varsayilan; set => varsayilan = value; }
        public short Ondalik { get => ondalik; set => ondalik = value; }
        public bool Gorunur { get => gorunur; set => gorunur = value; }
        public string GrupAdi { get => grupAdi; set => grupAdi = value; }
        public string AramaTablo { get => aramaTablo; set => aramaTablo = value; }
        public bool BirAdet { get => birAdet; set => birAdet = value; }
        public ToolStripMenuItem Menu { get => menu; set => menu = value; }
        public DataTable Tablo { get => tablo; set => tablo = value; }
        public bool SabitOlamaz { get => sabitOlamaz; set => sabitOlamaz = value; }
        public DataGridViewRow SabitSatir { get => sabitSatir; set => sabitSatir = value; }
        public bool YoksaEkle { get => yoksaEkle; set => yoksaEkle = value; }
        internal Alanlar BagliAlan { get => bagliAlan; set => bagliAlan = value; }
        public bool DecimalCevrimYok { get => decimalCevrimYok; set => decimalCevrimYok = value; }

        /// <summary>
        /// Setting true runs a query immediately, so AlanAdi and alanTablo must already be set. For
        /// AD in STOK_BIRIM it runs SELECT AD,MIN(ID) ID FROM STOK_BIRIM GROUP BY AD, giving one
        /// entry per distinct value with its lowest ID. Each true assignment reloads the cache, and
        /// false drops it.
        /// </summary>
        public bool Tekrarlanamaz
        {
            get
            {
                return tekrarlanamaz;
            }

            set
            {
                tekrarlanamaz = value;
                if (value)
                {
                    tekrarListe = new Hashtable();
                    DataLayer.HashDoldur(ref tekrarListe, "SELECT " + AlanAdi + ",MIN(ID) ID FROM " + alanTablo + " GROUP BY " + AlanAdi, ErpProgram.dbInfo);
                }
                else
                {
                    tekrarListe = null;
                }
            }
        }

        public Hashtable TekrarListe { get => tekrarListe; set => tekrarListe = value; }
        public List<DataGridViewColumn> Kolon { get => kolon; }
        public CheckBox ParamObje { get => paramObje; set => paramObje = value; }

        /// <summary>
        /// Fields are assigned before TabloDoldur because it reads aramaTablo, zorunlu, varsayilan
        /// and alanTipi. tekrarlanamaz is set through the field, so no cache query runs here. An
        /// empty Arama_Tablo builds a table only for bit columns.
        /// </summary>
        public Alanlar(string Etiket, string Alan_Adi, bool Zorunlu_Alan, string Alan_Tablo, string Alan_Tipi, short Alan_Boyu, short OndalikHane, string VarsayilanDeger,
                       string Arama_Tablo = "", string grup_Adi = "Genel")
        {
            alanAdi = Alan_Adi;
            alanTipi = Alan_Tipi;
            alanTablo = Alan_Tablo;
            alanBoyu = Alan_Boyu;
            zorunlu = Zorunlu_Alan;
            ondalik = OndalikHane;
            varsayilan = VarsayilanDeger;
            aramaTablo = Arama_Tablo;
            grupAdi = grup_Adi;
            gorunur = true;
            etiket = Etiket;
            sabitOlamaz = false;
            tekrarlanamaz = false;
            birAdet = true;
            TabloDoldur();
            kolon = new List<DataGridViewColumn>();
        }

        /// <summary>
        /// Sets only birAdet: no lookup table is built and kolon stays null, so the Kolon methods
        /// need the other constructor.
        /// </summary>
        public Alanlar()
        {
            birAdet = true;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. a'b becomes
        /// a''b; null stays null.
        /// </summary>
        internal static string SqlMetin(string deger) => deger?.Replace("'", "''");

        /// <summary>
        /// Builds a Table.Column label: STOK_BIRIM with CARPAN gives StokBirim.Carpan, while ID,
        /// KOD and AD keep their capitals, as in StokBirim.ID.
        /// </summary>
        private string EtiketGetir()
        {
            string P = string.Empty;
            if (AlanAdi == "ID" | AlanAdi == "KOD" | AlanAdi == "AD")
            {
                P = IlkHarfBuyuk(alanTablo) + "." + AlanAdi;
            }
            else
            {
                P = IlkHarfBuyuk(alanTablo) + "." + IlkHarfBuyuk(AlanAdi);
            }
            return P;
        }

        /// <summary>
        /// Capitalises the first letter of each '_'-separated part and lowercases the rest, then
        /// joins the parts without underscores, so STOK_OTV_LISTE becomes StokOtvListe. One-letter
        /// parts are uppercased.
        /// </summary>
        private string IlkHarfBuyuk(string metin)
        {
            if (metin.Length == 0) { return ""; }
            if (metin.Length == 1) { return metin.ToUpper(); }
            string hepsi = string.Empty;
            string[] Kelimeler = metin.Split('_');
            foreach (string item in Kelimeler)
            {
                if (item.Length == 1)
                {
                    hepsi += item.ToUpper();
                }
                else
                {
                    hepsi += item.Substring(0, 1).ToUpper() + item.Substring(1, item.Length - 1).ToLower();
                }
            }
            return hepsi;
        }

        /// <summary>
        /// Builds the choice table for this field. A non-empty source without '|' goes through
        /// KomutGetir and is run. An nvarchar field with a '|' list gets one row per entry, and a
        /// bit field gets two or three labelled rows. Any other case leaves tablo unchanged.
        /// </summary>
        public void TabloDoldur()
        {
            // Null becomes empty so Split has a string. An empty source splits into one element
            // and falls to the else branch.
            if (aramaTablo == null) aramaTablo = "";
            string[] Dizi = aramaTablo.Split('|');
            if (aramaTablo != null && aramaTablo != "" && Dizi.Length == 1)
            {
                string Komut = KomutGetir();
                if (Komut != "")
                {
                    tablo = new DataTable();
                    DataLayer.TabloDoldur(ref tablo, Komut, ErpProgram.dbInfo);
                    if (tablo != null)
                    {
                        // Optional fields get a ' Seçiniz' row with ID 0. Sorting by ID puts it
                        // ahead of database rows with positive IDs, and the sorted copy replaces
                        // tablo.
                        if (!zorunlu)
                        {
                            DataRow br = tablo.NewRow();
                            br[0] = 0;
                            br[1] = " Seçiniz";
                            tablo.Rows.Add(br);
                            DataView dv = tablo.DefaultView;
                            dv.Sort = "ID ASC";
                            tablo = dv.ToTable();
                        }
                        // A "Varsayılan" default adds ID -1, which sorts before the 0 row, giving
                        // Varsayılan, then Seçiniz, then the rows read.
                        if (varsayilan == "Varsayılan")
                        {
                            DataRow br = tablo.NewRow();
                            br[0] = -1;
                            br[1] = "Varsayılan";
                            tablo.Rows.Add(br);
                            DataView dv = tablo.DefaultView;
                            dv.Sort = "ID ASC";
                            tablo = dv.ToTable();
                        }
                    }
                }
            }
            else
            {
                if (alanTipi == "nvarchar" & Dizi.Length > 1)
                {
                    tablo = new DataTable();
                    tablo.Columns.Add("ID", Type.GetType("System.Int64"));
                    tablo.Columns.Add("AD", Type.GetType("System.String"));
                    // A "+" default puts an "Otomatik Üretilecek" row first. Every row here has ID
                    // 0, so only the AD text tells the choices apart. For "A|null|B" with default
                    // "B", only A is added.
                    if (varsayilan == "+")
                    {
                        DataRow br = tablo.NewRow();
                        br["ID"] = 0;
                        br["AD"] = "Otomatik Üretilecek";
                        tablo.Rows.Add(br);
                    }
                    foreach (string s in Dizi)
                    {
                        if (s != varsayilan & s != "null")
                        {
                            DataRow br = tablo.NewRow();
                            br["ID"] = 0;
                            br["AD"] = s;
                            tablo.Rows.Add(br);
                        }
                    }
                }
                else if (alanTipi == "bit")
                {
                    tablo = new DataTable();
                    tablo.Columns.Add("ID", Type.GetType("System.Int64"));
                    tablo.Columns.Add("AD", Type.GetType("System.String"));
                    // An empty source gives Hayır=0 and Evet=1. "X|Y" maps X to 0 and Y to 1, and
                    // a third label gets 2. Four or more labels leave a table with columns but no
                    // rows.
                    string[] Secimlik = AramaTablo.Split('|');
                    if (AramaTablo == "")
                    {
                        DataRow br = tablo.NewRow();
                        br["ID"] = 0;
                        br["AD"] = "Hayır";
                        tablo.Rows.Add(br);
                        DataRow br2 = tablo.NewRow();
                        br2["ID"] = 1;
                        br2["AD"] = "Evet";
                        tablo.Rows.Add(br2);
                    }
                    else if (Secimlik.Length == 2)
                    {
                        DataRow br = tablo.NewRow();
                        br["ID"] = 0;
                        br["AD"] = Secimlik[0];
                        tablo.Rows.Add(br);
                        DataRow br2 = tablo.NewRow();
                        br2["ID"] = 1;
                        br2["AD"] = Secimlik[1];
                        tablo.Rows.Add(br2);
                    }
                    else if (Secimlik.Length == 3)
                    {
                        DataRow br = tablo.NewRow();
                        br["ID"] = 0;
                        br["AD"] = Secimlik[0];
                        tablo.Rows.Add(br);
                        DataRow br2 = tablo.NewRow();
                        br2["ID"] = 1;
                        br2["AD"] = Secimlik[1];
                        tablo.Rows.Add(br2);
                        DataRow br3 = tablo.NewRow();
                        br3["ID"] = 2;
                        br3["AD"] = Secimlik[2];
                        tablo.Rows.Add(br3);
                    }
                }
            }
        }

        /// <summary>
        /// Text containing SELECT and FROM with more than three space-separated words, or EXEC with
        /// more than one, is run as written. A single word is taken as a table name, so STOK_MARKA
        /// gives SELECT ID, AD FROM STOK_MARKA WHERE AD&lt;&gt;''. "null", empty text and anything
        /// else return "", which TabloDoldur skips.
        /// </summary>
        private string KomutGetir()
        {
            if (aramaTablo == "null" | aramaTablo == "") return "";
            bool SelectW = AramaTablo.ToUpper().Contains("SELECT");
            bool FromV = AramaTablo.ToUpper().Contains("FROM");
            bool ExecV = aramaTablo.ToUpper().Contains("EXEC");
            string[] Cumle = AramaTablo.Split(' ');
            if (SelectW & FromV & Cumle.Length > 3)
            {
                return aramaTablo;
            }
            if (ExecV & Cumle.Length > 1)
            {
                return aramaTablo;
            }
            if (Cumle.Length == 1)
            {
                return "SELECT ID, AD FROM " + aramaTablo + " WHERE AD<>''";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Turns a bool into the 1 or 0 written into bit columns of the insert statements.
        /// </summary>
        public string DegerVer(bool Bl) => ((Bl) ? "1" : "0");

        /// <summary>
        /// Reloads the cache with the same query as Tekrarlanamaz, reusing the existing Hashtable
        /// if there is one; Tekrarlanamaz itself is not changed.
        /// </summary>
        public void TekrarListeGuncelle()
        {
            if (tekrarListe == null)
            {
                tekrarListe = new Hashtable();
            }
            else
            {
                tekrarListe.Clear();
            }
            DataLayer.HashDoldur(ref tekrarListe, "SELECT " + AlanAdi + ",MIN(ID) ID FROM " + alanTablo + " GROUP BY " + AlanAdi, ErpProgram.dbInfo);
        }

        /// <summary>
        /// Repeated columns are ignored. When birAdet is true only the first column is kept and
        /// later ones are dropped silently. Otherwise every column is added and menu, which must be
        /// set, shows the count, e.g. Etiket[ 2 ].
        /// </summary>
        public void KolonEkle(DataGridViewColumn kol)
        {
            if (kolon.Contains(kol))
            {
                return;
            }
            if (!birAdet)
            {
                kolon.Add(kol);
                menu.Text = etiket + "[ " + kolon.Count.ToString() + " ]";
            }
            else
            {
                if (kolon.Count == 0)
                {
                    kolon.Add(kol);
                }
            }
        }

        /// <summary>
        /// Removing a column that is not in the list changes nothing, but the menu count is still
        /// refreshed when several columns are allowed.
        /// </summary>
        public void KolonCikar(DataGridViewColumn kol)
        {
            kolon.Remove(kol);
            if (!BirAdet)
            {
                menu.Text = etiket + "[ " + kolon.Count.ToString() + " ]";
            }
        }

        public void KolonTemizle()
        {
            kolon.Clear();
            if (!BirAdet)
            {
                menu.Text = etiket + "[ " + kolon.Count.ToString() + " ]";
            }
        }
    }
}
