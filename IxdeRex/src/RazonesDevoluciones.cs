/*
 * Wraps create, edit, deactivate and read operations for return reasons, each identified by
 * IdRazonDevolucion with a Clave and Descripcion. The three writes run stored procedures and
 * return the table they produce. The three reads query vwRazonesDevoluciones. Every method catches
 * any exception, logs it through Sql.RegistrarError with this file's name, and returns the empty
 * DataTable it started with.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class RazonesDevoluciones
    {
        /// <summary>
        /// Returns whatever rows AgregarRazonDevolucion produces. Callers reading a new id must
        /// check for zero rows, which is also what a failure returns.
        /// </summary>
        public static DataTable AgregarRazonDevolucion(int idLicencia, int idUsuario, string Clave, string Descripcion)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarRazonDevolucion",new Sql.Parametro("@Clave", SqlDbType.NVarChar, Clave),new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RazonesDevoluciones.cs");}
            return dt;
        }

        /// <summary>
        /// Resends both Clave and Descripcion with the id, so callers pass the current value of any
        /// field they are not changing.
        /// </summary>
        public static DataTable ModificarRazonDevolucion(int idLicencia, int idUsuario, int IdRazonDevolucion, string Clave, string Descripcion)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeSP(idLicencia, "ModificarRazonDevolucion",new Sql.Parametro("@IdRazonDevolucion", SqlDbType.Int, IdRazonDevolucion),new Sql.Parametro("@Clave", SqlDbType.NVarChar, Clave),new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RazonesDevoluciones.cs");}
            return dt;
        }

        /// <summary>
        /// Runs through ObtenerDTDesdeSP rather than EjecutarSP, so the procedure's result rows
        /// reach the caller.
        /// </summary>
        public static DataTable BajaRazonDevolucion(int idLicencia, int idUsuario, int IdRazonDevolucion)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeSP(idLicencia, "BajaRazonDevolucion",new Sql.Parametro("@IdRazonDevolucion", SqlDbType.Int, IdRazonDevolucion),new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RazonesDevoluciones.cs");}
            return dt;
        }

        /// <summary>
        /// Has no Baja filter, so deactivated reasons can still be fetched by id.
        /// </summary>
        public static DataTable ObtenerRazonDevolucion(int idLicencia, int idUsuario, int IdRazonDevolucion)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRazonesDevoluciones WHERE IdRazonDevolucion = @IdRazonDevolucion", new Sql.Parametro("@IdRazonDevolucion", SqlDbType.Int, IdRazonDevolucion));} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RazonesDevoluciones.cs");}
            return dt;
        }

        /// <summary>
        /// Returns only reasons with Baja = 0.
        /// </summary>
        public static DataTable ObtenerRazonesDevoluciones(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRazonesDevoluciones WHERE Baja = 0");} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RazonesDevoluciones.cs");}
            return dt;
        }

        /// <summary>
        /// Returns every reason, including deactivated ones. This suits screens that must still
        /// show reasons referenced by older records.
        /// </summary>
        public static DataTable ObtenerRazonesDevolucionesCualquierEstatus(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try {dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwRazonesDevoluciones");} catch (Exception ex){Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "RazonesDevoluciones.cs");}
            return dt;
        }
    }
}
