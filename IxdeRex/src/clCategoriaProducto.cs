/*
 * Turns product category rows into clCategoriaProducto objects carrying IdCategoria, Categoria,
 * Descripcion and IdTipoCategoriaProducto, plus a response code and message.
 * ObtenerCategoriasProducto reads the table from Categorias.ObtenerCategorias and adds one new
 * object per row, stamped with 0 and "Éxito!", without touching the instance it is called on.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clCategoriaProducto
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdCategoria { get; set; }
        public string Categoria { get; set; }
        public string Descripcion { get; set; }
        public int IdTipoCategoriaProducto { get; set; }

        public clCategoriaProducto()
        {
        }

        /// <summary>
        /// Status-only constructor: keeps the given code and message and zeroes or empties the four
        /// data fields.
        /// </summary>
        public clCategoriaProducto(int pIdRespuesta, string pMensajeRespuesta)
        {
            this.IdRespuesta = pIdRespuesta;
            this.MensajeRespuesta = pMensajeRespuesta;
            this.IdCategoria = 0;
            this.Categoria = "";
            this.Descripcion = "";
            this.IdTipoCategoriaProducto = 0;
        }
        /// <summary>
        /// Función que devuelve la lista de categorias de los producto
        /// </summary>
        /// <param name="idLicencia">IdLicencia del usuario</param>
        /// <param name="idUsuario">IdUsuario que esta realizando la búsqueda</param>
        /// <returns>Lista de CategoriaProducto</returns>
        public List<clCategoriaProducto> ObtenerCategoriasProducto(int idLicencia, int idUsuario)
        {
            List<clCategoriaProducto> listaCategoriasProducto = new List<clCategoriaProducto>();
            // Obtained outside the try, so an exception from this call reaches the caller rather
            // than Sql.RegistrarError.
            DataTable dtbCategoriasProducto = Categorias.ObtenerCategorias(idLicencia, idUsuario);
            try
            {
                foreach (DataRow drwCategoriaProducto in dtbCategoriasProducto.Rows)
                {
                    // Both ids go through ToString and Convert.ToInt32, so a null column (text "")
                    // throws FormatException; the two text columns accept nulls as empty strings.
                    listaCategoriasProducto.Add(
                        new clCategoriaProducto()
                        {
                            IdRespuesta = 0,
                            MensajeRespuesta = "Éxito!",
                            IdCategoria = Convert.ToInt32(drwCategoriaProducto["IdCategoria"].ToString()),
                            Categoria = drwCategoriaProducto["Categoria"].ToString(),
                            Descripcion = drwCategoriaProducto["Descripcion"].ToString(),
                            IdTipoCategoriaProducto = Convert.ToInt32(drwCategoriaProducto["IdTipoCategoriaProducto"].ToString())
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                // An error stops the loop; rows converted so far are kept and returned, and the
                // exception is handed to Sql.RegistrarError tagged with this file's name.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clCategoriaProducto.cs");
            }

            return listaCategoriasProducto;
        }
    }
}
