/*
 * Reads unit-of-measure abbreviations, SAT keys and names, skipping ids of zero or below.
 */
using GeneradorLayoutDramelin.Datos;
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class UnidadesMedida
    {
        public static DataTable ObtenerUnidadesMedida()
        {
            // The aliases ClaveUnidad, ClaveSat and Descripcion are the column names callers read.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT UnidadesMedida.CABREVIA01 AS ClaveUnidad, UnidadesMedida.cCLAVEINT AS ClaveSat, UnidadesMedida.CNOMBREU01 AS Descripcion 
                                                     FROM MGW10026 AS UnidadesMedida
                                                     WHERE UnidadesMedida.CIDUNIDAD > 0");
            return dt;
        }
    }
}
