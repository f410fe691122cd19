/*
 * Finds or creates barcode groups and stock barcodes through SQL text sent to DataLayer. An
 * existing row's ID is returned unchanged; otherwise a new ID from SQLSequences is inserted.
 */
using System;
using System.Windows.Forms;

namespace ErpImport
{
    class StokBarkod : Alanlar
    {
        /// <summary>
        /// Matches the group name without regard to case, reading 0 as not found. A new group
        /// returns its ID, or -1 when the insert fails.
        /// </summary>
        public long StokBarkodGrupId(string GrupAd)
        {
            long GrupId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD_GRUP WHERE UPPER(AD)='" + SqlMetin(GrupAd.ToUpper()) + "'", 0, ErpProgram.dbInfo);
            if (GrupId == 0)
            {
                GrupId = DataLayer.SQLSequences("STOK_BARKOD_GRUP", ErpProgram.dbInfo);
                if (DataLayer.SQLCalistir("INSERT INTO STOK_BARKOD_GRUP (ID,AD) VALUES (" + GrupId.ToString() + ",'" + SqlMetin(GrupAd) + "')", ErpProgram.dbInfo))
                {
                    return GrupId;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return GrupId;
            }

        }

        /// <summary>
        /// An existing barcode, matched exactly, returns its ID and nothing is updated. Otherwise a
        /// row is inserted with TERAZI_SIRA_NO, group and AKTIF fixed at 0, 0 and 1, and KISAYOL
        /// taken from postaGozukurmu. A failed insert returns 0.
        /// </summary>
        public long StokBarkodKaydet(string Barkod, long StokStokBirimId, long StokRenkId = 0, long StokBedenId = 0, long StokDropId = 0, long Miktar = 0, string BarkodAd = "", bool postaGozukurmu = false)
        {
            long Id = 0;
            long BarkId = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BARKOD WHERE BARKOD='" + SqlMetin(Barkod) + "'", 0, ErpProgram.dbInfo);
            decimal BrmCarpan = DataLayer.SQLDecimal("SELECT TOP 1 CARPAN FROM STOK_STOK_BIRIM WHERE ID=" + StokStokBirimId.ToString(), 0, ErpProgram.dbInfo);
            if (BarkId == 0)
            {
                string gzkr = postaGozukurmu ? "1" : "0";
                Id = DataLayer.SQLSequences("STOK_BARKOD", ErpProgram.dbInfo);
                string ic_Barkod = "";
                // The internal barcode comes from STOK_IC_BARKOD_OLABILECEKLER only when CARPAN is
                // not 1, which includes the 0 returned for an unknown unit; otherwise IC_BARKOD is
                // left empty.
                if (BrmCarpan != 1)
                {
                    ic_Barkod = DataLayer.SQLString("DECLARE @STK Bigint=(SELECT TOP 1 STOK FROM STOK_STOK_BIRIM WHERE ID=" + StokStokBirimId.ToString() + ") EXEC STOK_IC_BARKOD_OLABILECEKLER @STOK=@STK", "", ErpProgram.dbInfo);
                }
                string Komut = "INSERT INTO STOK_BARKOD (ID,STOK_STOK_BIRIM,BARKOD,IC_BARKOD,STOK_RENK,STOK_BEDEN,STOK_DROP,MIKTAR,TERAZI_SIRA_NO,STOK_BARKOD_GRUP,AKTIF,AD,KISAYOL) VALUES ";
                Komut += "(" + Id.ToString() + "," + StokStokBirimId.ToString() + ",'" + SqlMetin(Barkod) + "','" + SqlMetin(ic_Barkod) + "'," + StokRenkId.ToString() + "," + StokBedenId.ToString() + "," +
                         StokDropId.ToString() + "," + Miktar.ToString() + ",0,0,1,'" + SqlMetin(BarkodAd) + "'," + gzkr + ")";
                if (DataLayer.SQLCalistir(Komut, ErpProgram.dbInfo))
                {
                    return Id;
                }
                else
                {
                    return 0;
                }

            }
            else
            {
                return BarkId;
            }
            

        }
    }
}
