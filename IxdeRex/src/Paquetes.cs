/*
 * Data access for packages and their tax rows. Each public method wraps one database call made
 * through the Sql helper, either a named routine or parameterized SQL text over vwPaquetes,
 * PaquetesImpuestos and related tables. Every method passes idLicencia as the first argument of
 * each Sql call and uses idUsuario when logging errors. Every method catches any exception, logs
 * it through Sql.RegistrarError and returns a fallback: false, 0, or a DataTable that may be
 * empty. A failed call therefore looks much like a real "no", zero or empty answer to the caller.
 * The class keeps no state, so no call depends on an earlier one having run.
 */
using IxdeRex.Entidades;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace IxdeRex
{
    /// <summary>
    /// Static, with no fields. Methods share nothing but the Sql helper, and a caller can invoke
    /// them in any order.
    /// </summary>
    public static class Paquetes
    {
        #region Adaptaciones
        /// <summary>
        /// Inserts a package and reports true only when the returned table has at least one row. An
        /// empty result and a caught exception both give false. The three Agregar variants send the
        /// same thirteen parameters to the same routine and differ only in what they return: a
        /// flag, the new id, or the raw table.
        /// </summary>
        public static bool AgregarPaquete(int idLicencia, int idUsuario, string Codigo, decimal PrecioUnitario, int IdCliente, decimal PrecioCosto, string Descripcion, decimal ImporteDesc, decimal ImporteImpuestos, decimal ImporteImpuestosEspeciales, decimal ImporteTotal, decimal SubTotal, decimal CantidadProductos, bool AplicaTodosClientes)
        {
            DataTable dt = new DataTable();
            try
            {
                // Amounts go as Money, while the discount and the product quantity go as Decimal.
                // The flag is sent as Bit. idUsuario is sent as @IdUsuario as well as being used
                // for logging.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPaquete",
                     new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo),
                     new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, PrecioUnitario),
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@PrecioCosto", SqlDbType.Money, PrecioCosto),
                     new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                     new Sql.Parametro("@ImporteDesc", SqlDbType.Decimal, ImporteDesc),
                     new Sql.Parametro("@ImporteImpuestos", SqlDbType.Money, ImporteImpuestos),
                     new Sql.Parametro("@ImporteImpuestosEspeciales", SqlDbType.Money, ImporteImpuestosEspeciales),
                     new Sql.Parametro("@ImporteTotal", SqlDbType.Money, ImporteTotal),
                     new Sql.Parametro("@SubTotal", SqlDbType.Money, SubTotal),
                     new Sql.Parametro("@CantidadProductos", SqlDbType.Decimal, CantidadProductos),
            new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
            new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes));
                // The null check covers a helper that hands back no table. A table with zero rows
                // is read as a failed insert.
                if (dt != null && dt.Rows.Count > 0)
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                // Logs the short message, the full exception text and the source tag. The method
                // then falls through to false.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
        }

        /// <summary>
        /// Returns the IdPaquete column of the first returned row, or 0 when there is no row or
        /// anything throws. Callers should treat 0 as failure. A DBNull or a missing IdPaquete
        /// column makes the conversion throw, which is caught and also ends in 0.
        /// </summary>
        public static int AgregarPaqueteRetId(int idLicencia, int idUsuario, string Codigo, decimal PrecioUnitario, int IdCliente, decimal PrecioCosto, string Descripcion, decimal ImporteDesc, decimal ImporteImpuestos, decimal ImporteImpuestosEspeciales, decimal ImporteTotal, decimal SubTotal, decimal CantidadProductos, bool AplicaTodosClientes)
        {
            DataTable dt = new DataTable();
            // Stays 0 unless the conversion below succeeds.
            int idPaquete = 0;
            try
            {

                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPaquete",
                     new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo),
                     new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, PrecioUnitario),
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@PrecioCosto", SqlDbType.Money, PrecioCosto),
                     new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                     new Sql.Parametro("@ImporteDesc", SqlDbType.Decimal, ImporteDesc),
                     new Sql.Parametro("@ImporteImpuestos", SqlDbType.Money, ImporteImpuestos),
                     new Sql.Parametro("@ImporteImpuestosEspeciales", SqlDbType.Money, ImporteImpuestosEspeciales),
                     new Sql.Parametro("@ImporteTotal", SqlDbType.Money, ImporteTotal),
                     new Sql.Parametro("@SubTotal", SqlDbType.Money, SubTotal),
                     new Sql.Parametro("@CantidadProductos", SqlDbType.Decimal, CantidadProductos),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                     new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes));
                if (dt != null && dt.Rows.Count > 0)
                    idPaquete = Convert.ToInt32(dt.Rows[0]["IdPaquete"]);

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return idPaquete;
        }

        /// <summary>
        /// Returns whatever table the routine produced, so the caller can read any columns it
        /// emits. If the call throws, the empty DataTable created below is returned because dt was
        /// never reassigned.
        /// </summary>
        public static DataTable AgregarPaqueteRetDT(int idLicencia, int idUsuario, string Codigo, decimal PrecioUnitario, int IdCliente, decimal PrecioCosto, string Descripcion, decimal ImporteDesc, decimal ImporteImpuestos, decimal ImporteImpuestosEspeciales, decimal ImporteTotal, decimal SubTotal, decimal CantidadProductos, bool AplicaTodosClientes)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "AgregarPaquete",
                     new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo),
                     new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, PrecioUnitario),
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@PrecioCosto", SqlDbType.Money, PrecioCosto),
                     new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                     new Sql.Parametro("@ImporteDesc", SqlDbType.Decimal, ImporteDesc),
                     new Sql.Parametro("@ImporteImpuestos", SqlDbType.Money, ImporteImpuestos),
                     new Sql.Parametro("@ImporteImpuestosEspeciales", SqlDbType.Money, ImporteImpuestosEspeciales),
                     new Sql.Parametro("@ImporteTotal", SqlDbType.Money, ImporteTotal),
                     new Sql.Parametro("@SubTotal", SqlDbType.Money, SubTotal),
                     new Sql.Parametro("@CantidadProductos", SqlDbType.Decimal, CantidadProductos),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                     new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Sends the full package record with its id. The result is not inspected, so true only
        /// means the call did not throw. An IdPaquete that matches nothing still yields true unless
        /// the routine raises an error.
        /// </summary>
        public static bool ModificarPaquete(int idLicencia, int idUsuario, int IdPaquete, string Codigo, decimal PrecioUnitario, int IdCliente, decimal PrecioCosto, string Descripcion, decimal ImporteDesc, decimal ImporteImpuestos, decimal ImporteImpuestosEspeciales, decimal ImporteTotal, decimal SubTotal, decimal CantidadProductos, bool AplicaTodosClientes)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarPaquete",
                     new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                     new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo),
                     new Sql.Parametro("@PrecioUnitario", SqlDbType.Money, PrecioUnitario),
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@PrecioCosto", SqlDbType.Money, PrecioCosto),
                     new Sql.Parametro("@Descripcion", SqlDbType.NVarChar, Descripcion),
                     new Sql.Parametro("@ImporteDesc", SqlDbType.Decimal, ImporteDesc),
                     new Sql.Parametro("@ImporteImpuestos", SqlDbType.Money, ImporteImpuestos),
                     new Sql.Parametro("@ImporteImpuestosEspeciales", SqlDbType.Money, ImporteImpuestosEspeciales),
                     new Sql.Parametro("@ImporteTotal", SqlDbType.Money, ImporteTotal),
                     new Sql.Parametro("@SubTotal", SqlDbType.Money, SubTotal),
                     new Sql.Parametro("@CantidadProductos", SqlDbType.Decimal, CantidadProductos),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                     new Sql.Parametro("@AplicaTodosClientes", SqlDbType.Bit, AplicaTodosClientes));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
        }

        /// <summary>
        /// Passes the package id and user to BajaPaquete and reports true when no exception occurs.
        /// The listing queries in this class that filter on Baja = 0 skip packages whose Baja
        /// column is set.
        /// </summary>
        public static bool BajaPaquete(int idLicencia, int idUsuario, int IdPaquete)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaPaquete",
                     new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                     new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
                return true;
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
        }

        /// <summary>
        /// Asks the ExistePaquete routine for a scalar and converts it with Convert.ToBoolean. A
        /// null scalar converts to false. A DBNull or an unconvertible value throws and is logged,
        /// and false is returned. So "not found" and "lookup failed" read the same.
        /// </summary>
        public static bool ExistePaquete(int idLicencia, int idUsuario, string CodigoPaquete, int IdCliente)
        {
            bool existe = false;
            try
            {
                existe = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, "ExistePaquete", CommandType.StoredProcedure,
                     new Sql.Parametro("@CodigoPaquete", SqlDbType.NVarChar, CodigoPaquete),
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return existe;
        }

        /// <summary>
        /// Checks the code against three sources and returns true if any one matches. The first is
        /// an active package with that code for the client. The second is an active package with
        /// that code anywhere in the company. The third is an active product (IdEstatusProducto =
        /// 1) in the company whose NumeroProducto or CodigoProducto equals the code. For example,
        /// code "A1" used only by an active product of company 3 gives true for IdEmpresa 3 even
        /// though no package uses it.
        /// </summary>
        public static bool ExistePaquete(int idLicencia, int idUsuario, string CodigoPaquete, int IdCliente, int IdEmpresa)
        {
            bool existe = false;
            try
            {
                // The batch selects 1 or 0, which Convert.ToBoolean turns into true or false. Any
                // failure leaves the default false.
                existe = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, @"IF EXISTS (SELECT * FROM vwPaquetes WHERE Codigo = @CodigoPaquete AND IdCliente = @IdCliente AND Baja = 0)
                    OR EXISTS (SELECT * FROM vwPaquetes WHERE Codigo = @CodigoPaquete AND IdEmpresa = @IdEmpresa AND Baja = 0)
	                OR EXISTS (SELECT * FROM vwProductos WHERE (NumeroProducto = @CodigoPaquete OR CodigoProducto = @CodigoPaquete) AND IdEmpresa = @IdEmpresa AND IdEstatusProducto = 1)

		                SELECT 1
	                ELSE
		                SELECT 0", CommandType.Text,
                     new Sql.Parametro("@CodigoPaquete", SqlDbType.NVarChar, CodigoPaquete),
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return existe;
        }

        /// <summary>
        /// Filters only by id with no Baja condition, so a deactivated package is still returned.
        /// If no row matches, the table is empty.
        /// </summary>
        public static DataTable ObtenerPaquete(int idLicencia, int idUsuario, int IdPaquete)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE IdPaquete = @IdPaquete",
                     new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns every active package with no company or client filter, so the result spans all
        /// companies reachable through idLicencia.
        /// </summary>
        public static DataTable ObtenerPaquetes(int idLicencia, int idUsuario)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE Baja = 0");
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns active packages of one company. A package whose IdEmpresa is NULL never matches.
        /// </summary>
        public static DataTable ObtenerPaquetes(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE Baja = 0 AND IdEmpresa = @IdEmpresa", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// CONVERT style 112 turns FechaHoraAlta into yyyymmdd text, and the cast back gives
        /// midnight of that day, which drops the time. A package created at 15:30 on the FechaFin
        /// day still passes when FechaFin is that date. IdPaquete 0 matches every package. This
        /// overload does not filter on Baja, unlike the Codigo overloads. The date strings are sent
        /// typed as DateTime, so they must hold text that converts to a date.
        /// </summary>
        public static DataTable ObtenerPaquetes(int idLicencia, int idUsuario, int IdPaquete, string FechaIni, string FechaFin)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @fechaIni and @fechaFin and IdPaquete = (case @IdPaquete when 0 then IdPaquete else @IdPaquete end) ",
                     new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                     new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                     new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// An empty Codigo matches every code, and only active packages are returned. Passing null
        /// instead of an empty string falls to the ELSE branch and compares Codigo = NULL, which is
        /// never true, so no rows come back.
        /// </summary>
        public static DataTable ObtenerPaquetes(int idLicencia, int idUsuario, string Codigo, string FechaIni, string FechaFin)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @fechaIni and @fechaFin and Codigo = (case @Codigo when '' then Codigo else @Codigo end) AND Baja = 0",
                    new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo),
                    new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Adds display columns to the dated, code-filtered search and scopes it to a company
        /// unless the role holds the all-companies permission.
        /// </summary>
        public static DataTable ObtenerPaquetes(int idLicencia, int idUsuario, string Codigo, string FechaIni, string FechaFin, int IdRol, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                // When the permission check returns true, IdEmpresa is forced to 0, which switches
                // the company filter in the query off. Otherwise the IdEmpresa passed by the
                // caller is used.
                bool ConsultarInfoTodasEmpresasWeb = Permisos.ValidaPermisoWeb(idLicencia, idUsuario, IdRol, "ConsultarInfoTodasEmpresasWeb", 2, null, null);
                //Si tiene el permiso se quedan todas las empresas si no tiene el permiso solo se queda en la empresa
                if (ConsultarInfoTodasEmpresasWeb)
                    IdEmpresa = 0;
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT *,
                        CASE WHEN AplicaTodosClientes = 1 THEN 'TODOS' ELSE RazonSocialCliente END AS RazonSocial,
                        CASE WHEN AplicaTodosClientes = 1 THEN 'TODOS' ELSE AliasCliente END AS Alias,
                        (SELECT DISTINCT COUNT(IdProducto) FROM DetallePaquete dp where vp.IdPaquete = dp.IdPaquete) AS TotalProductos
                        FROM vwPaquetes vp
                        WHERE CAST(CONVERT(nvarchar(10), FechaHoraAlta, 112) as datetime) between @fechaIni and @fechaFin 
                        and Codigo = (case @Codigo when '' then Codigo else @Codigo end) AND Baja = 0 AND ISNULL(IdEmpresa,0) = CASE WHEN @IdEmpresa = 0 THEN ISNULL(IdEmpresa,0) ELSE @IdEmpresa END",
                    new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo),
                    new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa),
                    new Sql.Parametro("@fechaIni", SqlDbType.DateTime, FechaIni),
                    new Sql.Parametro("@fechaFin", SqlDbType.DateTime, FechaFin));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Matches only on IdCliente. A package flagged AplicaTodosClientes is returned only if its
        /// own IdCliente equals the one given.
        /// </summary>
        public static DataTable ObtenerPaquetesActivosPorIdCliente(int idLicencia, int idUsuario, int IdCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE IdCliente = @IdCliente AND Baja = 0",
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns active packages with the code that belong to the client, or that apply to all
        /// clients of the company. For example, client 7 in company 2 with code "K1" gets both a K1
        /// package tied to client 7 and a K1 package flagged for all clients of company 2, so
        /// callers may receive more than one row.
        /// </summary>
        public static DataTable ObtenerPaquetesActivosPorCodigoPorIdCliente(int idLicencia, int idUsuario, string Codigo, int IdCliente, int IdEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE (IdCliente = @IdCliente OR (AplicaTodosClientes = 1 AND IdEmpresa = @IdEmpresa)) AND Codigo = @Codigo AND Baja = 0",
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Matches the code across all clients and companies, active packages only.
        /// </summary>
        public static DataTable ObtenerPaquetesPorCodigo(int idLicencia, int idUsuario, string Codigo)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE Codigo = @Codigo AND Baja = 0",
                     new Sql.Parametro("@Codigo", SqlDbType.NVarChar, Codigo));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns every package of the client, including deactivated ones, since there is no Baja
        /// condition.
        /// </summary>
        public static DataTable ObtenerPaquetesPorIdCliente(int idLicencia, int idUsuario, int IdCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE IdCliente = @IdCliente",
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Each filter is optional. A null or 0 IdCliente, an empty NumeroCliente and a null or
        /// empty RazonSocialCliente each match everything. Because the comparisons are plain
        /// equality and LIKE, rows whose IdCliente, NumeroCliente or RazonSocialCliente is NULL are
        /// excluded even when every filter is blank. % and _ typed in the name act as LIKE
        /// wildcards. No Baja condition applies.
        /// </summary>
        public static DataTable ObtenerPaquetesPorIdCliente(int idLicencia, int idUsuario, int? IdCliente, string NumeroCliente, string RazonSocialCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                // RazonSocialCliente is turned into an empty string so the pattern becomes '%%'
                // rather than NULL. A NULL pattern would match nothing.
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE "
                + " IdCliente = (CASE WHEN @IdCliente IS NULL THEN IdCliente WHEN @IdCliente = 0 THEN IdCliente ELSE @IdCliente END)"
                + " AND NumeroCliente = (CASE WHEN @NumeroCliente = '' THEN NumeroCliente ELSE @NumeroCliente END)"
                + " AND RazonSocialCliente LIKE '%' + @RazonSocialCliente + '%'",

                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente),
                     new Sql.Parametro("@NumeroCliente", SqlDbType.NVarChar, NumeroCliente),
                     new Sql.Parametro("@RazonSocialCliente", SqlDbType.NVarChar, RazonSocialCliente ?? string.Empty));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns the scalar from ObtenerImporteTotalPaquete for the package and client. A null
        /// scalar converts to 0. A DBNull throws, is logged and also yields 0, so 0 can mean a real
        /// zero total, no data, or a failure.
        /// </summary>
        public static decimal ObtenerImporteTotal(int idLicencia, int idUsuario, int IdPaquete, int IdCliente)
        {
            decimal importeTotal = 0;
            try
            {
                importeTotal = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "ObtenerImporteTotalPaquete", CommandType.StoredProcedure,
                     new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                     new Sql.Parametro("@IdCliente", SqlDbType.Int, IdCliente)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return importeTotal;
        }

        /// <summary>
        /// Returns one row with three counts of references to the package: numeroPedido from
        /// DetallePedido, numeroCot from DetalleCotizacion and numeroDocEliminado from
        /// DetalleDocumentoEliminado. Any nonzero count means documents point at it. On failure the
        /// table is empty, so check Rows.Count before reading row 0.
        /// </summary>
        public static DataTable TieneDependencia(int idLicencia, int idUsuario, int IdPaquete)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT (SELECT COUNT(IdPaquete) FROM DetallePedido WHERE IdPaquete = @IdPaquete) AS numeroPedido,
		(SELECT COUNT(IdPaquete) FROM DetalleCotizacion WHERE IdPaquete = @IdPaquete) AS numeroCot,
		(SELECT COUNT(IdPaquete) FROM DetalleDocumentoEliminado WHERE IdPaquete = @IdPaquete) AS numeroDocEliminado",
                     new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        public static DataTable ModificarDatosExtraPaquete(int idLicencia, int idUsuario, int IdPaquete, decimal PorcDesc, string Unidad, string NoIdentificacion, decimal Precio2, decimal Precio3, decimal Precio4, decimal Precio5, decimal Precio6, decimal Precio7, decimal Precio8, decimal Precio9, decimal Precio10, string ClaveProdServSAT, string DescripcionClaveProdServSAT, string ClaveUnidadSAT, string NombreClaveUnidadSAT, int IdPaqueteContPAQi, bool DesglosarImpuestos, decimal CantidadFiscal, bool UsaUnidades, string ClaveUnidadVenta, string ClaveObjImp, bool DefinirCamposExtras)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ModificarPaqueteExtras", new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete),
                       new Sql.Parametro("@PorcentajeDescuento", SqlDbType.Decimal, PorcDesc),
                       new Sql.Parametro("@Unidad", SqlDbType.NVarChar, Unidad),
                       new Sql.Parametro("@NoIdentificacion", SqlDbType.NVarChar, NoIdentificacion),
                       new Sql.Parametro("@Precio2", SqlDbType.Decimal, Precio2),
                       new Sql.Parametro("@Precio3", SqlDbType.Decimal, Precio3),
                       new Sql.Parametro("@Precio4", SqlDbType.Decimal, Precio4),
                       new Sql.Parametro("@Precio5", SqlDbType.Decimal, Precio5),
                       new Sql.Parametro("@Precio6", SqlDbType.Decimal, Precio6),
                       new Sql.Parametro("@Precio7", SqlDbType.Decimal, Precio7),
                       new Sql.Parametro("@Precio8", SqlDbType.Decimal, Precio8),
                       new Sql.Parametro("@Precio9", SqlDbType.Decimal, Precio9),
                       new Sql.Parametro("@Precio10", SqlDbType.Decimal, Precio10),
                       new Sql.Parametro("@ClaveProdServSAT", SqlDbType.NVarChar, ClaveProdServSAT),
                       new Sql.Parametro("@DescripcionClaveProdServSAT", SqlDbType.NVarChar, DescripcionClaveProdServSAT),
                       new Sql.Parametro("@ClaveUnidadSAT", SqlDbType.NVarChar, ClaveUnidadSAT),
                       new Sql.Parametro("@NombreClaveUnidadSAT", SqlDbType.NVarChar, NombreClaveUnidadSAT),
                       new Sql.Parametro("@IdPaqueteContPAQi", SqlDbType.Int, IdPaqueteContPAQi),
                       new Sql.Parametro("@DesglosarImpuestos", SqlDbType.Bit, DesglosarImpuestos),
                       new Sql.Parametro("@CantidadFiscal", SqlDbType.Decimal, CantidadFiscal),
                       new Sql.Parametro("@UsaUnidades", SqlDbType.Bit, UsaUnidades),
                       new Sql.Parametro("@ClaveUnidadVenta", SqlDbType.NVarChar, ClaveUnidadVenta),
                       new Sql.Parametro("@ClaveObjetoImp", SqlDbType.NVarChar, ClaveObjImp),
                       new Sql.Parametro("@DefinirCamposExtras", SqlDbType.Bit, DefinirCamposExtras));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }

        /// <summary>
        /// Returns the package's active tax rows plus the company's NumeroDecimales. The left joins
        /// keep the tax rows even when the package is missing from vwPaquetes or has no company, in
        /// which case NumeroDecimales is NULL. Rows come back unordered. Use the
        /// ParaCalculoPrecioNeto method when the Orden sequence matters.
        /// </summary>
        public static DataTable ObtenerImpuestosPaquete(int idLicencia, int idUsuario, int IdPaquete)
        {
            DataTable dtPI = new DataTable();

            try
            {
                dtPI = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT PaI.*, E.NumeroDecimales FROM PaquetesImpuestos PaI 
                                                                LEFT JOIN vwPaquetes vwP ON PaI.IdPaquete = vwP.IdPaquete
	                                                            LEFT JOIN Empresas E WITH (NOLOCK) ON vwP.IdEmpresa = E.IdEmpresa WHERE PaI.IdPaquete = @IdPaquete AND Pai.Baja = 0",
                new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquete.TieneDependencia.cs");
            }

            return dtPI;
        }

        /// <summary>
        /// Loads the package's tax rows and may remove two specific retained-tax rows, depending on
        /// the fiscal regime in the first row and on the client's RFC.
        /// </summary>
        public static DataTable ObtenerImpuestosPaqueteGeneral(int idLicencia, int idUsuario, int IdPaquete, string RFCCliente)
        {
            DataTable dt = new DataTable();
            try
            {
                // dt is assigned before any filtering. An exception later in the method therefore
                // returns the full, unfiltered table.
                dt = Sql.ObtenerDTDesdeSP(idLicencia, "ObtenerPaquetesImpuestos",
                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete));

                if (dt.Rows.Count > 0)
                {
                    // Only the first row's ClaveRegimenFiscal is consulted for the whole package.
                    var claveRegimenFiscal = dt.Rows[0]["ClaveRegimenFiscal"].ToString();

                    // A blank or missing RFC leaves the client treated as a moral person.
                    var esPersonaMoral = true;
                    if (!string.IsNullOrWhiteSpace(RFCCliente))
                    {
                        // The RFC is trimmed and upper-cased before validation. Only a Mensaje
                        // equal to "MORAL", ignoring case, counts as moral, and any other text
                        // makes esPersonaMoral false.
                        string resultado = Utilerias.ValidarRFC(RFCCliente.Trim().ToUpper(), false, true).Info.Mensaje.ToString();
                        esPersonaMoral = resultado.ToUpper() == "MORAL";
                    }

                    // Rows are kept untouched only when the regime is "626" and the client counts
                    // as moral. For example, regime "626" with a blank RFC keeps every row, while
                    // regime "626" with an RFC not classed as MORAL, or any other regime, goes on
                    // to filtering.
                    if (!(claveRegimenFiscal == "626" && esPersonaMoral))
                    {
                        // Selects rows with Tipo "Retenido" and TipoFactor "Tasa" that are either
                        // IVA at 0.106700 or ISR at 0.012500. Decimal equality ignores trailing
                        // zeros, so a stored 0.1067 matches. TasaOCuota is converted only after
                        // Impuesto matches, and a DBNull there throws.
                        var drImpuestos = from drImpuesto in dt.AsEnumerable()
                                          where drImpuesto["Tipo"].ToString() == "Retenido" && drImpuesto["TipoFactor"].ToString() == "Tasa"
                                          && ((drImpuesto["Impuesto"].ToString() == "IVA" && Convert.ToDecimal(drImpuesto["TasaOCuota"]) == 0.106700m)
                                          || (drImpuesto["Impuesto"].ToString() == "ISR" && Convert.ToDecimal(drImpuesto["TasaOCuota"]) == 0.012500m))
                                          select drImpuesto;
                        // The query is deferred and runs here and again inside Except. Nothing
                        // changes dt between those two runs.
                        if (drImpuestos.Any())
                        {
                            // Except compares DataRow references, so it keeps every row not
                            // selected above, in the original order.
                            var drImpuestosOtros = dt.AsEnumerable().Except(drImpuestos).ToList();
                            // CopyToDataTable builds a new table with the same columns. When every
                            // row was removed, Rows.Clear keeps the existing columns, so the
                            // caller always gets the schema even with no rows.
                            if (drImpuestosOtros.Any())
                                dt = drImpuestosOtros.CopyToDataTable();
                            else
                                dt.Rows.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs.ObtenerImpuestosPaqueteGeneral");
            }

            return dt;
        }
        #endregion

        #region PaquetesImpuesto
        /// <summary>
        /// Sends a new tax row for the package to AgregarPaqueteImpuestoValidaTipoEX. Desglosar,
        /// AplicarEn and Identificador are passed as text, unchanged. true only means no exception
        /// was thrown.
        /// </summary>
        public static bool AgregarPaqueteImpuestoValidaTipo(int idLicencia, int idUsuario, int idPaquete, string tipo, string impuesto, string tipoFactor, decimal tasaOCuota, string Desglosar, string AplicarEn, string Identificador)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "AgregarPaqueteImpuestoValidaTipoEX",
                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, idPaquete),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@Impuesto", SqlDbType.NVarChar, impuesto),
                    new Sql.Parametro("@TipoFactor", SqlDbType.NVarChar, tipoFactor),
                    new Sql.Parametro("@TasaOCuota", SqlDbType.Decimal, tasaOCuota),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Desglosar", SqlDbType.NVarChar, Desglosar),
                    new Sql.Parametro("@AplicarEn", SqlDbType.NVarChar, AplicarEn),
                    new Sql.Parametro("@Identificador", SqlDbType.NVarChar, Identificador));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
            return true;
        }

        public static bool ModificarOrdenPaqueteImpuesto(int idLicencia, int idUsuario, int IdPaqueteImpuesto, int ValorSumarOrden)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarOrdenPaqueteImpuesto",
                      new Sql.Parametro("@IdProductoImpuesto", SqlDbType.Int, IdPaqueteImpuesto),
                      new Sql.Parametro("@ValorSumarOrden", SqlDbType.Int, ValorSumarOrden),
                      new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the full tax-row record with both its own id and the package id. The result is
        /// unread, so an id that matches nothing still returns true unless the routine raises an
        /// error.
        /// </summary>
        public static bool ModificarPaqueteImpuesto(int idLicencia, int idUsuario, int idPaqueteImpuesto, int idPaquete, string tipo, string impuesto, string tipoFactor, decimal tasaOCuota, string Desglosar, string AplicarEn, string Identificador)

        {
            try
            {
                Sql.EjecutarSP(idLicencia, "ModificarPaqueteImpuestoEX",
                    new Sql.Parametro("@IdPaqueteImpuesto", SqlDbType.Int, idPaqueteImpuesto),
                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, idPaquete),
                    new Sql.Parametro("@Tipo", SqlDbType.NVarChar, tipo),
                    new Sql.Parametro("@Impuesto", SqlDbType.NVarChar, impuesto),
                    new Sql.Parametro("@TipoFactor", SqlDbType.NVarChar, tipoFactor),
                    new Sql.Parametro("@TasaOCuota", SqlDbType.Decimal, tasaOCuota),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario),
                    new Sql.Parametro("@Desglosar", SqlDbType.NVarChar, Desglosar),
                    new Sql.Parametro("@AplicarEn", SqlDbType.NVarChar, AplicarEn),
                    new Sql.Parametro("@Identificador", SqlDbType.NVarChar, Identificador));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes one tax row's id and the user to BajaPaqueteImpuesto. true means no exception
        /// occurred.
        /// </summary>
        public static bool BajaPaqueteImpuesto(int idLicencia, int idUsuario, int idPaqueteImpuesto)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "BajaPaqueteImpuesto", new Sql.Parametro("@IdPaqueteImpuesto", SqlDbType.Int, idPaqueteImpuesto), new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets Baja = 1 on every tax row of the package in one statement, and the scalar result is
        /// ignored. Afterwards the tax queries in this class that filter on Baja = 0 return nothing
        /// for the package.
        /// </summary>
        public static bool BajaPaqueteImpuestoPorIdPaquete(int idLicencia, int idUsuario, int IdPaquete)
        {
            try
            {
                Sql.ObtenerEscalar(idLicencia, "UPDATE PaquetesImpuestos SET Baja = 1 Where IdPaquete = @IdPaquete", CommandType.Text, new Sql.Parametro("@IdPaquete", SqlDbType.Int, IdPaquete));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same columns as ObtenerImpuestosPaquete, sorted by Orden so taxes can be applied in
        /// sequence. dt is assigned on both paths, and a failure yields an empty table.
        /// </summary>
        public static DataTable ObtenerPaquetesImpuestosPorIdPaqueteParaCalculoPrecioNeto(int idLicencia, int idUsuario, int idPaquete)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT PI.*, E.NumeroDecimales FROM PaquetesImpuestos PI 
	                                                            LEFT JOIN vwPaquetes vP ON vP.IdPaquete = PI.IdPaquete
	                                                            LEFT JOIN Empresas E WITH (NOLOCK) ON vP.IdEmpresa = E.IdEmpresa
                                                            WHERE PI.IdPaquete = @IdPaquete AND PI.Baja = 0 ORDER BY PI.Orden",
                    new Sql.Parametro("@IdPaquete", SqlDbType.Int, idPaquete));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Passes the package id and user to RecalcularPaqueteConfImpu. Nothing it returns is read,
        /// and true means no exception.
        /// </summary>
        public static bool RecalcularPaquete(int idLicencia, int idUsuario, int idPaquete)
        {
            try
            {
                Sql.EjecutarSP(idLicencia, "RecalcularPaqueteConfImpu", new Sql.Parametro("@IdPaquete", SqlDbType.Int, idPaquete),
                    new Sql.Parametro("@IdUsuario", SqlDbType.Int, idUsuario));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The idPaquete argument is matched against IdPaqueteContPAQi, not IdPaquete. No Baja
        /// condition applies, and a failure returns an empty table.
        /// </summary>
        public static DataTable ObtenerPaquetePorIdPaqueteCONTPAQi(int idLicencia, int idUsuario, int idPaquete)
        {
            DataTable dt;
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE IdPaqueteContPAQi = @IdPaqueteContPAQi", new Sql.Parametro("@IdPaqueteContPAQi", SqlDbType.Int, idPaquete));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
                dt = new DataTable();
            }
            return dt;
        }

        /// <summary>
        /// Returns active packages of the company whose IdPaqueteContPAQi is greater than zero.
        /// Rows with 0 or NULL in that column are excluded.
        /// </summary>
        public static DataTable ObtenerPaquetesParaComparar(int idLicencia, int idUsuario, int idEmpresa)
        {
            DataTable dt = new DataTable();
            try
            {
                dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM vwPaquetes WHERE Baja = 0 AND IdPaqueteContPAQi > 0 AND IdEmpresa = @IdEmpresa", new Sql.Parametro("@IdEmpresa", SqlDbType.Int, idEmpresa));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return dt;
        }
        /// <summary>
        /// Picks the package price for a client from the client's PrecioProducto tier.
        /// </summary>
        public static decimal ObtenerPrecioPaquetePorIdCliente(int idLicencia, int idUsuario, int idPaquete, int idCliente)
        {
            decimal importeUnitario = 0;
            try
            {
                // idPaquete 0 skips the query and returns 0. The SQL reads the client's
                // PrecioProducto: values 2 to 10 choose Precio2 to Precio10, and anything else,
                // including 1 or a NULL from an unknown client, falls back to PrecioUnitario. For
                // example, a client with PrecioProducto 4 gets Precio4. An unknown package gives a
                // null scalar, which converts to 0. A NULL in the chosen column throws, is logged
                // and also yields 0.
                if (idPaquete != 0)
                    importeUnitario = Convert.ToDecimal(Sql.ObtenerEscalar(idLicencia, "DECLARE @PrecioProducto int\r\n    \r\n    SELECT @PrecioProducto = PrecioProducto FROM Clientes WHERE IdCliente = @IdCliente\r\n    \r\n	SELECT case when @PrecioProducto = 2 then Precio2\r\n		when @PrecioProducto = 3 then Precio3\r\n		when @PrecioProducto = 4 then Precio4\r\n		when @PrecioProducto = 5 then Precio5\r\n		when @PrecioProducto = 6 then Precio6\r\n		when @PrecioProducto = 7 then Precio7\r\n		when @PrecioProducto = 8 then Precio8\r\n		when @PrecioProducto = 9 then Precio9\r\n		when @PrecioProducto = 10 then Precio10 \r\n		else PrecioUnitario \r\n		end\r\n	FROM Paquetes\r\n	WHERE IdPaquete = @IdPaquete", CommandType.Text,
                        new Sql.Parametro("@IdPaquete", SqlDbType.Int, idPaquete),
                        new Sql.Parametro("@IdCliente", SqlDbType.Int, idCliente)));

            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Productos.cs");
            }
            return importeUnitario;
        }

        /// <summary>
        /// Returns true when an active package of the company has a Codigo equal to either
        /// argument. Unlike the IdEmpresa overload of ExistePaquete, it checks neither products nor
        /// the client. A failure returns false.
        /// </summary>
        public static bool ValidaExistePaqueteProductoAgregar(int idLicencia, int idUsuario, string CodigoPaquete, string numeroPaquete, int IdEmpresa)
        {
            bool existe = false;
            try
            {
                existe = Convert.ToBoolean(Sql.ObtenerEscalar(idLicencia, @"IF EXISTS (SELECT * FROM vwPaquetes WHERE (Codigo = @CodigoPaquete OR Codigo = @NumeroPaquete) AND IdEmpresa = @IdEmpresa AND Baja = 0)

		                SELECT 1
	                ELSE
		                SELECT 0", CommandType.Text,
                     new Sql.Parametro("@CodigoPaquete", SqlDbType.NVarChar, CodigoPaquete),
                    new Sql.Parametro("@NumeroPaquete", SqlDbType.NVarChar, numeroPaquete),
                     new Sql.Parametro("@IdEmpresa", SqlDbType.Int, IdEmpresa)));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquetes.cs");
            }
            return existe;
        }

        /// <summary>
        /// Same query as ObtenerImpuestosPaquete but keyed by a single tax-row id. A row already
        /// marked Baja = 1 gives an empty table.
        /// </summary>
        public static DataTable ObtenerImpuestosPaquetePorIdPaqueteImpuesto(int idLicencia, int idUsuario, int IdPaqueteImpuesto)
        {
            DataTable dtPI = new DataTable();
            try
            {
                dtPI = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT PaI.*, E.NumeroDecimales FROM PaquetesImpuestos PaI 
                                                                LEFT JOIN vwPaquetes vwP ON PaI.IdPaquete = vwP.IdPaquete
	                                                            LEFT JOIN Empresas E WITH (NOLOCK) ON vwP.IdEmpresa = E.IdEmpresa WHERE PaI.IdPaqueteImpuesto = @IdPaqueteImpuesto AND Pai.Baja = 0",
                new Sql.Parametro("@IdPaqueteImpuesto", SqlDbType.Int, IdPaqueteImpuesto));
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "Paquete.TieneDependencia.cs");
            }

            return dtPI;
        }
        #endregion
    }
}
