/*
 * Holds the extra data of a terminal payment (receipt, user, status, terms, card details and
 * location) and renders it for the ticket shown at sale closing. FormatearComoTicket builds a
 * plain-text ticket that uses tabs and dash lines. FormatearComoTicketHtml builds a Bootstrap
 * markup version with the same sections in the same order. Both methods only read the properties,
 * so callers fill the object first and then pick whichever output fits their display.
 * FechaHoraAlta is stored but neither method prints it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace IxdeRex.Entidades
{
    public class EInfoAdicionalPagoTerminal
    {
        /// <summary>
        /// Receipt, user, status and location values fill the first and last sections of both
        /// tickets; Latitud and Longitud are text and are printed unchanged.
        /// </summary>
        public string NoRecibo { get; set; }        
        /// <summary>
        /// Not part of either ticket and not counted when the separator length is computed.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public string Latitud { get; set; }
        public string Longitud { get; set; }
        public string Usuario { get; set; }
        public string Estatus { get; set; }

        /// <summary>
        /// These card fields make up the middle section of both tickets, between the two
        /// separators.
        /// </summary>
        public string TipoTarjeta { get; set; }        
        public string SubTipoTarjeta { get; set; }
        public string Bandera { get; set; }
        public string Banco { get; set; }
        public string TerminacionTarjeta { get; set; }
        public string Terminos { get; set; }

        /// <summary>
        /// Setting every string property to "" lets FormatearComoTicket read .Length on a freshly
        /// built instance without a NullReferenceException; a property later set back to null makes
        /// that length lookup throw.
        /// </summary>
        public EInfoAdicionalPagoTerminal()
        {
            NoRecibo = "";            
            Latitud = "";
            Longitud = "";
            Usuario = "";
            Estatus = "";
            TipoTarjeta = "";
            SubTipoTarjeta = "";
            Bandera = "";
            Banco = "";
            TerminacionTarjeta = "";
            Terminos = "";
        }
        
        //Este metodo se usa para que en el cierre de la venta, se muestren estos datos en el ticket
        public String FormatearComoTicket()
        {
            // Only the eleven string properties take part; their order here only matters for ties,
            // because the longest value decides the separator width.
            List<String> ListaCampos = new List<String>() { NoRecibo, Latitud, Longitud, Usuario, Estatus, TipoTarjeta, SubTipoTarjeta, Bandera, Banco, TerminacionTarjeta, Terminos };
            // The list always has eleven entries, so First never runs on an empty sequence;
            // OrderByDescending is stable, so on equal lengths the earlier field in the list wins.
            String CampoMasLargo = ListaCampos.OrderByDescending(s => s.Length).First();
            // The dash line is ten characters longer than the longest value, e.g. a longest value
            // of 12 characters gives a 22-dash separator, and all empty values give 10 dashes.
            String Separador = new string('-', CampoMasLargo.Length + 10);
            // Label widths differ, so each label gets a different number of tabs to line up its
            // value column; the fixed order is header data, separator, card data, separator, then
            // location.
            String ticket = "No Recibo : \t\t" + NoRecibo + Environment.NewLine +
                "Usuario : \t\t\t" + Usuario + Environment.NewLine +
                "Estatus : \t\t\t" + Estatus + Environment.NewLine +
                "Terminos : \t\t\t" + Terminos + Environment.NewLine + Environment.NewLine + Separador + Environment.NewLine + Environment.NewLine +
                "Terminación Tarjeta : " + TerminacionTarjeta + Environment.NewLine + 
                "Tipo Tarjeta : \t\t" + TipoTarjeta + Environment.NewLine +
                "SubTipo Tarjeta : \t" + SubTipoTarjeta + Environment.NewLine +
                "Bandera : \t\t\t" + Bandera + Environment.NewLine +
                "Banco : \t\t\t\t" + Banco + Environment.NewLine +
            Environment.NewLine + Separador + Environment.NewLine + Environment.NewLine + 
                "UBICACION :" + Environment.NewLine +
                "Latitud : \t\t\t" + Latitud + Environment.NewLine +
                "Longitud : \t\t" + Longitud + Environment.NewLine;
                
            // The text ends with a trailing newline after Longitud.
            return ticket;
        }

        //Este metodo se usa para que en el cierre de la venta, se muestren estos datos en el ticket
        public String FormatearComoTicketHtml()
        {

            // Values are HTML-encoded before being concatenated into the markup. The
            // class names rely on a Bootstrap grid on the host page.
            String ticket = @"
                <div class='container'>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>No Recibo :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(NoRecibo) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Usuario :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(Usuario) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Estatus :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(Estatus) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Terminos :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(Terminos) + @"</div>
                    </div>

                    <div class='row justify-content-md-center'>
                        <div class='bg-transparent col-12 col-md-10 mb-3 mt-3' style='border-top: dashed 1px;' ></div>
                    </div>

                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Terminación Tarjeta :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(TerminacionTarjeta) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Tipo Tarjeta :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(TipoTarjeta) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>SubTipo Tarjeta :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(SubTipoTarjeta) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Bandera :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(Bandera) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Banco :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(Banco) + @"</div>
                    </div>

                    <div class='row justify-content-md-center'>
                        <div class='bg-transparent col-12 col-md-10 mb-3 mt-3' style='border-top: dashed 1px;' ></div>
                    </div>

                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>UBICACION :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'></div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Latitud :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(Latitud) + @"</div>
                    </div>
                    <div class='row justify-content-md-center'>
                        <div class='col-4 offset-md-2 text-break text-wrap font-weight-bold'>Longitud :</div>
                        <div class='col-8 col-md-6 text-wrap text-break'>" + WebUtility.HtmlEncode(Longitud) + @"</div>
                    </div>
                </div>";

            // Dashed-border rows stand in for the dash separator, so the layout width comes from
            // the grid and not from the longest value as in the plain-text version.
            return ticket;
        }
    }
}
