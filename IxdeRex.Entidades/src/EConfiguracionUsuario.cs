/*
 * Stores a user's two page settings, ClassPageContainer and PaginaInicio, each as a
 * ConfiguracionUsuario, and returns their Valor text through an indexer keyed by
 * ConfiguracionUsuario. Both settings start from the static ConfiguracionUsuario members and are
 * replaced with row-built objects when a row supplies IdConfiguracionUsuario.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
  [Serializable()]
  public class EConfiguracionUsuario
  {
    public int IdConfiguracionUsuario { get; set; }
    public int IdUsuario { get; set; }
    public ConfiguracionUsuario ClassPageContainer { get; set; }
    public ConfiguracionUsuario PaginaInicio { get; set; }
    public int IdUsuarioAlta { get; set; }
    public DateTime FechaHoraAlta { get; set; }
    public int IdUsuarioCambio { get; set; }
    public DateTime FechaHoraCambio { get; set; }

    /// <summary>
    /// Leaves the ids at 0 and both dates at DateTime.MinValue; only the two settings get a
    /// starting value.
    /// </summary>
    public EConfiguracionUsuario()
    {
      this.ClassPageContainer = ConfiguracionUsuario.ClassPageContainer;
      this.PaginaInicio = ConfiguracionUsuario.PaginaInicio;
    }
    public EConfiguracionUsuario(DataRow dr)
    {
      this.IdConfiguracionUsuario = (Utilerias.ValidaColumna(dr, "IdConfiguracionUsuario", false) ? Convert.ToInt32(dr["IdConfiguracionUsuario"]) : 0);
      this.IdUsuario = (Utilerias.ValidaColumna(dr, "IdUsuario", false) ? Convert.ToInt32(dr["IdUsuario"]) : 0);
      // Whether a row-built setting is used depends on the IdConfiguracionUsuario column passing
      // the check, not on a ClassPageContainer column; the name and "" are handed to the
      // ConfiguracionUsuario constructor.
      this.ClassPageContainer = (Utilerias.ValidaColumna(dr, "IdConfiguracionUsuario", false) ? new ConfiguracionUsuario(dr, "ClassPageContainer", "") : ConfiguracionUsuario.ClassPageContainer);
      this.PaginaInicio = (Utilerias.ValidaColumna(dr, "IdConfiguracionUsuario", false) ? new ConfiguracionUsuario(dr, "PaginaInicio", "") : ConfiguracionUsuario.PaginaInicio);
      this.IdUsuarioAlta = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? Convert.ToInt32(dr["IdUsuarioAlta"])    : 0);
      // The value is turned into text and parsed back, so Convert.ToDateTime applies the current
      // culture's date format.
      this.FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? Convert.ToDateTime(dr["FechaHoraAlta"].ToString()) : new DateTime(1900, 1, 1));
      this.IdUsuarioCambio = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? Convert.ToInt32(dr["IdUsuarioCambio"])    : 0);
      this.FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? Convert.ToDateTime(dr["FechaHoraCambio"].ToString()) : new DateTime(1900, 1, 1));
    }
    public string this[ConfiguracionUsuario Configuracion]
    {
      get
      {
        // Casting to object makes this a plain reference null test that ignores any == overload on
        // the type.
        if ((object)Configuracion != null)
        {
          if (Configuracion == ConfiguracionUsuario.ClassPageContainer)
            return this.ClassPageContainer.Valor;
          if (Configuracion == ConfiguracionUsuario.PaginaInicio)
            return this.PaginaInicio.Valor;
        }
        // A null key or any key other than the two handled above gives "".
        return "";
      }     
    }
  } 
}
