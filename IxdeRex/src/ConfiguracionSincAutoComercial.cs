/*
 * Reads and writes the automatic sync settings: an active flag, three Bit flags named Productos,
 * Clientes and Proveedores, and an interval in minutes, plus a separate call that records the last
 * sync time. No configuration id or company id is sent, so the procedures and the view decide
 * which record is affected. Write methods report true when the call does not throw, and false
 * after logging the exception.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ConfiguracionSincAutoComercial
    {
        /// <summary>
        /// The result of EjecutarSP is not inspected, so true only means no exception was raised,
        /// not that a row changed.
        /// </summary>
        public static bool ModificarConfiguracionSincAutoComercial(int idLicencia, int idUsuario, bool Activa, bool Productos,
            bool Clientes, bool Proveedores, int FrecuenciaMinutos)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarConfiguracionSincAutoComercial", new Sql.Parametro("@Activa", SqlDbType.Bit, Activa),
                    new Sql.Parametro("@Productos", SqlDbType.Bit, Productos), new Sql.Parametro("@Clientes", SqlDbType.Bit, Clientes),
                    new Sql.Parametro("@Proveedores", SqlDbType.Bit, Proveedores), new Sql.Parametro("@FrecuenciaMinutos", SqlDbType.Int, FrecuenciaMinutos),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );

                return true;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionSincAutoComercial.cs");
                return false;
            }
        }

        public static bool ActualizarFechaHoraUltSincAutoComercial(int idLicencia, int idUsuario)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarFechaHoraUltSincAutoComercial", new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));

                return true;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionSincAutoComercial.cs");
                return false;
            }
        }

        public static DataTable ObtenerConfiguracionSincAutoComercial(int idLicencia, int idUsuario)
        {
            DataTable dtResultado = new DataTable();

            try
            {
                // There is no WHERE clause: every row of the view is returned, and an empty table
                // comes back if the query throws.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionSincAutoComercial");
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionSincAutoComercial.cs");
            }

            return dtResultado;
        }
    }
}
