// Stand-in for the Windows Firewall policy and rule objects (ProgIDs HNetCfg.FwPolicy2 and
// HNetCfg.FWRule) on Linux/Mono. The rules are kept in a text file, one rule a line, so that a rule
// added once stays there for later runs, as in the real firewall; nothing is filtered.
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace NetFwTypeLib
{
    /// <summary>
    /// The firewall policy (HNetCfg.FwPolicy2). Rules reads the rule file anew each time.
    /// </summary>
    public class FwPolicy2 : INetFwPolicy2
    {
        public INetFwRules Rules => new FwRules();
    }

    /// <summary>
    /// A firewall rule (HNetCfg.FWRule): plain data until it is added to the policy's rules.
    /// </summary>
    public class FwRule : INetFwRule2
    {
        public NET_FW_ACTION_ Action { get; set; }
        public NET_FW_RULE_DIRECTION_ Direction { get; set; }
        public bool Enabled { get; set; }
        public string InterfaceTypes { get; set; }
        public string Name { get; set; }
        public int Protocol { get; set; }
        public string ApplicationName { get; set; }
    }

    /// <summary>
    /// The rules of the policy, in the file reglas-firewall.txt of the stand-ins' folder under the
    /// temporary directory (TMPDIR), tab-separated.
    /// </summary>
    internal class FwRules : INetFwRules
    {
        // TMPDIR is read at each use, as by the service stand-ins: Path.GetTempPath keeps the first value it saw.
        private static string Archivo => Path.Combine(
            string.IsNullOrEmpty(Environment.GetEnvironmentVariable("TMPDIR")) ? "/tmp" : Environment.GetEnvironmentVariable("TMPDIR"),
            "windows-stand-ins", "reglas-firewall.txt");

        public void Add(INetFwRule rule)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Archivo));
            string linea = string.Join("\t", rule.Name, rule.ApplicationName, (int)rule.Action,
                (int)rule.Direction, rule.Protocol, rule.Enabled, rule.InterfaceTypes);
            File.AppendAllText(Archivo, linea + "\n");
        }

        public IEnumerator GetEnumerator()
        {
            if (!File.Exists(Archivo))
                return Enumerable.Empty<FwRule>().GetEnumerator();

            return File.ReadAllLines(Archivo)
                .Where(linea => linea.Length > 0)
                .Select(linea => linea.Split('\t'))
                .Select(campos => new FwRule
                {
                    Name = campos[0],
                    ApplicationName = campos[1],
                    Action = (NET_FW_ACTION_)int.Parse(campos[2]),
                    Direction = (NET_FW_RULE_DIRECTION_)int.Parse(campos[3]),
                    Protocol = int.Parse(campos[4]),
                    Enabled = bool.Parse(campos[5]),
                    InterfaceTypes = campos[6]
                })
                .ToList()
                .GetEnumerator();
        }
    }
}
