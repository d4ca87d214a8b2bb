/*
 * Loads every unit-conversion row with its factor and the abbreviations of the two units it
 * relates, using the shared OleDb query helper.
 */
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class ConversionesUnidadesMedida
    {
        public static DataTable ObtenerConversionesUnidadesMedida()
        {
            // Left joins keep a conversion even when a unit id has no match, leaving that
            // abbreviation null.
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT ConversionesUnidadesMedida.CFACTORC01 AS FactorConversion, UnidadMedida1.CABREVIA01 AS UnidadMedida1, UnidadMedida2.CABREVIA01 AS UnidadMedida2
                                                     FROM MGW10027 AS ConversionesUnidadesMedida
                                                     LEFT JOIN MGW10026 AS UnidadMedida1 ON ConversionesUnidadesMedida.CIDUNIDAD1 = UnidadMedida1.CIDUNIDAD
                                                     LEFT JOIN MGW10026 AS UnidadMedida2 ON ConversionesUnidadesMedida.CIDUNIDAD2 = UnidadMedida2.CIDUNIDAD");
            return dt;
        }
    }
}
