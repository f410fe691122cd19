/*
 * Exports purchase invoices (rows with F.FIS_TURU=1) into an XML file with a PURCHASE_INVOICES
 * root, one INVOICE element per invoice and one TRANSACTION per detail line. The constructor
 * registers the filter objects and the SQL text. After the base AktarimBaslat call, the rows in
 * tbListe go to DosyaOlustur. DosyaOlustur walks them in query order and groups consecutive rows
 * with the same FIS value into one invoice. For each invoice it calls LogoBaslik once for the
 * header, LogoHareket for every row, and LogoBelgeSonu once to close it.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
namespace ErpImport
{
    /// <summary>
    /// Purchase-invoice exporter built on the shared export base, which supplies filtreler, Sorgu,
    /// tbListe and exportFileName.
    /// </summary>
    class exLogoFisAlis : export
    {
        public exLogoFisAlis()
        {
            name = "Alış Fatura Aktarımı (Logo Format)";
            // The filter fields below are set by their initializers before this constructor body
            // runs, so none of them is null when it is added here.
            filtreler.Add(Tarih);
            filtreler.Add(CariKart);
            filtreler.Add(CariGrup);
            filtreler.Add(CariOzelKod1);
            filtreler.Add(CariOzelKod2);
            filtreler.Add(CariOzelKod3);
            filtreler.Add(CariOzelKod4);
            filtreler.Add(CariOzelKod5);
            filtreler.Add(StokGrup);
            filtreler.Add(StokMarka);
            // The windowed SUMs partitioned by D.FIS repeat each invoice's totals on every one of
            // its detail rows, so the header and footer code can read them from any row. Example
            // with FIYAT 10, KUR 1, MIKTAR_FIS 5, ISKONTO_HESAP 10, OTV_ORAN 0, KDV_TOPTAN 18 and
            // no TOPLAM_TEVKIF: net 45, KDV_MATRAH 45, KDV_TUTAR 8.1, FIS_GENEL_TOPLAM 53.1. The
            // ORDER BY keeps all rows of one invoice next to each other, and DosyaOlustur's
            // grouping depends on that.
            this.Sorgu = @"SELECT 
D.FIS,F.BELGENO,F.DOVIZ_KUR,F.FIS_TARIHI,F.VADE
,SUM((D.FIYAT*D.KUR)*D.MIKTAR_FIS) OVER (PARTITION BY D.FIS) FIS_TUTAR
,SUM(((D.FIYAT*D.KUR)*D.MIKTAR_FIS)/100*DBO.fn_ISKONTO_HESAP(D.ISKONTO)) OVER (PARTITION BY D.FIS) FIS_SATIR_ISKONTO_TUTAR
,SUM((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-DBO.fn_ISKONTO_HESAP(D.ISKONTO))/100))/100*dbo.fn_ISKONTO_HESAP(F.FIS_ISKONTO_ORAN)) OVER (PARTITION BY D.FIS) FIS_ISKONTO_TUTAR
,SUM(((D.FIYAT*D.KUR)*D.MIKTAR_FIS)/100*D.ISKONTO_HESAP) OVER (PARTITION BY D.FIS) FIS_TOPLAM_ISKONTO_TUTAR
,SUM(((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100)) OVER (PARTITION BY D.FIS) FIS_NET_TUTAR
,SUM(D.TOPLAM_OTV) OVER (PARTITION BY D.FIS) FIS_OTV_TUTAR
,SUM((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100))*((100+D.OTV_ORAN)/100)) OVER (PARTITION BY D.FIS) FIS_KDV_MATRAH
,SUM(((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100))*((100+D.OTV_ORAN)/100))/100*D.KDV_TOPTAN) OVER (PARTITION BY D.FIS) FIS_KDV_TUTAR
,SUM(D.TOPLAM_TEVKIF) OVER (PARTITION BY D.FIS) FIS_TEVKIF
,SUM(((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100))*((100+D.OTV_ORAN)/100))*((100+D.KDV_TOPTAN)/100)) OVER (PARTITION BY D.FIS) -SUM(D.TOPLAM_TEVKIF) OVER (PARTITION BY D.FIS) FIS_GENEL_TOPLAM
,C.KOD
,FOK1.AD FIS_OZEL_KOD_1
,D.ID
,D.STOK
,S.KOD STOK_KODU
,S.AD STOK_ADI
,SB.AD STOK_BIRIM
,D.MIKTAR_FIS
,D.FIYAT
,D.TUTAR
,D.CARPAN
,D.KDV_TOPTAN
,(((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100))*((100+D.OTV_ORAN)/100))/100*D.KDV_TOPTAN) KDV_TUTAR
,((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100))*((100+D.OTV_ORAN)/100)) KDV_MATRAH
,COALESCE(P.PERSONEL_NO,0) PERSONEL_NO
FROM FIS_DETAY D
INNER JOIN FIS F ON F.ID=D.FIS
INNER JOIN CARI C ON C.ID=F.CARI
INNER JOIN STOK S ON S.ID=D.STOK
LEFT JOIN STOK_BIRIM SB ON SB.ID=D.STOK_BIRIM
LEFT JOIN FIS_OZEL_KOD_1 FOK1 ON FOK1.ID=F.FIS_OZEL_KOD_1
LEFT JOIN CARI_PERSONEL P ON P.ID=F.CARI_PERSONEL
WHERE F.FIS_TURU=1 /*SART*/
Order By F.FIS_TARIHI,F.ID,D.ID
";
        }
        /// <summary>
        /// The table alias and column passed to each filter ("F", "C", "S") must match an alias
        /// used in the query above. Tarih is a date range on F.FIS_TARIHI.
        /// </summary>
        internal exportFilterObje Tarih = new exportFilterObje("FIS_TARIHI", "Tarih Aralığı", filterObjeType.TarihSaat, "F", "FIS_TARIHI", "", Operator.Aralik, false);
        /// <summary>
        /// List filters take their choices from the given lookup query. This one filters on the
        /// invoice's CARI column, not on the joined CARI table.
        /// </summary>
        internal exportFilterObje CariKart = new exportFilterObje("CARI", "Cari Kart", filterObjeType.Liste, "F", "CARI", "SELECT ID,AD,KOD FROM CARI WHERE ID>0", Operator.Icerir, true);
        /// <summary>
        /// This one and the four CARI_OZEL_KOD filters after it apply to the joined customer table,
        /// under alias C.
        /// </summary>
        internal exportFilterObje CariGrup = new exportFilterObje("CARI_GRUP", "Cari Grup", filterObjeType.Liste, "C", "CARI_GRUP", "SELECT ID,AD FROM CARI_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod1 = new exportFilterObje("CARI_OZEL_KOD_1", "Cari Özel Kod 1", filterObjeType.Liste, "C", "CARI_OZEL_KOD_1", "SELECT ID,AD FROM CARI_OZEL_KOD_1 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod2 = new exportFilterObje("CARI_OZEL_KOD_2", "Cari Özel Kod 2", filterObjeType.Liste, "C", "CARI_OZEL_KOD_2", "SELECT ID,AD FROM CARI_OZEL_KOD_2 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod3 = new exportFilterObje("CARI_OZEL_KOD_3", "Cari Özel Kod 3", filterObjeType.Liste, "C", "CARI_OZEL_KOD_3", "SELECT ID,AD FROM CARI_OZEL_KOD_3 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod4 = new exportFilterObje("CARI_OZEL_KOD_4", "Cari Özel Kod 4", filterObjeType.Liste, "C", "CARI_OZEL_KOD_4", "SELECT ID,AD FROM CARI_OZEL_KOD_4 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod5 = new exportFilterObje("CARI_OZEL_KOD_5", "Cari Özel Kod 5", filterObjeType.Liste, "C", "CARI_OZEL_KOD_5", "SELECT ID,AD FROM CARI_OZEL_KOD_5 WHERE ID>0", Operator.Icerir, true);
        /// <summary>
        /// The stock filters apply to alias S, so they select invoice lines, not whole invoices. An
        /// invoice can be exported with only some of its lines.
        /// </summary>
        internal exportFilterObje StokGrup = new exportFilterObje("STOK_GRUP", "Stok Grup", filterObjeType.Liste, "S", "STOK_GRUP", "SELECT ID,AD FROM STOK_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokMarka = new exportFilterObje("STOK_MARKA", "Stok Marka", filterObjeType.Liste, "S", "STOK_MARKA", "SELECT ID,AD FROM STOK_MARKA WHERE ID>0", Operator.Icerir, true);


        /// <summary>
        /// Builds the whole document in memory and saves it once at the end. Only the caller's
        /// row-count check keeps the final LogoBelgeSonu call from getting a null row.
        /// </summary>
        private void DosyaOlustur(DataTable tbListe)
        {

            XmlDocument xDOC = new XmlDocument();
            // The declared ISO-8859-9 encoding is also the encoding XmlDocument.Save uses when it
            // writes the file.
            XmlDeclaration xmldecl = xDOC.CreateXmlDeclaration("1.0", "ISO-8859-9", null);
            XmlElement root = xDOC.DocumentElement;
            // The document is still empty here, so root is null, and InsertBefore with a null
            // reference node simply appends the declaration as the first node.
            xDOC.InsertBefore(xmldecl, root);
            var PURCHASE_INVOICES = xDOC.CreateElement("PURCHASE_INVOICES");
            xDOC.AppendChild(PURCHASE_INVOICES);

            // FisNo holds the FIS of the invoice being built. oRW holds that invoice's first row,
            // which LogoBelgeSonu later reads for VADE and FIS_GENEL_TOPLAM. Those are per-invoice
            // values, so the first row is enough.
            String FisNo = String.Empty;
            DataRow oRW = null;
            XmlElement elmFis = null;
            XmlElement TRANSACTIONS = null;

            foreach (DataRow RW in tbListe.Rows)
            {

                String Fis = RW["FIS"].ToString();

                if (Fis != FisNo)
                {
                    // On the very first row no invoice is open yet, so there is nothing to close.
                    if (!FisNo.Equals(string.Empty) && oRW != null)
                    {
                        LogoBelgeSonu(xDOC, oRW, elmFis);

                    }

                    // Each new invoice carries DBOP="INS" and gets a fresh TRANSACTIONS container.
                    elmFis = xDOC.CreateElement("INVOICE");
                    TRANSACTIONS = xDOC.CreateElement("TRANSACTIONS");
                    XmlAttribute att = xDOC.CreateAttribute("DBOP");
                    att.Value = "INS";
                    elmFis.Attributes.Append(att);

                    PURCHASE_INVOICES.AppendChild(elmFis);
                    // The header fields are appended before TRANSACTIONS, and the footer fields
                    // are appended after it when the invoice closes. The result is header, then
                    // lines, then payment block, even though lines are added later.
                    LogoBaslik(xDOC, elmFis, RW);
                    FisNo = Fis;
                    oRW = RW;

                    elmFis.AppendChild(TRANSACTIONS);
                }

                // Runs for every row, including the first row of each invoice, so every detail row
                // becomes exactly one TRANSACTION.
                LogoHareket(xDOC, TRANSACTIONS, RW);

            }
            // The loop only closes an invoice when the next one starts, so the last invoice is
            // closed here.
            LogoBelgeSonu(xDOC, oRW, elmFis);


            xDOC.Save(exportFileName);
            MessageBox.Show("Dosya Oluştu\r\n" + exportFileName, "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);

        }

        /// <summary>
        /// Appends one PAYMENT that carries the whole invoice total, due on VADE, followed by fixed
        /// closing fields of the invoice. oRW is the invoice's first row.
        /// </summary>
        private void LogoBelgeSonu(XmlDocument xDOC, DataRow oRW, XmlElement elmIrs)
        {
            var PAYMENT_LIST = xDOC.CreateElement("PAYMENT_LIST");
            elmIrs.AppendChild(PAYMENT_LIST);

            var PAYMENT = xDOC.CreateElement("PAYMENT");
            PAYMENT_LIST.AppendChild(PAYMENT);

            DateTime dtVade;
            // A null VADE becomes an empty string and fails to parse, so the payment date falls
            // back to today.
            if (!DateTime.TryParse(oRW["VADE"].ToString(), out dtVade)) dtVade = DateTime.Now.Date;

            PAYMENT.AppendChild(getCellXml(xDOC, "DATE", dtVade.Date.ToString("dd.MM.yyyy")));
            PAYMENT.AppendChild(getCellXml(xDOC, "MODULENR", "4"));
            PAYMENT.AppendChild(getCellXml(xDOC, "SIGN", "1"));
            PAYMENT.AppendChild(getCellXml(xDOC, "TR_CODE", "1"));
            decimal FisToplam;
            // If the total can't be parsed, 0 is written as TOTAL.
            if (!decimal.TryParse(oRW["FIS_GENEL_TOPLAM"].ToString(), out FisToplam)) FisToplam = 0;
            PAYMENT.AppendChild(getCellXml(xDOC, "TOTAL", DataLayer.RakamSQL(FisToplam)));
            PAYMENT.AppendChild(getCellXml(xDOC, "REPORTRATE", "1"));
            PAYMENT.AppendChild(getCellXml(xDOC, "DATA_REFERENCE", "1"));
            PAYMENT.AppendChild(getCellXml(xDOC, "DISCOUNT_DUEDATE", dtVade.Date.ToString("dd.MM.yyyy")));
            PAYMENT.AppendChild(getCellXml(xDOC, "PAY_NO", "1"));

            var DISCTRLIST = xDOC.CreateElement("DISCTRLIST");
            PAYMENT.AppendChild(DISCTRLIST);

            // DISCTRDELLIST sits inside PAYMENT, after the empty DISCTRLIST element.
            PAYMENT.AppendChild(getCellXml(xDOC, "DISCTRDELLIST", "0"));
            elmIrs.AppendChild(getCellXml(xDOC, "ACCOUNTED_CNT", "1"));
            elmIrs.AppendChild(getCellXml(xDOC, "ORGLOGOID", ""));
            elmIrs.AppendChild(getCellXml(xDOC, "DEFNFLDSLIST", ""));
            elmIrs.AppendChild(getCellXml(xDOC, "ACCFICHEREF", ""));
            elmIrs.AppendChild(getCellXml(xDOC, "DEDUCTIONPART1", "0"));
            elmIrs.AppendChild(getCellXml(xDOC, "DEDUCTIONPART2", "0"));
            elmIrs.AppendChild(getCellXml(xDOC, "DATA_LINK_REFERENCE", "0"));

            var INTEL_LIST = xDOC.CreateElement("INTEL_LIST");
            elmIrs.AppendChild(INTEL_LIST);
            INTEL_LIST.AppendChild(getCellXml(xDOC, "INTEL", ""));
        }
        /// <summary>
        /// Turns one detail row into a TRANSACTION appended to the invoice's TRANSACTIONS element.
        /// Each numeric field is parsed separately, with its own fallback.
        /// </summary>
        private void LogoHareket(XmlDocument xDOC, XmlElement elmHars, DataRow RW)
        {
            decimal kur;
            if (!decimal.TryParse(RW["DOVIZ_KUR"].ToString(), out kur)) kur = 1;
            // A missing or zero rate becomes 1, so RC_XRATE is never written as 0.
            if (kur == 0) kur = 1;
            var TRANSACTION = xDOC.CreateElement("TRANSACTION");
            TRANSACTION.AppendChild(getCellXml(xDOC, "TYPE", "4"));
            TRANSACTION.AppendChild(getCellXml(xDOC, "MASTER_CODE", RW["STOK_KODU"].ToString()));
            TRANSACTION.AppendChild(getCellXml(xDOC, "GL_CODE1", ""));
            TRANSACTION.AppendChild(getCellXml(xDOC, "GL_CODE2", ""));
            decimal miktar;
            // An unparsable quantity defaults to 1, not 0. Price, total and the other amounts
            // default to 0.
            if (!decimal.TryParse(RW["MIKTAR_FIS"].ToString(), out miktar)) miktar = 1;
            TRANSACTION.AppendChild(getCellXml(xDOC, "QUANTITY", DataLayer.RakamSQL(miktar)));
            decimal fiyat;
            if (!decimal.TryParse(RW["FIYAT"].ToString(), out fiyat)) fiyat = 0;
            TRANSACTION.AppendChild(getCellXml(xDOC, "PRICE", DataLayer.RakamSQL(fiyat)));
            decimal tutar;
            if (!decimal.TryParse(RW["TUTAR"].ToString(), out tutar)) tutar = 0;
            TRANSACTION.AppendChild(getCellXml(xDOC, "TOTAL", DataLayer.RakamSQL(tutar)));
            TRANSACTION.AppendChild(getCellXml(xDOC, "RC_XRATE", DataLayer.RakamSQL(kur)));
            TRANSACTION.AppendChild(getCellXml(xDOC, "UNIT_CODE", RW["STOK_BIRIM"].ToString()));
            decimal carpan;
            if (!decimal.TryParse(RW["CARPAN"].ToString(), out carpan)) carpan = 0;
            TRANSACTION.AppendChild(getCellXml(xDOC, "UNIT_CONV1", DataLayer.RakamSQL(carpan)));
            TRANSACTION.AppendChild(getCellXml(xDOC, "UNIT_CONV1", DataLayer.RakamSQL(carpan)));
            decimal KDV_ORAN;
            if (!decimal.TryParse(RW["KDV_TOPTAN"].ToString(), out KDV_ORAN)) KDV_ORAN = 0;
            // The "#" format drops decimals: 18 becomes "18", a fractional rate is rounded to a
            // whole number, and 0 becomes an empty string.
            TRANSACTION.AppendChild(getCellXml(xDOC, "VAT_RATE", KDV_ORAN.ToString("#")));
            decimal KDV_TUTAR;
            if (!decimal.TryParse(RW["KDV_TUTAR"].ToString(), out KDV_TUTAR)) KDV_TUTAR = 0;
            TRANSACTION.AppendChild(getCellXml(xDOC, "VAT_AMOUNT", DataLayer.RakamSQL(KDV_TUTAR)));
            decimal KDV_MATRAH;
            if (!decimal.TryParse(RW["KDV_MATRAH"].ToString(), out KDV_MATRAH)) KDV_MATRAH = 0;
            TRANSACTION.AppendChild(getCellXml(xDOC, "VAT_BASE", DataLayer.RakamSQL(KDV_MATRAH)));
            TRANSACTION.AppendChild(getCellXml(xDOC, "BILLED", "1"));
            // TOTAL_NET gets the same value as VAT_BASE: the line amount after discount with ÖTV
            // included and before KDV. For the example in the query that is 45.
            TRANSACTION.AppendChild(getCellXml(xDOC, "TOTAL_NET", DataLayer.RakamSQL(KDV_MATRAH)));
            TRANSACTION.AppendChild(getCellXml(xDOC, "DATA_SITEID", "1"));
            TRANSACTION.AppendChild(getCellXml(xDOC, "DATA_REFERENCE", RW["ID"].ToString()));
            TRANSACTION.AppendChild(getCellXml(xDOC, "DIST_ORD_REFERENCE", "0"));

            var CAMPAIGN_INFOS = xDOC.CreateElement("CAMPAIGN_INFOS");
            TRANSACTION.AppendChild(CAMPAIGN_INFOS);
            var CAMPAIGN_INFO = xDOC.CreateElement("CAMPAIGN_INFO");
            CAMPAIGN_INFOS.AppendChild(CAMPAIGN_INFO);

            TRANSACTION.AppendChild(getCellXml(xDOC, "MULTI_ADD_TAX", "0"));
            TRANSACTION.AppendChild(getCellXml(xDOC, "EDT_CURR", "1"));
            TRANSACTION.AppendChild(getCellXml(xDOC, "EDT_PRICE", DataLayer.RakamSQL(fiyat)));
            TRANSACTION.AppendChild(getCellXml(xDOC, "ORGLOGOID", ""));
            TRANSACTION.AppendChild(getCellXml(xDOC, "SALEMANCODE", ""));

            var DEFNFLDSLIST = xDOC.CreateElement("DEFNFLDSLIST");
            TRANSACTION.AppendChild(DEFNFLDSLIST);

            DateTime dtFisTarih;
            // If FIS_TARIHI can't be parsed, MONTH and YEAR come from the current clock.
            if (!DateTime.TryParse(RW["FIS_TARIHI"].ToString(), out dtFisTarih)) dtFisTarih = DateTime.Now;
            TRANSACTION.AppendChild(getCellXml(xDOC, "MONTH", dtFisTarih.Month.ToString()));
            TRANSACTION.AppendChild(getCellXml(xDOC, "YEAR", dtFisTarih.Year.ToString()));



            TRANSACTION.AppendChild(getCellXml(xDOC, "AFFECT_RISK", "1"));
            TRANSACTION.AppendChild(getCellXml(xDOC, "EDT_CURR", "1"));

            var PREACCLINES = xDOC.CreateElement("PREACCLINES");
            TRANSACTION.AppendChild(PREACCLINES);
            // A new GUID is made on every run, so exporting the same rows twice gives different
            // GUID values. DATA_REFERENCE, by contrast, keeps the row's ID.
            Guid SatGuid = Guid.NewGuid();
            TRANSACTION.AppendChild(getCellXml(xDOC, "GUID", SatGuid.ToString()));
            TRANSACTION.AppendChild(getCellXml(xDOC, "MASTER_DEF", RW["STOK_ADI"].ToString()));
            TRANSACTION.AppendChild(getCellXml(xDOC, "FOREIGN_TRADE_TYPE", "0"));
            TRANSACTION.AppendChild(getCellXml(xDOC, "DISTRIBUTION_TYPE_WHS", "0"));
            TRANSACTION.AppendChild(getCellXml(xDOC, "DISTRIBUTION_TYPE_FNO", "0"));

            elmHars.AppendChild(TRANSACTION);

        }

        /// <summary>
        /// Writes the invoice header from the invoice's first row. Its totals are the windowed
        /// per-invoice sums from the query.
        /// </summary>
        private void LogoBaslik(XmlDocument xDOC, XmlElement elmIrs, DataRow RW)
        {

            elmIrs.AppendChild(getCellXml(xDOC, "TYPE", "4"));
            elmIrs.AppendChild(getCellXml(xDOC, "NUMBER", RW["BELGENO"].ToString()));

            decimal kur;
            // This is the one field read with DateTime.Parse instead of TryParse. A null or
            // unparsable FIS_TARIHI throws and ends the export before the file is saved.
            var FisTarih = DateTime.Parse(RW["FIS_TARIHI"].ToString());

            elmIrs.AppendChild(getCellXml(xDOC, "DATE", FisTarih.ToString("dd.MM.yyyy")));
            // The format gives hours, minutes and seconds followed by three literal zeros:
            // 14:05:09 becomes "140509000".
            elmIrs.AppendChild(getCellXml(xDOC, "TIME", FisTarih.ToString("HHmmss000")));
            elmIrs.AppendChild(getCellXml(xDOC, "DOC_NUMBER", RW["BELGENO"].ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "AUXIL_CODE", RW["FIS_OZEL_KOD_1"].ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "ARP_CODE", RW["KOD"].ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "GL_CODE", ""));
            elmIrs.AppendChild(getCellXml(xDOC, "GL_POSTED", "0"));
            elmIrs.AppendChild(getCellXml(xDOC, "POST_FLAGS", "0"));
            // The header VAT_RATE is the constant 18, whatever the line rates are.
            elmIrs.AppendChild(getCellXml(xDOC, "VAT_RATE", "18"));
            decimal iskTutar;
            if (!decimal.TryParse(RW["FIS_SATIR_ISKONTO_TUTAR"].ToString(), out iskTutar)) iskTutar = 0;
            // TOTAL_DISCOUNTED takes only the sum of line discounts (FIS_SATIR_ISKONTO_TUTAR), not
            // the invoice-level discount.
            elmIrs.AppendChild(getCellXml(xDOC, "TOTAL_DISCOUNTED", DataLayer.RakamSQL(iskTutar)));
            decimal kdvTutar;
            if (!decimal.TryParse(RW["FIS_KDV_TUTAR"].ToString(), out kdvTutar)) kdvTutar = 0;
            elmIrs.AppendChild(getCellXml(xDOC, "TOTAL_VAT", DataLayer.RakamSQL(kdvTutar)));
            decimal kdvMatrah;
            if (!decimal.TryParse(RW["FIS_KDV_MATRAH"].ToString(), out kdvMatrah)) kdvMatrah = 0;
            // TOTAL_GROSS takes the KDV base, meaning after discount with ÖTV but without KDV.
            elmIrs.AppendChild(getCellXml(xDOC, "TOTAL_GROSS", DataLayer.RakamSQL(kdvMatrah)));
            decimal fistoplam;
            if (!decimal.TryParse(RW["FIS_GENEL_TOPLAM"].ToString(), out fistoplam)) fistoplam = 0;
            if (!decimal.TryParse(RW["DOVIZ_KUR"].ToString(), out kur)) kur = 1;

            // The zero guard keeps the division below from throwing. Example: a total of 1180 at
            // rate 29.5 gives TC_NET 40, and at rate 0 or with no rate TC_NET equals the total.
            if (kur == 0) kur = 1;
            elmIrs.AppendChild(getCellXml(xDOC, "TOTAL_NET", DataLayer.RakamSQL(fistoplam)));
            elmIrs.AppendChild(getCellXml(xDOC, "TC_NET", DataLayer.RakamSQL(fistoplam / kur)));
            elmIrs.AppendChild(getCellXml(xDOC, "RC_XRATE", DataLayer.RakamSQL(kur)));
            elmIrs.AppendChild(getCellXml(xDOC, "RC_NET", DataLayer.RakamSQL(fistoplam)));
            elmIrs.AppendChild(getCellXml(xDOC, "PAYMENT_CODE", "0"));
            elmIrs.AppendChild(getCellXml(xDOC, "CREATED_BY", "4"));
            // The clock is read once, so the created and modified fields get identical values and
            // can't differ by a tick.
            var dtCreateDate = DateTime.Now;
            elmIrs.AppendChild(getCellXml(xDOC, "DATE_CREATED", dtCreateDate.Date.ToString("dd.MM.yyyy")));
            elmIrs.AppendChild(getCellXml(xDOC, "HOUR_CREATED", dtCreateDate.Hour.ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "MIN_CREATED", dtCreateDate.Minute.ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "SEC_CREATED", dtCreateDate.Second.ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "MODIFIED_BY", "4"));
            elmIrs.AppendChild(getCellXml(xDOC, "DATE_MODIFIED", dtCreateDate.Date.ToString("dd.MM.yyyy")));
            elmIrs.AppendChild(getCellXml(xDOC, "HOUR_MODIFIED", dtCreateDate.Hour.ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "MIN_MODIFIED", dtCreateDate.Minute.ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "SEC_MODIFIED", dtCreateDate.Second.ToString()));
            // The query's COALESCE turns a missing personnel link into 0, so this field is never
            // empty.
            elmIrs.AppendChild(getCellXml(xDOC, "SALESMAN_CODE", RW["PERSONEL_NO"].ToString()));

            elmIrs.AppendChild(getCellXml(xDOC, "CURRSEL_TOTALS", DataLayer.RakamSQL(kur)));
            elmIrs.AppendChild(getCellXml(xDOC, "DATA_SITEID", "1"));
            // The invoice's database ID is the header's DATA_REFERENCE. Each line uses its own
            // detail ID.
            elmIrs.AppendChild(getCellXml(xDOC, "DATA_REFERENCE", RW["FIS"].ToString()));
            elmIrs.AppendChild(getCellXml(xDOC, "DISPATCHES", "1"));

        }


        /// <summary>
        /// The base call comes first, and tbListe is checked only after it returns. An empty or
        /// missing table skips file creation and shows the message held in DataLayer.HataMesaj
        /// instead.
        /// </summary>
        public override void AktarimBaslat()
        {
            base.AktarimBaslat();
            if (tbListe != null && tbListe.Rows.Count > 0)
            {
                this.DosyaOlustur(tbListe);
            }
            else
            {
                MessageBox.Show(DataLayer.HataMesaj.Message);
            }

        }

    }

}
