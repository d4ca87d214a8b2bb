/*
 * Business logic for selective inventories: it converts an EInventarioSelectivo into template and
 * printable shapes, and wraps the data-access calls on InventariosSelectivos and
 * DetallesInventarioSelectivo. Every data method first checks Token and Sesion, builds entities
 * from DataTable rows and, for reads, attaches details. On failure it returns a default value such
 * as an empty list, a blank entity or false, instead of throwing. AgregarModificar validates the
 * header, then either calls Modificar and clears the stored details or inserts a new header. It
 * then re-adds every detail from the entity and reloads them, so the in-memory list replaces what
 * was stored.
 */
using IxdeRex.Entidades;
using static IxdeRex.Inventarios;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNInventariosSelectivos
    {
        /// <summary>
        /// A null source yields an empty template rather than null. The template's UsuarioCambio is
        /// taken from UsuarioAlta. The source itself is passed with its details so the detail
        /// conversion can read header data.
        /// </summary>
        public static EPlantillaSelectivo ToPlantilla(this EInventarioSelectivo Selectivo)
        {
            if (Selectivo == null)
                return new EPlantillaSelectivo();

            var Plantilla = new EPlantillaSelectivo
            {
                IdPlantillaInventarioSelectivo = Selectivo.IdPlantillaSelectivo,
                IdEmpresa = Selectivo.IdEmpresa,
                IdAlmacen = Selectivo.IdAlmacen,
                Nombre = Selectivo.Nombre,
                Descripcion = Selectivo.Descripcion,
                UsuarioCambio = Selectivo.UsuarioAlta,
                Detalles = LNDetallesInventariosSelectivos.ToDetallesPlantilla(Selectivo.Detalles, Selectivo)
            };

            return Plantilla;
        }

        public static EInventarioSelectivoImprimir ToImprimible(this EInventarioSelectivo Selectivo)
        {
            if (Selectivo == null)
                return new EInventarioSelectivoImprimir();

            // Every id, total and amount is copied so the printable can stand on its own. Only the
            // detail list is filtered.
            var Imprimible = new EInventarioSelectivoImprimir
            {
                IdEmpresa = Selectivo.IdEmpresa,
                IdAlmacen = Selectivo.IdAlmacen,
                Nombre = Selectivo.Nombre,
                Descripcion = Selectivo.Descripcion,
                UsuarioAlta = Selectivo.UsuarioAlta,
                Detalles = Selectivo is EInventarioSelectivoReporte ? new List<EDetalleInventarioSelectivo>() : Selectivo.Detalles.Where(D => D.IdProducto > 0).ToList(),
                CantidadDiferencia = Selectivo.CantidadDiferencia,
                CantidadFaltante = Selectivo.CantidadFaltante,
                CantidadSobrante = Selectivo.CantidadSobrante,
                IdInventarioSelectivo = Selectivo.IdInventarioSelectivo,
                IdPlantillaSelectivo = Selectivo.IdPlantillaSelectivo,
                FechaHoraAlta = Selectivo.FechaHoraAlta,
                IdUsuarioAlta = Selectivo.IdUsuarioAlta,
                ImporteDiferencia = Selectivo.ImporteDiferencia,
                ImporteFaltante = Selectivo.ImporteFaltante,
                ImporteSobrante = Selectivo.ImporteSobrante,
                Observaciones = Selectivo.Observaciones
            };

            return Imprimible;
        }

        /// <summary>
        /// The designer variant carries only display fields (name, description, user, date,
        /// observations and the quantity and amount totals), with no ids and no details.
        /// </summary>
        public static EInventarioSelectivoImprimirDisenador ToImprimibleDisenador(this EInventarioSelectivo Selectivo)
        {
            if (Selectivo == null)
                return new EInventarioSelectivoImprimirDisenador();

            var Imprimible = new EInventarioSelectivoImprimirDisenador
            {
                Nombre = Selectivo.Nombre,
                Descripcion = Selectivo.Descripcion,
                UsuarioAlta = Selectivo.UsuarioAlta,
                CantidadDiferencia = Selectivo.CantidadDiferencia,
                CantidadFaltante = Selectivo.CantidadFaltante,
                CantidadSobrante = Selectivo.CantidadSobrante,
                FechaHoraAlta = Selectivo.FechaHoraAlta,
                ImporteDiferencia = Selectivo.ImporteDiferencia,
                ImporteFaltante = Selectivo.ImporteFaltante,
                ImporteSobrante = Selectivo.ImporteSobrante,
                Observaciones = Selectivo.Observaciones
            };

            return Imprimible;
        }

        /// <summary>
        /// Same designer projection for a full inventory (EInventarioTotal), without the user
        /// field; null input gives an empty object.
        /// </summary>
        public static EInventarioTotalImprimirDisenador ToImprimibleDisenador(this EInventarioTotal Total)
        {
            if (Total == null)
                return new EInventarioTotalImprimirDisenador();

            var Imprimible = new EInventarioTotalImprimirDisenador
            {
                Nombre = Total.Nombre,
                Descripcion = Total.Descripcion,
                CantidadDiferencia = Total.CantidadDiferencia,
                CantidadFaltante = Total.CantidadFaltante,
                CantidadSobrante = Total.CantidadSobrante,
                ImporteDiferencia = Total.ImporteDiferencia,
                ImporteFaltante = Total.ImporteFaltante,
                ImporteSobrante = Total.ImporteSobrante,
                Observaciones = Total.Observaciones,
                FechaHoraAlta = Total.FechaHoraAlta
            };

            return Imprimible;
        }

        /// <summary>
        /// Loads headers and details with two queries over the same company, warehouse and date
        /// filters, instead of one detail query per header.
        /// </summary>
        public static List<EInventarioSelectivo> Obtener(EToken Token, ESesion Sesion, int IdEmpresa, int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal)
        {
            var Inventarios = new List<EInventarioSelectivo>();

            try
            {
                // This exception is caught below without logging, so a missing token or session
                // just yields an empty list.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dt = InventariosSelectivos.ObtenerInventariosSelectivos(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, FechaInicial, FechaFinal);

                if (dt != null && dt.Rows.Count > 0)
                    Inventarios = dt.AsEnumerable().Select(dr => new EInventarioSelectivo(dr)).ToList();

                // The detail query runs only when at least one header was found.
                if (Inventarios.Count > 0)
                {
                    var dtDetlles = DetallesInventarioSelectivo.ObtenerDetallesInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, FechaInicial, FechaFinal);
                    // Details for the whole range are grouped by their header id. Looking up a key
                    // that has no rows returns an empty sequence, so a header without details gets
                    // an empty list, not null.
                    var DetallesAgrupados = dtDetlles.AsEnumerable().Select(dr => new EDetalleInventarioSelectivo(dr)).ToLookup(DP => DP.IdInventarioSelectivo);
                    Inventarios.ForEach(e => e.Detalles = DetallesAgrupados[e.IdInventarioSelectivo].ToList());
                }
            }
            catch(ArgumentNullException)
            {
                //Si se produce esta excepción no se hace registro ni se notifica, ya que el llamador debe de encargarse de ello.
            }
            catch (Exception e)
            {
                // If the detail step fails, the headers already built are still returned, but
                // without details.
                Console.WriteLine(e.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNInventarios.InventariosSelectivos.Obtener");
            }

            return Inventarios;
        }

        /// <summary>
        /// Report overload: the role and the SoloAlmacenesVendedor flag are passed to the query,
        /// which decides which warehouses are visible. No details are loaded, which matches
        /// ToImprimible giving reports an empty detail list.
        /// </summary>
        public static List<EInventarioSelectivoReporte> Obtener(EToken Token, ESesion Sesion, int IdRol, int IdEmpresa, int IdAlmacen, DateTime FechaInicial, DateTime FechaFinal, bool SoloAlmacenesVendedor)
        {
            var Inventarios = new List<EInventarioSelectivoReporte>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dt = InventariosSelectivos.ObtenerInventariosSelectivos(Token.IdLicencia, Token.IdUsuario, IdRol, IdEmpresa, IdAlmacen, FechaInicial, FechaFinal, SoloAlmacenesVendedor);

                if (dt != null && dt.Rows.Count > 0)
                    Inventarios = dt.AsEnumerable().Select(dr => new EInventarioSelectivoReporte(dr)).ToList();
            }
            catch (ArgumentNullException)
            {
                //Si se produce esta excepción no se hace registro ni se notifica, ya que el llamador debe de encargarse de ello.
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNInventarios.InventariosSelectivos.Obtener");
            }

            return Inventarios;
        }

        /// <summary>
        /// Loads one inventory by id. On a missing row, missing arguments or an error, it returns a
        /// blank entity, so callers must test IdInventarioSelectivo &gt; 0 rather than null.
        /// </summary>
        public static EInventarioSelectivo Obtener(EToken Token, ESesion Sesion, int IdInventarioSelectivo)
        {
            var Inventario = new EInventarioSelectivo();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var dt = InventariosSelectivos.ObtenerInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, IdInventarioSelectivo);


                if (dt != null && dt.Rows.Count > 0)
                {
                    // Only the first row is used if the query returns several.
                    Inventario = new EInventarioSelectivo(dt.Rows[0]);
                    // Details are fetched through the detail business layer only for a real header
                    // id.
                    if (Inventario != null && Inventario.IdInventarioSelectivo > 0)
                        Inventario.Detalles = LNDetallesInventariosSelectivos.Obtener(Token, Sesion, IdInventarioSelectivo);
                }
            }
            catch (ArgumentNullException)
            {
                //Si se produce esta excepción no se hace registro ni se notifica, ya que el llamador debe de encargarse de ello.
            }
             catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNInventarios.InventariosSelectivos.Obtener");
            }

            return Inventario;
        }

        /// <summary>
        /// Returns false both when no inventory with that name exists and when the token or session
        /// is missing or the query fails, so false alone does not prove the name is free.
        /// </summary>
        public static bool Existe(EToken Token, ESesion Sesion, int IdEmpresa, int IdAlmacen, string Nombre)
        {
            bool Existe = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Existe = InventariosSelectivos.ExisteInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, IdEmpresa, IdAlmacen, Nombre);
            }
            catch (ArgumentNullException)
            {
                //Si se produce esta excepción no se hace registro ni se notifica, ya que el llamador debe de encargarse de ello.
            }
             catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNInventarios.InventariosSelectivos.Existe");
            }

            return Existe;
        }

        /// <summary>
        /// Saves an inventory: an id &gt; 0 means update through Modificar, any other id means
        /// insert. After either path, the details in Inventario.Detalles are written one by one.
        /// </summary>
        public static EResultado AgregarModificar(EToken Token, ESesion Sesion, EInventarioSelectivo Inventario)
        {
            EResultado R = new EResultado();

            try
            {
                if (Token == null || Inventario == null|| Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Inventario == null ? nameof(Inventario) : "Sesión");

                var Existencia = InventariosSelectivos.ExisteInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, Inventario.IdEmpresa, Inventario.IdAlmacen, Inventario.Nombre);

                // Validation messages accumulate with a newline each, so every problem is reported
                // at once. Only an IdAlmacen of exactly zero is rejected here; negative values
                // pass.
                if (Inventario.IdEmpresa <= 0)
                    R.Info.Mensaje += "La Empresa no es válida.\n";

                if (Inventario.IdAlmacen == 0)
                    R.Info.Mensaje += "El Almacén no es válido.\n";

                if (string.IsNullOrWhiteSpace(Inventario.Nombre))
                    R.Info.Mensaje += "El Nombre no es válido.\n";


                // Any message aborts before anything is written, with Exito false.
                if (!string.IsNullOrWhiteSpace(R.Info.Mensaje.ToString()))
                {
                    R.Exito = false;
                    return R;
                }

                if (Inventario.IdInventarioSelectivo > 0)
                {
                    R = Modificar(Token, Sesion, Inventario);

                    // Stored details are cleared only after a successful update. The loop below
                    // then re-adds the current list, so details removed in memory disappear from
                    // storage.
                    if (R.Exito)
                        DetallesInventarioSelectivo.LimpiarDetallesInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, Inventario.IdInventarioSelectivo);
                }
                else 
                {
                    // Null description and observations are sent as empty strings. The totals are
                    // stored as they come; they are not recomputed here.
                    var dt = InventariosSelectivos.AgregarInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, Inventario.IdEmpresa, Inventario.IdAlmacen, Inventario.Nombre, Inventario.Descripcion ?? "",Inventario.Observaciones??"",Inventario.CantidadFaltante,Inventario.ImporteFaltante,Inventario.CantidadSobrante,Inventario.ImporteSobrante,Inventario.CantidadDiferencia,Inventario.ImporteDiferencia);

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        R.Exito = true;
                        // The new id is read from the IdInventarioSelectivo column of the first
                        // returned row. It is copied to every detail so the details link to the
                        // new header before they are saved and before the audit JSON is built.
                        Inventario.IdInventarioSelectivo = Convert.ToInt32(dt.Rows[0]["IdInventarioSelectivo"]);
                        Inventario.Detalles.ForEach(D => D.IdInventarioSelectivo = Inventario.IdInventarioSelectivo);
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosSelectivos.Agregar", $"El usuario :{Token.IdUsuario.ToString()} agregó el inventario selectivo:\n\n{JsonConvert.SerializeObject(Inventario)}");
                    }
                    else
                    {
                        R.Exito = false;
                        R.Info.Mensaje = "Ocurrió un error al agregar el inventario selectivo. Consulte la bitácora de errores para más detalles.";
                    }
                }


                // Runs for both paths only after the header was saved, and only when there are
                // details.
                if (R.Exito && Inventario.Detalles.Count > 0)
                {
                    bool Guardados = true;
                    foreach(EDetalleInventarioSelectivo D in Inventario.Detalles)
                    {
                        var ResDetalle= LNDetallesInventariosSelectivos.AgregarDetalle(Inventario, Token, Sesion, D);
                        // Guardados stays false after the first failed detail, so from then on
                        // every later detail's message is appended too. For example, with A ok, B
                        // failing and C ok, the messages of B and C are appended. R.Exito itself
                        // is not changed by detail failures.
                        Guardados &= ResDetalle.Exito;
                        if (!Guardados)
                            R.Info.Mensaje += ResDetalle.Info.Mensaje.ToString();
                    }
                    // Reloads the details from storage so the caller sees the stored rows and
                    // their ids, not the submitted ones.
                    Inventario.Detalles = LNDetallesInventariosSelectivos.Obtener(Token, Sesion, Inventario.IdInventarioSelectivo);
                }
            }
            catch(ArgumentNullException exA)
            {
                R.Info.Estado = EstadoEntidad.Error;
                R.Info.Mensaje = exA.Message;
            }
            catch (InvalidOperationException exIO)
            {
                R.Info.Estado = EstadoEntidad.Error;
                R.Info.Mensaje = exIO.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosSelectivos.Agregar");
                R.Info.Estado = EstadoEntidad.Error;
                R.Info.Mensaje = "Ocurrió un error al agregar el inventario selectivo. Consulte la bitácora de errores para más detalles.";
            }

            return R;
        }

        /// <summary>
        /// Updates a header only; it never touches details, so AgregarModificar handles those.
        /// Validation follows the same rules as AgregarModificar, plus a duplicate-name check.
        /// </summary>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EInventarioSelectivo Inventario)
        {
            EResultado R = new EResultado();

            try
            {
                if (Token == null || Inventario == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : Inventario == null ? nameof(Inventario) : "Sesión");

                // The stored version is read first. It is needed both for the duplicate-name
                // comparison and for the "before" snapshot in the audit entry.
                var InventarioSel = Obtener(Token, Sesion, Inventario.IdInventarioSelectivo);

                // A name counts as a duplicate only if it exists in that company and warehouse and
                // differs from the inventory's current stored name, compared after trimming.
                // Renaming "Bodega A" to " Bodega A " is therefore not a duplicate, while renaming
                // it to the name of another existing inventory is.
                var Existencia = InventariosSelectivos.ExisteInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, Inventario.IdEmpresa, Inventario.IdAlmacen, Inventario.Nombre.Trim()) && InventarioSel.Nombre.Trim() != Inventario.Nombre.Trim();

                if (Existencia)
                    R.Info.Mensaje += "El inventario selectivo ya existe en el almacén y empresa seleccionados.\n";

                if (Inventario.IdEmpresa <= 0)
                    R.Info.Mensaje += "La Empresa no es válida.\n";

                if (Inventario.IdAlmacen == 0)
                    R.Info.Mensaje += "El Almacén no es válido.\n";

                if (string.IsNullOrWhiteSpace(Inventario.Nombre))
                    R.Info.Mensaje += "El Nombre no es válido.\n";


                if (!string.IsNullOrWhiteSpace(R.Info.Mensaje.ToString()))
                {
                    R.Exito = false;
                    return R;
                }

                // The company sent to storage is Token.IdEmpresa; Inventario.IdEmpresa is only
                // validated above.
                bool Modificado = InventariosSelectivos.ModificarInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, Token.IdEmpresa, Inventario.IdInventarioSelectivo, Inventario.IdAlmacen, Inventario.Nombre, Inventario.Descripcion,Inventario.Observaciones, Inventario.CantidadFaltante, Inventario.ImporteFaltante, Inventario.CantidadSobrante, Inventario.ImporteSobrante, Inventario.CantidadDiferencia, Inventario.ImporteDiferencia);

                if (Modificado)
                {
                    R.Exito = true;
                    // The audit entry records the serialized stored version as "Antes" and the
                    // submitted entity as "Despues".
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.InventariosSelectivos.Modificar", "El usuario :" + Token.IdUsuario.ToString() + " modificó el inventario selectivo :\n\n Antes:\n\n" + JsonConvert.SerializeObject(InventarioSel) + "\n\n Despues:\n\n" + JsonConvert.SerializeObject(Inventario));
                }
                else
                {
                    // A false result from storage becomes a generic message pointing to the error
                    // log.
                    R.Exito = false;
                    R.Info.Mensaje = "Ocurrió un error al modificar el inventario selectivo. Consulte la bitácora de errores para más detalles.";
                }

            }
             catch(ArgumentNullException exA)
            {
                R.Info.Estado = EstadoEntidad.Error;
                R.Info.Mensaje = exA.Message;
            }
            catch(InvalidOperationException exIO)
            {
                R.Info.Estado = EstadoEntidad.Error;
                R.Info.Mensaje = exIO.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.InventariosSelectivos.Modificar");
                R.Info.Estado = EstadoEntidad.Error;
                R.Info.Mensaje = "Ocurrió un error al modificar el inventario selectivo. Consulte la bitácora de errores para más detalles.";
            }

            return R;
        }

        /// <summary>
        /// Deletes by id within Token.IdEmpresa. It returns false when the token or session is
        /// missing, when storage reports no deletion, or when an error is logged, so the caller
        /// cannot tell these apart from the result alone.
        /// </summary>
        public static bool Eliminar(EToken Token, ESesion Sesion, int IdInventarioSelectivo)
        {
            bool Eliminado = false;

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                Eliminado = InventariosSelectivos.EliminarInventarioSelectivo(Token.IdLicencia, Token.IdUsuario, Token.IdEmpresa, IdInventarioSelectivo);
            }
            catch (ArgumentNullException)
            {
                //Si se produce esta excepción no se hace registro ni se notifica, ya que el llamador debe de encargarse de ello.
            }
             catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                LNBitacoras.RegistrarError(Token, Sesion, e, "LNInventarios.InventariosSelectivos.Eliminar");
            }

            return Eliminado;
        }
    }
}
