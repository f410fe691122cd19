/*
 * Exports current account master data as an XML file in the clsMusteriIntegration layout. The
 * constructor registers eight account filters, sets a timestamped MUSTERI_ file name and sets
 * Sorgu, which joins each account to an address, place names, group, special codes and one contact
 * person. AktarimBaslat runs the base export and sends the inherited tbListe to DosyaOlustur.
 * DosyaOlustur maps each row's columns to element values, filling an empty short name or contact
 * from the title, splitting the address and stripping phone punctuation. It then saves to
 * exportFileName and shows the path.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using System.Xml;

namespace ErpImport
{
    class exUniveraCariKart : export 
    {
   
        /// <summary>
        /// Filters on the ID column under alias C, the alias CARI has in Sorgu.
        /// </summary>
        internal exportFilterObje CariKart = new exportFilterObje("CARI", "Cari Kart", filterObjeType.Liste, "C", "ID", "SELECT ID,AD,KOD FROM CARI WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariGrup = new exportFilterObje("CARI_GRUP", "Cari Grup", filterObjeType.Liste, "C", "CARI_GRUP", "SELECT ID,AD FROM CARI_GRUP WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariTur = new exportFilterObje("CARI_TUR", "Cari Tür", filterObjeType.Liste, "C", "CARI_TUR", "SELECT ID,AD FROM CARI_TUR WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod1 = new exportFilterObje("CARI_OZEL_KOD_1", "Cari Özel Kod 1", filterObjeType.Liste, "C", "CARI_OZEL_KOD_1", "SELECT ID,AD FROM CARI_OZEL_KOD_1 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod2 = new exportFilterObje("CARI_OZEL_KOD_2", "Cari Özel Kod 2", filterObjeType.Liste, "C", "CARI_OZEL_KOD_2", "SELECT ID,AD FROM CARI_OZEL_KOD_2 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod3 = new exportFilterObje("CARI_OZEL_KOD_3", "Cari Özel Kod 3", filterObjeType.Liste, "C", "CARI_OZEL_KOD_3", "SELECT ID,AD FROM CARI_OZEL_KOD_3 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod4 = new exportFilterObje("CARI_OZEL_KOD_4", "Cari Özel Kod 4", filterObjeType.Liste, "C", "CARI_OZEL_KOD_4", "SELECT ID,AD FROM CARI_OZEL_KOD_4 WHERE ID>0", Operator.Icerir, true);
        internal exportFilterObje CariOzelKod5 = new exportFilterObje("CARI_OZEL_KOD_5", "Cari Özel Kod 5", filterObjeType.Liste, "C", "CARI_OZEL_KOD_5", "SELECT ID,AD FROM CARI_OZEL_KOD_5 WHERE ID>0", Operator.Icerir, true);
        public exUniveraCariKart()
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
            this.exportFileNameSafe = "MUSTERI_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".XML";
            this.name = "Cari Kart Aktarımı (Univera Generic Format)";
            // The YETKILI step numbers each account's contacts by ID and keeps number 1, so the
            // later LEFT JOIN adds at most one contact per account: the one with the lowest ID.
            // Only address rows with VARSAYILAN=1 are joined. ILCE drops the city name from the
            // district name, so "Ankara Çankaya" with city "Ankara" becomes "Çankaya" after LTRIM.
            // ULKE falls back to 'Türkiye' when the address has no country.
            this.Sorgu = @"WITH YETKILI AS (SELECT L.* FROM ( SELECT Y.* ,ROW_NUMBER() OVER (PARTITION BY Y.CARI ORDER BY Y.ID) SIRA FROM CARI_YETKILILER Y) AS L WHERE L.SIRA=1)

SELECT 
C.ID,C.KOD,C.AD,C.EK_AD,C.AKTIF,YET.AD YETKILI,CA.AD ADRES_AD,CA.ADRES,LTRIM(REPLACE(ILCE.AD,SEHIR.AD,'')) ILCE,SEHIR.AD SEHIR,COALESCE(ULKE.AD,'Türkiye') ULKE
,CA.POSTA_KODU,C.KIMLIK_NO,C.VERGI_DAIRESI,C.VERGI_NUMARASI,CA.TELEFON,CA.TELEFON_CEP,CA.TELEFON_SMS,CA.FAX,CG.AD GRUP
,KOD1.AD OZELKOD1
,KOD2.AD OZELKOD2
,KOD3.AD OZELKOD3
,KOD4.AD OZELKOD4
,KOD5.AD OZELKOD5
,dbo.fn_ISKONTO_HESAP(C.ISKONTO) ISKONTO
,C.VADE
,C.EMAIL
,C.WEB

FROM CARI C 
LEFT JOIN CARI_ADRES CA ON CA.CARI=C.ID AND CA.VARSAYILAN=1
LEFT JOIN CARI_GRUP CG ON CG.ID=C.CARI_GRUP
LEFT JOIN ILILCE ILCE ON ILCE.ID=CA.ILILCE
LEFT JOIN ILILCE SEHIR ON SEHIR.ID=ILCE.USTID
LEFT JOIN YETKILI YET ON YET.CARI=C.ID 
LEFT JOIN ULKE ON ULKE.ID=CA.ULKE
LEFT JOIN CARI_OZEL_KOD_1 KOD1 ON KOD1.ID=C.CARI_OZEL_KOD_1
LEFT JOIN CARI_OZEL_KOD_2 KOD2 ON KOD2.ID=C.CARI_OZEL_KOD_2
LEFT JOIN CARI_OZEL_KOD_3 KOD3 ON KOD3.ID=C.CARI_OZEL_KOD_3
LEFT JOIN CARI_OZEL_KOD_4 KOD4 ON KOD4.ID=C.CARI_OZEL_KOD_4
LEFT JOIN CARI_OZEL_KOD_5 KOD5 ON KOD5.ID=C.CARI_OZEL_KOD_5
WHERE C.ID>0 /*SART*/
";
        }

        public override void AktarimBaslat()
        {
            base.AktarimBaslat();

            // A null table or zero rows means no file, only the DataLayer.HataMesaj message.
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
            XmlElement root = xDoc.DocumentElement;
            xDoc.InsertBefore(xDec, root);

            XmlElement arrayElementi = xDoc.CreateElement("ArrayOfclsMusteriIntegration");
            xDoc.AppendChild(arrayElementi);

            foreach (DataRow row in tbListe.Rows)
            {

                XmlElement parentNode = xDoc.CreateElement("clsMusteriIntegration");
                arrayElementi.AppendChild(parentNode);

                // Referans carries the numeric ID and ErpKod2 the account code. MerkezKod is empty
                // and Durum is the fixed "0" for every row.
                parentNode.AppendChild(getCellXml(xDoc, "Referans", row["ID"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "ErpKod2", row["KOD"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "MerkezKod", ""));
                parentNode.AppendChild(getCellXml(xDoc, "Durum", "0"));

                string unvan = row["AD"].ToString();
                string kisit = row["EK_AD"].ToString();
                string ilgilikisi = row["YETKILI"].ToString();

                // An empty EK_AD, including a null one since DBNull.ToString gives "", falls back
                // to the title in AD. The same holds for a missing contact, so Kisaad and
                // IlgiliKisi are empty only when AD is.
                if (kisit == "")
                    kisit = unvan;
                 if (ilgilikisi == "")
                    ilgilikisi = unvan;
                 
                
                parentNode.AppendChild(getCellXml(xDoc, "Kisaad",kisit ));
                parentNode.AppendChild(getCellXml(xDoc, "Unvan", unvan ));
                parentNode.AppendChild(getCellXml(xDoc, "IlgiliKisi", ilgilikisi));
                parentNode.AppendChild(getCellXml(xDoc, "IlgiliKisi2", ""));

                string adres1 = row["ADRES"].ToString();
                // Adres1 is the text that DataLayer.MetinParcasi returns for the address with a
                // limit of 50. Adres2 is the address with every occurrence of that text removed.
                string ad = DataLayer.MetinParcasi(adres1, 50);
                string ad2 = string.Empty;
                // Skipping Replace for an empty address leaves Adres2 empty. Replace throws
                // ArgumentException when its search string is empty.
                if (adres1.Length > 0)
                    ad2 = adres1.Replace(ad, "");
 
                parentNode.AppendChild(getCellXml(xDoc, "Adres1", ad ));
                parentNode.AppendChild(getCellXml(xDoc, "Adres2", ad2));
                parentNode.AppendChild(getCellXml(xDoc, "MerkezIlTextKod", ""));
                // Province and district are sent only as referans values, by name, with the
                // text-code and neighbourhood elements left empty.
                parentNode.AppendChild(getCellXml(xDoc, "MerkezIlReferans", row["SEHIR"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "MerkezIlceTextKod", ""));
                parentNode.AppendChild(getCellXml(xDoc, "MerkezIlceReferans", row["ILCE"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "MerkezSemtTextKod", ""));
                parentNode.AppendChild(getCellXml(xDoc, "MerkezSemtReferans", ""));
                parentNode.AppendChild(getCellXml(xDoc, "Ulke", row["ULKE"].ToString()));

                string tckn = row["KIMLIK_NO"].ToString();
                parentNode.AppendChild(getCellXml(xDoc, "TCKimlikno", tckn));
                parentNode.AppendChild(getCellXml(xDoc, "PostaKod", row["POSTA_KODU"].ToString()));
                // Parentheses, underscores and hyphens are removed but spaces stay, so "(0312)
                // 555-12_34" becomes "0312 5551234". The same cleanup applies to the mobile and
                // fax numbers.
                string tel = row["TELEFON"].ToString().Replace("(","").Replace(")","").Replace("_","").Replace("-","");
                string tel2 = row["TELEFON_CEP"].ToString().Replace("(", "").Replace(")", "").Replace("_", "").Replace("-", "");
                string fax = row["FAX"].ToString().Replace("(", "").Replace(")", "").Replace("_", "").Replace("-", "");
                parentNode.AppendChild(getCellXml(xDoc, "Telefon", tel));
                parentNode.AppendChild(getCellXml(xDoc, "Telefon2", tel2));
                parentNode.AppendChild(getCellXml(xDoc, "Faks", fax));
                parentNode.AppendChild(getCellXml(xDoc, "VD", row["VERGI_DAIRESI"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "VergiDairesiTextKod", ""));
                // The tax office name fills both VD and VergiDairesiReferans.
                parentNode.AppendChild(getCellXml(xDoc, "VergiDairesiReferans", row["VERGI_DAIRESI"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "VN", row["VERGI_NUMARASI"].ToString()));

                // The group name feeds Grupkod, MusteriGrupReferans and Ekgrupkod, while
                // MusteriEkGrupReferans takes the first special code, OZELKOD1.
                parentNode.AppendChild(getCellXml(xDoc, "Grupkod", row["GRUP"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "MusteriGrupTextKod", ""));
                parentNode.AppendChild(getCellXml(xDoc, "MusteriGrupReferans", row["GRUP"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "Ekgrupkod", row["GRUP"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "MusteriEkGrupTextKod", ""));
                parentNode.AppendChild(getCellXml(xDoc, "MusteriEkGrupReferans", row["OZELKOD1"].ToString()));
                // ISKONTO and VADE are written in their text form with no parsing, so a null
                // becomes an empty element.
                parentNode.AppendChild(getCellXml(xDoc, "IskontoOran", row["ISKONTO"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "VadeGun", row["VADE"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "EMail", row["EMAIL"].ToString()));
                parentNode.AppendChild(getCellXml(xDoc, "Www", row["WEB"].ToString()));
                // KdvMuaf and CalismaTip get the same constants, "0" and "2", on every row.
                parentNode.AppendChild(getCellXml(xDoc, "KdvMuaf", "0"));
                parentNode.AppendChild(getCellXml(xDoc, "CalismaTip", "2"));
            }

            xDoc.Save(exportFileName);

            MessageBox.Show("Dosya Oluştu\r\n" + exportFileName, "Bilgi", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
