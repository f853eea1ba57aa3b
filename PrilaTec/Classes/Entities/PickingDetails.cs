/*
 * Maps a picking line to a SQLite table, built either from an API picking detail or from a local
 * picking plus an item to pick. The picked and lacking quantities drive the computed remaining,
 * missing and status values, and their setters raise change notifications for those values so
 * bound views refresh. A separate plain class carries data for a missing parent product and the
 * subject read within it.
 */
using Midavo.API.Fact.Client.Entities;
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PrilaTec.Classes.Entities
{
    [Table("PickingDetails")]
    public class PickingDetail : BaseClass
    {
        private decimal? _PickingQtd;
        private decimal? _LackingQtd;

        private bool _Substituted;

        public PickingDetail()
        {

        }

        /// <summary>
        /// Copies the fields from the API picking and its detail; IDPicking stays 0 here, and Line
        /// stays null when the detail has no line.
        /// </summary>
        public PickingDetail(ProductionPicking Picking, ProductionPickingDetail API)
        {
            PickingID = Picking.Picking.ID;
            DetailID = API.ID;
            Product = API.Product.ID;
            Line = API?.Line?.ID;
            Code = API.Product.Code;
            WareHouse = API.Product.Warehouse;
            Color = API.Product.Color;
            Size = API.Product.Size;
            BarCode = API.Product.BarCode;
            Description = API.Product.Name;
            Location = API.Product.Location;
            Stock = (decimal)API.Product.Stock;

            RequestQtd = API.Request;
            PickingQtd = API.Picking;
            LackingQtd = API.Lacking;

            Manual = API.Manual;
            DocMask = Picking.Document.Mask;
            ParentDescription = Picking.Line.Product.Name;
        }

        /// <summary>
        /// Builds a new local line: IDPicking links to the local picking row, a fresh Guid becomes
        /// DetailID, and the requested quantity starts at zero.
        /// </summary>
        public PickingDetail(Entities.Picking Picking, Entities.Picking2Pick Detail)
        {
            IDPicking = Picking.ID;
            PickingID = Picking.PickingID;
            DetailID = Guid.NewGuid();
            Product = Detail.Product;
            Line = null;
            Code = Detail.Code;
            WareHouse = Detail.Warehouse;
            Color = Detail.Color;
            Size = Detail.Size;
            BarCode = Detail.BarCode;
            Description = Detail.Description;
            Location = Detail.Location;
            Stock = Detail.Stock;

            RequestQtd = decimal.Zero;

            DocMask = Picking.DocMask;
            ParentDescription = Picking.Description;

        }

        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }

        public int IDPicking { get; set; }

        /// <summary>
        /// Unique index, so inserting a second row with the same DetailID fails.
        /// </summary>
        [Indexed(Unique = true)]
        public Guid DetailID { get; set; }

        public Guid PickingID { get; set; }

        public Guid Product { get; set; }

        public Guid? Line { get; set; }

        public string Code { get; set; }

        public string WareHouse { get; set; }

        public string Color { get; set; }

        public string Size { get; set; }

        public string BarCode { get; set; }

        public string Description { get; set; }

        public string Location { get; set; }

        public decimal Stock { get; set; }

        public decimal RequestQtd { get; set; }

        public decimal? PickingQtd
        {
            get
            {
                return _PickingQtd;
            }
            set
            {
                // Missing, remaining and status are computed from this value, so their change
                // notifications are raised after it is set.
                SetProperty(ref _PickingQtd, value);
                RaisePropertyChanged(nameof(MissingQtd));
                RaisePropertyChanged(nameof(RemainingQtd));
                RaisePropertyChanged(nameof(Status));
            }
        }

        public decimal? LackingQtd
        {
            get
            {
                return _LackingQtd;
            }
            set
            {
                SetProperty(ref _LackingQtd, value);

                // IsLacking also depends on this value, so it is notified along with the
                // properties that PickingQtd notifies.
                RaisePropertyChanged(nameof(IsLacking));
                RaisePropertyChanged(nameof(MissingQtd));
                RaisePropertyChanged(nameof(RemainingQtd));
                RaisePropertyChanged(nameof(Status));
            }
        }

        public bool Manual { get; set; }

        public bool IsSubstituted
        {
            get
            {
                return _Substituted;
            }
            set
            {
                SetProperty(ref _Substituted, value);
            }
        }

        public string DocMask { get; set; }

        public string ParentDescription { get; set; }

        /// <summary>
        /// Not stored as a column; it holds the related picking in memory only.
        /// </summary>
        [Ignore]
        public Picking Picking { get; set; }

        /// <summary>
        /// The Description texts give the display label for each status.
        /// </summary>
        public enum StatusEnum
        {
            [Description("Pendente")]
            None = 0,

            [Description("Em Falta")]
            Lacking = -100,

            [Description("Parcial")]
            Partial = 1,

            [Description("Finalizado")]
            Finished = 1000,
        }

        public bool IsLacking
        {
            get { return (LackingQtd.GetValueOrDefault() > decimal.Zero); }
        }

        public decimal RemainingQtd
        {
            get
            {
                // For manual lines the request is ignored and the result is picked plus lacking;
                // otherwise it is the request minus both, e.g. 10 requested, 6 picked and 1
                // lacking gives 3, and overpicking gives a negative value.
                if (Manual)
                    return (PickingQtd.GetValueOrDefault() + LackingQtd.GetValueOrDefault());
                else
                    return (RequestQtd - (PickingQtd.GetValueOrDefault() + LackingQtd.GetValueOrDefault()));
            }
        }

        public decimal? MissingQtd
        {
            get
            {
                // Manual lines give null; otherwise the lacking quantity is ignored, e.g. 10
                // requested and 6 picked gives 4.
                if (Manual)
                    return default;
                else
                    return (RequestQtd - (PickingQtd.GetValueOrDefault()));
            }
        }

        public StatusEnum Status
        {
            get
            {
                var Lacking = LackingQtd.GetValueOrDefault();
                var Picking = PickingQtd.GetValueOrDefault();

                // Any lacking quantity takes precedence over the picked amount, e.g. 9 of 10
                // picked with 1 lacking gives Lacking, not Partial.
                if (Lacking > decimal.Zero)
                    return StatusEnum.Lacking;

                if (Picking > decimal.Zero && Picking < RequestQtd)
                    return StatusEnum.Partial;


                // A picked amount at or above the request counts as finished, so overpicking is
                // also Finished.
                if (Picking >= RequestQtd)
                    return StatusEnum.Finished;

                return StatusEnum.None;
            }
        }
    }

    /// <summary>
    /// Plain data holder with no table mapping; it groups a parent product, its document and
    /// barcodes, the subject read within it, and a selection flag.
    /// </summary>
    public class PickingMissingParent
    {
        public Guid DocumentID { get; set; }
        public Guid ParentID { get; set; }
        public string ParentProductCode { get; set; }
        public string ParentWareHouse { get; set; }
        public string ParentColor { get; set; }
        public string ParentSize { get; set; }
        public string ParentDescription { get; set; }
        public decimal ParentQtd { get; set; }
        public string BarCodeDoc { get; set; }
        public string BarCodeLine { get; set; }
        public string MaskDoc { get; set; }

        //Leitura Dentro do subject
        public Guid SubjectID { get; set; }
        public String SubjectCode { get; set; }
        public string SubjectType { get; set; }
        public string SubjectName { get; set; }

        public bool Selected { get; set; }
    }
}
