/*
 * Holds the switches and text that decide what a printed ticket shows and how the printer is
 * driven, plus who created or last changed the settings and when. An instance comes either from
 * the parameterless constructor, which only prepares non-null defaults, or from a DataRow, which
 * fills every property column by column. Each column is read only when Utilerias.ValidaColumna(dr,
 * name, false) returns true; otherwise the property falls back to 0, false, "", null or 1 January
 * 1900. The nested Empresa, UsuarioAlta and UsuarioCambio objects are created first and then only
 * partly filled, with an id and a name each.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
  /// <summary>
  /// Marks the type for .NET runtime serialization; the nested EEmpresa and EUsuario references are
  /// part of its state.
  /// </summary>
  [Serializable()]
  public class EConfiguracionTicket
    {
    public int IdConfiguracionTicket { get; set; }
    public int TipoConfiguracionTicket { get; set; }
    public bool Logotipo { get; set; }
    public bool RazonSocial { get; set; }
    public bool RFC { get; set; }
    public bool RegimenFiscal { get; set; }
    public bool LugarExpedicion { get; set; }
    public string FuenteLugarExpedicion { get; set; }
    public string CamposLugarExpedicion { get; set; }
    public bool Telefono { get; set; }
    public string MensajePie { get; set; }
    /// <summary>
    /// The DataRow constructor fills only IdEmpresa and Nombre of this object; other EEmpresa
    /// properties keep whatever EEmpresa's own constructor gives them.
    /// </summary>
    public EEmpresa Empresa { get; set; }
    public bool TelefonoAlmacen { get; set; }
    public bool UnidadProducto { get; set; }
    public bool PrecioUnitario { get; set; }
    public bool Importe { get; set; }
    public bool ImporteConLetra { get; set; }
    public bool SubTotal { get; set; }
    public bool ImporteImpuestos { get; set; }
    public bool ImporteIEPS { get; set; }
    public bool ImporteTotal { get; set; }
    public bool ImporteFormaPago { get; set; }
    public bool ReferenciaPedido { get; set; }
    public bool ObservacionesPedido { get; set; }
    public bool ObservacionesDetalle { get; set; }
    public bool PorcDescuentoDetalle { get; set; }
    public bool CP { get; set; }
    public bool CorreoContacto { get; set; }
    /// <summary>
    /// Only IdUsuario and Usuario are filled from a row, from the IdUsuarioAlta and UsuarioAlta
    /// columns.
    /// </summary>
    public EUsuario UsuarioAlta { get; set; }
    /// <summary>
    /// The DataRow constructor defaults this to 1900-01-01, but the parameterless constructor
    /// leaves it at DateTime.MinValue (0001-01-01), so the "no date" value depends on which
    /// constructor built the object.
    /// </summary>
    public DateTime FechaHoraAlta { get; set; }
    public EUsuario UsuarioCambio { get; set; }
    public DateTime FechaHoraCambio { get; set; }

    public string DescripcionTipoTicket { get; set; }
    public string DescripcionFuenteLugarExpedicion { get; set; }
    public string ComplementoURLLogotipo { get; set; }
    /// <summary>
    /// Despite the name, the DataRow constructor stores the Base64 text of the "Blob" column here,
    /// not a URL; for example the bytes 01 02 03 become "AQID".
    /// </summary>
    public string UrlLogotipo { get; set; }
    public int NumeroImpresiones { get; set; }
    public int NumeroReImpresiones { get; set; }
    public bool UsaDisenador { get; set; }
    /// <summary>
    /// Null both when the column fails the check and when its value is not a boxed int, because "as
    /// int?" yields null for DBNull or for a long or short value.
    /// </summary>
    public int? IdReporte { get; set; }
    public bool AbrirCajon { get; set; }
    public string CadenaAbrirCajon { get; set; }
    public bool CortarPapel { get; set; }
    public string CadenaCortarPapel { get; set; }
    public string AlineacionEncabezado { get; set; }
    public string AlineacionPie { get; set; }
    public string DatosCliente { get; set; }
    public string CamposDatosCliente { get; set; }
    /// <summary>
    /// Read with "as int?" like IdReporte, so a column holding a non-int numeric type gives null
    /// here.
    /// </summary>
    public int? NumeroDecimalesImportes { get; set; }
    public int? NumeroDecimalesUnidades { get; set; }
    public bool NombreEmpresaTicket { get; set; }
    public bool DiasCredito { get; set; }
    public bool DesglosarImpuestos { get; set; }
    public bool DesglosarDescuentos { get; set; }
    public bool MovimientosNegativosVenta { get; set; }
    public bool NumeroArticulos { get; set; }
    public bool TipoCambio { get; set; }

    /// <summary>
    /// Creates the nested objects and sets every string property to "" so callers can read them
    /// without null checks; booleans stay false, ints 0, nullable ints null and both dates
    /// DateTime.MinValue.
    /// </summary>
    public EConfiguracionTicket()
    {
      Empresa = new EEmpresa();
      UsuarioAlta = new EUsuario();
      UsuarioCambio = new EUsuario();
      FuenteLugarExpedicion = "";
      DescripcionFuenteLugarExpedicion = "";
      MensajePie = "";
      DescripcionTipoTicket = "";
      CamposLugarExpedicion = "";
      ComplementoURLLogotipo = "";
      UrlLogotipo = "";
      AlineacionEncabezado = "";
      AlineacionPie = "";
      DatosCliente = "";
      CamposDatosCliente = "";
    }

    /// <summary>
    /// Reads one settings record from a row; columns the check rejects leave defaults, so a row
    /// from a narrower query still builds an object.
    /// </summary>
    public EConfiguracionTicket(DataRow dr)
    {
      // These must be created before the assignments below, which write into their properties;
      // without them the first such line would throw NullReferenceException.
      Empresa = new EEmpresa();
      UsuarioAlta = new EUsuario();
      UsuarioCambio = new EUsuario();

      // Integer columns go through Convert.ToInt32 once the check passes, so a value that cannot
      // be converted throws instead of falling back to 0.
      this.IdConfiguracionTicket = (Utilerias.ValidaColumna(dr, "IdConfiguracionTicket", false) ? Convert.ToInt32(dr["IdConfiguracionTicket"]) : 0);
      this.TipoConfiguracionTicket = (Utilerias.ValidaColumna(dr, "TipoConfiguracionTicket", false) ? Convert.ToInt32(dr["TipoConfiguracionTicket"]) : 0);
      // The && short-circuits, so the column is not read when the check fails; Convert.ToBoolean
      // treats any non-zero number as true and parses "True"/"False" text.
      this.Logotipo = Utilerias.ValidaColumna(dr, "Logotipo", false) && Convert.ToBoolean(dr["Logotipo"]);
      this.RazonSocial = Utilerias.ValidaColumna(dr, "RazonSocial", false) && Convert.ToBoolean(dr["RazonSocial"]);
      this.RFC = Utilerias.ValidaColumna(dr, "RFC", false) && Convert.ToBoolean(dr["RFC"]);
      this.RegimenFiscal = Utilerias.ValidaColumna(dr, "RegimenFiscal", false) && Convert.ToBoolean(dr["RegimenFiscal"]);
      this.LugarExpedicion = Utilerias.ValidaColumna(dr, "LugarExpedicion", false) && Convert.ToBoolean(dr["LugarExpedicion"]);
      this.FuenteLugarExpedicion = (Utilerias.ValidaColumna(dr, "FuenteLugarExpedicion", false) ? dr["FuenteLugarExpedicion"].ToString() : "");
      this.CamposLugarExpedicion = (Utilerias.ValidaColumna(dr, "CamposLugarExpedicion", false) ? dr["CamposLugarExpedicion"].ToString() : "");
      this.Telefono = Utilerias.ValidaColumna(dr, "Telefono", false) && Convert.ToBoolean(dr["Telefono"]);
      this.MensajePie = (Utilerias.ValidaColumna(dr, "MensajePie", false) ? dr["MensajePie"].ToString() : "");
      // The company id comes from the row's IdEmpresa column and is stored on the nested object
      // rather than on this class.
      this.Empresa.IdEmpresa = (Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? Convert.ToInt32(dr["IdEmpresa"]) : 0);
      this.TelefonoAlmacen = Utilerias.ValidaColumna(dr, "TelefonoAlmacen", false) && Convert.ToBoolean(dr["TelefonoAlmacen"]);
      this.UnidadProducto = Utilerias.ValidaColumna(dr, "UnidadProducto", false) && Convert.ToBoolean(dr["UnidadProducto"]);
      this.PrecioUnitario = Utilerias.ValidaColumna(dr, "PrecioUnitario", false) && Convert.ToBoolean(dr["PrecioUnitario"]);
      this.Importe = Utilerias.ValidaColumna(dr, "Importe", false) && Convert.ToBoolean(dr["Importe"]);
      this.ImporteConLetra = Utilerias.ValidaColumna(dr, "ImporteConLetra", false) && Convert.ToBoolean(dr["ImporteConLetra"]);
      this.SubTotal = Utilerias.ValidaColumna(dr, "SubTotal", false) && Convert.ToBoolean(dr["SubTotal"]);
      this.ImporteImpuestos = Utilerias.ValidaColumna(dr, "ImporteImpuestos", false) && Convert.ToBoolean(dr["ImporteImpuestos"]);
      this.ImporteIEPS = Utilerias.ValidaColumna(dr, "ImporteIEPS", false) && Convert.ToBoolean(dr["ImporteIEPS"]);
      this.ImporteTotal = Utilerias.ValidaColumna(dr, "ImporteTotal", false) && Convert.ToBoolean(dr["ImporteTotal"]);
      this.ImporteFormaPago = Utilerias.ValidaColumna(dr, "ImporteFormaPago", false) && Convert.ToBoolean(dr["ImporteFormaPago"]);
      this.ReferenciaPedido = Utilerias.ValidaColumna(dr, "ReferenciaPedido", false) && Convert.ToBoolean(dr["ReferenciaPedido"]);
      this.ObservacionesPedido = Utilerias.ValidaColumna(dr, "ObservacionesPedido", false) && Convert.ToBoolean(dr["ObservacionesPedido"]);
      this.ObservacionesDetalle = Utilerias.ValidaColumna(dr, "ObservacionesDetalle", false) && Convert.ToBoolean(dr["ObservacionesDetalle"]);
      this.PorcDescuentoDetalle = Utilerias.ValidaColumna(dr, "PorcDescuentoDetalle", false) && Convert.ToBoolean(dr["PorcDescuentoDetalle"]);
      this.CP = Utilerias.ValidaColumna(dr, "CP", false) && Convert.ToBoolean(dr["CP"]);
      this.CorreoContacto = Utilerias.ValidaColumna(dr, "CorreoContacto", false) && Convert.ToBoolean(dr["CorreoContacto"]);
      this.UsuarioAlta.IdUsuario = (Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? Convert.ToInt32(dr["IdUsuarioAlta"]) : 0);
      // A missing value becomes 1900-01-01 here, e.g. a row without FechaHoraAlta gives new
      // DateTime(1900, 1, 1).
      this.FechaHoraAlta = (Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? Convert.ToDateTime(dr["FechaHoraAlta"]) : new DateTime(1900, 1, 1));
      this.UsuarioCambio.IdUsuario = (Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? Convert.ToInt32(dr["IdUsuarioCambio"]) : 0);
      this.FechaHoraCambio = (Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? Convert.ToDateTime(dr["FechaHoraCambio"]) : new DateTime(1900, 1, 1));

      // This is the user name from its own column, separate from the numeric IdUsuarioAlta read
      // above.
      UsuarioAlta.Usuario = (Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? dr["UsuarioAlta"].ToString() : "");
      UsuarioCambio.Usuario = (Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? dr["UsuarioCambio"].ToString() : "");
      this.DescripcionTipoTicket = (Utilerias.ValidaColumna(dr, "DescripcionTipoTicket", false) ? dr["DescripcionTipoTicket"].ToString() : "");
      // The company name is read from the NombreEmpresa column, not from a column named Nombre.
      this.Empresa.Nombre = (Utilerias.ValidaColumna(dr, "NombreEmpresa", false) ? dr["NombreEmpresa"].ToString() : "");
      this.DescripcionFuenteLugarExpedicion = (Utilerias.ValidaColumna(dr, "DescripcionFuenteLugarExpedicion", false) ? dr["DescripcionFuenteLugarExpedicion"].ToString() : "");
      this.ComplementoURLLogotipo = (Utilerias.ValidaColumna(dr, "ComplementoURLLogotipo", false) ? dr["ComplementoURLLogotipo"].ToString() : "");
      // Once the check passes the value is cast directly to byte[], so a column that holds
      // anything else throws InvalidCastException instead of giving "".
      this.UrlLogotipo = (Utilerias.ValidaColumna(dr, "Blob", false) ? Convert.ToBase64String((byte[])dr["Blob"]) : "");      
      this.NumeroImpresiones = (Utilerias.ValidaColumna(dr, "NumeroImpresiones", false) ? Convert.ToInt32(dr["NumeroImpresiones"]) : 0);
      this.NumeroReImpresiones = (Utilerias.ValidaColumna(dr, "NumeroReImpresiones", false) ? Convert.ToInt32(dr["NumeroReImpresiones"]) : 0);
      // A row with IdReporte = 7 stored as int yields 7; the same value stored as a long yields
      // null because of the "as" conversion.
      this.IdReporte = (Utilerias.ValidaColumna(dr, "IdReporte", false) ? dr["IdReporte"] as int? : (int?)null);
      this.UsaDisenador = Utilerias.ValidaColumna(dr, "UsaDisenador", false) && Convert.ToBoolean(dr["UsaDisenador"]);
      this.AbrirCajon = Utilerias.ValidaColumna(dr, "AbrirCajon", false) && Convert.ToBoolean(dr["AbrirCajon"]);
      // Copied as plain text with ToString; the constructor does not parse or check its contents.
      this.CadenaAbrirCajon = (Utilerias.ValidaColumna(dr, "CadenaAbrirCajon", false) ? dr["CadenaAbrirCajon"].ToString() : "");
      this.CortarPapel = Utilerias.ValidaColumna(dr, "CortarPapel", false) && Convert.ToBoolean(dr["CortarPapel"]);
      this.CadenaCortarPapel = (Utilerias.ValidaColumna(dr, "CadenaCortarPapel", false) ? dr["CadenaCortarPapel"].ToString() : "");
      this.AlineacionEncabezado = (Utilerias.ValidaColumna(dr, "AlineacionEncabezado", false) ? dr["AlineacionEncabezado"].ToString() : "");
      this.AlineacionPie = (Utilerias.ValidaColumna(dr, "AlineacionPie", false) ? dr["AlineacionPie"].ToString() : "");
      this.DatosCliente = (Utilerias.ValidaColumna(dr, "DatosCliente", false) ? dr["DatosCliente"].ToString() : "");
      this.CamposDatosCliente = (Utilerias.ValidaColumna(dr, "CamposDatosCliente", false) ? dr["CamposDatosCliente"].ToString() : "");
      // Same null rules as IdReporte: a failed check, DBNull or a non-int type all give null.
      this.NumeroDecimalesImportes = (Utilerias.ValidaColumna(dr, "NumeroDecimalesImportes", false) ? dr["NumeroDecimalesImportes"] as int? : (int?)null);
      this.NumeroDecimalesUnidades = (Utilerias.ValidaColumna(dr, "NumeroDecimalesUnidades", false) ? dr["NumeroDecimalesUnidades"] as int? : (int?)null);
      this.NombreEmpresaTicket = Utilerias.ValidaColumna(dr, "NombreEmpresaTicket", false) && Convert.ToBoolean(dr["NombreEmpresaTicket"]);
      this.DiasCredito = Utilerias.ValidaColumna(dr, "DiasCredito", false) && Convert.ToBoolean(dr["DiasCredito"]);
      this.DesglosarImpuestos = Utilerias.ValidaColumna(dr, "DesglosarImpuestos", false) && Convert.ToBoolean(dr["DesglosarImpuestos"]);
      this.DesglosarDescuentos = Utilerias.ValidaColumna(dr, "DesglosarDescuentos", false) && Convert.ToBoolean(dr["DesglosarDescuentos"]);
      this.MovimientosNegativosVenta = Utilerias.ValidaColumna(dr, "MovimientosNegativosVenta", false) && Convert.ToBoolean(dr["MovimientosNegativosVenta"]);
      this.NumeroArticulos = Utilerias.ValidaColumna(dr, "NumeroArticulos", false) && Convert.ToBoolean(dr["NumeroArticulos"]);
      this.TipoCambio = Utilerias.ValidaColumna(dr, "TipoCambio", false) && Convert.ToBoolean(dr["TipoCambio"]);
    }
  }
}
