/*
 * Plain settable values: product, barcode, origin and document series and numbers, and an
 * only-with-picking flag.
 */
namespace PrilaTec.Dialogs.ViewModels
{
    public class SearchParams
    {
        public string Product { get; set; }
        public string BarCode { get; set; }
        public string OriginSerie { get; set; }
        public int? OriginNumber { get; set; }
        public string DocumentSerie { get; set; }
        public int? DocumentNumber { get; set; }
        public bool OnlyWithPicking { get; set; }
    }
}
