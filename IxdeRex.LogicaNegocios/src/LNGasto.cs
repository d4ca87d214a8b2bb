/*
 * Handles the business rules for expenses: it reads the expenses whose payment date falls in a
 * range, and it registers a new expense. Both methods pass the license and user from the token to
 * the data layer, so results and inserts stay scoped to that pair. Rows returned by the data layer
 * become EGasto entities. Adding checks required fields before calling the data layer and reports
 * through an EResultado whose Mensaje holds the new id on success. Exceptions are logged through
 * LNBitacoras with the token and session instead of being thrown.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

//referencia a la libreria .net standard
namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Clase que se encarga de realizar la logica de negocio para los Gasto
    /// </summary>
    public static class LNGasto
    {
        /// <summary>
        /// Builds one EGasto per row returned for the token's license and user between FechaInicio
        /// and FechaFin. A null table, zero rows or any exception each yield an empty list, with
        /// the exception logged first, so a caller cannot tell a failure from an empty range by the
        /// result alone.
        /// </summary>
        public static List<EGasto> ObtenerGastosPorRangoFechasPago(EToken Token, ESesion Sesion, DateTime FechaInicio, DateTime FechaFin)
        {
            List<EGasto> gastos = new List<EGasto>();
            try
            {
                DataTable dGasto = Gastos.ObtenerGastosPorRangoFechasPago(Token.IdLicencia, Token.IdUsuario, FechaInicio, FechaFin);
                if (dGasto != null && dGasto.Rows.Count > 0)
                {
                    foreach (DataRow drGasto in dGasto.Rows)
                    {
                        gastos.Add(new EGasto(drGasto));
                    }
                }
            }
            catch (Exception Ex)
            {
                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNGasto.cs");
            }
            return gastos;
        }

        /// <summary>
        /// Validation appends to mensaje instead of stopping at the first problem. For example,
        /// IdUsuarioGasto 0 and Concepto "  " give "El campo IdUsuarioGasto es obligatorio\nEl
        /// campo Concepto es obligatorio\n", and no insert is attempted.
        /// </summary>
        public static EResultado AgregarGasto(EToken Token, ESesion Sesion, EGastoAgregar Gasto)
        {
            EResultado ROperacion = new EResultado();
            string mensaje = "";
            int id = 0;
            DataTable dSalida = new DataTable();

            try
            {

                Type gastoType = Gasto.GetType();

                PropertyInfo[] props = typeof(EGastoAgregar).GetProperties();

                foreach (PropertyInfo prop in props)
                {
                    string nameProp = Regex.Replace((prop.Name.Split('.').Last()), "([A-Z])", " $1", RegexOptions.Compiled, System.TimeSpan.FromMilliseconds(500)).Trim();
                    Regex numeros = new Regex(@"^(\d+)$", RegexOptions.None, System.TimeSpan.FromMilliseconds(500));

                    //Si el campo tiene el tipo de dato numerico se valida que el campo este constituido SOLO por datos numericos, incluyendo el enter y tab 
                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && numeros.IsMatch(prop.GetValue(gastoType).ToString()) == false)
                    {
                        mensaje += "El campo " + nameProp + " solamente admite valores numéricos";
                    }
                }

                // Zero counts as missing because it is what an unset int property holds.
                if (Gasto.IdUsuarioGasto == 0)
                {
                    mensaje += "El campo IdUsuarioGasto es obligatorio" + "\n";
                }

                if (Gasto.idTipoGasto == 0)
                {
                    mensaje += "El campo idTipoGasto es obligatorio" + "\n";
                }

                // IsNullOrWhiteSpace rejects a concept made only of spaces or tabs, not just null
                // or "".
                if (string.IsNullOrWhiteSpace(Gasto.Concepto))
                {

                    mensaje += "El campo Concepto es obligatorio" + "\n";
                }

                Gasto.Fecha = DateTime.Parse(Gasto.Fecha.ToString());

                // The insert runs only when no validation message was collected.
                if (mensaje == "")
                {
                    id = Gastos.AgregarGastoRetId(
                        Token.IdLicencia,
                        Token.IdUsuario,
                        Gasto.IdUsuarioGasto,
                        Gasto.idTipoGasto,
                        Gasto.Fecha,
                        Gasto.Concepto,
                        Gasto.Importe,
                        Gasto.Verificado,
                        Gasto.IdEmpresa);

                    // The data layer returns the new expense id, and a positive value counts as
                    // success. The id is returned as text in Mensaje, which is how callers learn
                    // it.
                    if (id > 0 )
                    {
                        ROperacion.Exito = true;
                        ROperacion.Info.Estado = EstadoEntidad.Correcto;
                        ROperacion.Info.Mensaje = id.ToString();
                    }
                    else
                    {
                        ROperacion.Exito = false;
                        ROperacion.Info.Estado = EstadoEntidad.Error;
                        ROperacion.Info.Mensaje = mensaje;
                    }
                }
                else
                {
                    ROperacion.Exito = false;
                    ROperacion.Info.Estado = EstadoEntidad.Error;
                    ROperacion.Info.Mensaje = mensaje;
                }
            }
            catch (Exception Ex)
            {
                // The exception text goes back to the caller in Mensaje and is also logged with
                // this file's name.
                ROperacion.Exito = false;
                ROperacion.Info.Estado = EstadoEntidad.Error;
                ROperacion.Info.Mensaje = Ex.Message;

                LNBitacoras.RegistrarError(Token, Sesion, Ex, "LNGasto.cs");
            }
            return ROperacion;
        }
    }
}
