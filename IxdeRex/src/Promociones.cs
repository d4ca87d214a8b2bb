/*
 * Stores and reads sales promotions for one license through the Sql helper, which runs a stored
 * procedure or a text query against the database chosen by idLicencia. The insert methods fill in
 * default time bounds and send about thirty typed parameters to an insert procedure. They differ
 * in which procedure they call and in what they return: a flag, the new IdPromocion, or the raw
 * result table. Updates go through EjecutarSP, and reads select from the view vwPromociones. Every
 * method catches any exception, logs it through Sql.RegistrarError with the license and user, and
 * returns a fallback value instead of throwing, so callers must check what comes back.
 */
using Sql = IxdeRex.Sql;
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    /// <summary>
    /// Static class with no fields, so no state carries between calls. Each method is
    /// self-contained and can be called in any order.
    /// </summary>
    public static class Promociones
    {
        /// <summary>
        /// Inserts a promotion through the AgregarPromocion procedure without a company id. It
        /// reports success only as whether the procedure's result set has a row. It returns false
        /// both for an empty result and for any exception, so the caller cannot tell those two
        /// cases apart.
        /// </summary>
        public static bool AgregarPromocion(int idLicencia, int idUsuario, string Nombre, string Descripcion, int IdTipoPromocion, decimal MontoPrecio, decimal MontoPorcentaje, decimal Cantidad1, decimal Cantidad2, int IdPeriodoPromocion, DateTime? FechaInicial, DateTime? FechaFinal, int IdEstatusPromocion, string Observaciones, bool AplicaTodosProductos, bool AplicaPorProductos, bool AplicaPorCatsProductos, bool AplicaTodosClientes, bool AplicaPorClientes, bool AplicaPorCatsClientes, string TipoDescuento, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin,  bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin)
        {
            // Starts as an empty table so the row check below has a defined object. On success it
            // is replaced by the procedure's result.
            DataTable dtResult = new DataTable();
            // A time window left as null is sent with default bounds. Unset starts become 00:00:00
            // and unset ends become new TimeSpan(23, 59, 59), which is 23:59:59. This happens
            // whether or not the matching HorarioN flag is set, so the procedure always receives a
            // value for every time parameter.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            // Only the database call sits inside the try. The default-filling steps above work on
            // local nullable values and cannot fail.
            try
            {
                // Parameters go by name with explicit SQL types. Amounts go as Money or Decimal,
                // the six Aplica flags and the three Horario flags as Bit, and TipoDescuento as
                // Char. The dates pass through as nullable values with no default applied here,
                // unlike the times. The user id goes to the procedure as @IdUsuario alongside the
                // promotion data.
                dtResult = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPromocion",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                    new Sql.Parametro("@IdTipoPromocion", SqlDbType.Int, IdTipoPromocion),
                    new Sql.Parametro("@MontoPrecio", SqlDbType.Money, MontoPrecio),
                    new Sql.Parametro("@MontoPorcentaje", SqlDbType.Decimal, MontoPorcentaje),
                    new Sql.Parametro("@Cantidad1", SqlDbType.Decimal, Cantidad1),
                    new Sql.Parametro("@Cantidad2", SqlDbType.Decimal, Cantidad2),
                    new Sql.Parametro("@IdPeriodoPromocion", SqlDbType.Int, IdPeriodoPromocion),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEstatusPromocion", SqlDbType.Int, IdEstatusPromocion),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@AplicaTodosProductos", SqlDbType.Bit, AplicaTodosProductos),
                    new Sql.Parametro("@AplicaPorProductos", SqlDbType.Bit, AplicaPorProductos),
                    new Sql.Parametro("@AplicaPorCatsProductos", SqlDbType.Bit, AplicaPorCatsProductos),
                    new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes),
                    new Sql.Parametro("@AplicaPorClientes", SqlDbType.Bit, AplicaPorClientes),
                    new Sql.Parametro("@AplicaPorCatsClientes", SqlDbType.Bit, AplicaPorCatsClientes),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@TipoDescuento", SqlDbType.Char, TipoDescuento),
                    new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                    new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                    new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                    new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                    new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                    new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                    new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                    new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                    new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin)
                    );
                // Success means at least one row came back. A procedure run that inserted but
                // selected nothing would still make this method return false.
                if(dtResult.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // The logged source is the file name, not the method name, so log entries from the
                // insert, update and query methods here cannot be told apart by this field.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
                return false;
            }
        }
        /// <summary>
        /// Runs the same AgregarPromocion call with the same parameters and defaults as
        /// AgregarPromocion, but returns the new promotion's id. It reads the id from the
        /// IdPromocion column of the first result row. For example, a result row with IdPromocion
        /// 57 returns 57. The value 0 covers an empty result and any failure alike.
        /// </summary>
        public static int AgregarPromocionRetId(int idLicencia, int idUsuario, string Nombre, string Descripcion, int IdTipoPromocion, decimal MontoPrecio, decimal MontoPorcentaje, decimal Cantidad1, decimal Cantidad2, int IdPeriodoPromocion, DateTime? FechaInicial, DateTime? FechaFinal, int IdEstatusPromocion, string Observaciones, bool AplicaTodosProductos, bool AplicaPorProductos, bool AplicaPorCatsProductos, bool AplicaTodosClientes, bool AplicaPorClientes, bool AplicaPorCatsClientes, string TipoDescuento, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin, bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin)
        {
            DataTable dtResult = new DataTable();
            // 0 is the fallback id. It stays 0 when the procedure returns no rows or when anything
            // in the try throws.
            int result = 0;
            // Same null-time defaults as the other inserts: 00:00:00 for starts and 23:59:59 for
            // ends.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {
                dtResult = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPromocion",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                    new Sql.Parametro("@IdTipoPromocion", SqlDbType.Int, IdTipoPromocion),
                    new Sql.Parametro("@MontoPrecio", SqlDbType.Money, MontoPrecio),
                    new Sql.Parametro("@MontoPorcentaje", SqlDbType.Decimal, MontoPorcentaje),
                    new Sql.Parametro("@Cantidad1", SqlDbType.Decimal, Cantidad1),
                    new Sql.Parametro("@Cantidad2", SqlDbType.Decimal, Cantidad2),
                    new Sql.Parametro("@IdPeriodoPromocion", SqlDbType.Int, IdPeriodoPromocion),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEstatusPromocion", SqlDbType.Int, IdEstatusPromocion),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@AplicaTodosProductos", SqlDbType.Bit, AplicaTodosProductos),
                    new Sql.Parametro("@AplicaPorProductos", SqlDbType.Bit, AplicaPorProductos),
                    new Sql.Parametro("@AplicaPorCatsProductos", SqlDbType.Bit, AplicaPorCatsProductos),
                    new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes),
                    new Sql.Parametro("@AplicaPorClientes", SqlDbType.Bit, AplicaPorClientes),
                    new Sql.Parametro("@AplicaPorCatsClientes", SqlDbType.Bit, AplicaPorCatsClientes),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@TipoDescuento", SqlDbType.Char, TipoDescuento),
                    new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                    new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                    new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                    new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                    new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                    new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                    new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                    new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                    new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin)
                    );
                // Only the first row is read. Any further rows the procedure returns are ignored.
                if (dtResult.Rows.Count > 0)
                {
                    // If the column is missing, ArgumentException is raised. If it holds DBNull,
                    // Convert.ToInt32 throws InvalidCastException. Either exception is caught
                    // below, so result stays 0.
                    result = Convert.ToInt32(dtResult.Rows[0]["IdPromocion"]);
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return result;
        }
        public static int AgregarPromocionConEmpresaRetId(int idLicencia, int idUsuario, string Nombre, string Descripcion, int IdTipoPromocion, decimal MontoPrecio, decimal MontoPorcentaje, decimal Cantidad1, decimal Cantidad2, int IdPeriodoPromocion, DateTime? FechaInicial, DateTime? FechaFinal, int IdEstatusPromocion, string Observaciones, bool AplicaTodosProductos, bool AplicaPorProductos, bool AplicaPorCatsProductos, bool AplicaTodosClientes, bool AplicaPorClientes, bool AplicaPorCatsClientes, string TipoDescuento, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin, bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin, int IdEmpresa)
        {
            DataTable dtResult = new DataTable();
            // Fallback id, kept at 0 unless the first result row supplies one.
            int result = 0;
            // Null start times become 00:00:00 and null end times become 23:59:59, as in the other
            // inserts, before the values are sent.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {
                // Apart from the procedure name, the parameter list matches AgregarPromocionRetId
                // except for @IdEmpresa at the end. Edit both lists together when adding a
                // promotion field.
                dtResult = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPromocionConEmpresa",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                    new Sql.Parametro("@IdTipoPromocion", SqlDbType.Int, IdTipoPromocion),
                    new Sql.Parametro("@MontoPrecio", SqlDbType.Money, MontoPrecio),
                    new Sql.Parametro("@MontoPorcentaje", SqlDbType.Decimal, MontoPorcentaje),
                    new Sql.Parametro("@Cantidad1", SqlDbType.Decimal, Cantidad1),
                    new Sql.Parametro("@Cantidad2", SqlDbType.Decimal, Cantidad2),
                    new Sql.Parametro("@IdPeriodoPromocion", SqlDbType.Int, IdPeriodoPromocion),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEstatusPromocion", SqlDbType.Int, IdEstatusPromocion),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@AplicaTodosProductos", SqlDbType.Bit, AplicaTodosProductos),
                    new Sql.Parametro("@AplicaPorProductos", SqlDbType.Bit, AplicaPorProductos),
                    new Sql.Parametro("@AplicaPorCatsProductos", SqlDbType.Bit, AplicaPorCatsProductos),
                    new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes),
                    new Sql.Parametro("@AplicaPorClientes", SqlDbType.Bit, AplicaPorClientes),
                    new Sql.Parametro("@AplicaPorCatsClientes", SqlDbType.Bit, AplicaPorCatsClientes),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@TipoDescuento", SqlDbType.Char, TipoDescuento),
                    new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                    new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                    new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                    new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                    new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                    new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                    new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                    new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                    new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                    );
                if (dtResult.Rows.Count > 0)
                {
                    // DBNull or a missing IdPromocion column throws here. The catch logs it, and
                    // the method returns 0.
                    result = Convert.ToInt32(dtResult.Rows[0]["IdPromocion"]);
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return result;
        }
        /// <summary>
        /// Runs the same AgregarPromocion call but hands back the whole result table without
        /// looking at it. The caller decides what counts as success and which columns to read.
        /// </summary>
        public static DataTable AgregarPromocionRetDT(int idLicencia, int idUsuario, string Nombre, string Descripcion, int IdTipoPromocion, decimal MontoPrecio, decimal MontoPorcentaje, decimal Cantidad1, decimal Cantidad2, int IdPeriodoPromocion, DateTime? FechaInicial, DateTime? FechaFinal, int IdEstatusPromocion, string Observaciones, bool AplicaTodosProductos, bool AplicaPorProductos, bool AplicaPorCatsProductos, bool AplicaTodosClientes, bool AplicaPorClientes, bool AplicaPorCatsClientes, string TipoDescuento, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin, bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin)
        {
            // Doubles as the error result. If the call throws, the caller gets this empty table
            // with no rows and no columns, so code that indexes a column must check Rows.Count
            // first.
            DataTable dtResult = new DataTable();
            // Null time bounds get the same 00:00:00 and 23:59:59 defaults as in the other
            // inserts.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {
                // Same procedure and parameters as AgregarPromocion. The only difference is that
                // the table is returned instead of being reduced to a flag or an id.
                dtResult = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPromocion",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                    new Sql.Parametro("@IdTipoPromocion", SqlDbType.Int, IdTipoPromocion),
                    new Sql.Parametro("@MontoPrecio", SqlDbType.Money, MontoPrecio),
                    new Sql.Parametro("@MontoPorcentaje", SqlDbType.Decimal, MontoPorcentaje),
                    new Sql.Parametro("@Cantidad1", SqlDbType.Decimal, Cantidad1),
                    new Sql.Parametro("@Cantidad2", SqlDbType.Decimal, Cantidad2),
                    new Sql.Parametro("@IdPeriodoPromocion", SqlDbType.Int, IdPeriodoPromocion),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@IdEstatusPromocion", SqlDbType.Int, IdEstatusPromocion),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@AplicaTodosProductos", SqlDbType.Bit, AplicaTodosProductos),
                    new Sql.Parametro("@AplicaPorProductos", SqlDbType.Bit, AplicaPorProductos),
                    new Sql.Parametro("@AplicaPorCatsProductos", SqlDbType.Bit, AplicaPorCatsProductos),
                    new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes),
                    new Sql.Parametro("@AplicaPorClientes", SqlDbType.Bit, AplicaPorClientes),
                    new Sql.Parametro("@AplicaPorCatsClientes", SqlDbType.Bit, AplicaPorCatsClientes),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@TipoDescuento", SqlDbType.Char, TipoDescuento),
                    new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                    new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                    new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                    new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                    new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                    new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                    new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                    new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                    new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtResult;
        }
        /// <summary>
        /// Updates an existing promotion, identified by IdPromocion, through the ModificarPromocion
        /// procedure. Its parameters differ from the inserts. It sends no IdEstatusPromocion, since
        /// status changes go through ModificarEstatusPromocion, and it adds
        /// AplicaProductosDiferentes. EjecutarSP returns nothing that is read, so true means only
        /// that no exception was raised.
        /// </summary>
        public static bool ModificarPromocion(int idLicencia, int idUsuario, int IdPromocion, string Nombre, string Descripcion, int IdTipoPromocion, decimal MontoPrecio, decimal MontoPorcentaje, decimal Cantidad1, decimal Cantidad2, int IdPeriodoPromocion, DateTime? FechaInicial, DateTime? FechaFinal, string Observaciones, bool AplicaTodosProductos, bool AplicaPorProductos, bool AplicaPorCatsProductos, bool AplicaTodosClientes, bool AplicaPorClientes, bool AplicaPorCatsClientes, string TipoDescuento, bool Horario1, TimeSpan? Horario1HoraInicio, TimeSpan? Horario1HoraFin,  bool Horario2, TimeSpan? Horario2HoraInicio, TimeSpan? Horario2HoraFin, bool Horario3, TimeSpan? Horario3HoraInicio, TimeSpan? Horario3HoraFin, bool AplicaProductosDiferentes)
        {
            // The null time bounds get the same defaults as in the insert methods: 00:00:00 for
            // starts and 23:59:59 for ends.
            if (Horario1HoraInicio == null)
                Horario1HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario2HoraInicio == null)
                Horario2HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario3HoraInicio == null)
                Horario3HoraInicio = new TimeSpan(0, 0, 0);
            if (Horario1HoraFin == null)
                Horario1HoraFin = new TimeSpan(23, 59, 59);
            if (Horario2HoraFin == null)
                Horario2HoraFin = new TimeSpan(23, 59, 59);
            if (Horario3HoraFin == null)
                Horario3HoraFin = new TimeSpan(23, 59, 59);
            try
            {
                // @IdPromocion comes first and selects the row. The remaining parameters mirror
                // the insert list, minus @IdEstatusPromocion and plus @AplicaProductosDiferentes
                // at the end.
                Sql.EjecutarSP(idLicencia, "ModificarPromocion",
                    new Sql.Parametro("@IdPromocion", SqlDbType.Int, IdPromocion),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre),
                    new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                    new Sql.Parametro("@IdTipoPromocion", SqlDbType.Int, IdTipoPromocion),
                    new Sql.Parametro("@MontoPrecio", SqlDbType.Money, MontoPrecio),
                    new Sql.Parametro("@MontoPorcentaje", SqlDbType.Decimal, MontoPorcentaje),
                    new Sql.Parametro("@Cantidad1", SqlDbType.Decimal, Cantidad1),
                    new Sql.Parametro("@Cantidad2", SqlDbType.Decimal, Cantidad2),
                    new Sql.Parametro("@IdPeriodoPromocion", SqlDbType.Int, IdPeriodoPromocion),
                    new Sql.Parametro("@FechaInicial", SqlDbType.DateTime, FechaInicial),
                    new Sql.Parametro("@FechaFinal", SqlDbType.DateTime, FechaFinal),
                    new Sql.Parametro("@Observaciones", SqlDbType.NVarChar, Observaciones),
                    new Sql.Parametro("@AplicaTodosProductos", SqlDbType.Bit, AplicaTodosProductos),
                    new Sql.Parametro("@AplicaPorProductos", SqlDbType.Bit, AplicaPorProductos),
                    new Sql.Parametro("@AplicaPorCatsProductos", SqlDbType.Bit, AplicaPorCatsProductos),
                    new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes),
                    new Sql.Parametro("@AplicaPorClientes", SqlDbType.Bit, AplicaPorClientes),
                    new Sql.Parametro("@AplicaPorCatsClientes", SqlDbType.Bit, AplicaPorCatsClientes),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@TipoDescuento", SqlDbType.Char, TipoDescuento),
                    new Sql.Parametro("@Horario1", SqlDbType.Bit, Horario1),
                    new Sql.Parametro("@Horario1HoraInicio", SqlDbType.Time, Horario1HoraInicio),
                    new Sql.Parametro("@Horario1HoraFin", SqlDbType.Time, Horario1HoraFin),
                    new Sql.Parametro("@Horario2", SqlDbType.Bit, Horario2),
                    new Sql.Parametro("@Horario2HoraInicio", SqlDbType.Time, Horario2HoraInicio),
                    new Sql.Parametro("@Horario2HoraFin", SqlDbType.Time, Horario2HoraFin),
                    new Sql.Parametro("@Horario3", SqlDbType.Bit, Horario3),
                    new Sql.Parametro("@Horario3HoraInicio", SqlDbType.Time, Horario3HoraInicio),
                    new Sql.Parametro("@Horario3HoraFin", SqlDbType.Time, Horario3HoraFin),
                    new Sql.Parametro("@AplicaProductosDiferentes", SqlDbType.Bit, AplicaProductosDiferentes)
                    );
                // Reached whenever EjecutarSP returns without throwing. No affected-row count is
                // checked.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
                // Any failure, including a connection problem or a procedure error, is logged and
                // turned into false.
                return false;
            }
        }
        /// <summary>
        /// Changes only a promotion's status through the ModificarEstatusPromocion procedure. The
        /// user id is sent with it. It returns true if the call did not throw and false after
        /// logging an exception.
        /// </summary>
        public static bool ModificarEstatusPromocion(int idLicencia, int idUsuario, int IdPromocion, int IdEstatusPromocion)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusPromocion",
                    new Sql.Parametro("@IdPromocion", SqlDbType.Int, IdPromocion),
                    new Sql.Parametro("@IdEstatusPromocion", SqlDbType.Int, IdEstatusPromocion),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                    );
                return true;
            }
            catch(Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
                return false;
            }
        }
        /// <summary>
        /// Reads one promotion from vwPromociones by id. An unknown id and a failed query both
        /// yield an empty table, but only the failure is logged.
        /// </summary>
        public static DataTable ObtenerPromocion(int idLicencia, int idUsuario, int IdPromocion)
        {
            DataTable dtresult = new DataTable();
            try
            {
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPromociones WHERE IdPromocion = @IdPromocion"
                    , new Sql.Parametro("@IdPromocion", SqlDbType.Int, IdPromocion)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtresult;
        }
        /// <summary>
        /// Reads the promotions applied to one order detail line using a command the caller
        /// supplies. The command runs with whatever connection and transaction it already carries.
        /// The caller's command is changed: its parameters are cleared and its text and type are
        /// replaced, so earlier setup is gone once this returns.
        /// </summary>
        public static DataTable ObtenerPromocionesAplicadasDetallePedido(SqlCommand cmd, int idLicencia, int idUsuario, int IdDetallePedido)
        {
            DataTable dtresult = new DataTable();
            try
            {
                // Clears parameters left from earlier uses of the same command, so the only
                // parameter bound is @IdDetallePedido.
                cmd.Parameters.Clear();
                // PromocionesAplicadas holds a delimited list of ids. STUFF with LEN removes its
                // last character, so '3,7,12,' becomes '3,7,12' and the query runs IN (3,7,12). A
                // missing row or NULL column gives NULL, and an empty string also gives NULL
                // because STUFF at position 0 returns NULL. ISNULL then turns NULL into 0, giving
                // IN (0), which matches only IdPromocion 0. The list is placed into the text and
                // run through sp_executesql because IN cannot take a list from one variable.
                cmd.CommandText = @"DECLARE @promociones NVARCHAR(MAX) = (SELECT STUFF(PromocionesAplicadas, LEN(PromocionesAplicadas), 1, '') from DetallePedido where IdDetallePedido = @IdDetallePedido)
                                                            DECLARE @sql nvarchar(1000)
                                                            SET @sql = '
                                                            SELECT * FROM vwPromociones WHERE IdPromocion in (' + ISNULL(@promociones, 0) + ')'
                                                            EXEC sp_executesql @sql";
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.Add("@IdDetallePedido", SqlDbType.Int).Value = IdDetallePedido;
                // The reader is closed right after loading. While a data reader is open on a
                // connection, that connection cannot run another command unless multiple active
                // result sets are enabled.
                SqlDataReader lector = cmd.ExecuteReader();
                dtresult.Load(lector);
                lector.Close();
            }
            catch (Exception ex)
            {
                // Here the logged source names the method, unlike the "Promociones.cs" tag used
                // elsewhere.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.ObtenerPromocionesAplicadasDetallePedido");
            }
            return dtresult;
        }
        /// <summary>
        /// Runs the same query as the SqlCommand overload, but through Sql.ObtenerDTDesdeQuery
        /// using idLicencia. It does not share a caller's connection or transaction. The same
        /// trailing-character trimming and the fallback to IN (0) apply.
        /// </summary>
        public static DataTable ObtenerPromocionesAplicadasDetallePedido(int idLicencia, int idUsuario, int IdDetallePedido)
        {
            DataTable dtresult = new DataTable();
            try
            {
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @promociones NVARCHAR(MAX) = (SELECT STUFF(PromocionesAplicadas, LEN(PromocionesAplicadas), 1, '') from DetallePedido where IdDetallePedido = @IdDetallePedido)
                                                            DECLARE @sql nvarchar(1000)
                                                            SET @sql = '
                                                            SELECT * FROM vwPromociones WHERE IdPromocion in (' + ISNULL(@promociones, 0) + ')'
                                                            EXEC sp_executesql @sql"
                    , new Sql.Parametro("@IdDetallePedido", SqlDbType.Int, IdDetallePedido)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.ObtenerPromocionesAplicadasDetallePedido");
            }
            return dtresult;
        }
        /// <summary>
        /// Same lookup as the order-detail version, but it reads PromocionesAplicadas from
        /// DetalleCotizacion keyed by IdDetalleCotizacion. An empty or NULL list again becomes IN
        /// (0).
        /// </summary>
        public static DataTable ObtenerPromocionesAplicadasDetalleCotizacion(int idLicencia, int idUsuario, int IdDetalleCotizacion)
        {
            DataTable dtresult = new DataTable();
            try
            {
                // STUFF(..., LEN(...), 1, '') removes the list's final character before the list
                // is placed into the dynamic IN clause run by sp_executesql.
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"DECLARE @promociones NVARCHAR(MAX) = (SELECT STUFF(PromocionesAplicadas, LEN(PromocionesAplicadas), 1, '') from DetalleCotizacion where IdDetalleCotizacion = @IdDetalleCotizacion)
                                                            DECLARE @sql nvarchar(1000)
                                                            SET @sql = '
                                                            SELECT * FROM vwPromociones WHERE IdPromocion in (' + ISNULL(@promociones, 0) + ')'
                                                            EXEC sp_executesql @sql"
                    , new Sql.Parametro("@IdDetalleCotizacion", SqlDbType.Int, IdDetalleCotizacion)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.ObtenerPromocionesAplicadasDetalleCotizacion");
            }
            return dtresult;
        }
        /// <summary>
        /// Filtered search over vwPromociones. FechaHoraAlta is converted to text in style 112 and
        /// back to datetime, which drops its time. A promotion created in the afternoon of the
        /// FechaFin day therefore still falls within a FechaFin given at midnight. For IdPromocion
        /// and IdEstatusPromocion, 0 or null turns that filter off. An empty Nombre turns the name
        /// filter off, and any other Nombre must match exactly.
        /// </summary>
        public static DataTable ObtenerPromociones(int idLicencia, int idUsuario, int? IdPromocion, DateTime FechaIni, DateTime FechaFin, int? IdEstatusPromocion, string Nombre)
        {
            DataTable dtresult = new DataTable();
            try
            {
                // Each disabled filter compares a column with itself. A row whose Nombre or
                // IdEstatusPromocion is NULL still fails that test even with the filter off,
                // because NULL = NULL is not true in SQL.
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPromociones WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin and IdPromocion = (case when @IdPromocion = 0 then IdPromocion when @IdPromocion is null then IdPromocion else @IdPromocion end) and IdEstatusPromocion = (case when @IdEstatusPromocion = 0 then IdEstatusPromocion when @IdEstatusPromocion is null then IdEstatusPromocion else @IdEstatusPromocion end) and Nombre = (case when @Nombre = '' then Nombre else @Nombre end)"
                    , new Sql.Parametro("@IdPromocion", SqlDbType.Int, IdPromocion),
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@IdEstatusPromocion", SqlDbType.Int, IdEstatusPromocion),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtresult;
        }
        /// <summary>
        /// Returns every row of vwPromociones with no filter. Any error yields an empty table.
        /// </summary>
        public static DataTable ObtenerPromociones(int idLicencia, int idUsuario)
        {
            DataTable dtresult = new DataTable();
            try
            {
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPromociones");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtresult;
        }
        /// <summary>
        /// Keeps promotions whose EstatusPromocion is neither 'BAJA' nor 'BLOQUEADA' and whose
        /// PeriodoPromocion is not 'ABIERTO'. The tests compare display text rather than ids, so
        /// renaming a catalog entry changes which rows come back.
        /// </summary>
        public static DataTable ObtenerPromocionesAbiertas(int idLicencia, int idUsuario)
        {
            DataTable dtresult = new DataTable();
            try
            {
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPromociones WHERE EstatusPromocion <> 'BAJA' AND EstatusPromocion <> 'BLOQUEADA' AND PeriodoPromocion <> 'ABIERTO'");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtresult;
        }
        /// <summary>
        /// Promotions for one company. A row with NULL IdEmpresa never equals the parameter, so
        /// rows not tied to a company are left out.
        /// </summary>
        public static DataTable ObtenerPromociones(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dtresult = new DataTable();
            try
            {
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPromociones WHERE IdEmpresa = @IdEmpresa"
                    , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtresult;
        }
        /// <summary>
        /// Same date, id and name filters as the search above, but with no status parameter. Rows
        /// are always excluded when their status is the id whose catalog name is 'BAJA'. If
        /// EstatusPromociones has no 'BAJA' row, the subquery gives NULL and the &lt;&gt; test is
        /// never true, so no rows return. If it has several, SQL raises an error, which is logged,
        /// and the method returns an empty table.
        /// </summary>
        public static DataTable ObtenerPromociones(int idLicencia, int idUsuario, int? IdPromocion, DateTime FechaIni, DateTime FechaFin,  string Nombre)
        {
            DataTable dtresult = new DataTable();
            try
            {
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPromociones WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin and IdPromocion = (case when @IdPromocion = 0 then IdPromocion when @IdPromocion is null then IdPromocion else @IdPromocion end) and Nombre = (case when @Nombre = '' then Nombre else @Nombre end) and IdEstatusPromocion <> (SELECT IdEstatusPromocion FROM EstatusPromociones WHERE EstatusPromocion = 'BAJA')"
                    , new Sql.Parametro("@IdPromocion", SqlDbType.Int, IdPromocion),
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtresult;
        }
        /// <summary>
        /// Same search as the previous overload, plus a company filter that depends on the role's
        /// permissions. If the role holds "ConsultarInfoTodasEmpresasWeb", IdEmpresa is forced to
        /// 0. The SQL reads 0 as no company filter. Otherwise only rows whose IdEmpresa equals the
        /// value passed in are returned. For example, IdEmpresa 4 without the permission returns
        /// company 4's rows only.
        /// </summary>
        public static DataTable ObtenerPromociones(int idLicencia, int idUsuario, int? IdPromocion, DateTime FechaIni, DateTime FechaFin, string Nombre, int IdRol, int IdEmpresa)
        {
            DataTable dtresult = new DataTable();
            try
            {
                // The permission check sits inside the try, so a failure there is logged too and
                // produces an empty table rather than an exception.
                bool tienePermiso = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb");
                if (tienePermiso)
                    IdEmpresa = 0;
                // ISNULL(IdEmpresa,0) lets rows with no company match when the filter is off. When
                // a nonzero company is given, those rows compare as 0 and are left out.
                dtresult = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT * FROM vwPromociones WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @FechaIni and @FechaFin and IdPromocion = (case when @IdPromocion = 0 then IdPromocion when @IdPromocion is null then IdPromocion else @IdPromocion end) and Nombre = (case when @Nombre = '' then Nombre else @Nombre end) and IdEstatusPromocion <> (SELECT IdEstatusPromocion FROM EstatusPromociones WHERE EstatusPromocion = 'BAJA')AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END"
                    , new Sql.Parametro("@IdPromocion", SqlDbType.Int, IdPromocion),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@FechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@FechaFin", SqlDbType.DateTime, FechaFin),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, Nombre)
                    );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Promociones.cs");
            }
            return dtresult;
        }
    }
}
