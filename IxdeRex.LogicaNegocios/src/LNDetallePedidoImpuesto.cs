/*
 * Business-layer operations for the tax lines of an order detail: adding one after field checks,
 * listing them, deleting one with an audit entry, and building a printable list for a whole order.
 * Each method passes the token's IdLicencia and IdUsuario to the DetallePedidoImpuestos data
 * layer. Each method also catches any exception, records it with LNBitacoras.RegistrarError and
 * returns a default result instead of throwing. Deletion calls the listing method first to capture
 * the row, so the audit text can describe what was removed.
 */
using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace IxdeRex.LogicaNegocios
{
    public static class LNDetallePedidoImpuesto
    {
        /// <summary>
        /// Returns an EResultado. On success Exito is true and Info.Mensaje carries the new
        /// record's Id as text. Otherwise Info.Mensaje holds the collected validation text or the
        /// exception message.
        /// </summary>
        public static EResultado AgregarDetallePedidoImpuesto(EToken token, ESesion Sesion, EDetallePedidoImpuestoAgregar DetallePedidoImpuesto) 
        {
            EResultado res = new EResultado();

            string SError = "";
            int IdDetallePedido = 0;

            try
            {
                Type type = DetallePedidoImpuesto.GetType();

                //Validaciones
                PropertyInfo[] properties = typeof(EDetallePedidoImpuesto).GetProperties(BindingFlags.Public);

                foreach (PropertyInfo prop in properties)
                {
                    string campo = Regex.Replace(prop.Name.Split('.').Last(), "([A-Z])", " $1", RegexOptions.Compiled, TimeSpan.FromMilliseconds(500)).Trim();
                    var reg = new Regex(@"^(\d+)$", RegexOptions.None, TimeSpan.FromMilliseconds(500));
                    if ((prop.GetType() == typeof(int) || prop.GetType() == typeof(decimal)) && !reg.IsMatch(prop.GetValue(type).ToString()))
                    {
                        SError += "El campo " + campo + " solamente admite valores numéricos";
                    }
                }

                // Each missing required field appends its own line to SError. Zero counts as
                // missing for the two Ids, and null or empty counts as missing for the three text
                // fields, so an input lacking both IdPedido and Tipo gets two lines.
                if (DetallePedidoImpuesto.IdDetallePedido == 0) SError += "El campo Detalle Pedido es obligatorio\n";
                if (DetallePedidoImpuesto.IdPedido == 0) SError += "El campo Pedido es obligatorio\n";
                if ((DetallePedidoImpuesto.Tipo == null) || (DetallePedidoImpuesto.Tipo == string.Empty)) SError += "El campo Tipo es obligatorio\n";
                if ((DetallePedidoImpuesto.Impuesto == null) || (DetallePedidoImpuesto.Impuesto == string.Empty)) SError += "El campo Impuesto es obligatorio\n";
                if ((DetallePedidoImpuesto.TipoFactor == null) || (DetallePedidoImpuesto.TipoFactor == string.Empty)) SError += "El campo Tipo Factor es obligatorio\n";
                
                // Any text at all in SError skips the data call.
                if (SError == "")
                {
                    //Agrego el Detalle Pedido Impuesto
                    IdDetallePedido = DetallePedidoImpuestos.AgregarDetallePedidoImpuestoRetId(token.IdLicencia, token.IdUsuario, DetallePedidoImpuesto.IdDetallePedido, DetallePedidoImpuesto.Tipo, DetallePedidoImpuesto.Base, DetallePedidoImpuesto.Impuesto, DetallePedidoImpuesto.TipoFactor, DetallePedidoImpuesto.TasaOCuota, DetallePedidoImpuesto.Importe, DetallePedidoImpuesto.IdPedido);
                    // The data layer returns the new Id, and only a value greater than zero counts
                    // as a successful insert.
                    if (IdDetallePedido > 0)
                    {
                        res.Exito = true;
                        res.Info.Estado = EstadoEntidad.Correcto;
                        res.Info.Mensaje = IdDetallePedido.ToString();
                    }
                    else
                    {
                        res.Exito = false;
                        res.Info.Estado = EstadoEntidad.Error;
                        res.Info.Mensaje = SError;
                    }
                }
                else
                {
                    res.Exito = false;
                    res.Info.Estado = EstadoEntidad.Error;
                    res.Info.Mensaje = SError;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the checks or the insert land here. The caller sees only the
                // exception message, while the full exception goes to the error log under this
                // file's name.
                res.Exito = false;
                res.Info.Estado = EstadoEntidad.Error;
                res.Info.Mensaje = ex.Message;
                LNBitacoras.RegistrarError(token, Sesion, ex, "LNDetallePedidoImpuesto.cs");
            }

            return res;
        }

        /// <summary>
        /// Returns the tax rows of one order detail as the data layer gives them. On an exception
        /// the error is logged and the empty, column-less DataTable created below is returned, so
        /// callers cannot tell a failure from a detail with no taxes.
        /// </summary>
        public static DataTable ObtenerDetallePedidoImpuestos(EToken token, ESesion Sesion, int IdDetallePedido)
        {
            DataTable dt = new DataTable();

            try
            {
                //Obtengo los Impuestos de un Detalle Pedido
                dt = DetallePedidoImpuestos.ObtenerDetallePedidoImpuestos(token.IdLicencia, token.IdUsuario, IdDetallePedido);
            }
            catch (Exception ex)
            {
                LNBitacoras.RegistrarError(token, Sesion, ex, "LNDetallePedidoImpuesto.ObtenerDetallePedidoImpuestos");
            }

            return dt;
        }

        public static bool EliminarDetallePedidoImpuesto(EToken token, ESesion Sesion, int IdDetallePedidoImpuesto, int IdDetallePedido, int IdPedido)
        {
            bool resultado = false;
            // Holds a snapshot of the tax row whose IdDetallePedidoImpuesto matches, taken from
            // the detail's current list before the delete, so the audit text shows the record as
            // it stood before removal.
            EDetallePedidoImpuesto DetallePedidoImpuesto;

            // The audit entry is written only when the delete reports true. Its text names the
            // detail and order Ids, followed by the snapshot's ToString when the snapshot is not
            // null.
            try
            {
                //Obtengo el Detalle Pedido Impuesto
                DetallePedidoImpuesto = new EDetallePedidoImpuesto(ObtenerDetallePedidoImpuestos(token, Sesion, IdDetallePedido).AsEnumerable().FirstOrDefault(dr => Convert.ToInt32(dr["IdDetallePedidoImpuesto"]) == IdDetallePedidoImpuesto));

                //Elimino el Detalle Pedido Impuesto
                resultado = DetallePedidoImpuestos.EliminarDetallePedidoImpuesto(token.IdLicencia, token.IdUsuario, IdDetallePedidoImpuesto, IdDetallePedido, IdPedido);

                //Agrego Bitácora
                if (resultado)
                    LNBitacoras.AgregarBitacoraOperacion(token, Sesion, ETipoBitacoraOperacion.Operación, "LNDetallePedidoImpuesto.EliminarDetallePedidoImpuesto", "El impuesto del detalle : " + IdDetallePedido.ToString() + " , del pedido: " + IdPedido.ToString() + " se eliminó correctamente.\n\n" + (DetallePedidoImpuesto == null ? null : DetallePedidoImpuesto.ToString()));
            }
            catch (Exception ex)
            {
                // resultado is assigned before the audit call. So an exception while writing the
                // audit entry still returns true, while a failure during the lookup or the delete
                // returns false.
                LNBitacoras.RegistrarError(token, Sesion, ex, "LNDetallePedidoImpuesto.EliminarDetallePedidoImpuesto");
            }

            return resultado;
        }

        /// <summary>
        /// Obtiene los EDetallePedidoImpuestoImprimir
        /// </summary>
        public static List<EDetallePedidoImpuestoImprimir> ObtenerImprimir(EToken Token, ESesion Sesion, int IdPedido)
        {
            List<EDetallePedidoImpuestoImprimir> Impuestos = new List<EDetallePedidoImpuestoImprimir>();

            try
            {
                if (Token == null)
                    throw new ArgumentNullException(nameof(Token));

                // Builds one EDetallePedidoImpuestoImprimir per row of the order's taxes to break
                // down. A null or empty table gives an empty list.
                DataTable dtImpuestos = DetallePedidoImpuestos.ObtenerDetallePedidoImpuestosADesglosar(Token.IdLicencia, Token.IdUsuario, IdPedido);
                if (dtImpuestos != null && dtImpuestos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtImpuestos.Rows)
                        Impuestos.Add(new EDetallePedidoImpuestoImprimir(dr));
                }
            }
            catch (Exception ex)
            {
                // Clearing drops the entries already added when a later row fails to convert, so
                // the caller gets either the whole list or nothing.
                Impuestos.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNDetallePedidoImpuesto.ObtenerImprimir");
            }
            return Impuestos;
        }
    }
}
