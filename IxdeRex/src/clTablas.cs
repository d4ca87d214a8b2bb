using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex
{
  /// <summary>
  /// Record count per table name, used to size what can be imported for a licence.
  /// </summary>
  public class clTablas
  {
    public int IdRespuesta { get; set; }
    public string MensajeRespuesta { get; set; }
    public string Tabla { get; set; }
    public int Registros { get; set; }

    public clTablas()
    { }

    public clTablas(int pIdRespuesta, string pMensajeRespuesta)
    {
      this.IdRespuesta = pIdRespuesta;
      this.MensajeRespuesta = pMensajeRespuesta;
      this.Tabla = "";
      this.Registros = 0;
    }

    /// <summary>
    /// Company-scoped counts are summed per table across all the companies given, then general
    /// tables are appended. An empty company list returns only the general counts.
    /// </summary>
    public List<clTablas> ObtenerCantidadRegistrosTablas(int idLicencia, int idUsuario, IEnumerable<int> IdEmpresas)
    {
      List<clTablas> ListaObjetos = new List<clTablas>();
      try
      {
        //Hay que obtener la cantidad de registros tomando en cuenta de manera particular por cada empresa, para que en caso de que alguna licencia elimine alguna empresa, algún registro asociado a esa empresa no pueda importarse, ya que debido a conflictos el sincronizador no estaría capacitado de migrar datos en tablas que dependan de una empresa que no existe
        foreach (int IdEmpresa in IdEmpresas)
        {
          // Row 0 is used for the licence type, so a company id with no row throws and the whole
          // result stops at what was already collected.
          DataTable Empresa = Empresas.ObtenerEmpresa(idLicencia, idUsuario, IdEmpresa);

          //Bloque para tratar de manera particular al registro de tabla ConfiguracionesEmpresas para que lo valide con la licencia
          DataTable DtConfiguracionesEmpresas = ConfiguracionesEmpresas.ObtenerConfiguracionesEmpresas(idLicencia, idUsuario, IdEmpresa);
          IEnumerable<DataRow> QConfiguracionesEmpresas;
          if (DtConfiguracionesEmpresas != null && DtConfiguracionesEmpresas.Rows.Count > 0)
          {
            // A configuration row counts only if its flag set includes the company's licence type.
            // For example, a flag of 3 includes type 1 and type 2 but not type 4.
            QConfiguracionesEmpresas = from dr in DtConfiguracionesEmpresas.AsEnumerable()
                                       where ((Entidades.ETipoLicencia)dr["TipoLicenciaFlag"]).HasFlag((Entidades.ETipoLicencia)Empresa.Rows[0]["IdTipoLicencia"])
                                       select dr;
            if (QConfiguracionesEmpresas.Any())
            {
              DtConfiguracionesEmpresas = QConfiguracionesEmpresas.CopyToDataTable();
              // The name is ConfiguracionesEmpresa, without the s, and is added only when at least
              // one row matches.
              ListaObjetos.Add(new clTablas() { IdRespuesta = 0, MensajeRespuesta = "Exito!", Tabla = "ConfiguracionesEmpresa", Registros = DtConfiguracionesEmpresas.Rows.Count });
            }
          }
          //End bloque

          //Bloque para guardar todo lo demas una vez finalizado el bloque anterior
          DataTable Dt = Generales.ObtenerCantidadRegistrosTablas(idLicencia, idUsuario, IdEmpresa);
          foreach (DataRow Dr in Dt.Rows)
          {
            ListaObjetos.Add(new clTablas()
            {
              IdRespuesta = 0,
              MensajeRespuesta = "Exito!",
              Tabla = Dr["Tabla"].ToString(),
              Registros = Convert.ToInt32(Dr["Registros"]),
            });
          }
        }
        // The grouping adds up counts for the same table across companies. For example, Productos
        // with 10 in one company and 5 in another becomes a single 15.
        if (ListaObjetos.Count > 0)
          ListaObjetos = ListaObjetos.GroupBy(Tabla => new { Tabla.IdRespuesta, Tabla.MensajeRespuesta, Tabla.Tabla }).Select(Grupo => new clTablas() { IdRespuesta = Grupo.Key.IdRespuesta, MensajeRespuesta = Grupo.Key.MensajeRespuesta, Tabla = Grupo.Key.Tabla, Registros = Grupo.Sum(Tabla => Tabla.Registros) }).ToList();
        //End bloque
        //Bloque para traer los datos de las tablas generales, que no estan asociadas a una empresa
        DataTable DtGeneral = Generales.ObtenerCantidadRegistrosTablas(idLicencia, idUsuario);
        // General rows are added after the grouping, so if a name also appears among the company
        // tables it will show up twice.
        if (DtGeneral != null && DtGeneral.Rows.Count > 0)
          ListaObjetos.AddRange(from dr in DtGeneral.AsEnumerable()
                                select new clTablas
                                {
                                  IdRespuesta = 0,
                                  MensajeRespuesta = "Exito!",
                                  Tabla = dr["Tabla"].ToString(),
                                  Registros = Convert.ToInt32(dr["Registros"]),
                                });
        //End bloque
      }
      catch (Exception ex)
      {
        Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clTablas.cs");
      }
      return ListaObjetos;
    }
  }
}
