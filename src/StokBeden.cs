/*
 * Finds a size by trimmed name without regard to case, treating -1 as not found, and inserts it
 * under a new sequence ID when absent. A blank name is never inserted, and a failed insert returns
 * -1.
 */
using System;

namespace ErpImport
{
    class StokBeden : Alanlar
    {
        public long BedenEkle(string Ad)
        {
            long Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_BEDEN WHERE UPPER(AD)='" + SqlMetin(Ad.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            if (Id == -1 & Ad.Trim() != "")
            {
                Id = DataLayer.SQLSequences("STOK_BEDEN", ErpProgram.dbInfo);
                if (DataLayer.SQLCalistir("INSERT INTO STOK_BEDEN (ID,AD) VALUES (" + Id.ToString() + ",'" + SqlMetin(Ad.Trim()) + "')", ErpProgram.dbInfo))
                {
                    return Id;
                }
                else
                {
                    Id = -1;
                }
            }

            return Id;
        }

        public StokBeden()

        {

        }
    }
}
