/*
 * Carries a customer's data as flat ids and strings instead of nested objects, so zone, status,
 * city, categories and currency appear only as numbers. The constructor starts every string as
 * empty. Every numeric id, the coordinates and the tax flag keep their default 0 or false until
 * assigned.
 */
namespace IxdeRex.Entidades
{
    /// <summary>
    /// Unlike the other customer classes here, this one has no [Serializable] attribute and no
    /// DataRow constructor.
    /// </summary>
    public class EClienteAgregar
    {
        public string NumeroCliente { get; set; }
        public int IdZona { get; set; }
        public string RazonSocial { get; set; }
        public string RFC { get; set; }
        public int IdEstatusCliente { get; set; }
        public int IdCiudad { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string NombreContacto { get;set;}
        public string CorreoContacto { get;set;}
        public int IdCategoriaCliente { get; set; }
        public int IdCategoriaPrecio { get; set; }
        public string ReferenciaGeografica { get; set; }
        public string AliasCliente { get; set; }
        public string ReferenciaDomicilio { get; set; }
        public int PrecioProducto { get; set; }
        public int FrecuenciaVisita { get; set; }
        public int IdClienteCONTPAQi { get; set; }
        public decimal Lat { get; set; }
        public decimal Lon { get; set; }
        public int IdEmpresa { get; set; }
        public bool DesglosarImpuestos { get; set; }
        /// <summary>
        /// Two currency ids sit side by side. Nothing in this class links them, so each must be set
        /// on its own.
        /// </summary>
        public int IdMoneda { get; set; }
        public int IdMonedaContpaqi { get; set; }
        /// <summary>
        /// IdCliente stays 0 unless a caller assigns it.
        /// </summary>
        public int IdCliente { get; set; }
        public string ClaveRegimenFiscal { get; set; }
        public string RegimenFiscal { get; set; }
        public EClienteAgregar()
        {
            NumeroCliente = "";
            RazonSocial = "";
            RFC = "";
            Calle = "";
            NoExt = "";
            NoInt = "";
            Colonia = "";
            Municipio = "";
            CP = "";
            Telefono1 = "";
            Telefono2 = "";
            Telefono3 = "";
            NombreContacto = "";
            CorreoContacto = "";
            ReferenciaGeografica = "";
            AliasCliente = "";
            ReferenciaDomicilio = "";
            ClaveRegimenFiscal = "";
            RegimenFiscal = "";
        }
    }
}
