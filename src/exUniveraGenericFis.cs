using System;
using System.Data;
using System.Xml;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    /// Exports the filtered invoice and fiş detail rows as an XML file in the clsFaturaGeneric
    /// layout. The constructor sets up the filters and the query text, and AktarimBaslat hands the
    /// result table to DosyaOlustur.
    /// </summary>
    class exUniveraGenericFis : export
    {
        /// <summary>
        /// The fourth argument of each filter matches a table alias used in Sorgu (F for FIS, C for
        /// CARI, S for STOK), and the fifth is a column name on that table. This one is a
        /// date-and-time range on the fiş date.
        /// </summary>
        internal exportFilterObje Tarih = new exportFilterObje("FIS_TARIHI", "Tarih Aralığı", filterObjeType.TarihSaat, "F", "FIS_TARIHI", "", Operator.Aralik, false);
        /// <summary>
        /// The option list is limited to the same five fiş type IDs (1, 2, 3, 4 and 35) that the
        /// constructor puts into the default condition, so the user can only narrow that set.
        /// </summary>
        internal exportFilterObje FisTuru = new exportFilterObje("FIS_TURU", "Fiş Türü", filterObjeType.Liste, "F", "FIS_TURU", "SELECT ID,AD FROM FIS_TURU WHERE ID IN (1,2,3,4,35) ", Operator.Icerir, true); 
        /// <summary>
        /// Each list filter below gets its choices from its SQL text, which skips rows with ID 0 or
        /// lower.
        /// </summary>
        internal exportFilterObje CariKart = new exportFilterObje("CARI", "Cari Kart", filterObjeType.Liste, "F", "CARI", "SELECT ID,AD,KOD FROM CARI WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariGrup = new exportFilterObje("CARI_GRUP", "Cari Grup", filterObjeType.Liste, "C", "CARI_GRUP", "SELECT ID,AD FROM CARI_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod1 = new exportFilterObje("CARI_OZEL_KOD_1", "Cari Özel Kod 1", filterObjeType.Liste, "C", "CARI_OZEL_KOD_1", "SELECT ID,AD FROM CARI_OZEL_KOD_1 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod2 = new exportFilterObje("CARI_OZEL_KOD_2", "Cari Özel Kod 2", filterObjeType.Liste, "C", "CARI_OZEL_KOD_2", "SELECT ID,AD FROM CARI_OZEL_KOD_2 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod3 = new exportFilterObje("CARI_OZEL_KOD_3", "Cari Özel Kod 3", filterObjeType.Liste, "C", "CARI_OZEL_KOD_3", "SELECT ID,AD FROM CARI_OZEL_KOD_3 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod4 = new exportFilterObje("CARI_OZEL_KOD_4", "Cari Özel Kod 4", filterObjeType.Liste, "C", "CARI_OZEL_KOD_4", "SELECT ID,AD FROM CARI_OZEL_KOD_4 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod5 = new exportFilterObje("CARI_OZEL_KOD_5", "Cari Özel Kod 5", filterObjeType.Liste, "C", "CARI_OZEL_KOD_5", "SELECT ID,AD FROM CARI_OZEL_KOD_5 WHERE ID>0", Operator.Icerir, true); 
        internal exportFilterObje StokGrup = new exportFilterObje("STOK_GRUP", "Stok Grup", filterObjeType.Liste, "S", "STOK_GRUP", "SELECT ID,AD FROM STOK_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokMarka = new exportFilterObje("STOK_MARKA", "Stok Marka", filterObjeType.Liste, "S", "STOK_MARKA", "SELECT ID,AD FROM STOK_MARKA WHERE ID>0", Operator.Icerir, true) ;
            
        /// <summary>
        /// Sets a fixed file name, the display name, the default fiş type condition, the filter
        /// list and the query. All of these are held on the instance.
        /// </summary>
        public exUniveraGenericFis()
        {
            SabitDosyaAdi = true;
            // The timestamp is taken once, when the object is built. An instance that is exported
            // again keeps the same name.
            exportFileNameSafe = "FATURA_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".XML";
            name = "Fatura Aktarımı (Univera Generic Format)";
            // The default is a SQL fragment that starts with AND, so it can follow an existing
            // WHERE condition such as "F.ID>0".
            FisTuru.defaultValue = " AND F.FIS_TURU IN (1,2,3,4,35)";
            // Filters are added in this order, with FisTuru ahead of Tarih even though Tarih is
            // declared first.
            filtreler.Add(FisTuru);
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
            // Each result row is one fiş detail line. The SUM ... OVER (PARTITION BY D.FIS)
            // columns repeat the whole fiş's totals on every one of its lines, and ROW_NUMBER
            // gives SIRA, the line's position inside its fiş by detail ID. Worked line: price 10,
            // rate 1, quantity 2 gives 20. A 10% discount leaves 18, 0% ÖTV leaves 18, and 18% KDV
            // adds 3.24, for 21.24 before withholding is subtracted. The ID column is D.ID, and
            // KOD is the CARI code, since the personnel code is aliased PKODU.
            Sorgu = @"SELECT 
D.FIS,F.BELGENO,F.DOVIZ_KUR,F.FIS_TARIHI,F.VADE
,dbo.fn_ISKONTO_HESAP(F.FIS_ISKONTO_ORAN) FIS_ISKONTO_ORAN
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
,ROW_NUMBER() OVER (PARTITION BY D.FIS ORDER BY D.ID) SIRA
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
,D.OTV_TUTAR
,dbo.fn_ISKONTO_HESAP(D.ISKONTO) ISKONTO_ORAN
,D.TUTAR*((dbo.fn_ISKONTO_HESAP(D.ISKONTO))/100) ISKONTO_TUTAR
,(((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100))*((100+D.OTV_ORAN)/100))/100*D.KDV_TOPTAN) KDV_TUTAR
,((((D.FIYAT*D.KUR)*D.MIKTAR_FIS)*((100-D.ISKONTO_HESAP)/100))*((100+D.OTV_ORAN)/100)) KDV_MATRAH
,COALESCE(P.ID,0) PERSONEL_NO
,P.KOD PKODU
,L.AD LOKASYON
,D.FIS_TURU
,F.VADE
,F.YAZILDI
,F.ACIKLAMA
,T.GIRIS
FROM FIS_DETAY D
INNER JOIN FIS F ON F.ID=D.FIS
INNER JOIN CARI C ON C.ID=F.CARI
INNER JOIN STOK S ON S.ID=D.STOK
INNER JOIN LOKASYON L ON L.ID=D.LOKASYON
LEFT JOIN FIS_TURU T ON T.ID=F.FIS_TURU
LEFT JOIN STOK_BIRIM SB ON SB.ID=D.STOK_BIRIM
LEFT JOIN FIS_OZEL_KOD_1 FOK1 ON FOK1.ID=F.FIS_OZEL_KOD_1
LEFT JOIN CARI P ON P.ID=F.CARI_PERSONEL
WHERE F.ID>0 /*SART*/
Order By F.FIS_TARIHI,F.ID,D.ID
";
        }


        /// <summary>
        /// Writes one clsFaturaGeneric element per table row. Each element mixes fiş header values,
        /// repeated for every line of the same fiş, with that line's own values. The XML is then
        /// saved to exportFileName, and a message box shows the path.
        /// </summary>
        private void DosyaOlustur(DataTable tbListe)
        {
            XmlDocument doc = new XmlDocument();
            // ISO-8859-9 is the Turkish Latin-5 encoding, and Save writes the text in that
            // encoding.
            XmlDeclaration xdeclaration = doc.CreateXmlDeclaration("1.0", "ISO-8859-9", null);
            XmlElement root = doc.DocumentElement;
            // A new document has no root yet, so DocumentElement is null here and the declaration
            // simply becomes the first node, before the root appended below.
            doc.InsertBefore(xdeclaration, root);

            XmlElement elmClasFatura = doc.CreateElement("ArrayOfclsFaturaGeneric");
            doc.AppendChild(elmClasFatura);

            // Rows arrive in the query's order (fiş date, fiş ID, detail ID), so the lines of one
            // fiş stay next to each other.
            foreach (DataRow dr in tbListe.Rows)
            {
                XmlElement elmClsFaturaGeneric = doc.CreateElement("clsFaturaGeneric");
                elmClasFatura.AppendChild(elmClsFaturaGeneric);

                // Translates the local fiş type into the target's code. See smartConnectFisTuruBul
                // for the table.
                string smrtFisTur = smartConnectFisTuruBul(dr["FIS_TURU"].ToString());
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Tur", smrtFisTur)); // UNİVERA 0 Satış,1 Alış,2 Satış-Alış,3 Alış-Satış
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "MatbuNo", dr["BELGENO"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "MusteriKod", dr["KOD"].ToString()));
                // The reference fields are always written empty, and the codes carry the link
                // instead.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "MusteriReferans", ""));
                // Both the warehouse code and the name are filled from the location name, because
                // the query selects only L.AD.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "DepoKod", dr["LOKASYON"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "DepoAd", dr["LOKASYON"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "DepoReferans", ""));
                // DateTime.Parse throws if the value is empty or unreadable, which would stop the
                // whole export. A null value turns into empty text here.
                DateTime dr_fis_tarihi=DateTime.Parse(dr["FIS_TARIHI"].ToString());
                // The +02:00 offset is fixed text in the format. It is not taken from the date's
                // own offset or from the machine's time zone.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IslemTarihi", dr_fis_tarihi.ToString("yyyy-MM-ddTHH:mm:ss+02:00")));
                // An invoice with no due date is due on its own date.
                DateTime dr_vade;
                if (!DateTime.TryParse(dr["VADE"].ToString(), out dr_vade)) dr_vade = dr_fis_tarihi;
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "VadeTarihi", dr_vade.Date.ToString("yyyy-MM-ddTHH:mm:ss+02:00")));
                // Both dates are cut to midnight before subtracting, so times of day don't count.
                // A due date 30 calendar days after the fiş date gives 30, and one earlier than
                // the fiş date gives a negative count.
                TimeSpan vd_fr = new TimeSpan(dr_vade.Date.Ticks - dr_fis_tarihi.Date.Ticks);
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "VadeGunu", vd_fr.Days.ToString("#0")));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "SevkTarihi", dr_fis_tarihi.ToString("yyyy-MM-ddTHH:mm:ss+02:00")));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Aciklama", dr["ACIKLAMA"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "StKod", dr["PKODU"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "StReferans", ""));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Durum", "0")); // Açık : 0, Kapalı : 1
                // YAZILDI's text must read True or False. A null gives empty text, which
                // bool.Parse rejects with an exception.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "BasimKod", bool.Parse(dr["YAZILDI"].ToString())?"1":"0")); // Basıldı : 1, Basılmadı : 0
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "OzelKod", dr["FIS_OZEL_KOD_1"].ToString()));
                // Each amount below is parsed from the row's text, and anything unreadable or null
                // becomes 0. The text comes from the current culture, and TryParse reads it with
                // the same culture.
                decimal fisTu = 0;
                if (!decimal.TryParse(dr["FIS_TUTAR"].ToString(),out fisTu))
                {
                    fisTu = 0;
                }
                // The fiş gross total, before discounts, comes from the query's window sum, so
                // every line of the fiş carries the same value.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "BrutTutar", DataLayer.RakamSQL(fisTu)));
                decimal fisSkT = 0;
                if (!decimal.TryParse(dr["FIS_TOPLAM_ISKONTO_TUTAR"].ToString(), out fisSkT))
                {
                    fisSkT = 0;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskontoTutari", DataLayer.RakamSQL(fisSkT)));
                decimal fisKdvT = 0;
                if (!decimal.TryParse(dr["FIS_KDV_TUTAR"].ToString(), out fisKdvT))
                {
                    fisKdvT = 0;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "KdvTutari", DataLayer.RakamSQL(fisKdvT)));
                decimal fisOvtT = 0;
                if (!decimal.TryParse(dr["FIS_OTV_TUTAR"].ToString(), out fisOvtT))
                {
                    fisOvtT = 0;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "OTVTutar", DataLayer.RakamSQL(fisOvtT)));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "KomisyonTutari", "0"));
                // The net amount is computed here as gross minus total discount, not read from
                // FIS_NET_TUTAR. A gross of 200 and a discount of 20 give 180.
                decimal fisNetT = fisTu - fisSkT;
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "NetTutar", DataLayer.RakamSQL(fisNetT)));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Onay", "1")); // Hayır : 0 ,Evet : 1 
                // The reference is the detail line ID, not the fiş ID, so each element gets a
                // reference of its own.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Referans", dr["ID"].ToString()));
                decimal fisIskOrn = 0;
                if (!decimal.TryParse(dr["FIS_ISKONTO_ORAN"].ToString(), out fisIskOrn))
                {
                    fisIskOrn = 0;
                }
                // Only the fiş-level discount rate is passed. The second and third rate slots are
                // fixed at 0.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskontoYuzde1", DataLayer.RakamSQL(fisIskOrn)));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskontoYuzde2", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskontoYuzde3", "0"));
                // The line's position within its fiş starts at 1, from ROW_NUMBER in the query.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "KalemSira", dr["SIRA"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "KayitTip", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "UrunKod", dr["STOK_KODU"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "UrunReferans", "1"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "UrunBirim", dr["STOK_BIRIM"].ToString()));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "BirimSira", "1"));
                // The line values use different fallbacks. Quantity, multiplier, unit price and
                // line total fall back to 1, while rates and discount amounts fall back to 0.
                decimal satrMk = 1;
                if (!decimal.TryParse(dr["MIKTAR_FIS"].ToString(),out satrMk))
                {
                    satrMk = 1;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Miktar", DataLayer.RakamSQL(satrMk)));
                // GIRIS comes through as the boolean's text, True or False. It is empty when the
                // LEFT JOIN finds no fiş type row.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Stoktip", dr["GIRIS"].ToString())); // True: Giriş,False:Çıkış
                decimal stkCrp = 1;
                if (!decimal.TryParse(dr["CARPAN"].ToString(),out stkCrp))
                {
                    stkCrp = 1;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Cevrim", DataLayer.RakamSQL(stkCrp)));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Detayurun", "1"));
                decimal stkFyt = 1;
                if (!decimal.TryParse(dr["FIYAT"].ToString(), out stkFyt))
                {
                    stkFyt = 1;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Birimfiyat", DataLayer.RakamSQL(stkFyt)));
                decimal kdvTp = 0;
                if (!decimal.TryParse(dr["KDV_TOPTAN"].ToString(), out kdvTp))
                {
                    kdvTp = 0;
                }
                // The "#0" format rounds the rate to a whole number, so 18.00 is written as 18,
                // and 0 is still written as 0.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "DetayKdvOran", kdvTp.ToString("#0")));
                decimal satrTutar = 1;
                if (!decimal.TryParse(dr["TUTAR"].ToString(), out satrTutar))
                {
                    satrTutar = 1;
                }
                // The line total from D.TUTAR is written as the net price. It is not multiplied by
                // the exchange rate.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "DetayNetFiyat", DataLayer.RakamSQL(satrTutar)));
                decimal otvTp = 0;
                if (!decimal.TryParse(dr["OTV_TUTAR"].ToString(), out otvTp))
                {
                    otvTp = 0;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "Otv", DataLayer.RakamSQL(otvTp)));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "SevkMiktar", "0"));
                // Nothing is recorded as shipped, so the remaining quantity is the full line
                // quantity.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "KalanMiktar", DataLayer.RakamSQL(satrMk)));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "DetayKomisyonTutari", "0"));
                // The line discount rate and amount go into the first slot. ISKONTO_TUTAR is
                // D.TUTAR times that rate over 100, so 100 at 10% gives 10.
                decimal stIskOrn = 0;
                if (!decimal.TryParse(dr["ISKONTO_ORAN"].ToString(), out stIskOrn))
                {
                    stIskOrn = 0;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde1", DataLayer.RakamSQL(stIskOrn)));
                decimal stIskTp = 0;
                if (!decimal.TryParse(dr["ISKONTO_TUTAR"].ToString(), out stIskTp))
                {
                    stIskTp = 0;
                }
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar1", DataLayer.RakamSQL(stIskTp)));
                // Discount slots 2 to 8 are always sent as zero rate and zero amount.
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde2", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar2", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde3", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar3", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde4", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar4", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde5", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar5", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde6", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar6", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde7", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar7", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskYuzde8", "0"));
                elmClsFaturaGeneric.AppendChild(getCellXml(doc, "IskTutar8", "0"));


            }

            // The file goes to exportFileName, and the same path is shown to the user afterwards.
            doc.Save(exportFileName);
            MessageBox.Show("Dosya Oluştu\r\n" + exportFileName, "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


        /// <summary>
        /// Maps local fiş type text to the target's type code, using the meaning given at the Tur
        /// element: 1→1, 2→0, 3→2 and 4→3. Any other text, including 35, an empty string or null,
        /// ends up as 0.
        /// </summary>
        string smartConnectFisTuruBul(string v)
        {
            if(v == "1")
            {
                return "1";
            }
            else if (v == "2")
            {
                return "0";
            }
            else if (v == "3")
            {
                return "2";
            }
            else if (v == "4")
            {
                return "3";
            }
            // Reached for every value not matched above, which gives the same result as type 2.
            return "0";
        }

        

        /// <summary>
        /// Builds a TRANSACTION element from one detail row and appends it to elmHars. Values are
        /// parsed the same way as in DosyaOlustur, with their own fallbacks.
        /// </summary>
        void LogoHareket(XmlDocument xDOC, XmlElement elmHars, DataRow RW)
        {
            // The exchange rate falls back to 1 both when it can't be parsed and when it is zero,
            // so RC_XRATE is never written as 0.
            decimal kur = 1;
            if (!decimal.TryParse(RW["DOVIZ_KUR"].ToString(),out kur))
            {
                kur = 1;
            }
            if (kur == 0)
            {
                kur = 1;
            }
            XmlElement elmHareket = xDOC.CreateElement("TRANSACTION");
               
            elmHareket.AppendChild(getCellXml(xDOC, "TYPE", "4"));
            elmHareket.AppendChild(getCellXml(xDOC, "MASTER_CODE", RW["STOK_KODU"].ToString()));
            elmHareket.AppendChild(getCellXml(xDOC, "GL_CODE1", ""));
            elmHareket.AppendChild(getCellXml(xDOC, "GL_CODE2", ""));
            decimal msMiktar = 1;
            if (!decimal.TryParse(RW["MIKTAR_FIS"].ToString(),out msMiktar))
            {
                msMiktar = 1;
            }
            // Quantity falls back to 1 and price to 0, unlike the unit price in DosyaOlustur,
            // which falls back to 1.
            elmHareket.AppendChild(getCellXml(xDOC, "QUANTITY", DataLayer.RakamSQL(msMiktar)));
            decimal msPrice = 0;
            if (!decimal.TryParse(RW["FIYAT"].ToString(),out msPrice))
            {
                msPrice = 0;
            }
            elmHareket.AppendChild(getCellXml(xDOC, "PRICE", DataLayer.RakamSQL(msPrice)));
            decimal msTotl = 0;
            if (!decimal.TryParse(RW["TUTAR"].ToString(),out msTotl))
            {
                msTotl = 0;
            }
            elmHareket.AppendChild(getCellXml(xDOC, "TOTAL", DataLayer.RakamSQL(msTotl)));
            elmHareket.AppendChild(getCellXml(xDOC, "RC_XRATE", DataLayer.RakamSQL(kur)));
            elmHareket.AppendChild(getCellXml(xDOC, "UNIT_CODE", RW["STOK_BIRIM"].ToString()));

            // The multiplier falls back to 0 here, where DosyaOlustur uses 1.
            decimal msCevrim = 0;
            if (!decimal.TryParse(RW["CARPAN"].ToString(),out msCevrim))
            {
                msCevrim = 0;
            }
            elmHareket.AppendChild(getCellXml(xDOC, "UNIT_CONV1", DataLayer.RakamSQL(msCevrim)));
            elmHareket.AppendChild(getCellXml(xDOC, "UNIT_CONV1", DataLayer.RakamSQL(msCevrim)));
           
            decimal va_tp = 0;
            if (!decimal.TryParse(RW["KDV_TOPTAN"].ToString(),out va_tp))
            {
                va_tp = 0;
            }
            // The "#" format writes nothing for a zero rate, so VAT_RATE is empty text when
            // KDV_TOPTAN is 0 or unreadable. Eighteen is written as 18.
            elmHareket.AppendChild(getCellXml(xDOC, "VAT_RATE", va_tp.ToString("#")));
            decimal m_kdv = 0;
            if (!decimal.TryParse(RW["KDV_TUTAR"].ToString(),out m_kdv))
            {
                m_kdv = 0;
            }
            elmHareket.AppendChild(getCellXml(xDOC, "VAT_AMOUNT", DataLayer.RakamSQL(m_kdv)));
            decimal mltamttr = 0;
            if (!decimal.TryParse(RW["KDV_MATRAH"].ToString(),out mltamttr))
            {
                mltamttr = 0;
            }
            elmHareket.AppendChild(getCellXml(xDOC, "VAT_BASE", DataLayer.RakamSQL(mltamttr)));


            elmHareket.AppendChild(getCellXml(xDOC, "BILLED", "1"));
            // The net total takes the VAT base (discounted amount plus ÖTV, before KDV), the same
            // value as VAT_BASE.
            elmHareket.AppendChild(getCellXml(xDOC, "TOTAL_NET", DataLayer.RakamSQL(mltamttr)));
            elmHareket.AppendChild(getCellXml(xDOC, "DATA_SITEID", "1"));
            elmHareket.AppendChild(getCellXml(xDOC, "DATA_REFERENCE", RW["ID"].ToString()));
            elmHareket.AppendChild(getCellXml(xDOC, "DIST_ORD_REFERENCE", "0"));

            // CAMPAIGN_INFOS, DEFNFLDSLIST and PREACCLINES are written as empty containers, with
            // no content from the row.
            XmlElement el_CAMPAIGN_INFOS = xDOC.CreateElement("CAMPAIGN_INFOS");
            elmHareket.AppendChild(el_CAMPAIGN_INFOS);
            XmlElement el_CAMPAIGN_INFO = xDOC.CreateElement("CAMPAIGN_INFO");
            el_CAMPAIGN_INFOS.AppendChild(el_CAMPAIGN_INFO);

            elmHareket.AppendChild(getCellXml(xDOC, "MULTI_ADD_TAX", "0"));
            elmHareket.AppendChild(getCellXml(xDOC, "EDT_CURR", "1"));

            elmHareket.AppendChild(getCellXml(xDOC, "EDT_PRICE", DataLayer.RakamSQL(msPrice)));
            elmHareket.AppendChild(getCellXml(xDOC, "ORGLOGOID", ""));
            elmHareket.AppendChild(getCellXml(xDOC, "SALEMANCODE", ""));

            XmlElement el_DEFNFLDSLIST = xDOC.CreateElement("DEFNFLDSLIST");
            elmHareket.AppendChild(el_DEFNFLDSLIST);

            // Month and year come from the fiş date. When that can't be parsed, the current date
            // is used instead.
            DateTime dttmForAy = DateTime.Now; 
            if (!DateTime.TryParse(RW["FIS_TARIHI"].ToString(),out dttmForAy))
            {
                dttmForAy = DateTime.Now;
            }
            elmHareket.AppendChild(getCellXml(xDOC, "MONTH", dttmForAy.Month.ToString()));
            elmHareket.AppendChild(getCellXml(xDOC, "YEAR", dttmForAy.Year.ToString()));
            elmHareket.AppendChild(getCellXml(xDOC, "AFFECT_RISK", "1")); 
            elmHareket.AppendChild(getCellXml(xDOC, "EDT_CURR", "1"));

            XmlElement el_PREACCLINES = xDOC.CreateElement("PREACCLINES");
            elmHareket.AppendChild(el_PREACCLINES);

            // A fresh GUID is made on every call, so running the export twice on the same rows
            // gives different GUID values.
            Guid GD = Guid.NewGuid();
            elmHareket.AppendChild(getCellXml(xDOC, "GUID", GD.ToString()));

            elmHareket.AppendChild(getCellXml(xDOC, "MASTER_DEF", RW["STOK_ADI"].ToString()));
            elmHareket.AppendChild(getCellXml(xDOC, "FOREIGN_TRADE_TYPE", "0"));
            elmHareket.AppendChild(getCellXml(xDOC, "DISTRIBUTION_TYPE_WHS", "0"));
            elmHareket.AppendChild(getCellXml(xDOC, "DISTRIBUTION_TYPE_FNO", "0"));

            elmHars.AppendChild(elmHareket);
        }

        /// <summary>
        /// Runs the base export step first, and only then looks at tbListe. The file is built only
        /// when the table exists and has at least one row.
        /// </summary>
        public override void AktarimBaslat()
        {
            base.AktarimBaslat();


            if (tbListe != null && tbListe.Rows.Count > 0)
            {
                DosyaOlustur(tbListe);
            }
            else
            {
                // An empty result also lands here, so the message shown is whatever
                // DataLayer.HataMesaj holds at that moment.
                MessageBox.Show(DataLayer.HataMesaj.Message);
            }

         
        }
        
    }
}
