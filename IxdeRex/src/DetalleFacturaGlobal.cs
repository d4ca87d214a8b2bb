/*
 * Wraps calls for DetalleFacturaGlobal rows, each tied to an IdFactura and to a document given by
 * IdTipoDocumento and IdDocumento. Three insert methods send the same six parameters to the
 * AgregarDetalleFacturaGlobal procedure and differ only in how they read the returned table: as a
 * bool, as the new IdDetalleFacturaGlobal, or as the raw table. Modificar and Baja send changes by
 * detail id, and the Obtener and Existe methods run parameterized queries against the license's
 * database. Every method catches all exceptions, reports them through Sql.RegistrarError, and
 * returns false, 0 or an empty table instead of throwing.
 */
namespace IxdeRex
{
    public static class DetalleFacturaGlobal
    {
        public static bool AgregarDetalleFacturaGlobal(
            int idLicencia,
            int idUsuario,
            int IdFactura,
            int IdTipoDocumento,
            int IdDocumento,
            string Folio,
            System.DateTime FechaHora)
        {
            System.Data.DataTable Tabla = new System.Data.DataTable();
            try
            {
                Tabla = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleFacturaGlobal",
                    new Sql.Parametro("@IdFactura", System.Data.SqlDbType.Int, IdFactura),
                    new Sql.Parametro("@IdTipoDocumento", System.Data.SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdDocumento", System.Data.SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@Folio", System.Data.SqlDbType.NVarChar, Folio),
                    new Sql.Parametro("@FechaHora", System.Data.SqlDbType.DateTime, FechaHora),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                );
                // The procedure must return at least one row for success, so a call that runs but
                // returns no rows gives false, the same result as one that throws.
                if (Tabla.Rows.Count > 0)
                    return true;
                return false;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
                return false;
            }
        }

        public static int AgregarDetalleFacturaGlobalRetId(
            int idLicencia,
            int idUsuario,
            int IdFactura,
            int IdTipoDocumento,
            int IdDocumento,
            string Folio,
            System.DateTime FechaHora)
        {
            System.Data.DataTable Tabla = new System.Data.DataTable();
            // Stays 0 when the procedure returns no rows or anything fails, so callers should read
            // 0 as "no id obtained".
            int Regreso = 0;
            try
            {
                Tabla = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleFacturaGlobal",
                    new Sql.Parametro("@IdFactura", System.Data.SqlDbType.Int, IdFactura),
                    new Sql.Parametro("@IdTipoDocumento", System.Data.SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdDocumento", System.Data.SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@Folio", System.Data.SqlDbType.NVarChar, Folio),
                    new Sql.Parametro("@FechaHora", System.Data.SqlDbType.DateTime, FechaHora),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                );
                // Only the IdDetalleFacturaGlobal column of the first row is read. If that value
                // is DBNull or the column is absent, the conversion throws and the catch leaves
                // Regreso at 0.
                if (Tabla.Rows.Count > 0)
                    Regreso = System.Convert.ToInt32(Tabla.Rows[0]["IdDetalleFacturaGlobal"]);
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
            }
            return Regreso;
        }

        public static System.Data.DataTable AgregarDetalleFacturaGlobalRetDt(
            int idLicencia,
            int idUsuario,
            int IdFactura,
            int IdTipoDocumento,
            int IdDocumento,
            string Folio,
            System.DateTime FechaHora)
        {
            System.Data.DataTable Tabla = new System.Data.DataTable();
            try
            {
                Tabla = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarDetalleFacturaGlobal",
                    new Sql.Parametro("@IdFactura", System.Data.SqlDbType.Int, IdFactura),
                    new Sql.Parametro("@IdTipoDocumento", System.Data.SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdDocumento", System.Data.SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@Folio", System.Data.SqlDbType.NVarChar, Folio),
                    new Sql.Parametro("@FechaHora", System.Data.SqlDbType.DateTime, FechaHora),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
            }
            // Returns the procedure's table as is, or the empty starting table if it threw,
            // leaving the row check to the caller.
            return Tabla;
        }

        public static bool ModificarDetalleFacturaGlobal(
            int idLicencia,
            int idUsuario,
            int idDetalleFacturaGlobal,
            int IdFactura,
            int IdTipoDocumento,
            int IdDocumento,
            string Folio,
            System.DateTime FechaHora)
        {
            try
            {
                // The detail id is sent along with the same fields used on insert, so every field
                // is overwritten, not just the ones that changed.
                Sql.EjecutarSP(idLicencia, "ModificarDetalleFacturaGlobal",
                    new Sql.Parametro("@IdDetalleFacturaGlobal", System.Data.SqlDbType.Int, idDetalleFacturaGlobal),
                    new Sql.Parametro("@IdFactura", System.Data.SqlDbType.Int, IdFactura),
                    new Sql.Parametro("@IdTipoDocumento", System.Data.SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdDocumento", System.Data.SqlDbType.Int, IdDocumento),
                    new Sql.Parametro("@Folio", System.Data.SqlDbType.NVarChar, Folio),
                    new Sql.Parametro("@FechaHora", System.Data.SqlDbType.DateTime, FechaHora),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                );
                // No result is read back, so true holds whenever the call does not throw, whatever
                // the procedure did with the id.
                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
                return false;
            }
        }

        public static bool BajaDetalleFacturaGlobal(int idLicencia, int idUsuario, int idDetalleFacturaGlobal)
        {
            try
            {
                // Only the detail id and user are sent; what the removal does to the row is
                // decided by the procedure.
                Sql.EjecutarSP(idLicencia, "BajaDetalleFacturaGlobal",
                    new Sql.Parametro("@IdDetalleFacturaGlobal", System.Data.SqlDbType.Int, idDetalleFacturaGlobal),
                    new Sql.Parametro("@IdUsuario", System.Data.SqlDbType.Int, idUsuario)
                );
                // Like ModificarDetalleFacturaGlobal, returns true whenever the call does not
                // throw.
                return true;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
                return false;
            }
        }

        public static System.Data.DataTable ObtenerDetalleFacturaGlobalPorIdTipoDocumento(int idLicencia, int idUsuario, int IdTipoDocumento)
        {
            System.Data.DataTable Tabla = new System.Data.DataTable();
            try
            {
                // The filter value goes in as a parameter rather than being concatenated into the
                // SQL text.
                Tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleFacturaGlobal WHERE IdTipoDocumento = @IdTipoDocumento",
                    new Sql.Parametro("@IdTipoDocumento", System.Data.SqlDbType.Int, IdTipoDocumento)
                );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
            }
            return Tabla;
        }

        public static System.Data.DataTable ObtenerDetalleFacturaGlobalPorIdFactura(int idLicencia, int idUsuario, int IdFactura)
        {
            System.Data.DataTable Tabla = new System.Data.DataTable();
            try
            {
                // The inner join keeps a detail row only if its IdTipoDocumento is 1 and its
                // IdDocumento matches an IdPedido in vwPedidos. Rows of any other type under the
                // same invoice are left out. SELECT * returns the columns of both sources side by
                // side.
                Tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM DetalleFacturaGlobal D " +
                    "  INNER JOIN vwPedidos P ON P.IdPedido = D.IdDocumento AND D.IdTipoDocumento = 1 " +
                    "  WHERE D.IdFactura = @IdFactura",
                    new Sql.Parametro("@IdFactura", System.Data.SqlDbType.Int, IdFactura)
                );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
            }
            return Tabla;
        }

        public static System.Data.DataTable ObtenerDetalleFacturaGlobal(int idLicencia, int idUsuario, int IdDetalleFacturaGlobal)
        {
            System.Data.DataTable Tabla = new System.Data.DataTable();
            try
            {
                // An unknown id yields an empty table, which looks the same to the caller as a
                // failed query.
                Tabla = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwDetalleFacturaGlobal WHERE IdDetalleFacturaGlobal = @IdDetalleFacturaGlobal",
                    new Sql.Parametro("@IdDetalleFacturaGlobal", System.Data.SqlDbType.Int, IdDetalleFacturaGlobal)
                );
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "DetalleFacturaGlobal.cs");
            }
            return Tabla;
        }

        /// <summary>
        /// Matches on IdDocumento and IdTipoDocumento together, so a document of another type with
        /// the same number does not count.
        /// </summary>
        public static bool ExisteIdDocumentoEnDetalleFacturaGlobal(int idLicencia, int idUsuario, int IdTipoDocumento, int IdDocumento)
        {
            try
            {
                bool Resultado = false;
                // Counts only rows with BAJA = 0, so rows with any other BAJA value are not
                // treated as existing.
                var Resp = Sql.ObtenerEscalar(
                    idLicencia,
                    "SELECT Count(IdDetalleFacturaGlobal) FROM DetalleFacturaGlobal WHERE IdTipoDocumento = @IdTipoDocumento AND IdDocumento = @IdDocumento AND BAJA = 0",
                    System.Data.CommandType.Text,
                    new Sql.Parametro("@IdTipoDocumento", System.Data.SqlDbType.Int, IdTipoDocumento),
                    new Sql.Parametro("@IdDocumento", System.Data.SqlDbType.Int, IdDocumento)
                );

                // A count of 2 converts to 2 and gives true, and a count of 0 gives false. A null
                // scalar skips the conversion and leaves Resultado false.
                if (Resp != null)
                    Resultado = System.Convert.ToInt32(Resp) > 0;

                return Resultado;
            }
            catch (System.Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
                return false;
            }
        }
    }
}
