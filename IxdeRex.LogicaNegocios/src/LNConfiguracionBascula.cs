/*
 * Manages scale barcode configurations by wrapping the ConfiguracionesBasculas data calls.
 * Agregar, Modificar and Baja report through an EResultado, while Existe and the Obtener methods
 * return a bool, an entity, a list or a DataTable. Agregar and Modificar gather every validation
 * problem into one newline-separated message and write only when it stays empty. Both use the
 * mask, prefix and warehouse Existe overload to keep that combination unique. Modificar loads the
 * stored record first, so the uniqueness check is skipped when none of those values change. Every
 * method catches exceptions and logs them through LNBitacoras instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IxdeRex.Entidades;

namespace IxdeRex.LogicaNegocios
{
    public static class LNConfiguracionBascula
    {
        /// <summary>
        /// Metodo para agregar una configuración de báscula 
        /// </summary>
        /// <param name="Token">Objeto para validar la licencia</param>
        /// <param name="Sesion">Informacion de la sesión actual</param>
        /// <param name="EntidadAgregar">Información de la configuración a agregar</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado Agregar(EToken Token, ESesion Sesion, EConfiguracionBasculaAgregar EntidadAgregar)
        {
            EResultado Resultado = new();
            string MensajeValidacion = "";

            try
            {
                // There is no separate ArgumentNullException catch here, so a null argument
                // reaches the general catch. Its message becomes Info.Mensaje and it is logged.
                if (Token == null || Sesion == null || EntidadAgregar == null) throw new ArgumentNullException(Token == null ? nameof(Token) : EntidadAgregar == null ? "Entidad Agregar" : "Sesión");

                // Each check appends its own line instead of returning early, so the caller sees
                // all problems at once. For example, a missing warehouse and a missing barcode
                // type yield two lines.
                if (EntidadAgregar.IdAlmacen == 0) MensajeValidacion += "El campo IdAlmacen es obligatorio\n";

                if (EntidadAgregar.IdTipoCodigoBarras == 0) MensajeValidacion += "El campo IdTipoCodigoBarras es obligatorio\n";

                // A unit is required only when the code carries a weight.
                if (EntidadAgregar.IdUnidadMedida == 0 && EntidadAgregar.ImprimePeso) MensajeValidacion += "El campo IdUnidadMedida es obligatorio\n";

                // The duplicate check runs even when earlier checks failed. If Existe itself fails
                // it returns false, so no duplicate line is added.
                if (Existe(Token, Sesion, EntidadAgregar.Mascara, EntidadAgregar.Prefijo, EntidadAgregar.IdAlmacen)) MensajeValidacion += "Ya existe una configuración con la misma máscara y prefijo en el almacén seleccionado\n";

                if (String.IsNullOrWhiteSpace(MensajeValidacion))
                {
                    // Returns the new id; any value of 0 or less is treated as a failed insert.
                    int IdConfiguracionBascula = ConfiguracionesBasculas.AgregarConfiguracionBasculaRetId(Token.IdLicencia, Token.IdUsuario, EntidadAgregar.IdAlmacen, EntidadAgregar.IdTipoCodigoBarras, EntidadAgregar.Prefijo, EntidadAgregar.ImprimePrecio, EntidadAgregar.ImprimePeso, EntidadAgregar.DigitoVerificador, EntidadAgregar.Mascara, EntidadAgregar.NumeroDecimalesPrecio, EntidadAgregar.NumeroDecimalesPeso, EntidadAgregar.IdUnidadMedida);

                    if (IdConfiguracionBascula > 0)
                    {
                        Resultado.Exito = true;
                        Resultado.Info.Estado = EstadoEntidad.Correcto;
                        Resultado.Info.Mensaje = "La configuración se agregó con éxito";
                    }
                    else
                    {
                        // Exito is not assigned on this path, so it keeps the value the new
                        // EResultado started with.
                        Resultado.Info.Estado = EstadoEntidad.Error;
                        Resultado.Info.Mensaje = "Ocurrió un error al agregar la configuración";
                    }
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Estado = EstadoEntidad.Error;
                    Resultado.Info.Mensaje = MensajeValidacion;
                }
            }
            catch (Exception ex)
            {
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Agregar");
            }

            return Resultado;
        }



        /// <summary>
        /// Metodo para modificar una configuración de báscula 
        /// </summary>
        /// <param name="Token">Objeto para validar la licencia</param>
        /// <param name="Sesion">Informacion de la sesión actual</param>
        /// <param name="EntidadModificar">Información de la configuración a modificar</param>
        /// <returns>Resultado de la operación</returns>
        public static EResultado Modificar(EToken Token, ESesion Sesion, EConfiguracionBasculaAgregar EntidadModificar)
        {
            EResultado Resultado = new();
            string MensajeValidacion = "";

            try
            {
                if (Token == null || Sesion == null || EntidadModificar == null) throw new ArgumentNullException(Token == null ? nameof(Token) : EntidadModificar == null ? "Entidad Agregar" : "Sesión");

                // This lookup runs before the id check, so it still runs when
                // IdConfiguracionBascula is 0. When no row is found, Obtener returns a new empty
                // configuration rather than null.
                EConfiguracionBascula Configuracion = Obtener(Token, Sesion, EntidadModificar.IdConfiguracionBascula);

                if (EntidadModificar.IdConfiguracionBascula == 0) MensajeValidacion += "El campo IdConfiguracionBascula es obligatorio\n";

                if (EntidadModificar.IdAlmacen == 0) MensajeValidacion += "El campo IdAlmacen es obligatorio\n";

                if (EntidadModificar.IdTipoCodigoBarras == 0) MensajeValidacion += "El campo IdTipoCodigoBarras es obligatorio\n";

                if (EntidadModificar.IdUnidadMedida == 0 && EntidadModificar.ImprimePeso) MensajeValidacion += "El campo IdUnidadMedida es obligatorio\n";

                // The duplicate check runs only when warehouse, mask or prefix differ from the
                // stored record, because otherwise Existe would find the record being edited.
                // Changing only NumeroDecimalesPeso, for example, skips the check.
                if (Configuracion.Almacen.IdAlmacen != EntidadModificar.IdAlmacen || Configuracion.Mascara != EntidadModificar.Mascara || Configuracion.Prefijo != EntidadModificar.Prefijo)
                {
                    if (Existe(Token, Sesion, EntidadModificar.Mascara, EntidadModificar.Prefijo, EntidadModificar.IdAlmacen)) MensajeValidacion += "Ya existe una configuración con la misma máscara y prefijo en el almacén seleccionado\n";
                }

                if (String.IsNullOrWhiteSpace(MensajeValidacion))
                {
                    // Every field is written, not only the changed ones; success is the data
                    // layer's boolean.
                    bool Exito = ConfiguracionesBasculas.ModificarConfiguracionBascula(Token.IdLicencia, Token.IdUsuario, EntidadModificar.IdConfiguracionBascula, EntidadModificar.IdAlmacen, EntidadModificar.IdTipoCodigoBarras, EntidadModificar.Prefijo, EntidadModificar.ImprimePrecio, EntidadModificar.ImprimePeso, EntidadModificar.DigitoVerificador, EntidadModificar.Mascara, EntidadModificar.NumeroDecimalesPrecio, EntidadModificar.NumeroDecimalesPeso, EntidadModificar.IdUnidadMedida);

                    if (Exito)
                    {
                        Resultado.Exito = true;
                        Resultado.Info.Estado = EstadoEntidad.Correcto;
                        Resultado.Info.Mensaje = "La configuración se modificó con éxito";
                    }
                    else
                    {
                        Resultado.Info.Estado = EstadoEntidad.Error;
                        Resultado.Info.Mensaje = "Ocurrió un error al modificar la configuración";
                    }
                }
                else
                {
                    Resultado.Exito = false;
                    Resultado.Info.Estado = EstadoEntidad.Error;
                    Resultado.Info.Mensaje = MensajeValidacion;
                }
            }
            catch (Exception ex)
            {
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Modificar");
            }

            return Resultado;
        }


        /// <summary>
        /// Removes a configuration by id with no local check of the id. The outcome is only the
        /// boolean returned by BajaConfiguracionBascula.
        /// </summary>
        public static EResultado Baja(EToken Token, ESesion Sesion, int IdConfiguracionBascula)
        {
            EResultado Resultado = new();

            try
            {
                if (Token == null || Sesion == null) throw new System.ArgumentNullException(Token == null ? "Token" : "Sesion");

                bool Exito = ConfiguracionesBasculas.BajaConfiguracionBascula(Token.IdLicencia, Token.IdUsuario, IdConfiguracionBascula);

                if (Exito)
                {
                    Resultado.Exito = true;
                    Resultado.Info.Estado = EstadoEntidad.Correcto;
                    Resultado.Info.Mensaje = "La configuración se dio de baja con éxito";
                }
                else
                {
                    Resultado.Info.Estado = EstadoEntidad.Error;
                    Resultado.Info.Mensaje = "Ocurrió un error al dar de baja la configuración";
                }
            }
            catch (Exception ex)
            {
                Resultado.Exito = false;
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Baja");
            }

            return Resultado;
        }

        /// <summary>
        /// Checks by warehouse and barcode type. An error is logged under the
        /// LNConfiguracionBascula.Baja label and yields false, the same answer as no match.
        /// </summary>
        public static bool Existe(EToken Token, ESesion Sesion, int IdAlmacen, int IdTipoCodigoBarras)
        {
            bool Existe = false;

            try
            {
                if (Token == null || Sesion == null) throw new System.ArgumentNullException(Token == null ? "Token" : "Sesion");

                Existe = ConfiguracionesBasculas.ExisteConfiguracionBascula(Token.IdLicencia, Token.IdUsuario, IdAlmacen, IdTipoCodigoBarras);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Baja");
            }

            return Existe;
        }

        /// <summary>
        /// Used by Agregar and Modificar to keep mask, prefix and warehouse unique. A failure is
        /// logged and returns false, as for no match.
        /// </summary>
        public static bool Existe(EToken Token, ESesion Sesion, string Mascara, string Prefijo, int IdAlmacen)
        {
            bool Existe = false;

            try
            {
                if (Token == null || Sesion == null) throw new System.ArgumentNullException(Token == null ? "Token" : "Sesion");

                Existe = ConfiguracionesBasculas.ExisteConfiguracionBascula(Token.IdLicencia, Token.IdUsuario, Mascara, Prefijo, IdAlmacen);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Baja");
            }

            return Existe;
        }

        /// <summary>
        /// Returns the first row when the query yields any. With no rows, null arguments or an
        /// error, it returns the new empty EConfiguracionBascula created below, so callers such as
        /// Modificar never receive null.
        /// </summary>
        public static EConfiguracionBascula Obtener(EToken Token, ESesion Sesion, int IdConfiguracionBascula)
        {
            EConfiguracionBascula Configuracion = new();

            try
            {
                if (Token == null || Sesion == null) throw new System.ArgumentNullException(Token == null ? "Token" : "Sesion");

                System.Data.DataTable DT = ConfiguracionesBasculas.ObtenerConfiguracionBascula(Token.IdLicencia, Token.IdUsuario, IdConfiguracionBascula);

                if (DT != null && DT.Rows.Count > 0)
                {
                    Configuracion = new EConfiguracionBascula(DT.Rows[0]);
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Obtener");
            }

            return Configuracion;
        }

        /// <summary>
        /// Builds one EConfiguracionBascula per row for a warehouse and barcode type; Validar calls
        /// it with type 0 and treats every returned item as a candidate. Null arguments return an
        /// empty list without logging, and other errors are logged and return an empty list.
        /// </summary>
        public static List<EConfiguracionBascula> Obtener(EToken Token, ESesion Sesion, int IdAlmacen, int IdTipoCodigoBarras)
        {
            List<EConfiguracionBascula> Configuraciones = new();

            try
            {
                if (Token == null || Sesion == null) throw new System.ArgumentNullException(Token == null ? "Token" : "Sesion");

                System.Data.DataTable DT = ConfiguracionesBasculas.ObtenerConfiguracionBascula(Token.IdLicencia, Token.IdUsuario, IdAlmacen , IdTipoCodigoBarras);

                if (DT != null && DT.Rows.Count > 0)
                {
                    // The list is replaced only after every row converts, so a row that throws
                    // leaves the result empty.
                    Configuraciones = DT.AsEnumerable().Select(dr => new EConfiguracionBascula(dr)).ToList();
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                Configuraciones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Obtener");
            }

            return Configuraciones;
        }

        /// <summary>
        /// Returns the data layer's table for a role and company, or the empty table created above
        /// if the call throws. Null arguments are logged here because this method has no separate
        /// ArgumentNullException catch.
        /// </summary>
        public static System.Data.DataTable ObtenerDTConfiguraciones(EToken Token, ESesion Sesion, int IdRol, int IdEmpresa)
        {
            System.Data.DataTable DT = new();

            try
            {
                if (Token == null || Sesion == null) throw new System.ArgumentNullException(Token == null ? "Token" : "Sesion");

                DT = ConfiguracionesBasculas.ObtenerConfiguracionesBasculas(Token.IdLicencia, Token.IdUsuario, IdRol, IdEmpresa);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.ObtenerDTConfiguraciones");
            }

            return DT;
        }

        /// <summary>
        /// Follows the same pattern as the list Obtener, but filters by company and maps rows to
        /// EWConfiguracionBascula. Errors are logged under the LNConfiguracionBascula.Obtener
        /// label.
        /// </summary>
        public static List<EWConfiguracionBascula> ObtenerParaDesconectadoPorIdEmpresa(EToken Token, ESesion Sesion, int IdEmpresa)
        {
            List<EWConfiguracionBascula> Configuraciones = new();

            try
            {
                if (Token == null || Sesion == null) throw new System.ArgumentNullException(Token == null ? "Token" : "Sesion");

                System.Data.DataTable DT = ConfiguracionesBasculas.ObtenerConfiguracionesBasculas(Token.IdLicencia, Token.IdUsuario, IdEmpresa);

                if (DT != null && DT.Rows.Count > 0)
                {
                    Configuraciones = DT.AsEnumerable().Select(dr => new EWConfiguracionBascula(dr)).ToList();
                }
            }
            catch (ArgumentNullException) { }
            catch (Exception ex)
            {
                Configuraciones.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNConfiguracionBascula.Obtener");
            }

            return Configuraciones;
        }
    }
}
