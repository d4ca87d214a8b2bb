/*
 * Loads invoices, with their payment, tax-use and file-link details, into clFactura objects from
 * the table returned by Facturas.ObtenerFacturaConURLs. Each row becomes one object with result
 * code 0. Amounts and optional ids turn database nulls into 0, and text columns turn them into
 * empty strings. The two-argument constructor instead yields an object that reports only a result
 * code and message, with both dates set to 1 January 1900. Loading errors reach the caller, while
 * mapping errors are logged and the rows mapped before them are returned.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace IxdeRex
{
    public class clFactura
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdFactura { get; set; }
        public int IdTipoDocumento { get; set;}
        public int IdDocumento { get; set; }
        public string Folio { get; set;}
        /// <summary>
        /// Converted without a null check, so a null FechaHora in the table makes the row fail.
        /// </summary>
        public DateTime FechaHora { get; set;}
        public int IdUsuarioAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        /// <summary>
        /// Also converted without a null check; a null here throws InvalidCastException and stops
        /// the mapping.
        /// </summary>
        public DateTime FechaHoraCambio { get; set;}
        public string Observaciones { get; set; }
        public string MetodoPago { get; set;}
        public string ReferenciaPago { get; set;}
        public string UsuarioAlta { get; set;}
        public string UsuarioCambio { get; set;}
        public string Almacen { get; set;}
        public int IdPedido { get; set; }
        public string RazonSocial { get; set;}
        public string NumeroCliente { get; set; }
        /// <summary>
        /// SubTotal, ImporteTotal and ImporteImpuestos are each read from their own column; none is
        /// computed from the others here.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal ImporteTotal { get; set; }
        public decimal ImporteImpuestos { get; set; }
        /// <summary>
        /// A decimal rather than an int, so fractional quantities are kept.
        /// </summary>
        public decimal CantidadProductos { get; set; }
        public string Referencia { get; set; }
        public string NombreEmpresa { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// url1 and url2 are copied as text from columns of the same names; null columns give empty
        /// strings.
        /// </summary>
        public string url1 { get; set; }
        public string url2 { get; set; }

        public string ClaveFormaPago { get; set; }
        public string DescripcionFormaPago { get; set; }
        public string ClaveMetodoPago { get; set; }
        public string DescripcionMetodoPago { get; set; }
        public string ClaveUsoCFDI { get; set; }
        public string DescripcionUsoCFDI { get; set; }
        public string UUID { get; set; }
        public int IdEstatusPedido { get; set; }

        public string Serie { get; set; }

        public string urlXML { get; set; }
        public string urlPDF { get; set; }

        public clFactura()
        {
        }

        /// <summary>
        /// Sets every string to empty and every id and amount to 0, so an object returned with an
        /// error code has no null text fields.
        /// </summary>
        public clFactura(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;

            this.IdFactura = 0;
            this.IdTipoDocumento = 0;
            this.IdDocumento = 0;
            this.Folio = "";
            // Day and month are both 01, so the parse gives 1 January 1900 whether the current
            // culture reads the day or the month first.
            this.FechaHora = DateTime.Parse("01/01/1900");
            this.IdUsuarioAlta =0;
            this.IdUsuarioCambio = 0;
            this.FechaHoraCambio = DateTime.Parse("01/01/1900");
            this.Observaciones = "";
            this.MetodoPago = "";
            this.ReferenciaPago = "";
            this.UsuarioAlta = "";
            this.UsuarioCambio = "";
            this.Almacen = "";
            this.IdPedido = 0;
            this.RazonSocial = "";
            this.NumeroCliente = "";
            this.SubTotal = 0;
            this.ImporteTotal = 0;
            this.ImporteImpuestos = 0;
            this.CantidadProductos = 0;
            this.Referencia = "";
            this.NombreEmpresa = "";
            this.IdEmpresa = 0;
            this.url1 = "";
            this.url2 = "";
            this.ClaveFormaPago = "";
            this.DescripcionFormaPago = "";
            this.ClaveMetodoPago = "";
            this.DescripcionMetodoPago = "";
            this.ClaveUsoCFDI = "";
            this.DescripcionUsoCFDI = "";
            this.UUID = "";
            this.IdEstatusPedido = 0;
            this.Serie = "";
            this.urlXML = "";
            this.urlPDF = "";
        }

        /// <summary>
        /// Returns the invoice rows for the id and Nickname passed to
        /// Facturas.ObtenerFacturaConURLs; an empty list means no rows came back.
        /// </summary>
        public List<clFactura> ObtenerFacturaConURLs(int idLicencia, int idUsuario, int IdFactura, string Nickname)
        {
            var Lista = new List<clFactura>();
            // Runs outside the try, so a failure loading the table goes to the caller unlogged.
            DataTable Tabla = Facturas.ObtenerFacturaConURLs(idLicencia, idUsuario, IdFactura, Nickname);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    // Unlike the other ids, IdFactura, IdTipoDocumento and IdDocumento are
                    // converted without a DBNull check. A null in any of them throws
                    // InvalidCastException, and the catch ends the loop.
                    Lista.Add(new clFactura()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdFactura = Convert.ToInt32(Fila["IdFactura"]),
                        IdTipoDocumento = Convert.ToInt32(Fila["IdTipoDocumento"]),
                        IdDocumento = Convert.ToInt32(Fila["IdDocumento"]),
                        Folio = Fila["Folio"].ToString(),
                        FechaHora = Convert.ToDateTime(Fila["FechaHora"]),
                        IdUsuarioAlta = Fila["IdUsuarioAlta"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdUsuarioAlta"]),
                        IdUsuarioCambio = Fila["IdUsuarioCambio"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdUsuarioCambio"]),
                        FechaHoraCambio = Convert.ToDateTime(Fila["FechaHoraCambio"]),
                        Observaciones = Fila["Observaciones"].ToString(),
                        MetodoPago = Fila["MetodoPago"].ToString(),
                        ReferenciaPago = Fila["ReferenciaPago"].ToString(),
                        UsuarioAlta = Fila["UsuarioAlta"].ToString(),
                        UsuarioCambio = Fila["UsuarioCambio"].ToString(),
                        Almacen = Fila["Almacen"].ToString(),
                        IdPedido = Fila["IdPedido"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdPedido"]),
                        RazonSocial = Fila["RazonSocial"].ToString(),
                        NumeroCliente = Fila["NumeroCliente"].ToString(),
                        SubTotal = Fila["SubTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(Fila["SubTotal"]),
                        ImporteTotal = Fila["ImporteTotal"] == DBNull.Value ? 0 : Convert.ToDecimal(Fila["ImporteTotal"]),
                        ImporteImpuestos = Fila["ImporteImpuestos"] == DBNull.Value ? 0 : Convert.ToDecimal(Fila["ImporteImpuestos"]),
                        CantidadProductos = Fila["CantidadProductos"] == DBNull.Value ? 0 : Convert.ToDecimal(Fila["CantidadProductos"]),
                        Referencia = Fila["Referencia"].ToString(),
                        NombreEmpresa = Fila["NombreEmpresa"].ToString(),
                        IdEmpresa = Fila["IdEmpresa"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdEmpresa"]),
                        url1 = Fila["url1"].ToString(),
                        url2 = Fila["url2"].ToString(),

                        ClaveFormaPago = Fila["ClaveFormaPago"].ToString(),
                        DescripcionFormaPago = Fila["DescripcionFormaPago"].ToString(),
                        ClaveMetodoPago = Fila["ClaveMetodoPago"].ToString(),
                        DescripcionMetodoPago = Fila["DescripcionMetodoPago"].ToString(),
                        ClaveUsoCFDI = Fila["ClaveUsoCFDI"].ToString(),
                        DescripcionUsoCFDI = Fila["DescripcionUsoCFDI"].ToString(),
                        UUID = Fila["UUID"].ToString(),
                        IdEstatusPedido = Fila["IdEstatusPedido"] == DBNull.Value ? 0 : Convert.ToInt32(Fila["IdEstatusPedido"]),

                        Serie = Fila["Serie"].ToString(),

                        urlXML = Fila["urlXML"].ToString(),
                        urlPDF = Fila["urlPDF"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                // Logs and swallows the error. For example, if the second row has a null
                // FechaHoraCambio, the returned list holds only the first invoice.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clFactura.cs");
            }
            return Lista;
        }
    }
}
