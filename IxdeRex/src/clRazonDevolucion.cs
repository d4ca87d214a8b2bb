/*
 * Loads return reasons for a licence and user through
 * RazonesDevoluciones.ObtenerRazonesDevolucionesCualquierEstatus. Each row, including its Baja
 * flag and its creation and change audit fields, becomes a clRazonDevolucion with code 0 and
 * "Exito!". A row that fails to convert is logged via Sql.RegistrarError, and the list built up to
 * that point is returned.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace IxdeRex
{
  public class clRazonDevolucion
  {

    public int IdRespuesta { get; set; }
    public string MensajeRespuesta { get; set; }
    public int IdRazonDevolucion { get; set; }
    public string Clave { get; set; }
    public string Descripcion { get; set; }
    public int IdUsuarioAlta { get; set; }
    public DateTime FechaHoraAlta { get; set; }
    public int IdUsuarioCambio { get; set; }
    public DateTime FechaHoraCambio { get; set; }
    public bool Baja { get; set; }
    public string UsuarioAlta { get; set; }
    public string UsuarioCambio { get; set; }

    public clRazonDevolucion()
    { }

    public clRazonDevolucion(
    int pIdRespuesta, string pMensajeRespuesta)
    {
      this.IdRespuesta = pIdRespuesta;
      this.MensajeRespuesta = pMensajeRespuesta;

      this.IdRazonDevolucion = 0;
      this.Clave = "";
      this.Descripcion = "";
      this.IdUsuarioAlta = 0;
      // Both audit dates default to 1 January 1900, which parses the same under day-first or
      // month-first cultures.
      this.FechaHoraAlta = DateTime.Parse("01/01/1900");
      this.IdUsuarioCambio = 0;
      this.FechaHoraCambio = DateTime.Parse("01/01/1900");
      this.Baja = false;
      this.UsuarioAlta = "";
      this.UsuarioCambio = "";
    }

    public List<clRazonDevolucion> ObtenerRazonesDevoluciones(int idLicencia, int idUsuario)
    {
      List<clRazonDevolucion> ListaObjetos = new List<clRazonDevolucion>();
      // Outside the try, so errors from the query are not logged here.
      DataTable Dt = RazonesDevoluciones.ObtenerRazonesDevolucionesCualquierEstatus(idLicencia, idUsuario);
      try
      {
        // FechaHoraAlta and FechaHoraCambio are turned into text and re-parsed with
        // DateTime.Parse. A DBNull date therefore becomes "" and throws FormatException, which
        // ends the loop and is logged below.
        foreach (DataRow Dr in Dt.Rows)
          ListaObjetos.Add(new clRazonDevolucion()
          {
            IdRespuesta = 0,
            MensajeRespuesta = "Exito!",
            IdRazonDevolucion = Convert.ToInt32(Dr["IdRazonDevolucion"]),
            Clave = Dr["Clave"].ToString(),
            Descripcion = Dr["Descripcion"].ToString(),
            IdUsuarioAlta = Convert.ToInt32(Dr["IdUsuarioAlta"]),
            FechaHoraAlta = DateTime.Parse(Dr["FechaHoraAlta"].ToString()),
            IdUsuarioCambio = Convert.ToInt32(Dr["IdUsuarioCambio"]),
            FechaHoraCambio = DateTime.Parse(Dr["FechaHoraCambio"].ToString()),
            Baja = Convert.ToBoolean(Dr["Baja"]),
            UsuarioAlta = Dr["UsuarioAlta"].ToString(),
            UsuarioCambio = Dr["UsuarioCambio"].ToString(),
          });
      }
      catch (Exception ex)
      {
        Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clRazonDevolucion.cs");
      }
      return ListaObjetos;
    }
  }
}
