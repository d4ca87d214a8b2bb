using ClosedXML.Excel;
using GeneradorLayoutDramelin.Datos;
using GeneradorLayoutDramelin.Entidades.Interfaces;
using GeneradorLayoutDramelin.LogicaNegocios;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace GeneradorLayoutDramelin
{
    /// <summary>
    /// Start of the generator:
    /// GeneradorLayoutDramelin.exe &lt;company folder&gt; &lt;abierto&gt; &lt;pagado&gt; &lt;cancelado&gt; &lt;facturado&gt;
    /// (the four sales flags as true/false). It reads the company's tables through the Visual FoxPro
    /// OLE DB provider, opens AsociarImpuestos so the taxes are associated, and writes every layout
    /// as one sheet of LayoutDramelin.xlsx in the data folder beside the program.
    /// </summary>
    public static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 5)
            {
                Console.Error.WriteLine("Uso: GeneradorLayoutDramelin <carpeta de la empresa> <abierto> <pagado> <cancelado> <facturado>");
                return 1;
            }
            OleDb.inicializaConexiones("Provider=VFPOLEDB.1;Data Source=" + args[0]);
            bool abierto = bool.Parse(args[1]), pagado = bool.Parse(args[2]), cancelado = bool.Parse(args[3]), facturado = bool.Parse(args[4]);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new AsociarImpuestos().ShowDialog();

            string archivo = Path.Combine(Utilerias.ObtenerDirectorioDatos(), "LayoutDramelin.xlsx");
            using (XLWorkbook libro = new XLWorkbook())
            {
                EscribirHoja(libro, "LayoutAlmacenes", LNAlmacenes.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutUnidadesMedida", LNUnidadesMedida.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutConversionesUnidades", LNConversionesUnidadesMedida.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutProductos", LNProductos.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutImpuestos", LNProductosImpuestos.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutCaracteristicas", LNCaracteristicas.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutProductosCaracteristicas", LNProductosCaracteristicas.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutProductosCapas", LNProductosCapas.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutClientes", LNClientes.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutImpuestosEmpresa", LNImpuestos.ObtenerParaExportacion());
                EscribirHoja(libro, "LayoutDocumentos", LNDocumentos.Ventas.ObtenerParaExportacion(abierto, pagado, cancelado, facturado));
                EscribirHoja(libro, "LayoutMovimientos", LNMovimientos.ObtenerParaExportacion(abierto, pagado, cancelado));
                EscribirHoja(libro, "LayoutMovimientosImpuestos", LNMovimientosImpuestos.ObtenerParaExportacion(abierto, pagado, cancelado));
                EscribirHoja(libro, "LayoutMovtosCaracteristicas", LNMovimientosCaracteristicas.ObtenerParaExportacion(abierto, pagado, cancelado));
                libro.SaveAs(archivo);
            }
            Console.WriteLine(archivo);
            return 0;
        }

        /// <summary>
        /// Adds one sheet: row 1 holds the [Description] texts of the row class (that of the first
        /// item), then one row per exportable item. A placeholder row (Exportable false) gives the
        /// headers and no data; an empty list gives an empty sheet. Flags are written as "SI"/"NO",
        /// as the web system's importer reads them.
        /// </summary>
        public static IXLWorksheet EscribirHoja(XLWorkbook libro, string nombre, List<IExportable> filas)
        {
            IXLWorksheet hoja = libro.Worksheets.Add(nombre);
            if (filas.Count == 0)
                return hoja;

            List<PropertyInfo> columnas = filas[0].GetType().GetProperties().Where(p => p.GetCustomAttribute<DescriptionAttribute>() != null).ToList();
            for (int c = 0; c < columnas.Count; c++)
                hoja.Cell(1, c + 1).SetValue(columnas[c].GetCustomAttribute<DescriptionAttribute>().Description);

            int renglon = 2;
            foreach (IExportable fila in filas.Where(f => f.Exportable))
            {
                for (int c = 0; c < columnas.Count; c++)
                {
                    object valor = columnas[c].GetValue(fila);
                    if (valor is bool b) hoja.Cell(renglon, c + 1).SetValue(b ? "SI" : "NO");
                    else hoja.Cell(renglon, c + 1).SetValue(valor);
                }
                renglon++;
            }
            return hoja;
        }
    }
}
