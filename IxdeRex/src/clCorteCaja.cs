/*
 * Represents one cash-register closing, holding its sales and cancellation totals and counts, its
 * dates, the users involved and their display names, and loads such closings from a DataTable.
 * Both loaders fetch rows from CortesCaja for a date range, the second also passing a register and
 * the user who did the closing. Each maps every row the same way into a new instance. Only the
 * mapping sits in the try block, so a failing fetch reaches the caller, while a failing row is
 * logged and the rows before it are still returned.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clCorteCaja
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCorteCaja { get; set; }
        public int IdAlmacen { get; set; }
        public int IdCaja { get; set; }
        /// <summary>
        /// Read with Convert.ToDecimal, which throws on DBNull, so the column must hold a value.
        /// </summary>
        public decimal ImporteTotalVentas { get; set; }
        public int CantidadVentas { get; set; }
        public decimal ImporteTotalCancelado { get; set; }
        public int CantidadVentasCanceladas { get; set; }
        /// <summary>
        /// The only date that may be DBNull: the loaders then store 1 January 1900, the same value
        /// the two-argument constructor uses.
        /// </summary>
        public DateTime FechaCorte { get; set; }
        public int IdUsuarioRealizaCorte { get; set; }
        public int IdUsuarioAlta { get; set; }
        /// <summary>
        /// Unlike FechaCorte, read with no DBNull check, so a null here makes DateTime.Parse of the
        /// empty text throw.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// A DBNull company becomes 0, matching the constructor default.
        /// </summary>
        public int IdEmpresa { get; set; }
        /// <summary>
        /// This and the four names below are display text copied from the row; a DBNull gives an
        /// empty string.
        /// </summary>
        public string Almacen { get; set; }
        public string NombreCaja { get; set; }
        public string UsuarioRealizaCorte { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }

        /// <summary>
        /// Used by the loaders, which assign every property.
        /// </summary>
        public clCorteCaja() { }

        /// <summary>
        /// Fills every field with zero, empty text or 1 January 1900 around the given response code
        /// and message.
        /// </summary>
        public clCorteCaja(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdCorteCaja = 0;
            this.IdAlmacen = 0;
            this.IdCaja = 0;
            this.ImporteTotalVentas = 0.00M;
            this.CantidadVentas = 0;
            this.ImporteTotalCancelado = 0.00M;
            this.CantidadVentasCanceladas = 0;
            // DateTime.Parse reads this text with the current culture; 01/01 is the same in
            // day-first and month-first order, so the result is 1 January 1900 either way.
            this.FechaCorte = DateTime.Parse("01/01/1900");
            this.IdUsuarioRealizaCorte = 0;
            this.IdUsuarioAlta = 0;
            this.FechaHoraAlta = DateTime.Parse("01/01/1900");
            this.IdUsuarioCambio = 0;
            this.FechaHoraCambio = DateTime.Parse("01/01/1900");
            this.IdEmpresa = 0;
            this.Almacen = "";
            this.NombreCaja = "";
            this.UsuarioRealizaCorte = "";
            this.UsuarioAlta = "";
            this.UsuarioCambio = "";
        }

        /// <summary>
        /// Passes both range ends unchanged to CortesCaja and maps what it returns; a table with no
        /// rows gives an empty list.
        /// </summary>
        public List<clCorteCaja> ObtenerCortesCajaPorRangoFechasCorte(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin)
        {
            List<clCorteCaja> lista = new List<clCorteCaja>();

            DataTable dt = CortesCaja.ObtenerCortesCajaPorRangoFechasCorte(idLicencia, idUsuario, FechaIni, FechaFin);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each DateTime is turned to text and parsed back with the current culture;
                    // for a DateTime column this keeps whole seconds only, since the default text
                    // form has no fractions.
                    lista.Add(new clCorteCaja()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCorteCaja = Convert.ToInt32(dr["IdCorteCaja"]),
                        IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]),
                        IdCaja = Convert.ToInt32(dr["IdCaja"]),
                        ImporteTotalVentas = Convert.ToDecimal(dr["ImporteTotalVentas"]),
                        CantidadVentas = Convert.ToInt32(dr["CantidadVentas"]),
                        ImporteTotalCancelado = Convert.ToDecimal(dr["ImporteTotalCancelado"]),
                        CantidadVentasCanceladas = Convert.ToInt32(dr["CantidadVentasCanceladas"]),
                        FechaCorte = (dr["FechaCorte"] == System.DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaCorte"].ToString()),
                        IdUsuarioRealizaCorte = Convert.ToInt32(dr["IdUsuarioRealizaCorte"]),
                        IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]),
                        FechaHoraAlta = DateTime.Parse(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]),
                        FechaHoraCambio = DateTime.Parse(dr["FechaHoraCambio"].ToString()),
                        IdEmpresa = (dr["IdEmpresa"] == System.DBNull.Value) ? 0 : Convert.ToInt32(dr["IdEmpresa"]),
                        Almacen = dr["Almacen"].ToString(),
                        NombreCaja = dr["NombreCaja"].ToString(),
                        UsuarioRealizaCorte = dr["UsuarioRealizaCorte"].ToString(),
                        UsuarioAlta = dr["UsuarioAlta"].ToString(),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                // The list returned after this holds only the rows mapped before the failure.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCorteCaja.cs");
            }

            return lista;
        }

        /// <summary>
        /// Uses the same mapping as the range-only loader; IdCaja and IdUsuarioRealizaCorte are
        /// handed to the six-argument overload of the same CortesCaja method.
        /// </summary>
        public List<clCorteCaja> ObtenerCortesCajaPorRangoFechasCortePorCajaPorUsuario(int idLicencia, int idUsuario,
            DateTime FechaIni, DateTime FechaFin, int IdCaja, int IdUsuarioRealizaCorte)
        {
            List<clCorteCaja> lista = new List<clCorteCaja>();

            DataTable dt = CortesCaja.ObtenerCortesCajaPorRangoFechasCorte(idLicencia, idUsuario, FechaIni, FechaFin,
                IdCaja, IdUsuarioRealizaCorte);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Any change to the column mapping must be made in both loaders to keep their
                    // results alike.
                    lista.Add(new clCorteCaja()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCorteCaja = Convert.ToInt32(dr["IdCorteCaja"]),
                        IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]),
                        IdCaja = Convert.ToInt32(dr["IdCaja"]),
                        ImporteTotalVentas = Convert.ToDecimal(dr["ImporteTotalVentas"]),
                        CantidadVentas = Convert.ToInt32(dr["CantidadVentas"]),
                        ImporteTotalCancelado = Convert.ToDecimal(dr["ImporteTotalCancelado"]),
                        CantidadVentasCanceladas = Convert.ToInt32(dr["CantidadVentasCanceladas"]),
                        FechaCorte = (dr["FechaCorte"] == System.DBNull.Value) ? DateTime.Parse("01/01/1900") : DateTime.Parse(dr["FechaCorte"].ToString()),
                        IdUsuarioRealizaCorte = Convert.ToInt32(dr["IdUsuarioRealizaCorte"]),
                        IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]),
                        FechaHoraAlta = DateTime.Parse(dr["FechaHoraAlta"].ToString()),
                        IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]),
                        FechaHoraCambio = DateTime.Parse(dr["FechaHoraCambio"].ToString()),
                        IdEmpresa = (dr["IdEmpresa"] == System.DBNull.Value) ? 0 : Convert.ToInt32(dr["IdEmpresa"]),
                        Almacen = dr["Almacen"].ToString(),
                        NombreCaja = dr["NombreCaja"].ToString(),
                        UsuarioRealizaCorte = dr["UsuarioRealizaCorte"].ToString(),
                        UsuarioAlta = dr["UsuarioAlta"].ToString(),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                    });
                }
            }
            catch (Exception ex)
            {
                // Logged under the same file name as the other loader.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCorteCaja.cs");
            }

            return lista;
        }
    }
}
