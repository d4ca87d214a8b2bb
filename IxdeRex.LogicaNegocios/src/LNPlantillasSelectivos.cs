/*
 * Business-layer operations for selective inventory templates: list them with their detail lines,
 * read one, check whether a name exists, add or update one, delete one, and convert one into a
 * selective inventory. Each method first requires Token and Sesion, then calls the data layer
 * under Inventarios. Errors are not thrown back to the caller: a null argument either returns a
 * default quietly or becomes the result message, and other errors are logged through LNBitacoras.
 * AgregarModificar either inserts a template or hands off to Modificar, then replaces the detail
 * lines through LNDetallesPlantillaSelectivo.AgregarDetalle. Modificar reads the stored template
 * first, so it can compare names and log the before and after state.
 */
using IxdeRex.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNPlantillasSelectivos
    {
        #region Obtener

        /// <summary>
        /// Builds the list with two queries, one for the template headers and one for all detail
        /// lines of the same company, warehouse and price list, and then joins them in memory. With
        /// null Token or Sesion, or when nothing is found, the result is an empty list, not null.
        /// </summary>
        public static List<EPlantillaSelectivo> Obtener(EToken Token, ESesion Sesion, int IdEmpresa, int IdAlmacen, int ListaPrecios)
        {
            List<EPlantillaSelectivo> Plantillas = new List<EPlantillaSelectivo>();

            DataTable dtPlantillasSelectivo = new DataTable();
            DataTable dtDetallesPlantillas = new DataTable();

            try
            {
                // The exception thrown here is caught by the empty ArgumentNullException handler
                // below, so missing input returns an empty list and nothing is logged.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                dtPlantillasSelectivo = Inventarios.PlantillasSelectivos.ObtenerPlantillasSelectivos(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen);
                if (dtPlantillasSelectivo != null && dtPlantillasSelectivo.Rows.Count > 0)
                {
                    Plantillas = dtPlantillasSelectivo.AsEnumerable().Select(dr => new EPlantillaSelectivo(dr)).ToList();
                }

                // The details query runs only when at least one template header was read.
                if (Plantillas.Count > 0)
                {
                    dtDetallesPlantillas = Inventarios.DetallesPlantillaSelectivo.ObtenerDetallesPlantillas(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, ListaPrecios);
                    // ToLookup groups the detail lines by template id. Indexing a lookup with a
                    // missing key yields an empty sequence, so a template with no lines gets an
                    // empty list instead of null. Example: lines for templates 3, 3 and 5 give
                    // template 3 two lines, template 5 one line and template 7 none.
                    var DetallesAgrupados = dtDetallesPlantillas.AsEnumerable().Select(dr => new EDetallePlantillaSelectivo(dr)).ToLookup(DP => DP.IdPlantillaInventarioSelectivo);

                    Plantillas.ForEach(P => P.Detalles = DetallesAgrupados[P.IdPlantillaInventarioSelectivo].ToList());
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                // If the failure happens during the details step, the headers already read are
                // still returned, without their lines.
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.PlantillasSelectivos.Obtener");
            }

            return Plantillas;
        }

        /// <summary>
        /// Returns a new, empty EPlantillaSelectivo rather than null when the id is not found or
        /// when input is missing. Detail lines are filled by LNDetallesPlantillaSelectivo.Obtener
        /// for the given price list.
        /// </summary>
        public static EPlantillaSelectivo Obtener(EToken Token, ESesion Sesion, int IdPlantillaInventarioSelectivo, int ListaPrecios)
        {
            EPlantillaSelectivo Plantilla = new EPlantillaSelectivo();
            DataTable dt = new DataTable();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                dt = Inventarios.PlantillasSelectivos.ObtenerPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, IdPlantillaInventarioSelectivo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is used.
                    Plantilla = new EPlantillaSelectivo(dt.Rows[0]);
                    
                    // Cargar los detalles de la plantilla
                    if (Plantilla != null && Plantilla.IdPlantillaInventarioSelectivo > 0)
                    {
                        Plantilla.Detalles = LNDetallesPlantillaSelectivo.Obtener(Token, Sesion, IdPlantillaInventarioSelectivo, ListaPrecios);
                    }
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.PlantillasSelectivos.Obtener");
            }

            return Plantilla;
        }

        #endregion

        #region Existe

        /// <summary>
        /// Returns false both when the name is free and when input is missing or the query fails,
        /// so a false result does not prove the name is free.
        /// </summary>
        public static bool Existe(EToken Token, ESesion Sesion, int IdEmpresa, int IdAlmacen, string Nombre)
        {
            bool bExists = false;

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                bExists = Inventarios.PlantillasSelectivos.ExistePlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, Nombre);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.PlantillasSelectivos.Existe");
            }

            return bExists;
        }

        #endregion

        #region Agregar/Modificar

        /// <summary>
        /// Checks every rule first and gathers all the messages, so the caller sees every problem
        /// at once. A template with id 0 is inserted. A template with a positive id is sent to
        /// Modificar, and its stored detail lines are then replaced with Plantilla.Detalles.
        /// </summary>
        public static EResultado AgregarModificar(EToken Token, ESesion Sesion, EPlantillaSelectivo Plantilla)
        {
            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Plantilla == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : Plantilla == null ? "Plantilla" : "Sesión");

                // IdAlmacen is nullable, and a null warehouse is checked for the name as warehouse
                // 0.
                Boolean bExists = Inventarios.PlantillasSelectivos.ExistePlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, Plantilla.IdEmpresa, Convert.ToInt32(Plantilla.IdAlmacen == null ? 0 : Plantilla.IdAlmacen), Plantilla.Nombre);
                // A duplicate name blocks only new templates. For example, a name that exists with
                // id 0 is rejected, while the same name with id 12 goes on to Modificar, which
                // does its own name check.
                if (bExists && Plantilla.IdPlantillaInventarioSelectivo == 0)
                {
                    Resultado.Info.Mensaje += "La plantilla ya existe en el almacen y empresa seleccionados.\n";
                }

                if (Plantilla.IdEmpresa <= 0) Resultado.Info.Mensaje += "La Empresa no es válida.\n";
                // Only an explicit 0 fails here. A null IdAlmacen is not equal to 0 under lifted
                // comparison, so it passes.
                if (Plantilla.IdAlmacen == 0) Resultado.Info.Mensaje += "El Almacen no es válido.\n";
                if (String.IsNullOrWhiteSpace(Plantilla.Nombre)) Resultado.Info.Mensaje += "El Nombre no es válido.\n";

                if (!String.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                // A new template with an existing name has already returned above, so this branch
                // is reached for a positive id.
                if (bExists || Plantilla.IdPlantillaInventarioSelectivo > 0)
                {
                    Resultado = Modificar(Token, Sesion, Plantilla);
                    
                    // Si se modificó exitosamente, limpiar los detalles existentes
                    if (Resultado.Exito)
                    {
                        // The clear runs only after the header update succeeds, and AgregarDetalle
                        // below re-inserts the current lines. If Detalles is empty, the template
                        // is left with no lines.
                        Inventarios.DetallesPlantillaSelectivo.LimpiarDetallesPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, Plantilla.IdPlantillaInventarioSelectivo);
                    }
                }
                else
                {
                    // The name is trimmed and a null description is stored as an empty string. The
                    // returned table carries the new id in its first row.
                    DataTable dt = Inventarios.PlantillasSelectivos.AgregarPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, Plantilla.IdEmpresa, Plantilla.IdAlmacen, Plantilla.Nombre.Trim(), Plantilla.Descripcion?.Trim() ?? "");
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        Resultado.Exito = true;
                        // The new id is copied into every detail line before the audit entry is
                        // written, so the logged JSON and AgregarDetalle both see lines that point
                        // to the new template.
                        Plantilla.IdPlantillaInventarioSelectivo = Convert.ToInt32(dt.Rows[0]["IdPlantillaInventarioSelectivo"]);

                        // Asignar idplantilla a los detalles
                        Plantilla.Detalles.ForEach(D => D.IdPlantillaInventarioSelectivo = Plantilla.IdPlantillaInventarioSelectivo);
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.PlantillasSelectivos.Agregar", "El usuario :" + Token.IdUsuario + " agregó la plantilla de inventarios:\n\n" + JsonConvert.SerializeObject(Plantilla));
                    }
                    else
                    {
                        Resultado.Exito = false;
                        Resultado.Info.Mensaje = "Ocurrió un error al agregar la plantilla. Consulte la bitácora de errores para más detalles.";
                    }
                }

                // PROCESA DETALLES
                if (Resultado.Exito && Plantilla.Detalles.Count > 0)
                {
                    // A failure on the lines does not reset Exito. Its message is added to the
                    // result, so the result can report success and also carry detail errors.
                    EResultado ResDetalles = LNDetallesPlantillaSelectivo.AgregarDetalle(Plantilla, Token, Sesion, Plantilla.Detalles);
                    if (!ResDetalles.Exito)
                    {
                        Resultado.Info.Mensaje += ResDetalles.Info.Mensaje?.ToString();
                    }
                }
            }
            catch (ArgumentNullException exan)
            {
                // The argument name chosen above becomes the message the caller sees.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = exan.Message;
            }
            catch (InvalidOperationException exio)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = exio.Message;
            }
            catch (Exception ex)
            {
                // Only unexpected errors are written to the error log. The caller gets a generic
                // message that points to that log.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.PlantillasSelectivos.Agregar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al agregar la plantilla. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Validates and updates the template header only. Detail lines are handled by
        /// AgregarModificar.
        /// </summary>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EPlantillaSelectivo Plantilla)
        {
            EResultado Resultado = new EResultado();

            try
            {
                if (Token == null || Plantilla == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : Plantilla == null ? "Plantilla" : "Sesión");

                // The stored state is read with price list 1 so that it can be compared by name
                // and serialized as the "before" part of the audit entry.
                EPlantillaSelectivo PlantillaAnterior = Obtener(Token, Sesion, Plantilla.IdPlantillaInventarioSelectivo, 1);

                // An existing name counts as a conflict only if the trimmed name differs from the
                // stored one. Renaming "Mensual" to "Mensual " is accepted, while renaming it to
                // an existing "Anual" is rejected. A null Nombre reaches Trim here before the
                // blank check below, so it ends in the general handler.
                Boolean bExists = Inventarios.PlantillasSelectivos.ExistePlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, Plantilla.IdEmpresa, Convert.ToInt32(Plantilla.IdAlmacen == null ? 0 : Plantilla.IdAlmacen), Plantilla.Nombre.Trim()) && PlantillaAnterior.Nombre.Trim() != Plantilla.Nombre.Trim();
                if (bExists)
                {
                    Resultado.Info.Mensaje += "La plantilla ya existe en el almacen y empresa seleccionados.\n";
                }

                if (Plantilla.IdEmpresa <= 0) Resultado.Info.Mensaje += "La Empresa no es válida.\n";
                if (Plantilla.IdAlmacen == 0) Resultado.Info.Mensaje += "El Almacen no es válido.\n";
                if (String.IsNullOrWhiteSpace(Plantilla.Nombre)) Resultado.Info.Mensaje += "El Nombre no es válido.\n";

                if (!String.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                {
                    Resultado.Exito = false;
                    return Resultado;
                }

                // IdEmpresa is not passed, so the update sends only the warehouse, the trimmed
                // name and the description.
                bool bModificado = Inventarios.PlantillasSelectivos.ModificarPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, Plantilla.IdPlantillaInventarioSelectivo, Plantilla.IdAlmacen, Plantilla.Nombre.Trim(), Plantilla.Descripcion?.Trim() ?? "");
                if (bModificado)
                {
                    Resultado.Exito = true;
                    // The audit entry holds both JSON snapshots, stored and new, for comparison.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.PlantillasSelectivos.Modificar", "El usuario :" + Token.IdUsuario + " modificó la plantilla :\n\n Antes:\n\n" + JsonConvert.SerializeObject(PlantillaAnterior) + "\n\n Despues:\n\n" + JsonConvert.SerializeObject(Plantilla));
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Mensaje = "Ocurrió un error al modificar la plantilla. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException exan)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = exan.Message;
            }
            catch (InvalidOperationException exio)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = exio.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.PlantillasSelectivos.Agregar");
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al modificar la plantilla. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        #endregion

        #region Borrar

        /// <summary>
        /// Returns false when input is missing or the data layer throws, as well as when the data
        /// layer reports that nothing was deleted.
        /// </summary>
        public static Boolean Eliminar(EToken Token, ESesion Sesion, Int32 IdPlantillaInventarioSelectivo)
        {
            Boolean Eliminada = false;

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Eliminada = Inventarios.PlantillasSelectivos.EliminarPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, IdPlantillaInventarioSelectivo);
            }
            catch (ArgumentNullException) { }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNInventarios.PlantillasSelectivos.Eliminar");
            }

            return Eliminada;
        }

        #endregion

        #region Extensions

        /// <summary>
        /// Convierte una plantilla en un inventario selectivo para que este pueda guardarse como uno.
        /// </summary>
        /// <param name="Plantilla"></param>
        /// <returns></returns>
        public static EInventarioSelectivo ToSelectivo(this EPlantillaSelectivo Plantilla)
        {
            // A null template yields an empty inventory rather than null.
            if (Plantilla == null) return new EInventarioSelectivo();

            // The template id is kept as IdPlantillaSelectivo to link the inventory to its source.
            // A null warehouse becomes 0, UsuarioAlta is taken from the template's UsuarioCambio,
            // and the detail lines are converted with the template passed along.
            EInventarioSelectivo Selectivo = new EInventarioSelectivo()
            {
                IdPlantillaSelectivo = Plantilla.IdPlantillaInventarioSelectivo,
                IdEmpresa = Plantilla.IdEmpresa,
                IdAlmacen = Plantilla.IdAlmacen ?? 0,
                Nombre = Plantilla.Nombre,
                Descripcion = Plantilla.Descripcion,
                UsuarioAlta = Plantilla.UsuarioCambio,
                Detalles = Plantilla.Detalles.ToDetallesSelectivo(Plantilla),
                FechaHoraAlta = Plantilla.FechaHoraAlta
            };

            return Selectivo;
        }

        #endregion
    }
}
