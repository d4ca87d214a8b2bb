/*
 * Manages city records for one license. Adds and updates go through stored procedures, and most
 * reads query the vwCiudades view with parameterized SQL text via the Sql helper. Name searches
 * use the modern_spanish_CI_AI collation, so case and accents are ignored. Several filters treat
 * an empty name or a zero id as "no filter". Each catch logs through Sql.RegistrarError and
 * returns a fallback: false, 0 or an empty table, except ExisteCiudadEnEstadoPais, which returns
 * true.
 */
namespace IxdeRex
{
    using System;
    using System.Data;

    public static class Ciudades
    {
        /// <summary>
        /// Adds a city with AgregarCiudad and reads its result as a table. Success means at least
        /// one row came back; an empty or null result counts as false even without an exception.
        /// </summary>
        public static bool AgregarCiudad(int idLicencia, int idUsuario, string nombre, int idEstado)
        {
            var todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCiudad",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado));
                if (todos != null && todos.Rows.Count > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
                return false;
            }

        }

        /// <summary>
        /// Calls the same procedure but takes IdCiudad from the first returned row. It leaves 0
        /// when no row comes back or the call fails.
        /// </summary>
        public static int AgregarCiudadRetornaId(int idLicencia, int idUsuario, string nombre, int idEstado)
        {
            var todos = new DataTable();
            var ciudad = 0;
            try
            {
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCiudad",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado));
                // IdCiudad goes through ToString and Convert.ToInt32. A DBNull value throws here,
                // is caught and logged, and the method still returns 0.
                if (todos != null && todos.Rows.Count > 0)
                    ciudad = Convert.ToInt32(todos.Rows[0]["IdCiudad"].ToString()); 

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }
            return ciudad;
        }

        /// <summary>
        /// Hands back the raw result of AgregarCiudad for callers that need more than success or
        /// the id. The table is empty on failure.
        /// </summary>
        public static DataTable AgregarCiudadRetornaDatatable(int idLicencia, int idUsuario, string nombre, int idEstado)
        {
            var todos = new DataTable();
            try
            {
                todos = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarCiudad",
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }
            return todos;
        }

        /// <summary>
        /// Sends all three values. true only means ModificarCiudad ran without throwing.
        /// </summary>
        public static bool ModificarCiudad(int idLicencia, int idUsuario, int idCiudad, string nombre, int idEstado)
        {

            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarCiudad",
                    new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad),
                    new Sql.Parametro("@Nombre", SqlDbType.NVarChar, nombre),
                    new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
                return false;
            }
        }

        public static DataTable ObtenerCiudad(int idLicencia, int idUsuario, int idCiudad)
        {
            var todos = new DataTable();
            try
            {
                // Zero rows means no city has that id, or the query failed.
                todos = Sql.ObtenerDTDesdeQuery(idLicencia, 
                                                "SELECT * FROM vwCiudades WHERE IdCiudad = @IdCiudad",
                                                new Sql.Parametro("@IdCiudad", SqlDbType.Int, idCiudad));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }

            return todos;
        }

        public static DataTable ObtenerCiudadesPorEstado(int idLicencia, int idUsuario, int idEstado)
        {
            var todos = new DataTable();
            try
            {
                // Returns every city in the view whose IdEstado matches, in whatever order the
                // server returns them.
                todos = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                "SELECT * FROM vwCiudades WHERE IdEstado = @IdEstado",
                                                new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }

            return todos;
        }

        public static DataTable ObtenerCiudadPorNombre(int idLicencia, int idUsuario, string nombreCiudad)
        {
            var todos = new DataTable();
            try
            {
                // An empty name makes the LIKE pattern Nombre itself, so every row whose Nombre
                // isn't null matches. Any other text is wrapped in % for a contains match. With
                // the collation, "leon" also finds "León".
                todos = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                @"SELECT * FROM vwCiudades 
                                                    WHERE Nombre like CASE WHEN @NombreCiudad = '' THEN Nombre 
                                                   ELSE '%' + @NombreCiudad + '%' END COLLATE modern_spanish_CI_AI",
                                                new Sql.Parametro("@NombreCiudad", SqlDbType.NVarChar, nombreCiudad));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }

            return todos;
        }

        public static int ObteneridCiudadPorNombre(int idLicencia, int idUsuario, string nombreCiudad)
        {
            var idCiudad = 0;
            var todos = new DataTable();
            try
            {
                // Uses the same contains search but keeps only IdCiudad. With an empty name it
                // matches any city, so it can return some city's id instead of 0.
                todos = Sql.ObtenerDTDesdeQuery(idLicencia, 
                                                @"SELECT IdCiudad FROM vwCiudades 
                                                    WHERE Nombre like CASE WHEN @NombreCiudad = '' THEN Nombre 
                                                    ELSE '%' + @NombreCiudad + '%' END COLLATE modern_spanish_CI_AI",
                                                new Sql.Parametro("@NombreCiudad", SqlDbType.NVarChar, nombreCiudad));

                // Takes the first row only. The query has no ORDER BY, so when several names
                // contain the text, which id is returned depends on the server.
                idCiudad = todos.Rows.Count > 0 ? Convert.ToInt32(todos.Rows[0]["IdCiudad"].ToString()) : 0;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }

            return idCiudad;
        }

        public static bool ExisteCiudadEnEstadoPais(int idLicencia, int idUsuario, int idPais, int idEstado, string ciudad)
        {
            try
            {
                // The procedure's scalar goes through Convert.ToBoolean. A null or 0 scalar gives
                // false, and a nonzero number or "True" gives true.
                object Existe = Sql.ObtenerEscalar(idLicencia, "ExisteCiudadEnEstadoPais", CommandType.StoredProcedure,
                   new Sql.Parametro("@IdPais", SqlDbType.Int, idPais),
                   new Sql.Parametro("@IdEstado", SqlDbType.Int, idEstado),
                   new Sql.Parametro("@Ciudad", SqlDbType.NVarChar, ciudad));
                if (Convert.ToBoolean(Existe)) return true;

                return false;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
                // Unlike the other checks in this document, a failure here returns true, so
                // callers read a failed check as "city already exists".
                return true;
            }
        }

        public static int ObtenerIdCiudadPorNombrePorEstadoPorPais(int idLicencia, int idUsuario, string nombreCiudad, string nombreEstado, string nombrePais)
        {
            try
            {
                // Resolves city, state and country names to one id in a single call. A null scalar
                // converts to 0. A DBNull or non-numeric scalar throws and is caught, which also
                // gives 0.
                return Convert.ToInt32(Sql.ObtenerEscalar(idLicencia, "ObtenerIdCiudadPorNombrePorEstadoPorPais", CommandType.StoredProcedure,
                   new Sql.Parametro("@nombreCiudad", SqlDbType.NVarChar, nombreCiudad),
                   new Sql.Parametro("@nombreEstado", SqlDbType.NVarChar, nombreEstado),
                   new Sql.Parametro("@nombrePais", SqlDbType.NVarChar, nombrePais)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
                return 0;
            }
        }

        public static DataTable ObtenerCiudadPorNombrePorEstadoPorPais(int idLicencia, int idUsuario, string NombreCiudad, int IdEstado, int IdPais)
        {
            var todos = new DataTable();
            try
            {
                // Each filter switches off on its empty value: an empty NombreCiudad, IdEstado 0
                // or IdPais 0. For example, "" with IdEstado 0 and IdPais 5 returns every city
                // with IdPais 5. Adding IdEstado 12 narrows the result to that state, and a name
                // narrows it further by contains match.
                todos = Sql.ObtenerDTDesdeQuery(idLicencia,
                                                @"SELECT * FROM vwCiudades 
                                                    WHERE Nombre like CASE WHEN @NombreCiudad != '' THEN '%' + @NombreCiudad + '%' ELSE Nombre END COLLATE modern_spanish_CI_AI 
                                                    AND IdEstado = CASE WHEN @IdEstado = 0 THEN IdEstado ELSE @IdEstado END
                                                    AND IdPais = CASE WHEN @IdPais = 0 THEN IdPais ELSE @IdPais END ",
                                                new Sql.Parametro("@NombreCiudad", SqlDbType.NVarChar, NombreCiudad),
                                                new Sql.Parametro("@IdEstado", SqlDbType.Int, IdEstado),
                                                new Sql.Parametro("@IdPais", SqlDbType.Int, IdPais));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }

            return todos;
        }
       
        public static DataTable ObtenerCiudadPorNombreExacto(int idLicencia, int idUsuario, string nombreCiudad)
        {
            var todos = new DataTable();
            try
            {
                // The match is exact apart from case and accents. A null name becomes an empty
                // string so the parameter always carries a value, and it then matches only cities
                // whose Nombre is empty.
                todos = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwCiudades WHERE Nombre = @NombreCiudad COLLATE modern_spanish_CI_AI",
                                                new Sql.Parametro("@NombreCiudad", SqlDbType.NVarChar, nombreCiudad ?? string.Empty));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Ciudades.cs");
            }

            return todos;
        }
    }
}
