/*
 * Holds company data. EEmpresa is the full record. The smaller classes carry parts of it for
 * combos, menus, notifications, top-ten totals, clone requests and per-company extras. Five
 * classes can be filled from a DataRow. Each property reads its column only when
 * Utilerias.ValidaColumna returns true, and otherwise falls back to "", 0, false or a default such
 * as Guid.Empty. A PosFijo suffix is appended to most column names, so one row can hold several
 * suffixed column sets. EEmpresa's row constructor nests EMoneda and EEmpresaExtra readers over
 * the same row, and clEmpresaExtra flattens an EEmpresaExtra into plain ids through an explicit
 * cast.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace IxdeRex.Entidades
{
    /// <summary>
    /// Full company record. Id properties such as IdCiudad sit beside navigation objects such as
    /// Ciudad, and the constructor used decides which of each pair is filled.
    /// </summary>
    [Serializable]
    public class EEmpresa
    {
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public string RazonSocial { get; set; }
        public string Rfc { get; set; }
        public string Calle { get; set; }
        public string NoExt { get; set; }
        public string NoInt { get; set; }
        public string Colonia { get; set; }
        /// <summary>
        /// The DataRow constructor leaves this at 0 and writes the city id into Ciudad.IdCiudad
        /// instead.
        /// </summary>
        public int IdCiudad { get; set; }
        public virtual ECiudad Ciudad { get; set; }
        public string Municipio { get; set; }
        public string CP { get; set; }
        public string Telefono1 { get; set; }
        public string Telefono2 { get; set; }
        public string Telefono3 { get; set; }
        public string NombreContacto { get; set; }
        public string CorreoContacto { get; set; }
        /// <summary>
        /// The DataRow constructor leaves this at 0 and writes the id into
        /// CategoriaEmpresa.IdCategoriaEmpresa.
        /// </summary>
        public int IdCategoriaEmpresa { get; set; }
        public virtual ECategoriaEmpresa CategoriaEmpresa { get; set; }
        public decimal ImporteAnualFacturado { get; set; }
        public string ReferenciaDomicilio { get; set; }
        public string RegimenFiscal { get; set; }
        public string ClaveRegimenFiscal { get; set; }
        public string LicenciaTransfer { get; set; }
        public string NombreBDTransfer { get; set; }
        /// <summary>
        /// The parameterless and DataRow constructors use Guid.Empty to mean no value, while the
        /// combo and session constructors leave it null.
        /// </summary>
        public Guid? GUIDDSLComercialPremium { get; set; }
        public bool Baja { get; set; }
        public string NumeroProductoTransfer { get; set; }
        public int IdEmpresaTransfer { get; set; }
        public ETipoLicencia TipoLicencia { get; set; }
        public bool ConexionCONTPAQi { get; set; }
        public bool FacturacionGlobal { get; set; }
        /// <summary>
        /// No constructor in this class sets IdMoneda or IdMoneda2; the DataRow constructor builds
        /// the Moneda and Moneda2 objects instead.
        /// </summary>
        public int IdMoneda { get; set; }
        public virtual EMoneda Moneda { get; set; }
        public int? IdMoneda2 { get; set; }
        public virtual EMoneda Moneda2 { get; set; }
        public int NumeroDecimales { get; set; }
        public bool EliminacionProgramada { get; set; }
        /// <summary>
        /// The DataRow constructor stores DateTime.MinValue here when the column is absent, not
        /// null.
        /// </summary>
        public DateTime? FechaParaEliminacion { get; set; }
        public virtual EEmpresaExtra Extras { get; set; }

        /// <summary>
        /// Text fields start as "", the GUID as Guid.Empty and the license as StandAlone. Ciudad,
        /// CategoriaEmpresa, Moneda and Extras are not created, so they stay null until assigned.
        /// </summary>
        public EEmpresa()
        {
            Nombre = "";
            RazonSocial = "";
            Rfc = "";
            Calle = "";
            NoInt = "";
            NoExt = "";
            Colonia = "";
            Municipio = "";
            Telefono1 = "";
            Telefono2 = "";
            Telefono3 = "";
            NombreContacto = "";
            CorreoContacto = "";
            ReferenciaDomicilio = "";
            RegimenFiscal = "";
            ClaveRegimenFiscal = "";
            LicenciaTransfer = "";
            NombreBDTransfer = "";
            GUIDDSLComercialPremium = Guid.Empty;
            NumeroProductoTransfer = "";
            TipoLicencia = ETipoLicencia.StandAlone;
        }

        /// <summary>
        /// Copies only the combo's six fields. This constructor does not chain to the parameterless
        /// one, so the other strings and navigation objects stay null. A null EmpresaCombo throws
        /// NullReferenceException.
        /// </summary>
        public EEmpresa(EEmpresaCombo EmpresaCombo)
        {
            IdEmpresa = EmpresaCombo.IdEmpresa;
            Nombre = EmpresaCombo.Nombre;
            Rfc = EmpresaCombo.RFC;
            RazonSocial = EmpresaCombo.RazonSocial;
            NombreBDTransfer = EmpresaCombo.NombreBDTransfer;
            TipoLicencia = EmpresaCombo.TipoLicencia;
        }

        /// <summary>
        /// Takes the id, name, license type and CONTPAQi flag from the session, and takes the
        /// license text as a separate argument. The other fields keep their type defaults.
        /// </summary>
        public EEmpresa(ESesion Sesion, string LicenciaIdeaTransfer)
        {
            IdEmpresa = Sesion.IdEmpresa;
            Nombre = Sesion.NombreEmpresa;
            TipoLicencia = Sesion.TipoLicenciaEmpresa;
            ConexionCONTPAQi = Sesion.ConexionCONTPAQi;
            LicenciaTransfer = LicenciaIdeaTransfer;
        }

        /// <summary>
        /// Each property is read only when Utilerias.ValidaColumna accepts its column; otherwise it
        /// gets "", 0, false or a default value. PosFijo is appended to every column name except
        /// the first IdEmpresa lookup and the columns that EEmpresaExtra reads.
        /// </summary>
        public EEmpresa(DataRow dr, string PosFijo = "")
        {
            // These two objects are created first because later lines write into their members
            // rather than into the top-level id properties.
            Ciudad = new ECiudad();
            CategoriaEmpresa = new ECategoriaEmpresa();

            // The unsuffixed IdEmpresa is used first, and the suffixed column is tried only when
            // that gives 0. Example: with PosFijo "2", a row with no IdEmpresa column and
            // IdEmpresa2 = 15 gives 15. With an empty PosFijo, the second lookup repeats the
            // first.
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : Convert.ToInt32(dr["IdEmpresa"]);
            //intentar obtener la columna con el posfijo
            IdEmpresa = IdEmpresa == 0 ? (!Utilerias.ValidaColumna(dr, "IdEmpresa" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdEmpresa" + PosFijo])) : IdEmpresa;

            Nombre = !Utilerias.ValidaColumna(dr, "Nombre" + PosFijo, false) ? "" : dr["Nombre" + PosFijo].ToString();
            RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocial" + PosFijo, false) ? "" : dr["RazonSocial" + PosFijo].ToString();
            Rfc = !Utilerias.ValidaColumna(dr, "Rfc" + PosFijo, false) ? "" : dr["Rfc" + PosFijo].ToString();
            Calle = !Utilerias.ValidaColumna(dr, "Calle" + PosFijo, false) ? "" : dr["Calle" + PosFijo].ToString();
            NoExt = !Utilerias.ValidaColumna(dr, "NoExt" + PosFijo, false) ? "" : dr["NoExt" + PosFijo].ToString();
            NoInt = !Utilerias.ValidaColumna(dr, "NoInt" + PosFijo, false) ? "" : dr["NoInt" + PosFijo].ToString();
            Colonia = !Utilerias.ValidaColumna(dr, "Colonia" + PosFijo, false) ? "" : dr["Colonia" + PosFijo].ToString();
            // The city id goes into Ciudad.IdCiudad, so the top-level IdCiudad property stays 0.
            Ciudad.IdCiudad = !Utilerias.ValidaColumna(dr, "IdCiudad" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdCiudad" + PosFijo]);
            Municipio = !Utilerias.ValidaColumna(dr, "Municipio" + PosFijo, false) ? "" : dr["Municipio" + PosFijo].ToString();
            CP = !Utilerias.ValidaColumna(dr, "CP" + PosFijo, false) ? "" : dr["CP" + PosFijo].ToString();
            Telefono1 = !Utilerias.ValidaColumna(dr, "Telefono1" + PosFijo, false) ? "" : dr["Telefono1" + PosFijo].ToString();
            Telefono2 = !Utilerias.ValidaColumna(dr, "Telefono2" + PosFijo, false) ? "" : dr["Telefono2" + PosFijo].ToString();
            Telefono3 = !Utilerias.ValidaColumna(dr, "Telefono3" + PosFijo, false) ? "" : dr["Telefono3" + PosFijo].ToString();
            NombreContacto = !Utilerias.ValidaColumna(dr, "NombreContacto" + PosFijo, false) ? "" : dr["NombreContacto" + PosFijo].ToString();
            CorreoContacto = !Utilerias.ValidaColumna(dr, "CorreoContacto" + PosFijo, false) ? "" : dr["CorreoContacto" + PosFijo].ToString();
            CategoriaEmpresa.IdCategoriaEmpresa = !Utilerias.ValidaColumna(dr, "IdCategoriaEmpresa" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdCategoriaEmpresa" + PosFijo]);
            ImporteAnualFacturado = !Utilerias.ValidaColumna(dr, "ImporteAnualFacturado" + PosFijo, false) ? 0 : Convert.ToDecimal(dr["ImporteAnualFacturado" + PosFijo]);
            ReferenciaDomicilio = !Utilerias.ValidaColumna(dr, "ReferenciaDomicilio" + PosFijo, false) ? "" : dr["ReferenciaDomicilio" + PosFijo].ToString();
            RegimenFiscal = !Utilerias.ValidaColumna(dr, "RegimenFiscal" + PosFijo, false) ? "" : dr["RegimenFiscal" + PosFijo].ToString();
            Ciudad.Nombre = !Utilerias.ValidaColumna(dr, "Ciudad" + PosFijo, false) ? "" : dr["Ciudad" + PosFijo].ToString();
            // These lines write through Ciudad.Estado and then Estado.Pais. They need ECiudad to
            // have created its Estado, and EEstado's own constructor creates Pais; otherwise they
            // throw NullReferenceException.
            Ciudad.Estado.IdEstado = !Utilerias.ValidaColumna(dr, "IdEstado" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdEstado" + PosFijo]);
            Ciudad.Estado.Nombre = !Utilerias.ValidaColumna(dr, "Estado" + PosFijo, false) ? "" : dr["Estado" + PosFijo].ToString();
            Ciudad.Estado.Pais.IdPais = !Utilerias.ValidaColumna(dr, "IdPais" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdPais" + PosFijo]);
            Ciudad.Estado.Pais.Nombre = !Utilerias.ValidaColumna(dr, "Pais" + PosFijo, false) ? "" : dr["Pais" + PosFijo].ToString();
            ClaveRegimenFiscal = !Utilerias.ValidaColumna(dr, "ClaveRegimenFiscal" + PosFijo, false) ? "" : dr["ClaveRegimenFiscal" + PosFijo].ToString();
            LicenciaTransfer = !Utilerias.ValidaColumna(dr, "LicenciaTransfer" + PosFijo, false) ? "" : dr["LicenciaTransfer" + PosFijo].ToString();
            NombreBDTransfer = !Utilerias.ValidaColumna(dr, "NombreBDTransfer" + PosFijo, false) ? "" : dr["NombreBDTransfer" + PosFijo].ToString();
            // An absent column gives Guid.Empty. A present value is turned to text and parsed, and
            // Guid.Parse throws FormatException when that text is not a GUID, which ends the whole
            // constructor.
            GUIDDSLComercialPremium = !Utilerias.ValidaColumna(dr, "GUIDDSLComercialPremium" + PosFijo, false) ? Guid.Empty : Guid.Parse(dr["GUIDDSLComercialPremium" + PosFijo].ToString());
            // A flag is true only when the column passes the check and the cell holds a boxed
            // bool. DBNull, or an integer such as 1, makes the as-cast yield null, which becomes
            // false. The same rule applies to the other flags below.
            Baja = Utilerias.ValidaColumna(dr, "Baja" + PosFijo, false) && (dr["Baja" + PosFijo] as bool? ?? false);
            NumeroProductoTransfer = !Utilerias.ValidaColumna(dr, "NumeroProductoTransfer" + PosFijo, false) ? "" : dr["NumeroProductoTransfer" + PosFijo].ToString();
            IdEmpresaTransfer = !Utilerias.ValidaColumna(dr, "IdEmpresaTransfer" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdEmpresaTransfer" + PosFijo]);
            // The integer is cast to the enum unchecked. A missing column gives (ETipoLicencia)0,
            // and a number with no named member is kept as it is.
            TipoLicencia = (ETipoLicencia)(!Utilerias.ValidaColumna(dr, "IdTipoLicencia" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdTipoLicencia" + PosFijo]));
            ConexionCONTPAQi = Utilerias.ValidaColumna(dr, "ConexionCONTPAQi" + PosFijo, false) && (dr["ConexionCONTPAQi" + PosFijo] as bool? ?? false);
            FacturacionGlobal = Utilerias.ValidaColumna(dr, "FacturacionGlobal" + PosFijo, false) && (dr["FacturacionGlobal" + PosFijo] as bool? ?? false);
            // Each EMoneda gets "Moneda" or "Moneda2" plus the suffix as its prefix. With an empty
            // PosFijo, the two readers receive exactly "Moneda" and "Moneda2".
            Moneda = new EMoneda(dr, "Moneda" + PosFijo);
            Moneda2 = new EMoneda(dr, "Moneda2" + PosFijo);
            NumeroDecimales = !Utilerias.ValidaColumna(dr, "NumeroDecimales" + PosFijo, false) ? 0 : Convert.ToInt32(dr["NumeroDecimales" + PosFijo]);
            // Extras is built from the same row without PosFijo, so its columns are never suffixed
            // even when the company's columns are.
            Extras = new EEmpresaExtra(dr);
            EliminacionProgramada = Utilerias.ValidaColumna(dr, "EliminacionProgramada" + PosFijo, false) && (dr["EliminacionProgramada" + PosFijo] as bool? ?? false);
            FechaParaEliminacion = !Utilerias.ValidaColumna(dr, "FechaParaEliminacion" + PosFijo, false) ? DateTime.MinValue : Convert.ToDateTime(dr["FechaParaEliminacion" + PosFijo]);
        }

        public override string ToString()
        {
            return Nombre;
        }
    }

    /// <summary>
    /// Id-and-name subset of a company.
    /// </summary>
    [Serializable]
    public class EEmpresaNotificacion
    {
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }

        public EEmpresaNotificacion()
        {
            Nombre = "";
        }

        /// <summary>
        /// IdEmpresa is read without PosFijo and only when the cell holds a boxed int, so a long or
        /// decimal cell gives 0. Nombre uses the suffix.
        /// </summary>
        public EEmpresaNotificacion(DataRow dr, string PosFijo)
        {
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : (dr["IdEmpresa"] as int? ?? 0);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre" + PosFijo, false) ? "" : dr["Nombre" + PosFijo].ToString();
        }

        /// <summary>
        /// Keeps only the id and name. A null Empresa throws NullReferenceException.
        /// </summary>
        public static explicit operator EEmpresaNotificacion(EEmpresa Empresa)
        {
            return new EEmpresaNotificacion
            {
                IdEmpresa = Empresa.IdEmpresa,
                Nombre = Empresa.Nombre
            };
        }

        public override string ToString()
        {
            return Nombre;
        }
    }

    /// <summary>
    /// Subset used by EEmpresa's combo constructor, which copies all six of these properties.
    /// </summary>
    [Serializable]
    public class EEmpresaCombo
    {
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public string RFC { get; set; }
        public string RazonSocial { get; set; }
        public string NombreBDTransfer { get; set; }
        public ETipoLicencia TipoLicencia { get; set; }

        public EEmpresaCombo()
        {
            Nombre = "";
            RFC = "";
            RazonSocial = "";
            NombreBDTransfer = "";
        }

        /// <summary>
        /// IdEmpresa and IdTipoLicencia are read without PosFijo, while Nombre, RFC, RazonSocial
        /// and NombreBDTransfer use it. IdEmpresa is kept only when the cell holds a boxed int.
        /// </summary>
        public EEmpresaCombo(DataRow dr, string PosFijo)
        {
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : (dr["IdEmpresa"] as int? ?? 0);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre" + PosFijo, false) ? "" : dr["Nombre" + PosFijo].ToString();
            RFC = !Utilerias.ValidaColumna(dr, "RFC" + PosFijo, false) ? "" : dr["RFC" + PosFijo].ToString();
            RazonSocial = !Utilerias.ValidaColumna(dr, "RazonSocial" + PosFijo, false) ? "" : dr["RazonSocial" + PosFijo].ToString();
            NombreBDTransfer = !Utilerias.ValidaColumna(dr, "NombreBDTransfer" + PosFijo, false) ? "" : dr["NombreBDTransfer" + PosFijo].ToString();
            TipoLicencia = (ETipoLicencia)(!Utilerias.ValidaColumna(dr, "IdTipoLicencia", false) ? 0 : Convert.ToInt32(dr["IdTipoLicencia"]));
        }

        /// <summary>
        /// Example: Nombre "Norte" and RFC "ABC" display as "Norte - ABC".
        /// </summary>
        public override string ToString()
        {
            return Nombre + " - " + RFC;
        }
    }

    /// <summary>
    /// Total and Productos are set only by callers. Productos starts null, so it must be assigned
    /// before items are added.
    /// </summary>
    [Serializable]
    public class EEmpresaTopTen
    {
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public decimal Total { get; set; }
        public List<EProductoTopTen> Productos { get; set; }

        public EEmpresaTopTen()
        {
            Nombre = "";
        }

        public override string ToString()
        {
            return Nombre;
        }
    }

    /// <summary>
    /// Per-company settings: ten price-currency slots, each with an id property and an EMoneda
    /// object, plus BuscarImpuestosEn.
    /// </summary>
    [Serializable]
    public class EEmpresaExtra
    {
        public int IdEmpresaExtra { get; set; }
        public int IdEmpresa { get; set; }
        public virtual EEmpresa Empresa { get; set; }
        public int IdMonedaPrecioProducto1 { get; set; }
        public int IdMonedaPrecioProducto2 { get; set; }
        public int IdMonedaPrecioProducto3 { get; set; }
        public int IdMonedaPrecioProducto4 { get; set; }
        public int IdMonedaPrecioProducto5 { get; set; }
        public int IdMonedaPrecioProducto6 { get; set; }
        public int IdMonedaPrecioProducto7 { get; set; }
        public int IdMonedaPrecioProducto8 { get; set; }
        public int IdMonedaPrecioProducto9 { get; set; }
        public int IdMonedaPrecioProducto10 { get; set; }
        public virtual EMoneda MonedaPrecioProducto1 { get; set; }
        public virtual EMoneda MonedaPrecioProducto2 { get; set; }
        public virtual EMoneda MonedaPrecioProducto3 { get; set; }
        public virtual EMoneda MonedaPrecioProducto4 { get; set; }
        public virtual EMoneda MonedaPrecioProducto5 { get; set; }
        public virtual EMoneda MonedaPrecioProducto6 { get; set; }
        public virtual EMoneda MonedaPrecioProducto7 { get; set; }
        public virtual EMoneda MonedaPrecioProducto8 { get; set; }
        public virtual EMoneda MonedaPrecioProducto9 { get; set; }
        public virtual EMoneda MonedaPrecioProducto10 { get; set; }
        public string BuscarImpuestosEn { get; set; }

        /// <summary>
        /// Leaves every EMoneda slot null, so casting such an instance to clEmpresaExtra throws
        /// until all ten slots are assigned.
        /// </summary>
        public EEmpresaExtra()
        {

        }

        /// <summary>
        /// Only IdEmpresa, IdEmpresaExtra and BuscarImpuestosEn use PosFijo. The currency readers
        /// use the fixed prefixes MonedaPrecioProducto1 to 10, and the IdMonedaPrecioProductoN
        /// properties are not set here.
        /// </summary>
        public EEmpresaExtra(DataRow dr, string PosFijo = "")
        {

            MonedaPrecioProducto1 = new EMoneda();
            MonedaPrecioProducto2 = new EMoneda();
            MonedaPrecioProducto3 = new EMoneda();
            MonedaPrecioProducto4 = new EMoneda();
            MonedaPrecioProducto5 = new EMoneda();
            MonedaPrecioProducto6 = new EMoneda();
            MonedaPrecioProducto7 = new EMoneda();
            MonedaPrecioProducto8 = new EMoneda();
            MonedaPrecioProducto9 = new EMoneda();
            MonedaPrecioProducto10 = new EMoneda();

            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdEmpresa" + PosFijo]);
            IdEmpresaExtra = !Utilerias.ValidaColumna(dr, "IdEmpresaExtra" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdEmpresaExtra" + PosFijo]);
            MonedaPrecioProducto1 = new EMoneda(dr, "MonedaPrecioProducto1");
            MonedaPrecioProducto2 = new EMoneda(dr, "MonedaPrecioProducto2");
            MonedaPrecioProducto3 = new EMoneda(dr, "MonedaPrecioProducto3");
            MonedaPrecioProducto4 = new EMoneda(dr, "MonedaPrecioProducto4");
            MonedaPrecioProducto5 = new EMoneda(dr, "MonedaPrecioProducto5");
            MonedaPrecioProducto6 = new EMoneda(dr, "MonedaPrecioProducto6");
            MonedaPrecioProducto7 = new EMoneda(dr, "MonedaPrecioProducto7");
            MonedaPrecioProducto8 = new EMoneda(dr, "MonedaPrecioProducto8");
            MonedaPrecioProducto9 = new EMoneda(dr, "MonedaPrecioProducto9");
            MonedaPrecioProducto10 = new EMoneda(dr, "MonedaPrecioProducto10");
            BuscarImpuestosEn = !Utilerias.ValidaColumna(dr, "BuscarImpuestosEn" + PosFijo, false) ? "" : dr["BuscarImpuestosEn" + PosFijo].ToString();

        }
    }

    /// <summary>
    /// Flat form of EEmpresaExtra with plain ids in place of currency objects, plus a response code
    /// and message.
    /// </summary>
    public class clEmpresaExtra
    {
        public int IdRespuesta { get; set; }
        public string MensajeRespuesta { get; set; }

        public int IdEmpresaExtra { get; set; }
        public int IdEmpresa { get; set; }
        public int IdMonedaPrecioProducto1 { get; set; }
        public int IdMonedaPrecioProducto2 { get; set; }
        public int IdMonedaPrecioProducto3 { get; set; }
        public int IdMonedaPrecioProducto4 { get; set; }
        public int IdMonedaPrecioProducto5 { get; set; }
        public int IdMonedaPrecioProducto6 { get; set; }
        public int IdMonedaPrecioProducto7 { get; set; }
        public int IdMonedaPrecioProducto8 { get; set; }
        public int IdMonedaPrecioProducto9 { get; set; }
        public int IdMonedaPrecioProducto10 { get; set; }
        public string BuscarImpuestosEn { get; set; }

        public clEmpresaExtra()
        { }

        /// <summary>
        /// Builds a reply that carries only a code and a message. Every id is 0 and
        /// BuscarImpuestosEn stays null.
        /// </summary>
        public clEmpresaExtra(int idRespuesta, string mensajeRespuesta)
        {
            this.IdRespuesta = idRespuesta;
            this.MensajeRespuesta = mensajeRespuesta;
            this.IdEmpresaExtra = 0;
            this.IdEmpresa = 0;
            this.IdMonedaPrecioProducto1 = 0;
            this.IdMonedaPrecioProducto2 = 0;
            this.IdMonedaPrecioProducto3 = 0;
            this.IdMonedaPrecioProducto4 = 0;
            this.IdMonedaPrecioProducto5 = 0;
            this.IdMonedaPrecioProducto6 = 0;
            this.IdMonedaPrecioProducto7 = 0;
            this.IdMonedaPrecioProducto8 = 0;
            this.IdMonedaPrecioProducto9 = 0;
            this.IdMonedaPrecioProducto10 = 0;
        }

        /// <summary>
        /// Each currency id comes from the nested EMoneda objects, not from the
        /// IdMonedaPrecioProductoN properties. A source built by the DataRow constructor therefore
        /// yields the ids read from the row, while null slots throw NullReferenceException.
        /// IdRespuesta stays 0 and MensajeRespuesta stays null.
        /// </summary>
        public static explicit operator clEmpresaExtra(EEmpresaExtra EEmpresaExtra)
        {
            return new clEmpresaExtra
            {
                IdEmpresaExtra = EEmpresaExtra.IdEmpresaExtra,
                IdEmpresa = EEmpresaExtra.IdEmpresa,
                IdMonedaPrecioProducto1 = EEmpresaExtra.MonedaPrecioProducto1.IdMoneda,
                IdMonedaPrecioProducto2 = EEmpresaExtra.MonedaPrecioProducto2.IdMoneda,
                IdMonedaPrecioProducto3 = EEmpresaExtra.MonedaPrecioProducto3.IdMoneda,
                IdMonedaPrecioProducto4 = EEmpresaExtra.MonedaPrecioProducto4.IdMoneda,
                IdMonedaPrecioProducto5 = EEmpresaExtra.MonedaPrecioProducto5.IdMoneda,
                IdMonedaPrecioProducto6 = EEmpresaExtra.MonedaPrecioProducto6.IdMoneda,
                IdMonedaPrecioProducto7 = EEmpresaExtra.MonedaPrecioProducto7.IdMoneda,
                IdMonedaPrecioProducto8 = EEmpresaExtra.MonedaPrecioProducto8.IdMoneda,
                IdMonedaPrecioProducto9 = EEmpresaExtra.MonedaPrecioProducto9.IdMoneda,
                IdMonedaPrecioProducto10 = EEmpresaExtra.MonedaPrecioProducto10.IdMoneda,
                BuscarImpuestosEn = EEmpresaExtra.BuscarImpuestosEn
            };
        }
    }

    /// <summary>
    /// Request data for copying a company. Both flags default to false and the text fields to "".
    /// </summary>
    [Serializable]
    public class EEmpresaClonar
    {
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public bool CopiarUsuarios { get; set; }
        public bool ClonarCompleta { get; set; }
        public string NickNameOrigen { get; set; }
        public string NickNameDestino { get; set; }
        public string UsuarioRealizaClon { get; set; }

        public EEmpresaClonar()
        {
            Nombre = "";
            NickNameOrigen = "";
            NickNameDestino = "";
            UsuarioRealizaClon = "";
        }

        public override string ToString()
        {
            return Nombre;
        }
    }

    [Serializable]
    public class EEmpresaMenu
    {
        public int IdEmpresa { get; set; }
        public string Nombre { get; set; }
        public ETipoLicencia TipoLicencia { get; set; }

        public EEmpresaMenu()
        {
            Nombre = "";
        }

        /// <summary>
        /// Unlike EEmpresaCombo, this reads IdTipoLicencia with PosFijo. IdEmpresa is still read
        /// without the suffix and only as a boxed int.
        /// </summary>
        public EEmpresaMenu(DataRow dr, string PosFijo)
        {
            IdEmpresa = !Utilerias.ValidaColumna(dr, "IdEmpresa", false) ? 0 : (dr["IdEmpresa"] as int? ?? 0);
            Nombre = !Utilerias.ValidaColumna(dr, "Nombre" + PosFijo, false) ? "" : dr["Nombre" + PosFijo].ToString();
            TipoLicencia = (ETipoLicencia)(!Utilerias.ValidaColumna(dr, "IdTipoLicencia" + PosFijo, false) ? 0 : Convert.ToInt32(dr["IdTipoLicencia" + PosFijo]));
        }

        public override string ToString()
        {
            return Nombre;
        }
    }
}
