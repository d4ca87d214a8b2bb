// Clase EntityData: Addenda Welsano

using System;
using System.Xml;

namespace IxdeRex.LogicaNegocios.CFDI
{
    /// <summary>
    /// Holds the data of one Welsano addenda as flat public properties grouped by prefix (Emisor_,
    /// Receptor_, Documento_, Detalle_) and turns them into XML on request. The constructor sets
    /// every string property except FormatoNumerico to an empty string and every date to null, and
    /// numeric properties start null by language default. Callers fill the properties and then call
    /// GenerarXML40 with the comprobante's XmlDocument. That call reads each property at that
    /// moment and passes it to XMLUtils.CrearAtributoXML as one attribute of a single ISCuerpo
    /// element. Null numbers and dates are passed as empty strings, and present ones are formatted
    /// with FormatoNumerico or a fixed date pattern.
    /// </summary>
    public class AddendaWelsano
    {
        #region Propiedades
        /// <summary>
        /// Issuer identity and main address fields, each written verbatim under an attribute name
        /// that is a separate string literal in GenerarXML40, so renaming a property does not
        /// rename its XML attribute and both places must be changed together.
        /// </summary>
        public string Emisor_Numero { get; set; }
        public string Emisor_Clave { get; set; }
        public string Emisor_Nombre { get; set; }
        public string Emisor_RFC { get; set; }
        public string Emisor_Razon_Social { get; set; }
        public string Emisor_Domicilio { get; set; }
        public string Emisor_Colonia { get; set; }
        public string Emisor_Localidad { get; set; }
        public string Emisor_CP { get; set; }
        public string Emisor_Telefono { get; set; }
        public string Emisor_Fax { get; set; }
        public string Emisor_Email { get; set; }
        public string Emisor_Contacto { get; set; }
        /// <summary>
        /// Issuer branch (_suc) fields mirror the main issuer block one for one and are written
        /// right after Emisor_Contacto, keeping the same relative order in the ISCuerpo attributes.
        /// </summary>
        public string Emisor_Clave_suc { get; set; }
        public string Emisor_Nombre_suc { get; set; }
        public string Emisor_Domicilio_suc { get; set; }
        public string Emisor_Colonia_suc { get; set; }
        public string Emisor_Localidad_suc { get; set; }
        public string Emisor_CP_suc { get; set; }
        public string Emisor_Telefono_suc { get; set; }
        public string Emisor_Fax_suc { get; set; }
        public string Emisor_Email_suc { get; set; }
        public string Emisor_Contacto_suc { get; set; }
        /// <summary>
        /// Free-text slots are passed through as stored. Only a caller-assigned null would differ
        /// from the empty default the constructor gives them.
        /// </summary>
        public string Emisor_Texto_1 { get; set; }
        public string Emisor_Texto_2 { get; set; }
        public string Emisor_Texto_3 { get; set; }
        public string Emisor_Texto_4 { get; set; }
        public string Emisor_Texto_5 { get; set; }
        /// <summary>
        /// Free numeric slots, formatted with FormatoNumerico when they have a value. The
        /// constructor does not touch them, but Nullable&lt;double&gt; defaults to null, so an
        /// unset slot is sent as an empty string.
        /// </summary>
        public Nullable<double> Emisor_Numerico_1 { get; set; }
        public Nullable<double> Emisor_Numerico_2 { get; set; }
        public Nullable<double> Emisor_Numerico_3 { get; set; }
        public Nullable<double> Emisor_Numerico_4 { get; set; }
        public Nullable<double> Emisor_Numerico_5 { get; set; }
        /// <summary>
        /// Free date slots, written with the fixed pattern yyyy-MM-ddTHH:mm:ss rather than with
        /// FormatoNumerico. The constructor sets them to null, so they stay empty unless a caller
        /// assigns them.
        /// </summary>
        public Nullable<DateTime> Emisor_Fecha_1 { get; set; }
        public Nullable<DateTime> Emisor_Fecha_2 { get; set; }
        public Nullable<DateTime> Emisor_Fecha_3 { get; set; }
        public Nullable<DateTime> Emisor_Fecha_4 { get; set; }
        public Nullable<DateTime> Emisor_Fecha_5 { get; set; }
        /// <summary>
        /// Receiver block, written after all five Emisor_Fecha attributes. Its plain strings follow
        /// the same verbatim rule as the issuer block.
        /// </summary>
        public string Receptor_Numero { get; set; }
        public string Receptor_Clave { get; set; }
        public string Receptor_Nombre { get; set; }
        public string Receptor_RFC { get; set; }
        public string Receptor_Razon_Social { get; set; }
        public string Receptor_Domicilio { get; set; }
        public string Receptor_Colonia { get; set; }
        public string Receptor_Localidad { get; set; }
        public string Receptor_CP { get; set; }
        public string Receptor_Telefono { get; set; }
        public string Receptor_Fax { get; set; }
        public string Receptor_Email { get; set; }
        public string Receptor_Contacto { get; set; }
        /// <summary>
        /// Receiver branch fields have the same shape as the issuer branch block and are emitted in
        /// this declaration order.
        /// </summary>
        public string Receptor_Clave_suc { get; set; }
        public string Receptor_Nombre_suc { get; set; }
        public string Receptor_Domicilio_suc { get; set; }
        public string Receptor_Colonia_suc { get; set; }
        public string Receptor_Localidad_suc { get; set; }
        public string Receptor_CP_suc { get; set; }
        public string Receptor_Telefono_suc { get; set; }
        public string Receptor_Fax_suc { get; set; }
        public string Receptor_Email_suc { get; set; }
        public string Receptor_Contacto_suc { get; set; }
        /// <summary>
        /// Delivery (_env) fields exist only for the receiver. There is no Emisor_ counterpart and
        /// no _Clave_env or _Nombre_env, so the receiver block has eight more attributes than the
        /// issuer block.
        /// </summary>
        public string Receptor_Domicilio_env { get; set; }
        public string Receptor_Colonia_env { get; set; }
        public string Receptor_Localidad_env { get; set; }
        public string Receptor_CP_env { get; set; }
        public string Receptor_Telefono_env { get; set; }
        public string Receptor_Fax_env { get; set; }
        public string Receptor_Email_env { get; set; }
        public string Receptor_Contacto_env { get; set; }
        /// <summary>
        /// Receiver free slots behave like the issuer ones: strings verbatim, numbers through
        /// FormatoNumerico, and dates through the fixed pattern. Null numbers and dates become
        /// empty strings.
        /// </summary>
        public string Receptor_Texto_1 { get; set; }
        public string Receptor_Texto_2 { get; set; }
        public string Receptor_Texto_3 { get; set; }
        public string Receptor_Texto_4 { get; set; }
        public string Receptor_Texto_5 { get; set; }
        /// <summary>
        /// Null by default because the constructor never assigns them. Setting one to 0 is
        /// different from leaving it null: 0 is formatted, for example as "0.00" with format
        /// "0.00", while null yields an empty string.
        /// </summary>
        public Nullable<double> Receptor_Numerico_1 { get; set; }
        public Nullable<double> Receptor_Numerico_2 { get; set; }
        public Nullable<double> Receptor_Numerico_3 { get; set; }
        public Nullable<double> Receptor_Numerico_4 { get; set; }
        public Nullable<double> Receptor_Numerico_5 { get; set; }
        /// <summary>
        /// Written last in the receiver block, just before Documento_Tipo_Documento starts the
        /// document block.
        /// </summary>
        public Nullable<DateTime> Receptor_Fecha_1 { get; set; }
        public Nullable<DateTime> Receptor_Fecha_2 { get; set; }
        public Nullable<DateTime> Receptor_Fecha_3 { get; set; }
        public Nullable<DateTime> Receptor_Fecha_4 { get; set; }
        public Nullable<DateTime> Receptor_Fecha_5 { get; set; }
        /// <summary>
        /// Document header strings, copied to attributes unchanged.
        /// </summary>
        public string Documento_Tipo_Documento { get; set; }
        public string Documento_Folio { get; set; }
        public string Documento_Almacen { get; set; }
        public string Documento_Surtio { get; set; }
        /// <summary>
        /// The three named document dates use the same fixed pattern as the free date slots and are
        /// set to null by the constructor.
        /// </summary>
        public Nullable<DateTime> Documento_Fecha { get; set; }
        public Nullable<DateTime> Documento_Fecha_Vencimiento { get; set; }
        public Nullable<DateTime> Documento_Fecha_Entrega { get; set; }
        public string Documento_Vendedor { get; set; }
        public string Documento_Agente { get; set; }
        public string Documento_Tipo_Moneda { get; set; }
        public string Documento_Moneda { get; set; }
        /// <summary>
        /// The exchange rate shares FormatoNumerico with every other number, so it cannot have its
        /// own precision. With format "0.00", a rate of 17.12345 is written as "17.12".
        /// </summary>
        public Nullable<double> Documento_Tipo_de_Cambio { get; set; }
        public string Documento_Observaciones { get; set; }
        public string Documento_Division { get; set; }
        public string Documento_Departamento { get; set; }
        /// <summary>
        /// Document amounts are stored as independent values. Nothing here derives Total from
        /// Importe and Impuesto or checks that they agree, so callers must supply consistent
        /// figures.
        /// </summary>
        public Nullable<double> Documento_Unidades { get; set; }
        public Nullable<double> Documento_Importe { get; set; }
        public Nullable<double> Documento_Impuesto { get; set; }
        public Nullable<double> Documento_Total { get; set; }
        public Nullable<double> Documento_Importe_Sin_Descuento { get; set; }
        public Nullable<double> Documento_Descuento { get; set; }
        public Nullable<double> Documento_Importe_Descuento { get; set; }
        public Nullable<double> Documento_Anticipo { get; set; }
        public Nullable<double> Documento_Importe_Anticipo { get; set; }
        /// <summary>
        /// Pending quantities and amounts follow the same rules: null gives an empty string,
        /// otherwise FormatoNumerico is applied.
        /// </summary>
        public Nullable<double> Documento_Pendiente_Unidades { get; set; }
        public Nullable<double> Documento_Pendiente_Importe { get; set; }
        public Nullable<double> Documento_Pendiente_Impuesto { get; set; }
        public Nullable<double> Documento_Pendiente_Total { get; set; }
        /// <summary>
        /// Early-payment values, including the term and the package count, are also formatted with
        /// FormatoNumerico. With format "0.00", a term of 30 becomes "30.00" and a package count of
        /// 3 becomes "3.00".
        /// </summary>
        public Nullable<double> Documento_Descuento_Pronto_Pago { get; set; }
        public Nullable<double> Documento_Importe_Descuento_P_P { get; set; }
        public Nullable<double> Documento_Plazo_Pronto_Pago { get; set; }
        public Nullable<double> Documento_N_bultos { get; set; }
        /// <summary>
        /// Document free slots: texts are verbatim, and numbers and dates are formatted as for the
        /// other blocks.
        /// </summary>
        public string Documento_Texto_1 { get; set; }
        public string Documento_Texto_2 { get; set; }
        public string Documento_Texto_3 { get; set; }
        public string Documento_Texto_4 { get; set; }
        public string Documento_Texto_5 { get; set; }
        /// <summary>
        /// Document free numeric slots, null by default and formatted with FormatoNumerico when
        /// set.
        /// </summary>
        public Nullable<double> Documento_Numerico_1 { get; set; }
        public Nullable<double> Documento_Numerico_2 { get; set; }
        public Nullable<double> Documento_Numerico_3 { get; set; }
        public Nullable<double> Documento_Numerico_4 { get; set; }
        public Nullable<double> Documento_Numerico_5 { get; set; }
        /// <summary>
        /// Document free date slots, null after construction and emitted with the fixed date
        /// pattern.
        /// </summary>
        public Nullable<DateTime> Documento_Fecha_1 { get; set; }
        public Nullable<DateTime> Documento_Fecha_2 { get; set; }
        public Nullable<DateTime> Documento_Fecha_3 { get; set; }
        public Nullable<DateTime> Documento_Fecha_4 { get; set; }
        public Nullable<DateTime> Documento_Fecha_5 { get; set; }
        /// <summary>
        /// Only one set of Detalle_ values exists per instance and GenerarXML40 writes one
        /// ISCuerpo, so an instance carries the attributes of a single detail row.
        /// </summary>
        public string Detalle_Codigo { get; set; }
        public string Detalle_Descripcion { get; set; }
        public string Detalle_Color { get; set; }
        public string Detalle_Talla { get; set; }
        public string Detalle_Unidad_de_Medida { get; set; }
        public string Detalle_Lote { get; set; }
        public string Detalle_Serie { get; set; }
        public string Detalle_Pedimento { get; set; }
        /// <summary>
        /// Customs dates for the detail line, formatted like every other date in the class.
        /// </summary>
        public Nullable<DateTime> Detalle_Fecha_Pedimento { get; set; }
        public Nullable<DateTime> Detalle_Fecha_Recepcion { get; set; }
        public string Detalle_Aduana { get; set; }
        public string Detalle_Origen { get; set; }
        public string Detalle_Recepcion { get; set; }
        public string Detalle_Observaciones { get; set; }
        /// <summary>
        /// Ten category strings, emitted in numeric order 1 through 10.
        /// </summary>
        public string Detalle_Categoria_1 { get; set; }
        public string Detalle_Categoria_2 { get; set; }
        public string Detalle_Categoria_3 { get; set; }
        public string Detalle_Categoria_4 { get; set; }
        public string Detalle_Categoria_5 { get; set; }
        public string Detalle_Categoria_6 { get; set; }
        public string Detalle_Categoria_7 { get; set; }
        public string Detalle_Categoria_8 { get; set; }
        public string Detalle_Categoria_9 { get; set; }
        public string Detalle_Categoria_10 { get; set; }
        /// <summary>
        /// Customer, supplier and importer identifiers. Detalle_Domicilio_Impotador is spelled the
        /// same in the property and in its attribute literal, and the attribute text is what
        /// appears in the XML.
        /// </summary>
        public string Detalle_Codigo_Cliente { get; set; }
        public string Detalle_Descripcion_Cliente { get; set; }
        public string Detalle_Codigo_Proveedor { get; set; }
        public string Detalle_Descripcion_Proveedor { get; set; }
        public string Detalle_Descripcion_Ingles { get; set; }
        public string Detalle_Importador { get; set; }
        public string Detalle_Domicilio_Impotador { get; set; }
        public string Detalle_RFC_Importador { get; set; }
        public string Detalle_Localidad_Importador { get; set; }
        /// <summary>
        /// Physical measures are plain doubles with no unit conversion, written through
        /// FormatoNumerico.
        /// </summary>
        public Nullable<double> Detalle_Peso { get; set; }
        public Nullable<double> Detalle_Alto { get; set; }
        public Nullable<double> Detalle_Ancho { get; set; }
        public Nullable<double> Detalle_Profundidad { get; set; }
        public Nullable<double> Detalle_Volumen { get; set; }
        public string Detalle_Marca { get; set; }
        public string Detalle_Tamano_Empaque { get; set; }
        public string Detalle_Unidades_Por_Empaque { get; set; }
        public Nullable<double> Detalle_Equivalencia { get; set; }
        public string Detalle_Barcode { get; set; }
        /// <summary>
        /// Line pricing values are stored independently, with no product of price and units and no
        /// total computed here. Each value is formatted as given or left empty when null.
        /// </summary>
        public Nullable<double> Detalle_N_Bulto { get; set; }
        public Nullable<double> Detalle_Precio { get; set; }
        public Nullable<double> Detalle_Precio_Unitario { get; set; }
        public Nullable<double> Detalle_Impuesto_Unitario { get; set; }
        public Nullable<double> Detalle_Total_Unitario { get; set; }
        public Nullable<double> Detalle_Descuento { get; set; }
        public Nullable<double> Detalle_Importe_Descuento { get; set; }
        public Nullable<double> Detalle_Importe_Descuento_Uni { get; set; }
        public Nullable<double> Detalle_Unidades { get; set; }
        public Nullable<double> Detalle_Importe_Sin_Descuento { get; set; }
        public Nullable<double> Detalle_Importe { get; set; }
        public Nullable<double> Detalle_Impuesto { get; set; }
        public Nullable<double> Detalle_Total { get; set; }
        /// <summary>
        /// Detail free text slots, passed through unchanged.
        /// </summary>
        public string Detalle_Texto_1 { get; set; }
        public string Detalle_Texto_2 { get; set; }
        public string Detalle_Texto_3 { get; set; }
        public string Detalle_Texto_4 { get; set; }
        public string Detalle_Texto_5 { get; set; }
        /// <summary>
        /// Detail free numeric slots, null by default.
        /// </summary>
        public Nullable<double> Detalle_Numerico_1 { get; set; }
        public Nullable<double> Detalle_Numerico_2 { get; set; }
        public Nullable<double> Detalle_Numerico_3 { get; set; }
        public Nullable<double> Detalle_Numerico_4 { get; set; }
        public Nullable<double> Detalle_Numerico_5 { get; set; }
        /// <summary>
        /// Detail free date slots, the last attributes written on ISCuerpo.
        /// </summary>
        public Nullable<DateTime> Detalle_Fecha_1 { get; set; }
        public Nullable<DateTime> Detalle_Fecha_2 { get; set; }
        public Nullable<DateTime> Detalle_Fecha_3 { get; set; }
        public Nullable<DateTime> Detalle_Fecha_4 { get; set; }
        public Nullable<DateTime> Detalle_Fecha_5 { get; set; }
        /// <summary>
        /// Number format read by GenerarXML40 for every Nullable&lt;double&gt; property. It is read
        /// at call time, so changing it after construction affects the next call. A null or empty
        /// value makes double.ToString fall back to the general "G" format, for example 2.5 becomes
        /// "2.5".
        /// </summary>
        public string FormatoNumerico { get; set; }
        #endregion

        /// <summary>
        /// The only constructor, so every instance needs a format argument, even null. Strings
        /// start as empty strings, which keeps the plain string attributes non-null unless a caller
        /// later assigns null.
        /// </summary>
        public AddendaWelsano(string formatoNumerico)
        {
            // Issuer strings are reset one by one. A new string property needs its own line here,
            // or it starts null instead of empty.
            Emisor_Numero = "";
            Emisor_Clave = "";
            Emisor_Nombre = "";
            Emisor_RFC = "";
            Emisor_Razon_Social = "";
            Emisor_Domicilio = "";
            Emisor_Colonia = "";
            Emisor_Localidad = "";
            Emisor_CP = "";
            Emisor_Telefono = "";
            Emisor_Fax = "";
            Emisor_Email = "";
            Emisor_Contacto = "";
            Emisor_Clave_suc = "";
            Emisor_Nombre_suc = "";
            Emisor_Domicilio_suc = "";
            Emisor_Colonia_suc = "";
            Emisor_Localidad_suc = "";
            Emisor_CP_suc = "";
            Emisor_Telefono_suc = "";
            Emisor_Fax_suc = "";
            Emisor_Email_suc = "";
            Emisor_Contacto_suc = "";
            Emisor_Texto_1 = "";
            Emisor_Texto_2 = "";
            Emisor_Texto_3 = "";
            Emisor_Texto_4 = "";
            Emisor_Texto_5 = "";
            // Dates are set to null explicitly. This is also their language default, so these
            // lines do not change behavior. The Numerico properties have no such lines and are
            // null by default.
            Emisor_Fecha_1 = null;
            Emisor_Fecha_2 = null;
            Emisor_Fecha_3 = null;
            Emisor_Fecha_4 = null;
            Emisor_Fecha_5 = null;
            // Receiver strings, including the eight _env fields, are set to empty in declaration
            // order.
            Receptor_Numero = "";
            Receptor_Clave = "";
            Receptor_Nombre = "";
            Receptor_RFC = "";
            Receptor_Razon_Social = "";
            Receptor_Domicilio = "";
            Receptor_Colonia = "";
            Receptor_Localidad = "";
            Receptor_CP = "";
            Receptor_Telefono = "";
            Receptor_Fax = "";
            Receptor_Email = "";
            Receptor_Contacto = "";
            Receptor_Clave_suc = "";
            Receptor_Nombre_suc = "";
            Receptor_Domicilio_suc = "";
            Receptor_Colonia_suc = "";
            Receptor_Localidad_suc = "";
            Receptor_CP_suc = "";
            Receptor_Telefono_suc = "";
            Receptor_Fax_suc = "";
            Receptor_Email_suc = "";
            Receptor_Contacto_suc = "";
            Receptor_Domicilio_env = "";
            Receptor_Colonia_env = "";
            Receptor_Localidad_env = "";
            Receptor_CP_env = "";
            Receptor_Telefono_env = "";
            Receptor_Fax_env = "";
            Receptor_Email_env = "";
            Receptor_Contacto_env = "";
            Receptor_Texto_1 = "";
            Receptor_Texto_2 = "";
            Receptor_Texto_3 = "";
            Receptor_Texto_4 = "";
            Receptor_Texto_5 = "";
            Receptor_Fecha_1 = null;
            Receptor_Fecha_2 = null;
            Receptor_Fecha_3 = null;
            Receptor_Fecha_4 = null;
            Receptor_Fecha_5 = null;
            // Document strings are initialized here. The document numeric properties are left at
            // their null default.
            Documento_Tipo_Documento = "";
            Documento_Folio = "";
            Documento_Almacen = "";
            Documento_Surtio = "";
            // The three named document dates start null, so they produce empty values until a
            // caller assigns them.
            Documento_Fecha = null;
            Documento_Fecha_Vencimiento = null;
            Documento_Fecha_Entrega = null;
            Documento_Vendedor = "";
            Documento_Agente = "";
            Documento_Tipo_Moneda = "";
            Documento_Moneda = "";
            Documento_Observaciones = "";
            Documento_Division = "";
            Documento_Departamento = "";
            Documento_Texto_1 = "";
            Documento_Texto_2 = "";
            Documento_Texto_3 = "";
            Documento_Texto_4 = "";
            Documento_Texto_5 = "";
            Documento_Fecha_1 = null;
            Documento_Fecha_2 = null;
            Documento_Fecha_3 = null;
            Documento_Fecha_4 = null;
            Documento_Fecha_5 = null;
            // Detail strings, including all ten categories and the importer fields, start empty.
            Detalle_Codigo = "";
            Detalle_Descripcion = "";
            Detalle_Color = "";
            Detalle_Talla = "";
            Detalle_Unidad_de_Medida = "";
            Detalle_Lote = "";
            Detalle_Serie = "";
            Detalle_Pedimento = "";
            Detalle_Fecha_Pedimento = null;
            Detalle_Fecha_Recepcion = null;
            Detalle_Aduana = "";
            Detalle_Origen = "";
            Detalle_Recepcion = "";
            Detalle_Observaciones = "";
            Detalle_Categoria_1 = "";
            Detalle_Categoria_2 = "";
            Detalle_Categoria_3 = "";
            Detalle_Categoria_4 = "";
            Detalle_Categoria_5 = "";
            Detalle_Categoria_6 = "";
            Detalle_Categoria_7 = "";
            Detalle_Categoria_8 = "";
            Detalle_Categoria_9 = "";
            Detalle_Categoria_10 = "";
            Detalle_Codigo_Cliente = "";
            Detalle_Descripcion_Cliente = "";
            Detalle_Codigo_Proveedor = "";
            Detalle_Descripcion_Proveedor = "";
            Detalle_Descripcion_Ingles = "";
            Detalle_Importador = "";
            Detalle_Domicilio_Impotador = "";
            Detalle_RFC_Importador = "";
            Detalle_Localidad_Importador = "";
            Detalle_Marca = "";
            Detalle_Tamano_Empaque = "";
            Detalle_Unidades_Por_Empaque = "";
            Detalle_Barcode = "";
            Detalle_Texto_1 = "";
            Detalle_Texto_2 = "";
            Detalle_Texto_3 = "";
            Detalle_Texto_4 = "";
            Detalle_Texto_5 = "";
            // The detail free dates are the last date properties reset.
            Detalle_Fecha_1 = null;
            Detalle_Fecha_2 = null;
            Detalle_Fecha_3 = null;
            Detalle_Fecha_4 = null;
            Detalle_Fecha_5 = null;
            // Stored as given without validation. Any problem with the format only appears when
            // GenerarXML40 formats a number that has a value.
            FormatoNumerico = formatoNumerico;
        }


        /// <summary>
        /// Builds the cfdi:Addenda element inside the version 4.0 cfdi namespace, with a Welsano
        /// child that holds one ISCuerpo element. All properties become attributes of ISCuerpo. The
        /// elements are created by documento, so the result can only be inserted into that same
        /// XmlDocument. The method does not attach the result to anything, so the caller must
        /// append it to the comprobante. Attributes are added in call order, which sets their order
        /// in the serialized XML. Each call builds new elements, so calling it twice and appending
        /// both results gives two Addenda nodes.
        /// </summary>
        public XmlElement GenerarXML40(XmlDocument documento)
        {
            // The prefixed qualified name together with XMLUtils.cfdi40Namespace puts Addenda in
            // the CFDI 4.0 namespace with the cfdi prefix. The prefix's declaration only
            // serializes cleanly if the same namespace is already bound to cfdi on an ancestor
            // once appended.
            XmlElement _eAddenda = documento.CreateElement("cfdi:Addenda", XMLUtils.cfdi40Namespace);
            // Welsano and ISCuerpo are created without a namespace URI, so they are in no
            // namespace and serialize without a prefix under cfdi:Addenda.
            XmlElement _eWelsano = documento.CreateElement("Welsano");

            // ISCuerpo receives all attributes before it is attached, and the returned tree is
            // complete when the method ends.
            XmlElement _eISCuerpo = documento.CreateElement("ISCuerpo");
            // Each call passes the element, a literal attribute name, the value, and false. The
            // fourth argument is the same for every attribute in this method, so all attributes
            // are treated alike by XMLUtils.CrearAtributoXML.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Numero", Emisor_Numero, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Clave", Emisor_Clave, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Nombre", Emisor_Nombre, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_RFC", Emisor_RFC, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Razon_Social", Emisor_Razon_Social, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Domicilio", Emisor_Domicilio, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Colonia", Emisor_Colonia, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Localidad", Emisor_Localidad, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_CP", Emisor_CP, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Telefono", Emisor_Telefono, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Fax", Emisor_Fax, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Email", Emisor_Email, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Contacto", Emisor_Contacto, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Clave_suc", Emisor_Clave_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Nombre_suc", Emisor_Nombre_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Domicilio_suc", Emisor_Domicilio_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Colonia_suc", Emisor_Colonia_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Localidad_suc", Emisor_Localidad_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_CP_suc", Emisor_CP_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Telefono_suc", Emisor_Telefono_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Fax_suc", Emisor_Fax_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Email_suc", Emisor_Email_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Contacto_suc", Emisor_Contacto_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Texto_1", Emisor_Texto_1, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Texto_2", Emisor_Texto_2, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Texto_3", Emisor_Texto_3, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Texto_4", Emisor_Texto_4, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Texto_5", Emisor_Texto_5, false);
            // HasValue selects between formatting and an empty string.
            // Value.ToString(FormatoNumerico) uses the current thread culture, so the decimal
            // separator depends on it. With format "0.00", 1234.5 gives "1234.50" under a culture
            // that uses a period, and "1234,50" under one that uses a comma.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Numerico_1", Emisor_Numerico_1.HasValue ? Emisor_Numerico_1.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Numerico_2", Emisor_Numerico_2.HasValue ? Emisor_Numerico_2.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Numerico_3", Emisor_Numerico_3.HasValue ? Emisor_Numerico_3.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Numerico_4", Emisor_Numerico_4.HasValue ? Emisor_Numerico_4.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Numerico_5", Emisor_Numerico_5.HasValue ? Emisor_Numerico_5.Value.ToString(FormatoNumerico) : "", false);
            // The date pattern writes a four-digit year, a two-digit month, day, 24-hour hours,
            // minutes and seconds. The T is copied literally, with no fractional seconds or
            // time-zone offset. Each colon is the time-separator specifier, so the current
            // culture's separator is used, and DateTime.Kind does not change the output.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Fecha_1", Emisor_Fecha_1.HasValue ? Emisor_Fecha_1.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Fecha_2", Emisor_Fecha_2.HasValue ? Emisor_Fecha_2.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Fecha_3", Emisor_Fecha_3.HasValue ? Emisor_Fecha_3.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Fecha_4", Emisor_Fecha_4.HasValue ? Emisor_Fecha_4.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Emisor_Fecha_5", Emisor_Fecha_5.HasValue ? Emisor_Fecha_5.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            // The receiver attributes start here and follow the property declaration order,
            // including the _env group after the _suc group.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Numero", Receptor_Numero, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Clave", Receptor_Clave, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Nombre", Receptor_Nombre, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_RFC", Receptor_RFC, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Razon_Social", Receptor_Razon_Social, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Domicilio", Receptor_Domicilio, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Colonia", Receptor_Colonia, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Localidad", Receptor_Localidad, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_CP", Receptor_CP, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Telefono", Receptor_Telefono, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fax", Receptor_Fax, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Email", Receptor_Email, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Contacto", Receptor_Contacto, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Clave_suc", Receptor_Clave_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Nombre_suc", Receptor_Nombre_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Domicilio_suc", Receptor_Domicilio_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Colonia_suc", Receptor_Colonia_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Localidad_suc", Receptor_Localidad_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_CP_suc", Receptor_CP_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Telefono_suc", Receptor_Telefono_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fax_suc", Receptor_Fax_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Email_suc", Receptor_Email_suc, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Contacto_suc", Receptor_Contacto_suc, false);
            // The delivery attributes are written between the receiver branch and the receiver
            // free slots, matching the declaration order.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Domicilio_env", Receptor_Domicilio_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Colonia_env", Receptor_Colonia_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Localidad_env", Receptor_Localidad_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_CP_env", Receptor_CP_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Telefono_env", Receptor_Telefono_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fax_env", Receptor_Fax_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Email_env", Receptor_Email_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Contacto_env", Receptor_Contacto_env, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Texto_1", Receptor_Texto_1, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Texto_2", Receptor_Texto_2, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Texto_3", Receptor_Texto_3, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Texto_4", Receptor_Texto_4, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Texto_5", Receptor_Texto_5, false);
            // Same conditional formatting as the issuer numbers. A null value is passed as an
            // empty string, not omitted from the call list.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Numerico_1", Receptor_Numerico_1.HasValue ? Receptor_Numerico_1.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Numerico_2", Receptor_Numerico_2.HasValue ? Receptor_Numerico_2.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Numerico_3", Receptor_Numerico_3.HasValue ? Receptor_Numerico_3.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Numerico_4", Receptor_Numerico_4.HasValue ? Receptor_Numerico_4.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Numerico_5", Receptor_Numerico_5.HasValue ? Receptor_Numerico_5.Value.ToString(FormatoNumerico) : "", false);
            // Receiver dates use the identical literal pattern string repeated on each line, so
            // changing the date format means editing every date line in the method.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fecha_1", Receptor_Fecha_1.HasValue ? Receptor_Fecha_1.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fecha_2", Receptor_Fecha_2.HasValue ? Receptor_Fecha_2.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fecha_3", Receptor_Fecha_3.HasValue ? Receptor_Fecha_3.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fecha_4", Receptor_Fecha_4.HasValue ? Receptor_Fecha_4.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Receptor_Fecha_5", Receptor_Fecha_5.HasValue ? Receptor_Fecha_5.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            // The document attributes start here. Strings and the three named dates come first,
            // with the exchange rate placed among the strings as in the declarations.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Tipo_Documento", Documento_Tipo_Documento, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Folio", Documento_Folio, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Almacen", Documento_Almacen, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Surtio", Documento_Surtio, false);
            // The named document dates are formatted with the same pattern as the free date slots,
            // and a null date is passed as an empty string.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha", Documento_Fecha.HasValue ? Documento_Fecha.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha_Vencimiento", Documento_Fecha_Vencimiento.HasValue ? Documento_Fecha_Vencimiento.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha_Entrega", Documento_Fecha_Entrega.HasValue ? Documento_Fecha_Entrega.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Vendedor", Documento_Vendedor, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Agente", Documento_Agente, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Tipo_Moneda", Documento_Tipo_Moneda, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Moneda", Documento_Moneda, false);
            // The exchange rate shares the general number format. There is no separate format for
            // rates, so they are rounded to whatever FormatoNumerico specifies.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Tipo_de_Cambio", Documento_Tipo_de_Cambio.HasValue ? Documento_Tipo_de_Cambio.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Observaciones", Documento_Observaciones, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Division", Documento_Division, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Departamento", Documento_Departamento, false);
            // From here to N_bultos, every document amount and count goes through the same
            // HasValue test and FormatoNumerico.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Unidades", Documento_Unidades.HasValue ? Documento_Unidades.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Importe", Documento_Importe.HasValue ? Documento_Importe.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Impuesto", Documento_Impuesto.HasValue ? Documento_Impuesto.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Total", Documento_Total.HasValue ? Documento_Total.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Importe_Sin_Descuento", Documento_Importe_Sin_Descuento.HasValue ? Documento_Importe_Sin_Descuento.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Descuento", Documento_Descuento.HasValue ? Documento_Descuento.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Importe_Descuento", Documento_Importe_Descuento.HasValue ? Documento_Importe_Descuento.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Anticipo", Documento_Anticipo.HasValue ? Documento_Anticipo.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Importe_Anticipo", Documento_Importe_Anticipo.HasValue ? Documento_Importe_Anticipo.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Pendiente_Unidades", Documento_Pendiente_Unidades.HasValue ? Documento_Pendiente_Unidades.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Pendiente_Importe", Documento_Pendiente_Importe.HasValue ? Documento_Pendiente_Importe.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Pendiente_Impuesto", Documento_Pendiente_Impuesto.HasValue ? Documento_Pendiente_Impuesto.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Pendiente_Total", Documento_Pendiente_Total.HasValue ? Documento_Pendiente_Total.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Descuento_Pronto_Pago", Documento_Descuento_Pronto_Pago.HasValue ? Documento_Descuento_Pronto_Pago.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Importe_Descuento_P_P", Documento_Importe_Descuento_P_P.HasValue ? Documento_Importe_Descuento_P_P.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Plazo_Pronto_Pago", Documento_Plazo_Pronto_Pago.HasValue ? Documento_Plazo_Pronto_Pago.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_N_bultos", Documento_N_bultos.HasValue ? Documento_N_bultos.Value.ToString(FormatoNumerico) : "", false);
            // The document free slots are written after the amounts: five texts, then five
            // numbers, then five dates.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Texto_1", Documento_Texto_1, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Texto_2", Documento_Texto_2, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Texto_3", Documento_Texto_3, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Texto_4", Documento_Texto_4, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Texto_5", Documento_Texto_5, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Numerico_1", Documento_Numerico_1.HasValue ? Documento_Numerico_1.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Numerico_2", Documento_Numerico_2.HasValue ? Documento_Numerico_2.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Numerico_3", Documento_Numerico_3.HasValue ? Documento_Numerico_3.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Numerico_4", Documento_Numerico_4.HasValue ? Documento_Numerico_4.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Numerico_5", Documento_Numerico_5.HasValue ? Documento_Numerico_5.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha_1", Documento_Fecha_1.HasValue ? Documento_Fecha_1.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha_2", Documento_Fecha_2.HasValue ? Documento_Fecha_2.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha_3", Documento_Fecha_3.HasValue ? Documento_Fecha_3.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha_4", Documento_Fecha_4.HasValue ? Documento_Fecha_4.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Documento_Fecha_5", Documento_Fecha_5.HasValue ? Documento_Fecha_5.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            // The detail attributes start here and keep the declaration order, from codes and
            // descriptions through categories, importer data, measures and pricing.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Codigo", Detalle_Codigo, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Descripcion", Detalle_Descripcion, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Color", Detalle_Color, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Talla", Detalle_Talla, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Unidad_de_Medida", Detalle_Unidad_de_Medida, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Lote", Detalle_Lote, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Serie", Detalle_Serie, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Pedimento", Detalle_Pedimento, false);
            // The two customs dates are the only dates in the detail block before the free date
            // slots, and both follow the shared pattern.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Fecha_Pedimento", Detalle_Fecha_Pedimento.HasValue ? Detalle_Fecha_Pedimento.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Fecha_Recepcion", Detalle_Fecha_Recepcion.HasValue ? Detalle_Fecha_Recepcion.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Aduana", Detalle_Aduana, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Origen", Detalle_Origen, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Recepcion", Detalle_Recepcion, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Observaciones", Detalle_Observaciones, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_1", Detalle_Categoria_1, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_2", Detalle_Categoria_2, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_3", Detalle_Categoria_3, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_4", Detalle_Categoria_4, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_5", Detalle_Categoria_5, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_6", Detalle_Categoria_6, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_7", Detalle_Categoria_7, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_8", Detalle_Categoria_8, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_9", Detalle_Categoria_9, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Categoria_10", Detalle_Categoria_10, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Codigo_Cliente", Detalle_Codigo_Cliente, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Descripcion_Cliente", Detalle_Descripcion_Cliente, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Codigo_Proveedor", Detalle_Codigo_Proveedor, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Descripcion_Proveedor", Detalle_Descripcion_Proveedor, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Descripcion_Ingles", Detalle_Descripcion_Ingles, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Importador", Detalle_Importador, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Domicilio_Impotador", Detalle_Domicilio_Impotador, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_RFC_Importador", Detalle_RFC_Importador, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Localidad_Importador", Detalle_Localidad_Importador, false);
            // Measures are formatted with FormatoNumerico. With format "0.00", a weight of 0.125
            // becomes "0.13" under culture rounding.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Peso", Detalle_Peso.HasValue ? Detalle_Peso.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Alto", Detalle_Alto.HasValue ? Detalle_Alto.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Ancho", Detalle_Ancho.HasValue ? Detalle_Ancho.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Profundidad", Detalle_Profundidad.HasValue ? Detalle_Profundidad.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Volumen", Detalle_Volumen.HasValue ? Detalle_Volumen.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Marca", Detalle_Marca, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Tamano_Empaque", Detalle_Tamano_Empaque, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Unidades_Por_Empaque", Detalle_Unidades_Por_Empaque, false);
            // Equivalencia and N_Bulto are the only numeric values among the packaging strings,
            // and each is formatted like the other numbers.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Equivalencia", Detalle_Equivalencia.HasValue ? Detalle_Equivalencia.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Barcode", Detalle_Barcode, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_N_Bulto", Detalle_N_Bulto.HasValue ? Detalle_N_Bulto.Value.ToString(FormatoNumerico) : "", false);
            // Pricing attributes are emitted in declaration order. Each is taken as stored, with
            // nothing recomputed from units or price.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Precio", Detalle_Precio.HasValue ? Detalle_Precio.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Precio_Unitario", Detalle_Precio_Unitario.HasValue ? Detalle_Precio_Unitario.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Impuesto_Unitario", Detalle_Impuesto_Unitario.HasValue ? Detalle_Impuesto_Unitario.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Total_Unitario", Detalle_Total_Unitario.HasValue ? Detalle_Total_Unitario.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Descuento", Detalle_Descuento.HasValue ? Detalle_Descuento.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Importe_Descuento", Detalle_Importe_Descuento.HasValue ? Detalle_Importe_Descuento.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Importe_Descuento_Uni", Detalle_Importe_Descuento_Uni.HasValue ? Detalle_Importe_Descuento_Uni.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Unidades", Detalle_Unidades.HasValue ? Detalle_Unidades.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Importe_Sin_Descuento", Detalle_Importe_Sin_Descuento.HasValue ? Detalle_Importe_Sin_Descuento.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Importe", Detalle_Importe.HasValue ? Detalle_Importe.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Impuesto", Detalle_Impuesto.HasValue ? Detalle_Impuesto.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Total", Detalle_Total.HasValue ? Detalle_Total.Value.ToString(FormatoNumerico) : "", false);
            // The detail free text slots are written verbatim.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Texto_1", Detalle_Texto_1, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Texto_2", Detalle_Texto_2, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Texto_3", Detalle_Texto_3, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Texto_4", Detalle_Texto_4, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Texto_5", Detalle_Texto_5, false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Numerico_1", Detalle_Numerico_1.HasValue ? Detalle_Numerico_1.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Numerico_2", Detalle_Numerico_2.HasValue ? Detalle_Numerico_2.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Numerico_3", Detalle_Numerico_3.HasValue ? Detalle_Numerico_3.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Numerico_4", Detalle_Numerico_4.HasValue ? Detalle_Numerico_4.Value.ToString(FormatoNumerico) : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Numerico_5", Detalle_Numerico_5.HasValue ? Detalle_Numerico_5.Value.ToString(FormatoNumerico) : "", false);
            // These detail free dates are the final attributes, so they serialize last on
            // ISCuerpo.
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Fecha_1", Detalle_Fecha_1.HasValue ? Detalle_Fecha_1.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Fecha_2", Detalle_Fecha_2.HasValue ? Detalle_Fecha_2.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Fecha_3", Detalle_Fecha_3.HasValue ? Detalle_Fecha_3.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Fecha_4", Detalle_Fecha_4.HasValue ? Detalle_Fecha_4.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            XMLUtils.CrearAtributoXML(_eISCuerpo, "Detalle_Fecha_5", Detalle_Fecha_5.HasValue ? Detalle_Fecha_5.Value.ToString("yyyy-MM-ddTHH:mm:ss") : "", false);
            // Welsano is attached to Addenda before ISCuerpo is attached to Welsano. Both are
            // already created by documento, so the order does not change the resulting tree.
            _eAddenda.AppendChild(_eWelsano);
            // After this line ISCuerpo is Welsano's only child and Welsano is Addenda's only
            // child. Nothing else is added to either element.
            _eWelsano.AppendChild(_eISCuerpo);
            // The returned Addenda belongs to documento but is not yet in its tree. It is not
            // serialized or validated here, so the whole subtree is written out only once the
            // caller attaches it.
            return _eAddenda;
        }
    }
}
