/*
 * Manages the tax lines attached to a company. Adding, editing, reordering and retiring go through
 * stored procedures, and two SELECTs read one line by id or all active lines of a company. Each
 * write returns true when no exception was raised, and false after logging. Each read returns a
 * new empty DataTable after logging. Every error is logged with the file name as its source, so a
 * log entry does not say which method failed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace IxdeRex
{
    public static class EmpresasImpuestos
    {
        /// <summary>
        /// tasaOCuota is the one numeric value and is sent as SqlDbType.Decimal; the other tax
        /// fields are strings. If the procedure rejects the input by raising a SQL error, the catch
        /// logs it and returns false. Any other outcome of EjecutarSP returns true.
        /// </summary>
        public static bool AgregarEmpresaImpuestoValidaTipo(int idLicencia, int idUsuario, int IdEmpresa, string tipo, string impuesto, string tipoFactor, decimal tasaOCuota, string Desglosar, string AplicarEn, string Identificador)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarEmpresaImpuestoValidaTipoEX",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@Impuesto", SqlDbType.NVarChar, impuesto),
                    new Sql.Parametro("@TipoFactor", SqlDbType.NVarChar, tipoFactor),
                    new Sql.Parametro("@TasaOCuota", SqlDbType.Decimal, tasaOCuota),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Desglosar", SqlDbType.NVarChar, Desglosar),
                    new Sql.Parametro("@AplicarEn", SqlDbType.NVarChar, AplicarEn),
                    new Sql.Parametro("@Identificador", SqlDbType.NVarChar, Identificador)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EmpresasImpuestos.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// ValorSumarOrden is passed through unchanged, and this method adds no range or sign
        /// check, so any int reaches the procedure. How it alters the order is decided there.
        /// </summary>
        public static bool ModificarOrdenEmpresaImpuesto(int idLicencia, int idUsuario, int IdEmpresaImpuesto, int ValorSumarOrden)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarOrdenEmpresaImpuesto",
                    new Sql.Parametro("@IdEmpresaImpuesto", SqlDbType.Int, IdEmpresaImpuesto),
                    new Sql.Parametro("@ValorSumarOrden", SqlDbType.Int, ValorSumarOrden),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EmpresasImpuestos.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the same fields as AgregarEmpresaImpuestoValidaTipo, plus IdEmpresaImpuesto to
        /// identify the line being changed. true means only that no exception reached this method.
        /// </summary>
        public static bool ModificarEmpresaImpuesto(int idLicencia, int idUsuario, int IdEmpresaImpuesto, int IdEmpresa, string tipo, string impuesto, string tipoFactor, decimal tasaOCuota, string Desglosar, string AplicarEn, string Identificador)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarEmpresaImpuestoEX",
                    new Sql.Parametro("@IdEmpresaImpuesto", SqlDbType.Int, IdEmpresaImpuesto),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@Impuesto", SqlDbType.NVarChar, impuesto),
                    new Sql.Parametro("@TipoFactor", SqlDbType.NVarChar, tipoFactor),
                    new Sql.Parametro("@TasaOCuota", SqlDbType.Decimal, tasaOCuota),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Desglosar", SqlDbType.NVarChar, Desglosar),
                    new Sql.Parametro("@AplicarEn", SqlDbType.NVarChar, AplicarEn),
                    new Sql.Parametro("@Identificador", SqlDbType.NVarChar, Identificador)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EmpresasImpuestos.cs");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the line id and the user id are sent. ObtenerEmpresasImpuestosPorIdEmpresa returns
        /// only rows with Baja = 0, while ObtenerEmpresaImpuesto reads by id with no such filter.
        /// </summary>
        public static bool BajaEmpresaImpuesto(int idLicencia, int idUsuario, int IdEmpresaImpuesto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaEmpresaImpuesto",
                    new Sql.Parametro("@IdEmpresaImpuesto", SqlDbType.Int, IdEmpresaImpuesto),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario)
                );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EmpresasImpuestos.cs");
                return false;
            }

            return true;
        }

        public static DataTable ObtenerEmpresaImpuesto(int idLicencia, int idUsuario, int IdEmpresaImpuesto)
        {
            DataTable dtEmpImp;

            try
            {
                // No Baja filter, so a retired line is still returned when looked up by id.
                dtEmpImp = Sql.ObtenerDTDesdeQuery(idLicencia, 
                    "SELECT * FROM EmpresasImpuestos WHERE IdEmpresaImpuesto = @IdEmpresaImpuesto",
                    new Sql.Parametro("@IdEmpresaImpuesto", SqlDbType.Int, IdEmpresaImpuesto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EmpresasImpuestos.cs");
                // Replaces the failed result with a new empty table, so a failed query yields an
                // empty table rather than null.
                dtEmpImp = new DataTable();
            }

            return dtEmpImp;
        }

        public static DataTable ObtenerEmpresasImpuestosPorIdEmpresa(int idLicencia, int idUsuario, int IdEmpresa)
        {
            DataTable dtEmpImp;

            try
            {
                // Only lines with Baja = 0 are returned. No ORDER BY is applied, so callers that
                // need a particular order must sort the table themselves.
                dtEmpImp = Sql.ObtenerDTDesdeQuery(idLicencia,
                    "SELECT * FROM EmpresasImpuestos WHERE IdEmpresa = @IdEmpresa AND Baja = 0",
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EmpresasImpuestos.cs");
                dtEmpImp = new DataTable();
            }

            return dtEmpImp;
        }
    }
}
