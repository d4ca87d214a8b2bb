// Replacement of the IdeaTransferContPAQi connector client, the library that reads and writes the
// CONTPAQi Comercial companies and is not part of this code. It holds only the members the callers
// use. Its queries run on the CONTPAQi company database in SQL Server: the server connection is set
// with Core.Sql.InicializaConexiones and the database is the licence's BaseDatos.
namespace IdeaTransferContPAQi
{
    /// <summary>
    /// The connector licence of one CONTPAQi company, as read from the company row. Plain data: no
    /// check is made with it here.
    /// </summary>
    public class LicenciaIdeaTransfer
    {
        public string Licencia { get; set; }
        public string BaseDatos { get; set; }
        public string IdProducto { get; set; }
        public string GUID { get; set; }
        public string IdEmpresa { get; set; }
        public bool EnviarIdEmpresaEnToken { get; set; }
    }
}
