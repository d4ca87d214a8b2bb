// Stand-in for System.ServiceProcess.ServiceController (the Windows service manager) on Linux/Mono,
// where GetServices and Status throw NotImplementedException. Declared in the configurator's
// namespace, so that FrmConfigurador's ServiceController resolves here when the stand-ins are
// referenced (not on Windows). The services are the lines "name<TAB>status" of servicios.txt in the
// stand-ins' folder under the temporary directory (TMPDIR), the file that the stand-in sc.exe beside
// this file creates and deletes them in; the status is a System.ServiceProcess.ServiceControllerStatus
// value.
using System;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace MelriVik.ServicePrint.Config
{
    public class ServiceController
    {
        // TMPDIR is read here as sc.exe reads it: Path.GetTempPath keeps the first value it saw.
        private static string Archivo => Path.Combine(
            string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TMPDIR")) ? "/tmp" : Environment.GetEnvironmentVariable("TMPDIR"),
            "windows-stand-ins", "servicios.txt");

        public string ServiceName { get; }

        /// <summary>
        /// The status when this controller was made; like the real one, it is not refreshed.
        /// </summary>
        public ServiceControllerStatus Status { get; }

        private ServiceController(string serviceName, ServiceControllerStatus status)
        {
            ServiceName = serviceName;
            Status = status;
        }

        public static ServiceController[] GetServices()
        {
            return LeerServicios()
                .Select(campos => new ServiceController(campos[0], (ServiceControllerStatus)int.Parse(campos[1])))
                .ToArray();
        }

        public void Start()
        {
            CambiarEstatus(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            CambiarEstatus(ServiceControllerStatus.Stopped);
        }

        private static string[][] LeerServicios()
        {
            if (!File.Exists(Archivo))
                return new string[0][];

            return File.ReadAllLines(Archivo)
                .Where(linea => linea.Length > 0)
                .Select(linea => linea.Split('\t'))
                .ToArray();
        }

        private void CambiarEstatus(ServiceControllerStatus estatus)
        {
            string[][] servicios = LeerServicios();
            string[] servicio = servicios.FirstOrDefault(campos => campos[0] == ServiceName);
            if (servicio == null)
                throw new InvalidOperationException($"Service {ServiceName} was not found on computer '.'.");

            servicio[1] = ((int)estatus).ToString();
            File.WriteAllLines(Archivo, servicios.Select(campos => string.Join("\t", campos)));
        }
    }
}
