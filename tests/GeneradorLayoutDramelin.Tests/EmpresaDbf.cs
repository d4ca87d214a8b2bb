using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GeneradorLayoutDramelin.Datos;

namespace GeneradorLayoutDramelin.Tests
{
    /// <summary>
    /// A company folder of small FoxPro tables (.dbf) in the temporary directory, set as the
    /// connection of the part's Datos classes, as Program sets it; deleted on Dispose.
    /// </summary>
    public class EmpresaDbf : IDisposable
    {
        public string Carpeta { get; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public EmpresaDbf()
        {
            OleDb.inicializaConexiones("Provider=VFPOLEDB.1;Data Source=" + Carpeta);
        }

        /// <summary>
        /// Writes Carpeta/tabla.dbf with one field a column (comma-separated names), typed from the
        /// first record's value: string C (as wide as the longest value), else N(15,4). The columns a
        /// record gives no value for hold 0.
        /// </summary>
        public void Tabla(string tabla, string columnas, params object[][] registros)
        {
            string[] nombres = columnas.Split(',');
            object[][] filas = registros.Select(r => nombres.Select((n, i) => i < r.Length ? r[i] : 0).ToArray()).ToArray();
            var campos = nombres.Select((n, i) =>
            {
                object valor = filas[0][i];
                char tipo = valor is string ? 'C' : 'N';
                int ancho = tipo == 'C' ? filas.Max(f => ((string)f[i]).Length) : 15;
                return (Nombre: n, Tipo: tipo, Ancho: ancho);
            }).ToList();

            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Carpeta, tabla + ".dbf"))))
            {
                w.Write(new byte[] { 0x03, 124, 1, 1 });
                w.Write(filas.Length);
                w.Write((ushort)(33 + 32 * campos.Count));
                w.Write((ushort)(1 + campos.Sum(c => c.Ancho)));
                w.Write(new byte[20]);
                foreach (var campo in campos)
                {
                    byte[] descriptor = new byte[32];
                    Encoding.ASCII.GetBytes(campo.Nombre).CopyTo(descriptor, 0);
                    descriptor[11] = (byte)campo.Tipo;
                    descriptor[16] = (byte)campo.Ancho;
                    descriptor[17] = (byte)(campo.Tipo == 'N' ? 4 : 0);
                    w.Write(descriptor);
                }
                w.Write((byte)0x0D);
                foreach (object[] fila in filas)
                {
                    w.Write((byte)' ');
                    for (int i = 0; i < campos.Count; i++)
                    {
                        string texto = fila[i] is string s ? s.PadRight(campos[i].Ancho) : Convert.ToDecimal(fila[i]).ToString("F4", CultureInfo.InvariantCulture).PadLeft(15);
                        w.Write(Encoding.GetEncoding(1252).GetBytes(texto));
                    }
                }
                w.Write((byte)0x1A);
            }
        }

        public void Dispose()
        {
            Directory.Delete(Carpeta, true);
        }
    }
}
