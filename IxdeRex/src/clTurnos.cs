/*
 * Defines a flat data object for one turno, with a response code and message beside the sales
 * totals and counts and the caja opening and closing users and times. ObtenerTurnos maps each row
 * of Turnos.ObtenerTurnos into a new clTurnos with code 0. Null opening and closing columns become
 * 0 or 1 January 1900, the same placeholders the two-argument constructor puts in every field.
 */
using System;
using System.Collections.Generic;
using System.Data;

// Asignar alias para referencias que se deben ver y entender como entidades


namespace IxdeRex
{
   public class clTurnos
    {
        #region PROPIEDADES
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdTurno { get; set; }
        public int IdVendedor { get; set; }
        public string UsuarioVendedor { get; set; }
        public int IdUsuarioVendedor { get; set; }
        public int IdCorteCaja { get; set; }
        public DateTime FechaCorte { get; set; }
        public decimal ImporteTotalVentas { get; set; }
        public decimal ImporteSaldoPendienteCredito { get; set; }
        public decimal ImporteTotalCancelado { get; set; }
        public int CantidadVentas { get; set; }
        public int CantidadVentasCanceladas { get; set; }
        public int IdUsuarioAperturaCaja { get; set; }
        public string UsuarioAperturaCaja { get; set; }
        public DateTime FechaHoraAperturaCaja { get; set; }
        public int IdUsuarioCierreCaja { get; set; }
        public string UsuarioCierreCaja { get; set; }
        public DateTime FechaHoraCierreCaja { get; set; }
        #endregion
        #region CONSTRUCTORES
        /// <summary>
        /// Leaves properties at their CLR defaults (null strings, zero, DateTime.MinValue).
        /// ObtenerTurnos uses this constructor and sets every property.
        /// </summary>
        public clTurnos()
        {
        }
        /// <summary>
        /// Status-only constructor. Every other property gets 0, an empty string or 1900-01-01,
        /// which are the placeholders ObtenerTurnos uses for null caja columns.
        /// </summary>
        public clTurnos(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdTurno = 0;
            IdVendedor = 0;
            UsuarioVendedor = "";
            IdUsuarioVendedor = 0;
            IdCorteCaja = 0;
            FechaCorte = new DateTime(1900, 1, 1);
            ImporteTotalVentas = 0;
            ImporteSaldoPendienteCredito = 0;
            ImporteTotalCancelado = 0;
            CantidadVentas = 0;
            CantidadVentasCanceladas = 0;
            IdUsuarioAperturaCaja = 0;
            UsuarioAperturaCaja = "";
            FechaHoraAperturaCaja = new DateTime(1900, 1, 1);
            IdUsuarioCierreCaja = 0;
            UsuarioCierreCaja = "";
            FechaHoraCierreCaja = new DateTime(1900, 1, 1);
        }
        #endregion
        #region METODOS PARA OBTENER TURNOS
        /// <summary>
        /// Reads no instance state. Turnos.ObtenerTurnos runs outside the try, so its exceptions
        /// reach the caller. Inside the loop, the first value Convert cannot handle is logged and
        /// stops the loop, and the turnos mapped before it are returned.
        /// </summary>
        public List<clTurnos> ObtenerTurnos(int idLicencia, int idUsuario)
        {
            List<clTurnos> resp = new List<clTurnos>();
            DataTable dtTurnos = Turnos.ObtenerTurnos(idLicencia, idUsuario);
            try
            {
                foreach (DataRow filaTurno in dtTurnos.Rows)
                {
                    // Only the caja opening and closing id and date columns are tested for DBNull;
                    // string columns accept it through ToString. The ids, FechaCorte, the three
                    // amounts and the two counts must all hold values, or Convert throws.
                    resp.Add(new clTurnos()
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Éxito!",
                        IdTurno = Convert.ToInt32(filaTurno["IdTurno"]),
                        IdVendedor = Convert.ToInt32(filaTurno["IdVendedor"]),
                        UsuarioVendedor = filaTurno["UsuarioVendedor"].ToString(),
                        IdUsuarioVendedor = Convert.ToInt32(filaTurno["IdUsuarioVendedor"]),
                        IdCorteCaja = Convert.ToInt32(filaTurno["IdCorteCaja"]),
                        FechaCorte = Convert.ToDateTime(filaTurno["FechaCorte"]),
                        ImporteTotalVentas = Convert.ToDecimal(filaTurno["ImporteTotalVentas"]),
                        ImporteSaldoPendienteCredito = Convert.ToDecimal(filaTurno["ImporteSaldoPendienteCredito"]),
                        ImporteTotalCancelado = Convert.ToDecimal(filaTurno["ImporteTotalCancelado"]),
                        CantidadVentas = Convert.ToInt32(filaTurno["CantidadVentas"]),
                        CantidadVentasCanceladas = Convert.ToInt32(filaTurno["CantidadVentasCanceladas"]),
                        IdUsuarioAperturaCaja = filaTurno["IdUsuarioAperturaCaja"] == DBNull.Value ? 0 : Convert.ToInt32(filaTurno["IdUsuarioAperturaCaja"]),
                        UsuarioAperturaCaja = filaTurno["UsuarioAperturaCaja"].ToString(),
                        FechaHoraAperturaCaja = filaTurno["FechaHoraAperturaCaja"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(filaTurno["FechaHoraAperturaCaja"]),
                        IdUsuarioCierreCaja = filaTurno["IdUsuarioCierreCaja"] == DBNull.Value ? 0 : Convert.ToInt32(filaTurno["IdUsuarioCierreCaja"]),
                        UsuarioCierreCaja = filaTurno["UsuarioCierreCaja"].ToString(),
                        FechaHoraCierreCaja = filaTurno["FechaHoraCierreCaja"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(filaTurno["FechaHoraCierreCaja"])                    
                    }
                            );
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clTurnos.cs");
            }
            return resp;
        }
        #endregion
    }
}
