/*
 * Tests three parts of the layout generator: tax associations stored by LNAsociarImpuestos and
 * read back, entity constructors that read DataRows shaped like the Datos queries (with DBNull or
 * missing columns), and Program.EscribirHoja writing ClosedXML sheets that are saved and reopened.
 * The entity tests build their own one-row tables through Fila, so they need no database. The
 * association test relies on the store LNAsociarImpuestos keeps between its calls: each Agregar
 * replaces the whole set that Obtener returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using GeneradorLayoutDramelin.Entidades;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using Xunit;
using EAsociacionImpuesto = IxdeRex.Entidades.EAsociacionImpuesto;

namespace GeneradorLayoutDramelin.Tests
{
    public class AsociarImpuestosTests
    {
        [Fact]
        public void Agregar_GuardaLasAsociacionesYObtenerLasLeeSustituyendoLasAnteriores()
        {
            // The middle entry has no values set; the test expects it back as "-", so empty names
            // survive the round trip.
            var primeras = new List<EAsociacionImpuesto>
            {
                new EAsociacionImpuesto { IdAsociacionImpuesto = 1, NombreExterno = "I.V.A.", NombreInterno = "IVA", Tipo = "Trasladado", Identificador = "Impuesto1", Desglosar = "Desglosar", AplicarEn = "No Afecta SubTotal" },
                new EAsociacionImpuesto(),
                new EAsociacionImpuesto { IdAsociacionImpuesto = 3, NombreExterno = "ISR RET", NombreInterno = "ISR", Tipo = "Retenido", Identificador = "Retencion1", Desglosar = "Peticion Cliente/Producto", AplicarEn = "Afecta SubTotal" }
            };

            Assert.True(LNAsociarImpuestos.Agregar(primeras).Exito);
            // Obtener is expected to return the entries in the order Agregar received them, which
            // the index 2 below relies on.
            List<EAsociacionImpuesto> leidas = LNAsociarImpuestos.Obtener();

            Assert.Equal(3, leidas.Count);
            Assert.Equal(new[] { "I.V.A.-IVA", "-", "ISR RET-ISR" }, leidas.Select(a => a.ToString()));
            EAsociacionImpuesto retencion = leidas[2];
            Assert.Equal(3, retencion.IdAsociacionImpuesto);
            Assert.Equal("Retenido", retencion.Tipo);
            Assert.Equal("Retencion1", retencion.Identificador);
            Assert.Equal("Peticion Cliente/Producto", retencion.Desglosar);
            Assert.Equal("Afecta SubTotal", retencion.AplicarEn);

            // A second Agregar with one entry must leave only that entry: after it, Obtener
            // returns ["I.V.A.-IVA"], not four entries.
            Assert.True(LNAsociarImpuestos.Agregar(new List<EAsociacionImpuesto> { primeras[0] }).Exito);
            Assert.Equal(new[] { "I.V.A.-IVA" }, LNAsociarImpuestos.Obtener().Select(a => a.ToString()));
        }
    }

    public class LecturaDataRowTests
    {
        /// <summary>
        /// Builds a detached one-row table whose columns have the given types; a null value is
        /// stored as DBNull.Value, which is how the rows of a LEFT JOIN with no match read.
        /// </summary>
        private static DataRow Fila(params (string Columna, Type Tipo, object Valor)[] columnas)
        {
            DataTable dt = new DataTable();
            foreach (var c in columnas)
                dt.Columns.Add(c.Columna, c.Tipo);
            DataRow dr = dt.NewRow();
            foreach (var c in columnas)
                dr[c.Columna] = c.Valor ?? DBNull.Value;
            dt.Rows.Add(dr);
            return dr;
        }

        [Fact]
        public void Cliente_SinDomicilioNiRfcTomaLosValoresPorDefecto()
        {
            // Shaped like Datos.Clientes: the address columns of the LEFT JOIN come as DBNull,
            // and DesglosarImpuestos and Moneda are missing.
            DataRow dr = Fila(
                ("NumeroCliente", typeof(string), "C001"),
                ("RazonSocial", typeof(string), "Abarrotes Lupita"),
                ("RFC", typeof(string), "   "),
                ("EstatusCliente", typeof(decimal), 1m),
                ("CategoriaPrecio", typeof(decimal), 3m),
                ("DESCUENTOMOVTO", typeof(decimal), 10m),
                ("ClaveUsoCFDI", typeof(string), null),
                ("Ciudad", typeof(string), null),
                ("Calle", typeof(string), null));

            ECliente cliente = new ECliente(dr);

            Assert.True(cliente.Exportable);
            Assert.Equal("C001", cliente.NumeroCliente);
            Assert.Equal("General", cliente.Zona);
            Assert.Equal("ACTIVO", cliente.EstatusCliente);
            // An RFC of only spaces counts as empty, so the fixed default is expected rather than
            // the blank text.
            Assert.Equal("XAXX010101000", cliente.RFC);
            Assert.Equal("S01", cliente.ClaveUsoCFDI);
            Assert.Equal("616", cliente.ClaveRegimenFiscal);
            // Ciudad and Calle are both DBNull, yet they get different defaults: "(NINGUNA)" for
            // the city, "" for the street.
            Assert.Equal("(NINGUNA)", cliente.Ciudad);
            Assert.Equal("", cliente.Calle);
            Assert.Equal("3", cliente.PrecioProducto);
            // Built from CategoriaPrecio and DESCUENTOMOVTO: 3 and 10 give "3-10", while
            // PrecioProducto takes the 3 alone.
            Assert.Equal("3-10", cliente.CategoriaPrecio);
            // These two columns are absent from the row, so the constructor must tolerate a
            // missing column and fall back to false and "".
            Assert.False(cliente.DesglosarImpuestos);
            Assert.Equal("", cliente.Moneda);
        }

        [Fact]
        public void Producto_ConUnidadesTomaLaBaseDondeNoHayUnidadDeCompra()
        {
            // Shaped like Datos.Productos: cClaveSAT is DBNull and CDESCRIP01 is missing.
            DataRow dr = Fila(
                ("CCODIGOP01", typeof(string), "P01   "),
                ("CNOMBREP01", typeof(string), "Refresco"),
                ("cClaveSAT", typeof(string), null),
                ("CPRECIO1", typeof(decimal), 12.5m),
                ("cimpuesto1", typeof(decimal), 16m),
                ("UsaUnidades", typeof(decimal), 1m),
                ("IdUnidadCompra", typeof(decimal), 0m),
                ("IdUnidadVenta", typeof(decimal), 4m),
                ("ClUnidadBase", typeof(string), "PZA"),
                ("ClUnidadSATBase", typeof(string), "H87"),
                ("CLUnidadCompra", typeof(string), "CAJA"),
                ("CLUnidadVenta", typeof(string), "PAQ"));

            EProducto producto = new EProducto(dr);

            // The padded code "P01   " is trimmed for NumeroProducto but kept as is in
            // CodigoProducto.
            Assert.Equal("P01", producto.NumeroProducto);
            Assert.Equal("P01   ", producto.CodigoProducto);
            Assert.Equal("Refresco", producto.Descripcion);
            // cClaveSAT is DBNull, so the fixed product key is expected.
            Assert.Equal("01010101", producto.ClaveProdServSAT);
            Assert.Equal(12.5m, producto.PrecioUnitario);
            Assert.Equal(1m, producto.CantidadFiscal);
            Assert.Equal("02", producto.ObjetoImp);
            Assert.True(producto.UsaUnidades);
            Assert.Equal("PZA", producto.ClaveUnidadBase);
            Assert.Equal("H87", producto.ClaveUnidadSAT);
            // IdUnidadCompra is 0, so the purchase unit falls back to the base unit "PZA" and the
            // "CAJA" column is ignored; IdUnidadVenta is 4, so the sale unit is read from
            // CLUnidadVenta.
            Assert.Equal("PZA", producto.ClaveUnidadCompra);
            Assert.Equal("PAQ", producto.ClaveUnidadVenta);
        }

        [Fact]
        public void MovimientoDeVenta_LimpiaLaUnidadVaciaYAgregaLaSerie()
        {
            // Shaped like Datos.Movimientos.ObtenerMovimientos: Observaciones is DBNull and
            // CantidadBase is missing.
            DataRow dr = Fila(
                ("IdDocumento", typeof(decimal), 10m),
                ("IdMovimiento", typeof(decimal), 101m),
                ("NumeroMovimiento", typeof(decimal), 1m),
                ("Almacen", typeof(string), "General"),
                ("CodigoProducto", typeof(string), "P01"),
                ("Cantidad", typeof(decimal), 2m),
                ("PrecioUnitario", typeof(decimal), 12.5m),
                ("PorcDescuento", typeof(decimal), 0m),
                ("Observaciones", typeof(string), null),
                ("ClaveUnidadBase", typeof(string), "PZA"),
                ("ClaveUnidad", typeof(string), "(N)  "),
                ("CTEXTOEX01", typeof(string), " A1 "));

            EMovimiento movimiento = new EMovimiento(dr);

            // The ids arrive as decimal columns and are expected as ints.
            Assert.Equal(10, movimiento.IdDocumento);
            Assert.Equal(101, movimiento.IdMovimiento);
            Assert.Equal(2m, movimiento.Cantidad);
            Assert.Equal("PZA", movimiento.ClaveUnidadBase);
            // The unit text "(N)  " stands for no unit and is expected as "".
            Assert.Equal("", movimiento.ClaveUnidad);
            Assert.Equal(0m, movimiento.CantidadBase);
            // Observaciones is DBNull, so the result comes only from CTEXTOEX01, trimmed from " A1
            // " and prefixed with "Serie: ".
            Assert.Equal("Serie: A1", movimiento.Observaciones);
        }
    }

    public class LibroLayoutTests
    {
        [Fact]
        public void EscribirHoja_EncabezaConLasDescripcionesYOmiteLosRenglonesNoExportables()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("ClaveUnidad");
            dt.Columns.Add("ClaveSat");
            dt.Columns.Add("Descripcion");
            dt.Rows.Add("PZA", "H87", "Pieza");
            // The second unit has DBNull in ClaveSat; the sheet is expected to show "XNA" there.
            dt.Rows.Add("XNA", DBNull.Value, "No disponible");
            List<IExportable> unidades = dt.Rows.Cast<DataRow>().Select(dr => (IExportable)new EUnidadesMedida(dr)).ToList();
            // A document with no values set; the sheet assertions expect it to give no data row,
            // only the header.
            List<IExportable> documentos = new List<IExportable> { new EDocumento() };
            // A random name in the temporary directory; the finally block deletes it even when an
            // assertion fails.
            string archivo = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xlsx");

            try
            {
                using (XLWorkbook libro = new XLWorkbook())
                {
                    Program.EscribirHoja(libro, "LayoutUnidadesMedida", unidades);
                    Program.EscribirHoja(libro, "LayoutDocumentos", documentos);
                    libro.SaveAs(archivo);
                }

                // Reopened from disk so the assertions check what was saved, not the workbook
                // still in memory.
                using (XLWorkbook libro = new XLWorkbook(archivo))
                {
                    // The sheets keep the order in which EscribirHoja was called.
                    Assert.Equal(new[] { "LayoutUnidadesMedida", "LayoutDocumentos" }, libro.Worksheets.Select(h => h.Name));

                    IXLWorksheet hoja = libro.Worksheet("LayoutUnidadesMedida");
                    // The header holds the column descriptions, such as Clave_Unidad, rather than
                    // the DataTable's column names, and the unit sheet has exactly six of them.
                    Assert.Equal(new[] { "Clave_Unidad", "Clave_Sat", "Descripcion", "Uso_Bascula", "Factor_Conversion", "Numero_Decimales" },
                        hoja.Row(1).CellsUsed().Select(c => c.GetString()));
                    // The last three columns have no source column in the table, so the expected
                    // "NO", "0" and "2" are the entity's defaults.
                    Assert.Equal(new[] { "PZA", "H87", "Pieza", "NO", "0", "2" }, hoja.Row(2).Cells(1, 6).Select(c => c.GetString()));
                    Assert.Equal(new[] { "XNA", "XNA", "No disponible" }, hoja.Row(3).Cells(1, 3).Select(c => c.GetString()));
                    // Both units are exportable, so rows 2 and 3 are filled and nothing follows
                    // them.
                    Assert.Equal(3, hoja.LastRowUsed().RowNumber());

                    hoja = libro.Worksheet("LayoutDocumentos");
                    Assert.Equal("IdDocumento_CONTPAQi", hoja.Cell(1, 1).GetString());
                    Assert.Equal("Valor_Tipo_Cambio", hoja.Row(1).LastCellUsed().GetString());
                    // The document sheet still gets its full 14-column header, from
                    // IdDocumento_CONTPAQi to Valor_Tipo_Cambio, although no document row is
                    // written.
                    Assert.Equal(14, hoja.Row(1).CellsUsed().Count());
                    Assert.Equal(1, hoja.LastRowUsed().RowNumber());
                }
            }
            finally
            {
                File.Delete(archivo);
            }
        }
    }
}
