/*
 * Maps a Promocion row onto one object: amounts, quantities, date range, three schedule slots,
 * product and client scope flags, and audit data. Type, period, status and the two users are
 * nested objects that both constructors create first. The DataRow constructor then fills their ids
 * and names from columns of the same row. Each field is read only when Utilerias.ValidaColumna
 * accepts its column; otherwise it keeps 0, an empty string, false, midnight or 1 January 1900.
 * The class is Serializable, as are the nested type, period and status classes.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Manejar atributos de la tabla Promocion
    /// </summary>
    [Serializable]
    public class EPromocion
    {
        /// <summary>
        /// Promocion.IdPromocion
        /// </summary>
        public int IdPromocion { get; set; }
        /// <summary>
        /// Promocion.Nombre
        /// </summary>
        public String Nombre { get; set; }
        /// <summary>
        /// Promocion.Descripcion
        /// </summary>
        public String Descripcion { get; set; }
        /// <summary>
        /// Promocion.IdTipoPromocion
        /// </summary>
        public ETipoPromocion TipoPromocion { get; set; }
        /// <summary>
        /// Promocion.MontoPrecio
        /// </summary>
        public Decimal MontoPrecio { get; set; }
        /// <summary>
        /// Promocion.MontoPorcentaje
        /// </summary>
        public Decimal MontoPorcentaje { get; set; }
        /// <summary>
        /// Promocion.Cantidad1
        /// </summary>
        public Decimal Cantidad1 { get; set; }
        /// <summary>
        /// Promocion.Cantidad2
        /// </summary>
        public Decimal Cantidad2 { get; set; }
        /// <summary>
        /// Promocion.IdPeriodoPromocion
        /// </summary>
        public EPeriodosPromocion PeriodoPromocion { get; set; }
        /// <summary>
        /// Promocion.FechaInicial
        /// </summary>
        public DateTime FechaInicial { get; set; }
        /// <summary>
        /// Promocion.FechaFinal
        /// </summary>
        public DateTime FechaFinal { get; set; }
        /// <summary>
        /// Promocion.IdEstatusPromocion
        /// </summary>
        public EEstatusPromocion EstatusPromocion { get; set; }
        /// <summary>
        /// Promocion.Observaciones
        /// </summary>
        public String Observaciones { get; set; }
        /// <summary>
        /// Promocion.IdUsuarioAlta
        /// </summary>
        public EUsuario UsuarioAlta { get; set; }
        /// <summary>
        /// Promocion.FechaHoraAlta
        /// </summary>
        public DateTime FechaHoraAlta { get; set; }
        /// <summary>
        /// Promocion.IdUsuarioCambio
        /// </summary>
        public EUsuario UsuarioCambio { get; set; }
        /// <summary>
        /// Promocion.FechaHoraCambio;
        /// </summary>
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// Promocion.AplicaTodosProductos
        /// </summary>
        public bool AplicaTodosProductos { get; set; }
        /// <summary>
        /// Promocion.AplicaPorProductos
        /// </summary>
        public bool AplicaPorProductos { get; set; }
        /// <summary>
        /// Promocion.AplicaPorCatsProductos
        /// </summary>
        public bool AplicaPorCatsProductos { get; set; }
        /// <summary>
        /// Promocion.AplicaTodosClientes
        /// </summary>
        public bool AplicaTodosClientes { get; set; }
        /// <summary>
        /// Promocion.AplicaPorClientes
        /// </summary>
        public bool AplicaPorClientes { get; set; }
        /// <summary>
        /// Promocion.AplicaPorCatsClientes
        /// </summary>
        public bool AplicaPorCatsClientes { get; set; }
        /// <summary>
        /// Promocion.TipoDescuento
        /// </summary>
        public String TipoDescuento { get; set; }
        /// <summary>
        /// Promocion.Horario1
        /// </summary>
        public bool Horario1 { get; set; }
        /// <summary>
        /// Promocion.Horario1HoraInicio
        /// </summary>
        public TimeSpan Horario1HoraInicio { get; set; }
        /// <summary>
        /// Promocion.Horario2
        /// </summary>
        public bool Horario2 { get; set; }
        /// <summary>
        /// Promocion.Horario2HoraInicio
        /// </summary>
        public TimeSpan Horario2HoraInicio { get; set; }
        /// <summary>
        /// Promocion.Horario3
        /// </summary>
        public bool Horario3 { get; set; }
        /// <summary>
        /// Promocion.Horario3HoraInicio
        /// </summary>
        public TimeSpan Horario3HoraInicio { get; set; }
        /// <summary>
        /// Promocion.IdEmpresa
        /// </summary>
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Promocion.AplicaProductosDiferentes
        /// </summary>
        public bool AplicaProductosDiferentes { get; set; }

        /// <summary>
        /// Constructor que inicializa las entidades: ETipoPromocion, EPeriodosPromocion, EEstatusPromocion, EUsuario y EUsuario
        /// </summary>
        public EPromocion()
        {
            // The nested objects are created here so that callers, EPromocionAplica among them,
            // can write paths such as Promocion.TipoPromocion.TipoPromocion right after
            // construction.
            this.TipoPromocion = new ETipoPromocion();
            this.PeriodoPromocion = new EPeriodosPromocion();
            this.EstatusPromocion = new EEstatusPromocion();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            // Text fields start empty rather than null. The schedule times stay at TimeSpan.Zero
            // and the dates at DateTime.MinValue, unlike the 1 January 1900 default of the DataRow
            // constructor.
            this.Nombre = "";
            this.Descripcion = "";
            this.Observaciones = "";
            this.TipoDescuento = "";
        }

        /// <summary>
        /// Constructor de Promocio con DataRow
        /// </summary>
        /// <param name="dr"></param>
        public EPromocion(DataRow dr)
        {
            // Allocation comes first because the last block of assignments writes into
            // TipoPromocion, PeriodoPromocion, EstatusPromocion and both users. Moving these lines
            // further down would throw NullReferenceException.
            this.TipoPromocion = new ETipoPromocion();
            this.PeriodoPromocion = new EPeriodosPromocion();
            this.EstatusPromocion = new EEstatusPromocion();
            this.UsuarioAlta = new EUsuario();
            this.UsuarioCambio = new EUsuario();
            // A rejected IdPromocion column leaves 0, the same id a promotion built with the
            // parameterless constructor has.
            this.IdPromocion = !Utilerias.ValidaColumna(dr, "IdPromocion", false) ? 0 : Convert.ToInt32(dr["IdPromocion"]);
            this.Nombre = !Utilerias.ValidaColumna(dr, "Nombre", false) ? "" : dr["Nombre"].ToString();
            this.Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion", false) ? "" : dr["Descripcion"].ToString();
            // Amounts and quantities are read as decimals, so a decimal cell of 15.50 stays 15.50;
            // a rejected column gives 0.
            this.MontoPrecio = !Utilerias.ValidaColumna(dr, "MontoPrecio", false) ? 0 : Convert.ToDecimal(dr["MontoPrecio"]);
            this.MontoPorcentaje = !Utilerias.ValidaColumna(dr, "MontoPorcentaje", false) ? 0 : Convert.ToDecimal(dr["MontoPorcentaje"]);
            this.Cantidad1 = !Utilerias.ValidaColumna(dr, "Cantidad1", false) ? 0 : Convert.ToDecimal(dr["Cantidad1"]);
            this.Cantidad2 = !Utilerias.ValidaColumna(dr, "Cantidad2", false) ? 0 : Convert.ToDecimal(dr["Cantidad2"]);
            // FechaInicial and FechaFinal fall back to 1 January 1900 independently. A row with
            // only one of them still yields a range whose other end is that date.
            this.FechaInicial = !Utilerias.ValidaColumna(dr, "FechaInicial", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaInicial"]);
            this.FechaFinal = !Utilerias.ValidaColumna(dr, "FechaFinal", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaFinal"]);
            this.Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones", false) ? "" : dr["Observaciones"].ToString();
            // The scope flags use && so that Convert.ToBoolean is skipped when ValidaColumna
            // returns false, which leaves the flag false. Nothing here checks the flags against
            // each other, so several of them can be true at once.
            this.AplicaTodosProductos = Utilerias.ValidaColumna(dr, "AplicaTodosProductos", false) && Convert.ToBoolean(dr["AplicaTodosProductos"]);
            this.AplicaPorProductos = Utilerias.ValidaColumna(dr, "AplicaPorProductos", false) && Convert.ToBoolean(dr["AplicaPorProductos"]);
            this.AplicaPorCatsProductos = Utilerias.ValidaColumna(dr, "AplicaPorCatsProductos", false) && Convert.ToBoolean(dr["AplicaPorCatsProductos"]);
            this.AplicaTodosClientes = Utilerias.ValidaColumna(dr, "AplicaTodosClientes", false) && Convert.ToBoolean(dr["AplicaTodosClientes"]);
            this.AplicaPorClientes = Utilerias.ValidaColumna(dr, "AplicaPorClientes", false) && Convert.ToBoolean(dr["AplicaPorClientes"]);
            this.AplicaPorCatsClientes = Utilerias.ValidaColumna(dr, "AplicaPorCatsClientes", false) && Convert.ToBoolean(dr["AplicaPorCatsClientes"]);
            // TipoDescuento is kept as free text and is not checked against MontoPrecio or
            // MontoPorcentaje here.
            this.TipoDescuento = !Utilerias.ValidaColumna(dr, "TipoDescuento", false) ? "" : dr["TipoDescuento"].ToString();
            // Each schedule slot has an on/off flag and a start time, read separately, so a slot
            // can be off and still carry a start time.
            this.Horario1 = Utilerias.ValidaColumna(dr, "Horario1", false) && Convert.ToBoolean(dr["Horario1"]);
            // The start time is parsed from the cell's text with TimeSpan.Parse: "08:30:00" gives
            // 8 hours 30 minutes, and a rejected column gives zero. Text that TimeSpan.Parse
            // cannot read throws.
            this.Horario1HoraInicio = !Utilerias.ValidaColumna(dr, "Horario1HoraInicio", false) ? new TimeSpan(00, 00, 00) : TimeSpan.Parse(dr["Horario1HoraInicio"].ToString());
            this.Horario2 = Utilerias.ValidaColumna(dr, "Horario2", false) && Convert.ToBoolean(dr["Horario2"]);
            this.Horario2HoraInicio = !Utilerias.ValidaColumna(dr, "Horario2HoraInicio", false) ? new TimeSpan(00, 00, 00) : TimeSpan.Parse(dr["Horario2HoraInicio"].ToString());
            this.Horario3 = Utilerias.ValidaColumna(dr, "Horario3", false) && Convert.ToBoolean(dr["Horario3"]);
            this.Horario3HoraInicio = !Utilerias.ValidaColumna(dr, "Horario3HoraInicio", false) ? new TimeSpan(00, 00, 00) : TimeSpan.Parse(dr["Horario3HoraInicio"].ToString());
            // A rejected IdEmpresa column leaves 0, which cannot be told apart here from a stored
            // 0.
            this.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            this.AplicaProductosDiferentes = Utilerias.ValidaColumna(dr, "AplicaProductosDiferentes", false) && Convert.ToBoolean(dr["AplicaProductosDiferentes"]);
            // Nested values come from flat columns of the same row: the ids from IdTipoPromocion,
            // IdPeriodoPromocion and IdEstatusPromocion, and the names from TipoPromocion,
            // PeriodoPromocion and EstatusPromocion.
            this.TipoPromocion.IdTipoPromocion = !Utilerias.ValidaColumna(dr, "IdTipoPromocion", false) ? 0 : Convert.ToInt32(dr["IdTipoPromocion"]);
            this.TipoPromocion.TipoPromocion = !Utilerias.ValidaColumna(dr, "TipoPromocion", false) ? "" : dr["TipoPromocion"].ToString();
            this.PeriodoPromocion.IdPeriodoPromocion = !Utilerias.ValidaColumna(dr, "IdPeriodoPromocion", false) ? 0 : Convert.ToInt32(dr["IdPeriodoPromocion"]);
            this.PeriodoPromocion.PeriodoPromocion = !Utilerias.ValidaColumna(dr, "PeriodoPromocion", false) ? "" : dr["PeriodoPromocion"].ToString();
            this.EstatusPromocion.IdEstatusPromocion = !Utilerias.ValidaColumna(dr, "IdEstatusPromocion", false) ? 0 : Convert.ToInt32(dr["IdEstatusPromocion"]);
            this.EstatusPromocion.EstatusPromocion = !Utilerias.ValidaColumna(dr, "EstatusPromocion", false) ? "" : dr["EstatusPromocion"].ToString();
            // Only the id and name are read for each user. FechaHoraAlta and FechaHoraCambio are
            // plain fields on the promotion, each defaulting to 1 January 1900.
            this.UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta", false) ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            this.UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta", false) ? "" : dr["UsuarioAlta"].ToString();
            this.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            this.UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio", false) ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            this.UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio", false) ? "" : dr["UsuarioCambio"].ToString();
            this.FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio", false) ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
        }
    }
}
