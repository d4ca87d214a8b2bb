/*
 * Builds small company tables through the inherited Tabla helper, which takes a table name, its
 * comma-separated columns and rows of values. It then runs the export readers for products, sales
 * and warehouses and checks the layouts they return, including the joins to categories, units,
 * registers, clients, currencies and agents. A row may give fewer values than its table has
 * columns. Expected text keeps trailing blanks where values in a column differ in length. The last
 * test defines no table and expects an empty list plus the missing table's name in the error log.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using Xunit;

namespace GeneradorLayoutDramelin.Tests
{
    /// <summary>
    /// The layouts read from a company folder of .dbf tables, through the part's own LN and Datos
    /// classes and their queries.
    /// </summary>
    public class TablasEmpresaTests : EmpresaDbf
    {
        [Fact]
        public void Productos_DeTipo1Y3ConSuCategoriaYSusUnidades()
        {
            // Only products of type 1 and 3 are expected back, so the service S01 of type 2 must
            // be left out. Each row fills only the leading columns, up to CCODALTERN.
            Tabla("MGW10005", "CIDPRODU01,CTIPOPRO01,CCODIGOP01,CNOMBREP01,CDESCRIP01,cClaveSAT,CIDVALOR01,CBANUNID01,CIDUNIDA01,CIDUNIVEN,CIDUNICOM,CPRECIO1,cimpuesto1,"
                + "CCODALTERN,CIDUNIXML,CCOSTOES01,CPRECIO2,CPRECIO3,CPRECIO4,CPRECIO5,CPRECIO6,CPRECIO7,CPRECIO8,CPRECIO9,CPRECIO10,cCantida01,CDESGLOSAI,cimpuesto2,cimpuesto3,"
                + "cretenci01,cretenci02,CESEXENTO,CESCUOTAI2,CESCUOTAI3,CCONTROL01",
                new object[] { 1, 1, "P01", "Refresco", "Cola 600 ml", "50202301", 1, 1, 1, 2, 0, 12.5m, 16, "" },
                new object[] { 2, 2, "S01", "Flete", "", "", 1, 0, 0, 0, 0, 100, 16, "" },
                new object[] { 3, 3, "P03", "Despensa", "", "", 2, 0, 0, 0, 0, 80, 0, "" });
            // Category 1 and units 1 and 2 are the ids that the first product's CIDVALOR01,
            // CIDUNIDA01 and CIDUNIVEN point to.
            Tabla("MGW10020", "CIDVALOR01,CVALORCL01", new object[] { 1, "Bebidas" }, new object[] { 2, "Abarrotes" });
            Tabla("MGW10026", "CIDUNIDAD,CABREVIA01,cCLAVEINT", new object[] { 1, "PZA", "H87" }, new object[] { 2, "CAJA", "XBX" });

            List<EProducto> productos = LNProductos.ObtenerParaExportacion().Cast<EProducto>().OrderBy(p => p.NumeroProducto).ToList();

            Assert.Equal(new[] { "P01", "P03" }, productos.Select(p => p.NumeroProducto));
            EProducto refresco = productos[0];
            // Padded to nine characters, the width of "Abarrotes".
            Assert.Equal("Bebidas  ", refresco.Categoria);
            Assert.Equal("Cola 600 ml", refresco.Descripcion);
            Assert.Equal("50202301", refresco.ClaveProdServSAT);
            Assert.Equal(12.5m, refresco.PrecioUnitario);
            // ObjetoImp is "02" for the product with a tax rate of 16 and "01" for the one with 0.
            Assert.Equal("02", refresco.ObjetoImp);
            Assert.True(refresco.UsaUnidades);
            Assert.Equal("PZA ", refresco.ClaveUnidadBase);
            Assert.Equal("H87", refresco.ClaveUnidadSAT);
            Assert.Equal("CAJA", refresco.ClaveUnidadVenta);
            // The purchase unit id 0 yields the base unit's key here, where units are used.
            Assert.Equal("PZA ", refresco.ClaveUnidadCompra);
            EProducto despensa = productos[1];
            Assert.Equal("Abarrotes", despensa.Categoria);
            // With an empty description the name is used, and an empty SAT key becomes 01010101.
            Assert.Equal("Despensa", despensa.Descripcion);
            Assert.Equal("01010101", despensa.ClaveProdServSAT);
            Assert.Equal("01", despensa.ObjetoImp);
            Assert.False(despensa.UsaUnidades);
            // Without units the base unit key is XNA and the sale unit key is empty.
            Assert.Equal("XNA", despensa.ClaveUnidadBase);
            Assert.Equal("", despensa.ClaveUnidadVenta);
        }

        [Fact]
        public void Ventas_PorLosIndicadoresDeEstadoYConModalidadDePago()
        {
            // CABIERTO, CCANCELADO and CFACTURADA set each sale's state: 1 is open, 2 cancelled, 3
            // invoiced and 4 none of them. Sale 5 has document type 34 instead of 35 and sale 6
            // has client id 0, and neither is in the open result below.
            Tabla("POS10008", "CIDDOCUM01,CIDDOCUM02,CIDCLIEN01,CABIERTO,CCANCELADO,CFACTURADA,CFOLIO,CSERIEDO01,CIDCAJA,CIDMONEDA,CIDAGENTE,CTIPOCAM01,CTEXTOEX01,CTEXTOEX02,CREFEREN01,CDESCUEN04",
                new object[] { 1, 35, 1, 1, 0, 0, 101, "A", 1, 1, 1, 1, "", "", "" },
                new object[] { 2, 35, 1, 0, 1, 0, 102, "A", 1, 1, 1, 1, "", "", "" },
                new object[] { 3, 35, 1, 0, 0, 1, 103, "A", 1, 1, 1, 1, "Entrega ", "mañana", "" },
                new object[] { 4, 35, 1, 0, 0, 0, 104, "A", 1, 1, 1, 1, "", "", "" },
                new object[] { 5, 34, 1, 1, 0, 0, 105, "A", 1, 1, 1, 1, "", "", "" },
                new object[] { 6, 35, 0, 1, 0, 0, 106, "A", 1, 1, 1, 1, "", "", "" });
            // Charges of type 6 (twice for sale 3) make a sale a credit one.
            Tabla("POS10009", "CIDDOCUM01,CTIPO", new object[] { 3, 6 }, new object[] { 3, 6 }, new object[] { 4, 5 });
            Tabla("POS10041", "CIDCAJA,CIDALMACEN,CNOMBREC01", new object[] { 1, 1, "Caja 1" });
            Tabla("MGW10003", "CIDALMACEN,CNOMBREA01", new object[] { 1, "General" });
            Tabla("MGW10002", "CIDCLIEN01,CCODIGOC01", new object[] { 1, "C001" });
            Tabla("MGW10034", "CIDMONEDA,CCLAVESAT", new object[] { 1, "MXN" });
            Tabla("MGW10001", "CIDAGENTE,CNOMBREA01", new object[] { 1, "Ana" });

            // Local helper that passes the four flags in the order abierto, pagado, cancelado,
            // facturado and sorts the result by document id.
            List<EDocumento> Ventas(bool abierto, bool pagado, bool cancelado, bool facturado) =>
                LNDocumentos.Ventas.ObtenerParaExportacion(abierto, pagado, cancelado, facturado).Cast<EDocumento>().OrderBy(d => d.IdDocumento).ToList();

            Assert.Equal(new[] { "1 ABIERTO" }, Ventas(true, false, false, false).Select(d => d.IdDocumento + " " + d.Estatus));
            Assert.Equal(new[] { "2 CANCELADO" }, Ventas(false, false, true, false).Select(d => d.IdDocumento + " " + d.Estatus));
            Assert.Equal(new[] { 1, 4 }, Ventas(false, false, false, true).Select(d => d.IdDocumento));
            List<EDocumento> pagadas = Ventas(false, true, false, false);
            // Sale 3 is invoiced and has type 6 charges, so it is CREDITO. Sale 4 has only a type
            // 5 charge and no state flag, so it is PAGADO and CONTADO.
            Assert.Equal(new[] { "3 FACTURADO CREDITO", "4 PAGADO CONTADO" }, pagadas.Select(d => d.IdDocumento + " " + d.Estatus + " " + d.ModalidadPago));
            EDocumento venta = pagadas[0];
            Assert.Equal(103, venta.Folio);
            Assert.Equal("C001", venta.CodigoCliente);
            // The register comes from CIDCAJA, and the warehouse from that register's CIDALMACEN
            // rather than from the sale.
            Assert.Equal("Caja 1", venta.Caja);
            Assert.Equal("General", venta.Almacen);
            Assert.Equal("Ana", venta.Vendedor);
            Assert.Equal("MXN", venta.Moneda);
            // The two extra texts are joined without the trailing blank of "Entrega ".
            Assert.Equal("Entregamañana", venta.Observaciones);
            // With every flag off, one document still comes back, marked not exportable.
            Assert.False(Assert.Single(Ventas(false, false, false, false)).Exportable);
        }

        [Fact]
        public void Almacenes_ConLaSucursalDeIdMayor()
        {
            // Warehouse 0 is expected to be left out of the export.
            Tabla("MGW10003", "CIDALMACEN,CNOMBREA01", new object[] { 0, "Ninguno" }, new object[] { 1, "General" }, new object[] { 2, "Bodega" });
            Tabla("POS10063", "CIDSUCURSA,CCIUDAD,CNOMCALLE,CNUMEROEXT,CNUMEROINT,CCOLONIA,CMUNICIPIO,CCODIGOPOS,CTELEFONO1",
                new object[] { 1, "Monterrey", "Hidalgo", "10", "", "Centro", "Monterrey", "64000", "8181818181" },
                new object[] { 2, "Saltillo", "Victoria", "200", "B", "Centro", "Saltillo", "25000", "8444444444" });
            // Two branches are listed, and every warehouse takes the address of branch 2, the
            // higher id.
            Tabla("MGW10000", "CIDSUCURSA", new object[] { 1 }, new object[] { 2 });

            List<EAlmacen> almacenes = LNAlmacenes.ObtenerParaExportacion().Cast<EAlmacen>().OrderBy(a => a.Almacen).ToList();

            // Sorted by name. "Bodega " is padded to the seven characters of "General".
            Assert.Equal(new[] { "Bodega ", "General" }, almacenes.Select(a => a.Almacen));
            // Ciudad keeps its padding to the width of "Monterrey".
            Assert.All(almacenes, a => Assert.Equal("Saltillo |Victoria|200|B|25000", string.Join("|", a.Ciudad, a.Calle, a.NoExt, a.NoInt, a.CP)));
        }

        [Fact]
        public void TablaFaltante_DaUnaListaVaciaYUnaLineaEnLaBitacora()
        {
            string bitacora = Path.Combine(Utilerias.ObtenerDirectoriBitacoras(), "BitacoraError.txt");
            // Only text appended after the current length is checked, so earlier entries do not
            // count. A missing log counts as length 0.
            int antes = File.Exists(bitacora) ? File.ReadAllText(bitacora).Length : 0;

            // No table is defined, so MGW10005 is missing.
            List<IExportable> productos = LNProductos.ObtenerParaExportacion();

            Assert.Empty(productos);
            Assert.Contains("MGW10005", File.ReadAllText(bitacora).Substring(antes));
        }
    }
}
