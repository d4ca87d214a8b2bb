/*
 * Stores and reads a company's profit-margin settings, made of ten decimal margins sent as
 * @MargenUtilidadPrecio1 through @MargenUtilidadPrecio10 together with the company and user ids.
 * Both add methods call the same AgregarConfiguracionMargenUtilidad procedure with identical
 * parameters: one reduces the returned table to a success flag, and the other hands the table
 * back. Reads go through vwConfiguracionMargenUtilidad, filtered by company. Every method catches
 * any exception, passes its message and full text to Sql.RegistrarError with the file name, and
 * returns a fallback value instead of rethrowing.
 */
using System;
using System.Data;

namespace IxdeRex
{
    public static class ConfiguracionMargenUtilidad
    {
        /// <summary>
        /// Success here means the procedure returned at least one row. A call that runs but returns
        /// nothing and a call that throws both yield false, and the caller cannot tell them apart.
        /// </summary>
        public static bool AgregarConfiguracionMargenUtilidad(int idLicencia, int idUsuario, int IdEmpresa, decimal MargenUtilidadPrecio1, decimal MargenUtilidadPrecio2,
       decimal MargenUtilidadPrecio3, decimal MargenUtilidadPrecio4, decimal MargenUtilidadPrecio5, decimal MargenUtilidadPrecio6, decimal MargenUtilidadPrecio7,
       decimal MargenUtilidadPrecio8, decimal MargenUtilidadPrecio9, decimal MargenUtilidadPrecio10)
        {
            DataTable dtRetorno = new DataTable();

            try
            {
                // idLicencia goes to the helper as its own argument rather than as a SQL
                // parameter, while idUsuario is sent to the procedure as @IdUsuario after the ten
                // margins.
                dtRetorno = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionMargenUtilidad",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                new Sql.Parametro("@MargenUtilidadPrecio1", SqlDbType.Decimal, MargenUtilidadPrecio1),
                new Sql.Parametro("@MargenUtilidadPrecio2", SqlDbType.Decimal, MargenUtilidadPrecio2),
                new Sql.Parametro("@MargenUtilidadPrecio3", SqlDbType.Decimal, MargenUtilidadPrecio3),
                new Sql.Parametro("@MargenUtilidadPrecio4", SqlDbType.Decimal, MargenUtilidadPrecio4),
                new Sql.Parametro("@MargenUtilidadPrecio5", SqlDbType.Decimal, MargenUtilidadPrecio5),
                new Sql.Parametro("@MargenUtilidadPrecio6", SqlDbType.Decimal, MargenUtilidadPrecio6),
                new Sql.Parametro("@MargenUtilidadPrecio7", SqlDbType.Decimal, MargenUtilidadPrecio7),
                new Sql.Parametro("@MargenUtilidadPrecio8", SqlDbType.Decimal, MargenUtilidadPrecio8),
                new Sql.Parametro("@MargenUtilidadPrecio9", SqlDbType.Decimal, MargenUtilidadPrecio9),
                new Sql.Parametro("@MargenUtilidadPrecio10", SqlDbType.Decimal, MargenUtilidadPrecio10),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));


                // For example, a returned table with one row gives true and an empty one gives
                // false; the row contents are never read.
                if (dtRetorno.Rows.Count > 0)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionMargenUtilidad.cs");
                return false;
            }
        }

        /// <summary>
        /// Uses the same procedure and parameters as AgregarConfiguracionMargenUtilidad, but the
        /// caller receives the table itself. When the call throws, the empty DataTable created at
        /// the start is returned, so a failure shows up as zero rows rather than as null.
        /// </summary>
        public static DataTable AgregarConfiguracionMargenUtilidadRetDT(int idLicencia, int idUsuario, int IdEmpresa, decimal MargenUtilidadPrecio1, decimal MargenUtilidadPrecio2,
       decimal MargenUtilidadPrecio3, decimal MargenUtilidadPrecio4, decimal MargenUtilidadPrecio5, decimal MargenUtilidadPrecio6, decimal MargenUtilidadPrecio7,
       decimal MargenUtilidadPrecio8, decimal MargenUtilidadPrecio9, decimal MargenUtilidadPrecio10)
        {
            DataTable dtRetorno = new DataTable();

            try
            {
                dtRetorno = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarConfiguracionMargenUtilidad",
                new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                new Sql.Parametro("@MargenUtilidadPrecio1", SqlDbType.Decimal, MargenUtilidadPrecio1),
                new Sql.Parametro("@MargenUtilidadPrecio2", SqlDbType.Decimal, MargenUtilidadPrecio2),
                new Sql.Parametro("@MargenUtilidadPrecio3", SqlDbType.Decimal, MargenUtilidadPrecio3),
                new Sql.Parametro("@MargenUtilidadPrecio4", SqlDbType.Decimal, MargenUtilidadPrecio4),
                new Sql.Parametro("@MargenUtilidadPrecio5", SqlDbType.Decimal, MargenUtilidadPrecio5),
                new Sql.Parametro("@MargenUtilidadPrecio6", SqlDbType.Decimal, MargenUtilidadPrecio6),
                new Sql.Parametro("@MargenUtilidadPrecio7", SqlDbType.Decimal, MargenUtilidadPrecio7),
                new Sql.Parametro("@MargenUtilidadPrecio8", SqlDbType.Decimal, MargenUtilidadPrecio8),
                new Sql.Parametro("@MargenUtilidadPrecio9", SqlDbType.Decimal, MargenUtilidadPrecio9),
                new Sql.Parametro("@MargenUtilidadPrecio10", SqlDbType.Decimal, MargenUtilidadPrecio10),
                new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionMargenUtilidad.cs");
            }

            return dtRetorno;
        }

        /// <summary>
        /// retorna la configuracion de margen de utilidad de la empresa
        /// </summary>
        /// <param name="idUsuario"></param>
        /// <returns></returns>
        public static DataTable ObtenerConfiguracionMargenUtilidad(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dtResultado = new DataTable();

            try
            {
                // The company id is bound as @IdEmpresa rather than concatenated into the query.
                // idUsuario plays no part in the query and only identifies the user when an error
                // is logged.
                dtResultado = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwConfiguracionMargenUtilidad where IdEmpresa = @IdEmpresa", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                // agrega error a bd
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "ConfiguracionMargenUtilidad.cs");
            }

            return dtResultado;
        }
    }
}
