/*
 * Carries one transfer between two warehouses: origin and destination, the requested, supplied and
 * received totals, status, audit users and the send state of its exit and entry documents. The
 * DataRow constructor first allocates every nested object, then fills the flat and nested
 * properties from the row. For each column that Utilerias.ValidaColumna rejects it uses 0, "",
 * false or a fixed fallback date. Both warehouses take the same company columns, and Moneda is
 * allocated but never read from the row.
 */
using System;
using System.Data;

namespace IxdeRex.Entidades
{
    public class ETransferenciaGlobal : Sincronizaciones.Interfaces.IDocumentoComercial, Sincronizaciones.Interfaces.IMovimientoDocumentoComercial
    {
        public int IdTransferenciaGlobal { get; set; }
        public EAlmacen AlmacenOrigen { get; set; }
        public EAlmacen AlmacenDestino { get; set; }
        public EAlmacenista Almacenista { get; set; }
        /// <summary>
        /// The three totals are taken from the row as stored; nothing here sums or checks them.
        /// </summary>
        public decimal TotalRequisitado { get; set; }
        public decimal TotalSurtido { get; set; }
        public decimal TotalRecibido { get; set; }
        public EEstatusTransferenciaGlobal EstatusTransferenciaGlobal { get; set; }
        public EUsuario UsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        public EUsuario UsuarioCambio { get; set; }
        public DateTime FechaHoraCambio { get; set; }
        /// <summary>
        /// Filled from column EnviadoACONTPAQi, whose name differs from this property's;
        /// FechaHoraEnviadoCONTPAQ and UsuarioEnviadoACONTPAQi describe the same send.
        /// </summary>
        public bool EnviadoACONTPAQ { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQ { get; set; }
        public EUsuario UsuarioEnviadoACONTPAQi { get; set; }
        /// <summary>
        /// Serie/Folio and SerieEntrada/FolioEntrada are read from separate columns and default to
        /// "" and 0.
        /// </summary>
        public string Serie { get; set; }
        public int Folio { get; set; }
        /// <summary>
        /// Read from column Enviando and false when that column is absent; this class never sets it
        /// otherwise.
        /// </summary>
        public bool Enviando { get; set; }
        public bool EnviadoACONTPAQiEntrada { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQEntrada { get; set; }
        public EUsuario UsuarioEnviaCONTPAQEntradadoACONTPAQi { get; set; }
        public string SerieEntrada { get; set; }
        public int FolioEntrada { get; set; }
        /// <summary>
        /// Both differences are read from the row, not computed from the totals above.
        /// </summary>
        public decimal DiferenciaSurtidoRequisitado { get; set; }
        public decimal DiferenciaRecibidoSurtido { get; set; }
        /// <summary>
        /// Neither constructor sets EsEntrada, so it stays false unless a caller assigns it.
        /// </summary>
        public bool EsEntrada { get; set; }
        public int IdDocumentoCONTPAQEntrada { get; set; }
        public int IdDocumentoCONTPAQSalida { get; set; }
        public EMoneda Moneda { get; set; }

        /// <summary>
        /// Allocates every nested object so callers can set their properties without null checks;
        /// scalars keep their defaults, and strings such as Serie stay null.
        /// </summary>
        public ETransferenciaGlobal()
        {
            AlmacenOrigen = new EAlmacen();
            AlmacenDestino = new EAlmacen();
            Almacenista = new EAlmacenista();
            EstatusTransferenciaGlobal = new EEstatusTransferenciaGlobal();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            UsuarioEnviadoACONTPAQi = new EUsuario();
            UsuarioEnviaCONTPAQEntradadoACONTPAQi = new EUsuario();
            Moneda = new EMoneda();
        }

        /// <summary>
        /// The nested objects must exist before the assignments below write into members such as
        /// AlmacenOrigen.IdAlmacen, so the allocation block has to come first.
        /// </summary>
        public ETransferenciaGlobal(DataRow dr)
        {
            AlmacenOrigen = new EAlmacen();
            AlmacenDestino = new EAlmacen();
            Almacenista = new EAlmacenista();
            EstatusTransferenciaGlobal = new EEstatusTransferenciaGlobal();
            UsuarioAlta = new EUsuario();
            UsuarioCambio = new EUsuario();
            UsuarioEnviadoACONTPAQi = new EUsuario();
            UsuarioEnviaCONTPAQEntradadoACONTPAQi = new EUsuario();
            Moneda = new EMoneda();
            // Every line follows one pattern: if Utilerias.ValidaColumna returns false for the
            // column, the property gets 0, "", false or the fallback date; otherwise the value is
            // converted. For example, a row without Folio gives Folio 0.
            IdTransferenciaGlobal = !Utilerias.ValidaColumna(dr, "IdTransferenciaGlobal") ? 0 : Convert.ToInt32(dr["IdTransferenciaGlobal"]);
            TotalRequisitado = !Utilerias.ValidaColumna(dr, "TotalRequisitado") ? 0 : Convert.ToDecimal(dr["TotalRequisitado"]);
            TotalSurtido = !Utilerias.ValidaColumna(dr, "TotalSurtido") ? 0 : Convert.ToDecimal(dr["TotalSurtido"]);
            TotalRecibido = !Utilerias.ValidaColumna(dr, "TotalRecibido") ? 0 : Convert.ToDecimal(dr["TotalRecibido"]);
            DiferenciaSurtidoRequisitado = !Utilerias.ValidaColumna(dr, "DiferenciaSurtidoRequisitado") ? 0 : Convert.ToDecimal(dr["DiferenciaSurtidoRequisitado"]);
            DiferenciaRecibidoSurtido = !Utilerias.ValidaColumna(dr, "DiferenciaRecibidoSurtido") ? 0 : Convert.ToDecimal(dr["DiferenciaRecibidoSurtido"]);
            // The ternary is written the other way round but has the same effect: false unless the
            // column passes ValidaColumna.
            EnviadoACONTPAQ = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQi") ? Convert.ToBoolean(dr["EnviadoACONTPAQi"]) : false;
            EnviadoACONTPAQiEntrada = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQiEntrada") ? Convert.ToBoolean(dr["EnviadoACONTPAQiEntrada"]) : false;
            Serie = !Utilerias.ValidaColumna(dr, "Serie") ? "" : dr["Serie"].ToString();
            Folio = !Utilerias.ValidaColumna(dr, "Folio") ? 0 : Convert.ToInt32(dr["Folio"]);
            SerieEntrada = !Utilerias.ValidaColumna(dr, "SerieEntrada") ? "" : dr["SerieEntrada"].ToString();
            FolioEntrada = !Utilerias.ValidaColumna(dr, "FolioEntrada") ? 0 : Convert.ToInt32(dr["FolioEntrada"]);
            Enviando = Utilerias.ValidaColumna(dr, "Enviando") ? Convert.ToBoolean(dr["Enviando"]) : false;
            IdDocumentoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQEntrada") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQEntrada"]);
            IdDocumentoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQSalida") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQSalida"]);
            AlmacenOrigen.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacenOrigen") ? 0 : Convert.ToInt32(dr["IdAlmacenOrigen"]);
            AlmacenOrigen.Almacen = !Utilerias.ValidaColumna(dr, "AlmacenOrigen") ? "" : dr["AlmacenOrigen"].ToString();
            // Origin and destination both take IdEmpresa and NombreEmpresa from the same columns,
            // so a row describes only one company.
            AlmacenOrigen.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            AlmacenOrigen.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            AlmacenDestino.IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacenDestino") ? 0 : Convert.ToInt32(dr["IdAlmacenDestino"]);
            AlmacenDestino.Almacen = !Utilerias.ValidaColumna(dr, "AlmacenDestino") ? "" : dr["AlmacenDestino"].ToString();
            AlmacenDestino.Empresa.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            AlmacenDestino.Empresa.Nombre = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            EstatusTransferenciaGlobal.IdEstatusTransferenciaGlobal = !Utilerias.ValidaColumna(dr, "IdEstatusTransferenciaGlobal") ? 0 : Convert.ToInt32(dr["IdEstatusTransferenciaGlobal"]);
            EstatusTransferenciaGlobal.EstatusTransferenciaGlobal = !Utilerias.ValidaColumna(dr, "EstatusTransferenciaGlobal") ? "" : dr["EstatusTransferenciaGlobal"].ToString();
            UsuarioAlta.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            UsuarioAlta.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            // A missing date becomes the fixed fallback date rather than DateTime.MinValue, unlike
            // EUsuario's DataRow constructor.
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            UsuarioCambio.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioCambio") ? 0 : Convert.ToInt32(dr["IdUsuarioCambio"]);
            UsuarioCambio.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioCambio") ? "" : dr["UsuarioCambio"].ToString();
            FechaHoraCambio = !Utilerias.ValidaColumna(dr, "FechaHoraCambio") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCambio"]);
            UsuarioEnviadoACONTPAQi.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQ") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQ"]);
            UsuarioEnviadoACONTPAQi.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioEnviaCONTPAQ") ? "" : dr["UsuarioEnviaCONTPAQ"].ToString();
            FechaHoraEnviadoCONTPAQ = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQ") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQ"]);
            // No name column is read for this sender, so
            // UsuarioEnviaCONTPAQEntradadoACONTPAQi.Usuario keeps the "" set by EUsuario's
            // constructor.
            UsuarioEnviaCONTPAQEntradadoACONTPAQi.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQEntrada") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQEntrada"]);
            FechaHoraEnviadoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQEntrada") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQEntrada"]);
            // Writes through Almacenista.Usuario, which EAlmacenista's constructor must allocate
            // for these two assignments to succeed.
            Almacenista.Usuario.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioAlmacenista") ? 0 : Convert.ToInt32(dr["IdUsuarioAlmacenista"]);
            Almacenista.Usuario.Usuario = !Utilerias.ValidaColumna(dr, "UsuarioAlmacenista") ? "" : dr["UsuarioAlmacenista"].ToString();
        }
    }
}
