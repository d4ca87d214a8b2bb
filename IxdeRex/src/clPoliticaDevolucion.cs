/*
 * Reads return-policy rows for a licence and user from PoliticasDevoluciones and turns each into a
 * clPoliticaDevolucion with code 0 and "Exito!". Conversion errors are logged through
 * Sql.RegistrarError, and whatever was mapped before the failure is returned.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace IxdeRex
{
  public class clPoliticaDevolucion
  {

    public int IdRespuesta { get; set; }
    public string MensajeRespuesta { get; set; }
    public int IdPoliticaDevolucion { get; set; }
    public string PoliticaDevolucion { get; set; }
    public string Valor { get; set; }
    public int IdUsuarioCambio { get; set; }
    public DateTime FechaHoraCambio { get; set; }
    public string UsuarioCambio { get; set; }

    public clPoliticaDevolucion()
    { }

    public clPoliticaDevolucion(
        int pIdRespuesta, string pMensajeRespuesta)
    {
      this.IdRespuesta = pIdRespuesta;
      this.MensajeRespuesta = pMensajeRespuesta;

      this.IdPoliticaDevolucion = 0;
      this.PoliticaDevolucion = "";
      this.Valor = "";
      this.IdUsuarioCambio = 0;
      // Default date of 1 January 1900; the string parses to the same date whether the current
      // culture reads day or month first.
      this.FechaHoraCambio = DateTime.Parse("01/01/1900");
      this.UsuarioCambio = "";
    }

    public List<clPoliticaDevolucion> ObtenerPoliticasDevoluciones(int idLicencia, int idUsuario)
    {
      List<clPoliticaDevolucion> ListaObjetos = new List<clPoliticaDevolucion>();
      // Outside the try, so an exception here is not logged and reaches the caller.
      DataTable Dt = PoliticasDevoluciones.ObtenerPoliticasDevoluciones(idLicencia, idUsuario);
      try
      {
        // Convert.ToInt32 and Convert.ToDateTime receive the cell object directly, so a DBNull in
        // IdUsuarioCambio or FechaHoraCambio throws and ends the loop.
        foreach (DataRow Dr in Dt.Rows)
          ListaObjetos.Add(new clPoliticaDevolucion()
          {
            IdRespuesta = 0,
            MensajeRespuesta = "Exito!",
            IdPoliticaDevolucion = Convert.ToInt32(Dr["IdPoliticaDevolucion"]),
            PoliticaDevolucion = Dr["PoliticaDevolucion"].ToString(),
            Valor = Dr["Valor"].ToString(),
            IdUsuarioCambio = Convert.ToInt32(Dr["IdUsuarioCambio"]),
            FechaHoraCambio = Convert.ToDateTime(Dr["FechaHoraCambio"]),
            UsuarioCambio = Dr["UsuarioCambio"].ToString(),
          });
      }
      catch (Exception ex)
      {
        Sql.RegistrarError(idLicencia, idUsuario,ex.Message, ex.ToString(), "clPoliticaDevolucion.cs");
      }
      return ListaObjetos;
    }
  }
}
