/*
 * Holds a selective inventory count header and its product lines as serializable objects that can
 * be built empty or from a DataRow. Each DataRow constructor reads a column only when
 * Utilerias.ValidaColumna accepts it. Otherwise it stores a fixed default: 0 for numbers, an empty
 * string for text and 1900-01-01 for dates. The header owns a list of line objects, and cloning
 * copies the header only, so a clone shares that list with its source.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable()]
    public class EInventarioSelectivo : ICloneable
    {
        /// <summary>
        /// Text fields start as empty strings and Detalles as an empty list, so lines can be added
        /// at once. The totals and ids start at 0, and FechaHoraAlta stays at DateTime.MinValue
        /// rather than the 1900-01-01 used by the DataRow constructor.
        /// </summary>
        public EInventarioSelectivo()
        {
            Nombre = "";
            Descripcion = "";
            Observaciones = "";
            UsuarioAlta = "";
            this.Detalles = new List<EDetalleInventarioSelectivo>();
        }

        /// <summary>
        /// Maps one result row onto the header field by field. A rejected column falls back to its
        /// default instead of throwing. An accepted value that Convert cannot turn into the target
        /// type still throws. Detalles is not touched here and stays null until a caller assigns
        /// it.
        /// </summary>
        public EInventarioSelectivo(DataRow dr)
        {
            IdInventarioSelectivo = !Utilerias.ValidaColumna(dr, "IdInventarioSelectivo") ? 0 : Convert.ToInt32(dr["IdInventarioSelectivo"]);
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre") ? "" : dr["Nombre"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            // The Faltante, Sobrante and Diferencia totals are copied as stored; nothing in this
            // class recomputes them from Detalles.
            CantidadFaltante = !Utilerias.ValidaColumna(dr, "CantidadFaltante") ? 0 : Convert.ToDecimal(dr["CantidadFaltante"]);
            ImporteFaltante = !Utilerias.ValidaColumna(dr, "ImporteFaltante") ? 0 : Convert.ToDecimal(dr["ImporteFaltante"]);
            CantidadSobrante = !Utilerias.ValidaColumna(dr, "CantidadSobrante") ? 0 : Convert.ToDecimal(dr["CantidadSobrante"]);
            ImporteSobrante = !Utilerias.ValidaColumna(dr, "ImporteSobrante") ? 0 : Convert.ToDecimal(dr["ImporteSobrante"]);
            CantidadDiferencia = !Utilerias.ValidaColumna(dr, "CantidadDiferencia") ? 0 : Convert.ToDecimal(dr["CantidadDiferencia"]);
            ImporteDiferencia = !Utilerias.ValidaColumna(dr, "ImporteDiferencia") ? 0 : Convert.ToDecimal(dr["ImporteDiferencia"]);
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            // A missing date becomes 1900-01-01, so code testing for an unset date must check that
            // value here but DateTime.MinValue after the parameterless constructor.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);           
        }
    
        public int IdInventarioSelectivo { get; set; }
        public int IdEmpresa { get; set; }
        public int IdAlmacen { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Observaciones { get; set; }
        public decimal CantidadFaltante { get; set; }
        public decimal ImporteFaltante { get; set; }
        public decimal CantidadSobrante { get; set; }
        public decimal ImporteSobrante { get; set; }
        public decimal CantidadDiferencia { get; set; }
        public decimal ImporteDiferencia { get; set; }
        public int IdUsuarioAlta { get; set; }
        public string UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public List<EDetalleInventarioSelectivo> Detalles { get; set; }
        /// <summary>
        /// Not read by either constructor, so it is 0 unless a caller sets it.
        /// </summary>
        public int IdPlantillaSelectivo { get; set; }

        #region ICloneable

        /// <summary>
        /// Typed shallow copy. Value fields are duplicated, but Detalles is the same List object,
        /// so adding or removing lines through the clone also changes the original.
        /// </summary>
        public EInventarioSelectivo Clonar()
        {
            return (EInventarioSelectivo)this.MemberwiseClone();
        }

        /// <summary>
        /// Explicit ICloneable member that returns the same shallow copy as Clonar; it is reachable
        /// only through an ICloneable reference.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }

    [Serializable()]
    public class EDetalleInventarioSelectivo
    {
        /// <summary>
        /// Only the two text fields are set. Numbers start at 0 and FechaHoraAlta at
        /// DateTime.MinValue.
        /// </summary>
        public EDetalleInventarioSelectivo()
        {
            Producto = "";
            NumeroProducto = "";
        }

        /// <summary>
        /// Same column-by-column mapping and defaults as the header constructor;
        /// IdInventarioSelectivo ties the line to its header. IdDetallePlantillaSelectivo is never
        /// read from the row and stays 0.
        /// </summary>
        public EDetalleInventarioSelectivo(DataRow dr)
        {
            IdDetalleInventarioSelectivo = !Utilerias.ValidaColumna(dr, "IdDetalleInventarioSelectivo") ? 0 : Convert.ToInt32(dr["IdDetalleInventarioSelectivo"]);
            IdInventarioSelectivo = !Utilerias.ValidaColumna(dr, "IdInventarioSelectivo") ? 0 : Convert.ToInt32(dr["IdInventarioSelectivo"]);
            IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto = !Utilerias.ValidaColumna(dr, "Producto") ? "" : dr["Producto"].ToString();
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PrecioCosto = !Utilerias.ValidaColumna(dr, "PrecioCosto") ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
            CantidadInventarioFisico = !Utilerias.ValidaColumna(dr, "CantidadInventarioFisico") ? 0 : Convert.ToDecimal(dr["CantidadInventarioFisico"]);
            CantidadInventarioTeorico = !Utilerias.ValidaColumna(dr, "CantidadInventarioTeorico") ? 0 : Convert.ToDecimal(dr["CantidadInventarioTeorico"]);
            // The difference figures are read as stored, not derived from CantidadInventarioFisico
            // and CantidadInventarioTeorico.
            CantidadDiferencia = !Utilerias.ValidaColumna(dr, "CantidadDiferencia") ? 0 : Convert.ToDecimal(dr["CantidadDiferencia"]);
            ImporteDiferencia = !Utilerias.ValidaColumna(dr, "ImporteDiferencia") ? 0 : Convert.ToDecimal(dr["ImporteDiferencia"]);
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
        }

        public int IdDetalleInventarioSelectivo { get; set; }
        public int IdInventarioSelectivo { get; set; }
        public int IdProducto { get; set; }
        public string Producto { get; set; }
        public string NumeroProducto { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal CantidadInventarioFisico { get; set; }
        public decimal CantidadInventarioTeorico { get; set; }
        public decimal CantidadDiferencia { get; set; }
        public decimal ImporteDiferencia { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdDetallePlantillaSelectivo { get; set; }
    }
}
