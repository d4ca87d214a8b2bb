/*
 * Describes a warehouse with its address, tax percentages, and nested company, zone and city, the
 * city carrying a state and a country. The DataRow constructor maps query columns one by one,
 * falling back to 0, 0M or an empty string whenever Utilerias.ValidaColumna returns false for a
 * column.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable]
    public class EAlmacen
    {
        public int IdAlmacen { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// The navigation properties are virtual, which lets a subclass or proxy override them.
        /// </summary>
        public virtual EEmpresa Empresa { get; set; }
        public int IdZona { get; set; }
        public virtual EZona Zona { get; set; }
        public string Almacen { get; set; }
        public int IdCiudad { get; set; }
        public virtual ECiudad Ciudad { get; set; }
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
        /// Text address fields start empty, while Almacen and ReferenciaGeografica stay null.
        /// </summary>
        public EAlmacen()
        {
            Empresa = new EEmpresa();
            Zona = new EZona();
            Ciudad = new ECiudad();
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
        /// Some column names differ from the properties: NombreAlmacen feeds Almacen, NombreEmpresa
        /// feeds Empresa.Nombre, and the Ciudad, Estado and Pais columns feed the nested names.
        /// ReferenciaGeografica and IdAlmacenAdminPAQ are not read and keep their defaults, and the
        /// scalar IdEmpresa, IdZona and IdCiudad properties stay 0 because the ids go into the
        /// nested objects.
        /// </summary>
        public EAlmacen(DataRow dr)
        {
            Empresa = new EEmpresa();
            Zona = new EZona();
            Ciudad = new ECiudad();
            // Each field follows one pattern: if ValidaColumna returns false, use the default;
            // otherwise convert the cell. For example, an IdAlmacen cell of 7 gives 7, and a
            // missing column gives 0.
            IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen", false) ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Almacen = !Utilerias.ValidaColumna(dr, "NombreAlmacen", false) ? "" : dr["NombreAlmacen"].ToString();
            CodigoAlmacenAdminPAQ = !Utilerias.ValidaColumna(dr, "CodigoAlmacenAdminPAQ", false) ? "" : dr["CodigoAlmacenAdminPAQ"].ToString();
            // Percentages are read with Convert.ToDecimal, so the cell must hold a value that
            // converts to decimal.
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
            // Company id and name are written into the Empresa instance created at the top of this
            // constructor.
            Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? "" : dr["NombreEmpresa"].ToString();
            Zona.IdZona = !Utilerias.ValidaColumna(dr, "IdZona", false) ? 0 : Convert.ToInt32(dr["IdZona"]);
            Zona.Nombre = !Utilerias.ValidaColumna(dr, "NombreZona", false) ? "" : dr["NombreZona"].ToString();
            Ciudad.IdCiudad = !Utilerias.ValidaColumna(dr, "IdCiudad", false) ? 0 : Convert.ToInt32(dr["IdCiudad"]);
            Ciudad.Nombre = !Utilerias.ValidaColumna(dr, "Ciudad", false) ? "" : dr["Ciudad"].ToString();
            // These writes go through Ciudad.Estado and Ciudad.Estado.Pais, so new ECiudad() must
            // leave both non-null, or the constructor throws.
            Ciudad.Estado.IdEstado = !Utilerias.ValidaColumna(dr, "IdEstado", false) ? 0 : Convert.ToInt32(dr["IdEstado"]);
            Ciudad.Estado.Nombre = !Utilerias.ValidaColumna(dr, "Estado", false) ? "" : dr["Estado"].ToString();
            Ciudad.Estado.Pais.IdPais = !Utilerias.ValidaColumna(dr, "IdPais", false) ? 0 : Convert.ToInt32(dr["IdPais"]);
            Ciudad.Estado.Pais.Nombre = !Utilerias.ValidaColumna(dr, "Pais", false) ? "" : dr["Pais"].ToString();
        }
    }
}
