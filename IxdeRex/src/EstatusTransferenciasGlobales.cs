/*
 * Reads every row of EstatusTransferenciasGlobales for a licence. On failure it logs through
 * Sql.RegistrarError and returns an empty DataTable, so callers cannot tell an error from having
 * no rows.
 */
namespace IxdeRex;

using System;
using System.Data;

public static class EstatusTransferenciasGlobales
{
    public static DataTable ObtenerEstatusTransferenciasGlobales(int idLicencia, int idUsuario)
    {
        var dt = new DataTable();
        try
        {
            dt = Sql.ObtenerDTDesdeQuery(idLicencia, "SELECT * FROM EstatusTransferenciasGlobales");
        }
        catch (Exception ex)
        {
            Sql.RegistrarError(idLicencia, idUsuario, ex.Message, ex.ToString(), "EstatusTransferenciasGlobales.cs");
        }

        return dt;
    }
}
