/*
 * Loads promotions into a list of clPromociones objects, each tagged with code 0 and "Exito!".
 * ObtenerPromociones calls one of two Promociones.ObtenerPromociones overloads depending on
 * whether a company id was given, then copies every column of each row directly, with no column or
 * null check. String columns become empty strings when the value is DBNull, because
 * DBNull.ToString returns an empty string. A DBNull in a numeric, date or boolean column, however,
 * makes Convert throw. Such an exception is logged through Sql.RegistrarError and the list holds
 * only the rows before the failing one.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex
{
    public class clPromociones
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdPromocion { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public int IdTipoPromocion { get; set; }
        public decimal MontoPrecio { get; set; }
        public decimal MontoPorcentaje { get; set; }
        public decimal Cantidad1 { get; set; }
        public decimal Cantidad2 { get; set; }
        public int IdPeriodoPromocion { get; set; }
        /// <summary>
        /// FechaInicial and FechaFinal are taken as stored; this class does not check that the
        /// start comes before the end.
        /// </summary>
        public DateTime FechaInicial { get; set; }
        public DateTime FechaFinal { get; set; }
        public int IdEstatusPromocion { get; set; }
        public string Observaciones { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public int IdUsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        public string TipoPromocion { get; set; }
        public string EstatusPromocion { get; set; }
        public string PeriodoPromocion { get; set; }
        public string UsuarioAlta { get; set; }
        public string UsuarioCambio { get; set; }
        /// <summary>
        /// The six Aplica flags are copied independently from their columns; nothing here checks
        /// how they combine.
        /// </summary>
        public bool AplicaTodosProductos { get; set; }
        public bool AplicaPorProductos { get; set; }
        public bool AplicaPorCatsProductos { get; set; }
        public bool AplicaTodosClientes { get; set; }
        public bool AplicaPorClientes { get; set; }
        public bool AplicaPorCatsClientes { get; set; }
        public string TipoDescuento { get; set; }
        /// <summary>
        /// Each of the three schedules is an on/off flag plus start and end times kept as text;
        /// nothing here parses or validates those times.
        /// </summary>
        public bool Horario1 { get; set; }
        public string Horario1HoraInicio { get; set; }
        public string Horario1HoraFin { get; set; }
        public bool Horario2 { get; set; }
        public string Horario2HoraInicio { get; set; }
        public string Horario2HoraFin { get; set; }
        public bool Horario3 { get; set; }
        public string Horario3HoraInicio { get; set; }
        public string Horario3HoraFin { get; set; }
        public int IdEmpresa { get; set; }

        public clPromociones() { }
        /// <summary>
        /// Status-only result: data fields become 0, empty strings or false, and the four dates use
        /// 1 January 1900 as the empty value. The parameterless constructor instead leaves dates at
        /// DateTime.MinValue and strings at null.
        /// </summary>
        public clPromociones(int idRespuesta, string mensajeRespuesta)
        {
            IdRespuesta = idRespuesta;
            MensajeRespuesta = mensajeRespuesta;
            IdPromocion = 0;
            Nombre = "";
            Descripcion = "";
            IdTipoPromocion = 0;
            MontoPrecio = 0;
            MontoPorcentaje = 0;
            Cantidad1 = 0;
            Cantidad2 = 0;
            IdPeriodoPromocion = 0;
            FechaInicial = new DateTime(1900, 1, 1);
            FechaFinal = new DateTime(1900, 1, 1);
            IdEstatusPromocion = 0;
            Observaciones = "";
            IdUsuarioAlta = 0;
            FechaHoraAlta = new DateTime(1900, 1, 1);
            IdUsuarioCambio = 0;
            FechaHoraCambio = new DateTime(1900, 1, 1);
            TipoPromocion = "";
            EstatusPromocion = "";
            PeriodoPromocion = "";
            UsuarioAlta = "";
            UsuarioCambio = "";
            AplicaTodosProductos = false;
            AplicaPorProductos = false;
            AplicaPorCatsProductos = false;
            AplicaTodosClientes = false;
            AplicaPorClientes = false;
            AplicaPorCatsClientes = false;
            TipoDescuento = "";
            Horario1 = false;
            Horario1HoraInicio = "";
            Horario1HoraFin = "";
            Horario2 = false;
            Horario2HoraInicio = "";
            Horario2HoraFin = "";
            Horario3 = false;
            Horario3HoraInicio = "";
            Horario3HoraFin = "";
            IdEmpresa = 0;
        }

        /// <summary>
        /// Instance fields are not read; the method returns new objects and can be called on any
        /// instance.
        /// </summary>
        public List<clPromociones> ObtenerPromociones(int idLicencia, int idUsuario, int? idEmpresa)
        {
            var listaPromociones = new List<clPromociones>();
            // Convert.ToInt32 is reached only when idEmpresa has a value; null picks the overload
            // without a company filter.
            DataTable dt = idEmpresa == null ? Promociones.ObtenerPromociones(idLicencia, idUsuario) : Promociones.ObtenerPromociones(idLicencia, idUsuario, Convert.ToInt32(idEmpresa));

            // The query above is outside the try, so an exception from it reaches the caller
            // without being logged.
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Every column is required. A missing name makes the DataRow indexer throw,
                    // and a DBNull in FechaFinal, for instance, makes Convert.ToDateTime throw.
                    // With five rows and such a null in row 2, the result holds only row 1.
                    listaPromociones.Add(new clPromociones
                    {
                        IdRespuesta = 0,
                        MensajeRespuesta = "Exito!",
                        IdPromocion = Convert.ToInt32(dr["IdPromocion"]),
                        Nombre = dr["Nombre"].ToString(),
                        Descripcion = dr["Descripcion"].ToString(),
                        IdTipoPromocion = Convert.ToInt32(dr["IdTipoPromocion"]),
                        MontoPrecio = Convert.ToDecimal(dr["MontoPrecio"]),
                        MontoPorcentaje = Convert.ToDecimal(dr["MontoPorcentaje"]),
                        Cantidad1 = Convert.ToDecimal(dr["Cantidad1"]),
                        Cantidad2 = Convert.ToDecimal(dr["Cantidad2"]),
                        IdPeriodoPromocion = Convert.ToInt32(dr["IdPeriodoPromocion"]),
                        FechaInicial = Convert.ToDateTime(dr["FechaInicial"]),
                        FechaFinal = Convert.ToDateTime(dr["FechaFinal"]),
                        IdEstatusPromocion = Convert.ToInt32(dr["IdEstatusPromocion"]),
                        Observaciones = dr["Observaciones"].ToString(),
                        IdUsuarioAlta = Convert.ToInt32(dr["IdUsuarioAlta"]),
                        FechaHoraAlta = Convert.ToDateTime(dr["FechaHoraAlta"]),
                        IdUsuarioCambio = Convert.ToInt32(dr["IdUsuarioCambio"]),
                        FechaHoraCambio = Convert.ToDateTime(dr["FechaHoraCambio"]),
                        TipoPromocion = dr["TipoPromocion"].ToString(),
                        EstatusPromocion = dr["EstatusPromocion"].ToString(),
                        PeriodoPromocion = dr["PeriodoPromocion"].ToString(),
                        UsuarioAlta = dr["UsuarioAlta"].ToString(),
                        UsuarioCambio = dr["UsuarioCambio"].ToString(),
                        AplicaTodosProductos = Convert.ToBoolean(dr["AplicaTodosProductos"]),
                        AplicaPorProductos = Convert.ToBoolean(dr["AplicaPorProductos"]),
                        AplicaPorCatsProductos = Convert.ToBoolean(dr["AplicaPorCatsProductos"]),
                        AplicaTodosClientes = Convert.ToBoolean(dr["AplicaTodosClientes"]),
                        AplicaPorClientes = Convert.ToBoolean(dr["AplicaPorClientes"]),
                        AplicaPorCatsClientes = Convert.ToBoolean(dr["AplicaPorCatsClientes"]),
                        TipoDescuento = dr["TipoDescuento"].ToString(),
                        Horario1 = Convert.ToBoolean(dr["Horario1"]),
                        Horario1HoraInicio = dr["Horario1HoraInicio"].ToString(),
                        Horario1HoraFin = dr["Horario1HoraFin"].ToString(),
                        Horario2 = Convert.ToBoolean(dr["Horario2"]),
                        Horario2HoraInicio = dr["Horario2HoraInicio"].ToString(),
                        Horario2HoraFin = dr["Horario2HoraFin"].ToString(),
                        Horario3 = Convert.ToBoolean(dr["Horario3"]),
                        Horario3HoraInicio = dr["Horario3HoraInicio"].ToString(),
                        Horario3HoraFin = dr["Horario3HoraFin"].ToString(),
                        IdEmpresa = Convert.ToInt32(dr["IdEmpresa"])
                    });
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller cannot tell a partial
                // list from a complete one.
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "clPromociones.cs");
            }

            return listaPromociones;
        }
    }
}
