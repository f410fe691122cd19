/*
 * Updates stock selling prices found by barcode and, when mapped, the stock's last purchase price.
 * The constructor registers mapped fields in AlanListesi and two checkbox options in Parametreler.
 * AktarimBaslat runs Aktar and then the base template. Aktar loads current exchange rates once and
 * validates the mapping. Each row is then resolved from barcode to stock unit to stock, updates
 * the SON_ALIS columns, and updates or inserts the STOK_STOK_BIRIM_FIYAT row. The loop keeps the
 * UI responsive with Application.DoEvents and can be halted through ErpProgram.IslemDursun.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Data.OleDb;
using ExcelDataReader;

namespace ErpImport
{
    class FiyatGuncelleBarkod : Sablonlar.Sablon
    {
        short HataSay;
        /// <summary>
        /// A per-run snapshot of DOVIZ_KUR_SON_V, used when a row gives no purchase rate.
        /// </summary>
        DataTable TbKurlar;
        List<Alanlar> HaricAlanlar = new List<Alanlar>();
        List<Alanlar> Ondegerler = new List<Alanlar>();
        internal string text = "Barkodtan Fiyat Güncelle";
        internal Alanlar barkod = new Alanlar("Barkod", "BARKOD", true, "STOK_BARKOD", "nvarchar", 100, 0, "", "", "Genel");
        internal Alanlar fiyatAd = new Alanlar("FiyatAd", "STOK_FIYAT_AD", true, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, "", "STOK_FIYAT_AD", "Genel");
        internal Alanlar dovizAd = new Alanlar("DövizAd", "DOVIZ_AD", true, "STOK_STOK_BIRIM_FIYAT", "bigint", 0, 0, "1", "DOVIZ_AD", "Genel");
        internal Alanlar fiyat = new Alanlar("Fiyat", "FIYATI", true, "STOK_STOK_BIRIM_FIYAT", "decimal", 18, 8, "0", "", "Genel");
        internal Alanlar kdvDahil = new Alanlar("Kdv Dahil", "KDV_DAHILMI", true, "STOK_STOK_BIRIM_FIYAT", "bit", 0, 0, "Varsayılan", "Varsayılan|Dahil|Haric", "Genel");
        internal Alanlar sonAlisFiyat = new Alanlar("SonAlisFiyat", "SON_ALIS_FIYAT", true, "STOK", "decimal", 18, 8, "0", "", "Son Alış");  /// 18,8
        internal Alanlar sonAlisTarih = new Alanlar("SonAlisTarih", "SON_ALIS_TARIHI", true, "STOK", "datetime", 0, 0, "0", "", "Son Alış");
        internal Alanlar sonAlisDovizAd = new Alanlar("SonAlisDoviz", "SON_DOVIZ", true, "STOK", "bigint", 0, 0, "0", "DOVIZ_AD", "Son Alış");
        internal Alanlar sonAlisKur = new Alanlar("SonAlisKur", "SON_KUR", true, "STOK", "decimal", 18, 8, "0", "", "Son Alış");
        /// <summary>
        /// Both options are read from their ParamObje's Checked state and count as false when no
        /// object is attached.
        /// </summary>
        internal Alanlar prmFiyatYoksaEkle = new Alanlar("Fiyat Yoksa Ekle", "FIYAT_YOKSA_EKLE", true, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");
        internal Alanlar prmAlisFiyatKdvDahil = new Alanlar("Alış Fiyat Kdv Dahil", "ALIS_KDV_DAHIL", true, "PARAMETRE", "bit", 0, 0, "0", "Evet|Hayır", "Genel");
        public FiyatGuncelleBarkod()
        {
            this.SablonAdi = "Fiyat Güncelle Barkodtan";
            this.SablonSinif = "Fiyat Güncelle";
            barkod.SabitOlamaz = true;
            fiyat.SabitOlamaz = true;
            sonAlisFiyat.SabitOlamaz = true;
            sonAlisFiyat.DecimalCevrimYok = true;
            fiyat.DecimalCevrimYok = true;
            AlanListesi.Add(barkod);
            AlanListesi.Add(fiyatAd);
            AlanListesi.Add(dovizAd);
            AlanListesi.Add(fiyat);
            AlanListesi.Add(kdvDahil);
            AlanListesi.Add(sonAlisFiyat);
            AlanListesi.Add(sonAlisTarih);
            AlanListesi.Add(sonAlisDovizAd);
            AlanListesi.Add(sonAlisKur);
            Parametreler.Add(prmFiyatYoksaEkle);
            Parametreler.Add(prmAlisFiyatKdvDahil);
        }

        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
        private void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // This button is created only to be passed to DataLayer.Dursunmu.
            Button btn = new Button();
            // Clears any earlier stop request so this run does not end at its first row.
            ErpProgram.IslemDursun = false;
            HataSay = 0;
            TbKurlar = new DataTable();
            DataLayer.TabloDoldur(ref TbKurlar, "SELECT * FROM DOVIZ_KUR_SON_V", ErpProgram.dbInfo);
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }
            foreach (Alanlar item in AlanListesi)
            {
                if (item.Zorunlu)
                {
                    DataGridViewRow sbtSatir = item.SabitSatir;
                    if (item.Kolon == null & (sbtSatir == null || sbtSatir.Cells[2].Value == null) & item.Etiket != "V.BirimÇarpan")
                    {
                        HataSay++;
                        HataYaz("Mecburi Alan Boş Olamaz : " + item.Etiket, ref TXT);
                    }
                }
            }
            // At least one of the two price columns must be mapped.
            if (fiyat.Kolon.Count == 0 & sonAlisFiyat.Kolon.Count == 0)
            {
                HataSay++;
                HataYaz("Fiyat Alanı Yada AlışFiyatı Alanlarından Birisi Seçilmiş Olmalıdır.", ref TXT);
            }
            if (HataSay == 0)
            {
                DataTable tb = (DataTable)GRD.DataSource;
                // Unlike the account imports, Maximum equals the row count and Value grows by one
                // per row, so the bar ends full.
                PBAR.Maximum = tb.Rows.Count;
                PBAR.Minimum = 0;
                PBAR.Value = 0;
                foreach (DataRow row in tb.Rows)
                {
                    // Checked before each row. Rows already processed stay written when the loop
                    // returns.
                    if (ErpProgram.IslemDursun && DataLayer.Dursunmu(ref btn)) { return; }
                    PBAR.Value += 1;
                    Application.DoEvents();
                    bool _fiyatYoksaEkle = false;
                    bool _alisFiyatKdvDahil = false;
                    // The options are re-read for every row, and DoEvents lets the user change
                    // them during the run, so a change affects the rows that follow.
                    if (prmFiyatYoksaEkle.ParamObje != null) { _fiyatYoksaEkle = prmFiyatYoksaEkle.ParamObje.Checked; }
                    if (prmAlisFiyatKdvDahil.ParamObje != null) { _alisFiyatKdvDahil = prmAlisFiyatKdvDahil.ParamObje.Checked; }


                    string txBarkod = DegerGetir(barkod, row);
                    string txFiyatAd = DegerGetir(fiyatAd, row);
                    string txFiyat = DegerGetir(fiyat, row);
                    decimal decFiyat = DegerGetirDec(fiyat, row, 0);
                    string txkdvDahil = DegerGetir(kdvDahil, row);
                    string txDovizD = DegerGetir(dovizAd, row);
                    decimal decSonAlisFiyat = DegerGetirDec(sonAlisFiyat, row, 0);
                    string txSonAlisTarih = DegerGetir(sonAlisTarih, row); 
                    string txSonAlisDovizAd = DegerGetir(sonAlisDovizAd, row);
                    string txSonAlisKur = DegerGetir(sonAlisKur, row);

                    // DegerGetir output starting with "#Hata" is logged as the error text and the
                    // row is skipped.
                    if (txDovizD.StartsWith("#Hata"))
                    {
                        HataYaz(txDovizD, ref TXT);
                        continue;
                    }
                    if (txFiyatAd.StartsWith("#Hata"))
                    {
                        HataYaz(txFiyatAd, ref TXT);
                        continue;
                    }
                    // After mapping, only "1", "0" or "[V]" are accepted.
                    if (txkdvDahil != "1" & txkdvDahil != "0" & txkdvDahil != "[V]")
                    {
                        HataYaz("Kdv Dahil Değeri Geçersiz " + txkdvDahil, ref TXT);
                        continue;
                    }
                    // "[V]" takes the price name's own KDV_DAHILMI as '1' or '0', defaulting to
                    // '1' when the name is not found.
                    if (txkdvDahil == "[V]") { txkdvDahil = DataLayer.SQLString($"SELECT TOP 1 IIF(KDV_DAHILMI=1,'1','0') FROM STOK_FIYAT_AD WHERE ID={txFiyatAd}", "1", ErpProgram.dbInfo); }
                    // A zero price is rejected only when the price column is mapped. With only the
                    // purchase column mapped, the row continues with decFiyat at 0.
                    if (decFiyat == 0 & fiyat.Kolon.Count > 0)
                    {
                        HataYaz("Fiyat Değeri Geçerli Değil barkod : " + txBarkod +" , Fiyat : "+ txFiyat, ref TXT);
                        continue;
                    }
                    // A result of 0 means the barcode matched no stock unit.
                    long stokBirimId = DataLayer.SQLInt64($"SELECT TOP 1 STOK_STOK_BIRIM FROM STOK_BARKOD WHERE BARKOD={txBarkod}", 0L, ErpProgram.dbInfo);

                    if (stokBirimId == 0)
                    {
                        HataYaz($"{txBarkod} barkod bulunamadı", ref TXT);
                        continue;
                    }
                    long stokId = DataLayer.SQLInt64($"SELECT TOP 1 STOK FROM STOK_STOK_BIRIM WHERE ID=" + stokBirimId.ToString(), -1L, ErpProgram.dbInfo);
                    ///----------------------------------------------------------------------
                    /// Son Alış Fiyatı Güncelleniyor.
                    ///-----------------------------------------------------------------------
                    DateTime sonAlTarih = DateTime.Now;
                    // Runs only when the stock was found (stokId is -1 otherwise) and the purchase
                    // price column is mapped.
                    if (stokId > 0 & sonAlisFiyat.Kolon.Count > 0)
                    {
                        decimal alinanFiyat = DegerGetirDec(sonAlisFiyat, row, 0);
                       decimal dovizKur;
                        dovizKur = 0;
                        long sonAlDovId = 0L;
                        // A failed rate becomes 0 so the table is consulted. A failed date becomes
                        // MinValue, which leaves SON_ALIS_TARIHI unchanged. A failed currency
                        // becomes 1.
                        if (!decimal.TryParse(txSonAlisKur, out dovizKur)) { dovizKur = 0; }
                        if (!DateTime.TryParse(txSonAlisTarih, out sonAlTarih)) { sonAlTarih = DateTime.MinValue; }
                        if (!long.TryParse(txSonAlisDovizAd, out sonAlDovId)) { sonAlDovId = 1; }

                        if (dovizKur == 0)
                        {
                            // The lookup filters on the raw currency text and falls back to rate 1
                            // when no rate row matches.
                            System.Data.DataRow[] cRow = TbKurlar.Select($"DOVIZ_AD={txSonAlisDovizAd}");
                            if (cRow.Length > 0)
                            {
                                dovizKur = decimal.Parse(cRow[0]["SATIS"].ToString());
                            }
                            else
                            {
                                dovizKur = 1;
                            }
                        }
                        // Alış fiyatı KDV Dahilse, KDV-ile bölündüğünde fiyat Son kur elde edilir.
                        if (_alisFiyatKdvDahil) ///Alış Fiyatı KDV Dahil
                        {
                            decimal kdvOran = DataLayer.SQLDecimal("SELECT K.KDV_TOPTAN FROM STOK S INNER JOIN STOK_VERGI K ON K.ID=S.STOK_VERGI WHERE S.ID=" + stokId.ToString(), 0, ErpProgram.dbInfo);
                            // For example, 118 with KDV_TOPTAN 18 gives 118 / 1.18 = 100.
                            alinanFiyat = alinanFiyat / ((100 + kdvOran) / 100);   ///Alış Fiyatından çıkar.Dövizle çarpılacak.
                        }
                        string txUpd = "UPDATE STOK SET ";
                        // The last purchase price is stored in local currency. For example, a net
                        // 10 at rate 30 is written as "300.0000000".
                        txUpd = txUpd + "SON_ALIS_FIYAT=" + (alinanFiyat * dovizKur).ToString("#0.#000000").Replace(",", ".");
                        if (sonAlTarih != DateTime.MinValue) { txUpd = txUpd + ",SON_ALIS_TARIHI='" + sonAlTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'"; }
                        // The foreign-currency price, currency and rate are written only for
                        // currency IDs above 1. Local-currency rows leave these columns as they
                        // were.
                        if (sonAlDovId > 1)
                        {
                            txUpd = txUpd + ",SON_DOVIZ_FIYAT=" + alinanFiyat.ToString("#0.#000000").Replace(",", ".");
                            txUpd = txUpd + ",SON_DOVIZ = " + sonAlDovId.ToString();
                            txUpd = txUpd + ",SON_KUR=" + dovizKur.ToString("#0.#000000").Replace(",", ".");
                        }
                        txUpd = txUpd + " WHERE ID=" + stokId.ToString();
                        // This failure is appended to the text box directly, and the row still
                        // goes on to the price update.
                        if (DataLayer.SQLCalistir(txUpd, ErpProgram.dbInfo) == false)
                        {
                            TXT.Text += "Son Alış Değişmedi.\r\n" + DataLayer.HataMesaj.ToString();
                        }
                    }

                    ///----------------------------------------------------------------------
                    /// Varlıklı Fiyatları Günelliyor.
                    ///-----------------------------------------------------------------------
                    long sbsFiyatId = DataLayer.SQLInt64($"SELECT TOP 1 ID FROM STOK_STOK_BIRIM_FIYAT WHERE STOK_STOK_BIRIM={stokBirimId} AND STOK_FIYAT_AD={txFiyatAd}", 0L, ErpProgram.dbInfo);
                    // Updates only an existing price with a positive value. The && records the
                    // change in SEQUNCES_DEGISIKLIK only after the update succeeds, and a failure
                    // of either statement skips the row.
                    if (sbsFiyatId > 0 & decFiyat > 0)
                    {
                        if ((DataLayer.SQLCalistir($"UPDATE STOK_STOK_BIRIM_FIYAT SET FIYAT={decFiyat.ToString("#0.#000000000").Replace(",", ".")},DOVIZ_AD={txDovizD}, KDV_DAHILMI={txkdvDahil} WHERE ID=" + sbsFiyatId.ToString(), ErpProgram.dbInfo) && DataLayer.SQLCalistir("INSERT INTO SEQUNCES_DEGISIKLIK (KOD_PC,SEQUNCES,KULLANICI,ISLEM,TARIH,TABLO,ALAN) VALUES (0," + sbsFiyatId.ToString() + ",0,2,GETDATE(),'STOK_STOK_BIRIM_FIYAT',NULL);", ErpProgram.dbInfo)) == false)
                        {
                            HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                            continue;
                        }
                    }
                    else if (_fiyatYoksaEkle==false )
                    {
                        // Reached when no price row exists or decFiyat is not positive while
                        // adding is off. This includes rows where only the purchase price column
                        // is mapped.
                        HataYaz($"{txBarkod} barkodlu stok için değiştirilecek fiyat bulunamadı.", ref TXT);
                        continue;
                    }
                    else if (sbsFiyatId == 0)
                    {
                        // Inserts only when no price row exists. An existing row with a
                        // non-positive price is left alone even when adding is on. The insert uses
                        // decFiyat as read, which is 0 when the price column is unmapped.
                        long nSeq = DataLayer.SQLSequences("STOK_STOK_BIRIM_FIYAT", ErpProgram.dbInfo);
                        if (DataLayer.SQLCalistir($"INSERT INTO STOK_STOK_BIRIM_FIYAT (ID,STOK_STOK_BIRIM,STOK_FIYAT_AD,DOVIZ_AD,FIYAT,KDV_DAHILMI) "+
                                             $"VALUES ({nSeq.ToString()},{stokBirimId.ToString()},{txFiyatAd},{txDovizD},{decFiyat.ToString("#0.#000000000").Replace(",", ".")},{txkdvDahil})",
                                            ErpProgram.dbInfo )==false)
                        {
                            HataYaz(DataLayer.HataMesaj.ToString(), ref TXT);
                        }
                    }
                }
            }
        }
    }
}
