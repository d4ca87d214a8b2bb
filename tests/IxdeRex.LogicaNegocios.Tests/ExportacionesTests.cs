/*
 * Checks LlenarHoja, a non-public instance method reached through reflection. It should write one
 * row per exportable item from the second row down and one column per property, and update the
 * progress counters. The static constructor points the Redis cache at the local server before any
 * test runs, since progress is stored there.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using ClosedXML.Excel;
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using IxdeRex.LogicaNegocios.REDIS;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    /// <summary>
    /// LlenarHoja reports its progress to Redis after every row: needs the local redis-server.
    /// </summary>
    public class ExportacionesTests
    {
        static ExportacionesTests() { RedisCache.CadenaConexion = "127.0.0.1:6379"; }

        [Fact]
        public void LlenarHoja_UnaColumnaPorPropiedadYUnRenglonPorElemento()
        {
            var tabla = new DataTable();
            tabla.Columns.Add("ClaveUnidad"); tabla.Columns.Add("ClaveSAT"); tabla.Columns.Add("Descripcion");
            tabla.Columns.Add("UsaBascula", typeof(bool)); tabla.Columns.Add("FactorConversion"); tabla.Columns.Add("NumeroDecimales");
            // The first row's unit key has leading zeros and its boolean is true, so both
            // conversions are exercised.
            tabla.Rows.Add("007", "KGM", "Kilogramo", true, "1", "3");
            tabla.Rows.Add("PZA", "H87", "Pieza", false, "1", "0");
            var filas = new List<IExportable> { new EUnidadMedidaExportar(tabla.Rows[0]), new EUnidadMedidaExportar(tabla.Rows[1]) };
            var progreso = new Progreso("ExportarUnidadesMedida") { TotalRegistros = 2 };

            using (var libro = new XLWorkbook())
            {
                IXLWorksheet hoja = libro.AddWorksheet("LayoutUnidadesMedida");
                // A header in row 1 must survive, because data starts at row 2.
                hoja.Cell(1, 1).Value = "Encabezado";
                typeof(Exportaciones.Excel.Exportaciones).GetMethod("LlenarHoja", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(new Exportaciones.Excel.Exportaciones(), new object[] {
                        new EToken { IdLicencia = 1, IdUsuario = 1 }, new ESesion { IdEmpresa = 1 }, hoja, filas, progreso });

                Assert.Equal("Encabezado", hoja.Cell(1, 1).GetString());
                // Text keeps its leading zeros: the row writes it quoted.
                Assert.Equal(new[] { "007", "KGM", "Kilogramo", "SI", "1", "3" }, Fila(hoja, 2));
                // Booleans are written as SI or NO.
                Assert.Equal(new[] { "PZA", "H87", "Pieza", "NO", "1", "0" }, Fila(hoja, 3));
                // Six properties give six columns, so column 7 and row 4 stay empty.
                Assert.True(hoja.Cell(2, 7).IsEmpty() && hoja.Row(4).IsEmpty());
            }
            // Both rows count as processed and as successful.
            Assert.Equal(2, progreso.RegistrosProcesados);
            Assert.Equal(2, progreso.RegistrosExito);
        }

        /// <summary>
        /// Reads the first six cells of a row as text.
        /// </summary>
        static string[] Fila(IXLWorksheet hoja, int renglon)
        {
            var valores = new string[6];
            for (int c = 1; c <= 6; c++) valores[c - 1] = hoja.Cell(renglon, c).GetString();
            return valores;
        }
    }
}
