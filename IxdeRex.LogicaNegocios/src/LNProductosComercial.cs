/*
 * Serves a paged, filtered and sorted product and service catalog, and its total count, from the
 * Comercial synchronization layer. The sort list is checked against a fixed set of allowed column
 * names before anything else runs, and a static flag is set on the first call to either query. An
 * empty sort falls back to ordering by "[idproducto]", and a result table named "Error" is turned
 * into an exception carrying the connector's message and code.
 */
using System;
using System.Data;
using IxdeRex.Entidades;

// ReSharper disable once CheckNamespace
namespace IxdeRex.LogicaNegocios
{
    public class LNProductosComercial
    {
        /// <summary>
        /// Shared by every caller in the process. It is set by Initialize, or on first use by
        /// either query method, and is never reset.
        /// </summary>
        private static bool _initialized;

        public static void Initialize()
        {
            _initialized = true;
        }

        /// <summary>
        ///     Obtiene un DataTable con el catalogo de productos segun los filtros indicados
        /// </summary>
        /// <param name="Token">Identificador del token de la licencia</param>
        /// <param name="Sesion">Identificador de la sesion del usuario</param>
        /// <returns></returns>
        [System.ComponentModel.DataObjectMethod(System.ComponentModel.DataObjectMethodType.Select, true)]
        public static DataTable ObtenerProductosYServicios(EToken Token, ESesion Sesion, System.Collections.Generic.Dictionary<int, int> dcProductosRepetidos, bool todosLosProductosEnCONTPAQiTienenIVA, bool AsumirIVA, string Filtro, int startRecord, int maxRecords, string sortColumns)
        {
            // Runs before the query, so a bad column name throws ArgumentException and no data
            // call is made. Validation works on a lowered, stripped copy, while the caller's
            // original string, direction words included, is what gets passed on.
            VerifySortColumns(sortColumns);
            if (!_initialized)
            {
                Initialize();
            }

            // Default order used when sortColumns is null or empty.
            var strSortColumns = "[idproducto]";
            if (!string.IsNullOrEmpty(sortColumns))
                strSortColumns = sortColumns;

            var _dtDatos = IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Productos.ObtenerProductosYServicios(Token, Sesion, dcProductosRepetidos, todosLosProductosEnCONTPAQiTienenIVA, AsumirIVA, Filtro, startRecord, maxRecords, strSortColumns);

            // The connector reports failure by returning a table named "Error", with the message
            // in row 0, column 0 and the code in column 1. For example, message "X" and code "5"
            // give "Error Conector: XCodigo: 5". A null table is returned as is.
            if (_dtDatos != null && _dtDatos.TableName == "Error")
                throw new Exception("Error Conector: " + _dtDatos.Rows[0][0].ToString() + "Codigo: " + _dtDatos.Rows[0][1].ToString());

            return _dtDatos;
        }

        private static void VerifySortColumns(string sortColumns)
        {
            if (string.IsNullOrEmpty(sortColumns))
                return;

            // Replace removes " asc" and " desc" wherever they occur, not just at the end. For
            // example, "Descripcion DESC,PrecioUnitario" becomes "descripcion,preciounitario"
            // before it is split on commas.
            sortColumns = sortColumns.ToLowerInvariant().Replace(" asc", string.Empty).Replace(" desc", string.Empty);

            string[] Columns = sortColumns.Split(',');

            for (var i = 0; i < Columns.Length; i++)
            {
                // Each entry is trimmed first, so "descripcion " and " idproducto" both match.
                switch (Columns[i].Trim().ToLowerInvariant())
                {
                    case "idproducto":
                    case "ctipoproducto":
                    case "cstatusproducto":
                    case "codigoproducto":
                    case "ccodaltern":
                    case "cesexento":
                    case "porcentajeimpuestos":
                    case "porcentajeimpuestosespeciales":
                    case "cimpuesto3":
                    case "cretencion1":
                    case "cretencion2":
                    case "preciounitario":
                    case "preciounitario2":
                    case "preciounitario3":
                    case "preciounitario4":
                    case "preciounitario5":
                    case "preciounitario6":
                    case "preciounitario7":
                    case "preciounitario8":
                    case "preciounitario9":
                    case "preciounitario10":
                    case "categoriaproducto":
                    case "descripcion":
                    case "porcentajedescuento":
                    case "preciocosto":
                    case "cmargenutilidad":
                    case "cporcentajedescuento":
                    case "cclavesat":
                    case "cdesglosaieps":
                    case "ccantidadfiscal":
                    case "cidunidadbase":
                    case "cidunixml":
                    case "cidunidadventa":
                    case "cidunidadcompra":
                    case "ccontrolexistencia":
                    case "cescuotai2":
                    case "cescuotai3":
                    case "unidad":
                    case "unidadxml":
                    case "descripcionsatunidadbase":
                    case "diferenciacaracteristicas":
                    case "diferenciacapas":
                    // Accepts empty entries, such as the one a trailing comma produces in
                    // "idproducto,".
                    case "":
                        break;
                    // Any name outside this list rejects the whole sort string.
                    default:
                        throw new ArgumentException("SortColumns contains an invalid column name.");
                }
            }
        }

        /// <summary>
        /// Unlike the catalog query, this does no sort validation and no "Error" table check; the
        /// count is returned straight from the Comercial layer.
        /// </summary>
        public static int ObtenerCantidadProductosYServicios(EToken Token, ESesion Sesion, string Filtro)
        {
            if (!_initialized)
            {
                Initialize();
            }

            var _dtDatos = IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Productos.ObtenerCantidadProductosYServicios(Token, Sesion, Filtro);

            return _dtDatos;
        }
    }
}
