/*
 * Finds a drop by trimmed name without regard to case, or inserts it under a new sequence ID. A
 * blank name always returns -1, as does a failed insert, so -1 means no usable ID.
 */
using System;

namespace ErpImport
{
    class StokDrop : Alanlar
    {
        public long DropEkle(string Ad)
        {
            long Id = DataLayer.SQLInt64("SELECT TOP 1 ID FROM STOK_DROP WHERE UPPER(AD)='" + SqlMetin(Ad.Trim().ToUpper()) + "'", -1, ErpProgram.dbInfo);
            if (Id == -1 & Ad.Trim() != "")
            {
                Id = DataLayer.SQLSequences("STOK_DROP", ErpProgram.dbInfo);
                if (DataLayer.SQLCalistir("INSERT INTO STOK_DROP (ID,AD) VALUES (" + Id.ToString() + ",'" + SqlMetin(Ad.Trim()) + "')", ErpProgram.dbInfo))
                {
                    return Id;
                }
                else
                {
                    Id = -1;
                }
            }
            else if (Ad.Trim() == "")
            {
                Id = -1;
            }

            return Id;

        }

        public StokDrop()

        {

        }
    }
}
