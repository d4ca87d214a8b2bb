/*
 * Business-logic wrappers around the Proveedores data class for a single supplier lookup, combo
 * lists, and a paged, sortable catalog with a matching row count. Each data method first checks
 * Token, and usually Sesion, by throwing ArgumentNullException, which its own catch swallows. A
 * missing token or session therefore quietly yields the default result: a blank EProveedor, null,
 * an empty DataTable or 0. Any other exception is logged through LNBitacoras.RegistrarError with a
 * method label, and the same default is returned. ObtenerCatalogo and ObtenerCantidad take the
 * same IdRol and Filtro and both use Sesion.IdEmpresa, so a grid can page with one and count with
 * the other.
 */
using System;
using System.Data;
using System.Linq;
using IxdeRex;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios;
using System.ComponentModel;

namespace IxdeRex.LogicaNegocios
{
    public static class LNProveedor
    {
        private static bool _initialized;

        /// <summary>
        /// Only Token is checked here; Sesion is used only when logging an error. If no row comes
        /// back, the blank EProveedor is returned.
        /// </summary>
        public static EProveedor ObtenerProveedor(EToken Token, ESesion Sesion, int idProveedor)
        {
            EProveedor entidad = new EProveedor();
            try
            {
                if (Token == null)
                    throw new ArgumentNullException("Token");

                DataTable dtbl = Proveedores.ObtenerProveedor(Token.IdLicencia, Token.IdUsuario, idProveedor);

                if (dtbl != null && dtbl.Rows.Count > 0)
                {
                    DataRow dr = dtbl.Rows[0];
                    entidad = new EProveedor(dr);
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProveedor.ObtenerProveedor");
            }

            return entidad;
        }

        /// <summary>
        /// Returns null, not an empty query, when Token or Sesion is null or the data layer throws,
        /// so callers must null-check the result before enumerating it.
        /// </summary>
        public static IQueryable<EProveedorCombo> ObtenerParaCombo(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            IQueryable<EProveedorCombo> queryResultado = null;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                queryResultado = Proveedores.ObtenerParaCombo(Token.IdLicencia, Token.IdUsuario, IdEmpresa);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProveedor.ObtenerParaCombo");
            }
            return queryResultado;
        }

        public static void Initialize()
        {
            _initialized = true;
        }

        /// <summary>
        /// The DataObjectMethod attribute marks this as the default Select method for an
        /// ObjectDataSource. startRecord and maxRecords carry the page window, and sortColumns
        /// carries the grid's sort expression.
        /// </summary>
        [System.ComponentModel.DataObjectMethod(DataObjectMethodType.Select, true)]
        public static DataTable ObtenerCatalogo(EToken Token, ESesion Sesion, int IdRol, string Filtro, int startRecord, int maxRecords, string sortColumns)
        {
            // Runs before the try block, so an unlisted sort column throws ArgumentException to
            // the caller instead of being logged.
            VerifySortColumns(sortColumns);

            if (!_initialized)
            {
                Initialize();
            }

            // With no sort requested, the catalog is ordered by [IdProveedor]. A non-empty
            // sortColumns is passed on exactly as given, with its original case and any ASC/DESC,
            // not the lowered form that VerifySortColumns checked.
            string ordenamiento = "[IdProveedor]";

            if (!string.IsNullOrEmpty(sortColumns))
                ordenamiento = sortColumns;

            DataTable dtbl = new DataTable();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                dtbl = Proveedores.ObtenerProveedores(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa, Filtro, startRecord, maxRecords, ordenamiento);

            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProveedor.cs.ObtenerCatalogo");
            }
            return dtbl;
        }

        /// <summary>
        /// Lowers the text, drops " asc" and " desc", splits on commas and trims each piece, then
        /// requires every piece to be a listed name. Example: "RazonSocial DESC, Rfc" becomes
        /// "razonsocial, rfc", which gives "razonsocial" and "rfc", and both are accepted. Empty
        /// pieces pass, so null, "" and a trailing comma are allowed. A bracketed name such as
        /// "[rfc]" is not listed and throws ArgumentException.
        /// </summary>
        private static void VerifySortColumns(string sortColumns)
        {
            // Since we're accepting an arbitrary string for sortColumns, we need to verify it
            // to avoid a SQL injection attack.  We're going to go the safe route here and use a whitelist
            // approach - any column names we allow to be sorted by must be listed
            sortColumns = (sortColumns ?? string.Empty).ToLowerInvariant().Replace(" asc", string.Empty).Replace(" desc", string.Empty);

            string[] sortColumnArr = sortColumns.Split(',');
            foreach (string sortColumn in sortColumnArr)
            {
                switch (sortColumn.Trim().ToLowerInvariant())
                {
                    case "nombreempresa":
                    case "numeroproveedor":
                    case "idproveedor":
                    case "aliasproveedor":
                    case "razonsocial":
                    case "rfc":
                    case "estatusproveedor":
                    case "idproveedorcontpaqi":
                    case "calle":
                    case "noext":
                    case "noint":
                    case "colonia":
                    case "ciudad":
                    case "municipio":
                    case "cp":
                    case "nombreestado":
                    case "nombrepais":
                    case "nombrezona":
                    case "referenciadomicilio":
                    case "telefono1":
                    case "telefono2":
                    case "telefono3":
                    case "nombrecontacto":
                    case "correocontacto":
                    case "":
                        break;
                    default:
                        throw new ArgumentException("SortColumns contains an invalid column name.");
                }
            }

        }

        /// <summary>
        /// Counts suppliers for the same IdRol, Filtro and Sesion.IdEmpresa as ObtenerCatalogo, for
        /// the pager's total. It returns 0 when Token or Sesion is null or the count fails.
        /// </summary>
        public static int ObtenerCantidad(EToken Token, ESesion Sesion, int IdRol, string Filtro)
        {
            int resultado = 0;
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");
                resultado = Proveedores.ObtenerCantidad(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa, Filtro);
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProveedor.ObtenerCantidad");
            }

            return resultado;
        }
    }
}
