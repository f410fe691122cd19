using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Data;

namespace ErpImport
{
    /// <summary>
    /// Export sınıfı
    /// </summary>
    internal class export
    {
        public DataTable tbListe;
        /// <summary>
        ///1.aşamada proje adı tanımlanır
        /// </summary>
        public string name
        {
            get;
            set;
        }
         /// <summary>
        ///2.aşamada transfer edilecek dosyaya uygun filtreleme yapılır
        /// </summary>
        public List<exportFilterObje> filtreler = new List<exportFilterObje>();
        /// <summary>
        ///3.aşamada transfer edilecek filtrelerdeki dosyalar atılır
        /// </summary>
        public string filtreMetin = string.Empty;
        /// <summary>
        /// having filtresiyle aynı mantıkta
        /// </summary>
        public string havingMetin = string.Empty;
        /// <summary>
        ///4.aşamada atanılan dosyalar sorgu olarak atılır
        /// </summary>
        public string Sorgu = string.Empty;
        /// <summary>
        ///Transferi yapılacakların bölümünün panelde başlaması 
        /// </summary>
        /// <param name="PNL"></param>
        public void exportSablonYukle(ref Panel PNL)
        {
            int Y = 0;
            foreach (exportFilterObje rw in filtreler)
            {
                TableLayoutPanel pnl = rw.GetPanel();
                pnl.Location = new Point(1, Y);
                // Panels are stacked vertically with a one-pixel gap. Each top edge is the sum of
                // the earlier heights plus one per panel.
                Y += pnl.Height + 1;
                pnl.Width = 320;
                pnl.BackColor = System.Drawing.Color.Gainsboro;
                PNL.Controls.Add(pnl);
            }
        }
       /// <summary>
       ///Aktarıma başlamak için gerekli olan başlangıç değerleri tanımlanır
       /// </summary>
        public virtual void AktarimBaslat()
        {
            filtreMetin = string.Empty;
            havingMetin = string.Empty;
            foreach (exportFilterObje rw in filtreler)
            {
                // Filters whose table is "having" are collected separately from the WHERE text.
                // Both collections are rebuilt from scratch on every run.
                if (rw.table != "having")
                {
                    
                    string txt = rw.GetWhere();
                    if (txt != null && txt != "")
                        filtreMetin += txt + "\r\n";
                }
                else
                {

                    string txt = rw.GetWhere();
                    if (txt != null && txt != "")
                        havingMetin += txt + "\r\n";
                }
            }
            if (tbListe == null)
                tbListe = new DataTable();
            // Clearing keeps the columns from an earlier run and reuses the same table object.
            tbListe.Rows.Clear();
            string SQL = Sorgu.Replace("/*SART*/", filtreMetin);
            //yukarıdaki işlem "where" cümlesini karşılatma için kullanılır
            if (havingMetin != string.Empty)
            {
                SQL = SQL.Replace("/*having*/", " HAVING " + havingMetin);
            }
            //burada "having" cümlesini karşılaştırmak için kullanılır ve aslında diğeriyle eşit işleve sahiptirler 
            DataLayer.HataMesaj = null;
            DataLayer.TabloDoldur(ref tbListe, SQL, ErpProgram.dbInfo);
            // An empty result is reported through HataMesaj too, which the exporters show.
            if (tbListe != null && tbListe.Rows.Count == 0) DataLayer.HataMesaj = new Exception("Aktarılacak Kayıt Bulunamadı ..!");
        }
        
        public DataSet dataSet
        {
            get;
            set;
        }

        public string exportFileName = string.Empty;
        public string exportFileNameSafe = string.Empty;
        public bool SabitDosyaAdi;
        /// <summary>
        /// XML veri hücresi oluşturma
        /// </summary>
        /// <param name="XDOC"></param>
        /// <param name="Name"></param>
        /// <param name="Value"></param>
        /// <returns></returns>
        public XmlElement getCellXml(XmlDocument XDOC, string Name, string Value)
        {
            XmlElement cell = XDOC.CreateElement(Name);
            // An empty value produces an element with no text node, written as an empty tag. Any
            // other value becomes the element's text.
            if (Value != string.Empty)
            {
                XmlText cellText = XDOC.CreateTextNode(Name);
                if (Value.Equals(string.Empty))
                    cellText.Value = null;
                else
                    cellText.Value = Value;
                cell.AppendChild(cellText);
            }
            return cell;
        }
    }
}
