/*
 * Renders the pickings in Model as one HTML page: a heading and a table per picking, and a row per
 * detail. Text fields are HTML-encoded, and quantities are formatted with two decimals in the
 * current culture.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace PrilaTec.PrintTemplates
{
    /// <summary>
    /// The material list of the synced pickings as HTML: per picking its document, and each
    /// detail's product, description and quantities.
    /// </summary>
    public class PickingFinish
    {
        public IEnumerable<Classes.Entities.Picking> Model { get; set; }

        public string GenerateString()
        {
            var HTML = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>Lista de material</title></head><body>");
            // Model must be set before this is called, because a foreach over a null Model throws.
            foreach (var Picking in Model)
            {
                HTML.Append($"<h3>{WebUtility.HtmlEncode(Picking.DocMask)} - {WebUtility.HtmlEncode(Picking.Description)}</h3>");
                HTML.Append("<table><tr><th>Artigo</th><th>Descrição</th><th>Pedido</th><th>Picking</th><th>Falta</th></tr>");
                // GetValueOrDefault prints a missing picking or lacking quantity as zero.
                // RequestQtd is printed as it stands.
                foreach (var Detail in Picking.Details)
                    HTML.Append($"<tr><td>{WebUtility.HtmlEncode(Detail.Code)}</td><td>{WebUtility.HtmlEncode(Detail.Description)}</td><td>{Detail.RequestQtd:n2}</td><td>{Detail.PickingQtd.GetValueOrDefault():n2}</td><td>{Detail.LackingQtd.GetValueOrDefault():n2}</td></tr>");
                HTML.Append("</table>");
            }
            return HTML.Append("</body></html>").ToString();
        }
    }
}
