/*
 * Loads promotion-application rows, each carrying promotion, product, category, client and user
 * columns, into a list of clPromocionesAplica objects tagged with code 0 and "Exito!".
 * ObtenerPromocionesAplica calls one of two PromocionesAplica.ObtenerPromocionesAplica overloads
 * depending on whether a company id was given, and maps every row by column name. Only
 * IdCategoriaPrecio and PorcDescuento are checked for DBNull and fall back to 0; every other
 * numeric, date or boolean column must hold a value. A failure inside the loop is logged through
 * Sql.RegistrarError and the rows read before it are returned.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clPromocionesAplica
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdPromocionAplica { get; set; }
        public int IdPromocion { get; set; }
        public int IdProducto { get; set; }
        public int IdCategoria { get; set; }
        public int IdCliente { get; set; }
        public int IdCategoriaCliente { get; set; }
        public int IdUsuarioAlta { get; set; }
        /// <summary>
        /// FechaHoraAlta and FechaHoraCambio default to 1 January 1900 in both constructors; rows
        /// from the query always overwrite them.
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// IdTipoPromocionAplica and TipoPromocionAplica, like IdTipoPromocion and TipoPromocion,
        /// are copied from separate columns; nothing here checks that each pair agrees.
        /// </summary>
        public int IdTipoPromocionAplica { get; set; }
        public int IdTipoPromocion { get; set; }
        public string NombrePromocion { get; set; }
        public string TipoPromocion { get; set; }
        public string EstatusPromocion { get; set; }
        public string PeriodoPromocion { get; set; }
        public string TipoDescuento { get; set; }
        public decimal Cantidad1 { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Categoria { get; set; }
        public string DescripcionCategoria { get; set; }
        public string NumeroCliente { get; set; }
        public string RazonSocialCliente { get; set; }
        public string RFCCliente { get; set; }
        public string CategoriaCliente { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public bool Baja { get; set; }
        /// <summary>
        /// IdCategoriaPrecio and PorcDescuento are the only numeric fields read with an explicit
        /// DBNull check, so rows without a price category still load, with 0.
        /// </summary>
        public int IdCategoriaPrecio { get; set; }
        public string CategoriaPrecio { get; set; }
        public decimal PorcDescuento { get; set; }
        public string TipoPromocionAplica { get; set; }

        /// <summary>
        /// Unlike the other result classes, the parameterless constructor also fills defaults: 0,
        /// empty strings, false, and 1 January 1900 for the two timestamps, so a new instance has
        /// no null strings.
        /// </summary>
        public clPromocionesAplica()
        {
            IdRespuesta = 0;
            MensajeRespuesta = "";
            IdPromocionAplica = 0;
            IdPromocion = 0;
            IdProducto = 0;
            IdCategoria = 0;
            IdCliente = 0;
            IdCategoriaCliente = 0;
            IdUsuarioAlta = 0;
            FechaHoraAlta = new DateTime(1900, 1, 1);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 1, 1);
            IdTipoPromocionAplica = 0;
            IdTipoPromocion = 0;
            NombrePromocion = "";
            TipoPromocion = "";
            EstatusPromocion = "";
            PeriodoPromocion = "";
            TipoDescuento = "";
            Cantidad1 = 0;
            NumeroProducto = "";
            Producto = "";
            Categoria = "";
            DescripcionCategoria = "";
            NumeroCliente = "";
            RazonSocialCliente = "";
            RFCCliente = "";
            CategoriaCliente = "";
            UsuarioAlta = "";
            UsuarioCambio = "";
            Baja = false;
            IdCategoriaPrecio = 0;
            CategoriaPrecio = "";
            PorcDescuento = 0;
            TipoPromocionAplica = "";
        }
        /// <summary>
        /// Applies the same defaults as the parameterless constructor but with the given status
        /// code and message; both bodies must be kept in step when a field is added.
        /// </summary>
        public clPromocionesAplica(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdPromocionAplica = 0;
            IdPromocion = 0;
            IdProducto = 0;
            IdCategoria = 0;
            IdCliente = 0;
            IdCategoriaCliente = 0;
            IdUsuarioAlta = 0;
            FechaHoraAlta = new DateTime(1900, 1, 1);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 1, 1);
            IdTipoPromocionAplica = 0;
            IdTipoPromocion = 0;
            NombrePromocion = "";
            TipoPromocion = "";
            EstatusPromocion = "";
            PeriodoPromocion = "";
            TipoDescuento = "";
            Cantidad1 = 0;
            NumeroProducto = "";
            Producto = "";
            Categoria = "";
            DescripcionCategoria = "";
            NumeroCliente = "";
            RazonSocialCliente = "";
            RFCCliente = "";
            CategoriaCliente = "";
            UsuarioAlta = "";
            UsuarioCambio = "";
            Baja = false;
            IdCategoriaPrecio = 0;
            CategoriaPrecio = "";
            PorcDescuento = 0;
            TipoPromocionAplica = "";
        }

        /// <summary>
        /// Reads no instance state. The mapping sets every field of each new object, so constructor
        /// defaults never survive into returned rows.
        /// </summary>
        public List<clPromocionesAplica> ObtenerPromocionesAplica(int idLicencia, int idUsuario, int? idEmpresa)
        {
            List<clPromocionesAplica> listaPromocionesAplica = new List<clPromocionesAplica>();
            // A null idEmpresa selects the overload without a company filter; this call is outside
            // the try, so its exceptions are not logged here.
            DataTable dt = idEmpresa == null ? PromocionesAplica.ObtenerPromocionesAplica(idLicencia, idUsuario) : PromocionesAplica.ObtenerPromocionesAplica(idLicencia, idUsuario, Convert.ToInt32(idEmpresa));
            
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // The indexer throws on a missing column name and Convert throws on DBNull,
                    // ending the loop. For example, a DBNull IdCategoriaPrecio gives 0, but a
                    // DBNull IdCliente raises InvalidCastException, which is logged, and the list
                    // keeps only the earlier rows. String columns read through ToString turn
                    // DBNull into an empty string.
                    listaPromocionesAplica.Add(new clPromocionesAplica
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdPromocionAplica = Convert.ToInt32(dr["IdPromocionAplica"]),
                        IdPromocion = Convert.ToInt32(dr["IdPromocion"]),
                        IdProducto = Convert.ToInt32(dr["IdProducto"]),
                        IdCategoria = Convert.ToInt32(dr["IdCategoria"]),
                        IdCliente = Convert.ToInt32(dr["IdCliente"]),
                        IdCategoriaCliente = Convert.ToInt32(dr["IdCategoriaCliente"]),
                        IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]),
                        FechaHoraAlta = Convert.ToDateTime(dr["FechaHoraAlta"]),
                        IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]),
                        FechaHoraCambio = Convert.ToDateTime(dr["FechaHoraCambio"]),
                        IdTipoPromocionAplica = Convert.ToInt32(dr["IdTipoPromocionAplica"]),
                        IdTipoPromocion = Convert.ToInt32(dr["IdTipoPromocion"]),
                        NombrePromocion = dr["NombrePromocion"].ToString(),
                        TipoPromocion = dr["TipoPromocion"].ToString(),
                        EstatusPromocion = dr["EstatusPromocion"].ToString(),
                        PeriodoPromocion = dr["PeriodoPromocion"].ToString(),
                        TipoDescuento = dr["TipoDescuento"].ToString(),
                        Cantidad1 = Convert.ToDecimal(dr["Cantidad1"]),
                        NumeroProducto = dr["NumeroProducto"].ToString(),
                        Producto = dr["Producto"].ToString(),
                        Categoria = dr["Categoria"].ToString(),
                        DescripcionCategoria = dr["DescripcionCategoria"].ToString(),
                        NumeroCliente = dr["NumeroCliente"].ToString(),
                        RazonSocialCliente = dr["RazonSocialCliente"].ToString(),
                        RFCCliente = dr["RFCCliente"].ToString(),
                        CategoriaCliente = dr["CategoriaCliente"].ToString(),
                        UsuarioAlta = dr["UsuarioAlta"].ToString(),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        Baja = Convert.ToBoolean(dr["Baja"]),
                        IdCategoriaPrecio = dr["IdCategoriaPrecio"] == System.DBNull.Value ? 0 : Convert.ToInt32(dr["IdCategoriaPrecio"]),
                        CategoriaPrecio = dr["CategoriaPrecio"].ToString(),
                        PorcDescuento = dr["PorcDescuento"] == System.DBNull.Value ? 0 : Convert.ToDecimal(dr["PorcDescuento"]),
                        TipoPromocionAplica = dr["TipoPromocionAplica"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Logged with this file's name and not rethrown; the caller receives whatever rows
                // were added before the failure.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPromocionesAplica.cs");
            }

            return listaPromocionesAplica;
        }
    }
}
