using System.Data;

namespace GeneradorLayoutDramelin.Datos
{
    /// <summary>
    /// Characteristic queries returning columns under the aliases the entity constructors expect.
    /// </summary>
    public static class Caracteristicas
    {
        /// <summary>
        /// Función que obtiene la lista de las características configuradas y sus valores respectivos
        /// </summary>
        /// <returns>DataTable con la lista de características, incluyendo el tipo de la característica</returns>
        public static DataTable ObtenerCaracteristicas()
        {
            // Only value rows with id above 0 are returned; each is joined to its parent
            // characteristic for the type name.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT ValoresCaracteristicas.CNEMOCAR01 AS ClaveCaracteristica, ValoresCaracteristicas.CVALORCA01 AS DescripcionCaracteristica, Caracteristicas.CNOMBREC01 AS TipoCaracteristica FROM MGW10022 AS ValoresCaracteristicas
                                                      INNER JOIN MGW10021 AS Caracteristicas ON Caracteristicas.CIDPADRE01 = ValoresCaracteristicas.CIDPADRE01
                                                      WHERE ValoresCaracteristicas.CIDVALOR01 > 0");
            return dt;
        }

        /// <summary>
        /// Función que obtiene la relación de los productos con las características
        /// </summary>
        /// <returns>DataTable con el producto, su clave de característica 1, su tipo de característica 1, su clave de característica 2, su tipo de característica 2, su clave de característica 3, su tipo de característica 3</returns>
        public static DataTable ObtenerProductosCaracteristicas()
        {
            // LEFT JOINs keep products whose second or third characteristic is unset, and only
            // products with at least one characteristic parent above 0 are returned.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT Producto.CCODIGOP01 AS NumeroProducto, TipoCaracteristica1.CNEMOCAR01 AS ClaveCaracteristica1, Caracteristica1.CNOMBREC01 AS TipoCaracteristica1,
                                                            TipoCaracteristica2.CNEMOCAR01 AS ClaveCaracteristica2, Caracteristica2.CNOMBREC01 AS TipoCaracteristica2,
                                                            TipoCaracteristica3.CNEMOCAR01 AS ClaveCaracteristica3, Caracteristica3.CNOMBREC01 AS TipoCaracteristica3
                                                      FROM MGW10005 AS Producto
                                                      LEFT JOIN MGW10022 AS TipoCaracteristica1 ON Producto.CIDPADRE01 = TipoCaracteristica1.CIDPADRE01
                                                      LEFT JOIN MGW10021 AS Caracteristica1 ON Caracteristica1.CIDPADRE01 = TipoCaracteristica1.CIDPADRE01
                                                      LEFT JOIN MGW10022 AS TipoCaracteristica2 ON Producto.CIDPADRE02 = TipoCaracteristica2.CIDPADRE01
                                                      LEFT JOIN MGW10021 AS Caracteristica2 ON Caracteristica2.CIDPADRE01 = TipoCaracteristica2.CIDPADRE01
                                                      LEFT JOIN MGW10022 AS TipoCaracteristica3 ON Producto.CIDPADRE03 = TipoCaracteristica3.CIDPADRE01
                                                      LEFT JOIN MGW10021 AS Caracteristica3 ON Caracteristica3.CIDPADRE01 = TipoCaracteristica3.CIDPADRE01
                                                      WHERE Producto.CIDPRODU01 > 0
                                                      AND (Producto.CIDPADRE01 > 0 OR Producto.CIDPADRE02 > 0 OR Producto.CIDPADRE03 > 0)");
            return dt;
        }
    }
}
