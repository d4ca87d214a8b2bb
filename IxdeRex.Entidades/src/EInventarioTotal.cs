/*
 * Models a total inventory count header, its print and report variants, and its product lines,
 * each buildable empty or from a DataRow with per-column defaults. The header carries two parallel
 * sets of fields, one outbound (Salida) and one inbound (Entrada), each with a sent flag,
 * timestamp, sender user, series and document id. Lines carry matching per-line Entrada and Salida
 * ids. EDetalleInventarioTotalExt reads a line and a partial copy of its header from the same
 * joined row. Only the header's parameterless constructor creates its line lists.
 */
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    [Serializable()]
    public class EInventarioTotal : IDocumentoComercial, IMovimientoDocumentoComercial
    {
        /// <summary>
        /// Prepares an empty header with both line lists empty and Moneda and the two sender users
        /// as new objects, so their properties can be set directly. Serie is empty and
        /// FechaHoraEnServidor is the local clock. SerieEntrada and NombreEmpresa stay null and
        /// Folio stays 0.
        /// </summary>
        public EInventarioTotal()
        {
            Nombre = "";
            Descripcion = "";
            Observaciones = "";
            this.Detalles = new List<EDetalleInventarioTotal>();
            this.DetallesCaptura = new List<EDetalleCapturaInventarioTotal>();
            FechaHoraEnServidor = DateTime.Now;
            Moneda = new EMoneda();
            UsuarioEnviaCONTPAQSalida = new EUsuario();
            UsuarioEnviaCONTPAQEntrada = new EUsuario();
            this.Serie = "";
        }

        /// <summary>
        /// Creates Moneda and the two sender users before any column is read, because the mapping
        /// below writes IdUsuario into those users; moving these lines after that would throw a
        /// NullReferenceException. Detalles and DetallesCaptura are not created here and stay null.
        /// </summary>
        public EInventarioTotal(DataRow dr)
        {
            Moneda = new EMoneda();
            UsuarioEnviaCONTPAQSalida = new EUsuario();
            UsuarioEnviaCONTPAQEntrada = new EUsuario();
            this.Serie = "";
            IdInventarioTotal = !Utilerias.ValidaColumna(dr, "IdInventarioTotal") ? 0 : Convert.ToInt32(dr["IdInventarioTotal"]);
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            IdAlmacen = !Utilerias.ValidaColumna(dr, "IdAlmacen") ? 0 : Convert.ToInt32(dr["IdAlmacen"]);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre") ? "" : dr["Nombre"].ToString();
            Descripcion = !Utilerias.ValidaColumna(dr, "Descripcion") ? "" : dr["Descripcion"].ToString();
            Observaciones = !Utilerias.ValidaColumna(dr, "Observaciones") ? "" : dr["Observaciones"].ToString();
            CantidadFaltante = !Utilerias.ValidaColumna(dr, "CantidadFaltante") ? 0 : Convert.ToDecimal(dr["CantidadFaltante"]);
            ImporteFaltante = !Utilerias.ValidaColumna(dr, "ImporteFaltante") ? 0 : Convert.ToDecimal(dr["ImporteFaltante"]);
            CantidadSobrante = !Utilerias.ValidaColumna(dr, "CantidadSobrante") ? 0 : Convert.ToDecimal(dr["CantidadSobrante"]);
            ImporteSobrante = !Utilerias.ValidaColumna(dr, "ImporteSobrante") ? 0 : Convert.ToDecimal(dr["ImporteSobrante"]);
            CantidadDiferencia = !Utilerias.ValidaColumna(dr, "CantidadDiferencia") ? 0 : Convert.ToDecimal(dr["CantidadDiferencia"]);
            ImporteDiferencia = !Utilerias.ValidaColumna(dr, "ImporteDiferencia") ? 0 : Convert.ToDecimal(dr["ImporteDiferencia"]);
            IdUsuarioAlta = !Utilerias.ValidaColumna(dr, "IdUsuarioAlta") ? 0 : Convert.ToInt32(dr["IdUsuarioAlta"]);
            FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            // Each lifecycle step (start of capture, end of capture, consolidation, inventory
            // posting) pairs a user id with a timestamp. A rejected column yields 0 and
            // 1900-01-01, which look the same as a stored 0 and 1900-01-01.
            IdUsuarioInicioCaptura = !Utilerias.ValidaColumna(dr, "IdUsuarioInicioCaptura") ? 0 : Convert.ToInt32(dr["IdUsuarioInicioCaptura"]);
            FechaHoraInicioCaptura = !Utilerias.ValidaColumna(dr, "FechaHoraInicioCaptura") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraInicioCaptura"]);
            IdUsuarioFinalizaCaptura = !Utilerias.ValidaColumna(dr, "IdUsuarioFinalizaCaptura") ? 0 : Convert.ToInt32(dr["IdUsuarioFinalizaCaptura"]);
            FechaHoraFinalizaCaptura = !Utilerias.ValidaColumna(dr, "FechaHoraFinalizaCaptura") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraFinalizaCaptura"]);
            IdUsuarioConsolidacion = !Utilerias.ValidaColumna(dr, "IdUsuarioConsolidacion") ? 0 : Convert.ToInt32(dr["IdUsuarioConsolidacion"]);
            FechaHoraConsolidacion = !Utilerias.ValidaColumna(dr, "FechaHoraConsolidacion") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraConsolidacion"]);
            // The column string and the property keep the spelling IdUsuarioAfectacionInvenatrio,
            // so renaming either one alone breaks the match and the value silently becomes 0.
            IdUsuarioAfectacionInvenatrio = !Utilerias.ValidaColumna(dr, "IdUsuarioAfectacionInvenatrio") ? 0 : Convert.ToInt32(dr["IdUsuarioAfectacionInvenatrio"]);
            FechaHoraAfectacionInventario = !Utilerias.ValidaColumna(dr, "FechaHoraAfectacionInventario") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAfectacionInventario"]);
            // Server time comes from the FechaHoraActual column, not from a column named like the
            // property. Without that column the local clock is used, so the value may come from
            // either machine.
            FechaHoraEnServidor = !Utilerias.ValidaColumna(dr, "FechaHoraActual") ? DateTime.Now : Convert.ToDateTime(dr["FechaHoraActual"]);
            // Serie is filled from SerieSalida, so Serie holds the outbound series and
            // SerieEntrada the inbound one.
            this.Serie = !Utilerias.ValidaColumna(dr, "SerieSalida") ? "" : dr["SerieSalida"].ToString();
            this.SerieEntrada = !Utilerias.ValidaColumna(dr, "SerieEntrada") ? "" : dr["SerieEntrada"].ToString();
            NombreEmpresa = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();

            // The test is written the other way round from the surrounding lines but gives the
            // same rule: false unless the column is accepted.
            EnviadoACONTPAQiSalida = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQiSalida") ? Convert.ToBoolean(dr["EnviadoACONTPAQiSalida"]) : false;
            FechaHoraEnviadoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQSalida") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQSalida"]);
            // Only IdUsuario is filled on the sender user; every other EUsuario property keeps
            // what its constructor set.
            UsuarioEnviaCONTPAQSalida.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQSalida") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQSalida"]);
            IdDocumentoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQSalida") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQSalida"]);

            // The inbound block mirrors the outbound block above with the same defaults; the two
            // sets are read independently, so either side can be marked sent without the other.
            EnviadoACONTPAQiEntrada = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQiEntrada") ? Convert.ToBoolean(dr["EnviadoACONTPAQiEntrada"]) : false;
            FechaHoraEnviadoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "FechaHoraEnviadoCONTPAQEntrada") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraEnviadoCONTPAQEntrada"]);
            UsuarioEnviaCONTPAQEntrada.IdUsuario = !Utilerias.ValidaColumna(dr, "IdUsuarioEnviaCONTPAQEntrada") ? 0 : Convert.ToInt32(dr["IdUsuarioEnviaCONTPAQEntrada"]);
            IdDocumentoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQEntrada") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQEntrada"]);
        }

        public int IdInventarioTotal { get; set; }
        public int IdEmpresa { get; set; }
        public int IdAlmacen { get; set; }
        public string Nombre { get; set; }
        public string Descripcion { get; set; }
        public string Observaciones { get; set; }
        public decimal CantidadFaltante { get; set; }
        public decimal ImporteFaltante { get; set; }
        public decimal CantidadSobrante { get; set; }
        public decimal ImporteSobrante { get; set; }
        public decimal CantidadDiferencia { get; set; }
        public decimal ImporteDiferencia { get; set; }
        public int IdUsuarioAlta { get; set; }
        public DateTime FechaHoraAlta { get; set; }
        /// <summary>
        ///  Se refiere al usuario que se le activa el modo captura
        /// </summary>
        public int IdUsuarioInicioCaptura { get; set; }
        /// <summary>
        /// Se refiere a la fecha donde se modifica el estatus a captura
        /// </summary>
        public DateTime FechaHoraInicioCaptura { get; set; }
        public int IdUsuarioFinalizaCaptura { get; set; }
        public DateTime FechaHoraFinalizaCaptura { get; set; }
        public int IdUsuarioConsolidacion { get; set; }
        public DateTime FechaHoraConsolidacion { get; set; }
        public int IdUsuarioAfectacionInvenatrio { get; set; }
        public DateTime FechaHoraAfectacionInventario { get; set; }
        /// <summary>
        /// Null after the DataRow constructor, an empty list after the parameterless one; check for
        /// null before adding lines to a header read from a row.
        /// </summary>
        public List<EDetalleInventarioTotal> Detalles { get; set; }
        public List<EDetalleCapturaInventarioTotal> DetallesCaptura { get; set; }
        public bool EnviadoACONTPAQiSalida { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQSalida { get; set; }
        public EUsuario UsuarioEnviaCONTPAQSalida { get; set; }
        public int IdDocumentoCONTPAQSalida { get; set; }
        /// <summary>
        /// Not read from any row in this class, so it is false unless a caller sets it.
        /// </summary>
        public bool Enviando { get; set; }

        public bool EnviadoACONTPAQiEntrada { get; set; }
        public DateTime FechaHoraEnviadoCONTPAQEntrada { get; set; }
        public EUsuario UsuarioEnviaCONTPAQEntrada { get; set; }
        public int IdDocumentoCONTPAQEntrada { get; set; }

        #region IDocumentoComercial

        /// <summary>
        /// Holds the outbound series; the DataRow constructor fills it from SerieSalida.
        /// </summary>
        public string Serie { get; set; }
        public string SerieEntrada { get; set; }
        /// <summary>
        /// Never read from a row here; stays 0 unless a caller sets it.
        /// </summary>
        public int Folio { get; set; }
        public EMoneda Moneda { get; set; }
        /// <summary>
        /// Set by neither constructor, so it starts false.
        /// </summary>
        public bool EsEntrada { get; set; }
        public string NombreEmpresa { get; set; }

        #endregion
        /// <summary>
        /// The construction time when built empty, or the FechaHoraActual column when read from a
        /// row.
        /// </summary>
        public DateTime FechaHoraEnServidor { get; set; }
    }

    [Serializable()]
    public class EInventarioTotalImprimir : EInventarioTotal
    {
        /// <summary>
        /// The base parameterless constructor runs first, so the line lists, Moneda and sender
        /// users already exist before Almacen is emptied. There is no DataRow constructor, so Top
        /// and Almacen are only set by callers.
        /// </summary>
        public EInventarioTotalImprimir()
        {
            Almacen = "";
        }
        public int Top { get; set; }
        public string Almacen { get; set; }
    }

    [Serializable()]
    public class EInventarioTotalReporte : EInventarioTotal
    {
        /// <summary>
        /// The base constructor runs first. Then Almacen and this class's own NombreEmpresa are
        /// emptied. UsuarioAlta is left null.
        /// </summary>
        public EInventarioTotalReporte()
        {
            Almacen = "";
            NombreEmpresa = "";
        }

        /// <summary>
        /// base(dr) maps every header column and creates Moneda and the sender users before the
        /// report-only columns below are read. Detalles stays null, as in the base constructor.
        /// </summary>
        public EInventarioTotalReporte(DataRow dr) : base(dr)
        {
            // This NombreEmpresa is a separate property that hides EInventarioTotal.NombreEmpresa.
            // base(dr) already filled the base one and this line fills the derived one from the
            // same column, so both match after row construction. Code holding an EInventarioTotal
            // reference reads only the base copy.
            NombreEmpresa = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            Almacen = !Utilerias.ValidaColumna(dr, "Almacen") ? "" : dr["Almacen"].ToString();
            UsuarioAlta = !Utilerias.ValidaColumna(dr, "UsuarioAlta") ? "" : dr["UsuarioAlta"].ToString();
            // A count taken from the row, not from Detalles, which is null on this path.
            ArticulosEnInventario = !Utilerias.ValidaColumna(dr, "ArticulosEnInventario") ? 0 : Convert.ToInt32(dr["ArticulosEnInventario"]);
        }

        public string Almacen { get; set; }
        /// <summary>
        /// Separate storage from the base NombreEmpresa; the parameterless constructor empties only
        /// this one, leaving the base property null.
        /// </summary>
        public string NombreEmpresa { get; set; }
        public string UsuarioAlta { get; set; }
        public int ArticulosEnInventario { get; set; }
    }

    [Serializable()]
    public class EDetalleInventarioTotal : IMovimientoDocumentoComercial
    {
        /// <summary>
        /// ControlExistencia stays at enum value 0 here, while the DataRow constructor uses 1 when
        /// the column is missing, so the two paths start with different values.
        /// </summary>
        public EDetalleInventarioTotal()
        {
            Producto = "";
            NumeroProducto = "";
        }

        /// <summary>
        /// Maps one line row with the same accept-or-default rule as the header; IdInventarioTotal
        /// links the line to its header.
        /// </summary>
        public EDetalleInventarioTotal(DataRow dr)
        {
            IdDetalleInventarioTotal = !Utilerias.ValidaColumna(dr, "IdDetalleInventarioTotal") ? 0 : Convert.ToInt32(dr["IdDetalleInventarioTotal"]);
            IdInventarioTotal = !Utilerias.ValidaColumna(dr, "IdInventarioTotal") ? 0 : Convert.ToInt32(dr["IdInventarioTotal"]);
            IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto = !Utilerias.ValidaColumna(dr, "Producto") ? "" : dr["Producto"].ToString();
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PrecioCosto = !Utilerias.ValidaColumna(dr, "PrecioCosto") ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
            CantidadInventarioFisico = !Utilerias.ValidaColumna(dr, "CantidadInventarioFisico") ? 0 : Convert.ToDecimal(dr["CantidadInventarioFisico"]);
            CantidadInventarioTeorico = !Utilerias.ValidaColumna(dr, "CantidadInventarioTeorico") ? 0 : Convert.ToDecimal(dr["CantidadInventarioTeorico"]);
            CantidadDiferencia = !Utilerias.ValidaColumna(dr, "CantidadDiferencia") ? 0 : Convert.ToDecimal(dr["CantidadDiferencia"]);
            ImporteDiferencia = !Utilerias.ValidaColumna(dr, "ImporteDiferencia") ? 0 : Convert.ToDecimal(dr["ImporteDiferencia"]);
            IdUsuarioCaptura = !Utilerias.ValidaColumna(dr, "IdUsuarioCaptura") ? 0 : Convert.ToInt32(dr["IdUsuarioCaptura"]);
            FechaHoraCaptura = !Utilerias.ValidaColumna(dr, "FechaHoraCaptura") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCaptura"]);
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            // A rejected column gives the integer 1 cast to EControlExistencia. A stored integer
            // is cast without a range check, so a number with no named member still becomes an
            // enum value.
            ControlExistencia = (EControlExistencia)(!Utilerias.ValidaColumna(dr, "ControlExistencia") ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            Enviando = Utilerias.ValidaColumna(dr, "Enviando") ? Convert.ToBoolean(dr["Enviando"]) : false;
            // The per-line Entrada and Salida ids pair with the header's IdDocumentoCONTPAQEntrada
            // and IdDocumentoCONTPAQSalida; each is 0 when its column is absent.
            IdDetalleDocumentoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQEntrada") ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQEntrada"]);
            IdDetalleDocumentoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQSalida") ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQSalida"]);
            IdProductoCONTPAQi = !Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi") ? 0 : Convert.ToInt32(dr["IdProductoCONTPAQi"]);
        }

        public int IdDetalleInventarioTotal { get; set; }
        public int IdInventarioTotal { get; set; }
        public int IdProducto { get; set; }
        public string Producto { get; set; }
        public string NumeroProducto { get; set; }
        public decimal PrecioUnitario { get; set; }
        public decimal PrecioCosto { get; set; }
        public decimal CantidadInventarioFisico { get; set; }
        public decimal CantidadInventarioTeorico { get; set; }
        public decimal CantidadDiferencia { get; set; }
        public decimal ImporteDiferencia { get; set; }
        public int IdUsuarioCaptura { get; set; }
        public DateTime FechaHoraCaptura { get; set; }
        
        #region IMovimientoDocumentoComercial

        public string ClaveUnidad { get; set; }
        public bool Enviando { get; set; }
        public int IdDetalleDocumentoCONTPAQEntrada { get; set; }
        public int IdDetalleDocumentoCONTPAQSalida { get; set; }
        public int IdProductoCONTPAQi { get; set; }
        public EControlExistencia ControlExistencia { get; set; }
        /// <summary>
        /// Not read from any row, so it is false unless a caller sets it.
        /// </summary>
        public bool EsEntrada { get; set; }

        #endregion IMovimientoDocumentoComercial
    }

    [Serializable()]
    public class EDetalleInventarioTotalExt : EDetalleInventarioTotal, IMovimientoDocumentoComercial
    {
        /// <summary>
        /// The base parameterless constructor has already emptied the product text. This
        /// constructor adds an InventarioTotal built by EInventarioTotal(), with empty line lists
        /// and the current time, so it is never null.
        /// </summary>
        public EDetalleInventarioTotalExt()
        {
            Producto = "";
            NumeroProducto = "";
            InventarioTotal = new EInventarioTotal();
        }

        /// <summary>
        /// Does not chain to base(dr). The implicit base() runs, then the line columns are mapped
        /// here with the same rules as EDetalleInventarioTotal(DataRow), so any change to that
        /// mapping must also be made here. InventarioTotal is created first because the lines below
        /// write into it.
        /// </summary>
        public EDetalleInventarioTotalExt(DataRow dr)
        {
            InventarioTotal = new EInventarioTotal();
            IdDetalleInventarioTotal = !Utilerias.ValidaColumna(dr, "IdDetalleInventarioTotal") ? 0 : Convert.ToInt32(dr["IdDetalleInventarioTotal"]);
            IdInventarioTotal = !Utilerias.ValidaColumna(dr, "IdInventarioTotal") ? 0 : Convert.ToInt32(dr["IdInventarioTotal"]);
            IdProducto = !Utilerias.ValidaColumna(dr, "IdProducto") ? 0 : Convert.ToInt32(dr["IdProducto"]);
            Producto = !Utilerias.ValidaColumna(dr, "Producto") ? "" : dr["Producto"].ToString();
            NumeroProducto = !Utilerias.ValidaColumna(dr, "NumeroProducto") ? "" : dr["NumeroProducto"].ToString();
            PrecioUnitario = !Utilerias.ValidaColumna(dr, "PrecioUnitario") ? 0 : Convert.ToDecimal(dr["PrecioUnitario"]);
            PrecioCosto = !Utilerias.ValidaColumna(dr, "PrecioCosto") ? 0 : Convert.ToDecimal(dr["PrecioCosto"]);
            CantidadInventarioFisico = !Utilerias.ValidaColumna(dr, "CantidadInventarioFisico") ? 0 : Convert.ToDecimal(dr["CantidadInventarioFisico"]);
            CantidadInventarioTeorico = !Utilerias.ValidaColumna(dr, "CantidadInventarioTeorico") ? 0 : Convert.ToDecimal(dr["CantidadInventarioTeorico"]);
            CantidadDiferencia = !Utilerias.ValidaColumna(dr, "CantidadDiferencia") ? 0 : Convert.ToDecimal(dr["CantidadDiferencia"]);
            ImporteDiferencia = !Utilerias.ValidaColumna(dr, "ImporteDiferencia") ? 0 : Convert.ToDecimal(dr["ImporteDiferencia"]);
            IdUsuarioCaptura = !Utilerias.ValidaColumna(dr, "IdUsuarioCaptura") ? 0 : Convert.ToInt32(dr["IdUsuarioCaptura"]);
            FechaHoraCaptura = !Utilerias.ValidaColumna(dr, "FechaHoraCaptura") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraCaptura"]);
            ClaveUnidad = !Utilerias.ValidaColumna(dr, "ClaveUnidad") ? "" : dr["ClaveUnidad"].ToString();
            ControlExistencia = (EControlExistencia)(!Utilerias.ValidaColumna(dr, "ControlExistencia") ? 1 : Convert.ToInt32(dr["ControlExistencia"]));
            Enviando = Utilerias.ValidaColumna(dr, "Enviando") ? Convert.ToBoolean(dr["Enviando"]) : false;
            IdDetalleDocumentoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQEntrada") ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQEntrada"]);
            IdDetalleDocumentoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "IdDetalleDocumentoCONTPAQSalida") ? 0 : Convert.ToInt32(dr["IdDetalleDocumentoCONTPAQSalida"]);
            IdProductoCONTPAQi = !Utilerias.ValidaColumna(dr, "IdProductoCONTPAQi") ? 0 : Convert.ToInt32(dr["IdProductoCONTPAQi"]);

            // A joined row fills only these header fields; the rest keep the EInventarioTotal()
            // defaults. For example, Detalles is an empty list and FechaHoraEnServidor is the
            // construction time, not FechaHoraActual. This reads the same column as the line's
            // IdInventarioTotal, so the two always agree after construction.
            InventarioTotal.IdInventarioTotal = !Utilerias.ValidaColumna(dr, "IdInventarioTotal") ? 0 : Convert.ToInt32(dr["IdInventarioTotal"]);
            // Same mapping as EInventarioTotal(DataRow): SerieSalida goes to Serie and
            // SerieEntrada to SerieEntrada.
            InventarioTotal.Serie = !Utilerias.ValidaColumna(dr, "SerieSalida") ? "" : dr["SerieSalida"].ToString();
            InventarioTotal.SerieEntrada = !Utilerias.ValidaColumna(dr, "SerieEntrada") ? "" : dr["SerieEntrada"].ToString();
            // The header's FechaHoraAlta from the joined row; the line's own time is
            // FechaHoraCaptura.
            InventarioTotal.FechaHoraAlta = !Utilerias.ValidaColumna(dr, "FechaHoraAlta") ? new DateTime(1900, 1, 1) : Convert.ToDateTime(dr["FechaHoraAlta"]);
            InventarioTotal.IdDocumentoCONTPAQSalida = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQSalida") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQSalida"]);
            InventarioTotal.EnviadoACONTPAQiSalida = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQiSalida") ? Convert.ToBoolean(dr["EnviadoACONTPAQiSalida"]) : false;
            InventarioTotal.IdDocumentoCONTPAQEntrada = !Utilerias.ValidaColumna(dr, "IdDocumentoCONTPAQEntrada") ? 0 : Convert.ToInt32(dr["IdDocumentoCONTPAQEntrada"]);
            InventarioTotal.EnviadoACONTPAQiEntrada = Utilerias.ValidaColumna(dr, "EnviadoACONTPAQiEntrada") ? Convert.ToBoolean(dr["EnviadoACONTPAQiEntrada"]) : false;
            InventarioTotal.IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa") ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            InventarioTotal.NombreEmpresa = !Utilerias.ValidaColumna(dr, "NombreEmpresa") ? "" : dr["NombreEmpresa"].ToString();
            // The header's Nombre; the product's text is read separately into Producto.
            InventarioTotal.Nombre = !Utilerias.ValidaColumna(dr, "Nombre") ? "" : dr["Nombre"].ToString();
        }

        /// <summary>
        /// Never null after either constructor, but only partly filled when read from a row.
        /// </summary>
        public EInventarioTotal InventarioTotal { get; set; }
    }
}
