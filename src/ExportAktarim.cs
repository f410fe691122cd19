/*
 * Builds Windows Forms filter inputs for an export, turns their values into SQL condition text,
 * and uses them in a stock quantity export that writes an XML file. Each exportFilterObje holds
 * one filter's settings. filtreOlustur, called directly or through GetPanel, fills a
 * TableLayoutPanel with a caption label and one or two input controls and keeps them in control1
 * and control2. GetWhere later casts and reads those controls, so it needs filtreOlustur to have
 * run first. exUniveraStokDurum declares nine filters, adds them to the inherited filtreler list
 * and sets the query text; after the base AktarimBaslat, each row of tbListe becomes one XML
 * element in exportFileName.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace ErpImport
{
    /// <summary>
    /// One filter: its settings, the panel that shows it, and the SQL fragment built from the value
    /// the user picks.
    /// </summary>
    internal class exportFilterObje
    {
        /// <summary>
        /// Container for the caption label and input controls; the parameterless constructor
        /// creates it, and otherwise filtreOlustur creates it on first use.
        /// </summary>
        public TableLayoutPanel PNL;
        /// <summary>
        /// Filtre Degerinin Olusacagi Nesne Özelliği
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// Filtre Açıklama Yazısı
        /// </summary>
        public string caption { get; set; }
        /// <summary>
        /// Filtre Nesne Tipi (TextBox Ise:string / DateTimePicker ise:Tarih)
        /// </summary>
        public filterObjeType objetype { get; set; }
        /// <summary>
        /// Filtre Hangi Tablu Metin Ile Kullanılacaksa Tablo Metnin Gönderilmesi
        /// </summary>
        public string table { get; set; }
        /// <summary>
        /// Tabloda Hangi Sütüna Uygulaırlacaksa Bilgisi
        /// </summary>
        public string column { get; set; }
        /// <summary>
        /// Combobox Veri Kaynağı Sorgu Metni
        /// </summary>
        public string listQuery { get; set; }

        /// <summary>
        /// Used as the starting value of date pickers when it parses as a date, and as the value
        /// GetWhere returns for list filters that have nothing selected.
        /// </summary>
        public string defaultValue { get; set; }

        /// <summary>
        /// Aralik makes filtreOlustur create a second input and GetWhere build a BETWEEN; the other
        /// values go through GetOperatorText.
        /// </summary>
        public Operator filtreOperator { get; set; }

        /// <summary>
        /// For Liste filters, picks a CheckedListBox that produces an IN list (true) or a
        /// single-choice ComboBox (false).
        /// </summary>
        public bool multiSelect { get; set; }

        /// <summary>
        /// Set by filtreOlustur to the main input control; GetWhere casts it to the type that
        /// matches objetype.
        /// </summary>
        public Control control1;
        /// <summary>
        /// Second input, created only for Aralik on Tarih, TarihSaat and Sayi filters; it stays
        /// null otherwise.
        /// </summary>
        public Control control2;

        /// <summary>
        /// Boş Parametre İle Nesne Açıldığında Yapılacak İşlemler
        /// </summary>
        public exportFilterObje()
        {
            // At this point name is still null, so the panel's Name is null as well.
            panelCreate();
        }

        /// <summary>
        /// Layout: one 120-pixel column for the caption, then two 50% columns that hold either one
        /// input spanning both or two inputs side by side for a range.
        /// </summary>
        private void panelCreate()
        {
            if (this.PNL == null)
            {
                this.PNL = new TableLayoutPanel();
            }
            // ColumnStyles.Add appends, so calling this again on an existing panel adds more style
            // entries rather than replacing the old ones.
            this.PNL.ColumnCount = 3;
            this.PNL.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.PNL.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.PNL.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.PNL.Location = new System.Drawing.Point(43, 160);
            this.PNL.Name = name;
            this.PNL.Padding = new System.Windows.Forms.Padding(2);
            // Only one row is used, even though three row styles are added below.
            this.PNL.RowCount = 1;
            this.PNL.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.PNL.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.PNL.RowStyles.Add(new RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.PNL.Size = new System.Drawing.Size(391, 31);
            this.PNL.TabIndex = 0;
        }

        /// <summary>
        /// Filtre Nesnesi Oluşturma
        /// </summary>
        /// <param name="Name">Ana Grid Tarafından Okunacak Değişkenin Tanımlanması</param>
        /// <param name="Caption">Filtre Açıklama Metni</param>
        /// <param name="ObjeType">Tarih, String Veya Sayı Seçilir</param>
        /// <param name="Table">Sql Sorgusunda Kullanılan Tablo Kısaltması</param>
        /// <param name="Column">Filtre Uygulanacak Veri Kaynağı (Sql Sorgusu)</param>
        /// <param name="ListQuery">Eğer ListBox ise Liste Değerlerinin Geldiği Sorgu Metni</param>
        public exportFilterObje(string Name, string Caption, filterObjeType ObjeType, string Table, string Column, string ListQuery, Operator FiltreOperator = Operator.Esit, Boolean MultiSelect = false)
        {

            this.name = Name;
            this.caption = Caption;
            this.objetype = ObjeType;
            this.table = Table;
            this.column = Column;
            this.listQuery = ListQuery;
            this.filtreOperator = FiltreOperator;
            this.multiSelect = MultiSelect;

        }
        /// <summary>
        /// Filtre Objelerini Parametrelerine Göre Nesneleri Oluşturur
        /// </summary>
        public void filtreOlustur()
        {
            // The parameter constructor does not create the panel, so it is made here on first
            // use.
            if (this.PNL == null)
            {
                panelCreate();
            }


            // Caption label in column 0, right-aligned and pushed down 4 pixels to line up with
            // the input next to it.
            System.Windows.Forms.Label label = new Label();
            label.AutoSize = true;
            label.Dock = System.Windows.Forms.DockStyle.Fill;
            label.Location = new System.Drawing.Point(5, 2);
            label.Name = "label1";
            label.Size = new System.Drawing.Size(114, 27);
            label.TabIndex = 0;
            label.Text = this.caption;
            label.TextAlign = System.Drawing.ContentAlignment.TopRight;
            label.Padding = new Padding(0, 4, 0, 0);

            //Bu Nesneler Operatör Aralık Seçilmişse Yan Yana İki Nesne Oluşturacak
            control1 = null;
            // Both controls are reset so that GetWhere never sees controls left over from an
            // earlier call; controls already in PNL are not removed.
            control2 = null;

            this.PNL.Controls.Add(label, 0, 0);

            // A single input spans columns 1 and 2; with Aralik each of the two inputs takes one
            // column, 1 and 2 respectively.
            int controlSpan = 2;
            if (filtreOperator == Operator.Aralik)
            {
                controlSpan = 1;
            }

            // The following ifs are independent, but objetype holds a single value, so at most one
            // branch builds controls.
            if (this.objetype == filterObjeType.Tarih)
            {
                System.Windows.Forms.DateTimePicker dtTarih1 = new System.Windows.Forms.DateTimePicker();
                dtTarih1.CustomFormat = "dd.MM.yyyy";
                dtTarih1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
                dtTarih1.Location = new System.Drawing.Point(125, 5);
                dtTarih1.Name = "dtTarih1";
                dtTarih1.Size = new System.Drawing.Size(128, 21);
                dtTarih1.TabIndex = 1;
                DateTime dt;
                // If defaultValue is null, empty or not a date, the picker starts at today; either
                // way the time part is dropped.
                if (!DateTime.TryParse(defaultValue, out dt))
                {
                    dt = DateTime.Now;
                }
                dtTarih1.Value = dt.Date;
                control1 = dtTarih1;
                this.PNL.Controls.Add(dtTarih1, 1, 0);
                this.PNL.SetColumnSpan(dtTarih1, controlSpan);

                if (filtreOperator == Operator.Aralik)
                {
                    System.Windows.Forms.DateTimePicker dtTarih2 = new System.Windows.Forms.DateTimePicker();
                    dtTarih2.CustomFormat = "dd.MM.yyyy";
                    dtTarih2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
                    dtTarih2.Location = new System.Drawing.Point(125, 5);
                    dtTarih2.Name = "dtTarih2";
                    dtTarih2.Size = new System.Drawing.Size(128, 21);
                    dtTarih2.TabIndex = 1;
                    // The default is parsed again, so both ends of the range start on the same
                    // day.
                    if (!DateTime.TryParse(defaultValue, out dt))
                    {
                        dt = DateTime.Now;
                        dt = dt.Date;
                    }
                    dtTarih2.Value = dt.Date;
                    control2 = dtTarih2;
                    this.PNL.Controls.Add(dtTarih2, 2, 0);
                    this.PNL.SetColumnSpan(dtTarih2, controlSpan);
                }
            }
            // Date and time picker: the start is set to midnight of the default day, even when
            // defaultValue includes a time.
            if (objetype == filterObjeType.TarihSaat)
            {
                System.Windows.Forms.DateTimePicker dtTarih1 = new System.Windows.Forms.DateTimePicker();
                dtTarih1.CustomFormat = "dd.MM.yyyy HH:mm";
                dtTarih1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
                dtTarih1.Location = new System.Drawing.Point(125, 5);
                dtTarih1.Name = "dtTarih1";
                dtTarih1.Size = new System.Drawing.Size(128, 21);
                dtTarih1.TabIndex = 1;
                DateTime dt;
                if (!DateTime.TryParse(defaultValue, out dt))
                {
                    dt = DateTime.Now;
                }
                dtTarih1.Value = dt.Date;
                control1 = dtTarih1;
                this.PNL.Controls.Add(dtTarih1, 1, 0);
                this.PNL.SetColumnSpan(dtTarih1, controlSpan);
                if (filtreOperator == Operator.Aralik)
                {
                    System.Windows.Forms.DateTimePicker dtTarih2 = new System.Windows.Forms.DateTimePicker();
                    dtTarih2.CustomFormat = "dd.MM.yyyy HH:mm";
                    dtTarih2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
                    dtTarih2.Location = new System.Drawing.Point(125, 5);
                    dtTarih2.Name = "dtTarih2";
                    dtTarih2.Size = new System.Drawing.Size(128, 21);
                    dtTarih2.TabIndex = 1;
                    if (!DateTime.TryParse(defaultValue, out dt))
                    {
                        dt = DateTime.Now;
                    }
                    // The end of the range is one second before the next midnight, so the default
                    // range covers the whole day, from 00:00 to 23:59:59.
                    dtTarih2.Value = dt.Date.AddDays(1).AddSeconds(-1);
                    control2 = dtTarih2;
                    this.PNL.Controls.Add(dtTarih2, 2, 0);
                    this.PNL.SetColumnSpan(dtTarih2, controlSpan);
                }
            }

            // Text filter: one box only; with Aralik it still spans a single column and no second
            // box is made.
            if (this.objetype == filterObjeType.Metin)
            {
                System.Windows.Forms.TextBox txMetin = new System.Windows.Forms.TextBox();
                txMetin.Dock = System.Windows.Forms.DockStyle.Fill;
                txMetin.Location = new System.Drawing.Point(125, 5);
                txMetin.Name = "txMetin";
                txMetin.Size = new System.Drawing.Size(261, 21);
                txMetin.TabIndex = 1;
                control1 = txMetin;
                this.PNL.Controls.Add(txMetin, 1, 0);
                this.PNL.SetColumnSpan(txMetin, controlSpan);

            }

            // Number filter: the same text box as Metin, plus a second box for Aralik; GetWhere
            // reads both boxes through Text.
            if (this.objetype == filterObjeType.Sayi)
            {
                System.Windows.Forms.TextBox txMetin = new System.Windows.Forms.TextBox();
                txMetin.Dock = System.Windows.Forms.DockStyle.Fill;
                txMetin.Location = new System.Drawing.Point(125, 5);
                txMetin.Name = "txMetin";
                txMetin.Size = new System.Drawing.Size(261, 21);
                txMetin.TabIndex = 1;
                control1 = txMetin;
                this.PNL.Controls.Add(txMetin, 1, 0);
                this.PNL.SetColumnSpan(txMetin, controlSpan);
                if (filtreOperator == Operator.Aralik)
                {
                    System.Windows.Forms.TextBox TxMetin2 = new System.Windows.Forms.TextBox();
                    TxMetin2.Dock = System.Windows.Forms.DockStyle.Fill;
                    TxMetin2.Location = new System.Drawing.Point(125, 5);
                    TxMetin2.Name = "TxMetin2";
                    TxMetin2.Size = new System.Drawing.Size(261, 21);
                    TxMetin2.TabIndex = 1;
                    control2 = TxMetin2;
                    this.PNL.Controls.Add(TxMetin2, 2, 0);
                    this.PNL.SetColumnSpan(TxMetin2, controlSpan);
                }
            }

            // Single-choice list as a DropDownList, so the user can only pick loaded values and
            // cannot type free text.
            if (this.objetype == filterObjeType.Liste && !multiSelect)
            {
                System.Windows.Forms.ComboBox cmbListe = new System.Windows.Forms.ComboBox();
                cmbListe.Dock = System.Windows.Forms.DockStyle.Fill;
                cmbListe.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                cmbListe.FormattingEnabled = true;
                cmbListe.Location = new System.Drawing.Point(125, 5);
                cmbListe.Name = "cmbListe";
                cmbListe.Size = new System.Drawing.Size(261, 21);
                cmbListe.TabIndex = 1;
                control1 = cmbListe;
                //Combobox İçeriği Dolduruluyor
                if (this.listQuery != "")
                {
                    DataTable tb = new DataTable();
                    // The list query runs against ErpProgram.dbInfo; its column 0 becomes the
                    // value and column 1 the displayed text.
                    DataLayer.TabloDoldur(ref tb, this.listQuery, ErpProgram.dbInfo);
                    if (tb != null && tb.Columns.Count > 0)
                    {
                        cmbListe.DataSource = tb;
                        cmbListe.DisplayMember = tb.Columns[1].ColumnName;
                        cmbListe.ValueMember = tb.Columns[0].ColumnName;

                    }

                }
                this.PNL.Controls.Add(cmbListe, 1, 0);
                // List controls always span both input columns, whatever the operator.
                this.PNL.SetColumnSpan(cmbListe, 2);

            }
            // Multi-choice list: a CheckedListBox filled from the same kind of query, with the
            // panel made 84 pixels tall to show several items.
            if (this.objetype == filterObjeType.Liste && multiSelect)
            {
                System.Windows.Forms.CheckedListBox cmbListe = new System.Windows.Forms.CheckedListBox();
                cmbListe.Dock = System.Windows.Forms.DockStyle.Fill;
                cmbListe.FormattingEnabled = true;
                cmbListe.Location = new System.Drawing.Point(125, 5);
                cmbListe.Name = "cmbListe";
                cmbListe.Size = new System.Drawing.Size(261, 84);
                cmbListe.TabIndex = 1;


                //Combobox İçeriği Dolduruluyor
                if (this.listQuery != "")
                {
                    DataTable tb = new DataTable();
                    DataLayer.TabloDoldur(ref tb, this.listQuery, ErpProgram.dbInfo);
                    if (tb != null && tb.Columns.Count > 0)
                    {
                        cmbListe.DataSource = tb;
                        cmbListe.DisplayMember = tb.Columns[1].ColumnName;
                        cmbListe.ValueMember = tb.Columns[0].ColumnName;

                    }

                }
                control1 = cmbListe;
                this.PNL.Controls.Add(cmbListe, 1, 0);
                this.PNL.SetColumnSpan(cmbListe, 2);
                this.PNL.Height = 84;

            }
        }

        /// <summary>
        /// Seçilen Operatöre Göre Where Cümlesi Döndürür
        /// </summary>
        /// <returns></returns>
        public string GetWhere()
        {
            // Returns an empty string when no case applies or when the inputs are empty, so
            // callers can append the result without checking.
            string mywhere = String.Empty;
            // Most fragments start with " AND " so they can follow an existing condition such as
            // "1=1".
            if (objetype == filterObjeType.TarihSaat && this.filtreOperator == Operator.Aralik)
            {
                DateTimePicker dtTarih1 = (DateTimePicker)control1;
                DateTimePicker dtTarih2 = (DateTimePicker)control2;
                // Example: table S, column TARIH, pickers at 00:00 and 23:59:59 give " AND S.TARIH
                // BETWEEN 'yyyy-MM-dd 00:00:00' AND 'yyyy-MM-dd 23:59:59'", with the chosen dates
                // in place of the pattern.
                mywhere = " AND " + table + "." + column + " BETWEEN '";
                mywhere += dtTarih1.Value.ToString("yyyy-MM-dd HH:mm:ss");
                mywhere += "' AND '" + dtTarih2.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                return mywhere;
            }
            if (objetype == filterObjeType.TarihSaat && this.filtreOperator != Operator.Aralik)
            {
                DateTimePicker dtTarih1 = (DateTimePicker)control1;
                // Single date-time compare: the picker value is written with seconds inside quotes
                // after the operator symbol.
                mywhere = " AND " + table + "." + column + GetOperatorText(this.filtreOperator) + "'" + dtTarih1.Value.ToString("yyyy-MM-dd HH:mm:ss") + "'";
                return mywhere;
            }

            if (objetype == filterObjeType.Tarih && this.filtreOperator == Operator.Aralik)
            {
                DateTimePicker dtTarih1 = (DateTimePicker)control1;
                DateTimePicker dtTarih2 = (DateTimePicker)control2;
                // Date-only range: the values are written as yyyy-MM-dd without a time, so how the
                // comparison treats times is left to the database.
                mywhere = " AND " + table + "." + column + " BETWEEN '";
                mywhere += dtTarih1.Value.ToString("yyyy-MM-dd");
                mywhere += "' AND '" + dtTarih2.Value.ToString("yyyy-MM-dd") + "'";
                return mywhere;
            }
            if (objetype == filterObjeType.Tarih && this.filtreOperator != Operator.Aralik)
            {
                DateTimePicker dtTarih1 = (DateTimePicker)control1;
                mywhere = " AND " + table + "." + column + GetOperatorText(this.filtreOperator) + "'" + dtTarih1.Value.ToString("yyyy-MM-dd") + "'";
                return mywhere;
            }
            // A range needs both boxes filled; if either box is blank, the empty string is
            // returned and no condition is added.
            if (objetype == filterObjeType.Sayi && this.filtreOperator == Operator.Aralik)
            {
                // The numbers are read and written again with a point, so no typed text reaches the SQL.
                if (control1.Text.Trim() != "" && control2.Text.Trim() != "")
                    mywhere = " AND " + table + "." + column + " BETWEEN " + DataLayer.RakamSQL(control1.Text) + " AND " + DataLayer.RakamSQL(control2.Text);
                return mywhere;
            }
            if (objetype == filterObjeType.Sayi && this.filtreOperator != Operator.Aralik)
            {
                // A blank box gives an empty string, so an unfilled number filter adds no
                // condition.
                if (control1.Text.Trim() != "")
                    mywhere = " AND " + table + "." + column + GetOperatorText(this.filtreOperator) + DataLayer.RakamSQL(control1.Text);
                return mywhere;
            }
            if (objetype == filterObjeType.Metin)
            {
                TextBox txMetin = (TextBox)control1;
                // Single quotes in the text are doubled inside the literal. The value is compared
                // as typed: for Icerir, GetOperatorText gives " Like " and no wildcards are added.
                mywhere = " AND " + table + "." + column + GetOperatorText(this.filtreOperator) + "'" + txMetin.Text.Replace("'", "''") + "'";
                return mywhere;
            }
            if (objetype == filterObjeType.Liste && multiSelect)
            {
                // Each checked item is a DataRowView from the list query, and its ID column is
                // used directly as the list value.
                CheckedListBox cmbListe = (CheckedListBox)control1;
                if (cmbListe.CheckedItems.Count > 0)
                {
                    // Example: table S, column STOK_GRUP, checked IDs 3 and 7 build " AND
                    // S.STOK_GRUP IN (3,7," and TrimEnd removes the last comma before ")" closes
                    // the list, giving " AND S.STOK_GRUP IN (3,7)".
                    mywhere = " AND " + table + "." + column + " IN (";
                    foreach (DataRowView SelectedRow in cmbListe.CheckedItems)
                    {
                        mywhere += SelectedRow["ID"].ToString() + ",";
                    }
                    return mywhere.TrimEnd(',') + ")";
                }
                else
                {
                    // With nothing checked, defaultValue is returned when it differs from an empty
                    // string; that includes null when it was never set. An empty defaultValue
                    // falls through to the final empty return.
                    if (this.defaultValue != "")
                        return this.defaultValue;
                }
            }
            // Envanter miktar kontrolcomboboxu
            if (objetype == filterObjeType.Liste && !multiSelect && this.listQuery.Contains("RPF_ENVANTER_DURUM"))
            {
                // Stock-status list, recognised by its query text: the chosen value selects a sign
                // test on column, and the result has no leading " AND ". StokDurum's table is
                // "having", and its column is the same SUM as in Sorgu.
                ComboBox cmbListe = (ComboBox)control1;
                if (cmbListe.SelectedItem != null)
                {
                    // SelectedValue is unboxed as int: 1 gives ">0", 2 "<0", 3 "=0", 4 "<>0"; any
                    // other value falls through to the final empty return.
                    if ((int)cmbListe.SelectedValue == 1)
                        return column + ">0";
                    else if ((int)cmbListe.SelectedValue == 2)
                        return column + "<0";
                    else if ((int)cmbListe.SelectedValue == 3)
                        return column + "=0";
                    else if ((int)cmbListe.SelectedValue == 4)
                        return column + "<>0";

                }
                else
                {
                    // With no item selected, defaultValue is returned as it is, even when it is
                    // null.
                    return this.defaultValue;
                }
            }

            return "";
        }
        /// <summary>
        /// Filtre Operatörüne Göre Where Cümlesi Dödndürür
        /// </summary>
        /// <param name="Opr"></param>
        /// <returns></returns>
        private string GetOperatorText(Operator Opr)
        {
            if (Opr == Operator.Buyuk)
                return ">";
            if (Opr == Operator.BuyukEsit)
                return ">=";
            if (Opr == Operator.Esit)
                return "=";
            if (Opr == Operator.EsitDegil)
                return "<>";
            if (Opr == Operator.Kucuk)
                return "<";
            if (Opr == Operator.KucukEsit)
                return "<=";
            return " Like ";
        }

        /// <summary>
        /// Builds the controls only when the panel does not yet exist. A panel made by the
        /// parameterless constructor is returned without running filtreOlustur, so it has no
        /// controls and control1 stays null.
        /// </summary>
        public TableLayoutPanel GetPanel()
        {
            if (PNL == null)
            {
                filtreOlustur();
            }
            return this.PNL;
        }
    }


    /// <summary>
    /// Stock quantity export: filters and query for the current stock per item, location and
    /// default unit, written as XML elements.
    /// </summary>
    class exUniveraStokDurum : export
    {
        /// <summary>
        /// List filters with multiple choice and Icerir; GetWhere turns each of them into an IN
        /// list over the given table alias and column.
        /// </summary>
        internal exportFilterObje StokGrup = new exportFilterObje("STOK_GRUP", "Stok Grup", filterObjeType.Liste, "S", "STOK_GRUP", @"SELECT ID,AD FROM STOK_GRUP WHERE ID>0", Operator.Icerir, true);
        /// <summary>
        /// Location filter: it matches on L.ID, the primary key of LOKASYON, not on a column of
        /// STOK.
        /// </summary>
        internal exportFilterObje Lokasyon = new exportFilterObje("LOKASYON", "Lokasyon", filterObjeType.Liste, "L", "ID", @"SELECT ID,AD FROM LOKASYON WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokMarka = new exportFilterObje("STOK_MARKA", "Marka", filterObjeType.Liste, "S", "STOK_MARKA", @"SELECT ID,AD FROM STOK_MARKA WHERE ID>0", Operator.Icerir, true);
        /// <summary>
        /// Single-choice status filter whose list query contains RPF_ENVANTER_DURUM, so GetWhere
        /// gives a sign test on the summed quantity rather than an IN list.
        /// </summary>
        internal exportFilterObje StokDurum = new exportFilterObje("STOK_DURUM", "Stok Durumu", filterObjeType.Liste, "having", "SUM(D.MIKTAR_GIRIS-D.MIKTAR_CIKIS)", @"SELECT * FROM RPF_ENVANTER_DURUM", Operator.Esit, false);
        internal exportFilterObje StokOzelKod1 = new exportFilterObje("STOK_OZEL_KOD_1", "Stok Özel Kod 1", filterObjeType.Liste, "S", "STOK_OZEL_KOD_1", @"SELECT ID,AD FROM STOK_OZEL_KOD_1 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod2 = new exportFilterObje("STOK_OZEL_KOD_2", "Stok Özel Kod 2", filterObjeType.Liste, "S", "STOK_OZEL_KOD_2", @"SELECT ID,AD FROM STOK_OZEL_KOD_2 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod3 = new exportFilterObje("STOK_OZEL_KOD_3", "Stok Özel Kod 3", filterObjeType.Liste, "S", "STOK_OZEL_KOD_3", @"SELECT ID,AD FROM STOK_OZEL_KOD_3 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod4 = new exportFilterObje("STOK_OZEL_KOD_4", "Stok Özel Kod 4", filterObjeType.Liste, "S", "STOK_OZEL_KOD_4", @"SELECT ID,AD FROM STOK_OZEL_KOD_4 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod5 = new exportFilterObje("STOK_OZEL_KOD_5", "Stok Özel Kod 5", filterObjeType.Liste, "S", "STOK_OZEL_KOD_5", @"SELECT ID,AD FROM STOK_OZEL_KOD_5 WHERE ID>0", Operator.Icerir, true);

        public exUniveraStokDurum()
        {
            // filtreler keeps the order of the Add calls: StokDurum is third, before StokMarka,
            // although it is declared after it.
            this.filtreler.Add(StokGrup);
            this.filtreler.Add(Lokasyon);
            this.filtreler.Add(StokDurum);
            this.filtreler.Add(StokMarka);
            this.filtreler.Add(StokOzelKod1);
            this.filtreler.Add(StokOzelKod2);
            this.filtreler.Add(StokOzelKod3);
            this.filtreler.Add(StokOzelKod4);
            this.filtreler.Add(StokOzelKod5);
            this.SabitDosyaAdi = true;
            this.name = "Stok Miktar Aktarımı (Univera Generic Format)";
            Sorgu = @"SELECT
S.KOD,L.AD LOKASYON,SB.AD STOK_BIRIM,SUM(D.MIKTAR_GIRIS-D.MIKTAR_CIKIS) MEVCUT
FROM FIS_DETAY D
INNER JOIN STOK S ON S.ID=D.STOK
INNER JOIN LOKASYON L ON L.ID=D.LOKASYON
INNER JOIN STOK_STOK_BIRIM SSB ON SSB.STOK=S.ID AND SSB.VARSAYILAN=1
INNER JOIN STOK_BIRIM SB ON SB.ID=SSB.STOK_BIRIM
WHERE D.FATRALANDIRILMIS_IRSALIYEMI=0 AND 1=1 /*SART*/
GROUP BY S.KOD,L.AD,SB.AD 
/*having*/";
        }


        public override void AktarimBaslat()
        {
            // tbListe is read only after the base call returns.
            base.AktarimBaslat();


            // A null or empty result produces no file; instead the message of DataLayer.HataMesaj
            // is shown.
            if (tbListe != null && tbListe.Rows.Count > 0)
            {
                DosyaOlustur(tbListe);
            }
            else
            {
                MessageBox.Show(DataLayer.HataMesaj.Message);
            }


        }

        private void DosyaOlustur(DataTable tbListe)
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration xmldecl;
            // The declaration names the Turkish ISO-8859-9 encoding, and XmlDocument.Save(string)
            // writes the file in the encoding that the declaration names.
            xmldecl = doc.CreateXmlDeclaration("1.0", "ISO-8859-9", null);
            // The document has no element yet, so root is null and InsertBefore adds the
            // declaration as the first node; the array element is appended after it.
            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmldecl, root);
            XmlElement arrayOfclsTCPStokSonDurumIntegrations = doc.CreateElement("ArrayOfclsTCPStokSonDurumIntegration");
            doc.AppendChild(arrayOfclsTCPStokSonDurumIntegrations);
            foreach (DataRow Row in tbListe.Rows)
            {
                XmlElement ClsTCPStokSonDurumIntegration = doc.CreateElement("clsTCPStokSonDurumIntegration");
                arrayOfclsTCPStokSonDurumIntegrations.AppendChild(ClsTCPStokSonDurumIntegration);

                // Each row gives eight child elements in a fixed order; DistKod and the two
                // reference codes are always empty, and LOKASYON fills both DepoTextKod and
                // DepoAd.
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "DistKod", String.Empty));
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "UrunTextKod", Row["KOD"].ToString()));
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "UrunReferansKod", String.Empty));
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "UrunBirim", Row["STOK_BIRIM"].ToString()));
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "DepoTextKod", Row["LOKASYON"].ToString()));
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "DepoAd", Row["LOKASYON"].ToString()));
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "DepoReferansKod", String.Empty));
                decimal MEVCUT;
                // Both the value's text and TryParse use the current culture; a DBNull value gives
                // an empty string, fails to parse and becomes 0.
                if (!Decimal.TryParse(Row["MEVCUT"].ToString(), out MEVCUT))
                {
                    MEVCUT = 0;
                }
                ClsTCPStokSonDurumIntegration.AppendChild(getCellXml(doc, "Miktar", DataLayer.RakamSQL(MEVCUT)));
            }
            // The file is overwritten at exportFileName; SabitDosyaAdi is set in the constructor.
            doc.Save(this.exportFileName);
            // Reached only when Save did not throw; it shows the path that was written.
            MessageBox.Show("Dosya Oluştu" + "\r\n" + this.exportFileName, "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

    }
}
