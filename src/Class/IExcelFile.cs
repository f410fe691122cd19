/*
 * Loads a spreadsheet or CSV file into a DataSet, either from a given path or from a path the user
 * picks in a file dialog. Both constructors lead to one reader routine that checks the file, picks
 * a matching ExcelDataReader reader, converts every sheet to a DataTable, times the conversion and
 * collects the sheet names. Read failures are caught, and a message is recorded in the text
 * property, so callers inspect the properties after construction.
 */
using ExcelDataReader;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
namespace ErpImport.Class
{
    class IExcelFile
    {
        /// <summary>
        /// Set true only after a successful read; the not-found, wrong-type and cancelled-dialog
        /// paths set it false.
        /// </summary>
        bool durum;
        private string aciklama;
        private DataSet excelDataSet;
        /// <summary>
        /// Milliseconds spent converting the file to the DataSet, not counting opening the file or
        /// creating the reader.
        /// </summary>
        private long sureMs;
        /// <summary>
        /// Sheet names in the order the DataSet holds its tables; null until a read reaches the
        /// sheet-listing step.
        /// </summary>
        private List<string> sayfalar;
        private string dosyaAdi;

        public bool Durum { get => durum; set => durum = value; }
        public string Aciklama { get => aciklama; set => aciklama = value; }
        public DataSet ExcelDataSet { get => excelDataSet; set => excelDataSet = value; }
        public long SureMs { get => sureMs; set => sureMs = value; }
        public List<string> Sayfalar { get => sayfalar; set => sayfalar = value; }
        public string DosyaAdi { get => dosyaAdi; set => dosyaAdi = value; }

        /// <summary>
        /// Reads the given path directly without a dialog; check the status properties afterwards,
        /// since read errors are not thrown to the caller.
        /// </summary>
        public IExcelFile(string Dosya)
        {
            
            DataSetOlustur(Dosya);
        }
        public IExcelFile()
        {
            string fileName = string.Empty;

            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Filter = "Excel Dosyası |*.xlsx|" +
                    "Excel 97 - 2003" + "|*.xls|" +
                    "CSV Dosyası" + "|*.csv";
                // FilterIndex is one-based, so 1 preselects the first filter, the .xlsx entry.
                fileDialog.FilterIndex = 1;
                
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    fileName = fileDialog.FileName;
                    DataSetOlustur(fileName);
                    // Returning here skips the no-selection message below, keeping the values set
                    // by the read.
                    return;
                }
                aciklama = "Dosya Seçilmedi";
                durum = false;
            }
        }
        /// <summary>
        /// Rejects missing files and unsupported extensions with a message, otherwise reads every
        /// sheet; exceptions while reading are caught and shown to the user in a message box.
        /// </summary>
        void DataSetOlustur(string Dosya)
        {
            if (File.Exists(Dosya))
            {
                
                // The path is recorded before the extension check, so it is kept even when the
                // file type is rejected.
                dosyaAdi = Dosya;
                // Lower-casing lets names such as Data.XLSX pass the comparisons below.
                string FileExtension = Path.GetExtension(Dosya).ToLower();
                if (FileExtension == ".xls"
                        || FileExtension == ".xlsx"
                        || FileExtension == ".csv")
                {
                    
                    try
                    {
                        using (FileStream stream = new FileStream(Dosya, FileMode.Open, FileAccess.Read))
                        {

                            // Excel'i okur. Ekstension ile dosya tipine göre okumayı ayarlar
                            IExcelDataReader reader = null;
                            if (FileExtension == ".xls")
                            {
                                reader = ExcelReaderFactory.CreateBinaryReader(stream);
                            }
                            else if (FileExtension == ".xlsx")
                            {
                                reader = ExcelReaderFactory.CreateOpenXmlReader(stream);
                            }
                            else if (FileExtension == ".csv")
                            {
                                reader = ExcelReaderFactory.CreateCsvReader(stream);
                            }
                            //zaman hesaplaması için
                            var stopWatch = new Stopwatch();
                            // Started after the reader is chosen, so the time covers only the
                            // AsDataSet conversion.
                            stopWatch.Start();
                            using (reader)
                            {
                                
                                // UseHeaderRow turns the first row of each sheet into column
                                // names, so a sheet with a header and 10 rows yields a table of 10
                                // rows.
                                ExcelDataSet = reader.AsDataSet(new ExcelDataSetConfiguration()
                                {
                                    ConfigureDataTable = (tableReader) => new ExcelDataTableConfiguration()
                                    {
                                        UseHeaderRow = true
                                    }
                                });
                            }
                            SureMs = stopWatch.ElapsedMilliseconds;
                            // Creating or emptying the list keeps it to the sheet names of this
                            // read only.
                            if (sayfalar == null)
                            {
                                sayfalar = new List<string>();
                            }
                            else
                            {
                                sayfalar.Clear();
                            }
                            if (ExcelDataSet.Tables.Count > 0)
                            {
                                foreach (DataTable dt in excelDataSet.Tables)
                                {
                                    sayfalar.Add(dt.TableName);
                                }
                            }
                            aciklama = "Dosya Okundu";
                            durum = true;
                        }

                    }
                    catch (Exception e)

                    {
                        aciklama = e.Message;
                        MessageBox.Show(e.Message);
                    }

                }
                else
                {
                    aciklama = "Dosya tipi uygun değil. Uzantı : " + FileExtension;
                    durum = false;
                }
            }
            else
            {
                aciklama = "Dosya Bulunamadı ..! [ " + Dosya + " ]";
                durum = false;

            }
        }
    }
}
