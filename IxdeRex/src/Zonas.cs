using System;
using System.Data;
using System.Text.RegularExpressions;

// The 'Zonas' class handles the management of zones in the system.
namespace IxdeRex
{
    /// <summary>
    /// Provides methods for managing zones, including adding, modifying, retrieving, and checking their existence in the system.
    /// </summary>
    public static class Zonas
    {
        /// <summary>
        /// Adds a new zone to the system.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="nombre">Name of the zone to add.</param>
        /// <returns>True if the zone is added successfully, false otherwise.</returns>
        public static bool AgregarZona(int idLicencia, int idUsuario, string nombre)
        {
            try
            {
                // The parameter name has no '@' prefix, unlike most calls in these files, so
                // matching it to the procedure's @Nombre depends on how Sql.Parametro builds the
                // SqlParameter.
                Sql.EjecutarSP(idLicencia, "AgregarZona",
                    new Sql.Parametro("Nombre", SqlDbType.NVarChar, nombre));
                // Duplicate names are not checked here. Callers use ExisteZona first if they need
                // that.
                return true;
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Zonas.cs"); return false; }
        }

        /// <summary>
        /// Modifies an existing zone.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="idZona">ID of the zone to modify.</param>
        /// <param name="nombre">New name for the zone.</param>
        /// <returns>True if the zone is modified successfully, false otherwise.</returns>
        public static bool ModificarZona(int idLicencia, int idUsuario, int idZona, string nombre)
        {
            try
            {
                // Both parameter names lack the '@' prefix, as in AgregarZona.
                Sql.EjecutarSP(idLicencia, "ModificarZona",
                    new Sql.Parametro("IdZona", SqlDbType.Int, idZona),
                    new Sql.Parametro("Nombre", SqlDbType.NVarChar, nombre));

                return true;
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Zonas.cs"); return false; }
        }

        /// <summary>
        /// Retrieves the data of a zone based on its ID.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="idZona">ID of the zone to retrieve.</param>
        /// <returns>DataTable with the zone data.</returns>
        public static DataTable ObtenerZona(int idLicencia, int idUsuario, int idZona)
        {
            var resultado = new DataTable();
            try
            {
                // The zone id is always passed as a parameter, never concatenated. A missing id
                // yields an empty table, not an error.
                var consulta = @"SELECT * FROM Zonas WHERE IdZona = @IdZona";

                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, consulta,
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona));
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Zonas.cs"); }

            return resultado;
        }

        /// <summary>
        /// Retrieves all zones.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <returns>DataTable with the zone data.</returns>
        public static DataTable ObtenerZonas(int idLicencia, int idUsuario)
        {
            var resultado = new DataTable();
            try
            {
                // No ORDER BY, so row order is whatever the server returns.
                var consulta = @"SELECT * FROM Zonas";

                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, consulta);
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Zonas.cs"); }

            return resultado;
        }

        /// <summary>
        /// Returns every zone sorted ascending by the column expression in Orden. An empty table is
        /// returned both for a rejected Orden and for a query failure.
        /// </summary>
        public static DataTable ObtenerZonasOrdenPorASC(int idLicencia, int idUsuario, string Orden)
        {
            var resultado = new DataTable();
            try
            {
                // ORDER BY cannot take a SQL parameter, so Orden is spliced into the text. It is
                // accepted only if made solely of letters, digits, '_', '.', '[' and ']'. That
                // allows values like Nombre or [Zonas].[Nombre] and rules out spaces, quotes,
                // commas and semicolons, so a single sort column is the limit.
                if (string.IsNullOrEmpty(Orden) || !Regex.IsMatch(Orden, @"^[A-Za-z0-9_\.\[\]]+$"))
                    return resultado;

                // " ASC" is always appended, so a value like "Nombre DESC" is already rejected by
                // the pattern above.
                var consulta = @"SELECT * FROM Zonas ORDER BY " + Orden + " ASC";

                resultado = Sql.ObtenerDTDesdeQuery(idLicencia, consulta);
            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Zonas.cs"); }

            return resultado;
        }

        /// <summary>
        /// Checks if a zone with a specific name exists.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="nombreZona">Name of the zone to check.</param>
        /// <returns>True if the zone exists, false otherwise.</returns>
        public static bool ExisteZona(int idLicencia, int idUsuario, string nombreZona)
        {
            try
            {
                var resultado = Sql.ObtenerEscalar(idLicencia, "ExisteZona", CommandType.StoredProcedure,
                        new Sql.Parametro("@Zona", SqlDbType.NVarChar, nombreZona));

                // The procedure's scalar is read as a boolean. A null result gives false and
                // DBNull throws.
                return Convert.ToBoolean(resultado);

            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Zonas.cs"); return true; }
        }

        /// <summary>
        /// Gets the ID of the zone based on its name.
        /// </summary>
        /// <param name="idLicencia">License ID.</param>
        /// <param name="idUsuario">User ID.</param>
        /// <param name="nombreZona">Name of the zone.</param>
        /// <returns>The ID of the zone or 0 if the zone does not exist.</returns>
        public static int ObtenerIdZonaPorNombreZona(int idLicencia, int idUsuario, string nombreZona)
        {
            try
            {
                var resultado = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerZonaPorNombreZona",
                    new Sql.Parametro("@Zona", SqlDbType.NVarChar, nombreZona));

                // Only the first row counts if the name matches several zones. The value goes
                // through ToString, so a DBNull IdZona becomes "" and throws, and that path also
                // returns 0.
                return resultado.Rows.Count > 0 ? Convert.ToInt32(resultado.Rows[0]["IdZona"].ToString()) : 0;

            }
            catch (Exception ex)
            { Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Zonas.cs"); return 0; }
        }
    }
}
