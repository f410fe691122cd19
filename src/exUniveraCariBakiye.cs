/*
 * Exports one balance per current account as an XML file in the clsTCPMusteriBakiyeIntegration
 * layout. The constructor registers eight account filters, sets SabitDosyaAdi and a timestamped
 * file name, and sets Sorgu, which sums signed FINANS_DETAY amounts per account. AktarimBaslat
 * runs the base export and passes the inherited tbListe to DosyaOlustur. DosyaOlustur writes each
 * row's code and balance, saves to exportFileName and reports the path.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;

namespace ErpImport
{
    class exUniveraCariBakiye : export 
    {
   
        /// <summary>
        /// Filters on the account's own ID column under alias C, which both the inner query and its
        /// outer wrapper in Sorgu use.
        /// </summary>
        internal exportFilterObje CariKart = new exportFilterObje("CARI", "Cari Kart", filterObjeType.Liste, "C", "ID", "SELECT ID,AD,KOD FROM CARI WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariGrup = new exportFilterObje("CARI_GRUP", "Cari Grup", filterObjeType.Liste, "C", "CARI_GRUP", "SELECT ID,AD FROM CARI_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariTur = new exportFilterObje("CARI_TUR", "Cari Tür", filterObjeType.Liste, "C", "CARI_TUR", "SELECT ID,AD FROM CARI_TUR WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod1 = new exportFilterObje("CARI_OZEL_KOD_1", "Cari Özel Kod 1", filterObjeType.Liste, "C", "CARI_OZEL_KOD_1", "SELECT ID,AD FROM CARI_OZEL_KOD_1 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod2 = new exportFilterObje("CARI_OZEL_KOD_2", "Cari Özel Kod 2", filterObjeType.Liste, "C", "CARI_OZEL_KOD_2", "SELECT ID,AD FROM CARI_OZEL_KOD_2 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod3 = new exportFilterObje("CARI_OZEL_KOD_3", "Cari Özel Kod 3", filterObjeType.Liste, "C", "CARI_OZEL_KOD_3", "SELECT ID,AD FROM CARI_OZEL_KOD_3 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod4 = new exportFilterObje("CARI_OZEL_KOD_4", "Cari Özel Kod 4", filterObjeType.Liste, "C", "CARI_OZEL_KOD_4", "SELECT ID,AD FROM CARI_OZEL_KOD_4 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod5 = new exportFilterObje("CARI_OZEL_KOD_5", "Cari Özel Kod 5", filterObjeType.Liste, "C", "CARI_OZEL_KOD_5", "SELECT ID,AD FROM CARI_OZEL_KOD_5 WHERE ID>0", Operator.Icerir, true);
        public exUniveraCariBakiye()
        {

            this.filtreler.Add(this.CariKart);
            this.filtreler.Add(this.CariGrup);
            this.filtreler.Add(this.CariTur);
            this.filtreler.Add(this.CariOzelKod1);
            this.filtreler.Add(this.CariOzelKod2);
            this.filtreler.Add(this.CariOzelKod3);
            this.filtreler.Add(this.CariOzelKod4);
            this.filtreler.Add(this.CariOzelKod5);

            SabitDosyaAdi = true;
            // The timestamp is read once, when the object is constructed, in yyyyMMdd_HHmmss form
            // with an .XML extension.
            this.exportFileNameSafe = "MUSTERIBAKIYE_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".XML";
            this.name = "Cari Bakiye Aktarımı (Univera Generic Format)";
            // Each detail row joins to an account when that account is the debtor or the creditor.
            // Amounts are converted with KUR and count as negative on the creditor side. So a
            // debit of 100 at rate 1 and a credit of 30 at rate 2 give BAKIYE 100 - 60 = 40. The
            // outer SELECT repeats the ID>0 check on the grouped result.
            this.Sorgu = @"SELECT * FROM (SELECT C.ID,C.KOD,C.AD,SUM((D.TUTAR * D.KUR) * CASE WHEN D.KART_ALACAKLI = C.ID THEN - 1 ELSE 1 END) BAKIYE
       FROM FINANS_DETAY D
INNER JOIN CARI C ON C.ID = D.KART_BORCLU OR C.ID = D.KART_ALACAKLI
WHERE C.ID>0 /*SART*/
GROUP BY C.ID,C.KOD,C.AD) AS C WHERE C.ID>0 ";
        }

        public override void AktarimBaslat()
        {
            base.AktarimBaslat();

            // Zero rows or a null table produce no file, only the DataLayer.HataMesaj message.
            if (tbListe != null && tbListe.Rows.Count > 0)
            {
                DosyaOlustur(tbListe);
            }
            else
            {
                MessageBox.Show(DataLayer.HataMesaj.Message);
            }
        }

        void DosyaOlustur(System.Data.DataTable tbListe)
        {

            XmlDocument xDoc = new XmlDocument();
            XmlDeclaration xDec = xDoc.CreateXmlDeclaration("1.0", "ISO-8859-9", null);
            // DocumentElement is null on a fresh document, so the declaration is appended first
            // and the root element follows it.
            XmlElement root = xDoc.DocumentElement;
            xDoc.InsertBefore(xDec, root);

            XmlElement arrayElementi = xDoc.CreateElement("ArrayOfclsTCPMusteriBakiyeIntegration");
            xDoc.AppendChild(arrayElementi);

            foreach (DataRow row in tbListe.Rows)
            {

                XmlElement parentNode = xDoc.CreateElement("clsTCPMusteriBakiyeIntegration");
                arrayElementi.AppendChild(parentNode);
            
                // The account code fills both MusteriTextKod and MusteriReferansKod.
                parentNode.AppendChild(getCellXml(xDoc, "MusteriTextKod", row["KOD"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "MusteriReferansKod", row["KOD"].ToString()));
               
                decimal bakiye = 0;
                // A BAKIYE that does not parse with the current culture, including a null sum, is
                // written as 0 through DataLayer.RakamSQL.
                if (!decimal.TryParse(row["BAKIYE"].ToString(), out bakiye))
                    bakiye = 0;
                parentNode.AppendChild(getCellXml(xDoc, "Bakiye", DataLayer.RakamSQL(bakiye)));
          

            }

            xDoc.Save(exportFileName);

            MessageBox.Show("Dosya Oluştu\r\n" + exportFileName, "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
