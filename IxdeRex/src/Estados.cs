using System;
using System.Data;

namespace IxdeRex
{
    /// <summary>
    /// Region data access. Every method catches its own exceptions, logs them and returns a
    /// fallback value instead of throwing.
    /// </summary>
    public static class Estados
    {
        /// <summary>
        /// Agregar un nuevo estado
        /// </summary>
        /// <param name="idLicencia">Identificador de la licencia en sesión</param>
        /// <param name="idUsuario"> Usuario que ejecuta la acción </param>
        /// <param name="nombre">Nombre del estado</param>
        /// <param name="idPais">Identificador del país</param>
        /// <returns>Verdadero si no hubo problemas, falso si hubo un error</returns>
        public static bool AgregarEstado(int idLicencia, int idUsuario, string nombre, int idPais)
        {
            try
            {
                // Only a thrown exception makes this return false; the procedure's outcome is not
                // read.
                Sql.EjecutarSP(idLicencia, "AgregarEstado", new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre), new Sql.Parametro("@IdPais", SqlDbType.Int, idPais));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Estados.cs");
                return false;
            }
        }
        /// <summary>
        /// Modificar los datos de un estado en específico
        /// </summary>
        /// <param name="idLicencia">Identificador de la licencia en sesión</param>
        /// <param name="idUsuario"> Usuario que ejecuta la acción </param>
        /// <param name="idEstado">Identificador del estado</param>
        /// <param name="nombre">Nombre del estado</param>
        /// <param name="idPais">Identificador del país</param>
        /// <returns>Verdadero si no hubo problemas, falso si hubo un error</returns>
        public static bool ModificarEstado(int idLicencia, int idUsuario, int idEstado, string nombre, int idPais)
        {
            try
            {
                // The state and its country are both sent, so the procedure can also move a state
                // to another country.
                Sql.EjecutarSP(idLicencia, "ModificarEstado", new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado), new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre), new Sql.Parametro("@IdPais", SqlDbType.Int, idPais));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Estados.cs");
                return false;
            }
        }
        /// <summary>
        /// Obtiene los datos de un estado
        /// </summary>
        /// <param name="idLicencia">Identificador de la licencia en sesión</param>
        /// <param name="idUsuario"> Usuario que ejecuta la acción </param>
        /// <param name="idEstado">Identificador del estado</param>
        /// <returns>Datatable con todos los campos del estado</returns>
        public static System.Data.DataTable ObtenerEstado(int idLicencia, int idUsuario, int idEstado)
        {
            // An empty table is created first so a failing query still returns a non-null table
            // with no rows or columns.
            System.Data.DataTable dtEstado = new System.Data.DataTable();
            try
            {
                // Returns at most the rows the view holds for that id; an unknown id gives an
                // empty table.
                dtEstado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwEstados WHERE IdEstado = @IdEstado", new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Estados.cs");
            }

            return dtEstado;
        }

        /// <summary>
        /// Lists every state of one country; on error the empty table is returned after logging.
        /// </summary>
        public static System.Data.DataTable ObtenerEstadosPorPais(int idLicencia, int idUsuario, int idPais)
        {
            System.Data.DataTable dtEstado = new System.Data.DataTable();
            try
            {
                dtEstado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwEstados WHERE IdPais = @IdPais", new Sql.Parametro("@IdPais", SqlDbType.Int, idPais));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Estados.cs");
            }
            return dtEstado;
        }

        public static bool ExisteEstadoEnPais(int idLicencia, int idUsuario, int idPais, string estado)
        {
            try
            {
                // The scalar is converted with Convert.ToBoolean, so a numeric 1 or a bit true
                // counts as existing.
                if (Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExisteEstadoEnPais", System.Data.CommandType.StoredProcedure, new Sql.Parametro("@IdPais", SqlDbType.Int, idPais), new Sql.Parametro("@Estado", SqlDbType.NVarChar, estado))))
                    return true;


                return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Estados.cs");
                // On error the state is reported as existing, so callers that check before
                // inserting will not insert.
                return true;
            }
        }

        /// <summary>
        /// Looks up a state id by name within a country.
        /// </summary>
        public static int ObtenerIdEstadoPorNombreEstado(int idLicencia, int idUsuario ,int idPais, string estado)
        {
            try
            {
                DataTable dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerEstadoPorNombreEstado",
                    new Sql.Parametro("@IdPais", SqlDbType.Int, idPais),
                    new Sql.Parametro("@Estado", SqlDbType.NVarChar, estado));
                // Zero means no matching state or a failed lookup; callers cannot tell the two
                // apart.
                return dt.Rows.Count > 0 ? Convert.ToInt32(dt.Rows[0]["IdEstado"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Estados.cs");
                return 0;
            }
        }
    }
}
