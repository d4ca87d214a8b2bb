/*
 * Holds per-company inventory settings, optionally tied to a role or user, plus a list of
 * EConfiguracionInventarioAlmacen warehouse entries. The DataRow constructors read each column
 * only when Utilerias.ValidaColumna approves it. A rejected column keeps a fallback (0, "", false,
 * null or a fixed date). An approved column is converted with Convert, so a NULL there makes
 * Convert throw InvalidCastException. Only the nullable ids read with "as int?" survive NULL. Both
 * constructors of the outer class create Almacenes as an empty list.
 */
using System;
using System.Collections.Generic;
using System.Data;


namespace IxdeRex.Entidades
{
    [Serializable]
    public class EConfiguracionInventarios
    {
        public int IdConfiguracionInventarios { get; set; }
        /// <summary>
        /// The DataRow constructor leaves this null when the column is missing, NULL or not a boxed
        /// int, but the parameterless constructor sets 0, so code checking HasValue sees the two
        /// cases differently. IdUsuario behaves the same.
        /// </summary>
        public int? IdRol { get; set; }
        public string Rol { get; set; }
        public int? IdUsuario { get; set; }
        public string Usuario { get; set; }
        public int IdEmpresa { get; set; }
        public string NombreEmpresa { get; set; }
        public int ListaPrecioImportes { get; set; }
        public bool ColTeoricoEnSelectivos { get; set; }
        public bool ColDiferenciasEnSelectivos { get; set; }
        public bool TotalesEnSelectivos { get; set; }
        public string UsuarioInventarioFinal { get; set; }
        public string ContrasenaInventarioFinal { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        /// <summary>
        /// Both constructors assign a new empty list, so this is never null right after
        /// construction.
        /// </summary>
        public List<EConfiguracionInventarioAlmacen> Almacenes { get; set; }
        /// <summary>
        /// Salida and Entrada each carry the same four settings: concept id, concept code, series
        /// and folio. All of them fall back to 0 or "" when their column is missing.
        /// </summary>
        public int IdConceptoDoctoCONTPAQSalida { get; set; }
        public string CodigoConceptoDoctoCONTPAQSalida { get; set; }
        public string SerieSalida { get; set; }
        public int FolioSalida { get; set; }
        public int IdConceptoDoctoCONTPAQEntrada { get; set; }
        public string CodigoConceptoDoctoCONTPAQEntrada { get; set; }
        public string SerieEntrada { get; set; }
        public int FolioEntrada { get; set; }
        public bool UsaDisenador { get; set; }
        /// <summary>
        /// Although nullable, this is read through Convert.ToInt32 with a fallback of 0, so the
        /// DataRow constructor never leaves it null. IdReporteTotales behaves the same.
        /// </summary>
        public int? IdReporteSelectivos { get; set; }
        public int? IdReporteTotales { get; set; }
        /// <summary>
        /// The four print and reprint counts default to 0 in both constructors.
        /// </summary>
        public int NumeroImpresionesSelectivos { get; set; }
        public int NumeroImpresionesTotales { get; set; }
        public int NumeroReImpresionesSelectivos { get; set; }
        public int NumeroReImpresionesTotales { get; set; }
        /// <summary>
        /// The DataRow constructor gives "" when the column is missing, but the parameterless
        /// constructor does not set this, so there it stays null.
        /// </summary>
        public string UrlImpresionDirecta { get; set; }
        public bool UsaDisenadorTotales { get; set; }

        /// <summary>
        /// Sets the ids to 0, the strings to "" and creates the empty Almacenes list. The flags
        /// start false, and the dates, Baja, the print counts and the UsaDisenador flags keep their
        /// type defaults.
        /// </summary>
        public EConfiguracionInventarios()
        {
            IdConfiguracionInventarios = 0;
            IdRol = 0;
            IdUsuario = 0;
            IdEmpresa = 0;
            NombreEmpresa = "";
            ListaPrecioImportes = 0;
            ColDiferenciasEnSelectivos = false;
            ColTeoricoEnSelectivos = false;
            TotalesEnSelectivos = false;
            UsuarioInventarioFinal = "";
            ContrasenaInventarioFinal = "";
            Usuario = "";
            Rol = "";
            Almacenes = new List<EConfiguracionInventarioAlmacen>();
            CodigoConceptoDoctoCONTPAQSalida = "";
            SerieSalida = "";
            CodigoConceptoDoctoCONTPAQEntrada = "";
            SerieEntrada = "";
        }

        /// <summary>
        /// Almacenes is created first, so the instance always has a list even though the lines
        /// below fill only scalar properties.
        /// </summary>
        public EConfiguracionInventarios(DataRow dr, DataTable dtAlmacenes = null)
        {
            Almacenes = new List<EConfiguracionInventarioAlmacen>();
            // Convert.ToInt32 rounds a non-integer source value to the nearest even integer, e.g.
            // 2.5 gives 2 and 3.5 gives 4.
            IdConfiguracionInventarios = Utilerias.ValidaColumna(dr, "IdConfiguracionInventarios") == false ? 0 : Convert.ToInt32(dr["IdConfiguracionInventarios"]);
            IdRol = Utilerias.ValidaColumna(dr, "IdRol") == false ? null : dr["IdRol"] as int?;
            Rol = Utilerias.ValidaColumna(dr, "Rol") == false ? "" : dr["Rol"].ToString();
            IdUsuario = Utilerias.ValidaColumna(dr, "IdUsuario") == false ? null : dr["IdUsuario"] as int?;
            Usuario = Utilerias.ValidaColumna(dr, "Usuario") == false ? "" : dr["Usuario"].ToString();
            IdEmpresa = Utilerias.ValidaColumna(dr, "IdEmpresa") == false ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            NombreEmpresa = Utilerias.ValidaColumna(dr, "NombreEmpresa") == false ? "" : dr["NombreEmpresa"].ToString();
            ListaPrecioImportes = Utilerias.ValidaColumna(dr, "ListaPrecioImportes") == false ? 0 : Convert.ToInt32(dr["ListaPrecioImportes"]);
            // Convert.ToBoolean accepts a boxed bool, or a number where any non-zero value gives
            // true, e.g. 1 is true and 0 is false.
            ColTeoricoEnSelectivos = Utilerias.ValidaColumna(dr, "ColTeoricoEnSelectivos") == false ? false : Convert.ToBoolean(dr["ColTeoricoEnSelectivos"]);
            ColDiferenciasEnSelectivos = Utilerias.ValidaColumna(dr, "ColDiferenciasEnSelectivos") == false ? false : Convert.ToBoolean(dr["ColDiferenciasEnSelectivos"]);
            TotalesEnSelectivos = Utilerias.ValidaColumna(dr, "TotalesEnSelectivos") == false ? false : Convert.ToBoolean(dr["TotalesEnSelectivos"]);
            UsuarioInventarioFinal = Utilerias.ValidaColumna(dr, "UsuarioInventarioFinal") == false ? "" : dr["UsuarioInventarioFinal"].ToString();
            ContrasenaInventarioFinal = Utilerias.ValidaColumna(dr, "ContrasenaInventarioFinal") == false ? "" : dr["ContrasenaInventarioFinal"].ToString();            
            IdUsuarioAlta = Utilerias.ValidaColumna(dr, "IdUsuarioAlta") == false ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            // A missing date column falls back to the fixed DateTime built here rather than
            // DateTime.MinValue. FechaHoraCambio uses the same value.
            FechaHoraAlta = Utilerias.ValidaColumna(dr, "FechaHoraAlta") == false ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            IdUsuarioCambio = Utilerias.ValidaColumna(dr, "IdUsuarioCambio") == false ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            FechaHoraCambio = Utilerias.ValidaColumna(dr, "FechaHoraCambio") == false ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            Baja = Utilerias.ValidaColumna(dr, "Baja") == false ? false : Convert.ToBoolean(dr["Baja"]);
            IdConceptoDoctoCONTPAQSalida = Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQSalida") == false ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQSalida"]);
            CodigoConceptoDoctoCONTPAQSalida = Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoCONTPAQSalida") == false ? "" : dr["CodigoConceptoDoctoCONTPAQSalida"].ToString();
            SerieSalida = Utilerias.ValidaColumna(dr, "SerieSalida") == false ? "" : dr["SerieSalida"].ToString();
            FolioSalida = Utilerias.ValidaColumna(dr, "FolioSalida") == false ? 0 : Convert.ToInt32(dr["FolioSalida"]);
            IdConceptoDoctoCONTPAQEntrada = Utilerias.ValidaColumna(dr, "IdConceptoDoctoCONTPAQEntrada") == false ? 0 : Convert.ToInt32(dr["IdConceptoDoctoCONTPAQEntrada"]);
            CodigoConceptoDoctoCONTPAQEntrada = Utilerias.ValidaColumna(dr, "CodigoConceptoDoctoCONTPAQEntrada") == false ? "" : dr["CodigoConceptoDoctoCONTPAQEntrada"].ToString();
            SerieEntrada = Utilerias.ValidaColumna(dr, "SerieEntrada") == false ? "" : dr["SerieEntrada"].ToString();
            FolioEntrada = Utilerias.ValidaColumna(dr, "FolioEntrada") == false ? 0 : Convert.ToInt32(dr["FolioEntrada"]);
            UsaDisenador = Utilerias.ValidaColumna(dr, "UsaDisenador") == false ? false : Convert.ToBoolean(dr["UsaDisenador"]);
            UsaDisenadorTotales = Utilerias.ValidaColumna(dr, "UsaDisenadorTotales") == false ? false : Convert.ToBoolean(dr["UsaDisenadorTotales"]);
            IdReporteSelectivos = Utilerias.ValidaColumna(dr, "IdReporteSelectivos") == false ? 0 : Convert.ToInt32(dr["IdReporteSelectivos"]);
            IdReporteTotales = Utilerias.ValidaColumna(dr, "IdReporteTotales") == false ? 0 : Convert.ToInt32(dr["IdReporteTotales"]);
            NumeroImpresionesSelectivos = Utilerias.ValidaColumna(dr, "NumeroImpresionesSelectivos") == false ? 0 : Convert.ToInt32(dr["NumeroImpresionesSelectivos"]);
            NumeroImpresionesTotales = Utilerias.ValidaColumna(dr, "NumeroImpresionesTotales") == false ? 0 : Convert.ToInt32(dr["NumeroImpresionesTotales"]);
            NumeroReImpresionesSelectivos = Utilerias.ValidaColumna(dr, "NumeroReImpresionesSelectivos") == false ? 0 : Convert.ToInt32(dr["NumeroReImpresionesSelectivos"]);
            NumeroReImpresionesTotales = Utilerias.ValidaColumna(dr, "NumeroReImpresionesTotales") == false ? 0 : Convert.ToInt32(dr["NumeroReImpresionesTotales"]);
            UrlImpresionDirecta = Utilerias.ValidaColumna(dr, "UrlImpresionDirecta") == false ? "" : dr["UrlImpresionDirecta"].ToString();
        }
    }

    /// <summary>
    /// A single warehouse entry of a configuration's Almacenes list, holding a warehouse id and
    /// name.
    /// </summary>
    [Serializable]
    public class EConfiguracionInventarioAlmacen
    {
        public int IdConfiguracionInventarioAlmacen { get; set; }
        public int IdConfiguracionInventario { get; set; }
        public int? IdAlmacen { get; set; }
        public string Almacen { get; set; }

        /// <summary>
        /// Only Almacen is initialised here; the ids stay 0 and IdAlmacen stays null.
        /// </summary>
        public EConfiguracionInventarioAlmacen()
        {
            Almacen = "";
        }

        public EConfiguracionInventarioAlmacen(DataRow dr)
        {
            IdConfiguracionInventarioAlmacen = Utilerias.ValidaColumna(dr, "IdConfiguracionInventarioAlmacen") == false ? 0 : Convert.ToInt32(dr["IdConfiguracionInventarioAlmacen"]);
            IdConfiguracionInventario = Utilerias.ValidaColumna(dr, "IdConfiguracionInventario") == false ? 0 : Convert.ToInt32(dr["IdConfiguracionInventario"]);
            // A missing, NULL or non-int value gives null here, while the two ids above throw on
            // NULL.
            IdAlmacen = Utilerias.ValidaColumna(dr, "IdAlmacen") == false ? null : dr["IdAlmacen"] as int?;
            Almacen = Utilerias.ValidaColumna(dr, "Almacen") == false ? "" : dr["Almacen"].ToString();
        }
    }
}
