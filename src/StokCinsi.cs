/*
 * Stock type field definition adding nothing to Alanlar.
 */
using System.Windows.Forms;

namespace ErpImport
{
    class StokCinsi : Alanlar
    {
    }
}
