using System.Data;

namespace GeneradorLayoutDramelin.Datos
{
    /// <summary>
    /// Warehouse queries over the accounting tables.
    /// </summary>
    public static class Almacenes
    {
        /// <summary>
        /// Función que obtiene la lista de almacenes de la sucursal actual del Dramelin
        /// </summary>
        /// <returns>DataTable con la lista de almacenes, incluyendo la sucursal a la que pertenece</returns>
        public static DataTable ObtenerAlmacenes()
        {
            // No join condition links warehouses and branches: every warehouse with id above 0 is
            // paired with the single branch whose id is highest in MGW10000.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT Almacenes.CNOMBREA01 AS Almacen, Sucursales.CCIUDAD AS Ciudad, Sucursales.CNOMCALLE AS Calle, Sucursales.CNUMEROEXT AS NoExt, Sucursales.CNUMEROINT AS NoInt,
                                                            Sucursales.CCOLONIA AS Colonia, Sucursales.CMUNICIPIO AS Municipio, Sucursales.CCODIGOPOS AS CP, Sucursales.CTELEFONO1 AS Telefono1
                                                     FROM MGW10003 Almacenes, POS10063 Sucursales
                                                     WHERE Sucursales.CIDSUCURSA IN (SELECT TOP 1 CIDSUCURSA FROM MGW10000 ORDER BY CIDSUCURSA DESC)
                                                     AND Almacenes.CIDALMACEN > 0");
            return dt;
        }
    }
}
