/*
 * Turns the rows of the DataTable from DetalleDevolucion.ObtenerDetalleDevolucion into
 * clDetalleDevolucion objects, one per row, each marked with IdRespuesta 0 and "Éxito!". The class
 * is both the row record and its loader: ObtenerDetalleDevolucion is an instance method that reads
 * no instance state and builds fresh objects. The second constructor builds an object that holds
 * only a given response code and message, with every other field at zero, an empty string or 1
 * January 1900. A conversion failure stops the loop, and the caller gets the rows mapped before
 * it.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clDetalleDevolucion
    {
        /// <summary>
        /// IdRespuesta and MensajeRespuesta are a status pair: the loader puts 0 and "Éxito!" on
        /// every row it builds, while the second constructor takes both values from its caller.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdDetalleDevolucion { get; set; }
        public int IdDevolucion { get; set; }
        public int IdAlmacen { get; set; }
        public string Almacen { get; set; }
        public decimal PorcentajeImpuestos { get; set; }
        public decimal PorcentajeImpuestosEsp { get; set; }
        public int IdProducto { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Unidad { get; set; }
        public string NoIdentificacion { get; set; }
        public string DescripProducto { get; set; }
        public string ClaveProdServSAT { get; set; }
        public string DescripcionClaveProdServSAT { get; set; }
        public string ClaveUnidadSAT { get; set; }
        public string NombreClaveUnidadSAT { get; set; }
        /// <summary>
        /// The amount fields are copied as stored; nothing in this class checks how Cantidad,
        /// PrecioUnitario, the discount, tax, SubTotal and Importe relate to each other.
        /// </summary>
        public decimal Cantidad { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PorcDescuento { get; set; }
        public decimal ImporteDescuento { get; set; }
        public decimal ImporteImpuestos { get; set; }
        public decimal ImporteImpuestosEspeciales { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Importe { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioAlta { get; set; }
        public string UsuarioAlta { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public int IdUsuarioCambio { get; set; }
        public string UsuarioCambio { get; set; }
        public string Observaciones { get; set; }
        public int IdDetalleDocumentoCONTPAQ { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQ { get; set; }
        public int IdUsuarioEnviaCONTPAQ { get; set; }

        /// <summary>
        /// IdRazonDevolucion and IdDetallePedido are the only integer columns the loader accepts as
        /// database null, reading them as 0.
        /// </summary>
        public int IdRazonDevolucion { get; set; }
        public string ClaveRazonDevolucion { get; set; }
        public string DescripcionRazonDevolucion { get; set; }

        public int IdDetallePedido { get; set; }
        public string CodigoProducto { get; set; }

        /// <summary>
        /// Leaves strings null and dates at DateTime.MinValue; the loader assigns every property,
        /// so the objects it returns keep none of these defaults.
        /// </summary>
        public clDetalleDevolucion()
        {

        }

        /// <summary>
        /// Dates here become 1 January 1900, not the DateTime.MinValue the parameterless
        /// constructor leaves, so the two constructors give different empty dates.
        /// </summary>
        public clDetalleDevolucion(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdDetalleDevolucion = 0;
            this.IdDevolucion = 0;
            this.IdAlmacen = 0;
            this.Almacen = "";
            this.PorcentajeImpuestos = 0;
            this.PorcentajeImpuestosEsp = 0;
            this.IdProducto = 0;
            this.NumeroProducto = "";
            this.Producto = "";
            this.Unidad = "";
            this.NoIdentificacion = "";
            this.DescripProducto = "";
            this.ClaveProdServSAT = "";
            this.DescripcionClaveProdServSAT = "";
            this.ClaveUnidadSAT = "";
            this.NombreClaveUnidadSAT = "";
            this.Cantidad = 0;
            this.PrecioUnitario = 0;
            this.PorcDescuento = 0;
            this.ImporteDescuento = 0;
            this.ImporteImpuestos = 0;
            this.ImporteImpuestosEspeciales = 0;
            this.SubTotal = 0;
            this.Importe = 0;
            this.FechaHoraAlta = new DateTime(1900, 1, 1);
            this.IdUsuarioAlta = 0;
            this.UsuarioAlta = "";
            this.FechaHoraCambio = new DateTime(1900, 1, 1);
            this.IdUsuarioCambio = 0;
            this.UsuarioCambio = "";
            this.Observaciones = "";
            this.IdDetalleDocumentoCONTPAQ = 0;
            this.FechaHoraEnviadoCONTPAQ = new DateTime(1900, 1, 1);
            this.IdUsuarioEnviaCONTPAQ = 0;

            this.IdRazonDevolucion = 0;
            this.ClaveRazonDevolucion = "";
            this.DescripcionRazonDevolucion = "";

            this.IdDetallePedido = 0;
            this.CodigoProducto = "";

        }

        public List<clDetalleDevolucion> ObtenerDetalleDevolucion(int idLicencia, int idUsuario, int idDetalleDevolucion)
        {
            List<clDetalleDevolucion> lstDetalleDevolucion = new List<clDetalleDevolucion>();

            // This call is outside the try, so an exception thrown while fetching the table is not
            // caught here and reaches the caller.
            DataTable dtRespuesta = DetalleDevolucion.ObtenerDetalleDevolucion(idLicencia, idUsuario, idDetalleDevolucion);

            try
            {
                // An empty table gives an empty list with no error, the same result as a failure
                // on the first row.
                foreach (DataRow row in dtRespuesta.Rows)
                {
                    clDetalleDevolucion objClase = new clDetalleDevolucion();
                    objClase.IdRespuesta = 0;
                    objClase.MensajeRespuesta = "Éxito!";

                    // Each value is turned to text and then parsed; a database null becomes "",
                    // which Convert.ToInt32 rejects with a FormatException that ends the loop.
                    objClase.IdDetalleDevolucion = Convert.ToInt32(row["IdDetalleDevolucion"].ToString());
                    objClase.IdDevolucion = Convert.ToInt32(row["IdDevolucion"].ToString());
                    objClase.IdAlmacen = Convert.ToInt32(row["IdAlmacen"].ToString());
                    objClase.Almacen = row["Almacen"].ToString();
                    // Decimals make the same text round trip under the current culture, so 0.16 is
                    // written and read back as "0.16" or "0,16" depending on that culture.
                    objClase.PorcentajeImpuestos = Convert.ToDecimal(row["PorcentajeImpuestos"].ToString());
                    objClase.PorcentajeImpuestosEsp = Convert.ToDecimal(row["PorcentajeImpuestosEsp"].ToString());
                    objClase.IdProducto = Convert.ToInt32(row["IdProducto"].ToString());
                    objClase.NumeroProducto = row["NumeroProducto"].ToString();
                    objClase.Producto = row["Producto"].ToString();
                    objClase.Unidad = row["Unidad"].ToString();
                    objClase.NoIdentificacion = row["NoIdentificacion"].ToString();
                    objClase.DescripProducto = row["DescripProducto"].ToString();
                    objClase.ClaveProdServSAT = row["ClaveProdServSAT"].ToString();
                    objClase.DescripcionClaveProdServSAT = row["DescripcionClaveProdServSAT"].ToString();
                    objClase.ClaveUnidadSAT = row["ClaveUnidadSAT"].ToString();
                    objClase.NombreClaveUnidadSAT = row["NombreClaveUnidadSAT"].ToString();
                    objClase.Cantidad = Convert.ToDecimal(row["Cantidad"].ToString());
                    objClase.PrecioUnitario = Convert.ToDecimal(row["PrecioUnitario"].ToString());
                    objClase.PorcDescuento = Convert.ToDecimal(row["PorcDescuento"].ToString());
                    objClase.ImporteDescuento = Convert.ToDecimal(row["ImporteDescuento"].ToString());
                    objClase.ImporteImpuestos = Convert.ToDecimal(row["ImporteImpuestos"].ToString());
                    objClase.ImporteImpuestosEspeciales = Convert.ToDecimal(row["ImporteImpuestosEspeciales"].ToString());
                    objClase.SubTotal = Convert.ToDecimal(row["SubTotal"].ToString());
                    objClase.Importe = Convert.ToDecimal(row["Importe"].ToString());
                    // The date goes through DateTime's default string format, which has no
                    // fractional seconds, so 10:15:30.250 comes back as 10:15:30.
                    objClase.FechaHoraAlta = Convert.ToDateTime(row["FechaHoraAlta"].ToString());
                    objClase.IdUsuarioAlta = Convert.ToInt32(row["IdUsuarioAlta"].ToString());
                    objClase.UsuarioAlta = row["UsuarioAlta"].ToString();
                    objClase.FechaHoraCambio = Convert.ToDateTime(row["FechaHoraCambio"].ToString());
                    objClase.IdUsuarioCambio = Convert.ToInt32(row["IdUsuarioCambio"].ToString());
                    objClase.UsuarioCambio = row["UsuarioCambio"].ToString();
                    objClase.Observaciones = row["Observaciones"].ToString();
                    objClase.IdDetalleDocumentoCONTPAQ = Convert.ToInt32(row["IdDetalleDocumentoCONTPAQ"].ToString());
                    objClase.FechaHoraEnviadoCONTPAQ = Convert.ToDateTime(row["FechaHoraEnviadoCONTPAQ"].ToString());
                    objClase.IdUsuarioEnviaCONTPAQ = Convert.ToInt32(row["IdUsuarioEnviaCONTPAQ"].ToString());
                    // This column is checked for DBNull before conversion and converted as an
                    // object with no text step, so a null reads as 0 instead of throwing.
                    objClase.IdRazonDevolucion = row["IdRazonDevolucion"] == DBNull.Value ? 0 : Convert.ToInt32(row["IdRazonDevolucion"]);
                    // String columns use ToString, so a database null becomes "" rather than null.
                    objClase.ClaveRazonDevolucion = row["ClaveRazonDevolucion"].ToString();
                    objClase.DescripcionRazonDevolucion = row["DescripcionRazonDevolucion"].ToString();
                    objClase.IdDetallePedido = row["IdDetallePedido"] == DBNull.Value ? 0 : Convert.ToInt32(row["IdDetallePedido"]);
                    objClase.CodigoProducto = row["CodigoProducto"].ToString();

                    // The object is added only after every field is set, so a row that fails
                    // partway is never in the list.
                    lstDetalleDevolucion.Add(objClase);
                }
            }
            catch (Exception ex)
            {
                // The exception message, its full text and this file's name go to
                // Sql.RegistrarError, and the loop is not resumed: with five rows and a bad third
                // row, the list holds the first two.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clDetalleDevolucion.cs");
            }

            // The list is returned even after an error; each element still says IdRespuesta 0, so
            // a shortened list carries no error mark.
            return lstDetalleDevolucion;

        }
    }
}
