/*
 * Supplies tax names in two forms. The first is the three tax names and two retention names read
 * from MGW10000. The second is a fixed in-memory list of SAT tax keys, each with retention and
 * transfer flags.
 */
using GeneradorLayoutDramelin.Datos;
using System;
using System.Data;
using System.Data.OleDb;

namespace GeneradorLayoutDramelin.Datos
{
    public static class Impuestos
    {
        public static DataTable ObtenerImpuestosExternos()
        {
            DataTable dt = OleDb.ObtenerDTDesdeQuery(@"SELECT CNOMBREI01 AS NombreImpuesto1, CNOMBREI02 AS NombreImpuesto2, CNOMBREI03 AS NombreImpuesto3, CNOMBRER01 AS NombreRetencion1, CNOMBRER02 AS NombreRetencion2 FROM MGW10000");
            return dt;
        }

        public static DataTable ObtenerImpuestosSAT(bool ParaCombo)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn { ColumnName = "c_Impuesto", DataType = Type.GetType("System.String") });
            dt.Columns.Add(new DataColumn { ColumnName = "Descripcion", DataType = Type.GetType("System.String") });
            dt.Columns.Add(new DataColumn { ColumnName = "Retencion", DataType = Type.GetType("System.Boolean") });
            dt.Columns.Add(new DataColumn { ColumnName = "Traslado", DataType = Type.GetType("System.Boolean") });
            // With ParaCombo set, the placeholder row with key "0" is added first, so it heads the
            // list with both flags false.
            if (ParaCombo)
                dt.Rows.Add("0", "Seleccione...", false, false);
            // Values follow the column order: key, description, Retencion, Traslado.
            dt.Rows.Add("001", "ISR", true, false);
            dt.Rows.Add("002", "IVA", true, true);
            dt.Rows.Add("003", "IEPS", true, true);
            return dt;
        }
    }
}
