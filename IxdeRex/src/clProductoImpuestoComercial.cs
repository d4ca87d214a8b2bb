/*
 * Turns product-tax rows into clProductoImpuestoComercial lists in three ways: all rows optionally
 * narrowed to one company, the rows of a single product, or a company's rows tied to a
 * modification date. Each method gets a DataTable from ProductosImpuestos and maps every row with
 * code 0 and "Exito!". None of them catch exceptions, so query and conversion errors reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
  public class clProductoImpuestoComercial
  {

    public int IdRespuesta { get; set; }
    public string MensajeRespuesta { get; set; }
    public int IdProductoImpuesto { get; set; }
    public int IdProducto { get; set; }
    public string Tipo { get; set; }
    public string Impuesto { get; set; }
    public string TipoFactor { get; set; }
    public decimal TasaOCuota { get; set; }
    public string Desglosar { get; set; }
    public string AplicarEn { get; set; }
    public int Orden { get; set; }
    /// <summary>
    /// Only the modification-date method reads Baja; the other two leave it false.
    /// </summary>
    public bool Baja { get; set; }

    public clProductoImpuestoComercial()
    { }

    /// <summary>
    /// Leaves Orden and Baja unset, so they keep their defaults of 0 and false.
    /// </summary>
    public clProductoImpuestoComercial(
    int pIdRespuesta, string pMensajeRespuesta)
    {
      this.IdRespuesta = pIdRespuesta;
      this.MensajeRespuesta = pMensajeRespuesta;

      this.IdProductoImpuesto = 0;
      this.Tipo = "";
      this.IdProducto = 0;
      this.Impuesto = "";
      this.TipoFactor = "";
      this.TasaOCuota = 0;
      this.Desglosar = "";
      this.AplicarEn = "";

    }

    public List<clProductoImpuestoComercial> ListaProductosImpuestos(int idLicencia, int idUsuario, int? idEmpresa)
    {
      List<clProductoImpuestoComercial> lstProductosImpuestos = new List<clProductoImpuestoComercial>();
      // A null idEmpresa calls the two-argument overload, and any value calls the three-argument
      // one. Convert.ToInt32 only unwraps the value, so idEmpresa = 5 passes 5.
      DataTable Dt = idEmpresa == null ? ProductosImpuestos.ObtenerProductosImpuestos(idLicencia, idUsuario) : ProductosImpuestos.ObtenerProductosImpuestos(idLicencia, idUsuario, Convert.ToInt32(idEmpresa));
      foreach (DataRow Dr in Dt.Rows)
      {
        // TasaOCuota goes through Convert.ToDecimal, so a DBNull in it or in any integer column
        // throws.
        lstProductosImpuestos.Add(new clProductoImpuestoComercial()
        {
          IdRespuesta = 0,
          MensajeRespuesta = "Exito!",
          IdProductoImpuesto = Convert.ToInt32(Dr["IdProductoImpuesto"]),
          IdProducto = Convert.ToInt32(Dr["IdProducto"]),
          Tipo = Dr["Tipo"].ToString(),
          Impuesto = Dr["Impuesto"].ToString(),
          TipoFactor = Dr["TipoFactor"].ToString(),
          TasaOCuota = Convert.ToDecimal(Dr["TasaOCuota"]),
          Desglosar = Dr["Desglosar"].ToString(),
          AplicarEn = Dr["AplicarEn"].ToString(),
          Orden = Convert.ToInt32(Dr["Orden"])
        });
      }
      return lstProductosImpuestos;
    }

    /// <summary>
    /// Asks the general query by product id instead of by company.
    /// </summary>
    public List<clProductoImpuestoComercial> ListaProductosImpuestosPorIdProducto(int idLicencia, int idUsuario, int IdProducto)
    {
      List<clProductoImpuestoComercial> lstProductosImpuestos = new List<clProductoImpuestoComercial>();
      // The fourth argument is passed as an empty string; the returned rows are mapped exactly as
      // in ListaProductosImpuestos.
      DataTable Dt = ProductosImpuestos.ObtenerProductosImpuestosGeneral(idLicencia, idUsuario, IdProducto, "");
      foreach (DataRow Dr in Dt.Rows)
      {
        lstProductosImpuestos.Add(new clProductoImpuestoComercial()
        {
          IdRespuesta = 0,
          MensajeRespuesta = "Exito!",
          IdProductoImpuesto = Convert.ToInt32(Dr["IdProductoImpuesto"]),
          IdProducto = Convert.ToInt32(Dr["IdProducto"]),
          Tipo = Dr["Tipo"].ToString(),
          Impuesto = Dr["Impuesto"].ToString(),
          TipoFactor = Dr["TipoFactor"].ToString(),
          TasaOCuota = Convert.ToDecimal(Dr["TasaOCuota"]),
          Desglosar = Dr["Desglosar"].ToString(),
          AplicarEn = Dr["AplicarEn"].ToString(),
          Orden = Convert.ToInt32(Dr["Orden"])
        });
      }
      return lstProductosImpuestos;
    }

    public List<clProductoImpuestoComercial> ListaProductosImpuestosPorFechaHoraModificacion(int idLicencia, int idUsuario, int? idEmpresa, DateTime FechaHoraModificacion)
    {
      List<clProductoImpuestoComercial> lstProductosImpuestos = new List<clProductoImpuestoComercial>();
      // Without a company no query runs: Dt stays null and the block below is skipped.
      DataTable Dt = idEmpresa == null ? null : ProductosImpuestos.ObtenerProductosImpuestosPorFechaHoraModificacionDesconectado(idLicencia, idUsuario, Convert.ToInt32(idEmpresa), FechaHoraModificacion);
      if (Dt != null)
      {
        foreach (DataRow Dr in Dt.Rows)
        {
          // Same mapping as the other two methods, plus Baja read with Convert.ToBoolean.
          lstProductosImpuestos.Add(new clProductoImpuestoComercial()
          {
            IdRespuesta = 0,
            MensajeRespuesta = "Exito!",
            IdProductoImpuesto = Convert.ToInt32(Dr["IdProductoImpuesto"]),
            IdProducto = Convert.ToInt32(Dr["IdProducto"]),
            Tipo = Dr["Tipo"].ToString(),
            Impuesto = Dr["Impuesto"].ToString(),
            TipoFactor = Dr["TipoFactor"].ToString(),
            TasaOCuota = Convert.ToDecimal(Dr["TasaOCuota"]),
            Desglosar = Dr["Desglosar"].ToString(),
            AplicarEn = Dr["AplicarEn"].ToString(),
            Orden = Convert.ToInt32(Dr["Orden"]),
            Baja = Convert.ToBoolean(Dr["Baja"])
          });
        }
      }

      // The list is never null; it is empty when idEmpresa is null or no rows come back.
      return lstProductosImpuestos;
    }
  }
}
