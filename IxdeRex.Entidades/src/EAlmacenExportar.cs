using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Clase que reprecenta la entidad almacen a exportar
    /// </summary>
    [Serializable]
    public class EAlmacenExportar : IExportable
    {
        /// <summary>
        /// Nombre del almacen
        /// </summary>
        public string Almacen { get; set; }

        /// <summary>
        /// Nombre de la zona a la que pertenece el almacen
        /// </summary>
        public string Zona { get; set; }

        /// <summary>
        /// Nombre de la ciudad a la que pertenece el almacen
        /// </summary>
        public string Ciudad { get; set; }

        /// <summary>
        /// Calle a la que corresponde el almacen
        /// </summary>
        public string Calle { get; set; }

        /// <summary>
        /// Número exterior a la que corresponde el almacen
        /// </summary>
        public string No_Ext { get; set; }

        /// <summary>
        /// Número interior al que corresponde el almacen
        /// </summary>
        public string No_Int { get; set; }

        /// <summary>
        /// Colonia a la que corresponde el almacen
        /// </summary>
        public string Colonia { get; set; }

        /// <summary>
        /// Municipio al que corresponde el almacen
        /// </summary>
        public string Municipio { get; set; }

        /// <summary>
        /// Código postal al que corresponde el almacen
        /// </summary>
        public string CP { get; set; }

        /// <summary>
        /// Número Telefónico1 al que corresponde el almacen
        /// </summary>
        public string Telefono1 { get; set; }

        /// <summary>
        /// Referencia del domicilio del almacen
        /// </summary>
        public string Referencia_Domicilio { get; set; }

        /// <summary>
        /// Clave del supervisor asignado al almacen
        /// </summary>
        public string Clave_Supervisor { get; set; }

        /// <summary>
        /// Clave del gerente asignado al almacen
        /// </summary>
        public string Clave_Gerente { get; set; }

        /// <summary>
        /// Constructor que toma los valores de un data row especificado
        /// </summary>
        /// <param name="dr">Data Row del cual se tomarán los valores para asignar a la entidad</param>
        public EAlmacenExportar(DataRow dr)
        {
            // A leading apostrophe is prefixed to every present value, e.g. a CP of 01234 becomes
            // '01234, so a spreadsheet opening the export treats it as text. A missing column
            // gives "" with no apostrophe.
            Almacen = !Utilerias.ValidaColumna(dr, "NombreAlmacen", false) ? "" : "'" + dr["NombreAlmacen"].ToString();
            Zona = !Utilerias.ValidaColumna(dr, "NombreZona", false) ? "" : "'" + dr["NombreZona"].ToString();
            Ciudad = !Utilerias.ValidaColumna(dr, "Ciudad", false) ? "" : "'" + dr["Ciudad"].ToString();
            Calle = !Utilerias.ValidaColumna(dr, "Calle", false) ? "" : "'" + dr["Calle"].ToString();
            No_Ext = !Utilerias.ValidaColumna(dr, "NoExt", false) ? "" : "'" + dr["NoExt"].ToString();
            No_Int = !Utilerias.ValidaColumna(dr, "NoInt", false) ? "" : "'" + dr["NoInt"].ToString();
            Colonia = !Utilerias.ValidaColumna(dr, "Colonia", false) ? "" : "'" + dr["Colonia"].ToString();
            Municipio = !Utilerias.ValidaColumna(dr, "Municipio", false) ? "" : "'" + dr["Municipio"].ToString();
            CP = !Utilerias.ValidaColumna(dr, "CP", false) ? "" : "'" + dr["CP"].ToString();
            Telefono1 = !Utilerias.ValidaColumna(dr, "Telefono1", false) ? "" : "'" + dr["Telefono1"].ToString();
            Referencia_Domicilio = !Utilerias.ValidaColumna(dr, "ReferenciaDomicilio", false) ? "" : "'" + dr["ReferenciaDomicilio"].ToString();
            Clave_Supervisor = !Utilerias.ValidaColumna(dr, "ClaveSupervisor", false) ? "" : "'" + dr["ClaveSupervisor"].ToString();
            Clave_Gerente = !Utilerias.ValidaColumna(dr, "ClaveGerente", false) ? "" : "'" + dr["ClaveGerente"].ToString();

            // Falls back to the Zonas column when NombreZona is absent. The fallback never fires
            // for a present but empty NombreZona, since that value already holds the apostrophe.
            if (string.IsNullOrWhiteSpace(Zona))
                Zona = !Utilerias.ValidaColumna(dr, "Zonas", false) ? "" : "'" + dr["Zonas"].ToString();
        }
    }
}
