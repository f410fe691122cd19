using System;
using System.Data;
using System.Linq;
using System.Xml;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    ///satış fatura aktarımı
    /// </summary>
    internal class exLogoFisSatis : export
    {
        internal exportFilterObje Tarih = new exportFilterObje("FIS_TARIHI", "Tarih Aralığı", filterObjeType.TarihSaat, "F", "FIS_TARIHI", "", Operator.Aralik, false);
        /// <summary>
        /// Unlike the other list filters, this lookup query also returns KOD next to ID and AD.
        /// </summary>
        internal exportFilterObje CariKart = new exportFilterObje("CARI", "Cari Kart", filterObjeType.Liste, "F", "CARI", "SELECT ID,AD,KOD FROM CARI WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariGrup = new exportFilterObje("CARI_GRUP", "Cari Grup", filterObjeType.Liste, "C", "CARI_GRUP", "SELECT ID,AD FROM CARI_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod1 = new exportFilterObje("CARI_OZEL_KOD_1", "Cari Özel Kod 1", filterObjeType.Liste, "C", "CARI_OZEL_KOD_1", "SELECT ID,AD FROM CARI_OZEL_KOD_1 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod2 = new exportFilterObje("CARI_OZEL_KOD_2", "Cari Özel Kod 2", filterObjeType.Liste, "C", "CARI_OZEL_KOD_2", "SELECT ID,AD FROM CARI_OZEL_KOD_2 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod3 = new exportFilterObje("CARI_OZEL_KOD_3", "Cari Özel Kod 3", filterObjeType.Liste, "C", "CARI_OZEL_KOD_3", "SELECT ID,AD FROM CARI_OZEL_KOD_3 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod4 = new exportFilterObje("CARI_OZEL_KOD_4", "Cari Özel Kod 4", filterObjeType.Liste, "C", "CARI_OZEL_KOD_4", "SELECT ID,AD FROM CARI_OZEL_KOD_4 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod5 = new exportFilterObje("CARI_OZEL_KOD_5", "Cari Özel Kod 5", filterObjeType.Liste, "C", "CARI_OZEL_KOD_5", "SELECT ID,AD FROM CARI_OZEL_KOD_5 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokGrup = new exportFilterObje("STOK_GRUP", "Stok Grup", filterObjeType.Liste, "S", "STOK_GRUP", "SELECT ID,AD FROM STOK_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokMarka = new exportFilterObje("STOK_MARKA", "Stok Marka", filterObjeType.Liste, "S", "STOK_MARKA", "SELECT ID,AD FROM STOK_MARKA WHERE ID>0", Operator.Icerir, true);
        /// <summary>
        ///Logoya satış faturasını gönderilmesiilçin gerekli özellikleri belirler
        /// </summary>
        public exLogoFisSatis()
        {
            name = "Satış Fatura Aktarımı (Logo Format)";

            // The order of these Add calls sets the top-to-bottom order in which exportSablonYukle
            // stacks the filter panels. It is also the order in which their WHERE fragments are
            // joined into filtreMetin.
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

            Sorgu = @"SELECT 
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
LEFT JOIN CARI_PERSONEL P ON P.ID=F.CARI_PERSONEL 
LEFT JOIN STOK_BIRIM SB ON SB.ID=D.STOK_BIRIM
LEFT JOIN FIS_OZEL_KOD_1 FOK1 ON FOK1.ID=F.FIS_OZEL_KOD_1
WHERE F.FIS_TURU=2 /*SART*/
Order By F.FIS_TARIHI,F.ID,D.ID
";
        }
        /// <summary>
        /// Turns the rows into one SALES_INVOICES document. A new INVOICE is opened at each change
        /// of FIS, and the previous one is finished with LogoBelgeSonu using that invoice's first
        /// row. This works only because the query returns each invoice's rows together; interleaved
        /// FIS values would split one invoice into several.
        /// </summary>
        private void DosyaOlustur(DataTable tbListe)
        {
            XmlDocument xDOC = new XmlDocument();

            // XmlDocument.Save takes its output encoding from this declaration, so the file is
            // written as ISO-8859-9 rather than UTF-8.
            XmlDeclaration xDEC = xDOC.CreateXmlDeclaration("1.0", "ISO-8859-9", null);
            XmlElement root = xDOC.DocumentElement;
            // The document is still empty here, so DocumentElement is null and InsertBefore with a
            // null reference adds the declaration at the end. That makes it the first node, ahead
            // of the root appended next.
            xDOC.InsertBefore(xDEC, root);

            XmlElement xELM = xDOC.CreateElement("SALES_INVOICES");
            xDOC.AppendChild(xELM);
            // Holds the FIS value of the invoice being built; it starts empty so the first row
            // always opens a new invoice.
            string Fis = string.Empty;

            // oRW keeps the first row of the current invoice, which LogoBelgeSonu reads for VADE
            // and FIS_GENEL_TOPLAM. elmFis and elmHars are the open INVOICE and its TRANSACTIONS
            // element.
            DataRow oRW = null;
            XmlElement elmFis = null;
            XmlElement elmHars = null;

            #region Fis Detay
            foreach (DataRow rw in tbListe.Rows)
            {
                string sFIS = rw["FIS"].ToString();
                // A different FIS marks the start of the next invoice. For example, FIS values
                // 7,7,9 give one invoice with two lines, then another with one line.
                if (sFIS != Fis)
                {
                    // When this is the first invoice there is nothing to close yet, so the closing
                    // step runs only after an earlier invoice exists.
                    if (!Fis.Equals(string.Empty))
                    {
                        if (oRW != null)
                        {
                            LogoBelgeSonu(xDOC, oRW, elmFis);
                        }
                    }
                    elmFis = xDOC.CreateElement("INVOICE");
                    elmHars = xDOC.CreateElement("TRANSACTIONS");

                    // Every INVOICE element gets the attribute DBOP="INS".
                    XmlAttribute xatt = xDOC.CreateAttribute("DBOP");
                    xatt.Value = "INS";
                    elmFis.Attributes.Append(xatt);

                    // The header fields from LogoBaslik are written before TRANSACTIONS is
                    // attached, so in the output the header comes first, then the lines, then the
                    // payment part that LogoBelgeSonu adds.
                    xELM.AppendChild(elmFis);
                    LogoBaslik(xDOC, elmFis, rw);
                    Fis = sFIS;
                    oRW = rw;
                    elmFis.AppendChild(elmHars);
                }

                // Runs for every row, including the one that opened the invoice, so every query
                // row becomes exactly one TRANSACTION.
                LogoHareket(xDOC, elmHars, rw);
            }
            // Closes the last invoice, which the loop never reaches. This line assumes at least
            // one row: with an empty table oRW is null and indexing it would throw. AktarimBaslat
            // only calls this method when rows exist.
            LogoBelgeSonu(xDOC, oRW, elmFis);
            #endregion

            // Save writes to exportFileName, which must already be set; the success message
            // appears only after the save returns without throwing.
            xDOC.Save(exportFileName);
            MessageBox.Show("Dosya Oluştu" + Environment.NewLine + exportFileName, "Bilgi",
                      MessageBoxButtons.OK, MessageBoxIcon.Information);


        }

        /// <summary>
        /// Appends a PAYMENT_LIST holding one PAYMENT, then the invoice's trailing fields, to the
        /// INVOICE element. It runs after all TRANSACTIONS, so these elements come last in the
        /// invoice.
        /// </summary>
        private void LogoBelgeSonu(XmlDocument xDOC, DataRow oRW, XmlElement elmFis)
        {
            XmlElement elmPL = xDOC.CreateElement("PAYMENT_LIST");
            elmFis.AppendChild(elmPL);

            XmlElement elmPay = xDOC.CreateElement("PAYMENT");
            elmPL.AppendChild(elmPay);

            // DateTime.TryParse uses the current culture. A null or unparsable VADE gives an empty
            // string or a failed parse, so the payment date and DISCOUNT_DUEDATE fall back to
            // today's date.
            DateTime vade;
            if (!DateTime.TryParse(oRW["VADE"].ToString(), out vade))
                vade = DateTime.Now.Date;

            elmPay.AppendChild(getCellXml(xDOC, "DATE", vade.Date.ToString("dd.MM.yyyy")));
            elmPay.AppendChild(getCellXml(xDOC, "MODULENR", "4"));
            elmPay.AppendChild(getCellXml(xDOC, "SIGN", "1"));
            elmPay.AppendChild(getCellXml(xDOC, "TR_CODE", "1"));
            // The single payment carries the invoice's whole grand total. The value comes from the
            // window sum, which is the same on every row of the invoice; if it cannot be parsed, 0
            // is written.
            decimal fis_genel_toplam;
            if (!decimal.TryParse(oRW["FIS_GENEL_TOPLAM"].ToString(), out fis_genel_toplam))
                fis_genel_toplam = 0;
            elmPay.AppendChild(getCellXml(xDOC, "TOTAL", DataLayer.RakamSQL(fis_genel_toplam)));
            elmPay.AppendChild(getCellXml(xDOC, "REPORTRATE", "1"));
            elmPay.AppendChild(getCellXml(xDOC, "DATA_REFERENCE", "1"));
            elmPay.AppendChild(getCellXml(xDOC, "DISCOUNT_DUEDATE", vade.Date.ToString("dd.MM.yyyy")));
            elmPay.AppendChild(getCellXml(xDOC, "PAY_NO", "1"));
            // DISCTRLIST is written as an empty element with no children.
            XmlElement DISCTRLIST = xDOC.CreateElement("DISCTRLIST");
            elmPay.AppendChild(DISCTRLIST);
            elmPay.AppendChild(getCellXml(xDOC, "DISCTRDELLIST", "0"));

            // Elements given an empty string through getCellXml are written with no text node, so
            // ORGLOGOID, DEFNFLDSLIST and ACCFICHEREF appear as empty elements.
            elmFis.AppendChild(getCellXml(xDOC, "ACCOUNTED_CNT", "1"));
            elmFis.AppendChild(getCellXml(xDOC, "ORGLOGOID", ""));
            elmFis.AppendChild(getCellXml(xDOC, "DEFNFLDSLIST", ""));
            elmFis.AppendChild(getCellXml(xDOC, "ACCFICHEREF", ""));
            elmFis.AppendChild(getCellXml(xDOC, "DEDUCTIONPART1", "0"));
            elmFis.AppendChild(getCellXml(xDOC, "DEDUCTIONPART2", "0"));
            elmFis.AppendChild(getCellXml(xDOC, "DATA_LINK_REFERENCE", "0"));
            XmlElement INTEL_LIST = xDOC.CreateElement("INTEL_LIST");
            elmFis.AppendChild(INTEL_LIST);
            INTEL_LIST.AppendChild(getCellXml(xDOC, "INTEL", ""));
        }

        /// <summary>
        /// Builds one TRANSACTION from a single query row and appends it to the invoice's
        /// TRANSACTIONS element. The per-line amounts come from the row's own columns, not from the
        /// invoice-wide window sums.
        /// </summary>
        private void LogoHareket(XmlDocument xDOC, XmlElement elmHars, DataRow RW)
        {
            /// Kalem Tipi	                                             TYPE
            ///Stok Kodu	                                             MASTER_CODE
            ///Sipariş Yönü Referansı	                                 ORDER_REFERENCE
            ///Sipariş Yönü Site ID	                                     ORDER_SITE
            ///Kalem Çizelgesi Yetki Birincil Kodu	                     GL_CODE1
            ///Kalem Çizelgesi Yetki İkincil Kodu	                     GL_CODE2
            ///Miktar	                                                 QUANTITY
            ///Birim Fiyat	                                             PRICE
            ///Toplam (KDV hariç)	                                     TOTAL
            ///SERİ               		                                 CURR_PRICE
            ///PC fiyatı	                                             PC_PRICE
            ///Kur çarpanı	                                             RC_XRATE
            ///Parçalı masraf kurallarının masraf tutarı içindeki payı	 COST_DISTR
            ///Parçalı masraf kurallarının iskonto tutarı içindeki payı	 DISCOUNT_DISTR
            ///Parçalı masraf kurallarının masraf tutarı içindeki payı	 EXPENSE_DISTR
            ///Stok Birimi kodu 	                                         UNIT_CODE
            ///Tip çarpanı	                                             UNIT_CONV1
            ///Alt tip çarpanı	                                         UNIT_CONV1
            ///KDV Oranı	                                             VAT_RATE
            ///KDV Tutarı	                                             VAT_AMOUNT
            ///KDV'ye tabi tutar	                                     VAT_BASE
            ///Faturalandırıldı	                                         BILLED
            ///Toplam (KDV Banka Masraflarından sonra)	                 TOTAL_NET
            ///Kaynak Logo ID'sİ	                                         DATA_SITEID
            ///Kaynak Satır Referansı	                                 DATA_REFERENCE
            ///Evrak Referansı *************                            DISPATCH_NUMBER
            ///Cari Tarih alanları ************                         
            ///Satıcı kodu *************                                SALEMANCODE

            decimal DOVIZ_KUR;
            // A missing or zero DOVIZ_KUR becomes 1, so RC_XRATE is never written as 0.
            if (!decimal.TryParse(RW["DOVIZ_KUR"].ToString(), out DOVIZ_KUR))
                DOVIZ_KUR = 1;
            if (DOVIZ_KUR == 0)
                DOVIZ_KUR = 1;

            XmlElement elmHar = xDOC.CreateElement("TRANSACTION");
            elmHar.AppendChild(getCellXml(xDOC, "TYPE", "0"));
            elmHar.AppendChild(getCellXml(xDOC, "MASTER_CODE", RW["STOK_KODU"].ToString()));
            elmHar.AppendChild(getCellXml(xDOC, "ORDER_REFERENCE", ""));
            elmHar.AppendChild(getCellXml(xDOC, "ORDER_SITE", "0"));
            elmHar.AppendChild(getCellXml(xDOC, "GL_CODE1", ""));
            elmHar.AppendChild(getCellXml(xDOC, "GL_CODE2", ""));
            decimal MIKTAR_FIS;
            // An unparsable quantity falls back to 1, unlike the money fields, which fall back to
            // 0.
            if (!decimal.TryParse(RW["MIKTAR_FIS"].ToString(), out MIKTAR_FIS))
                MIKTAR_FIS = 1;
            elmHar.AppendChild(getCellXml(xDOC, "QUANTITY", DataLayer.RakamSQL(MIKTAR_FIS)));
            decimal FIYAT;
            if (!decimal.TryParse(RW["FIYAT"].ToString(), out FIYAT))
                FIYAT = 0;
            elmHar.AppendChild(getCellXml(xDOC, "PRICE", DataLayer.RakamSQL(FIYAT)));
            decimal TUTAR;
            if (!decimal.TryParse(RW["TUTAR"].ToString(), out TUTAR))
                TUTAR = 0;
            elmHar.AppendChild(getCellXml(xDOC, "TOTAL", DataLayer.RakamSQL(TUTAR)));

            // The same unit price is written to CURR_PRICE, PC_PRICE and, further down, EDT_PRICE.
            elmHar.AppendChild(getCellXml(xDOC, "CURR_PRICE", DataLayer.RakamSQL(FIYAT)));

            elmHar.AppendChild(getCellXml(xDOC, "PC_PRICE", DataLayer.RakamSQL(FIYAT)));
            elmHar.AppendChild(getCellXml(xDOC, "RC_XRATE", DataLayer.RakamSQL(DOVIZ_KUR)));
            elmHar.AppendChild(getCellXml(xDOC, "COST_DISTR", DataLayer.RakamSQL(0)));
            elmHar.AppendChild(getCellXml(xDOC, "DISCOUNT_DISTR", DataLayer.RakamSQL(0)));
            elmHar.AppendChild(getCellXml(xDOC, "EXPENSE_DISTR", DataLayer.RakamSQL(0)));
            elmHar.AppendChild(getCellXml(xDOC, "UNIT_CODE", RW["STOK_BIRIM"].ToString()));
            decimal CARPAN;
            if (!decimal.TryParse(RW["CARPAN"].ToString(), out CARPAN))
                CARPAN = 0;
            elmHar.AppendChild(getCellXml(xDOC, "UNIT_CONV1", DataLayer.RakamSQL(CARPAN)));
            elmHar.AppendChild(getCellXml(xDOC, "UNIT_CONV1", DataLayer.RakamSQL(CARPAN)));
            decimal VAT_RATE;
            if (!decimal.TryParse(RW["KDV_TOPTAN"].ToString(), out VAT_RATE))
                VAT_RATE = 0;
            // The custom format "#" drops the decimals and rounds. For example 18 gives "18" and
            // 17.6 gives "18", but 0 gives an empty string, which getCellXml turns into an empty
            // VAT_RATE element.
            elmHar.AppendChild(getCellXml(xDOC, "VAT_RATE", VAT_RATE.ToString("#")));
            decimal VAT_AMOUNT;
            if (!decimal.TryParse(RW["KDV_TUTAR"].ToString(), out VAT_AMOUNT))
                VAT_AMOUNT = 0;
            elmHar.AppendChild(getCellXml(xDOC, "VAT_AMOUNT", DataLayer.RakamSQL(VAT_AMOUNT)));
            decimal VAT_BASE;
            if (!decimal.TryParse(RW["KDV_MATRAH"].ToString(), out VAT_BASE))
                VAT_BASE = 0;
            elmHar.AppendChild(getCellXml(xDOC, "VAT_BASE", DataLayer.RakamSQL(VAT_BASE)));
            elmHar.AppendChild(getCellXml(xDOC, "BILLED", "1"));
            // TOTAL_NET repeats the KDV base, that is the discounted amount including OTV but
            // before KDV.
            elmHar.AppendChild(getCellXml(xDOC, "TOTAL_NET", DataLayer.RakamSQL(VAT_BASE)));
            elmHar.AppendChild(getCellXml(xDOC, "DATA_SITEID", "1"));
            // The line's own FIS_DETAY ID is written as the line's data reference; the header uses
            // the FIS ID in the same way.
            elmHar.AppendChild(getCellXml(xDOC, "DATA_REFERENCE", RW["ID"].ToString()));
            elmHar.AppendChild(getCellXml(xDOC, "DISPATCH_NUMBER", ""));
            XmlElement DETAIL = xDOC.CreateElement("DETAIL");
            elmHar.AppendChild(DETAIL);
            elmHar.AppendChild(getCellXml(xDOC, "DIST_ORD_REFERENCE", "0"));
            XmlElement CAMPAIGN_INFOS = xDOC.CreateElement("CAMPAIGN_INFOS");
            elmHar.AppendChild(CAMPAIGN_INFOS);
            XmlElement CAMPAIGN_INFO = xDOC.CreateElement("CAMPAIGN_INFO");
            CAMPAIGN_INFOS.AppendChild(CAMPAIGN_INFO);
            elmHar.AppendChild(getCellXml(xDOC, "PURCH_GL_CODE", ""));
            elmHar.AppendChild(getCellXml(xDOC, "MULTI_ADD_TAX", "0"));
            elmHar.AppendChild(getCellXml(xDOC, "EDT_PRICE", DataLayer.RakamSQL(FIYAT)));
            elmHar.AppendChild(getCellXml(xDOC, "ORGLOGOID",""));
            elmHar.AppendChild(getCellXml(xDOC, "SALEMANCODE",""));
            XmlElement DEFNFLDSLIST = xDOC.CreateElement("DEFNFLDSLIST");
            elmHar.AppendChild(DEFNFLDSLIST);

            // Only MONTH and YEAR use this date. Here an unparsable value falls back to now, while
            // LogoBaslik throws on the same input.
            DateTime FIS_TARIHI;
            if (!DateTime.TryParse(RW["FIS_TARIHI"].ToString(), out FIS_TARIHI))
                FIS_TARIHI = DateTime.Now;

            elmHar.AppendChild(getCellXml(xDOC, "MONTH", FIS_TARIHI.Month.ToString()));
            elmHar.AppendChild(getCellXml(xDOC, "YEAR", FIS_TARIHI.Year.ToString()));
            elmHar.AppendChild(getCellXml(xDOC, "AFFECT_RISK", "1"));
            elmHar.AppendChild(getCellXml(xDOC, "EDT_CURR", "1"));
            XmlElement PREACCLINES = xDOC.CreateElement("PREACCLINES");
            elmHar.AppendChild(PREACCLINES);
            elmHar.AppendChild(getCellXml(xDOC, "PRCLISTCODE", RW["STOK_KODU"].ToString()));
            elmHar.AppendChild(getCellXml(xDOC, "PRCLISTTYPE", "2"));
            // A new GUID is made for every line, so two runs over the same data never produce
            // identical files.
            Guid guid = Guid.NewGuid();
            elmHar.AppendChild(getCellXml(xDOC, "GUID", guid.ToString()));
            elmHar.AppendChild(getCellXml(xDOC, "MASTER_DEF", RW["STOK_ADI"].ToString()));
            elmHar.AppendChild(getCellXml(xDOC, "FOREIGN_TRADE_TYPE", "0"));
            elmHar.AppendChild(getCellXml(xDOC, "DISTRIBUTION_TYPE_WHS", "0"));
            elmHar.AppendChild(getCellXml(xDOC, "DISTRIBUTION_TYPE_FNO", "0"));
            // The line is attached only after all its children are built, and it is appended at
            // the end, which keeps the lines in query order.
            elmHars.AppendChild(elmHar);

        }

        /// <summary>
        /// Writes the invoice header from the first row of an invoice. The totals come from the
        /// query's window sums, which are equal on every row of that invoice.
        /// </summary>
        private void LogoBaslik(XmlDocument xDOC, XmlElement elmFis, DataRow RW)
        {
            ///Toplam nakit iskonto, toplam masraf vs. fiş altındaki hesaplamaları için tutuyor 
            ///Fatura Çeşidi                      TYPE
            ///Evrak Numarası	                    NUMBER
            ///Düzenlenme Tarihi	                DATE
            ///Saat                                TIME
            ///Referans Numarası	                DOC_NUMBER
            ///Özel Kod                            AUXIL_CODE
            ///Firma Kodu	                        ARP_CODE
            ///Toplam Nakit İskonto	            TOTAL_DISCOUNTS
            ///Toplam İskonto	                    TOTAL_DISCOUNTED
            ///Ek Masraflar	                        ADD_EXPENSES
            ///Toplam Masraflar	                    TOTAL_EXPENSES
            ///Yazıcı Sayacı	                    PRINT_COUNTER
            ///KDV Toplamı	                        TOTAL_VAT
            ///Brüt toplam	                        TOTAL_GROSS
            ///Toplam                              TOTAL_NET
            ///İşyeri Para Birimi Toplam	        TC_NET
            ///Diğer Bölgelerin Toplamları	        RC_XRATE
            ///Raporlama toplamı	                RC_NET
            ///Ödeme Planı	                        PAYMENT_CODE
            ///Oluşturan Kullanıcı	                CREATED_BY
            ///Oluşturulma Tarihi	                DATE_CREATED
            ///Oluşturulma Saati	                HOUR_CREATED
            ///Oluşturulma Dakikası	                MIN_CREATED
            ///Oluşturulma Saniye	                SEC_CREATED
            ///Değiştiren Kullanıcı	                MODIFIED_BY
            ///Değişiklik Tarihi	                DATE_MODIFIED
            ///Değişiklik Saati	                HOUR_MODIFIED
            ///Değişiklik Dakikası	                MIN_MODIFIED
            ///Değişiklik Saniyesi	                SEC_MODIFIED
            ///Satıcı Kodu	                        SALESMAN_CODE
            ///Dövizli Toplama neden olan kur	    CURRSEL_TOTALS
            ///Kaynak Fiş Referansı	                DATA_REFERENCE
            ///Opsiyonel Alanlar                   DISPATCHES
            elmFis.AppendChild(getCellXml(xDOC, "TYPE", "8"));
            elmFis.AppendChild(getCellXml(xDOC, "NUMBER", RW["BELGENO"].ToString()));
            // DateTime.Parse throws a FormatException on a null or unparsable date, which stops
            // the whole export.
            DateTime FIS_TARIHI = DateTime.Parse(RW["FIS_TARIHI"].ToString());
            elmFis.AppendChild(getCellXml(xDOC, "DATE", FIS_TARIHI.ToString("dd.MM.yyyy")));
            // In this format the trailing 000 is copied as literal text, so 14:05:09 becomes
            // "140509000".
            elmFis.AppendChild(getCellXml(xDOC, "TIME", FIS_TARIHI.ToString("HHmmss000")));
            elmFis.AppendChild(getCellXml(xDOC, "DOC_NUMBER", RW["BELGENO"].ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "AUXIL_CODE", RW["FIS_OZEL_KOD_1"].ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "ARP_CODE", RW["KOD"].ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "GL_CODE", ""));
            elmFis.AppendChild(getCellXml(xDOC, "GL_POSTED", "0"));
            elmFis.AppendChild(getCellXml(xDOC, "POST_FLAGS", "0"));
            // TOTAL_DISCOUNTS takes the invoice-wide discount based on ISKONTO_HESAP.
            // TOTAL_DISCOUNTED takes the sum of the line discounts based on ISKONTO.
            decimal FIS_TOPLAM_ISKONTO_TUTAR;
            if (!decimal.TryParse(RW["FIS_TOPLAM_ISKONTO_TUTAR"].ToString(), out FIS_TOPLAM_ISKONTO_TUTAR))
                FIS_TOPLAM_ISKONTO_TUTAR = 0;
            elmFis.AppendChild(getCellXml(xDOC, "TOTAL_DISCOUNTS", DataLayer.RakamSQL(FIS_TOPLAM_ISKONTO_TUTAR)));
            decimal FIS_ISKONTO_TUTAR;
            if (!decimal.TryParse(RW["FIS_SATIR_ISKONTO_TUTAR"].ToString(), out FIS_ISKONTO_TUTAR))
                FIS_ISKONTO_TUTAR = 0;
            elmFis.AppendChild(getCellXml(xDOC, "TOTAL_DISCOUNTED", DataLayer.RakamSQL(FIS_ISKONTO_TUTAR)));
            elmFis.AppendChild(getCellXml(xDOC, "ADD_EXPENSES", "0"));
            elmFis.AppendChild(getCellXml(xDOC, "TOTAL_EXPENSES", "0"));
            elmFis.AppendChild(getCellXml(xDOC, "PRINT_COUNTER", "0"));
            decimal FIS_KDV_TUTAR;
            if (!decimal.TryParse(RW["FIS_KDV_TUTAR"].ToString(), out FIS_KDV_TUTAR))
                FIS_KDV_TUTAR = 0;
            elmFis.AppendChild(getCellXml(xDOC, "TOTAL_VAT", DataLayer.RakamSQL(FIS_KDV_TUTAR)));
            decimal FIS_KDV_MATRAH;
            if (!decimal.TryParse(RW["FIS_KDV_MATRAH"].ToString(), out FIS_KDV_MATRAH))
                FIS_KDV_MATRAH = 0;
            elmFis.AppendChild(getCellXml(xDOC, "TOTAL_GROSS", DataLayer.RakamSQL(FIS_KDV_MATRAH)));
            decimal FIS_GENEL_TOPLAM;
            if (!decimal.TryParse(RW["FIS_GENEL_TOPLAM"].ToString(), out FIS_GENEL_TOPLAM))
                FIS_GENEL_TOPLAM = 0;
            // The zero guard matters here because TC_NET divides by this rate; a rate of 0 would
            // throw DivideByZeroException.
            decimal DOVIZ_KUR;
            if (!decimal.TryParse(RW["DOVIZ_KUR"].ToString(), out DOVIZ_KUR))
                DOVIZ_KUR = 1;
            if (DOVIZ_KUR == 0)
                DOVIZ_KUR = 1;
            elmFis.AppendChild(getCellXml(xDOC, "TOTAL_NET", DataLayer.RakamSQL(FIS_GENEL_TOPLAM)));
            // TC_NET is the grand total divided by the rate; for example, 1180 at rate 20 gives
            // 59. TOTAL_NET and RC_NET keep the undivided total.
            elmFis.AppendChild(getCellXml(xDOC, "TC_NET", DataLayer.RakamSQL(FIS_GENEL_TOPLAM / DOVIZ_KUR)));
            elmFis.AppendChild(getCellXml(xDOC, "RC_XRATE", DataLayer.RakamSQL(DOVIZ_KUR)));
            elmFis.AppendChild(getCellXml(xDOC, "RC_NET", DataLayer.RakamSQL(FIS_GENEL_TOPLAM)));
            elmFis.AppendChild(getCellXml(xDOC, "PAYMENT_CODE", "0"));
            elmFis.AppendChild(getCellXml(xDOC, "CREATED_BY", "4"));

            // A single DateTime.Now reading feeds all created and modified fields, so they match
            // exactly. Hours, minutes and seconds are written without padding, so 9 o'clock is
            // written as "9".
            DateTime trh = DateTime.Now;
            elmFis.AppendChild(getCellXml(xDOC, "DATE_CREATED", trh.Date.ToString("dd.MM.yyyy")));
            elmFis.AppendChild(getCellXml(xDOC, "HOUR_CREATED", trh.Hour.ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "MIN_CREATED", trh.Minute.ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "SEC_CREATED", trh.Second.ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "MODIFIED_BY", "4"));
            elmFis.AppendChild(getCellXml(xDOC, "DATE_MODIFIED", trh.Date.ToString("dd.MM.yyyy")));
            elmFis.AppendChild(getCellXml(xDOC, "HOUR_MODIFIED", trh.Hour.ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "MIN_MODIFIED", trh.Minute.ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "SEC_MODIFIED", trh.Second.ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "SALESMAN_CODE", RW["PERSONEL_NO"].ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "CURRSEL_TOTALS", DataLayer.RakamSQL(DOVIZ_KUR)));
            elmFis.AppendChild(getCellXml(xDOC, "DATA_SITEID", "1"));
            // The header's DATA_REFERENCE is the FIS ID that the rows were grouped by.
            elmFis.AppendChild(getCellXml(xDOC, "DATA_REFERENCE", RW["FIS"].ToString()));
            elmFis.AppendChild(getCellXml(xDOC, "DISPATCHES", "1"));
        }

        /// <summary>
        ///Aktarımı başlatır, kayıt varsa Logo formatında dosyayı oluşturur
        /// </summary>
        public override void AktarimBaslat()
        {
            // The base method builds and runs the query and fills tbListe. When no rows come back
            // it stores the "no records" message in DataLayer.HataMesaj, which the else branch
            // shows.
            base.AktarimBaslat();
            // The file is built only when rows exist, which meets the precondition of the final
            // LogoBelgeSonu call in DosyaOlustur.
            if (tbListe != null && tbListe.Rows.Count > 0)
            {
                DosyaOlustur(tbListe);
            }
            else
                MessageBox.Show(DataLayer.HataMesaj.Message);
        }
    }

    /// <summary>
    /// Sets only a display name. It adds no filters and leaves Sorgu empty, so exportSablonYukle
    /// adds no panels for it.
    /// </summary>
    internal class exMuhasebeAktarim : export
    {
        public exMuhasebeAktarim()
        {
            name = "Muhasebe Fiş Aktarımı";
        }
    }
}
