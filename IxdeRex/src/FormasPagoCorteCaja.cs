/*
 * Records payments against a cash register close and reads them back, either as raw rows with the
 * seller's name or as totals per payment method. Payments go in through the
 * AgregarFormaPagoCorteCaja stored procedure, and reads come from the vwFormasPagoCorteCaja view.
 * The two totals queries split the same rows by the length of ClaveSATFormaPago: two characters or
 * fewer, versus more. Together they cover every row whose key is not NULL. Errors are logged
 * through Sql.RegistrarError with this file's name, and the method then returns false or an empty
 * table.
 */
using System;
using System.Data;
using IxdeRex.Entidades;
using static IxdeRex.Sql;

namespace IxdeRex
{
    public static class FormasPagoCorteCaja
    {
        public static bool AgregarFormaPagoCorteCaja(int idLicencia, int idUsuario, int IdFormaPago, int IdCorteCaja, decimal Importe, decimal Cambio, decimal ValorTipoCambio, int IdVendedor)
        {
            try
            {
                // Parameters are bound by name, so their order here need not match the signature.
                // idUsuario is sent as @IdUsuario as well as being used for logging.
                EjecutarSP(idLicencia, "AgregarFormaPagoCorteCaja",
                    new Parametro { NombreParametro = "@IdFormaPago", TipoSql = SqlDbType.Int, Valor = IdFormaPago },
                    new Parametro { NombreParametro = "@IdCorteCaja", TipoSql = SqlDbType.Int, Valor = IdCorteCaja },
                    new Parametro { NombreParametro = "@Importe", TipoSql = SqlDbType.Decimal, Valor = Importe },
                    new Parametro { NombreParametro = "@ValorTipoCambio", TipoSql = SqlDbType.Decimal, Valor = ValorTipoCambio },
                    new Parametro { NombreParametro = "@IdUsuario", TipoSql = SqlDbType.Int, Valor = idUsuario },
                    new Parametro { NombreParametro = "@Cambio", TipoSql = SqlDbType.Decimal, Valor = Cambio },
                    new Parametro { NombreParametro = "@IdVendedor", TipoSql = SqlDbType.Int, Valor = IdVendedor }
                );
            }
            catch(Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPagoCorteCaja.cs");
                return false;
            }
            return true;
        }

        public static DataTable ObtenerFormasPagoCorteCajaPorIdCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dtFormasPagoCorteCaja = new DataTable();

            try
            {
                // The LEFT JOIN keeps payments whose IdVendedor has no match in vwVendedores; for
                // those rows NombreUsuario is NULL.
                dtFormasPagoCorteCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT FPC.*, V.NombreUsuario FROM vwFormasPagoCorteCaja FPC
                                                            LEFT JOIN vwVendedores V ON FPC.IdVendedor = V.IdVendedor
                                                            WHERE FPC.IdCorteCaja = @IdCorteCaja",
                                                            new Parametro { NombreParametro = "@IdCorteCaja", TipoSql = SqlDbType.Int, Valor = IdCorteCaja }
                                                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPagoCorteCaja.cs");
            }
            return dtFormasPagoCorteCaja;
        }

        public static DataTable ObtenerFormasPagoCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dtFormasPagoCorteCaja = new DataTable();

            try
            {
                // Rows are summed per description, key and exchange rate. Two payments of 100 and
                // 50 with the same key and rate give one row with Importe 150, while the same key
                // at two different rates gives two rows. LEN ignores trailing spaces, so a
                // two-letter key padded with spaces still counts as short.
                dtFormasPagoCorteCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT FormaPago, ClaveSATFormaPago, ValorTipoCambio, SUM(Importe) Importe, SUM(Cambio) Cambio FROM vwFormasPagoCorteCaja FPC
                                                            WHERE IdCorteCaja = @IdCorteCaja AND LEN(ClaveSATFormaPago) <= 2
                                                            GROUP BY FormaPago, ClaveSATFormaPago, ValorTipoCambio",
                                                            new Parametro { NombreParametro = "@IdCorteCaja", TipoSql = SqlDbType.Int, Valor = IdCorteCaja }
                                                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPagoCorteCaja.cs");
            }
            return dtFormasPagoCorteCaja;
        }

        public static DataTable ObtenerMonedaExtranjeraCorteCaja(int idLicencia, int idUsuario, int IdCorteCaja)
        {
            DataTable dtFormasPagoCorteCaja = new DataTable();

            try
            {
                // Mirrors the query in ObtenerFormasPagoCorteCaja with LEN > 2, so no row appears
                // in both results; a NULL key makes LEN NULL, and that row appears in neither.
                dtFormasPagoCorteCaja = Sql.ObtenerDTDesdeQuery(idLicencia, @"SELECT FormaPago, ClaveSATFormaPago, ValorTipoCambio, SUM(Importe) Importe, SUM(Cambio) Cambio FROM vwFormasPagoCorteCaja FPC
                                                            WHERE IdCorteCaja = @IdCorteCaja AND LEN(ClaveSATFormaPago) > 2
                                                            GROUP BY FormaPago, ClaveSATFormaPago, ValorTipoCambio",
                                                            new Parametro { NombreParametro = "@IdCorteCaja", TipoSql = SqlDbType.Int, Valor = IdCorteCaja }
                                                            );
            }
            catch (Exception ex)
            {
                Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "FormasPagoCorteCaja.cs");
            }
            return dtFormasPagoCorteCaja;
        }

    }
}
