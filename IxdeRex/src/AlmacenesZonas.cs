/*
 * Maintains the links between warehouses and zones. Additions, removals and status changes go to
 * stored procedures through Sql.EjecutarSP, and reads come from vwAlmacenesZonas through
 * Sql.ObtenerDTDesdeQuery. Every write returns true when no exception occurred and false after
 * logging one. Every read returns an empty DataTable after logging a failure.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class AlmacenesZonas
    {
        /// <summary>
        /// true only means the AgregarAlmacenZona procedure ran without throwing. Whether a
        /// duplicate pair is rejected or ignored is decided by the procedure.
        /// </summary>
        public static bool AgregarAlmacenZona(int idLicencia, int idUsuario, int idAlmacen, int idZona)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarAlmacenZona",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesZonas.cs");
                return false;
            }
        }

        /// <summary>
        /// Removes one warehouse–zone pair through EliminarAlmacenZona and reports only whether the
        /// call threw.
        /// </summary>
        public static bool EliminarAlmacenZona(int idLicencia, int idUsuario, int idAlmacen, int idZona)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "EliminarAlmacenZona",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, idZona));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesZonas.cs");
                return false;
            }
        }
        /// <summary>
        /// Returns only links whose Estatus is 'A'. The ObtenerAlmacenesEnZona overloads below
        /// apply no status filter and return links in any status.
        /// </summary>
        public static DataTable ZonasDeAlmacen(int idLicencia, int idUsuario, int idAlmacen)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenesZonas WHERE IdAlmacen = @IdAlmacen AND Estatus = 'A'",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesZonas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns every link row for a zone, across all companies and all statuses.
        /// </summary>
        public static DataTable ObtenerAlmacenesEnZona(int idLicencia, int idUsuario, int IdZona)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenesZonas WHERE IdZona = @IdZona",
                    new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesZonas.cs");
            }
            return dt;
        }

        /// <summary>
        /// Limits the zone's rows to one company. Parameters are bound by name, so their order in
        /// the call does not matter.
        /// </summary>
        public static DataTable ObtenerAlmacenesEnZona(int idLicencia, int idUsuario, int IdZona, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwAlmacenesZonas WHERE IdZona = @IdZona AND IdEmpresa = @IdEmpresa",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@IdZona", SqlDbType.Int, IdZona));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesZonas.cs");
            }
            return dt;
        }

        public static bool CambioEstatusZonasAlmacen(int idLicencia, int idUsuario, int idAlmacen, string estatus)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "CambiarEstatusZonasAlmacen",
                    new Sql.Parametro("@IdAlmacen", SqlDbType.Int, idAlmacen),
                    new Sql.Parametro("@Estatus", SqlDbType.NVarChar, estatus));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "AlmacenesZonas.cs");
                return false;
            }
        }
    }
}
