/*
 * Business rules for characteristic types, characteristics, and the product combinations built
 * from up to three characteristics, sitting between callers and the IxdeRex data-access classes
 * that return DataTables. Read methods check Token and Sesion, run one query, and map each DataRow
 * through the matching entity's row constructor. Most of them return an empty list or a default
 * entity on failure instead of throwing. Write methods validate required fields, ask the data
 * layer whether the value already exists, perform the change, and record the outcome with
 * LNBitacoras.AgregarBitacoraOperacion. Update methods first reload the stored record through the
 * single-item read methods in this class, and use it both for duplicate checks and for the
 * before-and-after log text.
 */
using IxdeRex.Entidades;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Stateless, so every method is independent and callers need no setup beyond passing a Token
    /// and a Sesion. Argument and validation failures come back to the caller as text in
    /// EResultado.Info.Mensaje. Unexpected exceptions are written to the error log through
    /// LNBitacoras.RegistrarError and replaced by a generic message, so write methods return an
    /// EResultado instead of throwing.
    /// </summary>
    public static class LNCaracteristicas
    {
        /// <summary>
        /// Returns the characteristic types visible to the given role within the session's company
        /// (Sesion.IdEmpresa). Licence and user come from the Token. Each row becomes an
        /// ETipoCaracteristica through its DataRow constructor. Callers always get a list, never
        /// null: an empty one when nothing matches, when Token or Sesion is missing, or when the
        /// query fails.
        /// </summary>
        public static List<ETipoCaracteristica> ObtenerTiposCaracteristicas(EToken Token, ESesion Sesion, int IdRol)
        {
            List<ETipoCaracteristica> lstEntidades = new List<ETipoCaracteristica>();

            try
            {
                // Thrown only to jump to the catch below, which turns it into an empty result
                // without logging. When both Token and Sesion are null, the ternary reports Token.
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.TiposCaracteristicas.ObtenerTiposCaracteristicas(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa);

                // A null table or a table with zero rows leaves the list empty, so "no data" and
                // "no matches" look the same to the caller.
                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        lstEntidades.Add(new ETipoCaracteristica(dr));
                    }
                }
            }
            catch (ArgumentNullException)
            {
                // Nothing has been added yet when the argument check fails, so clearing here only
                // keeps both catch paths returning the same shape.
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                // A failure partway through the loop would otherwise return some of the rows;
                // clearing makes any error yield an empty list.
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerTiposCaracteristicas");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Fetches one characteristic type by id and builds it from the first returned row only. If
        /// no row comes back, or Token or Sesion is null, or the query fails, the
        /// default-constructed ETipoCaracteristica is returned rather than null. Callers can
        /// therefore read its properties without a null check. ModificarTipoCaracteristica relies
        /// on this when it compares the stored name.
        /// </summary>
        public static ETipoCaracteristica ObtenerTipoCaracteristica(EToken Token, ESesion Sesion, int IdTipoCaracteristica)
        {
            ETipoCaracteristica entTipoCaracteristica = new ETipoCaracteristica();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.TiposCaracteristicas.ObtenerTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, IdTipoCaracteristica);

                // Any rows after the first are ignored, so the result depends on the order in
                // which the data layer returns them if the id matches more than one row.
                if (dtDatos != null && dtDatos.Rows.Count > 0)
                    entTipoCaracteristica = new ETipoCaracteristica(dtDatos.Rows[0]);

            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerTiposCaracteristicas");
            }

            return entTipoCaracteristica;
        }

        /// <summary>
        /// Lists characteristics for an explicit role, filtered by the session's company. Row
        /// mapping, the empty-on-failure rule and the clearing of partial results match
        /// ObtenerTiposCaracteristicas.
        /// </summary>
        public static List<ECaracteristica> ObtenerCaracteristicas(EToken Token, ESesion Sesion, int IdRol)
        {
            List<ECaracteristica> lstEntidades = new List<ECaracteristica>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, IdRol, Sesion.IdEmpresa);

                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        lstEntidades.Add(new ECaracteristica(dr));
                    }
                }
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicas");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Variant that works out the role itself instead of taking it as a parameter. It loads the
        /// current user through LNUsuario.ObtenerUsuarioPorId and takes that user's role id. The
        /// company filter comes from Token.IdEmpresa here, whereas the overload with IdRol uses
        /// Sesion.IdEmpresa.
        /// </summary>
        public static List<ECaracteristica> ObtenerCaracteristicas(EToken Token, ESesion Sesion)
        {
            List<ECaracteristica> lstEntidades = new List<ECaracteristica>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                // Starts at 0 so the query still runs when the user or the user's role cannot be
                // resolved.
                int numRol = 0;
                var entUsuario = LNUsuario.ObtenerUsuarioPorId(Token, Sesion);

                if (entUsuario != null)
                {
                    // Worked example: a user whose Rol.IdRol is 3 queries with role 3. A user
                    // record with a null Rol, or no user record at all, queries with role 0.
                    numRol = entUsuario.Rol != null ? entUsuario.Rol.IdRol : 0;
                }

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.Caracteristicas.ObtenerCaracteristicas(Token.IdLicencia, Token.IdUsuario, numRol, Token.IdEmpresa);

                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        lstEntidades.Add(new ECaracteristica(dr));
                    }
                }
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicas");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Single-characteristic counterpart of ObtenerTipoCaracteristica: it maps the first row,
        /// and on no data or any failure it returns a default ECaracteristica instead of null.
        /// ModificarCaracteristica reads its ClaveCaracteristica and DescripcionCaracteristica to
        /// decide whether an unchanged value may repeat.
        /// </summary>
        public static ECaracteristica ObtenerCaracteristica(EToken Token, ESesion Sesion, int IdCaracteristica)
        {
            ECaracteristica entCaracteristica = new ECaracteristica();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.Caracteristicas.ObtenerCaracteristica(Token.IdLicencia, Token.IdUsuario, IdCaracteristica);

                if (dtDatos != null && dtDatos.Rows.Count > 0)
                    entCaracteristica = new ECaracteristica(dtDatos.Rows[0]);

            }
            catch (ArgumentNullException)
            { }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicas");
            }

            return entCaracteristica;
        }

        /// <summary>
        /// Creates a characteristic type in four steps: argument check, required-field check,
        /// uniqueness check within the chosen company, then insert. On success it sets Exito,
        /// writes the new id back into the caller's object and logs the object as JSON. If the
        /// insert returns an id of 0 or less, nothing is logged and Exito is left as EResultado
        /// constructs it.
        /// </summary>
        public static EResultado AgregarTipoCaracteristica(EToken Token, ESesion Sesion, ETipoCaracteristica TipoCaracteristica)
        {
            EResultado Resultado = new EResultado();
            // Mensaje starts empty because the checks below append to it, and the non-blank test
            // after them decides whether validation failed.
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                // The nested ternary reports the first missing argument in the order Token,
                // TipoCaracteristica, Sesion. Its message reaches the caller through the
                // ArgumentNullException catch below.
                if (Token == null || TipoCaracteristica == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : (TipoCaracteristica == null ? nameof(TipoCaracteristica) : "Sesión"));

                if (string.IsNullOrWhiteSpace(TipoCaracteristica.TipoCaracteristica))
                {
                    // Messages accumulate with a trailing newline, so a request missing both name
                    // and company gets both lines in one message rather than only the first.
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Tipo característica es obligatorio\n";
                }
                // The null-conditional yields a nullable int, and comparing null with 0 is false.
                // Worked example: a null Empresa gives null > 0, which is false, negated to true,
                // so the message is added. IdEmpresa 0 gives 0 > 0, which is false, so the message
                // is added too. Only a positive id passes.
                if (!(TipoCaracteristica.Empresa?.IdEmpresa > 0))
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Empresa es obligatorio\n";
                }
                
                // All collected messages are raised together as one InvalidOperationException. No
                // database call is made once any required field is missing.
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());


                // Uniqueness is scoped to the company on the submitted entity. Empresa cannot be
                // null at this point because the check above would already have thrown.
                if (IxdeRex.TiposCaracteristicas.ExisteTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, TipoCaracteristica.TipoCaracteristica, TipoCaracteristica.Empresa.IdEmpresa))
                    throw new InvalidOperationException("El tipo característica: " + TipoCaracteristica.TipoCaracteristica + " ya existe en la empresa: " + TipoCaracteristica.Empresa.Nombre + ".");


                // The data layer returns the generated key. A positive value is treated as the
                // only sign that the row was inserted.
                var idInsertado = IxdeRex.TiposCaracteristicas.AgregarTipoCaracteristicaRetId(Token.IdLicencia, Sesion.IdUsuario,
                                                                        TipoCaracteristica.TipoCaracteristica, TipoCaracteristica.Empresa.IdEmpresa);

                if (idInsertado > 0)
                {
                    Resultado.Exito = true;
                    // Written back before logging so that the serialized JSON, and the caller's
                    // own object, carry the new key.
                    TipoCaracteristica.IdTipoCaracteristica = idInsertado;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                                                                "LNCaracteristicas.AgregarTipocaracteristica", 
                                                                "El tipo característica se agregó con éxito :\n\n" + JsonConvert.SerializeObject(TipoCaracteristica));
                }

            }
            catch (ArgumentNullException ex)
            {
                // Missing arguments are expected input errors: they become an error state carrying
                // the exception text and are not written to the error log.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                // Validation and duplicate failures arrive here. Their message was built for the
                // user, so it is passed through unchanged.
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                // Anything unforeseen is logged with the method label first; the caller then sees
                // a generic message pointing to the error log instead of the technical detail.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.AgregarTipocaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al agregar el tipo característica. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Updates a characteristic type with the same required-field rules as
        /// AgregarTipoCaracteristica. After validation it reloads the stored record. The reloaded
        /// copy serves two purposes: it allows the current name to stay unchanged without tripping
        /// the duplicate check, and it supplies the "Antes" half of the operation log entry.
        /// </summary>
        public static EResultado ModificarTipoCaracteristica(EToken Token, ESesion Sesion, ETipoCaracteristica TipoCaracteristica)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                if (Token == null || TipoCaracteristica == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : (TipoCaracteristica == null ? nameof(TipoCaracteristica) : "Sesión"));

                if (string.IsNullOrWhiteSpace(TipoCaracteristica.TipoCaracteristica))
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Tipo característica es obligatorio\n";
                }
                if (!(TipoCaracteristica.Empresa?.IdEmpresa > 0))
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Empresa es obligatorio\n";
                }

                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());

                // Runs only after validation passes, so no lookup is spent on a request that will
                // be rejected anyway.
                var entOriginal = ObtenerTipoCaracteristica(Token, Sesion, TipoCaracteristica.IdTipoCaracteristica);

                // A name that already exists is rejected only when it differs from the stored
                // name. Worked example: stored "Color", submitted "Color": the name exists, but it
                // is unchanged, so the update continues. Submitted "Talla" while another type
                // already uses "Talla": the update is rejected. The != test is case-sensitive, so
                // changing "Color" to "color" counts as a rename.
                if (IxdeRex.TiposCaracteristicas.ExisteTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, TipoCaracteristica.TipoCaracteristica, Sesion.IdEmpresa) && TipoCaracteristica.TipoCaracteristica != entOriginal.TipoCaracteristica)
                    throw new InvalidOperationException("El tipo característica: " + TipoCaracteristica.TipoCaracteristica + " ya existe en la empresa seleccionada.");


                // Exito depends only on this boolean; a false result leaves an empty message and
                // no log entry.
                bool blnModificado = IxdeRex.TiposCaracteristicas.ModificarTipoCaracteristica(Token.IdLicencia, Sesion.IdUsuario,
                                                                                            TipoCaracteristica.IdTipoCaracteristica, TipoCaracteristica.TipoCaracteristica, 
                                                                                            TipoCaracteristica.Empresa.IdEmpresa);

                if (blnModificado)
                {
                    Resultado.Exito = true;
                    // Serializes the reloaded original and the submitted object side by side, so
                    // the log shows exactly which fields changed.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                            "LNCaracteristicas.ModificarTipocaracteristica", 
                            "El tipo característica se modificó con éxito :\n\nAntes : " + JsonConvert.SerializeObject(entOriginal) + "\n\n Después:" + JsonConvert.SerializeObject(TipoCaracteristica));
                }

            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ModificarTipocaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al modificar el tipo característica. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }


        /// <summary>
        /// Creates a characteristic under a characteristic type. Both the key (clave) and the
        /// description are required, and each must be unique within the same type. The insert, the
        /// id write-back and the JSON log follow the same pattern as AgregarTipoCaracteristica.
        /// </summary>
        public static EResultado AgregarCaracteristica(EToken Token, ESesion Sesion, ECaracteristica Caracteristica)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                if (Token == null || Caracteristica == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : (Caracteristica == null ? nameof(Caracteristica) : "Sesión"));

                // Both fields are checked before throwing, so a request missing both gets one
                // message listing both.
                if (string.IsNullOrWhiteSpace(Caracteristica.ClaveCaracteristica))
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Clave característica es obligatorio\n";
                }
                if (string.IsNullOrWhiteSpace(Caracteristica.DescripcionCaracteristica))
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Descripción es obligatorio\n";
                }  
                
                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());

                // The same existence query is called twice; the EValidaCaracteristicaPor argument
                // selects which field is compared, first the key and then the description. Both
                // lookups run before either result is examined.
                bool blnClave = IxdeRex.Caracteristicas.ExisteCaracteristica(Token.IdLicencia, Token.IdUsuario, Caracteristica.TipoCaracteristica.IdTipoCaracteristica, EValidaCaracteristicaPor.Clave, Caracteristica.ClaveCaracteristica);
                bool blnDescripcion = IxdeRex.Caracteristicas.ExisteCaracteristica(Token.IdLicencia, Token.IdUsuario, Caracteristica.TipoCaracteristica.IdTipoCaracteristica, EValidaCaracteristicaPor.Descripcion, Caracteristica.DescripcionCaracteristica);

                // Only one duplicate is reported per attempt, and the key takes priority. When
                // both key and description collide, the user sees the key message and discovers
                // the description clash on the next try.
                if (blnClave)
                    throw new InvalidOperationException("La clave: " + Caracteristica.ClaveCaracteristica + " ya existe en el tipo característica: " + Caracteristica.TipoCaracteristica.TipoCaracteristica);
                else if (blnDescripcion)
                    throw new InvalidOperationException("La descripción: " + Caracteristica.DescripcionCaracteristica + " ya existe en el tipo característica: " + Caracteristica.TipoCaracteristica.TipoCaracteristica);


                var idInsertado = IxdeRex.Caracteristicas.AgregarCaracteristicaRetId(Token.IdLicencia, Sesion.IdUsuario, 
                                                                       Caracteristica.TipoCaracteristica.IdTipoCaracteristica, Caracteristica.ClaveCaracteristica,
                                                                       Caracteristica.DescripcionCaracteristica);

                if (idInsertado > 0)
                {
                    Resultado.Exito = true;
                    Caracteristica.IdCaracteristica = idInsertado;

                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                                                                "LNCaracteristicas.AgregarCaracteristica", 
                                                                "La característica se agregó con éxito :\n\n" + JsonConvert.SerializeObject(Caracteristica));
                }

            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.AgregarCaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al agregar la característica. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Updates a characteristic by reloading the stored version through ObtenerCaracteristica.
        /// A field may then keep a value that already exists as long as that value is unchanged
        /// from the stored one. The stored copy also supplies the "Antes" part of the log.
        /// </summary>
        public static EResultado ModificarCaracteristica(EToken Token, ESesion Sesion, ECaracteristica Caracteristica)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                if (Token == null || Caracteristica == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : (Caracteristica == null ? nameof(Caracteristica) : "Sesión"));

                if (string.IsNullOrWhiteSpace(Caracteristica.ClaveCaracteristica))
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Clave característica es obligatorio\n";
                }
                if (string.IsNullOrWhiteSpace(Caracteristica.DescripcionCaracteristica))
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "El campo Descripción es obligatorio\n";
                }

                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());

                // The reload happens after validation, so an incomplete request never triggers the
                // lookup.
                var entOriginal = ObtenerCaracteristica(Token, Sesion, Caracteristica.IdCaracteristica);

                bool blnClave = IxdeRex.Caracteristicas.ExisteCaracteristica(Token.IdLicencia, Token.IdUsuario, Caracteristica.TipoCaracteristica.IdTipoCaracteristica, EValidaCaracteristicaPor.Clave, Caracteristica.ClaveCaracteristica);
                bool blnDescripcion = IxdeRex.Caracteristicas.ExisteCaracteristica(Token.IdLicencia, Token.IdUsuario, Caracteristica.TipoCaracteristica.IdTipoCaracteristica, EValidaCaracteristicaPor.Descripcion, Caracteristica.DescripcionCaracteristica);

                // Worked example: stored key "ROJ" with description "Rojo". Submitting key "ROJ"
                // and description "Rojo oscuro" passes the key test because the key is unchanged.
                // The description test then fails only if another characteristic of the same type
                // already uses "Rojo oscuro". The key is still reported first when both conflict.
                if (blnClave && Caracteristica.ClaveCaracteristica != entOriginal.ClaveCaracteristica)
                    throw new InvalidOperationException("La clave: " + Caracteristica.ClaveCaracteristica + " ya existe en el tipo característica: " + Caracteristica.TipoCaracteristica.TipoCaracteristica);
                
                else if (blnDescripcion && Caracteristica.DescripcionCaracteristica != entOriginal.DescripcionCaracteristica)
                    throw new InvalidOperationException("La descripción: " + Caracteristica.DescripcionCaracteristica + " ya existe en el tipo característica: " + Caracteristica.TipoCaracteristica.TipoCaracteristica);


                // The type id is passed along, so this call can also move the characteristic to
                // another type. The uniqueness checks above were made against the submitted type
                // id.
                bool blnModificado = IxdeRex.Caracteristicas.ModificarCaracteristica(Token.IdLicencia, Sesion.IdUsuario, Caracteristica.IdCaracteristica, 
                                                                                        Caracteristica.TipoCaracteristica.IdTipoCaracteristica, Caracteristica.ClaveCaracteristica, 
                                                                                        Caracteristica.DescripcionCaracteristica);

                if (blnModificado)
                {
                    Resultado.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                                "LNCaracteristicas.ModificarCaracteristica", 
                                "La característica se modificó con éxito :\n\nAntes : " + JsonConvert.SerializeObject(entOriginal) + "\n\n Después:" + JsonConvert.SerializeObject(Caracteristica));
                }

            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ModificarCaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al modificar la característica. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Removes a characteristic type and then every characteristic that belongs to it, as two
        /// separate data-layer calls. Exito becomes true only when both succeed. If the first call
        /// returns false, nothing further happens: no log is written and the message stays empty.
        /// </summary>
        public static EResultado BajaTipoCaracteristica(EToken Token, ESesion Sesion, ETipoCaracteristica TipoCaracteristica)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                if (Token == null || TipoCaracteristica == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : (TipoCaracteristica == null ? nameof(TipoCaracteristica) : "Sesión"));

                // Ids of 0 or below mean nothing was selected; for example, a new
                // ETipoCaracteristica posted with IdTipoCaracteristica 0 is rejected before any
                // database call.
                if (TipoCaracteristica.IdTipoCaracteristica <= 0)
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "No ha seleccionado un tipo característica.\n";
                }

                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());

                bool blnBajaTipoCaracteristica = IxdeRex.TiposCaracteristicas.BajaTipoCaracteristica(Token.IdLicencia, 
                                                            Sesion.IdUsuario, TipoCaracteristica.IdTipoCaracteristica);

                if (blnBajaTipoCaracteristica)
                {
                    // The type removal is logged on its own before the child removal runs, so the
                    // log keeps a record of it even if the second step fails.
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                        "LNCaracteristicas.BajaTipoCaracteristica", 
                        "El tipo característica se dio de baja con éxito :\n\n" + JsonConvert.SerializeObject(TipoCaracteristica));

                    // Characteristics are removed only after the type removal reported success, so
                    // a failed type removal never leaves the type with its characteristics gone.
                    bool blnBajaCaracteristica = IxdeRex.Caracteristicas.BajaCaracteristicaPorTipo(Token.IdLicencia,
                                                                                    Token.IdUsuario, TipoCaracteristica.IdTipoCaracteristica);

                    if (blnBajaCaracteristica)
                    {
                        Resultado.Exito = true;
                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                            "LNCaracteristicas.BajaTipoCaracteristica", 
                            "Se dieron de baja todas las características del tipo característica: " + TipoCaracteristica.TipoCaracteristica + " debido a que este se dio de baja.");
                    }
                    else
                    {
                        // Partial outcome: the type is already removed, but its characteristics
                        // are not. The text explains this to the caller, while Exito and
                        // Info.Estado are left unchanged, and the same text is written to the
                        // operation log.
                        Resultado.Info.Mensaje = "El tipo característica: " + TipoCaracteristica.TipoCaracteristica + " se dio de baja con éxito, pero ocurrió un error al dar de baja" +
                                                        " sus características asociadas, revise la bitácora de errores para másinformación.";

                        LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                            "LNCaracteristicas.BajaTipoCaracteristica", 
                            "El tipo característica: " + TipoCaracteristica.TipoCaracteristica + " se dio de baja con éxito, pero ocurrió un error al dar de baja" +
                                                        " sus características asociadas, revise la bitácora de errores para másinformación.");
                    }
                }
            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.BajaTipoCaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al dar de baja el tipo característica. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Removes a single characteristic by id after checking that an id was chosen. On success
        /// it sets Exito and logs the submitted object as JSON.
        /// </summary>
        public static EResultado BajaCaracteristica(EToken Token, ESesion Sesion, ECaracteristica Caracteristica)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                if (Token == null || Caracteristica == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : (Caracteristica == null ? "TipoCaracteristica" : "Sesión"));

                // An id of 0 or less is treated as "nothing selected" and raised through the same
                // message-then-throw path as the required-field checks elsewhere.
                if(Caracteristica.IdCaracteristica <= 0)
                {
                    Resultado.Info.Mensaje = Resultado.Info.Mensaje + "No ha seleccionado una característica.\n";
                }

                if (!string.IsNullOrWhiteSpace(Resultado.Info.Mensaje.ToString()))
                    throw new InvalidOperationException(Resultado.Info.Mensaje.ToString());

                // Exito depends solely on this boolean; a false result returns with an empty
                // message.
                bool blnBajaCaracteristica = IxdeRex.Caracteristicas.BajaCaracteristica(Token.IdLicencia, Sesion.IdUsuario, Caracteristica.IdCaracteristica);

                if (blnBajaCaracteristica)
                {
                    Resultado.Exito = true;
                    LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                        "LNCaracteristicas.BajaCaracteristica", 
                        "La característica se dio de baja con éxito :\n\n" + JsonConvert.SerializeObject(Caracteristica));
                }
            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.BajaCaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al dar de baja la característica. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }


        /// <summary>
        /// Lists every product combination stored for one product id, each mapped to
        /// EProductoCaracteristica. No company or role filter is applied here; the Token supplies
        /// only licence and user.
        /// </summary>
        public static List<EProductoCaracteristica> ObtenerCaracteristicasProducto(EToken Token, ESesion Sesion, int idProducto)
        {
            List<EProductoCaracteristica> lstEntidades = new List<EProductoCaracteristica>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.ProductosCaracteristicas.ObtenerProductosCaracteristicasPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);

                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        lstEntidades.Add(new EProductoCaracteristica(dr));
                    }
                }
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicasProducto");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Takes a user id, not a vendor id. It first resolves that user to a vendor record, then
        /// lists the product combinations for that vendor and the vendor's company. Only the first
        /// vendor row is used; ObtenerCaracteristicasProductoEPorVendedor walks all of them.
        /// </summary>
        public static List<EProductoCaracteristica> ObtenerCaracteristicasProductoPorVendedor(EToken Token, ESesion Sesion, int idUsuarioVendedor)
        {
            List<EProductoCaracteristica> lstEntidades = new List<EProductoCaracteristica>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                DataTable dtVendedor = IxdeRex.Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, idUsuarioVendedor);

                // Both ids default to 0, so a user with no vendor row still runs the combination
                // query, with vendor 0 and company 0.
                int idVendedor = 0, idEmpresa = 0;

                if (dtVendedor.Rows.Count > 0)
                {
                    // Read by column name from the first row; a non-numeric or DBNull value makes
                    // Convert.ToInt32 throw, which the generic catch logs and turns into an empty
                    // list.
                    idVendedor = Convert.ToInt32(dtVendedor.Rows[0]["IdVendedor"]);
                    idEmpresa = Convert.ToInt32(dtVendedor.Rows[0]["IdEmpresa"]);
                }

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.ProductosCaracteristicas.ObtenerProductosCaracteristicasPorVendedor(Token.IdLicencia, Token.IdUsuario, idVendedor, 1, idEmpresa);

                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        lstEntidades.Add(new EProductoCaracteristica(dr));
                    }
                }
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicasProductoPorVendedor");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Lists the characteristics that belong to one characteristic type, mapped to
        /// ECaracteristica. The empty-on-failure and clear-on-error behaviour matches the other
        /// list readers.
        /// </summary>
        public static List<ECaracteristica> ObtenerCaracteristicasPorIdTipoCaracteristica(EToken Token, ESesion Sesion, int idTipoCaracteristica)
        {
            List<ECaracteristica> lstEntidades = new List<ECaracteristica>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.Caracteristicas.ObtenerCaracteristicasPorIdTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, idTipoCaracteristica);

                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                    {
                        lstEntidades.Add(new ECaracteristica(dr));
                    }
                }
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicasPorIdTipoCaracteristica");
            }

            return lstEntidades;
        }


        /// <summary>
        /// Loads every product combination for the licence and user, mapped to
        /// EProductoCaracteristicaE. The query runs inside a Task that is started and then waited
        /// on immediately, so the calling thread still blocks until the rows are mapped. The lambda
        /// captures lstEntidades and replaces it, which is how the result leaves the task.
        /// </summary>
        public static List<EProductoCaracteristicaE> ObtenerCaracteristicasProductos(EToken Token, ESesion Sesion)
        {
            List<EProductoCaracteristicaE> lstEntidades = new List<EProductoCaracteristicaE>();
            Task taskSync;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                taskSync = new Task(() =>
                {
                    //Aquí va el método que llama al DA
                    DataTable dtDatos = IxdeRex.ProductosCaracteristicas.ObtenerProductosCaracteristicas(Token.IdLicencia, Token.IdUsuario);

                     // The list is replaced only after ToList has finished mapping every row. A
                     // failure while mapping therefore leaves the original empty list in place,
                     // and zero rows also leave it empty.
                     if (dtDatos != null && dtDatos.Rows.Count > 0)
                        lstEntidades = dtDatos.AsEnumerable().Select(dr => new EProductoCaracteristicaE(dr)).ToList();
                    });
                taskSync.Start();
                // Task.Wait rethrows any exception from inside the task wrapped in an
                // AggregateException. Such errors land in the generic catch and are logged; the
                // ArgumentNullException catch only sees the argument check raised outside the
                // task.
                taskSync.Wait();
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                // There is no Clear here because the list is assigned in one step at the end of
                // the task. Any failure inside the task happens before that assignment, so the
                // method returns the initial empty list.
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicasProductos");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Same blocking task pattern as the overload without a company, but the query is narrowed
        /// to the given idEmpresa.
        /// </summary>
        public static List<EProductoCaracteristicaE> ObtenerCaracteristicasProductos(EToken Token, ESesion Sesion, int idEmpresa)
        {
            List<EProductoCaracteristicaE> lstEntidades = new List<EProductoCaracteristicaE>();
            Task taskSync;
            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");
                taskSync = new Task(() =>
                {
                    //Aquí va el método que llama al DA
                    DataTable dtDatos = IxdeRex.ProductosCaracteristicas.ObtenerProductosCaracteristicas(Token.IdLicencia, Token.IdUsuario, idEmpresa);

                    if (dtDatos != null && dtDatos.Rows.Count > 0)
                        lstEntidades = dtDatos.AsEnumerable().Select(dr => new EProductoCaracteristicaE(dr)).ToList();
                });
                taskSync.Start();
                taskSync.Wait();
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicasProductos");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Takes a user id that may map to several vendor records, one per row returned for that
        /// user. For each vendor it loads that vendor's product combinations in that vendor's
        /// company, attaches that vendor's stock entries to each combination, and appends the
        /// results to a single list. Combinations from all vendors end up together in one flat
        /// list.
        /// </summary>
        public static List<EProductoCaracteristicaE> ObtenerCaracteristicasProductoEPorVendedor(EToken Token, ESesion Sesion, int idUsuarioVendedor)
        {
            List<EProductoCaracteristicaE> lstEntidades = new List<EProductoCaracteristicaE>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                DataTable dtVendedores = IxdeRex.Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuarioVendedor);

                int idVendedor = 0, idEmpresa = 0;

                // A user with no vendor rows skips the loop entirely and gets an empty list back.
                if (dtVendedores.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtVendedores.Rows)
                    {
                        idVendedor = Convert.ToInt32(dr["IdVendedor"]);
                        idEmpresa = Convert.ToInt32(dr["IdEmpresa"]);

                        //Aquí va el método que llama al DA
                        DataTable dtDatos = IxdeRex.ProductosCaracteristicas.ObtenerProductosCaracteristicasPorVendedor(Token.IdLicencia, Token.IdUsuario, idVendedor, 1, idEmpresa);

                        if (dtDatos != null && dtDatos.Rows.Count > 0)
                        {
                            // Stock is fetched once per vendor, and only when that vendor has
                            // combinations, rather than once per combination row.
                            List<EExistenciasProductoCaracteristica> lstExistencia = LogicaNegocios.LNExistenciaProducto.ObtenerExistenciasCaracteristicas(Token, Sesion, idVendedor);
                            foreach (DataRow drDatos in dtDatos.Rows)
                            {
                                EProductoCaracteristicaE pc = new EProductoCaracteristicaE(drDatos);
                                // Filters the vendor's stock to the entries for this combination.
                                // Worked example: if the vendor has stock entries for combinations
                                // 10, 10 and 12, combination 10 receives two entries and
                                // combination 12 receives one. A combination with no stock gets an
                                // empty list, not null.
                                pc.Existencia = lstExistencia.Where(E => E.IdProductoCaracteristica == pc.IdProductoCaracteristica).ToList();
                                lstEntidades.Add(pc);
                            }
                        }

                    }
                   
                }
            }
            catch (ArgumentNullException)
            {
                lstEntidades.Clear();
            }
            catch (Exception ex)
            {
                // Clearing discards results already gathered for earlier vendors, so one failing
                // vendor empties the whole result instead of returning a partial set.
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicasProductoPorVendedor");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Inserts a product combination made of a product and up to three characteristic slots,
        /// plus a unit price and a product number. The id returned by the data layer is copied back
        /// into the caller's object, and the insertion is recorded in the operation log.
        /// </summary>
        public static EResultado AgregarProductoCaracteristica(EToken Token, ESesion Sesion, 
                                                    EProductoCaracteristica ProductoCaracteristica)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                if (Token == null || ProductoCaracteristica == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : (ProductoCaracteristica == null ? "TipoCaracteristica" : "Sesión"));
                
                // Each characteristic slot uses ?. so an empty slot sends null to the data layer.
                // For example, a combination with only Caracteristica1 set passes its id followed
                // by two nulls. Producto is dereferenced directly, so it must be set.
                var id = IxdeRex.ProductosCaracteristicas.AgregarProductoCaracteristicaRetId(Token.IdLicencia, Token.IdUsuario,
                                                                        ProductoCaracteristica.Producto.IdProducto, ProductoCaracteristica.Caracteristica1?.IdCaracteristica,
                                                                        ProductoCaracteristica.Caracteristica2?.IdCaracteristica, ProductoCaracteristica.Caracteristica3?.IdCaracteristica,
                                                                        ProductoCaracteristica.PrecioUnitario, ProductoCaracteristica.NumeroProducto);

                // The returned id is copied into the caller's object without any range check.
                ProductoCaracteristica.IdProductoCaracteristica = id;

                LNBitacoras.AgregarBitacoraOperacion(Token, Sesion, ETipoBitacoraOperacion.Operación,
                                                                "LNCaracteristicas.EliminarProductoCaracteristica",
                                                                string.Format("La característica con Id {0} se agregó con éxito", id));
            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.AgregarTipocaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al agregar la característica. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Removes one product combination by its id. No check is made on the id here; the data
        /// layer's boolean alone decides Exito and whether an operation log entry is written.
        /// </summary>
        public static EResultado BajaProductoCaracteristica(EToken Token, ESesion Sesion, 
                                                            int idProductoCaracteristica)
        {
            EResultado Resultado = new EResultado();
            Resultado.Info.Mensaje = string.Empty;

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                var blnElimino = IxdeRex.ProductosCaracteristicas.BajaProductoCaracteristica(Token.IdLicencia, Token.IdUsuario, idProductoCaracteristica);

                if (blnElimino)
                {
                    Resultado.Exito = true;

                    LNBitacoras.AgregarBitacoraOperacion(Token,  Sesion, ETipoBitacoraOperacion.Operación,
                                                                "LNCaracteristicas.EliminarProductoCaracteristica",
                                                                string.Format("La característica con Id {0} se eliminó con éxito", idProductoCaracteristica));
                }
            }
            catch (ArgumentNullException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (InvalidOperationException ex)
            {
                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = ex.Message;
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNCaracteristicas.EliminarProductoCaracteristica");

                Resultado.Info.Estado = EstadoEntidad.Error;
                Resultado.Info.Mensaje = "Ocurrió un error al eliminar la característica al producto. Consulte la bitácora de errores para más detalles.";
            }

            return Resultado;
        }

        /// <summary>
        /// Overload that takes the licence, user, role and company ids directly instead of reading
        /// them from the Token and Sesion. Each row is mapped to clCaracteristicas rather than
        /// ECaracteristica. Token and Sesion serve here only for the null check and for error
        /// logging.
        /// </summary>
        public static List<clCaracteristicas> ObtenerCaracteristicas(EToken Token,  ESesion Sesion, int idLicencia,int idUsuario,int idRol,int idEmpresa)
        {
            List<clCaracteristicas> lstEntidades = new List<clCaracteristicas>();
            DataTable dtDatos = IxdeRex.Caracteristicas.ObtenerCaracteristicas(idLicencia, idUsuario, idRol, idEmpresa);

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                foreach (DataRow dr in dtDatos.Rows)
                {
                    lstEntidades.Add(new clCaracteristicas(dr));
                }
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token,  Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicas");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Returns one characteristic wrapped in a list of clCaracteristicas: zero elements when
        /// the id is not found, otherwise one element per returned row.
        /// </summary>
        public static List<clCaracteristicas> ObtenerCaracteristicaCL(EToken Token, ESesion Sesion, int idCaracteristica)
        {
            List<clCaracteristicas> lstEntidades = new List<clCaracteristicas>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.Caracteristicas.ObtenerCaracteristica(Token.IdLicencia, Token.IdUsuario, idCaracteristica);

                foreach (DataRow dr in dtDatos.Rows)
                    lstEntidades.Add(new clCaracteristicas(dr));
                
            }
            catch (ArgumentNullException)
            {
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token,  Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicaCL");
            }

            return lstEntidades;
        }
        /// <summary>
        /// Lists the characteristics of one type as clCaracteristicas, using the same data-layer
        /// query as ObtenerCaracteristicasPorIdTipoCaracteristica. Any exception is caught by the
        /// single catch, logged, and answered with whatever rows were already mapped.
        /// </summary>
        public static List<clCaracteristicas> ObtenerCaracteristicasPorIdTipoCaracteristicaCL(EToken Token, ESesion Sesion, int idTipoCaracteristia)
        {
            List<clCaracteristicas> lstEntidades = new List<clCaracteristicas>();

            try
            {
                if (Token == null || Sesion == null) throw new ArgumentNullException(Token == null ? nameof(Token) : "Sesión");

                //Aquí va el método que llama al DA
                DataTable dtDatos = IxdeRex.Caracteristicas.ObtenerCaracteristicasPorIdTipoCaracteristica(Token.IdLicencia, Token.IdUsuario, idTipoCaracteristia);

                foreach (DataRow dr in dtDatos.Rows)
                    lstEntidades.Add(new clCaracteristicas(dr));
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(Token,  Sesion, ex, "LNCaracteristicas.ObtenerCaracteristicasPorIdTipoCaracteristicaCL");
            }

            return lstEntidades;
        }
    }
}
