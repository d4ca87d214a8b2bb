/*
 * Holds one line of a commercial order in memory and moves it to and from the data layer. To
 * insert a line, callers fill the properties and then call one of the three insert methods. Each
 * of these reads the parent order through Pedidos.ObtenerPedido to get its warehouse. Two of them
 * also read the product through Productos.ObtenerProducto. All three then hand the values to a
 * DetallePedido insert call and return the id it yields. The three list methods run a
 * DetallePedido query and turn every returned row into a new instance; they use only their
 * parameters, not the state of the instance they are called on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IxdeRex;
using System.Data;

namespace IxdeRex
{

	/// <summary>
	/// Strings that nothing assigns stay null. This covers instances built by the parameterless
	/// constructor, and the ClaveUnidad and ClaveUnidadBase properties on objects made by the list
	/// methods. The two-argument constructor sets them to empty strings instead.
	/// </summary>
	public class clDetallePedidoComercial
	{
		
		private int _IdPedido;
		
		public int IdPedido
		{
			get
			{
				return this._IdPedido;
			}

			set
			{
				this._IdPedido = value;
			}

		}

		
		private int _IdProducto;
		
		public int IdProducto
		{
			get
			{
				return this._IdProducto;
			}

			set
			{
				this._IdProducto = value;
			}

		}

		
		private decimal _Cantidad;
		
		public decimal Cantidad
		{
			get
			{
				return this._Cantidad;
			}

			set
			{
				this._Cantidad = value;
			}

		}

		
		private decimal _PrecioUnitario;
		
		public decimal PrecioUnitario
		{
			get
			{
				return this._PrecioUnitario;
			}

			set
			{
				this._PrecioUnitario = value;
			}

		}

		
		/// <summary>
		/// Inicial, Actual and Cambios are filled from the CantidadInicial, CantidadActual and
		/// CantidadCambios columns and are sent back on every insert.
		/// </summary>
		private decimal _Inicial;
		
		public decimal Inicial
		{
			get
			{
				return this._Inicial;
			}

			set
			{
				this._Inicial = value;
			}

		}

		
		private decimal _Actual;
		
		public decimal Actual
		{
			get
			{
				return this._Actual;
			}

			set
			{
				this._Actual = value;
			}

		}

		
		private decimal _Cambios;
		
		public decimal Cambios
		{
			get
			{
				return this._Cambios;
			}

			set
			{
				this._Cambios = value;
			}

		}

		
		private string _NumeroProducto;
		
		public string NumeroProducto
		{
			get
			{
				return this._NumeroProducto;
			}

			set
			{
				this._NumeroProducto = value;
			}

		}

		
		private string _Producto;
		
		public string Producto
		{
			get
			{
				return this._Producto;
			}

			set
			{
				this._Producto = value;
			}

		}

		
		private string _DescripProducto;
		
		public string DescripProducto
		{
			get
			{
				return this._DescripProducto;
			}

			set
			{
				this._DescripProducto = value;
			}

		}

		
		private decimal _PorcDescuento;
		
		public decimal PorcDescuento
		{
			get
			{
				return this._PorcDescuento;
			}

			set
			{
				this._PorcDescuento = value;
			}

		}

		
		private decimal _Impuestos;
		
		public decimal Impuestos
		{
			get
			{
				return this._Impuestos;
			}

			set
			{
				this._Impuestos = value;
			}

		}

		
		private decimal _SubTotal;
		
		public decimal SubTotal
		{
			get
			{
				return this._SubTotal;
			}

			set
			{
				this._SubTotal = value;
			}

		}

		
		private decimal _Importe;
		
		public decimal Importe
		{
			get
			{
				return this._Importe;
			}

			set
			{
				this._Importe = value;
			}

		}

		
		private int _IdDetallePedido;
		
		public int IdDetallePedido
		{
			get
			{
				return this._IdDetallePedido;
			}

			set
			{
				this._IdDetallePedido = value;
			}

		}

		
		private decimal _IEPS;
		
		public decimal IEPS
		{
			get
			{
				return this._IEPS;
			}

			set
			{
				this._IEPS = value;
			}

		}

		
		private decimal _Descuento;
		
		public decimal Descuento
		{
			get
			{
				return this._Descuento;
			}

			set
			{
				this._Descuento = value;
			}

		}

		
		private decimal _PorcDescuentoCliente;
		
		public decimal PorcDescuentoCliente
		{
			get
			{
				return this._PorcDescuentoCliente;
			}

			set
			{
				this._PorcDescuentoCliente = value;
			}

		}

		
		private string _Observaciones;
		
		public string Observaciones
		{
			get
			{
				return this._Observaciones;
			}

			set
			{
				this._Observaciones = value;
			}

		}

		
		private int _IdPaquete;
		
		public int IdPaquete
		{
			get
			{
				return this._IdPaquete;
			}

			set
			{
				this._IdPaquete = value;
			}

		}
		
		
		private bool _Enviando;
		
		public bool Enviando
		{
			get
			{
				return this._Enviando;
			}

			set
			{
				this._Enviando = value;
			}

		}

		
		/// <summary>
		/// CantidadBase, FactorConversion, ClaveUnidad and ClaveUnidadBase only travel outward to
		/// the insert calls. The list methods never fill them, so listed objects carry 0 or null
		/// here.
		/// </summary>
		private decimal _CantidadBase;
		
		public decimal CantidadBase
		{
			get
			{
				return this._CantidadBase;
			}

			set
			{
				this._CantidadBase = value;
			}

		}

		
		private decimal _FactorConversion;
		
		public decimal FactorConversion
		{
			get
			{
				return this._FactorConversion;
			}

			set
			{
				this._FactorConversion = value;
			}

		}

		
		private string _ClaveUnidad;
		
		public string ClaveUnidad
		{
			get
			{
				return this._ClaveUnidad;
			}

			set
			{
				this._ClaveUnidad = value;
			}

		}

		
		private string _ClaveUnidadBase;
		
		public string ClaveUnidadBase
		{
			get
			{
				return this._ClaveUnidadBase;
			}

			set
			{
				this._ClaveUnidadBase = value;
			}

		}

		

		public clDetallePedidoComercial()
		{
		}

        /// <summary>
        /// Starts a line for an order and a product number with every amount at zero and text at
        /// empty. IdPaquete, CantidadBase and FactorConversion are not assigned and stay 0.
        /// IdProducto must be set before inserting, because the insert looks the product up by it.
        /// </summary>
        public clDetallePedidoComercial(int pIdPedido, string pNumeroProducto)
        {
			IdPedido = pIdPedido;
			IdProducto = 0;
			Cantidad = 0;
			PrecioUnitario = 0;
			Inicial = 0;
			Actual = 0;
			Cambios = 0;
			NumeroProducto = pNumeroProducto;
			Producto = "";
			DescripProducto = "";
			PorcDescuento = 0;
			Impuestos = 0;
			SubTotal = 0;
			Importe = 0;
			IdDetallePedido = 0;
			IEPS = 0;
			Descuento = 0;
			PorcDescuentoCliente = 0;
			Observaciones = "";
			Enviando = false;
			ClaveUnidad = "";
			ClaveUnidadBase = "";
		}

		/// <summary>
		/// Inserts the line without any discount and returns the id produced by
		/// DetallePedido.AgregarDetallePedidoRetId. The order row supplies the warehouse, its
		/// tax-breakdown flag and its exchange rate. The product row supplies its category, its own
		/// tax-breakdown flag and its fiscal quantity.
		/// </summary>
		public int AgregarDetallePedido(int idLicencia, int idUsuario)
        {
			int intDetallePedido = -5;
			int idAlmacen = 1;
			DataTable DtProducto = new DataTable();
			DataTable pedido = Pedidos.ObtenerPedido(idLicencia, idUsuario, this.IdPedido);

			if (pedido.Rows.Count > 0)
			{
				idAlmacen = Convert.ToInt32(pedido.Rows[0]["IdAlmacen"]);
				// The product is fetched only when the order was found; otherwise DtProducto stays
				// an empty table.
				DtProducto = Productos.ObtenerProducto(idLicencia, idUsuario, this.IdProducto);
			}

			// Row 0 of both the order and the product tables is read here, so the call expects
			// both to exist. The three zeros after PrecioUnitario are the slots the discount
			// variant fills. Actual is passed before Inicial in this call.
			intDetallePedido = DetallePedido.AgregarDetallePedidoRetId(idLicencia, idUsuario, IdPedido, idAlmacen, IdProducto, Cantidad, PrecioUnitario, 0, 0, 0, 0, Observaciones, 0, Convert.ToInt32(DtProducto.Rows[0]["IdTipoCategoriaProducto"]), false, 0, 0, false, Convert.ToBoolean(pedido.Rows[0]["DesglosarImpuestos"]), Convert.ToBoolean(DtProducto.Rows[0]["DesglosarImpuestos"]), Convert.ToDecimal(DtProducto.Rows[0]["CantidadFiscal"]), Convert.ToDecimal(pedido.Rows[0]["ValorTipoCambio"]), CantidadBase, FactorConversion, ClaveUnidad, ClaveUnidadBase, 1, "", 0, "", Actual, Inicial, Cambios, 0, null, false);
			
			return intDetallePedido;
		}

		/// <summary>
		/// Same flow as AgregarDetallePedido, but with the line's discounts included.
		/// </summary>
		public int AgregarDetallePedidoConDescuento(int idLicencia, int idUsuario)
        {
			int intDetallePedido = -5;
			int idAlmacen = 1;
			DataTable DtProducto = new DataTable();
			DataTable pedido = Pedidos.ObtenerPedido(idLicencia, idUsuario, this.IdPedido);
			if (pedido.Rows.Count > 0)
			{
				idAlmacen = Convert.ToInt32(pedido.Rows[0]["IdAlmacen"]);
				DtProducto = Productos.ObtenerProducto(idLicencia, idUsuario, this.IdProducto);
			}

			// Instead of three zeros, this passes the line's PorcDescuento, the client's
			// PorcDescuentoCliente and the order-level PorcDescuento read from the order row.
			intDetallePedido = DetallePedido.AgregarDetallePedidoRetId(idLicencia, idUsuario, IdPedido, idAlmacen, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente, Convert.ToDecimal(pedido.Rows[0]["PorcDescuento"]), 0, Observaciones, 0, Convert.ToInt32(DtProducto.Rows[0]["IdTipoCategoriaProducto"]), false, 0, 0, false, Convert.ToBoolean(pedido.Rows[0]["DesglosarImpuestos"]), Convert.ToBoolean(DtProducto.Rows[0]["DesglosarImpuestos"]), Convert.ToDecimal(DtProducto.Rows[0]["CantidadFiscal"]), Convert.ToDecimal(pedido.Rows[0]["ValorTipoCambio"]), CantidadBase, FactorConversion, ClaveUnidad, ClaveUnidadBase, 1, "", 0, "", Actual, Inicial, Cambios, 0, null, false);
			
			return intDetallePedido;
		}

		/// <summary>
		/// Inserts through DetallePedido.AgregarDetallePedidoRetornaIdDetallePedidoDesco and never
		/// reads the product. No row 0 is accessed, so a missing order does not stop the insert.
		/// </summary>
		public int AgregarDetallePedidoConDescuentoDesco(int idLicencia, int idUsuario)
        {
			int intDetallePedido = -5;
			int idAlmacen = 1;
			DataTable pedido = Pedidos.ObtenerPedido(idLicencia, idUsuario, this.IdPedido);
			
			// If the order is not found, idAlmacen keeps its starting value of 1, and the line is
			// inserted against that warehouse.
			if (pedido.Rows.Count > 0)
			{
				idAlmacen = Convert.ToInt32(pedido.Rows[0]["IdAlmacen"]);
			}
			
			// Unlike the other two inserts, this call passes Inicial, Actual and Cambios in that
			// order, and it takes no tax or exchange-rate values.
			intDetallePedido = DetallePedido.AgregarDetallePedidoRetornaIdDetallePedidoDesco(idLicencia, idUsuario, IdPedido, idAlmacen, IdProducto, Cantidad, PrecioUnitario, PorcDescuento, PorcDescuentoCliente , 0, Observaciones, Inicial, Actual, Cambios, 0, CantidadBase, FactorConversion, ClaveUnidad, ClaveUnidadBase);
			
			return intDetallePedido;
		}

		/// <summary>
		/// Returns every line of the given order, or an empty list when the query returns no rows.
		/// </summary>
		public List<clDetallePedidoComercial> ListaDetallePedidoPorIdPedido(int idLicencia, int idUsuario, int idPedido)
        {
			List<clDetallePedidoComercial> Lista = new List<clDetallePedidoComercial>();
			DataTable detallePedido = DetallePedido.ObtenerDetallePedido(idLicencia, idUsuario, idPedido);
			foreach (DataRow drn in detallePedido.Rows)
			{
				// Each numeric column goes through Convert, which throws on DBNull. String columns
				// go through ToString, which turns DBNull into an empty string. IdPaquete,
				// Enviando and the unit and conversion fields are not mapped here.
				Lista.Add(new clDetallePedidoComercial()
				{
					IdPedido = Convert.ToInt32(drn["IdPedido"]),
					IdProducto = Convert.ToInt32(drn["IdProducto"]),
					Cantidad = Convert.ToDecimal(drn["Cantidad"]),
					PrecioUnitario = Convert.ToDecimal(drn["PrecioUnitario"]),
					Inicial = Convert.ToDecimal(drn["CantidadInicial"]),
					Actual = Convert.ToDecimal(drn["CantidadActual"]),
					Cambios = Convert.ToDecimal(drn["CantidadCambios"]),
					NumeroProducto = drn["NumeroProducto"].ToString(),
					Producto = drn["Producto"].ToString(),
					DescripProducto = drn["DescripProducto"].ToString(),
					PorcDescuento = Convert.ToDecimal(drn["PorcDescuento"]),
					Impuestos = Convert.ToDecimal(drn["Impuestos"]),
					SubTotal = Convert.ToDecimal(drn["SubTotal"]),
					Importe = Convert.ToDecimal(drn["Importe"]),
					IdDetallePedido = Convert.ToInt32(drn["IdDetallePedido"]),
					IEPS = Convert.ToDecimal(drn["IEPS"]),
					Descuento = Convert.ToDecimal(drn["Descuento"]),
					Observaciones = drn["Observaciones"].ToString()
				});
			}
			return Lista;
		}

		/// <summary>
		/// Uses the same row-to-object mapping as ListaDetallePedidoPorIdPedido but a different
		/// DetallePedido query. The two must be kept in step if columns change.
		/// </summary>
		public List<clDetallePedidoComercial> ObtenerDetallePedidoParaEnvioComercial(int idLicencia, int idUsuario, int idPedido)
        {
			List<clDetallePedidoComercial> Lista = new List<clDetallePedidoComercial>();
			DataTable detallePedido = DetallePedido.ObtenerDetallePedidoParaEnvioComercial(idLicencia, idUsuario, idPedido);
			foreach (DataRow drn in detallePedido.Rows)
			{
				Lista.Add(new clDetallePedidoComercial()
				{
					IdPedido = Convert.ToInt32(drn["IdPedido"]),
					IdProducto = Convert.ToInt32(drn["IdProducto"]),
					Cantidad = Convert.ToDecimal(drn["Cantidad"]),
					PrecioUnitario = Convert.ToDecimal(drn["PrecioUnitario"]),
					Inicial = Convert.ToDecimal(drn["CantidadInicial"]),
					Actual = Convert.ToDecimal(drn["CantidadActual"]),
					Cambios = Convert.ToDecimal(drn["CantidadCambios"]),
					NumeroProducto = drn["NumeroProducto"].ToString(),
					Producto = drn["Producto"].ToString(),
					DescripProducto = drn["DescripProducto"].ToString(),
					PorcDescuento = Convert.ToDecimal(drn["PorcDescuento"]),
					Impuestos = Convert.ToDecimal(drn["Impuestos"]),
					SubTotal = Convert.ToDecimal(drn["SubTotal"]),
					Importe = Convert.ToDecimal(drn["Importe"]),
					IdDetallePedido = Convert.ToInt32(drn["IdDetallePedido"]),
					IEPS = Convert.ToDecimal(drn["IEPS"]),
					Descuento = Convert.ToDecimal(drn["Descuento"]),
					Observaciones = drn["Observaciones"].ToString()
				});
			}
			return Lista;
		}

        /// <summary>
        /// Looks lines up by detail id rather than by order, and returns them as a list, which is
        /// empty when nothing matches.
        /// </summary>
        public List<clDetallePedidoComercial> ListaDetallePedido(int idLicencia, int idUsuario, int idDetallePedido)
        {
			List<clDetallePedidoComercial> Lista = new List<clDetallePedidoComercial>();
			DataTable detallePedido = DetallePedido.ObtenerDetallePedidoPorIdDetalle(idLicencia, idUsuario, idDetallePedido);
			foreach (DataRow drn in detallePedido.Rows)
			{
				// Besides the shared columns, this mapping also fills IdPaquete and Enviando. Both
				// pass through ToString first, so the columns must hold text that parses as an
				// integer and as True or False.
				Lista.Add(new clDetallePedidoComercial()
				{
					IdPedido = Convert.ToInt32(drn["IdPedido"]),
					IdProducto = Convert.ToInt32(drn["IdProducto"]),
					Cantidad = Convert.ToDecimal(drn["Cantidad"]),
					PrecioUnitario = Convert.ToDecimal(drn["PrecioUnitario"]),
					Inicial = Convert.ToDecimal(drn["CantidadInicial"]),
					Actual = Convert.ToDecimal(drn["CantidadActual"]),
					Cambios = Convert.ToDecimal(drn["CantidadCambios"]),
					NumeroProducto = drn["NumeroProducto"].ToString(),
					Producto = drn["Producto"].ToString(),
					DescripProducto = drn["DescripProducto"].ToString(),
					PorcDescuento = Convert.ToDecimal(drn["PorcDescuento"]),
					Impuestos = Convert.ToDecimal(drn["Impuestos"]),
					SubTotal = Convert.ToDecimal(drn["SubTotal"]),
					Importe = Convert.ToDecimal(drn["Importe"]),
					IdDetallePedido = Convert.ToInt32(drn["IdDetallePedido"]),
					IEPS = Convert.ToDecimal(drn["IEPS"]),
					Descuento = Convert.ToDecimal(drn["Descuento"]),
					Observaciones = drn["Observaciones"].ToString(),
					IdPaquete = Convert.ToInt32(drn["IdPaquete"].ToString()),
					Enviando = Convert.ToBoolean(drn["Enviando"].ToString())
				});
			}
			return Lista;
		}
    }
}
