/*
 * Adds one address per row of the grid's Excel table to an existing customer. Each row's customer
 * code is looked up in CARI, and its cells, read through the Alanlar fields registered in the
 * constructor, are handed to CariAdres.CariAdresId. A row whose customer is missing, or whose save
 * gives no ID, gets a message and is skipped, and the loop moves on. SatirNo and HataSay are
 * shared with the base template and are reset at the start of every run. AktarimBaslat is the
 * entry point: it runs Aktar and then the base step.
 */
using System.Data;
using System.Windows.Forms;

namespace ErpImport
{
    /// <summary>
    /// Adds addresses to customers that already exist, found by their code (CARI.KOD).
    /// </summary>
    class CariAdresAktarim : Sablonlar.Sablon
    {
        /// <summary>
        /// Counts only the empty-grid check at the start of Aktar; per-row failures are written
        /// with HataYaz but not counted here.
        /// </summary>
        short HataSay;
        internal Alanlar cariKod = new Alanlar("CariKodu", "KOD", true, "CARI", "nvarchar", 100, 0, "", "", "Genel");
        internal Alanlar VAdresAd = new Alanlar("V.AdresAdı", "AD", true, "CARI_ADRES", "nvarchar", 50, 0, "İŞ", "", "Genel");
        internal Alanlar VAdres = new Alanlar("V.Adres", "ADRES", true, "CARI_ADRES", "nvarchar", 150, 0, "", "", "Genel");
        /// <summary>
        /// Its table is "temp" and it is never written on its own: Aktar passes it only to
        /// IlceDegerGetir together with VIlce.
        /// </summary>
        internal Alanlar VSehir = new Alanlar("V.Sehir", "ILILCE", false, "temp", "nvarchar", 50, 0, "", "", "Genel");
        internal Alanlar VIlce = new Alanlar("V.Ilce", "ILILCE", true, "CARI_ADRES", "bigint", 0, 0, "", "ILILCE_W", "Genel");
        internal Alanlar VPostaKodu = new Alanlar("V.PostaKutusu", "POSTA_KUTUSU", false, "CARI_ADRES", "nvarchar", 10, 0, "", "", "Genel");
        internal Alanlar VYetkili = new Alanlar("V.Yetkili", "YETKILI", false, "CARI_ADRES", "nvarchar", 100, 0, "", "", "Genel");
        internal Alanlar VEnlem = new Alanlar("V.Enlem", "ENLEM", false, "CARI_ADRES", "nvarchar", 20, 0, "", "", "Genel");
        internal Alanlar VBoylam = new Alanlar("V.Boylam", "BOYLAM", false, "CARI_ADRES", "nvarchar", 20, 0, "", "", "Genel");
        internal Alanlar VTelefon = new Alanlar("V.Telefon", "TELEFON", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar VTelefonCep = new Alanlar("V.TelefonCep", "TELEFON_CEP", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar VFaks = new Alanlar("V.Faks", "FAX", true, "CARI_ADRES", "nvarchar", 15, 0, "", "", "Genel");
        internal Alanlar VEMail = new Alanlar("V.EMail", "EMail", true, "CARI_ADRES", "nvarchar", 150, 0, "", "", "Genel");
        /// <summary>
        /// Its cell is passed as the last argument of CariAdresId.
        /// </summary>
        internal Alanlar VGun = new Alanlar("V.Gün", "GUN", false, "CARI_ADRES", "bigint", 0, 0, "", "GUN", "Genel");

        public CariAdresAktarim()
        {
            SablonAdi = "Cari Adres Aktarımı";
            SablonSinif = "CARİ";
            // VAdresAd, VIlce and VGun are the only fields left out of this list.
            cariKod.SabitOlamaz = true;
            VAdres.SabitOlamaz = true;
            VSehir.SabitOlamaz = true;
            VPostaKodu.SabitOlamaz = true;
            VYetkili.SabitOlamaz = true;
            VEnlem.SabitOlamaz = true;
            VBoylam.SabitOlamaz = true;
            VTelefon.SabitOlamaz = true;
            VTelefonCep.SabitOlamaz = true;
            VFaks.SabitOlamaz = true;
            VEMail.SabitOlamaz = true;
            // All fourteen fields go into AlanListesi in this order.
            AlanListesi.Add(cariKod);
            AlanListesi.Add(VAdresAd);
            AlanListesi.Add(VAdres);
            AlanListesi.Add(VSehir);
            AlanListesi.Add(VIlce);
            AlanListesi.Add(VPostaKodu);
            AlanListesi.Add(VYetkili);
            AlanListesi.Add(VEnlem);
            AlanListesi.Add(VBoylam);
            AlanListesi.Add(VTelefon);
            AlanListesi.Add(VTelefonCep);
            AlanListesi.Add(VFaks);
            AlanListesi.Add(VEMail);
            AlanListesi.Add(VGun);
        }

        public void Aktar(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // Reset so that the progress value and row count start from row 1 on every run.
            SatirNo = 0;
            HataSay = 0;
            // A grid with no data source or no rows stops here before any database lookup.
            if (GRD.DataSource == null | GRD.Rows.Count == 0)
            {
                HataSay++;
                HataYaz("Excel Dosyası Seçilmedi veya Boş", ref TXT);
            }
            if (HataSay > 0)
                return;

            // The grid must be bound directly to a DataTable; any other source type makes this
            // cast throw.
            DataTable tb = (DataTable)GRD.DataSource;
            // Maximum is one more than the row count, so the bar ends one step short of full: with
            // 10 rows, Maximum is 11 and the last Value is 10.
            PBAR.Maximum = tb.Rows.Count + 1;
            PBAR.Minimum = 0;
            PBAR.Value = 0;
            foreach (DataRow row in tb.Rows)
            {
                // Checked before each row, so stopping leaves the addresses of earlier rows saved.
                if (ErpProgram.IslemDursun)
                    break;
                SatirNo++;
                PBAR.Value = SatirNo;
                string txKod = DegerGetir(cariKod, row);
                // txKod is placed in the SQL exactly as DegerGetir returns it; no quotes are added
                // here. Any ID of zero or less counts as not found.
                long cariId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM CARI WHERE KOD=" + txKod, -1, ErpProgram.dbInfo);
                if (cariId <= 0)
                {
                    HataYaz("Cari Bulunamadı...! Kod = " + txKod, ref TXT);
                    continue;
                }
                // long.Parse throws on text that is not a whole number, and nothing here catches
                // it, so such a row ends the whole loop.
                long ilce = long.Parse(IlceDegerGetir(VSehir, VIlce, row));
                string adresAd = DegerGetir(VAdresAd, row);
                // An empty name, which arrives as the two-quote literal, is replaced by the
                // field's Varsayilan wrapped in quotes.
                if (adresAd == "''") adresAd = "'" + VAdresAd.Varsayilan + "'";
                var adres = new CariAdres();
                long adresId = adres.CariAdresId(cariId, adresAd, DegerGetir(VAdres, row), ilce, false,
                    DegerGetir(VPostaKodu, row), DegerGetir(VYetkili, row), DegerGetir(VEnlem, row), DegerGetir(VBoylam, row),
                    DataLayer.TelFormat(DegerGetir(VTelefon, row)), DataLayer.TelFormat(DegerGetir(VTelefonCep, row)),
                    DataLayer.TelFormat(DegerGetir(VFaks, row)), DegerGetir(VEMail, row), 0, DegerGetir(VGun, row));
                // A failed save is only reported; the loop goes on with the next row.
                if (adresId <= 0)
                    HataYaz("Adres Kaydedilemedi. Kod = " + txKod, ref TXT);
            }
        }

        public override void AktarimBaslat(ref DataGridView GRD, ref TextBox TXT, ref ToolStripProgressBar PBAR)
        {
            // Aktar finishes before the base step runs, so the base sees the state after the
            // import.
            Aktar(ref GRD, ref TXT, ref PBAR);
            base.AktarimBaslat(ref GRD, ref TXT, ref PBAR);
        }
    }
}
