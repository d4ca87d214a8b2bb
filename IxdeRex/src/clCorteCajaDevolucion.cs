/*
 * Represents one closing of returns at a cash register: the returned and cancelled totals and
 * counts, the closing and audit dates, the users involved and their display names. Its two loaders
 * fetch rows from CortesCajaDevoluciones for a date range, the second adding a register and the
 * user who did the closing. Both turn each row into a new instance with identical
 * column-to-property rules. The fetch runs outside the try block, so its exceptions reach the
 * caller, whereas an exception while mapping is logged and the partly built list is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clCorteCajaDevolucion
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        /// <summary>
        /// Key column IdCorteCajaDevolucion, read with Convert.ToInt32 and so required to be
        /// non-null.
        /// </summary>
        public int IdCorteCajaDevolucion { get; set; }
        public int IdAlmacen { get; set; }
        public int IdCaja { get; set; }
        /// <summary>
        /// Read from ImporteTotal with Convert.ToDecimal; a DBNull here throws and ends the
        /// mapping.
        /// </summary>
        public decimal ImporteTotal { get; set; }
        public int CantidadDevoluciones { get; set; }
        public decimal ImporteTotalCancelado { get; set; }
        /// <summary>
        /// Count read with Convert.ToInt32; like every Int32 read except IdEmpresa, it has no
        /// DBNull fallback.
        /// </summary>
        public int CantidadDevolucionesCanceladas { get; set; }
        /// <summary>
        /// When the column is DBNull the loaders put 1 January 1900 here, the same value the
        /// two-argument constructor sets.
        /// </summary>
        public DateTime FechaCorte { get; set; }
        public int IdUsuarioRealizaCorte { get; set; }
        public int IdUsuarioAlta { get; set; }
        /// <summary>
        /// Parsed from the column's text with no DBNull check, so an empty value throws a
        /// FormatException into the catch; FechaHoraCambio is read the same way.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// 0 when the column is DBNull.
        /// </summary>
        public int IdEmpresa { get; set; }
        public string Almacen { get; set; }
        public string NombreCaja { get; set; }
        public string UsuarioRealizaCorte { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }

        /// <summary>
        /// Left at type defaults; every property is assigned by the loaders' object initializer.
        /// </summary>
        public clCorteCajaDevolucion() { }

        /// <summary>
        /// Besides the given code and message, sets numbers to zero, strings to empty and the three
        /// dates to 1 January 1900.
        /// </summary>
        public clCorteCajaDevolucion(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdCorteCajaDevolucion = 0;
            this.IdAlmacen = 0;
            this.IdCaja = 0;
            this.ImporteTotal = 0.00M;
            this.CantidadDevoluciones = 0;
            this.ImporteTotalCancelado = 0.00M;
            this.CantidadDevolucionesCanceladas = 0;
            // The text 01/01/1900 has day and month both 1, so the culture-dependent
            // DateTime.Parse gives the same date in either order.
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
        /// Shares its name with the CortesCaja loader but fetches from CortesCajaDevoluciones; the
        /// range ends go to it unchanged.
        /// </summary>
        public List<clCorteCajaDevolucion> ObtenerCortesCajaPorRangoFechasCorte(int idLicencia, int idUsuario, 
            DateTime FechaIni, DateTime FechaFin)
        {
            List<clCorteCajaDevolucion> lista = new List<clCorteCajaDevolucion>();

            DataTable dt = CortesCajaDevoluciones.ObtenerCortesCajaPorRangoFechasCorte(idLicencia, idUsuario, FechaIni, FechaFin);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // A DateTime column goes through ToString and DateTime.Parse under the current
                    // culture, so the loaded times keep whole seconds only; display names become
                    // empty strings when DBNull.
                    lista.Add(new clCorteCajaDevolucion()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCorteCajaDevolucion = Convert.ToInt32(dr["IdCorteCajaDevolucion"]),
                        IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]),
                        IdCaja = Convert.ToInt32(dr["IdCaja"]),
                        ImporteTotal = Convert.ToDecimal(dr["ImporteTotal"]),
                        CantidadDevoluciones = Convert.ToInt32(dr["CantidadDevoluciones"]),
                        ImporteTotalCancelado = Convert.ToDecimal(dr["ImporteTotalCancelado"]),
                        CantidadDevolucionesCanceladas = Convert.ToInt32(dr["CantidadDevolucionesCanceladas"]),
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
                // Execution continues to the return, so the caller receives the rows converted
                // before the failure.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCorteCajaDevolucion.cs");
            }

            return lista;
        }
        /// <summary>
        /// Named with a PorUsuarioRealiza suffix, unlike its counterpart in clCorteCaja, yet it
        /// maps rows the same way as the loader above; the register and user ids are forwarded to
        /// the six-argument fetch overload.
        /// </summary>
        public List<clCorteCajaDevolucion> ObtenerCortesCajaPorRangoFechasCortePorCajaPorUsuarioRealiza(int idLicencia, int idUsuario,
            DateTime FechaIni, DateTime FechaFin, int IdCaja, int IdUsuarioRealizaCorte)
        {
            List<clCorteCajaDevolucion> lista = new List<clCorteCajaDevolucion>();

            DataTable dt = CortesCajaDevoluciones.ObtenerCortesCajaPorRangoFechasCorte(idLicencia, idUsuario, FechaIni, FechaFin,
                IdCaja, IdUsuarioRealizaCorte);

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Keep this mapping in step with the one in the range-only loader; the two are
                    // copies.
                    lista.Add(new clCorteCajaDevolucion()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdCorteCajaDevolucion = Convert.ToInt32(dr["IdCorteCajaDevolucion"]),
                        IdAlmacen = Convert.ToInt32(dr["IdAlmacen"]),
                        IdCaja = Convert.ToInt32(dr["IdCaja"]),
                        ImporteTotal = Convert.ToDecimal(dr["ImporteTotal"]),
                        CantidadDevoluciones = Convert.ToInt32(dr["CantidadDevoluciones"]),
                        ImporteTotalCancelado = Convert.ToDecimal(dr["ImporteTotalCancelado"]),
                        CantidadDevolucionesCanceladas = Convert.ToInt32(dr["CantidadDevolucionesCanceladas"]),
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
                // Logs under the same user and file name as the first loader, then returns the
                // partial list.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCorteCajaDevolucion.cs");
            }

            return lista;
        }
    }
}
