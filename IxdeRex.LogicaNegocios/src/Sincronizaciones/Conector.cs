/*
 * Chooses, from a synchronization type name, which implementation serves each entity interface,
 * and exposes them as properties for callers to read after construction. "Comercial" fills eight
 * properties and "Excel" fills ten. Any property not assigned for the chosen type stays null, so
 * callers must check before use: Proveedores and Monedas, for example, exist only in Comercial
 * mode.
 */
using IxdeRex.Entidades;
using IxdeRex.LogicaNegocios.Sincronizaciones.Excel;
using System;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    public class Conector
    {
        public IProducto Productos { get; set; } 
        /// <summary>
        /// Assigned only in Excel mode. It is null after the "Comercial" case.
        /// </summary>
        public IProductoImpuesto ProductosImpuestos { get; set; }
        public ICliente Clientes { get; set; } 
        /// <summary>
        /// Assigned only in Comercial mode, as is Monedas. Both are null in Excel mode.
        /// </summary>
        public IProveedor Proveedores { get; set; } 
        public IMoneda Monedas { get; set; } 
        public IUnidadMedida UnidadesMedida { get; set; } 
        public IConversionUnidadMedida ConversionesUnidadesMedida { get; set; }
        public IAlmacen Almacenes { get; set; } 
        public ICaracteristica Caracteristicas { get; set; }
        public ICapa Capas { get; set; }
        public IProductoCaracteristica ProductosCaracteristicas { get; set; }
        /// <summary>
        /// Only the Comercial case fills this. Excel mode puts its document handler in
        /// DocumentosExtra instead.
        /// </summary>
        public IDocumento Documentos { get; set; }
        public IDocumentoExtra DocumentosExtra { get; set; }


        public Conector(String tipoSincronizacion)
        {
            // The match is exact and case-sensitive, and there is no default branch. For example,
            // "excel" or an empty string matches no case and leaves every property null, without
            // raising an error.
            switch (tipoSincronizacion)
            {
                case "Comercial":
                    this.Productos = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Productos();
                    this.Clientes = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Clientes();
                    this.Proveedores = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Proveedores();
                    this.Monedas = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Monedas();
                    this.UnidadesMedida = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.UnidadesMedida();
                    this.ConversionesUnidadesMedida = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.ConversionesUnidadesMedida();
                    this.Caracteristicas = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Caracteristicas();
                    this.Documentos = new IxdeRex.LogicaNegocios.Sincronizaciones.Comercial.Documentos();
                    break;
                case "Excel":
                    this.Productos = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.Productos();
                    this.ProductosImpuestos = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.ProductosImpuestos();
                    this.Clientes = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.Clientes();
                    this.UnidadesMedida = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.UnidadesMedida();
                    this.ConversionesUnidadesMedida = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.ConversionesUnidadesMedida();
                    this.Almacenes = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.Almacenes();
                    this.ProductosCaracteristicas = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.ProductoCaracteristica();
                    // The Excel Documentos class is stored as IDocumentoExtra, not IDocumento, so
                    // Documentos remains null in this mode.
                    this.DocumentosExtra = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.Documentos();
                    this.Caracteristicas = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.Caracteristicas();
                    this.Capas = new IxdeRex.LogicaNegocios.Sincronizaciones.Excel.Capas();
                    break;
            }

            
        }
      
    }
}
