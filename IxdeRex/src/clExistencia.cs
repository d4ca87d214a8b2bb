/*
 * Reads stock levels of a product into clExistencia objects, either for one warehouse or across
 * warehouses, from two Productos queries. Both methods map the same nine columns the same way. Ids
 * are converted without a null check, text columns turn nulls into empty strings, and a null
 * Existencia becomes 0. Loading the table happens outside the try, so a load failure reaches the
 * caller, while a mapping error is logged and the rows already mapped are returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace IxdeRex
{
    public class clExistencia
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdAlmacen { get; set; }
        public string Almacen { get; set; }
        public int IdProducto { get; set; }
        public string Descripcion { get; set; }
        public int IdCategoria { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public string Categoria { get; set; }
        /// <summary>
        /// Stock quantity as a decimal, so fractional amounts are kept; a database null gives 0.
        /// </summary>
        public decimal Existencia { get; set; }

        public clExistencia()
        {
        }

        /// <summary>
        /// Builds an object that reports only a result code and message, with each id and the
        /// quantity at 0 and each text empty.
        /// </summary>
        public clExistencia(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdAlmacen = 0;
            this.Almacen = "";
            this.IdProducto = 0;
            this.Descripcion = "";
            this.IdCategoria = 0;
            this.NumeroProducto = "";
            this.Producto = "";
            this.Categoria = "";
            this.Existencia = 0;
        }

        /// <summary>
        /// Returns the stock rows the table holds for the given product and warehouse, or an empty
        /// list when there are none.
        /// </summary>
        public List<clExistencia> ObtenerExistenciasProductoPorAlmacen(int idLicencia, int idUsuario, int IdProducto, int IdAlmacen)
        {
            List<clExistencia> Lista = new List<clExistencia>();
            DataTable Tabla = Productos.ObtenerExistenciasProductoPorAlmacen(idLicencia, idUsuario, IdAlmacen, IdProducto);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    // IdAlmacen, IdProducto and IdCategoria have no DBNull check, so a null in any
                    // of them throws InvalidCastException. The catch logs it and returns the
                    // earlier rows.
                    Lista.Add(new clExistencia()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdAlmacen = Convert.ToInt32(Fila["IdAlmacen"]),
                        Almacen = Fila["Almacen"].ToString(),
                        IdProducto = Convert.ToInt32(Fila["IdProducto"]),
                        Descripcion = Fila["Descripcion"].ToString(),
                        IdCategoria = Convert.ToInt32(Fila["IdCategoria"]),
                        NumeroProducto = Fila["NumeroProducto"].ToString(),
                        Producto = Fila["Producto"].ToString(),
                        Categoria = Fila["Categoria"].ToString(),
                        Existencia = Fila["Existencia"] == DBNull.Value ? 0 : Convert.ToDecimal(Fila["Existencia"])
                    });
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clExistencia.cs");
            }
            return Lista;
        }

        /// <summary>
        /// Uses the same mapping as ObtenerExistenciasProductoPorAlmacen, but the table comes from
        /// ObtenerExistenciasProductoEnAlmacenes and is filtered only by product. One object is
        /// returned per row, so three rows give three objects.
        /// </summary>
        public List<clExistencia> ObtenerExistenciasProductoEnAlmacenes(int idLicencia, int idUsuario, int IdProducto)
        {
            List<clExistencia> Lista = new List<clExistencia>();
            DataTable Tabla = Productos.ObtenerExistenciasProductoEnAlmacenes(idLicencia, idUsuario, IdProducto);
            try
            {
                foreach (DataRow Fila in Tabla.Rows)
                {
                    Lista.Add(new clExistencia()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",

                        IdAlmacen = Convert.ToInt32(Fila["IdAlmacen"]),
                        Almacen = Fila["Almacen"].ToString(),
                        IdProducto = Convert.ToInt32(Fila["IdProducto"]),
                        Descripcion = Fila["Descripcion"].ToString(),
                        IdCategoria = Convert.ToInt32(Fila["IdCategoria"]),
                        NumeroProducto = Fila["NumeroProducto"].ToString(),
                        Producto = Fila["Producto"].ToString(),
                        Categoria = Fila["Categoria"].ToString(),
                        Existencia = Fila["Existencia"] == DBNull.Value ? 0 : Convert.ToDecimal(Fila["Existencia"])
                    });
                }
            }
            catch (Exception ex)
            {
                // Logged under the same file name as the other method, so the file name alone does
                // not show which of the two failed. The ex.ToString text includes the stack trace,
                // which does.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clExistencia.cs");
            }
            return Lista;
        }
    }
}
