/*
 * Stores one material request line as a SQLite row, copying display fields from a base product and
 * from an optional related entry product. The two-product constructor fills both sets of fields.
 * Setting the quantity also announces the derived entry total, so bound views refresh. Sync,
 * SyncOn and the two document-line IDs are app-side state kept beside the product data.
 */
using Midavo.API.Fact.Client.Entities;
using Prism.Mvvm;
using SQLite;
using System;
namespace PrilaTec.Classes.Entities
{
    public class MaterialRequest : BaseClass
    {
        #region Fields

        private bool _Sync;
        private DateTime? _SyncOn;
        private decimal _Quantity = 1m;

        #endregion

        public Guid InternalID { get; set; } = Guid.NewGuid();

        #region Constructor

        public MaterialRequest() { }

        /// <summary>
        /// When BaseProduct is null, only InternalID is set. RelProduct is read only when it is
        /// non-null; when it is null, EntryProductID stays null, so HasEntryProduct is false and
        /// QuantityEntryTotal is zero.
        /// </summary>
        public MaterialRequest(Product BaseProduct, Product RelProduct) : this()
        {
            if (BaseProduct == null) return;

            ProductID = BaseProduct.ID;
            ProductCode = BaseProduct.Code;
            ProductWareHouse = BaseProduct.Warehouse;
            ProductColor = BaseProduct.Color;
            ProductSize = BaseProduct.Size;
            ProductDescription = BaseProduct.Name;
            ProductBarCode = BaseProduct.BarCode;
            ProductStock = (decimal)BaseProduct.Stock;


            if (RelProduct != null)
            {
                EntryProductID = RelProduct.ID;
                EntryProductCode = RelProduct.Code;
                EntryProductWareHouse = RelProduct.Warehouse;
                EntryProductColor = RelProduct.Color;
                EntryProductSize = RelProduct.Size;
                EntryProductDescription = RelProduct.Name;
                EntryProductBarCode = RelProduct.BarCode;
                DecimalsPlacesRel = RelProduct.DecimalsPlaces;



                // This is the entry-product quantity per base unit, taken from the base product
                // and defaulting to 1 when the base product has none. QuantityEntryTotal
                // multiplies it by Quantity.
                QuantityEntryBase = BaseProduct.MaterialRequestProductQtd ?? decimal.One;
                EntryProductStock = (decimal)RelProduct.Stock;
            }

            DecimalsPlaces = BaseProduct.DecimalsPlaces;
            // Set last, through the property setter, so that the QuantityEntryTotal notification
            // fires after DecimalsPlaces and QuantityEntryBase are already in place.
            Quantity = decimal.One;
        }


        #endregion

        #region Properties

        #region Base Properties


        /// <summary>
        /// Local row key, assigned by SQLite on insert. This is separate from InternalID, which is
        /// the Guid generated when the object is constructed.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public Guid ProductID { get; set; }
        public Guid? EntryProductID { get; set; }


        #region Fields Visual

        public string ProductCode { get; set; }

        public string ProductWareHouse { get; set; }

        public string ProductColor { get; set; }

        public string ProductSize { get; set; }

        public string ProductDescription { get; set; }

        public string ProductBarCode { get; set; }

        public decimal ProductStock { get; set; }


        public string EntryProductCode { get; set; }

        public string EntryProductWareHouse { get; set; }

        public string EntryProductColor { get; set; }

        public string EntryProductSize { get; set; }

        public string EntryProductDescription { get; set; }

        public string EntryProductBarCode { get; set; }

        public decimal EntryProductStock { get; set; }
        #endregion



        public int DecimalsPlaces { get; set; }
        public int DecimalsPlacesRel { get; set; }



        /// <summary>
        /// Appends warehouse, color and size to the code, each preceded by a backslash. A part is
        /// skipped when it is null or whitespace, and the parts that are kept are not trimmed. For
        /// example, code A1, a blank warehouse, color RED and size M give A1\RED\M.
        /// </summary>
        public string ProductFullCode => $"{ProductCode}{(!string.IsNullOrEmpty(ProductWareHouse?.Trim())? $"\\{ProductWareHouse}": "")}{(!string.IsNullOrEmpty(ProductColor?.Trim()) ? $"\\{ProductColor}" : "")}{(!string.IsNullOrEmpty(ProductSize?.Trim()) ? $"\\{ProductSize}" : "")}";

        /// <summary>
        /// Uses the same format for the entry product, and gives an empty string when
        /// EntryProductID is null.
        /// </summary>
        public string ProductFullCodeEntry => HasEntryProduct ? $"{EntryProductCode}{(!string.IsNullOrEmpty(EntryProductWareHouse?.Trim()) ? $"\\{EntryProductWareHouse}" : "")}{(!string.IsNullOrEmpty(EntryProductColor?.Trim()) ? $"\\{EntryProductColor}" : "")}{(!string.IsNullOrEmpty(EntryProductSize?.Trim()) ? $"\\{EntryProductSize}" : "")}" : string.Empty;

        public decimal Quantity
        {
            get => _Quantity;
            set
            {
                SetProperty(ref _Quantity, value);
                // QuantityEntryTotal has no setter of its own, so its change is announced here by
                // name. Renaming that property requires updating this string.
                RaisePropertyChanged("QuantityEntryTotal");
            }
        }

        public decimal QuantityEntryBase { get; set; }

        /// <summary>
        /// Zero when there is no entry product. Otherwise, for example, Quantity 3 times
        /// QuantityEntryBase 2.5 gives 7.5.
        /// </summary>
        public decimal QuantityEntryTotal => !HasEntryProduct ? decimal.Zero : Quantity * QuantityEntryBase;

        public bool HasEntryProduct => EntryProductID.HasValue;

        #endregion


        #region APP Properties

        public bool Sync { get => _Sync; set => SetProperty(ref _Sync, value); }

        public DateTime? SyncOn { get => _SyncOn; set => SetProperty(ref _SyncOn, value); }

        public Guid? EntryDocumentLine { get; set; }

        public Guid OutputDocumentLine { get; set; }

        #endregion

        #endregion
    }

}
