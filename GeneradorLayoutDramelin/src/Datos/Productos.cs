/*
 * Loads product rows with prices one to ten, tax and retention fields, and the unit abbreviations
 * and SAT keys for the base, sale, purchase and XML units, plus the first category value. Columns
 * without an alias keep their source names, so readers of the table use the raw field names.
 */
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class Productos
    {
        public static DataTable ObtenerProductos()
        {
            // The INNER JOIN on MGW10020 drops any product whose CIDVALOR01 has no matching value,
            // while the four unit joins are LEFT JOINs that leave missing units null. MGW10026 is
            // aliased four times so that each unit id resolves on its own. CIMPUESTO1 and
            // CIMPUESTO2 are read both under their own names and under the porcentaje aliases. The
            // WHERE keeps only ids above zero and types 1 and 3.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT Productos.CCODIGOP01, Productos.CNOMBREP01, Productos.CDESCRIP01, Productos.CCODALTERN, Productos.CCODIGOP01, Productos.cClaveSAT, Productos.CCOSTOES01, Productos.CPRECIO1,
                                                             Productos.CPRECIO2, Productos.CPRECIO3, Productos.CPRECIO4, Productos.CPRECIO5, Productos.CPRECIO6, Productos.CPRECIO7, Productos.CPRECIO8, Productos.CPRECIO9, Productos.CPRECIO10,       
                                                             Productos.cCantida01, Productos.CDESGLOSAI, Productos.cimpuesto1, Productos.cimpuesto2, Productos.cimpuesto3, Productos.cretenci01, Productos.cretenci02, Productos.CESEXENTO,
                                                             Productos.CIMPUESTO1 AS porcentajeimpuestos, Productos.CIMPUESTO2 AS porcentajeimpuestosespeciales, Productos.CIMPUESTO3, Productos.CRETENCI01, Productos.CRETENCI02, Productos.CESCUOTAI2,
                                                             Productos.CESCUOTAI3, Productos.CIDUNIXML AS IdUnidadXML, UnidadXML.CABREVIA01 AS ClUnidadXML, UnidadXML.cCLAVEINT AS ClUnidadSATXML, UnidadBase.CABREVIA01 AS ClUnidadBase, 
                                                             UnidadBase.cCLAVEINT AS ClUnidadSATBase, Productos.CIDUNICOM AS IdUnidadCompra, UnidadCompra.CABREVIA01 AS CLUnidadCompra, Productos.CIDUNIVEN AS IdUnidadVenta, UnidadVenta.CABREVIA01 AS CLUnidadVenta, Productos.CBANUNID01 AS UsaUnidades,
                                                             Productos.CCONTROL01 AS ControlExistencias, cat1.CVALORCL01 AS categoriaproducto FROM MGW10005 AS Productos
                                                      INNER JOIN MGW10020 AS cat1 ON cat1.CIDVALOR01 = Productos.CIDVALOR01
                                                      LEFT JOIN MGW10026 AS UnidadBase ON Productos.CIDUNIDA01 = UnidadBase.CIDUNIDAD
                                                      LEFT JOIN MGW10026 AS UnidadVenta ON Productos.CIDUNIVEN = UnidadVenta.CIDUNIDAD
                                                      LEFT JOIN MGW10026 AS UnidadCompra ON Productos.CIDUNICOM = UnidadCompra.CIDUNIDAD
                                                      LEFT JOIN MGW10026 AS UnidadXML ON Productos.CIDUNIXML = UnidadXML.CIDUNIDAD
                                                      WHERE Productos.CIDPRODU01 > 0 AND Productos.CTIPOPRO01 IN (1, 3)");
            return dt;
        }
    }
}
