/*
 * Maps production packing records from the API into SQLite rows, and defines PackingImages rows
 * for photos kept with a packing. The Packing constructor copies document, origin document,
 * product, subject and quantity data. PackingQtd is entered in the app and drives NeedPacking and
 * ExceededPacking. Images is marked Ignore, so it is not a column and has to be filled apart from
 * the row.
 */
using Midavo.API.Fact.Client.Entities;
using Prism.Mvvm;
using SQLite;
using System;
using System.Collections.Generic;
namespace PrilaTec.Classes.Entities
{
    public class Packing : BaseClass
    {
        #region Fields

        private decimal? _PackingQtd;
        private bool _Sync;
        private DateTime? _SyncOn;
        private bool _CloseLine;
        #endregion

        /// <summary>
        /// Set at construction to today's date with the time part set to midnight.
        /// </summary>
        public DateTime ReadDate { get; set; } = DateTime.Now.Date;

        #region Constructor

        public Packing()
        {
        }

        public Packing(ProductionPacking APIPacking)
        {
            // A null APIPacking leaves every property at its default. Document and Subject are
            // dereferenced directly, so they must be non-null. DocumentOrigin and Picking may be
            // null, which leaves MaskDocOrg, DateDocOrg and PickingStatus null.
            if (APIPacking == null) return;

            DocumentID = APIPacking.Document.ID;
            PackingID = APIPacking.ID;
            LineID = APIPacking.Line;
            BarCode = APIPacking.BarCode;


            MaskDoc = APIPacking.Document.Mask;
            DateDoc = APIPacking.Document.Date;
            MaskDocOrg = APIPacking.DocumentOrigin?.Mask;
            DateDocOrg = APIPacking.DocumentOrigin?.Date;

            ProductCode = APIPacking.Code;
            ProductWareHouse = APIPacking.Warehouse;
            ProductColor = APIPacking.Color;
            ProductSize = APIPacking.Size;
            ProductDescription = APIPacking.Description;

            SubjectCode = APIPacking.Subject.Code;
            SubjectName = APIPacking.Subject.Name;

            // Quantity holds the requested amount, while MissingQtd holds the amount still missing
            // as reported by the API. The packing figures below are measured against MissingQtd.
            Quantity = APIPacking.RequestedQtd;
            MissingQtd = APIPacking.MissingQtd;

            PickingStatus = APIPacking?.Picking?.Status;
            SubjectCode = APIPacking.Subject.Code;
            SubjectName = APIPacking.Subject.Name;
        }

        #endregion

        #region Properties

        #region Base Properties

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public Guid DocumentID { get; set; }
        public Guid PackingID { get; set; }
        public Guid LineID { get; set; }
        public string BarCode { get; set; }
        

        public string MaskDoc { get; set; }
        public DateTime DateDoc { get; set; }

        public string MaskDocOrg { get; set; }
        public DateTime? DateDocOrg { get; set; }


        public string ProductCode { get; set; }

        public string ProductWareHouse { get; set; }

        public string ProductColor { get; set; }

        public string ProductSize { get; set; }

        public string ProductFullCode => $"{ProductCode}{(!string.IsNullOrEmpty(ProductWareHouse?.Trim()) ? $"\\{ProductWareHouse}" : "")}{(!string.IsNullOrEmpty(ProductColor?.Trim()) ? $"\\{ProductColor}" : "")}{(!string.IsNullOrEmpty(ProductSize?.Trim()) ? $"\\{ProductSize}" : "")}";

        public string ProductDescription { get; set; }

        public decimal Quantity { get; set; }
        public decimal MissingQtd { get; set; }
        /// <summary>
        /// NeedPacking is derived from this value, so its change is raised by name right after the
        /// store.
        /// </summary>
        public decimal? PackingQtd { get => _PackingQtd; set { SetProperty(ref _PackingQtd, value); RaisePropertyChanged("NeedPacking"); } }

        /// <summary>
        /// A null PackingQtd counts as zero. The result goes negative when more is packed than is
        /// missing: MissingQtd 5 and PackingQtd 7 give -2.
        /// </summary>
        public decimal NeedPacking => MissingQtd - PackingQtd.GetValueOrDefault();

        /// <summary>
        /// The clamped counterpart of NeedPacking: MissingQtd 5 and PackingQtd 7 give 2, and
        /// PackingQtd 4 gives 0.
        /// </summary>
        public decimal ExceededPacking => PackingQtd.GetValueOrDefault() <= MissingQtd ? 0 : PackingQtd.GetValueOrDefault() - MissingQtd;

        public PickingStatusEnum? PickingStatus { get; set; }

        public string SubjectCode { get; set; }
        public string SubjectName { get; set; }

        public Guid? SessionID { get; set; }
        public Guid? SyncID { get; set; }
        #endregion

        #region APP Properties

        public bool Sync { get => _Sync; set => SetProperty(ref _Sync, value); }

        public DateTime? SyncOn { get => _SyncOn; set => SetProperty(ref _SyncOn, value); }

        public bool CloseLine { get => _CloseLine; set => SetProperty(ref _CloseLine, value); }

        public Guid? NewLine { get; set; }

        public string NewDocMask { get; set; }

        /// <summary>
        /// Ignore keeps SQLite from mapping this collection as a column.
        /// </summary>
        [Ignore]
        public IEnumerable<PackingImages> Images { get; set; }



        #endregion
        #endregion
    }
    

    public class PackingImages : BaseClass
    {

        #region Fields

        private string _Obs;
        private Guid? _SyncID;
        private bool _Sync;
        private DateTime? _SyncOn;
        #endregion

        /// <summary>
        /// Gets a new Guid at construction unless a value is assigned afterwards.
        /// </summary>
        public Guid PackingID { get; set; } = Guid.NewGuid();

        #region Constructor

        public PackingImages()
        {
        }

        public PackingImages(ProductionPackingImages APIImg)
        {

        }

        #endregion

        #region Properties

        #region Base Properties
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int Packing { get; set; }

        public Guid RecordID { get; set; }

        public string Name { get; set; }

        public string URL { get; set; }

        public string Obs { get => _Obs; set => SetProperty(ref _Obs, value); }
        
        #endregion

        #region APP Properties

        /// <summary>
        /// Sync, SyncID and SyncOn are bindable app-side state and are not filled from the API
        /// record.
        /// </summary>
        public bool Sync { get => _Sync; set => SetProperty(ref _Sync, value); }

        public Guid? SyncID { get => _SyncID; set => SetProperty(ref _SyncID, value); }

        public DateTime? SyncOn { get => _SyncOn; set => SetProperty(ref _SyncOn, value); }
        #endregion
        #endregion
    }
}
