/*
 * Fetches sale documents filtered by status flags, with warehouse, client code, currency, cashbox,
 * agent and a derived payment mode. The results come back as a DataTable from the shared helper,
 * which logs failures and returns an empty table.
 */
using GeneradorLayoutDramelin.Datos;
using System;
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class Documentos
    {
        /// <summary>
        /// Each flag switches on one status group and the groups are OR'ed together. All flags
        /// false returns no rows, and several true flags return the union of their groups. For
        /// example, abierto true with the rest false keeps only documents with CABIERTO = 1.
        /// </summary>
        public static DataTable ObtenerVentas(bool abierto, bool pagado, bool cancelado, bool facturado)
        {
            // OLE DB binds ? placeholders by position, not by name, so the Parametro list must
            // stay in the order abierto, cancelado, pagado, facturado to match the four
            // conditions, even though the method signature lists them in another order.
            // ModalidadPago is CREDITO when the document has at least one POS10009 row with CTIPO
            // = 6, and CONTADO otherwise; DISTINCT keeps that join from repeating a document.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT Documento.CIDDOCUM01 IdDocumento, Almacen.CNOMBREA01 Almacen, Cliente.CCODIGOC01 CodigoCliente, Documento.CCANCELADO Cancelado, Documento.CABIERTO Abierto, Documento.CFACTURADA Facturado, Documento.CREFEREN01 Referencia, 
                                                        Moneda.CCLAVESAT Moneda, Documento.CTIPOCAM01 ValorTipoCambio, Documento.CSERIEDO01 Serie, Documento.CFOLIO Folio, Caja.CNOMBREC01 Caja, Vendedor.CNOMBREA01 Vendedor, 
                                                        Documento.CDESCUEN04 DescuentoGlobal, Documento.CTEXTOEX01, Documento.CTEXTOEX02, IIF(ISNULL(CargosAbonos.CIDDOCUM01), 'CONTADO', 'CREDITO') AS ModalidadPago
                                                    FROM POS10008 AS Documento
                                                        LEFT JOIN POS10041 AS Caja ON Caja.CIDCAJA = Documento.CIDCAJA
                                                        LEFT JOIN MGW10003 AS Almacen ON Caja.CIDALMACEN = Almacen.CIDALMACEN
                                                        LEFT JOIN MGW10002 AS Cliente ON Cliente.CIDCLIEN01 = Documento.CIDCLIEN01
                                                        LEFT JOIN MGW10034 AS Moneda ON Moneda.CIDMONEDA = Documento.CIDMONEDA
                                                        LEFT JOIN MGW10001 AS Vendedor ON Vendedor.CIDAGENTE = Documento.CIDAGENTE
                                                        LEFT JOIN (SELECT DISTINCT CIDDOCUM01 FROM POS10009 WHERE  CTIPO = 6)CargosAbonos on CargosAbonos.CIDDOCUM01 = Documento.CIDDOCUM01
                                                    WHERE Documento.CIDCLIEN01 <> 0
                                                        AND Documento.CIDDOCUM02 = 35
                                                        AND ((? = 1 AND Documento.CABIERTO = 1) OR (? = 1 AND Documento.CCANCELADO = 1) OR (? = 1 AND Documento.CABIERTO = 0 AND Documento.CCANCELADO = 0) OR (? = 1 AND Documento.CFACTURADA = 0 AND Documento.CCANCELADO = 0))",
                                                        new OleDb.Parametro("Abierto", OleDbType.Boolean, abierto),
                                                        new OleDb.Parametro("Cancelado", OleDbType.Boolean, cancelado),
                                                        new OleDb.Parametro("Pagado", OleDbType.Boolean, pagado),
                                                        new OleDb.Parametro("Facturado", OleDbType.Boolean, facturado)
                                                        );
            return dt;
        }
    }
}
