/*
 * Holds two strings, AD and CONNECTION, each behind an internal read-write property that stores
 * and returns the value unchanged.
 */
namespace ErpImport
{
    class DListe
    {
        string ad;

        internal string AD
        {
            get { return ad; }
            set { ad = value; }
        }
        string connection; 

        internal string CONNECTION
        {
            get { return connection; }
            set { connection = value; }
        }
    }
}
