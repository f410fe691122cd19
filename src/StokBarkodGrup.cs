/*
 * Barcode group field definition with no members beyond Alanlar.
 */
using System.Windows.Forms;

namespace ErpImport
{
    class StokBarkodGrup : Alanlar
    {
    }
}
