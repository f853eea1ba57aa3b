/*
 * A product as exchanged with the API, keyed by the string ProductID, with code variants, prices,
 * stock, tax and class data. FullCode joins the code with whichever variant parts are filled in.
 * ID converts to and from ProductID.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Midavo.API.Fact.Client.Entities
{
    public class Product
    {
        public Guid ID {
            get {
                // Parsing happens on every read, so an empty, null or malformed ProductID throws
                // here. The setter writes the hyphenated Guid form.
                return new Guid(ProductID);
            }
            set {
                ProductID = value.ToString();
            }
        }
        public string Company { get; set; }
        public string ProductID { get; set; }

        /// <summary>
        /// Empty parts are skipped rather than left as double slashes: Code A1, Warehouse W, Color
        /// empty and Size M give A1/W/M. A null Code with all parts empty returns null, and a null
        /// Code with Warehouse W gives /W.
        /// </summary>
        public string FullCode {
            get {
                string Str = Code;
                if (!string.IsNullOrEmpty(Warehouse))
                    Str += "/" + Warehouse;
                if (!string.IsNullOrEmpty(Color))
                    Str += "/" + Color;
                if (!string.IsNullOrEmpty(Size))
                    Str += "/" + Size;
                return Str;
            }
        }

        public string Code { get; set; }
        public string Warehouse { get; set; }
        public string Color { get; set; }
        public string Size { get; set; }
        public string BarCode { get; set; }
        public string Name { get; set; }
        public double Price { get; set; }
        public double Price2 { get; set; }
        public double Price3 { get; set; }
        public double Stock { get; set; }
        public string Observations { get; set; }
        public string Location { get; set; }
        public bool Active { get; set; }
        public int DecimalsPlaces { get; set; }
        public string Unity { get; set; }
        public string LastSupplierCode { get; set; }
        public string LastSupplierName { get; set; }
        /// <summary>
        /// Campo preenchido por uma chamada da api por Product+Warehouse
        /// </summary>
        public System.Guid? MaterialRequestProductID { get; set; }
        /// <summary>
        /// Campo preenchido por uma chamada da api por Product+Warehouse
        /// </summary>
        public decimal? MaterialRequestProductQtd { get; set; }
        /// <summary>
        /// Data do Artigo Mais Recente
        /// </summary>
        public DateTimeOffset? ChangedDate { get; set; }
        public System.Collections.Generic.IList<BarCodes> BarCodes { get; set; }
        public VAT Tax { get; set; }
        public ProductsClass Class { get; set; }
        public override string ToString()
        {
            return Code + " - " + Name;
        }
    }
}
