/*
 * Prints an ASP.NET control by building a throwaway Page that holds a form, a block of style and
 * script includes, a client-side print script and the control itself. That page is rendered to
 * HTML and written as the entire response. When the rendered page loads in a browser and a
 * direct-print URL is present, the embedded script snapshots the first PanelImpresion element with
 * html2canvas and sends it as a JPEG to an Impresora object. It then reports the result back to
 * the parent window.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace IxdeRex
{
    public class PrintHelper
    {
        public PrintHelper()
        {

        }

        /// <summary>
        /// This overload passes no extra script, so nothing is registered under PrintJavaScript and
        /// only ScriptImpresion runs.
        /// </summary>
        public static void PrintWebControl(Control ctrl)
        {
            PrintWebControl(ctrl, string.Empty);
        }

        /// <summary>
        /// Runs on document ready in the printed page. The direct-print URL comes from the hosting
        /// frame's urlimpresiondirecta attribute when frameElement is set, otherwise from the
        /// UrlImpresionDirecta query-string value. The canvas is 300 CSS pixels wide but backed at
        /// 7 times that, or 2100 pixels, so a node 400 pixels tall gets a 2800-pixel backing
        /// height. Scaling the context by 7 lets drawing use CSS coordinates. Only the base64 text
        /// after the data URL's first comma is sent to ImprimirImagen.
        /// </summary>
        private static string ScriptImpresion = @"<script type='text/javascript'>
            $(document).ready(function () {
                window.devicePixelRatio = 3;

                var UrlImpresionDirecta = typeof frameElement !== 'undefined' && frameElement != null ?
                    frameElement.attributes['urlimpresiondirecta'].value :
                    (new URL(document.location)).searchParams.get('UrlImpresionDirecta');

                if (UrlImpresionDirecta != '') {
                    var NumeroImpresion = frameElement.attributes['numeroImpresion'].value;
                    var GritterImpresion = frameElement.attributes['GritterImpresion'].value;

                    var impresora = new Impresora(UrlImpresionDirecta);

                    var Nodo = window.document.getElementsByClassName('PanelImpresion')[0];

                    var scaleBy = 7;

                    var can = document.createElement('canvas');
                    can.width = 300 * scaleBy;
                    can.height = Nodo.scrollHeight * scaleBy;
                    can.style.width = '300px';
                    can.style.height = Nodo.scrollHeight + 'px';

                    var context = can.getContext('2d');
                    context.webkitImageSmoothingEnabled = false;
                    context.mozImageSmoothingEnabled = false;
                    context.imageSmoothingEnabled = false;
                    context.scale(scaleBy, scaleBy);

                    html2canvas(Nodo, {
                        canvas: can,
                        onrendered: async function (canvas) {
                            var base64String = canvas.toDataURL('image/jpeg,1.0');
                            var base64StringWithoutDataAttrib = base64String.substr(base64String.indexOf(',') + 1);

                            var Respuesta = await impresora.ImprimirImagen(base64StringWithoutDataAttrib);
                                            
                            parent.FinalizarImpresion(frameElement.id, GritterImpresion, Respuesta);
                        }
                    });
                }
            });
        </script>";


        /// <summary>
        /// Rendering ends the current request, so this call must be the last thing a handler does.
        /// A null control returns before anything is written.
        /// </summary>
        public static void PrintWebControl(Control ctrl, string Script)
        {
            if(ctrl == null) return;

            if (ctrl is WebControl)
            {
                // The control is stretched to 100 percent width so that it fills the generated
                // form; other controls keep their own sizing.
                Unit w = new Unit(100, UnitType.Percentage);

                ((WebControl)ctrl).Width = w;
            }

            Page pg = new Page();
            pg.EnableEventValidation = false;

            // A startup script renders near the end of the form, after the control's markup, so a
            // caller's script can reach that markup.
            if (Script != string.Empty)
                pg.ClientScript.RegisterStartupScript(pg.GetType(), "PrintJavaScript", Script);

            HtmlForm frm = new HtmlForm();

            pg.Controls.Add(frm);


            frm.Attributes.Add("runat", "server");

            LiteralControl EstilosGeneral = new LiteralControl();
            // These include paths are relative, so the browser resolves them against the URL of
            // the request being answered; from a handler in another folder they would resolve
            // elsewhere. The print media rules remove page margins and hide anything marked
            // no-print.
            EstilosGeneral.Text = @"<link href=""assets/plugins/jquery-ui-1.13.1/jquery-ui.min.css"" rel=""stylesheet"" />
                         
                         <link href=""assets/css/default/style.min.css"" rel=""stylesheet"" />
              
                         <link href=""assets/plugins/font-awesome/6.1/css/all.css"" rel=""stylesheet"" />
                 
                         <link href=""Css/EstilosGeneral.css"" rel=""stylesheet"" type=""text/css"" />
                      
                         <script src=""assets/plugins/jquery/jquery-3.6.0.min.js"" type=""text/javascript""></script>
                         <script src=""assets/plugins/jquery-ui-1.13.1/jquery-ui.min.js""></script>
                         <script src=""Scripts/html2canvas.min.js""></script>
                         <script src=""Scripts/Impresora.js""></script>

                         <link href=""assets/plugins/font-awesome/6.1/css/all.css"" rel=""stylesheet"" />

                         <style type=""text/css"" rel=""stylesheet"">
                            
                            html, body, form {
                                color: black !important;
                                margin: 0px !important;
                                padding: 0px !important;
                                font-family: Arial !important;
                            }

                            body {
                                overflow: auto!important;
                            }

                            .p-0 {
                                padding: 0!important;
                            }
                            
                            .w-100 {
                                width: 100% !important;
                            }

                            .p-2 {
                                padding: 2px!important;
                            }

                            .text-break {
                                word-break: break-word !important;
                                overflow-wrap: break-word !important;
                            }

                            .text-wrap {
                                white-space: normal !important;
                            }

                            @media print {
                                    @page { margin: 0; padding: 0;}
                                    html, body, form {color: black !important; font-family: Arial;}

                                    .p-2 {
                                        padding: 0px!important;
                                    }

                                    .no-print, .no-print * {
                                        display: none !important;
                                    }
                            }
                        </style>";

            LiteralControl impresion = new LiteralControl();
            impresion.Text = ScriptImpresion;

            // Order matters here. Styles and libraries come before ScriptImpresion so that jQuery,
            // html2canvas and Impresora are defined when it runs, and the control follows them in
            // the form.
            frm.Controls.Add(EstilosGeneral);
            frm.Controls.Add(impresion);

            frm.Controls.Add(ctrl);


            StringWriter stringWrite = new StringWriter();

            HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);

            // DesignerInitialize prepares the page for rendering outside a normal request
            // lifecycle, and RenderControl then writes the markup into the StringWriter.
            pg.DesignerInitialize();
            pg.RenderControl(htmlWrite);

            string strHTML = stringWrite.ToString();

            // Clear drops any output already buffered, and End stops the request once the rendered
            // HTML has been written.
            HttpContext.Current.Response.Clear();
            HttpContext.Current.Response.Write(strHTML);
            HttpContext.Current.Response.End();
        }
    }
}
