/*
 * Maps access-permission rows for a licence and user into clPermiso objects.
 * ObtenerPermisosDeAccesoApp gets a DataTable from Usuarios, copies each row into a new instance
 * with code 0 and "Exito!", and returns the list. The two-argument constructor builds a blank
 * instance carrying a caller-given code and message.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace IxdeRex
{
  public class clPermiso
  {

    public int IdRespuesta { get; set; }
    public string MensajeRespuesta { get; set; }
    public int IdPermiso { get; set; }
    public string Nombre { get; set; }
    public string Permiso { get; set; }
    public string Descripcion { get; set; }
    public int IdPermisoBase { get; set; }
    public int Orden { get; set; }
    public string Referencia { get; set; }
    public int TienePermiso { get; set; }
    public bool Visible { get; set; }

    public clPermiso()
    { }

    public clPermiso(int pIdRespuesta, string pMensajeRespuesta)
    {
      this.IdRespuesta = pIdRespuesta;
      this.MensajeRespuesta = pMensajeRespuesta;
      this.IdPermiso = 0;
      this.Nombre = "";
      this.Permiso = "";
      this.Descripcion = "";
      this.IdPermisoBase = 0;
      this.Orden = 0;
      this.Referencia = "";
      this.TienePermiso = 0;
      this.Visible = false;

    }

    public List<clPermiso> ObtenerPermisosDeAccesoApp(int idLicencia, int idUsuario)
    {
      List<clPermiso> ListaObjetos = new List<clPermiso>();
      // The query runs before the try, so an exception thrown by it reaches the caller instead of
      // being logged.
      DataTable Dt = Usuarios.ObtenerPermisosDeAccesoApp(idLicencia, idUsuario);
      try
      {
        // A row that fails to convert ends the loop, and the rows already added are still
        // returned. For example, a DBNull IdPermiso has a ToString of "", which int.Parse rejects.
        // TienePermiso is fixed at 1 for every row rather than read, and a DBNull IdPermisoBase
        // becomes 0.
        foreach (DataRow Dr in Dt.Rows)
          ListaObjetos.Add(new clPermiso()
          {
            IdRespuesta = 0,
            MensajeRespuesta = "Exito!",
            IdPermiso = int.Parse(Dr["IdPermiso"].ToString()),
            Nombre = Dr["Nombre"].ToString(),
            Permiso = Dr["Permiso"].ToString(),
            Descripcion = Dr["Descripcion"].ToString(),
            IdPermisoBase = Dr["IdPermisoBase"] == DBNull.Value ? 0 : int.Parse(Dr["IdPermisoBase"].ToString()),
            Orden = Convert.ToInt32(Dr["Orden"]),
            Referencia = Dr["Referencia"].ToString(),
            TienePermiso = 1,
            Visible = Convert.ToBoolean(Dr["Visible"]),

          });
      }
      catch (Exception ex)
      {
        Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPermiso.cs");
      }
      return ListaObjetos;
    }

  }
}
