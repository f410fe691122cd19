using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;

namespace ErpImport
{
    class exLogoEnvanter : export 
    {
        /// <summary>
        /// The fourth argument, "D" here and "S" for the stock filters, matches a table alias in
        /// Sorgu: D is FIS_DETAY and S is STOK.
        /// </summary>
        internal exportFilterObje Tarih = new exportFilterObje("FIS_TARIHI", "Tarih ", filterObjeType.TarihSaat, "D", "FIS_TARIHI", "", Operator.KucukEsit, false) ;
        internal exportFilterObje Lokasyon = new exportFilterObje("LOKASYON", "Lokasyon", filterObjeType.Liste, "D", "LOKASYON", "SELECT ID,AD FROM LOKASYON WHERE ID>0", Operator.Icerir,true);
        internal exportFilterObje StokGrup = new exportFilterObje("STOK_GRUP", "Stok Grup", filterObjeType.Liste,"S", "STOK_GRUP", "SELECT ID,AD FROM STOK_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokMarka = new exportFilterObje("STOK_MARKA", "Stok Marka", filterObjeType.Liste, "S", "STOK_MARKA", "SELECT ID,AD FROM STOK_MARKA WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod1 = new exportFilterObje("STOK_OZEL_KOD_1", "Stok Özel Kod 1", filterObjeType.Liste, "S", "STOK_OZEL_KOD_1", "SELECT ID,AD FROM STOK_OZEL_KOD_1 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod2 = new exportFilterObje("STOK_OZEL_KOD_2", "Stok Özel Kod 2", filterObjeType.Liste, "S", "STOK_OZEL_KOD_2", "SELECT ID,AD FROM STOK_OZEL_KOD_2 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod3 = new exportFilterObje("STOK_OZEL_KOD_3", "Stok Özel Kod 3", filterObjeType.Liste, "S", "STOK_OZEL_KOD_3", "SELECT ID,AD FROM STOK_OZEL_KOD_3 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod4 = new exportFilterObje("STOK_OZEL_KOD_4", "Stok Özel Kod 4", filterObjeType.Liste, "S", "STOK_OZEL_KOD_4", "SELECT ID,AD FROM STOK_OZEL_KOD_4 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje StokOzelKod5 = new exportFilterObje("STOK_OZEL_KOD_5", "Stok Özel Kod 5", filterObjeType.Liste, "S", "STOK_OZEL_KOD_5", "SELECT ID,AD FROM STOK_OZEL_KOD_5 WHERE ID>0", Operator.Icerir, true);
        public exLogoEnvanter()
        {
            this.name = "Envanter Aktarımı (Logo Format)";
            this.filtreler.Add(this.Tarih);
            this.filtreler.Add(this.Lokasyon);
            this.filtreler.Add(this.StokGrup);
            this.filtreler.Add(this.StokMarka);
            this.filtreler.Add(this.StokOzelKod1);
            this.filtreler.Add(this.StokOzelKod2);
            this.filtreler.Add(this.StokOzelKod3);
            this.filtreler.Add(this.StokOzelKod4);
            this.filtreler.Add(this.StokOzelKod5);

            // Nets incoming minus outgoing quantity over detail rows with
            // FATRALANDIRILMIS_IRSALIYEMI=0, giving one row per stock, location name and default
            // unit. For example, rows with MIKTAR_GIRIS 10 and MIKTAR_CIKIS 3 at one location give
            // MEVCUT 7. The LEFT JOINs keep stock that has no default unit, with STOK_BIRIM null.
            this.Sorgu = @"SELECT
D.STOK,S.KOD,S.AD,L.AD LOKASYON,SB.AD STOK_BIRIM,SUM(D.MIKTAR_GIRIS-D.MIKTAR_CIKIS) MEVCUT
FROM FIS_DETAY D
INNER JOIN LOKASYON L ON L.ID=D.LOKASYON
INNER JOIN STOK S ON S.ID=D.STOK
LEFT JOIN STOK_STOK_BIRIM SSB ON SSB.STOK=D.STOK AND SSB.VARSAYILAN=1
LEFT JOIN STOK_BIRIM SB ON SB.ID=SSB.STOK_BIRIM
WHERE D.FATRALANDIRILMIS_IRSALIYEMI=0 /*SART*/
GROUP BY D.STOK,S.KOD,S.AD,L.AD,SB.AD
";
        }

        public  void DosyaOlustur(System.Data.DataTable tbListe)
        {
          
            XmlDocument xDoc = new XmlDocument();
            XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", "ISO-8859-9", null);
            // DocumentElement is still null on a fresh document, so InsertBefore with a null
            // reference appends the declaration, making it the first node ahead of the root added
            // next.
            XmlElement root = xDoc.DocumentElement;
            xDoc.InsertBefore(xDec, root);

            XmlElement arrayElementi = xDoc.CreateElement("ArrayOfclsTCPStokSonDurumIntegration");
            xDoc.AppendChild(arrayElementi);

            foreach (DataRow row in tbListe.Rows)
            {

                XmlElement parentNode = xDoc.CreateElement("clsTCPStokSonDurumIntegration");
                parentNode.AppendChild(getCellXml(xDoc, "DistKod", ""));
                parentNode.AppendChild(getCellXml(xDoc, "UrunTextKod", row["KOD"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "UrunReferansKod", ""));
                // DBNull.ToString gives "", so a stock with no default unit gets an empty
                // UrunBirim element rather than an error.
                parentNode.AppendChild(getCellXml(xDoc, "UrunBirim", row["STOK_BIRIM"].ToString()));
                // DepoTextKod is the fixed "0" for every row, so the warehouse is identified only
                // by its name in DepoAd.
                parentNode.AppendChild(getCellXml(xDoc, "DepoTextKod", "0"));
                parentNode.AppendChild(getCellXml(xDoc, "DepoAd", row["LOKASYON"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "DepoReferansKod", ""));  
                decimal mevcut = 0;
                // TryParse reads the text form of MEVCUT with the current culture. A null sum
                // gives "", and any text that fails to parse falls back to 0 rather than stopping
                // the export.
                if (!decimal.TryParse(row["MEVCUT"].ToString(), out mevcut))
                {
                    mevcut = 0;
                }
                parentNode.AppendChild(getCellXml(xDoc, "Miktar", DataLayer.RakamSQL(mevcut)));

                arrayElementi.AppendChild(parentNode);
            }

            // Overwrites any existing file at exportFileName.
            xDoc.Save(exportFileName);
         


            MessageBox.Show("Dosya Oluştu\r\n" + exportFileName, "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public override void AktarimBaslat()
        {
            base.AktarimBaslat();

            // With a null table or zero rows, no file is written and the DataLayer.HataMesaj
            // message is shown instead.
            if (tbListe != null && tbListe.Rows.Count > 0)
            {
                DosyaOlustur(tbListe);
            }
            else
            {
                MessageBox.Show(DataLayer.HataMesaj.Message);
            }
            
        }
    }
}
