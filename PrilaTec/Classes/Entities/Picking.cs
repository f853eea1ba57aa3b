/*
 * Turns a production picking from the API into a SQLite row keyed by a unique PickingID. It also
 * defines Picking2Pick, a pick line whose status is derived from its requested, picked and lacking
 * quantities. The constructor flattens document, subject, line and product data and counts how
 * many details are done. Selected, Sync and Details are marked Ignore, so SQLite does not store
 * them.
 */
using Midavo.API.Fact.Client.Entities;
using Prism.Mvvm;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
namespace PrilaTec.Classes.Entities
{
    public class Picking : BaseClass
    {

        #region Fields

        private int _Total;
        private int _TotalFinished;
        private PickingStatusEnum _Status;

        #endregion

        public Guid InternalID { get; set; } = Guid.NewGuid();

        #region Constructor

        public Picking()
        {
        }

        public Picking(ProductionPicking APIPicking)
        {
            // A null APIPicking leaves the defaults. Document, Picking, Subject, Line, Line.Line
            // and Line.Product are dereferenced directly and must be non-null.
            if (APIPicking == null) return;

            DocumentID = APIPicking.Document.ID;
            PickingID = APIPicking.Picking.ID;
            SubjectID = APIPicking.Subject.ID;
            LineID = APIPicking.Line.Line.ID;
            BarCode = APIPicking.Line.Line.BarCode;
            Description = APIPicking.Line.Product.Name;

            ProductID = APIPicking.Line.Product.ID;
            ProductCode = APIPicking.Line.Product.Code;
            ParentWareHouse = APIPicking.Line.Product.Warehouse;
            ParentColor = APIPicking.Line.Product.Color;
            ParentSize = APIPicking.Line.Product.Size;

            Volumes = APIPicking.Picking.Volumes;

            Quantity = APIPicking.Picking.Requested;

            DocMask = APIPicking.Document.Mask;
            SubjectName = APIPicking.Subject.Name;

            Status = APIPicking.Picking.Status;

            // Total counts the details, or is zero when Details is null. TotalFinished counts the
            // details whose picked quantity has reached the requested one. For example, details
            // picked 5 of 5, 3 of 4 and 6 of 5 give Total 3 and TotalFinished 2.
            Total = APIPicking.Details?.Count ?? 0;
            TotalFinished = APIPicking.Details == null ? 0 : APIPicking.Details.Where(t => t.Picking >= t.Request).Count();

        }

        #endregion


        #region Properties

        #region Base Properties

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public Guid DocumentID { get; set; }
        /// <summary>
        /// The unique index makes SQLite reject a second row with the same PickingID.
        /// </summary>
        [Indexed(Unique = true)]
        public Guid PickingID { get; set; }
        public Guid SubjectID { get; set; }
        public Guid LineID { get; set; }
        public Guid ProductID { get; set; }
        public string BarCode { get; set; }
        public string Description { get; set; }
        public string ProductCode { get; set; }

        public string ParentWareHouse { get; set; }

        public string ParentColor { get; set; }

        public string ParentSize { get; set; }

        public string ProductFullCode => $"{ProductCode}{(!string.IsNullOrEmpty(ParentWareHouse?.Trim()) ? $"\\{ParentWareHouse}" : "")}{(!string.IsNullOrEmpty(ParentColor?.Trim()) ? $"\\{ParentColor}" : "")}{(!string.IsNullOrEmpty(ParentSize?.Trim()) ? $"\\{ParentSize}" : "")}";


        public int Volumes { get; set; }
        public decimal Quantity { get; set; }

        public string DocMask { get; set; }
        public string SubjectName { get; set; }
        /// <summary>
        /// Status, Total and TotalFinished are bindable, so list items update when they are
        /// reassigned.
        /// </summary>
        public PickingStatusEnum Status { get => _Status; set => SetProperty(ref _Status, value); }

        public int Total { get => _Total; set => SetProperty(ref _Total, value); }
        public int TotalFinished { get => _TotalFinished; set => SetProperty(ref _TotalFinished, value); }
        #endregion


        #region APP Props

        [Ignore]
        public bool Selected { get; set; }

        [Ignore]
        public bool Sync { get; set; }

        [Ignore]
        public IEnumerable<PickingDetail> Details { get; set; }
        #endregion
        #endregion
    }

    #region Picking2Pick

    public class Picking2Pick : BaseClass
    {
        #region Fields

        private decimal? _PickingQtd;
        private decimal? _LackingQtd;

        #endregion

        #region Constructor

        public Picking2Pick()
        {
        }

        #endregion

        #region Properties

        #region Base Properties

        public Guid Product { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public string Code { get; set; }

        public string Warehouse { get; set; }

        public string Color { get; set; }

        public string Size { get; set; }

        /// <summary>
        /// Same backslash-joined format as Picking.ProductFullCode, with blank parts left out.
        /// </summary>
        public string FullCode => $"{Code}{(!string.IsNullOrEmpty(Warehouse?.Trim()) ? $"\\{Warehouse}" : "")}{(!string.IsNullOrEmpty(Color?.Trim()) ? $"\\{Color}" : "")}{(!string.IsNullOrEmpty(Size?.Trim()) ? $"\\{Size}" : "")}";

        public string BarCode { get; set; }
        public decimal Stock { get; set; }

        public decimal RequestQtd { get; set; }

        /// <summary>
        /// Status is computed from both PickingQtd and LackingQtd, so each setter announces it.
        /// </summary>
        public decimal? PickingQtd { get => _PickingQtd; set { SetProperty(ref _PickingQtd, value); RaisePropertyChanged("Status"); } }

        public decimal? LackingQtd { get => _LackingQtd; set { SetProperty(ref _LackingQtd, value); RaisePropertyChanged("Status"); } }

        public int TotalProducts { get; set; }

        public bool IsNew { get; set; }

        #endregion


        /// <summary>
        /// The checks run in order, and a comparison with a null quantity is false. With RequestQtd
        /// 10: LackingQtd 1 gives Lacking even when PickingQtd is 10; PickingQtd 4 gives Partial;
        /// 10 or 12 gives Finished; null gives None. With RequestQtd 0 and PickingQtd 0, the result
        /// is Finished, because 0 &gt;= 0.
        /// </summary>
        public PickingDetail.StatusEnum Status { get
            {
                if (LackingQtd > 0)
                    return PickingDetail.StatusEnum.Lacking;
                else if (PickingQtd > 0 && PickingQtd < RequestQtd)
                    return PickingDetail.StatusEnum.Partial;
                else if (PickingQtd >= RequestQtd)
                    return PickingDetail.StatusEnum.Finished;
                else
                    return PickingDetail.StatusEnum.None;
            } }
        #endregion
    }
    #endregion
}
