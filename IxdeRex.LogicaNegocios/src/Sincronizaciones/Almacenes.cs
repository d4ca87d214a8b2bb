/*
 * Imports warehouse rows from a DataTable into the session's company and reports each step through
 * the Progreso object passed in. Zones and the company's existing warehouses are loaded once,
 * before the loop. For each row, the code resolves the city, adding a "(NINGUNO)" country, state
 * and city chain when the city is unknown, and resolves the zone, creating it and reloading both
 * zone caches when it is missing. A row that matches an existing warehouse is either counted as
 * unchanged or updated, and any other row is added. A failing row is counted and logged and the
 * loop goes on; summary counts go into BitacoraExito at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
    /// <summary>
    /// Holds no fields, so all working state lives in locals and in the Progreso object the caller
    /// passes in.
    /// </summary>
    public static class Almacenes
    {
        /// <summary>
		/// Importa el contenido de una tabla a Datos utilizando un progreso.
		/// </summary>
		public static void ImportarDesdeExcel(EToken Token, ESesion Sesion, DataTable dtAlmacenes, Progreso ReportarProgreso)
		{
			// This outer catch covers the argument check and the lookups made before the loop; an
			// exception here ends the whole import with a Terminado step.
			try
			{
				// The exception thrown here is caught by the outer catch, so the caller never sees
				// it and gets a Terminado step only when ReportarProgreso is not null.
				if (Token == null || Sesion == null || ReportarProgreso == null) throw new ArgumentNullException(Token == null ? "token" : "Sesión");
				// A null table is not an error and produces a single Terminado step.
				if (dtAlmacenes != null)
				{
					ReportarProgreso.Add(new PasoProgreso("Importando " + dtAlmacenes.Rows.Count.ToString() + " Almacenes.", EEstatusProgreso.Progreso, ""));
					// Set before the loop so that every "Avance" message can show processed over
					// total, e.g. "3/10".
					ReportarProgreso.TotalRegistros = dtAlmacenes.Rows.Count;

					// crear los diccionarios auxiliares con nombres de registros
					Dictionary<string, int> dicZonas = new Dictionary<string, int>();
                    string nombreAlmacen = string.Empty;

					// traer las zonas del sistema y cargarlas en el diccionario
					DataTable dtZonas = Zonas.ObtenerZonas(Token.IdLicencia, Token.IdUsuario);
					foreach (DataRow zona in dtZonas.Rows)
					{
                        // Keys are upper-cased so the per-row lookup ignores case; when two zones
                        // differ only in case, the first one read keeps its id.
                        if (!dicZonas.ContainsKey(zona["Nombre"].ToString().ToUpperInvariant()))
                            dicZonas.Add(zona["Nombre"].ToString().ToUpperInvariant(), Convert.ToInt32(zona["IdZona"].ToString()));
                    }


                    // RegistrosExito counts updated rows, RegistrosExito2 counts added rows and
                    // RegistrosExitoIgnorado counts unchanged rows; together they feed the three
                    // summary lines.
                    int RegistrosExito = 0;
                    int RegistrosExito2 = 0;
                    int RegistrosExitoIgnorado = 0;
                    int IdPredeterminado = 0;
                    // Telefono, Latitud and Longitud keep these values for the whole import; the
                    // row's phone goes through the Telefono1 column instead.
                    string Telefono = "";
                    decimal Latitud =0;
                    decimal Longitud = 0;

                    // Loaded once, so a warehouse added earlier in this loop is not in the list,
                    // and a later row with the same name also goes to the add branch.
                    List<EAlmacen> eAlmacenes =  LNAlmacen.ObtenerAlmacenes(Token, Sesion, Sesion.IdEmpresa);
                    List<EEmpresa> eEmpresas = LNEmpresa.Obtener(Token, Sesion);
                    List<EZona> eZonas = LNZona.ObtenerZonas(Token, Sesion);


                    // revisar la tabla de datos e agregar, si ya existe, y si tuvo cambios actualizar, si es nuevo, agregar.
                    foreach (DataRow Almacenes in dtAlmacenes.Rows)
					{
						try
						{
                            // Matched by the trimmed city name; 0 means no city was found and
                            // triggers the creation below.
                            int idCiudad = Ciudades.ObteneridCiudadPorNombre(Token.IdLicencia, Token.IdUsuario, Almacenes["Ciudad"].ToString().Trim());
                            // If no company matches Sesion.IdEmpresa, Empresa.Nombre throws on the
                            // next line and the per-row catch counts the row as an error.
                            EEmpresa Empresa = eEmpresas.AsEnumerable().Where(u => u.IdEmpresa == Sesion.IdEmpresa).FirstOrDefault();
                            // An existing warehouse matches on its trimmed name and its company
                            // name, with case-sensitive comparisons.
                            EAlmacen Almacen = eAlmacenes.AsEnumerable().Where(u => u.Almacen.Trim() == (Almacenes["Almacen"].ToString().Trim()) && u.Empresa.ToString() == Empresa.Nombre.ToString()).FirstOrDefault();

                            // The placeholder country must exist before its state and the state
                            // before the city; each lookup is repeated after the add to obtain the
                            // new id.
                            if (idCiudad == 0)
                            {
                                int idPainsPredeterminado = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)");
                                if (idPainsPredeterminado == 0)
                                {
                                    Paises.AgregarPais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)");
                                    idPainsPredeterminado = Paises.ObtenerIdPaisPorNombrePais(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)");
                                }
                                int idEstadoPredeterminado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, idPainsPredeterminado, "(NINGUNO)");
                                if (idEstadoPredeterminado == 0)
                                {
                                    Estados.AgregarEstado(Token.IdLicencia, Token.IdUsuario, "(NINGUNO)", idPainsPredeterminado);
                                    idEstadoPredeterminado = Estados.ObtenerIdEstadoPorNombreEstado(Token.IdLicencia, Token.IdUsuario, idPainsPredeterminado, "(NINGUNO)");
                                }
                                idCiudad = Ciudades.AgregarCiudadRetornaId(Token.IdLicencia, Token.IdUsuario, Almacenes["Ciudad"].ToString().Trim(), idEstadoPredeterminado);
                            }


                            // This upper-cased, trimmed value is both the dictionary key and the
                            // name under which a missing zone is created.
                            string tablaLower = Almacenes["Zona"].ToString().ToUpperInvariant().Trim();
                            if (!dicZonas.ContainsKey(tablaLower))
                            {
                                Zonas.AgregarZona(Token.IdLicencia, Token.IdUsuario, tablaLower);
                                // The dictionary is rebuilt from scratch so that it holds the new
                                // zone's id. eZonas is reloaded too, because Zona2 is read from
                                // eZonas and not from dicZonas.
                                dicZonas.Clear();
                                dtZonas = Zonas.ObtenerZonas(Token.IdLicencia, Token.IdUsuario);
                                foreach (DataRow Zona in dtZonas.Rows)
                                {
                                    if (!dicZonas.ContainsKey(Zona["Nombre"].ToString().ToUpperInvariant()))
                                        dicZonas.Add(Zona["Nombre"].ToString().ToUpperInvariant(), Convert.ToInt32(Zona["IdZona"].ToString()));
                                }

                                eZonas = LNZona.ObtenerZonas(Token, Sesion);
                            }
                            // Supplies the IdZona used by the comparison, the update and the add;
                            // a cell "norte " finds the zone "NORTE".
                            EZona Zona2 = eZonas.AsEnumerable().Where(z => z.Nombre.ToUpperInvariant().Trim() == Almacenes["Zona"].ToString().ToUpperInvariant().Trim()).FirstOrDefault();

                            if (Almacen != null)
                            {
                                // A row counts as unchanged only if every compared field is equal;
                                // the stored values are trimmed but the cell values are not, so a
                                // cell with extra spaces always looks changed.
                                // Referencia_Domicilio and the manager and supervisor keys are
                                // compared too.
                                if (Almacen.Almacen == Almacenes["Almacen"].ToString() && Almacen.Zona.IdZona.ToString() == Zona2.IdZona.ToString() && Almacen.Ciudad.IdCiudad.ToString().Trim() == idCiudad.ToString() && Almacen.Calle.Trim() == Almacenes["Calle"].ToString() && Almacen.NoExt.Trim() == Almacenes["No_Ext"].ToString() && Almacen.NoInt.Trim() == Almacenes["No_Int"].ToString() && Almacen.Colonia.Trim() == Almacenes["Colonia"].ToString() && Almacen.Municipio.Trim() == Almacenes["Municipio"].ToString() && Almacen.CP.Trim() == Almacenes["CP"].ToString() && Almacen.Telefono1.Trim() == Almacenes["Telefono1"].ToString() && Almacen.ReferenciaDomicilio.Trim() == Almacenes["Referencia_Domicilio"].ToString() && Almacen.ClaveGerente.Trim() == Almacenes["Clave_Gerente"].ToString() && Almacen.ClaveSupervisor.Trim() == Almacenes["Clave_Supervisor"].ToString())
                                {
                                    // Unchanged rows also raise the Progreso success count, so
                                    // that total covers unchanged, updated and added rows alike.
                                    RegistrosExitoIgnorado++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + "Almacenes.", EEstatusProgreso.Progreso, ""));
                                }
                                else
                                {
                                    // The sheet has no columns for the tax percentages and the
                                    // AdminPAQ id and code, so the stored ones are sent back. The
                                    // geographic reference is not read into EAlmacen and still gets
                                    // Telefono's empty value.
                                    bool Resultado = IxdeRex.Almacenes.ModificarAlmacen(Token.IdLicencia, Token.IdUsuario, Almacen.IdAlmacen, Sesion.IdEmpresa, Zona2.IdZona, Almacenes["Almacen"].ToString(), idCiudad, Telefono, Almacen.PorcentajeImpuestos, Almacen.PorcentajeImpuestosEsp, Almacenes["Calle"].ToString(), Almacenes["No_Ext"].ToString(), Almacenes["No_Int"].ToString(), Almacenes["Colonia"].ToString(), Almacenes["Referencia_Domicilio"].ToString(), Almacenes["Municipio"].ToString(), Almacenes["CP"].ToString(), Almacenes["Clave_Gerente"].ToString(), Almacenes["Telefono1"].ToString(), LNAlmacen.ObtenerIdAlmacenAdminPAQ(Token, Sesion, Almacen.IdAlmacen), Almacen.CodigoAlmacenAdminPAQ, Almacenes["Clave_Supervisor"].ToString());
                                    // On false the row is counted as an error, noted in
                                    // BitacoraError and logged with a custom message.
                                    if (Resultado)
                                    {
                                        RegistrosExito++;
                                        ReportarProgreso.RegistrosExito++;
                                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Almacenes.", EEstatusProgreso.Progreso, ""));
                                    }
                                    else
                                    {
                                        ReportarProgreso.RegistrosError++;
                                        // Entries in BitacoraError and BitacoraExito follow the
                                        // form "Tipo| mensaje ||" and are appended one after
                                        // another.
                                        ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al actualizar el almacen: " + Almacenes["Almacen"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";

                                        LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al actualizar el almacen " + Almacenes["Almacen"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
                                    }
                                }
                            }
                            else
                            {
                             // The new warehouse counts as added only when the returned table has
                             // at least one row; an empty table is treated as a failed add.
                             DataTable dtAlmacen = (IxdeRex.Almacenes.AgregarAlmacen(Token.IdLicencia, Token.IdUsuario, Sesion.IdEmpresa, Zona2.IdZona, Almacenes["Almacen"].ToString(), idCiudad, Telefono, Latitud, Longitud, Almacenes["Calle"].ToString(), Almacenes["No_Ext"].ToString(), Almacenes["No_Int"].ToString(), Almacenes["Colonia"].ToString(), Almacenes["Referencia_Domicilio"].ToString(), Almacenes["Municipio"].ToString(), Almacenes["CP"].ToString(), Almacenes["Clave_Gerente"].ToString(), Almacenes["Telefono1"].ToString(), IdPredeterminado, nombreAlmacen, Almacenes["Clave_Supervisor"].ToString()));

                            if (dtAlmacen.Rows.Count > 0)
                                {

                                    RegistrosExito2++;
                                    ReportarProgreso.RegistrosExito++;
                                    ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Almacenes.", EEstatusProgreso.Progreso, ""));

                                }
                                else
                                {
                                    ReportarProgreso.RegistrosError++;
                                    ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al agregar el almacen: " + Almacenes["Almacen"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";

                                    LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al agregar el almacen " + Almacenes["Almacen"].ToString().Trim(), "Revise un registro anterior para los detalles.", "Sincronizaciones.Clientes.ImportarDesdeExcel.cs");
                                }
                            }

						}
						catch (Exception ex)
						{
							// Any exception in one row is caught here so the loop continues with
							// the next row; the full exception text goes to the error log.
							ReportarProgreso.RegistrosError++;
							ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| Error al importar el almacen: " + Almacenes["Almacen"].ToString().Trim() + " : Revisar la Bitácora de Errores ||";

							LNBitacoras.RegistrarErrorPersonalizado(Token, Sesion, "Fallo al importar el almacen " + Almacenes["Almacen"].ToString(), ex.ToString(), "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
						}

						// Raised for every row, whatever its outcome, after the branch's own
						// "Avance" step. A successful row therefore emits two steps: the first
						// shows the count before this row, e.g. "2/10", and the next shows "3/10".
						ReportarProgreso.RegistrosProcesados++;
                        ReportarProgreso.Add(new PasoProgreso("Avance: " + ReportarProgreso.RegistrosProcesados + "/" + ReportarProgreso.TotalRegistros + " Almacenes.", EEstatusProgreso.Progreso, ""));
                    }

                    // For example, 10 rows with 4 added, 3 updated, 2 unchanged and 1 failing give
                    // the entries 4, 3 and 2; the failing row appears only in BitacoraError.
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se agregaron: " + RegistrosExito2 + " Almacen(es) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Se actualizaron: " + RegistrosExito + " Almacen(es) ||";
                    ReportarProgreso.BitacoraExito = ReportarProgreso.BitacoraExito + "Exito| Sin cambios: " + RegistrosExitoIgnorado + " Almacen(es) ||";

                    // Reports the number of rows in the table, not how many of them succeeded.
                    ReportarProgreso.Add(new PasoProgreso("Almacenes Procesados " + ReportarProgreso.TotalRegistros, EEstatusProgreso.Terminado, ""));
				}
				else
					ReportarProgreso.Add(new PasoProgreso("No ha agregado ningún almacen.", EEstatusProgreso.Terminado, ""));
			}
			catch (Exception ex)
			{
				// ReportarProgreso may be the null argument that raised the exception, so it is
				// checked before use.
				if (ReportarProgreso != null)
				{
					ReportarProgreso.Add(new PasoProgreso("Ocurrió un error al importar los almacenes", EEstatusProgreso.Terminado, ""));
					ReportarProgreso.BitacoraError = ReportarProgreso.BitacoraError + "Error| " + ex.Message + " ||";
				}
				// Logged with the Token and Sesion received, which may be the null arguments that
				// caused the exception.
				LNBitacoras.RegistrarError(Token, Sesion, ex, "Sincronizaciones.Almacenes.ImportarDesdeExcel.cs");
			}
		}
	}
}
