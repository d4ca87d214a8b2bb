/*
 * Supplies a paged, sortable supplier list and its count from the
 * Sincronizaciones.Comercial.Proveedores connector, for a grid bound through an ObjectDataSource.
 * Sort text is checked against a whitelist of column names before the query runs. The connector
 * reports a failure by returning a DataTable named "Error", which ObtenerProveedores turns into an
 * exception. Unlike LNProveedor, nothing here catches exceptions or checks Token and Sesion; both
 * are passed straight to the connector.
 */
using System;
using System.Data;
using System.Linq;
using IxdeRex;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.Sincronizaciones.Comercial;
using System.ComponentModel;

namespace IxdeRex.LogicaNegocios
{
    public class LNProveedoresComercial
    {
        private static bool _initialized;

        public static void Initialize()
        {
            _initialized = true;
        }

        /// <summary>
        /// The default sort is [idcliente]. A non-empty sortColumns is forwarded unchanged once it
        /// passes VerifySortColumns, which throws ArgumentException for any name not on the list.
        /// </summary>
        [System.ComponentModel.DataObjectMethod(DataObjectMethodType.Select, true)]
        public static DataTable ObtenerProveedores(EToken Token, ESesion Sesion, string Filtro, int startRecord, int maxRecords, string sortColumns)
        {
            VerifySortColumns(sortColumns);

            if (!_initialized)
            {
                Initialize();
            }

            string ordenamiento = "[idcliente]";

            if (!string.IsNullOrEmpty(sortColumns))
                ordenamiento = sortColumns;

            // Provide the custom paging logic
            DataTable dtbl = Sincronizaciones.Comercial.Proveedores.ObtenerProveedores(Token, Sesion, Filtro, startRecord, maxRecords, ordenamiento);

            // An "Error" table carries the connector's message in row 0, column 0, and a code in
            // column 1. Both are folded into the exception text, so such a table needs at least
            // one row with two columns.
            if (dtbl != null && dtbl.TableName == "Error") throw new Exception("Error Conector: " + dtbl.Rows[0][0].ToString() + "Codigo: " + dtbl.Rows[0][1].ToString());

            return dtbl;
        }

        /// <summary>
        /// Uses the same lowering, asc/desc stripping and comma splitting as
        /// LNProveedor.VerifySortColumns, with a different list of names. Accented names such as
        /// "categoríacliente1" come through ToLowerInvariant unchanged, so the incoming text must
        /// use the same accented letter to match.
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
                    case "aliascliente":
                    case "razonsocial":
                    case "idcliente":
                    case "calle":
                    case "categoríacliente1":
                    case "categoríacliente2":
                    case "categoríacliente3":
                    case "categoriaprecio":
                    case "ciudad":
                    case "estatus":
                    case "colonia":
                    case "correocontacto":
                    case "cp":
                    case "curp":
                    case "metodopago":
                    case "municipio":
                    case "estado":
                    case "pais":
                    case "noext":
                    case "noint":
                    case "nombrecontacto":
                    case "numerocliente":
                    case "observaciones":
                    case "referenciadomicilio":
                    case "referenciapago":
                    case "rfc":
                    case "telefono1":
                    case "telefono2":
                    case "telefono3":
                    case "cidmoneda":
                    case "cidmoneda2":
                    case "clavemoneda":
                    case "":
                        break;
                    default:
                        throw new ArgumentException("SortColumns contains an invalid column name.");
                }
            }

        }

        // The return value should always match the number of rows returned by ObtenerProveedores above.
        public static int ObtenerCantidad(EToken Token, ESesion Sesion, string Filtro)
        {
            // ObtenerCantidad doesn't verify sort text and doesn't check for an "Error" table; it
            // returns whatever count the connector gives.
            if (!_initialized)
            {
                Initialize();
            }

            int resultado = Sincronizaciones.Comercial.Proveedores.ObtenerCantidadProveedores(Token, Sesion, Filtro);

            return resultado;
        }
    }
}
