/*
 * Chooses the product and client exporters from a catalog-type string given at construction.
 */
namespace MelriVik.UtileriasDevExpress.LogicaNegocios.Exportaciones
{
    public class Conector
    {
        public IExportable ExportarProductos { get;set; }
        public IExportable ExportarClientes { get; set; }

        public Conector(string TipoCatalogo)
        {
            switch(TipoCatalogo)
            {
                case "Comercial":
                    ExportarProductos = new Comercial.Productos();
                    ExportarClientes = new Comercial.Clientes();
                    break;
                // Only a products exporter is set here, so ExportarClientes stays null, as both
                // properties do for any unmatched string.
                case "Dramelin":
                    ExportarProductos = new Dramelin.Productos();
                    break;
                default:
                    break;
            }
        }
    }
}
