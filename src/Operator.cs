/*
 * Two plain enums list comparison operators and filter value kinds, numbered implicitly from zero.
 */
namespace ErpImport
{
   enum Operator
    {
        Esit,
        EsitDegil,
        BuyukEsit,
        KucukEsit,
        Buyuk,
        Kucuk,
        Aralik,
        Icerir
    }
    enum filterObjeType
    {
        Tarih,
        TarihSaat,
        Metin,
        Sayi,
        Liste,
        Secim
    }
}
