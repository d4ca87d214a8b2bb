/*
 * Reads the line items of sale documents in two shapes: plain movements with quantity, price,
 * discount and three tax slots, and the characteristic values of rows that point to another
 * movement. Both queries filter documents the way Documentos.ObtenerVentas does, minus the
 * facturado group. Placeholders are positional, and both queries pass three Parametro objects in
 * the order abierto, cancelado, pagado.
 */
using GeneradorLayoutDramelin.Datos;
using System;
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class Movimientos
    {
        /// <summary>
        /// The flags are OR'ed together as in ObtenerVentas. All false yields no rows, and pagado
        /// true keeps documents that are neither open nor cancelled.
        /// </summary>
        public static DataTable ObtenerMovimientos(bool abierto, bool pagado, bool cancelado)
        {
            // Only rows with CMOVTOOC01 = 0, CUNICANCEL = 0 and a non-negative CUNIDADE02 are
            // kept. Documento is a LEFT JOIN, but the WHERE tests on its columns drop any movement
            // without a matching document, so it filters like an inner join. MGW10026 is joined
            // twice to give the unit used on the line (ClaveUnidad) and the product's base unit
            // (ClaveUnidadBase), alongside CantidadBase. Ordering by document id keeps each
            // document's lines together.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT Movimiento.CIDDOCUM01 IdDocumento, Movimiento.CIDMOVIM01 IdMovimiento, Movimiento.CNUMEROM01 NumeroMovimiento, Almacen.CNOMBREA01 Almacen, Producto.CCODIGOP01 CodigoProducto,
                                                        Movimiento.CUNIDADE02 Cantidad, Movimiento.CPRECIOC01 PrecioUnitario, Movimiento.CDESCUEN01 PorcDescuento, Movimiento.CREFEREN01 Observaciones, 
                                                        UnidadesMedidaProd.CABREVIA01 ClaveUnidadBase, UnidadesMedida.CABREVIA01 ClaveUnidad, Movimiento.CUNIDADES CantidadBase, Producto.CESCUOTAI2, Producto.CESCUOTAI3,
                                                        Movimiento.CIMPUESTO1 ImpImpuesto1, Movimiento.CPORCENT01 PorcImpuesto1, Movimiento.CBASEIMP1 BaseImpuesto1, Movimiento.CIMPUESTO2 ImpImpuesto2, Movimiento.CPORCENT02 PorcImpuesto2, 
                                                        Movimiento.CBASEIMP2 BaseImpuesto2, Movimiento.CIMPUESTO3 ImpImpuesto3, Movimiento.CBASEIMP3 BaseImpuesto3, Movimiento.CPORCENT03 PorcImpuesto3, Movimiento.CTEXTOEX01   
                                                    FROM POS10010 AS Movimiento
                                                    LEFT JOIN MGW10003 AS Almacen ON Movimiento.CIDALMACEN = Almacen.CIDALMACEN
                                                    LEFT JOIN MGW10005 AS Producto ON Producto.CIDPRODU01 = Movimiento.CIDPRODU01
                                                    LEFT JOIN MGW10026 AS UnidadesMedida ON Movimiento.CIDUNIDAD = UnidadesMedida.CIDUNIDAD
                                                    LEFT JOIN MGW10026 AS UnidadesMedidaProd ON Producto.CIDUNIDA01 = UnidadesMedidaProd.CIDUNIDAD
                                                    LEFT JOIN POS10008 AS Documento ON Movimiento.CIDDOCUM01 = Documento.CIDDOCUM01
                                                    WHERE Movimiento.CMOVTOOC01 = 0 
                                                        AND Movimiento.CUNICANCEL = 0
                                                        AND Movimiento.CUNIDADE02 >= 0
                                                        AND Documento.CIDCLIEN01 <> 0
                                                        AND Documento.CIDDOCUM02 = 35
                                                        AND ((? = 1 AND Documento.CABIERTO = 1) OR (? = 1 AND Documento.CCANCELADO = 1) OR (? = 1 AND Documento.CABIERTO = 0 AND Documento.CCANCELADO = 0))
                                                    ORDER BY Movimiento.CIDDOCUM01",
                                                    new OleDb.Parametro("Abierto", OleDbType.Boolean, abierto),
                                                    new OleDb.Parametro("Cancelado", OleDbType.Boolean, cancelado),
                                                    new OleDb.Parametro("Pagado", OleDbType.Boolean, pagado)
                                                    );
            return dt;
        }

        /// <summary>
        /// Uses the same flag rules as ObtenerMovimientos, applied to the document of the movement
        /// each row points to.
        /// </summary>
        public static DataTable ObtenerMovimientosCaracteristicas(bool abierto, bool pagado, bool cancelado)
        {
            // Rows with CMOVTOOC01 = 1 are joined to the movement named by their CIDMOVTO01.
            // IdDocumento and IdMovimiento come from that referenced movement, while CantidadBase
            // is the pointing row's own quantity. The cancellation, quantity and document filters
            // all apply to the referenced movement. Each of the product detail's three
            // characteristic slots resolves to a key and a description through its own alias of
            // MGW10022, and an unmatched slot gives nulls. Rows come ordered by their own movement
            // id.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT MovimientoOwner.CIDDOCUM01 IdDocumento, MovimientoOwner.CIDMOVIM01 IdMovimiento, Almacen.CNOMBREA01 Almacen, Movimiento.CUNIDADES CantidadBase, ValoresCaracteristicas1.CNEMOCAR01 ClaveCaracteristica1, 
                                                        ValoresCaracteristicas1.CVALORCA01 DescripcionCaracteristica1, ValoresCaracteristicas2.CNEMOCAR01 ClaveCaracteristica2, ValoresCaracteristicas2.CVALORCA01 DescripcionCaracteristica2, 
                                                        ValoresCaracteristicas3.CNEMOCAR01 ClaveCaracteristica3, ValoresCaracteristicas3.CVALORCA01 DescripcionCaracteristica3
                                                    FROM POS10010 AS Movimiento
                                                    LEFT JOIN MGW10003 AS Almacen ON Movimiento.CIDALMACEN = Almacen.CIDALMACEN
                                                    LEFT JOIN MGW10004 AS ProductoDetalle ON ProductoDetalle.CIDPRODU01 = Movimiento.CIDPRODU01
                                                    LEFT JOIN MGW10022 AS ValoresCaracteristicas1 ON ProductoDetalle.CIDVALOR01 = ValoresCaracteristicas1.CIDVALOR01
                                                    LEFT JOIN MGW10022 AS ValoresCaracteristicas2 ON ProductoDetalle.CIDVALOR02 = ValoresCaracteristicas2.CIDVALOR01
                                                    LEFT JOIN MGW10022 AS ValoresCaracteristicas3 ON ProductoDetalle.CIDVALOR03 = ValoresCaracteristicas3.CIDVALOR01
                                                    LEFT JOIN POS10010 AS MovimientoOwner ON MovimientoOwner.CIDMOVIM01 = Movimiento.CIDMOVTO01
                                                    LEFT JOIN POS10008 AS Documento ON MovimientoOwner.CIDDOCUM01 = Documento.CIDDOCUM01
                                                    WHERE Movimiento.CMOVTOOC01 = 1 
                                                        AND MovimientoOwner.CUNICANCEL = 0
                                                        AND MovimientoOwner.CUNIDADE02 >= 0
                                                        AND Documento.CIDCLIEN01 <> 0
                                                        AND Documento.CIDDOCUM02 = 35
                                                        AND ((? = 1 AND Documento.CABIERTO = 1) OR (? = 1 AND Documento.CCANCELADO = 1) OR (? = 1 AND Documento.CABIERTO = 0 AND Documento.CCANCELADO = 0))
                                                    ORDER BY Movimiento.CIDMOVIM01",
                                                    new OleDb.Parametro("Abierto", OleDbType.Boolean, abierto),
                                                    new OleDb.Parametro("Cancelado", OleDbType.Boolean, cancelado),
                                                    new OleDb.Parametro("Pagado", OleDbType.Boolean, pagado)
                                                    );
            return dt;
        }
    }
}
