/*
 * Combines warehouse data with the display names of ten price lists. The DataRow constructor reads
 * the same address, tax, company, zone and city columns as EAlmacen, except that the warehouse
 * name comes from a column called Almacen. It then reads NombreListaPrecio1 to
 * NombreListaPrecio10, substituting a name such as Precio3 when a list has no name. Other missing
 * columns fall back to 0, 0M or empty text as ValidaColumna decides.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class EAlmacenNombreLista
    {
        public int IdAlmacen { get; set; }
        public EEmpresa Empresa { get; set; }
        public EZona Zona { get; set; }
        public string Almacen { get; set; }
        public ECiudad Ciudad { get; set; }
        public string ReferenciaGeografica { get; set; }
        public decimal PorcentajeImpuestos { get; set; }
        public decimal PorcentajeImpuestosEsp { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string ReferenciaDomicilio { get; set; }
        public string ClaveGerente { get; set; }
        public string Telefono1 { get; set; }
        public string ClaveSupervisor { get; set; }
        public string CodigoAlmacenAdminPAQ { get; set; }
        public int IdAlmacenAdminPAQ { get; set; }
        /// <summary>
        /// There are ten fixed properties, one per price list, rather than a collection, so code
        /// that needs list N reads NombreListaPrecioN by name.
        /// </summary>
        public string NombreListaPrecio1 { get; set; }
        public string NombreListaPrecio2 { get; set; }
        public string NombreListaPrecio3 { get; set; }
        public string NombreListaPrecio4 { get; set; }
        public string NombreListaPrecio5 { get; set; }
        public string NombreListaPrecio6 { get; set; }
        public string NombreListaPrecio7 { get; set; }
        public string NombreListaPrecio8 { get; set; }
        public string NombreListaPrecio9 { get; set; }
        public string NombreListaPrecio10 { get; set; }

        /// <summary>
        /// Here the price list names start as empty strings, not as PrecioN, so the fallback names
        /// appear only on instances built from a DataRow.
        /// </summary>
        public EAlmacenNombreLista()
        {
            Empresa = new EEmpresa();
            Zona = new EZona();
            Ciudad = new ECiudad();
            NombreListaPrecio1 = "";
            NombreListaPrecio2 = "";
            NombreListaPrecio3 = "";
            NombreListaPrecio4 = "";
            NombreListaPrecio5 = "";
            NombreListaPrecio6 = "";
            NombreListaPrecio7 = "";
            NombreListaPrecio8 = "";
            NombreListaPrecio9 = "";
            NombreListaPrecio10 = "";
            CodigoAlmacenAdminPAQ = "";
            Calle = "";
            NoExt = "";
            NoInt = "";
            Colonia = "";
            Municipio = "";
            CP = "";
            ReferenciaDomicilio = "";
            ClaveGerente = "";
            Telefono1 = "";
            ClaveSupervisor = "";
        }

        /// <summary>
        /// ReferenciaGeografica and IdAlmacenAdminPAQ are not read from the row, and the scalar ids
        /// stay 0 because the row's ids go into the nested Empresa, Zona and Ciudad.
        /// </summary>
        public EAlmacenNombreLista(DataRow dr)
        {
            Empresa = new EEmpresa();
            Zona = new EZona();
            Ciudad = new ECiudad();
            // Each field converts its cell only when ValidaColumna returns true; for example,
            // IdAlmacen 12 stays 12, and a missing IdAlmacen column gives 0.
            IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen", false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            // Unlike EAlmacen and EAlmacenImprimir, which read NombreAlmacen, this reads the
            // Almacen column, so a query for this class must return the name under that alias.
            Almacen = !Utilerias.ValidaColumna(dr, "Almacen", false) ? "" : dr["Almacen"].ToString();
            CodigoAlmacenAdminPAQ = !Utilerias.ValidaColumna(dr, "CodigoAlmacenAdminPAQ", false) ? "" : dr["CodigoAlmacenAdminPAQ"].ToString();
            // Tax percentages fall back to 0M when ValidaColumna rejects the column; otherwise
            // Convert.ToDecimal must succeed on the cell.
            PorcentajeImpuestos = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestos", false) ? 0M : Convert.ToDecimal(dr["PorcentajeImpuestos"]);
            PorcentajeImpuestosEsp = !Utilerias.ValidaColumna(dr, "PorcentajeImpuestosEsp", false) ? 0M : Convert.ToDecimal(dr["PorcentajeImpuestosEsp"]);
            Calle = !Utilerias.ValidaColumna(dr, "Calle", false) ? "" : dr["Calle"].ToString();
            NoExt = !Utilerias.ValidaColumna(dr, "NoExt", false) ? "" : dr["NoExt"].ToString();
            NoInt = !Utilerias.ValidaColumna(dr, "NoInt", false) ? "" : dr["NoInt"].ToString();
            Colonia = !Utilerias.ValidaColumna(dr, "Colonia", false) ? "" : dr["Colonia"].ToString();
            Municipio = !Utilerias.ValidaColumna(dr, "Municipio", false) ? "" : dr["Municipio"].ToString();
            CP = !Utilerias.ValidaColumna(dr, "CP", false) ? "" : dr["CP"].ToString();
            ReferenciaDomicilio = !Utilerias.ValidaColumna(dr, "ReferenciaDomicilio", false) ? "" : dr["ReferenciaDomicilio"].ToString();
            ClaveGerente = !Utilerias.ValidaColumna(dr, "ClaveGerente", false) ? "" : dr["ClaveGerente"].ToString();
            Telefono1 = !Utilerias.ValidaColumna(dr, "Telefono1", false) ? "" : dr["Telefono1"].ToString();
            ClaveSupervisor = !Utilerias.ValidaColumna(dr, "ClaveSupervisor", false) ? "" : dr["ClaveSupervisor"].ToString();
            // Company id and name fill the Empresa created at the top; IdEmpresa on this object
            // itself is not set.
            Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? "" : dr["NombreEmpresa"].ToString();
            Zona.IdZona = !Utilerias.ValidaColumna(dr, "IdZona", false) ? 0 : Convert.ToInt32(dr["IdZona"]);
            Zona.Nombre = !Utilerias.ValidaColumna(dr, "NombreZona", false) ? "" : dr["NombreZona"].ToString();
            Ciudad.IdCiudad = !Utilerias.ValidaColumna(dr, "IdCiudad", false) ? 0 : Convert.ToInt32(dr["IdCiudad"]);
            Ciudad.Nombre = !Utilerias.ValidaColumna(dr, "Ciudad", false) ? "" : dr["Ciudad"].ToString();
            // Writes through Ciudad.Estado and Ciudad.Estado.Pais, which new ECiudad() must
            // already have created.
            Ciudad.Estado.IdEstado = !Utilerias.ValidaColumna(dr, "IdEstado", false) ? 0 : Convert.ToInt32(dr["IdEstado"]);
            Ciudad.Estado.Nombre = !Utilerias.ValidaColumna(dr, "Estado", false) ? "" : dr["Estado"].ToString();
            Ciudad.Estado.Pais.IdPais = !Utilerias.ValidaColumna(dr, "IdPais", false) ? 0 : Convert.ToInt32(dr["IdPais"]);
            Ciudad.Estado.Pais.Nombre = !Utilerias.ValidaColumna(dr, "Pais", false) ? "" : dr["Pais"].ToString();
            // There are two chained fallbacks. A missing column gives Precio1, and so does a
            // present cell whose text is empty, which includes DBNull because its ToString returns
            // an empty string. A cell holding Mayoreo stays Mayoreo, while a cell holding only
            // spaces is not empty and is kept as is.
            NombreListaPrecio1 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio1", false) ? "Precio1" : dr["NombreListaPrecio1"].ToString() == "" ? "Precio1" : dr["NombreListaPrecio1"].ToString();
            // Lists 2 to 10 repeat the same rule with their own number; for example, an empty
            // NombreListaPrecio7 becomes Precio7.
            NombreListaPrecio2 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio2", false) ? "Precio2" : dr["NombreListaPrecio2"].ToString() == "" ? "Precio2" : dr["NombreListaPrecio2"].ToString();
            NombreListaPrecio3 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio3", false) ? "Precio3" : dr["NombreListaPrecio3"].ToString() == "" ? "Precio3" : dr["NombreListaPrecio3"].ToString();
            NombreListaPrecio4 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio4", false) ? "Precio4" : dr["NombreListaPrecio4"].ToString() == "" ? "Precio4" : dr["NombreListaPrecio4"].ToString();
            NombreListaPrecio5 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio5", false) ? "Precio5" : dr["NombreListaPrecio5"].ToString() == "" ? "Precio5" : dr["NombreListaPrecio5"].ToString();
            NombreListaPrecio6 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio6", false) ? "Precio6" : dr["NombreListaPrecio6"].ToString() == "" ? "Precio6" : dr["NombreListaPrecio6"].ToString();
            NombreListaPrecio7 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio7", false) ? "Precio7" : dr["NombreListaPrecio7"].ToString() == "" ? "Precio7" : dr["NombreListaPrecio7"].ToString();
            NombreListaPrecio8 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio8", false) ? "Precio8" : dr["NombreListaPrecio8"].ToString() == "" ? "Precio8" : dr["NombreListaPrecio8"].ToString();
            NombreListaPrecio9 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio9", false) ? "Precio9" : dr["NombreListaPrecio9"].ToString() == "" ? "Precio9" : dr["NombreListaPrecio9"].ToString();
            NombreListaPrecio10 = !Utilerias.ValidaColumna(dr, "NombreListaPrecio10", false) ? "Precio10" : dr["NombreListaPrecio10"].ToString() == "" ? "Precio10" : dr["NombreListaPrecio10"].ToString();
        }
    }
}
