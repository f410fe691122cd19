/*
 * Finds stock groups by name under a parent group, and inserts new ones with a long list of
 * defaulted settings. It returns -1 when a group is not found and not added, or when the insert
 * fails.
 */
using System;
using System.Windows.Forms;

namespace ErpImport
{
    class StokGrup : Alanlar
    {
        /// <summary>
        /// A null USTID is compared as 0, so UstId 0 searches top-level groups. With YoksaEkle
        /// false, a missing group returns -1.
        /// </summary>
        public long StokGrupId(string StokGrupAd, long UstId = 0, bool YoksaEkle = true)
        {
            StokGrupAd = StokGrupAd.Trim();
            long Id = -1;
            Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_GRUP WHERE UPPER(AD)='" + SqlMetin(StokGrupAd.Trim().ToUpper()) + "' AND ISNULL(USTID,0)=" + UstId.ToString() + "", -1, ErpProgram.dbInfo);

            if (Id == -1 & YoksaEkle)
            {
                Id = StokGrupKaydet(StokGrupAd, UstId);
            }
            return Id;
        }

        /// <summary>
        /// The VALUES text follows the order of the column list, so a column added to the list
        /// needs its value added at the same position.
        /// </summary>
        public long StokGrupKaydet(string StokGrupAd, long UstId = 0, long StokVergi = 0, 
                                    long StokTevkifListe = 0, long StokOtvListe = 0, long StokBirim = 0,
                                   bool SerinoZorunlu = false, long Yazici = 0, long Yazici2 = 0, long Yazici3 = 0,
                                   string Renk = null, long Sira = 0, bool Kisayol = true, 
                                   decimal KarMarji = 0, decimal Prim = 0, decimal Puan = 0, long PuanYuzde = 0, 
                                   string KodBaslangic = "", bool Aktif = true, bool Webdeyayinlanir = false,
                                   bool PromonyonDisi = false, long StokBedenGrubu=0,
                                   string Iskonto="", string IskontoAlis="", bool ResimPostaGozulurmu=false, bool Garsoniye=false)
        {
            long Id = 0;
            Id = DataLayer.SQLSequences("STOK_GRUP", ErpProgram.dbInfo);
            string Komut = "INSERT INTO STOK_GRUP(ID , USTID , AD , STOK_VERGI , STOK_TEVKIF_LESTE , STOK_OTV_LISTE , STOK_BIRIM , SERINO_ZORUNLU , YAZICI , YAZICI_2 , YAZICI_3 , RENK , SIRA , KISAYOL , KARMARJI , PRIM , PUAN , PUAN_YUZDE , KOD_BASLANGICI , AKTIF , WEBDEYAYINLANIRMI , PROMASYON_DISI , STOK_BEDEN_GRUBU , ISKONTO , ISKONTO_ALIS , RESIM_POSTA_GOZUKURMU , GARSONIYE ) VALUES (";
            Komut += Id.ToString() + "," + UstId.ToString() + ",'" + SqlMetin(StokGrupAd) + "',";
            // A zero tax ID is replaced by the first STOK_VERGI row whose KDV_PAREKENDE is 18, or
            // 0 when there is none.
            if (StokVergi == 0)
			    StokVergi = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_VERGI WHERE KDV_PAREKENDE=18", 0, ErpProgram.dbInfo);
            Komut += StokVergi.ToString() + "," + StokTevkifListe.ToString() + "," + StokOtvListe.ToString() + ",";
            // A zero unit becomes the STOK_BIRIM row named 'Adet', or 0 if there is none.
            if (StokBirim == 0)

                StokBirim = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BIRIM WHERE AD='Adet'", 0, ErpProgram.dbInfo);
            Komut += StokBirim.ToString() + "," + DegerVer(SerinoZorunlu) + "," + Yazici.ToString() + "," + Yazici2.ToString() + "," + Yazici3.ToString() + ",";
            // A null colour is written as SQL null; any other text is escaped and quoted.
            if (Renk != null)
            {
                Renk = "'" + SqlMetin(Renk) + "'";
            }
            else
            {
                Renk = "null";
            }
            Komut += Renk + "," + Sira.ToString() + "," + DegerVer(Kisayol) + "," + DataLayer.RakamSQL(KarMarji) + "," + DataLayer.RakamSQL(Prim) + "," + DataLayer.RakamSQL(Puan) + "," + PuanYuzde.ToString() + ",'" + SqlMetin(KodBaslangic) + "',";
            Komut += DegerVer(Aktif) + "," + DegerVer(Webdeyayinlanir) + "," + DegerVer(PromonyonDisi) + "," + StokBedenGrubu.ToString()+",'"+SqlMetin(Iskonto)+"','"+SqlMetin(IskontoAlis)+"',"+DegerVer(ResimPostaGozulurmu)+","+ DegerVer(Garsoniye) +")";
            if (DataLayer.SQLCalistir(Komut, ErpProgram.dbInfo))
            {
                return Id;
            }
            else
            {
                Id = -1;
            }



            return Id;


        }
        public StokGrup()

        {

        }
    }
}
