/*
 * Models a reusable template for selective inventories: an EPlantillaSelectivo header with a list
 * of EDetallePlantillaSelectivo product lines. Each class has a row-reading constructor that takes
 * each column only when Utilerias.ValidaColumna approves it. Otherwise the column falls back to 0,
 * "", null or a fixed date. Approved columns go through Convert, so a NULL there throws. IdAlmacen
 * is the exception, since it uses an "as int?" cast.
 */
using System;
using System.Collections.Generic;
using System.Data;


namespace IxdeRex.Entidades
{
    [Serializable]
    public class EPlantillaSelectivo
    {
        public int IdPlantillaInventarioSelectivo { get; set; }
        public int IdEmpresa { get; set; }
        /// <summary>
        /// A missing column, a NULL, or a value that is not a boxed int all leave this null.
        /// </summary>
        public int? IdAlmacen { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        /// <summary>
        /// Holds a user name as text alongside the numeric IdUsuarioCambio and is filled from its
        /// own UsuarioCambio column.
        /// </summary>
        public string UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public List<EDetallePlantillaSelectivo> Detalles { get; set; }

        /// <summary>
        /// Detalles starts as an empty list here, so lines can be added straight away.
        /// </summary>
        public EPlantillaSelectivo()
        {
            Nombre = "";
            Descripcion = "";
            UsuarioCambio = "";
            Detalles = new List<EDetallePlantillaSelectivo>();
        }

        public EPlantillaSelectivo(DataRow dr)
        {
            IdPlantillaInventarioSelectivo = Utilerias.ValidaColumna(dr, "IdPlantillaInventarioSelectivo") == false ? 0 : Convert.ToInt32(dr["IdPlantillaInventarioSelectivo"]);
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa") == false ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            IdAlmacen = Utilerias.ValidaColumna(dr, "IdAlmacen") == false ? null : dr["IdAlmacen"] as int?;
            Nombre = Utilerias.ValidaColumna(dr, "Nombre") == false ? "" : dr["Nombre"].ToString();
            Descripcion = Utilerias.ValidaColumna(dr, "Descripcion") == false ? "" : dr["Descripcion"].ToString();
            IdUsuarioAlta = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") == false ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioCambio = Utilerias.ValidaColumna(dr, "UsuarioCambio") == false ? "" : dr["UsuarioCambio"].ToString();            
            // A missing date falls back to the fixed DateTime built here, not DateTime.MinValue.
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") == false ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            IdUsuarioCambio = Utilerias.ValidaColumna(dr, "IdUsuarioCambio") == false ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") == false ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
        }
    }

    [Serializable]
    public class EDetallePlantillaSelectivo
    {
        public int IdDetallePlantillaInventarioSelectivo { get; set; }
        public int IdPlantillaInventarioSelectivo { get; set; }
        public int IdProducto { get; set; }
        public string NumeroProducto { get; set; }
        public string Producto { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioCosto { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }

        /// <summary>
        /// Leaves every member at its type default, so NumeroProducto and Producto are null here,
        /// unlike the "" the row constructor gives.
        /// </summary>
        public EDetallePlantillaSelectivo()
        {

        }

        public EDetallePlantillaSelectivo(DataRow dr) 
        {
            // Each id uses Convert.ToInt32, so a NULL in any present id column throws
            // InvalidCastException rather than falling back to 0.
            IdDetallePlantillaInventarioSelectivo = Utilerias.ValidaColumna(dr, "IdDetallePlantillaInventarioSelectivo") == false ? 0 : Convert.ToInt32(dr["IdDetallePlantillaInventarioSelectivo"]);
            IdPlantillaInventarioSelectivo = Utilerias.ValidaColumna(dr, "IdPlantillaInventarioSelectivo") == false ? 0 : Convert.ToInt32(dr["IdPlantillaInventarioSelectivo"]);
            IdProducto = Utilerias.ValidaColumna(dr, "IdProducto") == false ? 0 : Convert.ToInt32(dr["IdProducto"]);
            NumeroProducto = Utilerias.ValidaColumna(dr, "NumeroProducto") == false ? "" : dr["NumeroProducto"].ToString();
            Producto = Utilerias.ValidaColumna(dr, "Producto") == false ? "" : dr["Producto"].ToString();
            // Both prices are read with Convert.ToDecimal, e.g. a double 12.5 in the row gives
            // 12.5m, and a missing column gives 0.
            PrecioUnitario = Utilerias.ValidaColumna(dr, "PrecioUnitario") == false ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PrecioCosto = Utilerias.ValidaColumna(dr, "PrecioCosto") == false ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
            IdUsuarioAlta = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") == false ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") == false ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
        }
    }
}
