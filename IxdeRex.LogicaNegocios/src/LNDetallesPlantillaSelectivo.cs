/*
 * Loads, adds, removes and clears the product lines of a selective inventory template through the
 * Inventarios.DetallesPlantillaSelectivo data layer, and turns template lines into selective
 * inventory details. Every data call receives the license and user ids taken from the token.
 * Returned DataTable rows are mapped one by one into EDetallePlantillaSelectivo, and on success
 * they replace the template's Detalles list and an operation entry is written through LNBitacoras.
 * The single-detail add wraps its item in a list and hands it to the list overload, so validation
 * and persistence happen in one place.
 */
using IxdeRex.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDetallesPlantillaSelectivo
    {
        /// <summary>
        /// Returns the template's lines for the given price list. A null token or session, a null
        /// or empty table, or any exception all yield an empty list, and only non-null-argument
        /// exceptions are written to the error log.
        /// </summary>
        public static List<EDetallePlantillaSelectivo> Obtener(EToken Token, ESesion Sesion, int IdPlantillaInventarioSelectivo, int ListaPrecios)
        {
            List<EDetallePlantillaSelectivo> Lista = new List<EDetallePlantillaSelectivo>();
            try
            {
                // The exception thrown here is caught below and ignored, so missing arguments
                // simply produce the empty list.
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                var dt = Inventarios.DetallesPlantillaSelectivo.ObtenerDetallesPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, IdPlantillaInventarioSelectivo, ListaPrecios);
                if (dt != null && dt.Rows.Count > 0)
                    Lista = dt.AsEnumerable().Select(dr => new EDetallePlantillaSelectivo(dr)).ToList();
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesPlantillaSelectivo.Obtener"); }

            return Lista;
        }

        /// <summary>
        /// After its own null checks it builds a one-element list and returns the list overload's
        /// EResultado unchanged; that overload catches its own exceptions, so the catches here
        /// mostly cover the null check.
        /// </summary>
        public static EResultado AgregarDetalle(this EPlantillaSelectivo Plantilla
            , EToken Token, ESesion Sesion, EDetallePlantillaSelectivo Detalle)
        {
            EResultado res = new EResultado();
            try
            {
                // The reported argument name is chosen in the order Token, Detalle, Plantilla, and
                // otherwise Sesión; the catch copies the exception message into res.Info.Mensaje
                // and marks Estado as Error.
                if ((Token == null || Detalle == null || Sesion == null) || Plantilla == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Detalle == null ? "Detalle" : Plantilla == null ? "Plantilla" : "Sesión");

                List<EDetallePlantillaSelectivo> Detalles = new List<EDetallePlantillaSelectivo>();
                Detalles.Add(Detalle);

                res = AgregarDetalle(Plantilla, Token, Sesion, Detalles);
            }
            catch (ArgumentNullException e) { res.Info.Estado = EstadoEntidad.Error; res.Info.Mensaje = e.Message; }
            catch (InvalidOperationException e) { res.Info.Estado = EstadoEntidad.Error; res.Info.Mensaje = e.Message; }
            catch (Exception e) { LNBitacoras.RegistrarError(Token, Sesion, e, "LNInventarios.DetallesPlantillaSelectivo.Agregar"); res.Info.Estado = EstadoEntidad.Error; res.Info.Mensaje = "Ocurrió un error al agregar el detalle a la plantilla. Consulte la bitácora de errores para más detalles."; }
            return res;
        }

        public static EResultado AgregarDetalle(this EPlantillaSelectivo Plantilla
            , EToken Token, ESesion Sesion, List<EDetallePlantillaSelectivo> Detalles)
        {
            EResultado res = new EResultado();
            try
            {
                if ((Token == null || Detalles == null || Sesion == null) || Plantilla == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Detalles == null ? "Detalles" : Plantilla == null ? "Plantilla" : "Sesión");

                // An empty list stops here with Exito false and no database call.
                if (!(Detalles.Count > 0))
                {
                    res.Exito = false;
                    res.Info.Mensaje += "No hay detalles para agregar.\n";
                    return res;
                }

                // Guarantees a non-null list even when validation fails below; on success the list
                // is replaced anyway.
                Plantilla.Detalles = Plantilla.Detalles ?? new List<EDetallePlantillaSelectivo>();
                // Because && binds tighter than ||, this reads as (any detail has a template id of
                // 0 or less) or (the template id is 0 or less). Messages accumulate, so a template
                // with id 0 plus a detail with IdProducto -1 reports both lines.
                if (Detalles.Count > 0 && Detalles.Any(D => D.IdPlantillaInventarioSelectivo <= 0) || Plantilla.IdPlantillaInventarioSelectivo <= 0)
                    res.Info.Mensaje += "La Plantilla no es válida, validar la Plantilla o sus detalles.\n";

                if (Detalles.Count > 0 && Detalles.Any(D => D.IdProducto <= 0))
                    res.Info.Mensaje += "Un Producto del detalle no es válido.\n";

                // Any accumulated message aborts before the data layer is called.
                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString()))
                {
                    res.Exito = false;
                    return res;
                }

                // Only the product ids are sent; prices, names and other fields of the incoming
                // details are not passed on.
                var dt = Inventarios.DetallesPlantillaSelectivo.AgregarDetallesPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, Plantilla.IdPlantillaInventarioSelectivo, Detalles.Select(D => D.IdProducto));
                if (dt != null && dt.Rows.Count > 0)
                {
                    res.Exito = true;
                    // The returned rows replace Plantilla.Detalles wholesale, so the in-memory
                    // list mirrors exactly what the data layer returned.
                    Plantilla.Detalles = dt.AsEnumerable().Select(dr => new EDetallePlantillaSelectivo(dr)).ToList();
                    // The log entry serializes the incoming details as JSON, not the rows returned
                    // by the database.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.DetallesPlantillaSelectivo.AgregarDetalle", "El usuario :" + Token.IdUsuario.ToString() + " agregó los detalles de plantilla:\n\n" + JsonConvert.SerializeObject(Detalles));
                }
                else
                {
                    // A null or empty result is treated as failure with the generic message, but
                    // Estado is left as constructed, unlike the exception paths.
                    res.Exito = false;
                    res.Info.Mensaje = "Ocurrió un error al agregar el detalle a la plantilla. Consulte la bitácora de errores para más detalles.";
                }
            }
            catch (ArgumentNullException e) { res.Info.Estado = EstadoEntidad.Error; res.Info.Mensaje = e.Message; }
            catch (InvalidOperationException e) { res.Info.Estado = EstadoEntidad.Error; res.Info.Mensaje = e.Message; }
            catch (Exception e) { LNBitacoras.RegistrarError(Token, Sesion, e, "LNInventarios.DetallesPlantillaSelectivo.Agregar"); res.Info.Estado = EstadoEntidad.Error; res.Info.Mensaje = "Ocurrió un error al agregar el detalle a la plantilla. Consulte la bitácora de errores para más detalles."; }
            return res;
        }

        /// <summary>
        /// Removes one line by its own id; only the template id is validated, and the line id is
        /// passed to the data layer as is.
        /// </summary>
        public static EResultado EliminarDetalle(this EPlantillaSelectivo Plantilla
            , EToken Token, ESesion Sesion, int IdDetallePlantillaInventarioSelectivo)
        {
            EResultado res = new EResultado();
            try
            {
                // Null arguments are caught below and ignored, so the caller receives the freshly
                // constructed EResultado.
                if ((Token == null || Sesion == null) || Plantilla == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Plantilla.Detalles = Plantilla.Detalles ?? new List<EDetallePlantillaSelectivo>();

                if (Plantilla.IdPlantillaInventarioSelectivo <= 0)
                    res.Info.Mensaje += "La Plantilla no es válida.\n";

                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString()))
                {
                    res.Exito = false;
                    return res;
                }

                var dt = Inventarios.DetallesPlantillaSelectivo.EliminarDetallePlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, IdDetallePlantillaInventarioSelectivo);
                if (dt != null && dt.Rows.Count > 0)
                {
                    res.Exito = true;
                    // As with adding, the returned rows replace the template's list entirely.
                    Plantilla.Detalles = dt.AsEnumerable().Select(dr => new EDetallePlantillaSelectivo(dr)).ToList();
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.DetallesPlantillaSelectivo.Eliminar", "El usuario :" + Token.IdUsuario.ToString() + " eliminó el detalle de plantilla:\n\n" + IdDetallePlantillaInventarioSelectivo.ToString());
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesPlantillaSelectivo.Eliminar"); }

            return res;
        }

        /// <summary>
        /// Clears every line of the template in the database and then in memory.
        /// </summary>
        public static EResultado LimpiarDetalles(this EPlantillaSelectivo Plantilla
            , EToken Token, ESesion Sesion)
        {
            EResultado res = new EResultado();
            try
            {
                if ((Token == null || Sesion == null) || Plantilla == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesión");

                Plantilla.Detalles = Plantilla.Detalles ?? new List<EDetallePlantillaSelectivo>();

                if (Plantilla.IdPlantillaInventarioSelectivo <= 0)
                    res.Info.Mensaje += "La Plantilla no es válida.\n";

                if (!string.IsNullOrWhiteSpace(res.Info.Mensaje.ToString()))
                {
                    res.Exito = false;
                    return res;
                }

                // The database is only called when the in-memory list has items; an empty list,
                // including one just created from null, counts as success without any call, so
                // lines should be loaded before clearing.
                if (Plantilla.Detalles.Count > 0)
                {
                    bool ok = Inventarios.DetallesPlantillaSelectivo.LimpiarDetallesPlantillaSelectivo(Token.IdLicencia, Token.IdUsuario, Plantilla.IdPlantillaInventarioSelectivo);
                    // When the data layer returns false, Exito is not set and no log entry is
                    // written.
                    if (ok)
                    {
                        res.Exito = true;
                        // Clears the existing list in place, so any other reference to the same
                        // list also sees it empty.
                        Plantilla.Detalles.Clear();
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación, "LNInventarios.DetallesPlantillaSelectivo.LimpiarDetalles", "El usuario :" + Token.IdUsuario.ToString() + " limpio los detalles de plantilla:\n\n" + Plantilla.Nombre);
                    }
                }
                else
                    res.Exito = true;
            }
            catch (ArgumentNullException) { }
            catch (Exception ex) { Console.WriteLine(ex.ToString()); LNBitacoras.RegistrarError(Token, Sesion, ex, "LNInventarios.DetallesPlantillaSelectivo.LimpiarDetalles"); }

            return res;
        }

        /// <summary>
        /// Maps template lines to selective inventory details. A null list yields an empty one, and
        /// lines with IdProducto 0 or less are dropped: lines with product ids 5, 0 and 9 produce
        /// two details. The line id is kept in IdDetallePlantillaSelectivo to link each detail back
        /// to its template line.
        /// </summary>
        public static List<EDetalleInventarioSelectivo> ToDetallesSelectivo(this List<EDetallePlantillaSelectivo> DetallesPlantilla, EPlantillaSelectivo Plantilla)
        {
            if (DetallesPlantilla == null)
                return new List<EDetalleInventarioSelectivo>();

            return DetallesPlantilla.Where(DP => DP.IdProducto > 0).Select(DP => new EDetalleInventarioSelectivo
            {
                IdDetallePlantillaSelectivo = DP.IdDetallePlantillaInventarioSelectivo,
                IdProducto = DP.IdProducto,
                NumeroProducto = DP.NumeroProducto,
                Producto = DP.Producto,
                PrecioCosto = DP.PrecioCosto,
                PrecioUnitario = DP.PrecioUnitario
            }).ToList();
        }
    }
}
