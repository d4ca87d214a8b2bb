/*
 * EConfiguracionBascula and EConfiguracionBasculaAgregar describe the same settings in two shapes.
 * The first nests Almacen (with its Empresa), TipoCodigoBarras, the two audit users and
 * UnidadMedida as child objects, and can be filled from one flat DataRow. The second carries the
 * settings as plain ids only. The DataRow constructor reads each column only when
 * Utilerias.ValidaColumna accepts it and otherwise falls back to a fixed default, so a row missing
 * some columns still yields a complete object. In both constructors the child objects are created
 * before any of their properties are written.
 */
namespace IxdeRex.Entidades
{
    using System;
    using System.Data;

    /// <summary>
    /// Neither constructor leaves a child object null, so callers can read nested values such as
    /// Almacen.IdAlmacen without null checks.
    /// </summary>
    public class EConfiguracionBascula
    {   
        public int IdConfiguracionBascula { get; set; }
        public EAlmacen Almacen { get; set; }
        public string Prefijo { get; set; }
        public ETipoCodigoBarras TipoCodigoBarras { get; set; }
        public bool ImprimePrecio { get; set; }
        public bool ImprimePeso { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public string DigitoVerificador { get; set; }
        public string Mascara { get; set; }
        public int NumeroDecimalesPrecio { get; set; }
        public int NumeroDecimalesPeso { get; set; }
        public EUnidadMedida UnidadMedida { get; set; }

        /// <summary>
        /// Strings start empty rather than null. Numbers, flags and dates keep their type defaults:
        /// 0, false and DateTime.MinValue.
        /// </summary>
        public EConfiguracionBascula()
        {
            Almacen = new EAlmacen();
            TipoCodigoBarras = new ETipoCodigoBarras();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            UnidadMedida = new EUnidadMedida();
            Prefijo = "";
            DigitoVerificador = "";
            Mascara = "";
        }
        /// <summary>
        /// Maps a flat result row onto the nested object graph, routing columns such as
        /// NombreAlmacen, IdUsuarioAlta or ClaveUnidad into the child objects instead of keeping
        /// them flat.
        /// </summary>
        public EConfiguracionBascula(DataRow dr)
        {
            // These must exist first because the assignments below write into their properties.
            Almacen = new EAlmacen();
            TipoCodigoBarras = new ETipoCodigoBarras();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            UnidadMedida = new EUnidadMedida();

            // Every assignment follows one pattern: when ValidaColumna rejects the column, dr is
            // not read and the field gets 0, "" or false.
            IdConfiguracionBascula = Utilerias.ValidaColumna(dr, "IdConfiguracionBascula") ? Convert.ToInt32(dr["IdConfiguracionBascula"]) : 0;
            Prefijo = Utilerias.ValidaColumna(dr, "Prefijo") ? dr["Prefijo"].ToString() : "";
            // && short-circuits, so Convert.ToBoolean runs only when the column passed the check;
            // otherwise the flag is false.
            ImprimePrecio = Utilerias.ValidaColumna(dr, "ImprimePrecio") && Convert.ToBoolean(dr["ImprimePrecio"]);
            ImprimePeso = Utilerias.ValidaColumna(dr, "ImprimePeso") && Convert.ToBoolean(dr["ImprimePeso"]);
            // The value is converted through its text form, so parsing follows the current
            // culture. A rejected column gives 1900-01-01, not the DateTime.MinValue left by the
            // parameterless constructor.
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? Convert.ToDateTime(dr["FechaHoraAlta"].ToString()) : new DateTime(1900, 1, 1);
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? Convert.ToDateTime(dr["FechaHoraCambio"].ToString()) : new DateTime(1900, 1, 1);
            Baja = Utilerias.ValidaColumna(dr, "Baja") && Convert.ToBoolean(dr["Baja"]);
            DigitoVerificador = Utilerias.ValidaColumna(dr, "DigitoVerificador") ? dr["DigitoVerificador"].ToString() : "";
            Mascara = Utilerias.ValidaColumna(dr, "Mascara") ? dr["Mascara"].ToString() : "";
            NumeroDecimalesPrecio = Utilerias.ValidaColumna(dr, "NumeroDecimalesPrecio") ? Convert.ToInt32(dr["NumeroDecimalesPrecio"]) : 0;
            NumeroDecimalesPeso = Utilerias.ValidaColumna(dr, "NumeroDecimalesPeso") ? Convert.ToInt32(dr["NumeroDecimalesPeso"]) : 0;

            Almacen.IdAlmacen = Utilerias.ValidaColumna(dr, "IdAlmacen") ? Convert.ToInt32(dr["IdAlmacen"]) : 0;
            Almacen.Almacen = Utilerias.ValidaColumna(dr, "NombreAlmacen") ? dr["NombreAlmacen"].ToString() : "";
            // Writes through Almacen.Empresa, so this relies on EAlmacen's constructor leaving
            // Empresa non-null.
            Almacen.Empresa.IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa") ? Convert.ToInt32(dr["IdEmpresa"]) : 0;
            Almacen.Empresa.Nombre = Utilerias.ValidaColumna(dr, "NombreEmpresa") ? dr["NombreEmpresa"].ToString() : "";

            TipoCodigoBarras.IdTipoCodigoBarras = Utilerias.ValidaColumna(dr, "IdTipoCodigoBarras") ? Convert.ToInt32(dr["IdTipoCodigoBarras"]) : 0;
            TipoCodigoBarras.TipoCodigoBarras = Utilerias.ValidaColumna(dr, "TipoCodigoBarras") ? dr["TipoCodigoBarras"].ToString() : "";
            TipoCodigoBarras.RegexCodigoBarras = Utilerias.ValidaColumna(dr, "RegexCodigoBarras") ? dr["RegexCodigoBarras"].ToString() : "";

            // Only the id and user name of each audit user are filled, taken from separately named
            // column pairs for the creating user and the changing user.
            UsuarioAlta.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? Convert.ToInt32(dr["IdUsuarioAlta"]) : 0;
            UsuarioAlta.Usuario = Utilerias.ValidaColumna(dr, "UsuarioAlta") ? dr["UsuarioAlta"].ToString() : "";
            UsuarioCambio.IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? Convert.ToInt32(dr["IdUsuarioCambio"]) : 0;
            UsuarioCambio.Usuario = Utilerias.ValidaColumna(dr, "UsuarioCambio") ? dr["UsuarioCambio"].ToString() : "";

            // The unit columns have their own names (DescripcionUnidad, FactorConversionUnidad)
            // that map to Descripcion and FactorConversion; a rejected factor column gives 0.
            UnidadMedida.IdUnidadMedida = Utilerias.ValidaColumna(dr, "IdUnidadMedida") ? Convert.ToInt32(dr["IdUnidadMedida"]) : 0;
            UnidadMedida.ClaveUnidad = Utilerias.ValidaColumna(dr, "ClaveUnidad") ? dr["ClaveUnidad"].ToString() : "";
            UnidadMedida.Descripcion = Utilerias.ValidaColumna(dr, "DescripcionUnidad") ? dr["DescripcionUnidad"].ToString() : "";
            UnidadMedida.FactorConversion = Utilerias.ValidaColumna(dr, "FactorConversionUnidad") ? Convert.ToDecimal(dr["FactorConversionUnidad"]) : 0;
        }
    }
    /// <summary>
    /// Flat input shape: related entities appear only as ids, and there are no audit fields and no
    /// Baja flag.
    /// </summary>
    public class EConfiguracionBasculaAgregar
    {
        public int IdConfiguracionBascula { get; set; }
        public int IdAlmacen { get; set; }
        public int IdTipoCodigoBarras { get; set; }
        public string Prefijo { get; set; }
        public bool ImprimePrecio { get; set; }
        public bool ImprimePeso { get; set; }
        public string DigitoVerificador { get; set; }
        public string Mascara { get; set; }
        public int NumeroDecimalesPrecio { get; set; }
        public int NumeroDecimalesPeso { get; set; }
        /// <summary>
        /// Nullable, so a configuration can be written with no unit at all; null and 0 are distinct
        /// values here.
        /// </summary>
        public int? IdUnidadMedida { get; set; }
    }

}
