/*
 * Defines a flat data object for one skim record. It carries a response code and message beside
 * the columns of the skim, its caja session and the users involved. ObtenerSkims takes the
 * DataTable from Skims.ObtenerSkims and copies each row into a new clSkims, marked with response
 * code 0 and a success message. Nullable caja opening and closing columns become 0 or 1 January
 * 1900. These are the same placeholders the two-argument constructor uses, so callers test for
 * those values rather than for null.
 */
using System;
using System.Collections.Generic;
using System.Data;

// Asignar alias para referencias que se deben ver y entender como entidades


namespace IxdeRex
{
    public class clSkims
    {
        #region PROPIEDADES
        /// <summary>
        /// Status of the object. Rows built by ObtenerSkims get 0 and "Éxito!"; any other value
        /// comes only through the two-argument constructor.
        /// </summary>
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }
        public int IdSkim { get; set; }
        public int IdTurno { get; set; }
        public int IdTipoSkim { get; set; }
        public int IdConceptoSkim { get; set; }
        public int IdCaja { get; set; }
        public DateTime Fecha { get; set; }
        public decimal Importe { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public bool Baja { get; set; }
        public int IdVendedor { get; set; }
        public string UsuarioVendedor { get; set; }
        public int IdUsuarioAperturaCaja { get; set; }
        public string UsuarioAperturaCaja { get; set; }
        public DateTime FechaHoraAperturaCaja { get; set; }
        public int IdUsuarioCierreCaja { get; set; }
        public string UsuarioCierreCaja { get; set; }
        public DateTime FechaHoraCierreCaja { get; set; }
        public string TipoSkim { get; set; }
        public string NombreCaja { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        public string ConceptoSkim { get; set; }
        #endregion
        #region CONSTRUCTORES
        /// <summary>
        /// Leaves every property at its CLR default: null strings, zero numbers and
        /// DateTime.MinValue. ObtenerSkims uses this constructor and then sets every property in
        /// the initializer.
        /// </summary>
        public clSkims()
        {
        }
        /// <summary>
        /// Builds an object that carries only a status code and message. Every other property gets
        /// a placeholder: 0 for ids and the amount, empty strings, false for Baja and 1900-01-01
        /// for dates. ObtenerSkims uses the same placeholders for null caja columns.
        /// </summary>
        public clSkims(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdSkim = 0;
            IdTurno = 0;
            IdTipoSkim = 0;
            IdConceptoSkim = 0;
            IdCaja = 0;
            Fecha = new DateTime(1900, 1, 1);
            Importe = 0;
            IdUsuarioAlta = 0;
            FechaHoraAlta = new DateTime(1900, 1, 1);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 1, 1);
            Baja = false;
            IdVendedor = 0;
            UsuarioVendedor = "";
            IdUsuarioAperturaCaja = 0;
            UsuarioAperturaCaja = "";
            FechaHoraAperturaCaja = new DateTime(1900, 1, 1);
            IdUsuarioCierreCaja = 0;
            UsuarioCierreCaja = "";
            FechaHoraCierreCaja = new DateTime(1900, 1, 1);
            TipoSkim = "";
            NombreCaja = "";
            UsuarioAlta = "";
            UsuarioCambio = "";
            ConceptoSkim = "";
        }
        #endregion
        #region METODOS PARA OBTENER SKIMS
        /// <summary>
        /// Reads no instance state, so it can be called on any instance. The query runs outside the
        /// try, so an exception from Skims.ObtenerSkims reaches the caller. A conversion error
        /// inside the loop is logged and ends the loop, and the rows mapped before it are returned.
        /// </summary>
        public List<clSkims> ObtenerSkims(int idLicencia, int idUsuario)
        {
            List<clSkims> resp = new List<clSkims>();
            DataTable dtSkims = Skims.ObtenerSkims(idLicencia, idUsuario);
            try
            {
                foreach (DataRow filaSkim in dtSkims.Rows)
                {
                    // Only the four caja opening and closing id and date columns are checked for
                    // DBNull. String columns go through ToString, which turns DBNull into an empty
                    // string. Every other id, date, amount and Baja column uses Convert, which
                    // throws on DBNull and stops the loop.
                    resp.Add( new clSkims()
                              { 
                                  IdRespuesta = 0,
                                  MensajeRespuesta = "Éxito!",
                                  IdSkim = Convert.ToInt32(filaSkim["IdSkim"]),
                                  IdTurno = Convert.ToInt32(filaSkim["IdTurno"]),
                                  IdTipoSkim = Convert.ToInt32(filaSkim["IdTipoSkim"]),
                                  IdConceptoSkim = Convert.ToInt32(filaSkim["IdConceptoSkim"]),
                                  IdCaja = Convert.ToInt32(filaSkim["IdCaja"]),
                                  Fecha = Convert.ToDateTime(filaSkim["Fecha"]),
                                  Importe = Convert.ToDecimal(filaSkim["Importe"]),
                                  IdUsuarioAlta = Convert.ToInt32(filaSkim["IdUsuarioAlta"]),
                                  FechaHoraAlta = Convert.ToDateTime(filaSkim["FechaHoraAlta"]),
                                  IdUsuarioCambio = Convert.ToInt32(filaSkim["IdUsuarioCambio"]),
                                  FechaHoraCambio = Convert.ToDateTime(filaSkim["FechaHoraCambio"]),
                                  Baja = Convert.ToBoolean(filaSkim["Baja"]),
                                  IdVendedor = Convert.ToInt32(filaSkim["IdVendedor"]),
                                  UsuarioVendedor = filaSkim["UsuarioVendedor"].ToString(),
                                  IdUsuarioAperturaCaja = filaSkim["IdUsuarioAperturaCaja"] == DBNull.Value ? 0 : Convert.ToInt32(filaSkim["IdUsuarioAperturaCaja"]),
                                  UsuarioAperturaCaja = filaSkim["UsuarioAperturaCaja"].ToString(),
                                  FechaHoraAperturaCaja = filaSkim["FechaHoraAperturaCaja"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(filaSkim["FechaHoraAperturaCaja"]),
                                  IdUsuarioCierreCaja = filaSkim["IdUsuarioCierreCaja"] == DBNull.Value ? 0 : Convert.ToInt32(filaSkim["IdUsuarioCierreCaja"]),
                                  UsuarioCierreCaja = filaSkim["UsuarioCierreCaja"].ToString(),
                                  FechaHoraCierreCaja = filaSkim["FechaHoraCierreCaja"] == DBNull.Value ? new DateTime(1900, 1, 1) : Convert.ToDateTime(filaSkim["FechaHoraCierreCaja"]),           
                                  TipoSkim = filaSkim["TipoSkim"].ToString(),
                                  NombreCaja = filaSkim["NombreCaja"].ToString(),
                                  UsuarioAlta = filaSkim["UsuarioAlta"].ToString(),
                                  UsuarioCambio = filaSkim["UsuarioCambio"].ToString(),
                                  ConceptoSkim = filaSkim["ConceptoSkim"].ToString()
                              }
                            );
                }
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clSkims.cs");
            }
            return resp;
        }
        #endregion
    }
}
