using IxdeRex.Entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

// ReSharper disable once CheckNamespace
namespace IxdeRex.LogicaNegocios
{
    /// <summary>
    /// Reads serialized product layers ("capas") and builds runs of serial numbers. Every method
    /// returns an empty list instead of throwing. Null Token or Sesion gives an empty list without
    /// logging, and any other error is logged and also gives an empty list.
    /// </summary>
    public static class LNProductosCapas
    {
        public static List<EProductoCapa> ObtenerCapasProducto(EToken Token, ESesion Sesion, int idProducto)
        {
            var lstEntidades = new List<EProductoCapa>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // Queries with the license and requesting user from the token, not with a
                // salesperson.
                var dtDatos = ProductosCapas.ObtenerProductosCapasPorIdProducto(Token.IdLicencia, Token.IdUsuario, idProducto);
                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                        lstEntidades.Add(new EProductoCapa(dr));
                }
            }
            catch (ArgumentNullException) { lstEntidades.Clear(); }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductosCapas.ObtenerCaracteristicasProducto");
            }

            return lstEntidades;
        }

        /// <summary>
        ///     METODO PARA EL USO DE APPVR
        ///     Obtiene una lista de productos capas de emision configurados activos para vender que pueda usar un vendedor específico
        /// </summary>
        /// <param name="Token">Identificador del token de la licencia</param>
        /// <param name="Sesion">Identificador de la sesion del usuario</param>
        /// <param name="idUsuarioVendedor">idUsuario del vendedor a consultar la configuracion que tiene en productosYServiciosEmisionVendedores para filtrar los productos capas de emision</param>
        /// <returns></returns>
        public static List<EProductoCapa> ObtenerCapasProductoPorVendedor(EToken Token, ESesion Sesion, int idUsuarioVendedor)
        {
            var lstEntidades = new List<EProductoCapa>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                int idVendedor, idEmpresa;

                var dtVendedor = Vendedores.ObtenerVendedorPorIdUsuario(Token.IdLicencia, Token.IdUsuario, idUsuarioVendedor);

                // If the user is not a salesperson, idVendedor and idEmpresa stay 0 and the query
                // still runs with those zeros. Only the first salesperson row is used.
                idVendedor = dtVendedor.Rows.Count > 0 ? Convert.ToInt32(dtVendedor.Rows[0]["IdVendedor"]) : 0;
                idEmpresa = dtVendedor.Rows.Count > 0 ? Convert.ToInt32(dtVendedor.Rows[0]["IdEmpresa"]) : 0;

                var dtDatos = ProductosCapas.ObtenerProductosCapasPorVendedor(Token.IdLicencia, Token.IdUsuario, idVendedor, (int)EstatusProducto.Activo/*Solo productos activos*/, idEmpresa);
                if (dtDatos != null && dtDatos.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtDatos.Rows)
                        lstEntidades.Add(new EProductoCapa(dr));
                }
            }
            catch (ArgumentNullException) { lstEntidades.Clear(); }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductosCapas.ObtenerCapasProductoPorVendedor");
            }

            return lstEntidades;
        }

        /// <summary>
        ///     METODO PARA EL USO DE APPVR
        ///     Obtiene una lista de productos capas de emision configurados activos para vender que pueda usar un vendedor especifico
        ///     Retorna el producto capaEmision con la existencia que tiene el vendedor en ese producto capa emision
        /// </summary>
        /// <param name="Token">Identificador del token de la licencia</param>
        /// <param name="Sesion">Identificador de la sesion del usuario</param>
        /// <param name="idUsuarioVendedor">idUsuario del vendedor a consultar la configuracion que tiene en productosYServiciosEmisionVendedores para filtrar los productos capas de emision</param>
        /// <returns></returns>
        public static List<EProductoCapaE> ObtenerCapasProductoEPorVendedor(EToken Token, ESesion Sesion, int idUsuarioVendedor)
        {
            var lstEntidades = new List<EProductoCapaE>();
            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                int idVendedor, idEmpresa;

                // One user can be a salesperson in several companies, so layers are fetched per
                // company row. The same layer can therefore appear once per company.
                var dtVendedor = Vendedores.ObtenerVendedoresAppVRPorUsuario(Token.IdLicencia, Token.IdUsuario, idUsuarioVendedor);

                if (dtVendedor.Rows.Count > 0)
                {
                    foreach (DataRow row in dtVendedor.Rows)
                    {
                        idVendedor = Convert.ToInt32(row["IdVendedor"]);
                        idEmpresa = Convert.ToInt32(row["IdEmpresa"]);

                        var dtDatos = ProductosCapas.ObtenerProductosCapasPorVendedor(Token.IdLicencia, Token.IdUsuario, idVendedor, (int)EstatusProducto.Activo/*Solo productos activos*/, idEmpresa);

                        if (dtDatos != null && dtDatos.Rows.Count > 0)
                        {
                            // Stock is loaded once per salesperson. Each layer then keeps only the
                            // stock entries with its own IdProductoCapa, which can be an empty
                            // list.
                            var lstExistencias = LNExistenciaProducto.ObtenerExistenciasCapas(Token, Sesion, idVendedor);

                            foreach (DataRow dr in dtDatos.Rows)
                            {
                                var productoCapa = new EProductoCapaE(dr);
                                productoCapa.Existencia = lstExistencias.Where(E => E.IdProductoCapa == productoCapa.IdProductoCapa).ToList();
                                lstEntidades.Add(productoCapa);
                            }
                        }
                    }
                }
            }
            catch (ArgumentNullException) { lstEntidades.Clear(); }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductos.ObtenerProductosPorVendedor");
            }

            return lstEntidades;
        }

        public static List<EProductoCapaE> ObtenerCapasProductos(EToken Token, ESesion Sesion)
        {
            var lstEntidades = new List<EProductoCapaE>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // The task is started and waited on at once, so the call still blocks the caller.
                // Failures inside the task surface from Wait and are caught below.
                Task t = new Task(() =>
                {
                    var dtDatos = ProductosCapas.ObtenerProductosCapas(Token.IdLicencia, Token.IdUsuario, (int)EstatusProducto.Activo/*Solo productos activos*/);
                    if (dtDatos != null && dtDatos.Rows.Count > 0)
                        lstEntidades = dtDatos.AsEnumerable().Select(dr => new EProductoCapaE(dr)).ToList();
                });

                t.Start();
                t.Wait();
            }
            catch (ArgumentNullException) { lstEntidades.Clear(); }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductos.ObtenerProductosPorVendedor");
            }

            return lstEntidades;
        }

        public static List<EProductoCapaE> ObtenerCapasProductos(EToken Token, ESesion Sesion, int idEstatusProducto, int idEmpresa)
        {
            var lstEntidades = new List<EProductoCapaE>();

            try
            {
                if (Token == null || Sesion == null)
                    throw new ArgumentNullException(Token == null ? "Token" : "Sesion");

                // Same blocking pattern as the overload above, but filtered by the given status
                // and company.
                Task t = new Task(() =>
                {
                    var dtDatos = ProductosCapas.ObtenerProductosCapas(Token.IdLicencia, Token.IdUsuario, idEstatusProducto, idEmpresa);
                    if (dtDatos != null && dtDatos.Rows.Count > 0)
                        lstEntidades = dtDatos.AsEnumerable().Select(dr => new EProductoCapaE(dr)).ToList();
                });

                t.Start();
                t.Wait();
            }
            catch (ArgumentNullException) { lstEntidades.Clear(); }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductos.ObtenerCapasProductos");
            }

            return lstEntidades;
        }

        /// <summary>
        /// Builds Cantidad copies of CapaBase. The first copy gets ValorInicial unchanged, and each
        /// next copy increments the '#' positions of Mascara within the previous serial. With
        /// Cantidad of 1 or less, only the first copy is returned.
        /// </summary>
        public static List<CapaCaptura> GenerarSeries(EToken Token, ESesion Sesion, CapaCaptura CapaBase, string Mascara, string ValorInicial, int Cantidad)
        {
            List<CapaCaptura> lstEntidades = new List<CapaCaptura>();

            try
            {
                if (Token == null || Sesion == null || CapaBase == null)
                    throw new ArgumentNullException(Token == null ? "Token" : Sesion == null ? "Sesion" : "CapaBase");

                if (Mascara == null || ValorInicial == null)
                    throw new ArgumentNullException(Mascara == null ? "Mascara" : "ValorInicial");

                CapaCaptura nuevaCapa = CapaBase.Clonar();
                nuevaCapa.NumeroSerie = ValorInicial;
                lstEntidades.Add(nuevaCapa);

                while (lstEntidades.Count < Cantidad)
                {
                    // Groups consecutive '#' positions into runs of at most three, for example
                    // "2,3,4|". With mask "#####" the groups are "0,1,2" and "3,4".
                    string posiciones = "";
                    for (int i = 0; i < Mascara.Length; i++)
                    {
                        if (Mascara[i] == '#')
                        {
                            string[] ArPosiciones = posiciones.Split(',', '|');
                            // Positions already placed in an earlier group are skipped, so a run
                            // of '#' never starts a second, overlapping group.
                            if (!ArPosiciones.Contains<string>(i.ToString()))
                            {
                                posiciones += i;
                                if ((i + 1) < Mascara.Length)
                                    if (Mascara[(i + 1)] == '#')
                                        posiciones += "," + (i + 1);

                                if ((i + 2) < Mascara.Length)
                                    if (Mascara[(i + 2)] == '#')
                                        posiciones += "," + (i + 2);

                                posiciones += "|";
                            }
                        }
                    }

                    // Groups are incremented from the right, so together they count as one number:
                    // a group that overflows turns to zeros and carries one into the group on its
                    // left, and the groups further left stay as they are.
                    string[] cadenas = posiciones.TrimEnd('|').Split('|');

                    foreach (string cadena in Enumerable.Reverse(cadenas))
                    {
                        var ar = cadena.TrimEnd(',').Split(',');
                        var cad = "";

                        foreach (var a in ar)
                        {
                            // Example: mask "AB###" and serial "AB007". The digits "007" are
                            // collected and the serial becomes "ABXXX". Then 8 is formatted as
                            // "008" and put in place of the group's X's, giving "AB008".
                            cad += ValorInicial[Convert.ToInt32(a)];
                            var sb = new System.Text.StringBuilder(ValorInicial);
                            sb[Convert.ToInt32(a)] = 'X';
                            ValorInicial = sb.ToString();
                        }

                        // Non-numeric characters at '#' positions make this conversion throw,
                        // which ends the run with an empty list.
                        double valorNum = Convert.ToDouble(cad) + 1;

                        // The zero padding keeps the group's width. On overflow of the leftmost
                        // group the width grows: "99" with format "00" gives "100", and the serial
                        // becomes one character longer.
                        var ceros = "";
                        for (var j = 0; j < cad.Length; j++)
                            ceros += "0";
                        string valorTxt = valorNum.ToString(ceros);
                        bool acarreo = valorTxt.Length > cad.Length && cadena != cadenas[0];
                        if (acarreo)
                            valorTxt = valorTxt.Substring(1);

                        var sbGrupo = new System.Text.StringBuilder(ValorInicial);
                        for (int k = ar.Length - 1; k >= 0; k--)
                            sbGrupo.Remove(Convert.ToInt32(ar[k]), 1);
                        sbGrupo.Insert(Convert.ToInt32(ar[0]), valorTxt);
                        ValorInicial = sbGrupo.ToString();
                        if (!acarreo)
                            break;
                    }

                    CapaCaptura nc = CapaBase.Clonar();
                    // ValorInicial now holds the new serial, so the next iteration increments from
                    // it.
                    nc.NumeroSerie = ValorInicial;
                    lstEntidades.Add(nc);
                }
            }
            catch (ArgumentNullException) { lstEntidades.Clear(); }
            catch (Exception ex)
            {
                lstEntidades.Clear();
                LNBitacoras.RegistrarError(Token, Sesion, ex, "LNProductosCapas.GenerarSeries");
            }

            return lstEntidades;
        }
    }
}
