/*
 * Records return cut-offs through stored procedures and lists them from the
 * vwCortesCajaDevoluciones view. Each method passes the license id to the Sql helper, catches any
 * exception, logs it through Sql.RegistrarError tagged with this file's name, and returns a
 * default instead of throwing. The two insert methods send identical parameters to different
 * procedures: one reports only success, the other returns the new id.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public static class CortesCajaDevoluciones
    {
        /// <summary>
        /// Returns true once Sql.EjecutarSP completes without throwing, and false after logging; no
        /// result from the procedure is inspected, so true means only that no exception was raised.
        /// Amounts go as SqlDbType.Decimal, not Money as in the sales cut-off inserts.
        /// </summary>
        public static Boolean AgregarCorteCajaDevolucion(int idLicencia, int idUsuario, int IdAlmacen, int IdCaja, decimal ImporteTotal, int CantidadDevoluciones,
                                                        decimal ImporteTotalCancelado, int CantidadDevolucionesCanceladas, DateTime FechaCorte, int IdUsuarioRealizaCorte)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarCorteCajaDevolucion", 
                                    new Sql.Parametro[] {  new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                           new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                           new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal),
                                                           new Sql.Parametro("@CantidadDevoluciones", SqlDbType.Int, CantidadDevoluciones),
                                                           new Sql.Parametro("@ImporteTotalCancelado", SqlDbType.Decimal, ImporteTotalCancelado),
                                                           new Sql.Parametro("@CantidadDevolucionesCanceladas", SqlDbType.Int, CantidadDevolucionesCanceladas),
                                                           new Sql.Parametro("@FechaCorte", SqlDbType.DateTime, FechaCorte),
                                                           new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte),
                                                           new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) });

                return true;
            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCajaDevoluciones.cs");

                return false;
            }
        }

        /// <summary>
        /// Same nine parameters sent to AgregarCorteCajaDevolucionRetornaId. The scalar the
        /// procedure returns is converted to int and returned, or 0 is returned when the call or
        /// the conversion throws.
        /// </summary>
        public static int AgregarCorteCajaDevolucionRetornaId(int idLicencia, int idUsuario, int IdAlmacen, int IdCaja, decimal ImporteTotal, int CantidadDevoluciones,
                                                        decimal ImporteTotalCancelado, int CantidadDevolucionesCanceladas, DateTime FechaCorte, int IdUsuarioRealizaCorte)
        {
            int IdCorteCajaInsertado = 0;

            try
            {
                // Convert.ToInt32 throws on a DBNull result, which the catch turns into a logged
                // error and a 0 return.
                IdCorteCajaInsertado = Convert.ToInt32(Sql.ObtenerEscalar (idLicencia, "AgregarCorteCajaDevolucionRetornaId", 
                                    CommandType.StoredProcedure, new Sql.Parametro[] {  
                                                           new Sql.Parametro("@IdAlmacen", SqlDbType.Int, IdAlmacen),
                                                           new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                                           new Sql.Parametro("@ImporteTotal", SqlDbType.Decimal, ImporteTotal),
                                                           new Sql.Parametro("@CantidadDevoluciones", SqlDbType.Int, CantidadDevoluciones),
                                                           new Sql.Parametro("@ImporteTotalCancelado", SqlDbType.Decimal, ImporteTotalCancelado),
                                                           new Sql.Parametro("@CantidadDevolucionesCanceladas", SqlDbType.Int, CantidadDevolucionesCanceladas),
                                                           new Sql.Parametro("@FechaCorte", SqlDbType.DateTime, FechaCorte),
                                                           new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte),
                                                           new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario) }));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCajaDevoluciones.cs");
            }

            return IdCorteCajaInsertado;
        }

        /// <summary>
        /// Returns all return cut-offs whose cut date falls in the range. Style 112 plus the cast
        /// back to datetime drops FechaCorte's time, so each row compares as midnight of its day
        /// and both ends are inclusive.
        /// </summary>
        public static DataTable ObtenerCortesCajaPorRangoFechasCorte(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin)
        {
            // Returned with no rows or columns if the query throws.
            var dtCortesCaja = new DataTable();

            try
            {
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwCortesCajaDevoluciones WHERE CAST(CONVERT(nvarchar(10), FechaCorte, 112) as datetime) between @FechaIni and @FechaFin",
                                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin));

            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCajaDevoluciones.cs");
            }


            return dtCortesCaja;
        }

        /// <summary>
        /// Same day range, plus exact equality on register and cutting user, so 0 matches only rows
        /// stored with 0.
        /// </summary>
        public static DataTable ObtenerCortesCajaPorRangoFechasCorte(int idLicencia, int idUsuario, DateTime FechaIni, DateTime FechaFin, int IdCaja, int IdUsuarioRealizaCorte)
        {
            var dtCortesCaja = new DataTable();

            try
            {
                dtCortesCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwCortesCajaDevoluciones WHERE (CAST(CONVERT(nvarchar(10), FechaCorte, 112) as datetime) between @FechaIni and @FechaFin) AND IdCaja = @IdCaja AND IdUsuarioRealizaCorte = @IdUsuarioRealizaCorte",
                                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                                    new Sql.Parametro("@IdCaja", SqlDbType.Int, IdCaja),
                                    new Sql.Parametro("@IdUsuarioRealizaCorte", SqlDbType.Int, IdUsuarioRealizaCorte));
            }
            catch (Exception ex)
            {

                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "CortesCajaDevoluciones.cs");
            }


            return dtCortesCaja;
        }
    }
}
