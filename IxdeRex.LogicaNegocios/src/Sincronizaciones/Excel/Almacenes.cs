using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios.Sincronizaciones.Excel
{
    /// <summary>
    /// Realiza las operaciones dentro de la sincronización
    /// </summary>
    public class Almacenes : IAlmacen
    {
        /// <summary>
        /// Token para cancelar la operación
        /// </summary>
        public CancellationTokenSource TokenCancelacion { get; set; }

        public Almacenes()
        {
            // Each instance has its own cancellation source, which is passed to every progress
            // report.
            TokenCancelacion = new CancellationTokenSource();
        }

        /// <summary>
        /// Realiza la importación de los datos al sistema destino
        /// </summary>
        /// <param name="Token">Token con el que se consumirá el servicio.</param>
        /// <param name="Sesion">Objeto con la información de la sesión iniciada del usuario.</param>
        /// <param name="dtAlmacenes">Tabla con la información a importar.</param>
        /// <param name="ReportarProgreso">Referencia del sistema para reportar el progreso de la operación.</param>
        public void Importar(EToken Token, ESesion Sesion, DataTable dtAlmacenes, Progreso ReportarProgreso)
        {
            // Cancellation ends the import without a final progress step, summary or closing log
            // entry.
            try
            {
                // Validar campos requeridos
                if ((Token == null || Sesion == null || ReportarProgreso == null)) throw new ArgumentNullException((Token == null ? "token" : "Sesión"));
                // A null table is not an error. It only reports that nothing was imported.
                if ((dtAlmacenes != null))
                {
                    //se registro en bitacora que se inicia la importacion
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se inició la importación de almacenes en la empresa: " + Sesion.IdEmpresa);
                    // Agregar paso a la bitácora de progreso
                    ReportarProgreso.Add(new PasoProgreso(("Importando " + dtAlmacenes.Rows.Count + " Almacenes."),
                        EEstatusProgreso.Progreso));
                    // Inicializar el total de registros a procesar
                    ReportarProgreso.TotalRegistros = dtAlmacenes.Rows.Count;
                    //se inicializan los valores
                    string registrosSincronizado = String.Empty;
                    // The zones are loaded once and reloaded only after a row creates a new one,
                    // so every row can look up zone ids from memory.
                    List<EZona> listZonas = LNZona.ObtenerZonas(Token,Sesion);
                    int AgregadosSuccess = 0;
                    int ModificadosSuccess = 0;
                    int SinModificacion = 0;
                    // IdEmpresa, Descripcion, UsuarioComunica, Latitud and Longitud never change.
                    // Every add sends 0 or empty for them; an update sends the stored tax
                    // percentages and AdminPAQ id and code instead, and still UsuarioComunica's
                    // empty value as the geographic reference, which EAlmacen does not read.
                    int IdEmpresa = 0;
                    string Descripcion = "";
                    string UsuarioComunica = "";
                    decimal Latitud = 0;
                    decimal Longitud = 0;
                    // The existing warehouses are read once before the loop. A warehouse added by
                    // an earlier row is not in this list, so a repeated name in the sheet is added
                    // again.
                    List<EAlmacen> listaAlmacenes = LNAlmacen.ObtenerAlmacenes(Token, Sesion, Sesion.IdEmpresa);
                    List<EEmpresa> listaEmpresa = LNEmpresa.Obtener(Token,Sesion);
                    // Procesar la tabla de registros
                    foreach (DataRow Almacenes in dtAlmacenes.Rows)
                    {
                        // A failure in one row is logged and counted, and the loop goes on with
                        // the next row.
                        try
                        {
                            //buscar el id de ciudad por nombre
                            int intIdCiudad = Ciudades.ObteneridCiudadPorNombre(Token.IdLicencia, Token.IdUsuario, Almacenes["Ciudad"].ToString().Trim());
                            // This lookup does not depend on the row. It runs again for every row.
                            EEmpresa Empresa = (from u in listaEmpresa.AsEnumerable()
                                                where u.IdEmpresa==Sesion.IdEmpresa
                                                select u).FirstOrDefault();
                            // The warehouse match is by trimmed name within the session company,
                            // compared by company name. With duplicate names only the first is
                            // updated. If the session company is not in listaEmpresa, Empresa is
                            // null and the row fails through the catch below.
                            EAlmacen Almacen = (from u in listaAlmacenes.AsEnumerable()
                                                where u.Almacen.Trim() == Almacenes["Almacen"].ToString().Trim()
                                                && u.Empresa.ToString() == Empresa.Nombre.ToString()
                                                select u).FirstOrDefault();
                            // Validar que exista la ciudad
                            if ((intIdCiudad == 0))
                            {
                                //se busca si existe el pais ninguno o regresa el id a agrega ninguno
                                int intPaisNinguno = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)");
                                // The placeholder country is created only when it is missing. Its
                                // id is then read back because the add call returns none.
                                if ((intPaisNinguno == 0))
                                {
                                    Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)");
                                    // If this lookup still returns 0, the state below is looked up
                                    // and created under country id 0.
                                    intPaisNinguno = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)");
                                }
                                //validar si existe el estado ninguno regresa el id si no lo crea
                                int intEstadoNinguno = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, intPaisNinguno, "(NINGUNO)");
                                // Same create-then-reread pattern as the country, scoped to the
                                // placeholder country.
                                if ((intEstadoNinguno == 0))
                                {
                                    Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)", intPaisNinguno);
                                    intEstadoNinguno = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, intPaisNinguno, "(NINGUNO)");
                                }
                                // A city that is not found is created under the placeholder state
                                // and country, so a row never fails because its city is unknown.
                                intIdCiudad = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario, Almacenes["Ciudad"].ToString().Trim(), intEstadoNinguno);
                            }
                            // Hay zonas separadas por coma?
                            List<string> nombreZonas = Almacenes["Zona"].ToString().Split(',').ToList();
                            // Procesar las zonas
                            bool consultarZonas = false;
                            // A cell such as "Norte, Sur" gives two zones. Blank pieces are
                            // skipped, and names are compared upper-cased and trimmed, so "norte"
                            // matches "NORTE". A new zone is created in upper case.
                            foreach (string zona in nombreZonas)
                            {
                                // Validar que el valor no esté en blanco
                                if (!string.IsNullOrWhiteSpace(zona))
                                {
                                    // Verificar si la zona ya existe
                                    if (!(
                                      from z in listZonas
                                      where z.Nombre.ToUpperInvariant().Trim() == zona.ToUpperInvariant().Trim()
                                      select z).Any())
                                    {
                                        // Crear la zona si no existe
                                        Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, zona.ToUpperInvariant().Trim());
                                        // Se debe obtener las zonas
                                        consultarZonas = true;
                                    }
                                }
                            }
                            // Consultar las zonas en caso de ser necesario
                            if (consultarZonas)
                                listZonas = LNZona.ObtenerZonas(Token, Sesion);



                            // Si existe se actualiza de lo contrario se agrega el almacen
                            if (Almacen != null)
                            {
                                //usar actualizar almacen
                                AlmacenesZonas.CambioEstatusZonasAlmacen(Token.IdLicencia, Token.IdUsuario, Almacen.IdAlmacen, "B");
                                // Procesar las zonas
                                foreach (string zona in nombreZonas)
                                {
                                    // Obtener el ID de la Zona
                                    EZona tbZona = (
                                       from z in listZonas
                                       where z.Nombre.ToUpperInvariant().Trim() == zona.ToUpperInvariant().Trim()
                                       select z).FirstOrDefault();
                                    // Agregar la relación
                                    if (tbZona != null)
                                        AlmacenesZonas.AgregarAlmacenZona(Token.IdLicencia, Token.IdUsuario, Almacen.IdAlmacen, tbZona.IdZona);
                                }
                                // Comparar los valores de los registros
                                EZona Zonas = Almacen.Zona;
                                // Any existing zone id other than zero makes this whole condition
                                // true, so such a warehouse is always sent to ModificarAlmacen
                                // even when every field matches. Only a warehouse whose Zona has
                                // id zero can reach the unchanged branch. If Almacen.Zona, Ciudad
                                // or a text field is null, the exception is caught for this row
                                // only. The stored values are trimmed but the cell values are not,
                                // so a cell with a trailing space counts as a change.
                                if (Almacen.Almacen != Almacenes["Almacen"].ToString() || Zonas.IdZona != 0 ||
                                Almacen.Ciudad.IdCiudad.ToString().Trim() != intIdCiudad.ToString() || Almacen.Calle.Trim() != Almacenes["Calle"].ToString() ||
                                Almacen.NoExt.Trim() != Almacenes["No_Ext"].ToString() || Almacen.NoInt.Trim() != Almacenes["No_Int"].ToString() ||
                                Almacen.Colonia.Trim() != Almacenes["Colonia"].ToString() || Almacen.Municipio.Trim() != Almacenes["Municipio"].ToString() ||
                                Almacen.CP.Trim() != Almacenes["CP"].ToString() || Almacen.Telefono1.Trim() != Almacenes["Telefono1"].ToString())

                                {
                                    //llamar al metodo de actualizar almacen al terminar el registro de zonas
                                    bool Resultado = IxdeRex.Almacenes.ModificarAlmacen(Token.IdLicencia, Token.IdUsuario, Almacen.IdAlmacen, Sesion.IdEmpresa, 0, 
                                        Almacenes["Almacen"].ToString(), intIdCiudad, UsuarioComunica, Almacen.PorcentajeImpuestos, Almacen.PorcentajeImpuestosEsp, 
                                        Almacenes["Calle"].ToString(),Almacenes["No_Ext"].ToString(), Almacenes["No_Int"].ToString(), Almacenes["Colonia"].ToString(),Almacenes["Referencia_Domicilio"].ToString(),
                                        Almacenes["Municipio"].ToString(), Almacenes["CP"].ToString(), Almacenes["Clave_Gerente"].ToString(), Almacenes["Telefono1"].ToString(),
                                        LNAlmacen.ObtenerIdAlmacenAdminPAQ(Token, Sesion, Almacen.IdAlmacen), Almacen.CodigoAlmacenAdminPAQ, Almacenes["Clave_Supervisor"].ToString());
                                    // A false result counts as an error but leaves the zone links
                                    // already written in place.
                                    if (Resultado)
                                    {
                                        ModificadosSuccess++;//si el resultado fue exitoso agrega el numero de registros  
                                        ReportarProgreso.RegistrosExito++;
                                        // RegistrosProcesados is only incremented after this
                                        // branch, so this message shows the count before the
                                        // current row. With 10 rows, the first successful row
                                        // reports 0/10 here and 1/10 after the increment below.
                                        ReportarProgreso.Add(new PasoProgreso(("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Almacenes."), EEstatusProgreso.Progreso));
                                    }
                                    else
                                    {
                                        // Update failures add to RegistrosError and not to
                                        // ModificadosSuccess, so the summary totals leave them
                                        // out.
                                        ReportarProgreso.RegistrosError++;
                                        ReportarProgreso.BitacoraError += "Error| Error al actualizar el almacen: " + Almacenes["Almacen"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar el almacen " + Almacenes["Almacen"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
                                    }
                                }
                                else
                                {
                                    // An unchanged row still counts as a success for the progress
                                    // totals.
                                    SinModificacion++;//si no hubo cambios entonces sin modificacion suma 1
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso(("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Almacenes."), EEstatusProgreso.Progreso));
                                }//end else
                            }
                            else
                            {

                                // A new warehouse gets its zones only after this insert returns a
                                // row. An empty result counts as an error, and no zones are
                                // linked.
                                DataTable dtIdAlmacenAgregado = IxdeRex.Almacenes.AgregarAlmacen(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, 0,
                                    Almacenes["Almacen"].ToString(), intIdCiudad, UsuarioComunica, Latitud, Longitud,
                                    Almacenes["Calle"].ToString(), Almacenes["No_Ext"].ToString(), Almacenes["No_Int"].ToString(), Almacenes["Colonia"].ToString(), Almacenes["Referencia_Domicilio"].ToString(),
                                    Almacenes["Municipio"].ToString(), Almacenes["CP"].ToString(), Almacenes["Clave_Gerente"].ToString(), Almacenes["Telefono1"].ToString(),
                                    IdEmpresa, Descripcion, Almacenes["Clave_Supervisor"].ToString());

                                // Si se agrega correctamente, se relaciona la zona
                                if ((dtIdAlmacenAgregado.Rows.Count > 0))
                                {
                                    // The first column of the first returned row is taken as the
                                    // new warehouse id. It must convert to Int32, or the row
                                    // fails.
                                    int intIdAlmacenInsertado = Convert.ToInt32(dtIdAlmacenAgregado.Rows[0][0]);

                                    // Agregar la(s) zona(s) del almacen
                                    foreach (string zona in nombreZonas)
                                    {
                                        // Obtener el ID de la Zona
                                        EZona tbZona = (
                                           from z in listZonas
                                           where z.Nombre.ToUpperInvariant().Trim() == zona.ToUpperInvariant().Trim()
                                           select z).FirstOrDefault();
                                        // Agregar la relación
                                        if (tbZona != null)
                                            AlmacenesZonas.AgregarAlmacenZona(Token.IdLicencia, Token.IdUsuario, intIdAlmacenInsertado, tbZona.IdZona);
                                    }

                                    AgregadosSuccess++;//si el resultado fue exitoso agrega el numero de registros  
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso(("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Almacenes."), EEstatusProgreso.Progreso));

                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    // The same error entry format is used for add, update and
                                    // unexpected failures, each ending in "||".
                                    ReportarProgreso.BitacoraError += "Error| Error al agregar el almacen: " + Almacenes["Almacen"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar el almacen " + Almacenes["Almacen"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // The text for the user points to the error log, and the full
                            // exception text is written there.
                            ReportarProgreso.RegistrosError++;
                            ReportarProgreso.BitacoraError += "Error| Error al importar el almacen: " + Almacenes["Almacen"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";
                            // Unlike the messages above, the name here is not trimmed.
                            LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el almacen " + Almacenes["Almacen"].ToString(), ex.ToString(), "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
                        }
                        // This runs for every row, including failed ones, so RegistrosProcesados
                        // always ends equal to TotalRegistros, unless cancellation stops the loop.
                        ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso(("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Almacenes."), EEstatusProgreso.Progreso));
                        // Asignación de progreso
                        Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    }//end foreach
                    // Only the three success counts are summarised here. Failures appear only in
                    // BitacoraError and RegistrosError.
                    ReportarProgreso.BitacoraExito += "Exito| Se agregaron: " + AgregadosSuccess + " Almacen(es) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Se actualizaron: " + ModificadosSuccess + " Almacen(es) ||";
                    ReportarProgreso.BitacoraExito += "Exito| Sin cambios: " + SinModificacion + " Almacen(es) ||";
                    // Notificar finalización
                    ReportarProgreso.Add(new PasoProgreso("Almacenes Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado));
                    // Enviar progreso final
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                    //se registro en bitacora que se finaliza la importacion
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "ImportarDatos", "Se finalizó la importación de almacenes en la empresa: " + Sesion.IdEmpresa);

                }
                else ReportarProgreso.Add(new PasoProgreso("No ha agregado ningún almacen.", EEstatusProgreso.Terminado));
                // Asignación de progreso
                Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
            }
            catch (OperationCanceledException)
            {
                // Proceso cancelado
            }
            catch (Exception ex)
            {
                // ReportarProgreso can be null here when the argument check threw, so only the
                // system error log is written.
                if (ReportarProgreso != null)
                {
                    ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los almacenes", EEstatusProgreso.Terminado));
                    // Only the message goes to the user. The full exception goes to the system log
                    // below.
                    ReportarProgreso.BitacoraError += "Error| " + ex.Message + " ||";
                    // Asignación de progreso
                    Sincronizacion.Asignar(Token, Sesion, ReportarProgreso, TokenCancelacion);
                }
                // Registrar en la bitácora del sistema
                LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
            }
        }//end importar
    }
}
