/*
 * Extension methods for DramelinXtraReport: one saves the report layout as XML into a memory
 * stream and returns its bytes. The other finds the barcode control named BarCode and passes its
 * text to LNReportes, which turns it into a document reference.
 */
using MelriVik.UtileriasDevExpress.Entidades;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IdeaTransferContPAQi;

namespace MelriVik.UtileriasDevExpress.LogicaNegocios
{
    public static class Utilerias
    {
        public static byte[] ToByteArray(this DramelinXtraReport Reporte)
        {
            byte[] paraDevolver = null;
            using(MemoryStream memoryStream = new MemoryStream())
            {
                Reporte.SaveLayoutToXml(memoryStream);
                // The bytes are taken before the using block disposes the stream.
                paraDevolver = memoryStream.ToArray();
            }
            return paraDevolver;
        }
        public static EReferenciaDocumento DescifrarReferencia(this DramelinXtraReport Reporte)
        {
            // The result is null when the report is null and also when no BarCode control, or a
            // control that isn't a barcode, is found.
            if (Reporte == null)
                return null;
            EReferenciaDocumento paraDevolver = null;
            // The whole control tree is searched (the barcode sits in a band); false keeps the
            // name match case-sensitive.
            XRControl control = Reporte.FindControl("BarCode", false); if (control != null && control is XRBarCode)
                paraDevolver = LNReportes.DescifrarReferencia((control as XRBarCode).Text);
            return paraDevolver;
        }
    }
}
