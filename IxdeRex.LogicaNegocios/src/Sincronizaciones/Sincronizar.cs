/*
 * Declares the delegate signatures that synchronization routines are passed as; each takes an
 * EToken, an ESesion, the input rows or documents, and a Progreso to report into, and returns
 * void, so a routine's results are seen only through that Progreso.
 */
using IxdeRex.Entidades;
using IxdeRex.Entidades.Sincronizaciones.Interfaces;
using System.Collections.Generic;
using System.Data;
using IxdeRex.LogicaNegocios.Sincronizaciones;

namespace IxdeRex.LogicaNegocios.Sincronizaciones
{
	public delegate void Sincronizar(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso);
	public delegate void SincronizarAlmacenes(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso);
	public delegate void SincronizarConversiones(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso);
	/// <summary>
	/// Documents arrive as a list of IDocumentoComercial rather than a DataTable; the two trailing
	/// parameters are optional, defaulting to an empty string and zero.
	/// </summary>
	public delegate void SincronizarDocumentos(EToken Token, ESesion Sesion, List<IDocumentoComercial> lstDocumentos, Progreso ReportarProgreso, string RutaEmpresas = "", int AccessTokenIDids = 0);
	/// <summary>
	/// The three optional parameters default to false, zero and null, so a caller may invoke it
	/// with only the first four arguments.
	/// </summary>
	public delegate void SincronizarExcel(EToken Token, ESesion Sesion, DataTable dtProductos, Progreso ReportarProgreso, bool afectarExistencias = false, int idAlmacen = 0, EAjuste Ajuste = null);
	public delegate void SincronizarExcelAlmacenes(EToken Token, ESesion Sesion, DataTable dtAlmacen, Progreso ReportarProgreso);
	public delegate void SincronizarExcelCaracteristicas(EToken Token, ESesion Sesion, DataTable dtCaracteristicas, Progreso ReportarProgreso);
	public delegate void SincronizarExcelCliente(EToken Token, ESesion Sesion, DataTable dtClientes, Progreso ReportarProgreso);
	public delegate void SincronizarExcelConversiones(EToken Token, ESesion Sesion, DataTable dtConversiones, Progreso ReportarProgreso);
	public delegate void SincronizarExcelUnidadesMedida(EToken Token, ESesion Sesion, DataTable dtUnidadesMedida, Progreso ReportarProgreso);
	/// <summary>
	/// Besides the selected rows, product sync takes four lookups keyed by string, each holding a
	/// list of DataRow, plus an AsumirIVA flag that has no default and must always be supplied.
	/// </summary>
	public delegate void SincronizarProductos(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso, Dictionary<string, List<DataRow>> dicCaracticasProducto, Dictionary<string, List<DataRow>> dicCapas, Dictionary<string, List<DataRow>> dicCaracteristicasProductoPOS, Dictionary<string, List<DataRow>> dicCapasProductoPOS, bool AsumirIVA);
	public delegate void SincronizarProveedores(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso);
	public delegate void SincronizarUnidadesMedida(EToken Token, ESesion Sesion, DataTable RegistrosSeleccionados, Progreso ReportarProgreso);
}
