/*
 * Adds, updates and reads prospect records through the Sql helper class, and each public static
 * method passes its arguments as typed parameters to either a stored procedure or a query over
 * vwProspectos. Every method passes idLicencia as the first argument to the helper. Every method
 * also catches any exception and hands idLicencia, idUsuario, the message, the full exception text
 * and the file name to Sql.RegistrarError instead of rethrowing. Callers therefore never see
 * exceptions, and failure shows up only as false, 0 or an empty DataTable. The class holds no
 * state, so the methods can be called in any order.
 */
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq.Expressions;
using System.Data;
using System.Data.SqlClient;


namespace IxdeRex
{
    public static class Prospectos
    {

        /// <summary>
        /// Sends the prospect data to the AgregarProspecto stored procedure and reports the outcome
        /// as a bool. All three add methods send the same twenty-one parameters in the same order
        /// and differ only in how they read the returned table, so a change to the parameter list
        /// has to be made in all three.
        /// </summary>
        public static bool AgregarProspecto(int idLicencia, int idUsuario, int IdZona, int IdEstatusProspecto, string Alias, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string Municipio, string Estado, string Pais, string CP, string Telefono1, string Telefono2, string NombreContacto, string CorreoContacto, float Lat, float Lon, DateTime? FechaHoraInicio, DateTime? FechaHoraFin)
        {
            DataTable dt = new DataTable();
            try
            {
                // Lat and Lon arrive as float and go out as SqlDbType.Float, the zone and status
                // ids and idUsuario go as Int, and the two nullable start and end times are passed
                // as they are.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProspecto",
                    new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona),
                    new Sql.Parametro("@IdEstatusProspecto", SqlDbType.Int, IdEstatusProspecto),
                    new Sql.Parametro("@Alias", SqlDbType.NVarChar, Alias),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia),
                    new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, Municipio),
                    new Sql.Parametro("@Estado", SqlDbType.NVarChar, Estado),
                    new Sql.Parametro("@Pais", SqlDbType.NVarChar, Pais),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, CP),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto),
                    new Sql.Parametro("@Lat", SqlDbType.Float, Lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, Lon),
                    new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
                    new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // The result depends only on whether the returned table has at least one row, not
                // on what the row holds: one or more rows gives true, and an empty table gives
                // false.
                if (dt.Rows.Count > 0) return true;
                return false;
            }
            catch (Exception ex)
            {
                // The error is logged and false is returned, so a caller cannot tell a thrown
                // failure from a call that came back with no rows.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
                return false;
            }
        }

        /// <summary>
        /// Runs the same insert as AgregarProspecto but returns the new prospect's id, read from
        /// the IdProspecto column of the first returned row.
        /// </summary>
        public static int AgregarProspectoRetId(int idLicencia, int idUsuario, int IdZona, int IdEstatusProspecto, string Alias, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string Municipio, string Estado, string Pais, string CP, string Telefono1, string Telefono2, string NombreContacto, string CorreoContacto, float Lat, float Lon, DateTime? FechaHoraInicio, DateTime? FechaHoraFin)
        {
            DataTable dt = new DataTable();
            // 0 doubles as the failure value: it comes back when the table has no rows, when the
            // call throws, or when reading the id throws, so callers should treat 0 as "no id".
            int response = 0;
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProspecto",
                    new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona),
                    new Sql.Parametro("@IdEstatusProspecto", SqlDbType.Int, IdEstatusProspecto),
                    new Sql.Parametro("@Alias", SqlDbType.NVarChar, Alias),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia),
                    new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, Municipio),
                    new Sql.Parametro("@Estado", SqlDbType.NVarChar, Estado),
                    new Sql.Parametro("@Pais", SqlDbType.NVarChar, Pais),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, CP),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto),
                    new Sql.Parametro("@Lat", SqlDbType.Float, Lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, Lon),
                    new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
                    new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // Only the first row is read and any extra rows are ignored; for a first row whose
                // IdProspecto is 57, response becomes 57. If the column is missing or its value is
                // DBNull, the lookup or Convert.ToInt32 throws, the catch logs it, and response
                // stays 0.
                if (dt.Rows.Count > 0) response = Convert.ToInt32(dt.Rows[0]["IdProspecto"]);
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
            }
            return response;
        }

        /// <summary>
        /// Runs the same insert a third time but returns the whole table from AgregarProspecto, so
        /// the caller can read whatever columns it holds.
        /// </summary>
        public static DataTable AgregarProspectoRetDT(int idLicencia, int idUsuario, int IdZona, int IdEstatusProspecto, string Alias, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string Municipio, string Estado, string Pais, string CP, string Telefono1, string Telefono2, string NombreContacto, string CorreoContacto, float Lat, float Lon, DateTime? FechaHoraInicio, DateTime? FechaHoraFin)
        {
            // Created empty so that, if the call throws, the caller still receives a non-null
            // table with no rows rather than null.
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarProspecto",
                    new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona),
                    new Sql.Parametro("@IdEstatusProspecto", SqlDbType.Int, IdEstatusProspecto),
                    new Sql.Parametro("@Alias", SqlDbType.NVarChar, Alias),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia),
                    new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, Municipio),
                    new Sql.Parametro("@Estado", SqlDbType.NVarChar, Estado),
                    new Sql.Parametro("@Pais", SqlDbType.NVarChar, Pais),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, CP),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto),
                    new Sql.Parametro("@Lat", SqlDbType.Float, Lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, Lon),
                    new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
                    new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
            }
            // On failure this is the empty table from the declaration, which looks the same as a
            // call that returned no rows.
            return dt;
        }

        /// <summary>
        /// Updates an existing prospect through ModificarProspecto. Unlike the add methods it takes
        /// IdProspecto and no status id, so status is changed only through
        /// ModificarEstatusProspecto.
        /// </summary>
        public static bool ModificarProspecto(int idLicencia, int idUsuario, int IdProspecto, int IdZona, string Alias, string Calle, string NoExt, string NoInt, string Colonia, string Localidad, string Municipio, string Estado, string Pais, string CP, string Telefono1, string Telefono2, string NombreContacto, string CorreoContacto, float Lat, float Lon, DateTime? FechaHoraInicio, DateTime? FechaHoraFin)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarProspecto",
                    new Sql.Parametro("@IdProspecto", SqlDbType.Int, IdProspecto),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona),
                    new Sql.Parametro("@Alias", SqlDbType.NVarChar, Alias),
                    new Sql.Parametro("@Calle", SqlDbType.NVarChar, Calle),
                    new Sql.Parametro("@NoExt", SqlDbType.NVarChar, NoExt),
                    new Sql.Parametro("@NoInt", SqlDbType.NVarChar, NoInt),
                    new Sql.Parametro("@Colonia", SqlDbType.NVarChar, Colonia),
                    new Sql.Parametro("@Localidad", SqlDbType.NVarChar, Localidad),
                    new Sql.Parametro("@Municipio", SqlDbType.NVarChar, Municipio),
                    new Sql.Parametro("@Estado", SqlDbType.NVarChar, Estado),
                    new Sql.Parametro("@Pais", SqlDbType.NVarChar, Pais),
                    new Sql.Parametro("@CP", SqlDbType.NVarChar, CP),
                    new Sql.Parametro("@Telefono1", SqlDbType.NVarChar, Telefono1),
                    new Sql.Parametro("@Telefono2", SqlDbType.NVarChar, Telefono2),
                    new Sql.Parametro("@NombreContacto", SqlDbType.NVarChar, NombreContacto),
                    new Sql.Parametro("@CorreoContacto", SqlDbType.NVarChar, CorreoContacto),
                    new Sql.Parametro("@Lat", SqlDbType.Float, Lat),
                    new Sql.Parametro("@Lon", SqlDbType.Float, Lon),
                    new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
                    new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                // true means only that EjecutarSP returned without throwing; its result is not
                // read, so no row count or id confirms that the prospect was found.
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends only the prospect id, the new start time and the user id, so none of the other
        /// prospect fields are passed. It returns true whenever no exception occurs.
        /// </summary>
        public static bool ModificarFechaHoraInicioProspecto(int idLicencia, int idUsuario, int IdProspecto, DateTime? FechaHoraInicio)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarFechaHoraInicioProspecto",
                    new Sql.Parametro("@IdProspecto", SqlDbType.Int, IdProspecto),
                    new Sql.Parametro("@FechaHoraInicio", SqlDbType.DateTime, FechaHoraInicio),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
                return false;
            }
        }

        public static bool ModificarFechaHoraFinProspecto(int idLicencia, int idUsuario, int IdProspecto, DateTime? FechaHoraFin)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarFechaHoraFinProspecto",
                    new Sql.Parametro("@IdProspecto", SqlDbType.Int, IdProspecto),
                    new Sql.Parametro("@FechaHoraFin", SqlDbType.DateTime, FechaHoraFin),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
                return false;
            }
        }

        /// <summary>
        /// Sends only the new status id along with the prospect and user ids, and returns false
        /// only when the call throws.
        /// </summary>
        public static bool ModificarEstatusProspecto(int idLicencia, int idUsuario, int IdProspecto, int IdEstatusProspecto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEstatusProspecto",
                    new Sql.Parametro("@IdProspecto", SqlDbType.Int, IdProspecto),
                    new Sql.Parametro("@IdEstatusProspecto", SqlDbType.Int, IdEstatusProspecto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the rows from vwProspectos whose EstatusProspecto is not 'BAJA', or an empty
        /// table if the query throws.
        /// </summary>
        public static DataTable ObtenerProspectos(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                // Under standard SQL comparison rules, a row whose EstatusProspecto is NULL also
                // fails the <> test and is left out, not only rows marked 'BAJA'. The query text
                // is fixed and takes no input from the caller.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProspectos WHERE EstatusProspecto <> 'BAJA'");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Queries the same view with no status filter, so rows marked 'BAJA' are included; on
        /// error it returns an empty table just as ObtenerProspectos does.
        /// </summary>
        public static DataTable ObtenerProspectosCualquierEstatus(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProspectos");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns the prospects whose FechaHoraCambio is at or after the given time, excluding
        /// 'BAJA' rows.
        /// </summary>
        public static DataTable ObtenerProspectosPorFechaHoraModificacion(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            DataTable dt = new DataTable();
            try
            {
                // The comparison is inclusive: passing time T returns rows stamped exactly T as
                // well as later ones, so a caller that reuses the time of its previous read gets
                // rows changed at that instant a second time. The time is bound as a parameter
                // rather than written into the SQL text.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProspectos WHERE FechaHoraCambio >= @FechaHoraModificacion and EstatusProspecto <> 'BAJA'", new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Applies the same time filter without the status condition, so it also returns prospects
        /// that changed to 'BAJA' since the given time, which the filtered variant never reports.
        /// </summary>
        public static DataTable ObtenerProspectosPorFechaHoraModificacionCualquierEstatus(int idLicencia, int idUsuario, DateTime FechaHoraModificacion)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProspectos WHERE FechaHoraCambio >= @FechaHoraModificacion", new Sql.Parametro("@FechaHoraModificacion", SqlDbType.DateTime, FechaHoraModificacion));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
            }
            return dt;
        }

        /// <summary>
        /// Looks up a single prospect by id with no status filter, so a prospect marked 'BAJA' is
        /// still returned.
        /// </summary>
        public static DataTable ObtenerProspecto(int idLicencia, int idUsuario, int IdProspecto)
        {
            DataTable dt = new DataTable();
            try
            {
                // The id is bound as an Int parameter, and because IdProspecto is compared for
                // equality, a matching prospect normally yields one row.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwProspectos WHERE IdProspecto = @IdProspecto", new Sql.Parametro("@IdProspecto", SqlDbType.Int, IdProspecto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Prospectos.cs");
            }
            // An empty table means either that no prospect has that id or that the query threw and
            // was logged, and the caller cannot tell the two cases apart.
            return dt;
        }

    }
}
