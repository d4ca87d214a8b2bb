using System;
using System.Data;
using System.ComponentModel;
using IxdeRex.Entidades;
using System.Linq;
using Newtonsoft.Json;
using IxdeRex.LogicaNegocios.Sincronizaciones;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Lógica de negocios del cliente
    /// </summary>
    public class LNClientesComercial
    {
        #region Atributos
        private static bool _initialized = false;
        #endregion

        #region Métodos
        /// <summary>
        /// Marca la clase como inicializada
        /// </summary>
        public static void Initialize()
        {
            _initialized = true;
        }

        /// <summary>
        /// Obtiene los clientes del IdLicencia pasado como parámetro 
        /// </summary>
        /// <param name="Token">Token con el id de la licencia</param>
        /// <param name="Sesion">Objeto de tipo usuario con los datos de la sesión</param>
        /// <param name="ImportarDatosFacturacion">Define si se van a importar los datos de facturacion de Contpaqi y se van a guardar en la base de datos del POS</param>
        /// <returns>DataTable</returns>
        [DataObjectMethod(DataObjectMethodType.Select, true)]
        public static DataTable ObtenerClientes(EToken Token, ESesion Sesion, bool ImportarDatosFacturacion, string Filtro, int startRecord, int maxRecords, string sortColumns)
        {
            // Runs before any default is applied, so an empty or null value passes, while any
            // unknown column throws ArgumentException before the connector is called.
            VerifySortColumns(sortColumns);

            if (!_initialized) Initialize();

            // Default order used when the caller gives no sort; idcliente is also in the allowed
            // list.
            string _sortColumns = "[idcliente]";
            
            if (!string.IsNullOrEmpty(sortColumns))
                _sortColumns = sortColumns;

            var Tabla = Sincronizaciones.Comercial.Clientes.ObtenerClientes(Token, Sesion, ImportarDatosFacturacion, Filtro, startRecord, maxRecords, _sortColumns);
            // The connector reports failures as a table named "Error" with the message in column 0
            // and the code in column 1 of the first row, rather than by throwing.
            if (Tabla != null && Tabla.TableName == "Error")
                throw new Exception("Error Conector: " + Tabla.Rows[0][0].ToString() + "Codigo: " + Tabla.Rows[0][1].ToString());
            return Tabla;
        }

        private static void VerifySortColumns(string sortColumns)
        {
            if (string.IsNullOrEmpty(sortColumns)) return;

            // Direction words are stripped before the name check, so "RazonSocial DESC, rfc" is
            // checked as "razonsocial" and "rfc". A name that itself contains " asc" or " desc"
            // would be altered first.
            sortColumns = sortColumns.ToLowerInvariant().Replace(" asc", string.Empty).Replace(" desc", string.Empty);
            // An empty segment, such as from a trailing comma in "rfc,", is accepted by the empty
            // case below.
            var sortColumnsArr = sortColumns.Split(',');
            foreach (var sortColumn in sortColumnsArr)
            {
                switch (sortColumn.Trim().ToLowerInvariant())
                {
                    case "aliascliente":
                    case "razonsocial":
                    case "idcliente":
                    case "calle":
                    // These three names use the accented "í" and must match exactly, so
                    // "categoriacliente1" without the accent is rejected.
                    case "categoríacliente1":
                    case "categoríacliente2":
                    case "categoríacliente3":
                    case "categoriaprecio":
                    case "cdescuentomovto":
                    case "ciudad":
                    case "colonia":
                    case "cemail1":
                    case "cp":
                    case "curp":
                    case "estatus":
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
                    case "cmetodopag":
                    case "cusocfdi":
                    case "cidmoneda":
                    case "cidmoneda2":
                    case "clavemoneda":
                    case "clavemoneda2":
                    case "cdesglosaieps":
                    case "cregimfisc":
                    case "": break;
                    default: throw new ArgumentException("SortColumns contains an invalid column name.");
                }
            }
        }
        /// <summary>
        /// Obtiene la cantidad de clientes que hay en el IdLicencia que se pasa como parámetro 
        /// </summary>
        /// <param name="Token">Token con el id de la licencia</param>
        /// <param name="Sesion">Objeto de tipo usuario con los datos de la sesión</param>
        /// <returns>Cantidad de clientes</returns>
        public static int ObtenerCantidad(EToken Token, ESesion Sesion, string Filtro)
        {
            // Unlike ObtenerClientes, the filter is passed through with no check here.
            if (!_initialized) Initialize();

            var Cantidad = Sincronizaciones.Comercial.Clientes.ObtenerCantidadClientes(Token, Sesion, Filtro);

            return Cantidad;
        }
        #endregion
    }
}
