/*
 * Lists stock by lot layer and by serial number in one table with identical columns, each row
 * keyed by product code and warehouse name.
 */
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class ProductosCapas
    {
        public static DataTable ObtenerProductosCapas()
        {
            // The first SELECT takes layers from MGW10025 with a positive CEXISTEN01, filling
            // NumeroSerie with '' and IdentificadorSerie with 0. The second takes serials from
            // MGW10032 with CESTADO = 1, reporting Existencia as 1 and IdentificadorCapa as 0. For
            // example, a layer holding 5 units gives one row with Existencia 5, while three
            // serials of one product give three rows of 1 each. UNION removes rows that are
            // identical in every column. The left joins leave the product code or warehouse name
            // null when there is no match.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT Productos.CCODIGOP01 AS NumeroProducto, '' AS NumeroSerie, ProductosCapas.CNUMEROL01 AS NumeroLote, ProductosCapas.CPEDIMENTO AS NumeroPedimento, ProductosCapas.CFECHAPE01 AS FechaHoraPedimento,
                                                            ProductosCapas.CFECHAFA01 AS FechaHoraFabricacion, ProductosCapas.CFECHACA01 AS FechaHoraCaducidad, ProductosCapas.CNUMADUANA AS NumeroAduana, ProductosCapas.CADUANA AS Aduana, ProductosCapas.cClaveSAT AS ClaveSAT,
                                                            ProductosCapas.CEXISTEN01 AS Existencia, Almacenes.CNOMBREA01 AS Almacen, ProductosCapas.CIDCAPA AS IdentificadorCapa, 0 AS IdentificadorSerie
                                                        FROM MGW10025 AS ProductosCapas
                                                      LEFT JOIN MGW10005 AS Productos ON Productos.CIDPRODU01 = ProductosCapas.CIDPRODU01
                                                      LEFT JOIN MGW10003 AS Almacenes ON Almacenes.CIDALMACEN = ProductosCapas.CIDALMACEN
                                                      WHERE ProductosCapas.CEXISTEN01 > 0
                                                    UNION
                                                    SELECT Productos.CCODIGOP01 AS NumeroProducto, NumerosSeries.CNUMEROS01 AS NumeroSerie, NumerosSeries.CNUMEROL01 AS NumeroLote, NumerosSeries.CPEDIMENTO AS NumeroPedimento, NumerosSeries.CFECHAPE01 AS FechaHoraPedimento,
                                                            NumerosSeries.CFECHAFA01 AS FechaHoraFabricacion, NumerosSeries.CFECHACA01 AS FechaHoraCaducidad, NumerosSeries.CNUMADUANA AS NumeroAduana, NumerosSeries.CADUANA AS Aduana, NumerosSeries.cClaveSAT AS ClaveSAT,
                                                            1 AS Existencia, Almacenes.CNOMBREA01 AS Almacen, 0 AS IdentificadorCapa, NumerosSeries.CIDSERIE AS IdentificadorSerie
                                                        FROM MGW10032 AS NumerosSeries
                                                      LEFT JOIN MGW10005 AS Productos ON Productos.CIDPRODU01 = NumerosSeries.CIDPRODU01
                                                      LEFT JOIN MGW10003 AS Almacenes ON Almacenes.CIDALMACEN = NumerosSeries.CIDALMACEN
                                                      WHERE NumerosSeries.CESTADO = 1");
            return dt;
        }
    }
}
