using System;
using System.Data;
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.REDIS;
using IxdeRex.LogicaNegocios.Sincronizaciones;
using Xunit;

namespace IxdeRex.LogicaNegocios.Tests
{
    /// <summary>
    /// The spreadsheet imports run here without a database, so each row fails on its own and is
    /// counted; what is checked is that every row is reached. Progress goes to the local
    /// redis-server, as in RedisTests.
    /// </summary>
    public class SincronizacionesExcelTests
    {
        static SincronizacionesExcelTests() { RedisCache.CadenaConexion = "127.0.0.1:6379"; }

        // A sheet where one warehouse cell is empty (null) and another holds a name must still go
        // through every row, in both copies of the product import.
        [Fact]
        public void ImportarProductos_AlmacenVacioYConNombreRecorreTodosLosRenglones()
        {
            var token = new EToken { IdLicencia = 1, IdUsuario = 1 };
            var sesion = new ESesion { IdEmpresa = 1, IdUsuario = 1 };
            var productos = new DataTable();
            productos.Columns.Add("Número_Producto");
            productos.Columns.Add("Almacen");
            productos.Rows.Add("P1", "CENTRO");
            productos.Rows.Add("P2", DBNull.Value);
            var progreso = new Progreso("ProductosExcelTest");
            var progresoDesdeExcel = new Progreso("ProductosExcelTest2");

            new Conector("Excel").Productos.Importar(token, sesion, productos.Copy(), progreso, false);
            Sincronizaciones.Productos.ImportarDesdeExcel(token, sesion, productos.Copy(), progresoDesdeExcel);

            Assert.Equal(2, progreso.RegistrosProcesados);
            Assert.Equal(2, progresoDesdeExcel.RegistrosProcesados);
        }
    }
}
