/*
 * Runs employee stored procedures and a view query through the Sql helper, passing idLicencia
 * first to every call. Each method catches any exception, logs it with Sql.RegistrarError under
 * the calling user and this file's name, and then returns false or an empty table instead of
 * throwing. Callers must check that result to detect failure.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class Empleados
    {
        /// <summary>
        /// Every argument except idLicencia goes to the AgregarEmpleado procedure as a named
        /// parameter, and idUsuario is sent there as well as used for logging. True means only that
        /// EjecutarSP returned without an exception; no row count or new id is read back.
        /// </summary>
        public static bool AgregarEmpleado(int idLicencia, int idUsuario, string numEmpleado, string curp, int idNominaRegimenContratacion, string numSegSocial, string departamento, string clabe, int idNominaBanco, string fechaIniRelLaboral, int antiguedad, string puesto, string tipoContrato, string tipoJornada, string periodicidadPago, decimal salarioBaseCotApor, int idNominaRiesgoPuesto, decimal salarioDiarioIntegrado)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarEmpleado",
                    new Sql.Parametro("@numEmpleado", SqlDbType.NVarChar, numEmpleado),
                    new Sql.Parametro("@curp", SqlDbType.NVarChar, curp),
                    new Sql.Parametro("@idNominaRegimenContratacion", SqlDbType.Int, idNominaRegimenContratacion),
                    new Sql.Parametro("@numSegSocial", SqlDbType.NVarChar, numSegSocial),
                    new Sql.Parametro("@departamento", SqlDbType.NVarChar, departamento),
                    new Sql.Parametro("@clabe", SqlDbType.NVarChar, clabe),
                    new Sql.Parametro("@idNominaBanco", SqlDbType.Int, idNominaBanco),
                    new Sql.Parametro("@fechaIniRelLaboral", SqlDbType.DateTime, fechaIniRelLaboral),
                    new Sql.Parametro("@antiguedad", SqlDbType.Int, antiguedad),
                    new Sql.Parametro("@puesto", SqlDbType.NVarChar, puesto),
                    new Sql.Parametro("@tipoContrato", SqlDbType.NVarChar, tipoContrato),
                    new Sql.Parametro("@tipoJornada", SqlDbType.NVarChar, tipoJornada),
                    new Sql.Parametro("@periodicidadPago", SqlDbType.NVarChar, periodicidadPago),
                    new Sql.Parametro("@salarioBaseCotApor", SqlDbType.Money, salarioBaseCotApor),
                    new Sql.Parametro("@idNominaRiesgoPuesto", SqlDbType.Int, idNominaRiesgoPuesto),
                    new Sql.Parametro("@salarioDiarioIntegrado", SqlDbType.Money, salarioDiarioIntegrado),
                    new Sql.Parametro("@idUsuario", SqlDbType.Int, idUsuario)
                );
                return true;
            }
            catch (Exception ex)
            {
                // Passing ex.ToString() logs the stack trace along with the message, and the
                // exception stops here.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Empleados.cs");
                return false;
            }
        }

        /// <summary>
        /// Here idUsuario is used only for error logging and is not sent to the
        /// ActualizarAntiguedadEmpleado procedure.
        /// </summary>
        public static bool ActualizarAntiguedad(int idLicencia, int idUsuario, int idEmpresa, int idEmpleado, int antiguedad)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ActualizarAntiguedadEmpleado",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa),
                    new Sql.Parametro("@IdEmpleado", SqlDbType.Int, idEmpleado),
                    new Sql.Parametro("@Antiguedad", SqlDbType.Int, antiguedad)
                );
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Empleados.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the vwNominasEmpleados rows whose IdEmpresa matches and whose RazonSocial equals
        /// nombre exactly, with no wildcard matching.
        /// </summary>
        public static DataTable ObtenerEmpleadoPorNombre(int idLicencia, int idUsuario, int idEmpresa, string nombre)
        {
            // Because the table is created up front, a failed query returns an empty DataTable
            // with no columns rather than null.
            var dt = new DataTable();

            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwNominasEmpleados WHERE IdEmpresa = @IdEmpresa and RazonSocial = @RazonSocial"
                    , new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa)
                    , new Sql.Parametro("@RazonSocial", SqlDbType.NVarChar, nombre)
                );
                
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Empleados.cs");
            }

            return dt;
        }
    }
}
