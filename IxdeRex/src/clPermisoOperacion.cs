/*
 * Loads operation permissions into clPermisoOperacion lists, either for one role and screen or for
 * the whole app. Both methods get a DataTable from Usuarios, copy each row into a new instance
 * marked with code 0 and "Exito!", and return the list. Unlike clPermiso, they read TienePermiso
 * from the row instead of fixing it at 1.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace IxdeRex
{
  public class clPermisoOperacion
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

    public clPermisoOperacion()
    { }

    /// <summary>
    /// Builds a blank instance with ids and TienePermiso at 0, strings empty and Visible false;
    /// only the response code and message come from the caller.
    /// </summary>
    public clPermisoOperacion(int pIdRespuesta, string pMensajeRespuesta)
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

    /// <summary>
    /// The role and screen name are only handed to the query; the row mapping below is identical to
    /// ObtenerPermisosOperacionApp.
    /// </summary>
    public List<clPermisoOperacion> ObtenerPermisosOperacionAppPorPantalla(int idLicencia, int idUsuario, int IdRol, string Pantalla)
    {
      List<clPermisoOperacion> ListaObjetos = new List<clPermisoOperacion>();
      // Called outside the try, so a failure in the query itself propagates to the caller.
      DataTable Dt = Usuarios.ObtenerPermisosOperacionAppPorPantalla(idLicencia, idUsuario, IdRol, Pantalla);
      try
      {
        // Convert.ToInt32 throws on a DBNull cell, which stops the loop. The catch logs the error
        // with this file name, and the partly filled list is returned. IdPermisoBase is the only
        // column that maps DBNull to 0.
        foreach (DataRow Dr in Dt.Rows)
          ListaObjetos.Add(new clPermisoOperacion()
          {
            IdRespuesta = 0,
            MensajeRespuesta = "Exito!",
            IdPermiso = Convert.ToInt32(Dr["IdPermiso"]),
            Nombre = Dr["Nombre"].ToString(),
            Permiso = Dr["Permiso"].ToString(),
            Descripcion = Dr["Descripcion"].ToString(),
            IdPermisoBase = Dr["IdPermisoBase"] == DBNull.Value ? 0 : Convert.ToInt32(Dr["IdPermisoBase"]),
            Orden = Convert.ToInt32(Dr["Orden"]),
            Referencia = Dr["Referencia"].ToString(),
            TienePermiso = Convert.ToInt32(Dr["TienePermiso"]),
            Visible = Convert.ToBoolean(Dr["Visible"])
          });
      }
      catch (Exception ex)
      {
        Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPermisoOperacion.cs");
      }
      return ListaObjetos;
    }

    public List<clPermisoOperacion> ObtenerPermisosOperacionApp(int idLicencia, int idUsuario)
    {
      List<clPermisoOperacion> ListaObjetos = new List<clPermisoOperacion>();
      // As in the per-screen variant, this query sits outside the try, while row conversion errors
      // are logged rather than thrown.
      DataTable Dt = Usuarios.ObtenerPermisosOperacionApp(idLicencia, idUsuario);
      try
      {
        foreach (DataRow Dr in Dt.Rows)
          ListaObjetos.Add(new clPermisoOperacion()
          {
            IdRespuesta = 0,
            MensajeRespuesta = "Exito!",
            IdPermiso = Convert.ToInt32(Dr["IdPermiso"]),
            Nombre = Dr["Nombre"].ToString(),
            Permiso = Dr["Permiso"].ToString(),
            Descripcion = Dr["Descripcion"].ToString(),
            IdPermisoBase = Dr["IdPermisoBase"] == DBNull.Value ? 0 : Convert.ToInt32(Dr["IdPermisoBase"]),
            Orden = Convert.ToInt32(Dr["Orden"]),
            Referencia = Dr["Referencia"].ToString(),
            TienePermiso = Convert.ToInt32(Dr["TienePermiso"]),
            Visible = Convert.ToBoolean(Dr["Visible"])
          });
      }
      catch (Exception ex)
      {
        Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPermisoOperacion.cs");
      }
      return ListaObjetos;
    }
  }
}
