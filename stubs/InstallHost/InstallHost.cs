// Stand-in for the installer host (Windows Installer running a setup's custom actions): Mono's
// installutil runs an assembly's installers but hands them no context, so their parameters never
// arrive. This host loads the assembly, gives each [RunInstaller(true)] installer a context with
// the /NAME=value parameters, and raises its install (or, with /u, uninstall) events, as the
// host does once the product's files are in place.
// Use: InstallHost [/u] /NAME=value ... assembly
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

namespace InstallHost
{
    static class Program
    {
        static int Main(string[] args)
        {
            bool uninstall = args.Contains("/u");
            Assembly assembly = Assembly.LoadFrom(args.Last());
            foreach (Type type in assembly.GetTypes().Where(t => typeof(Installer).IsAssignableFrom(t)))
            {
                RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
                if (run == null || !run.RunInstaller)
                    continue;
                Installer installer = (Installer)Activator.CreateInstance(type);
                installer.Context = new InstallContext();
                foreach (string arg in args.Take(args.Length - 1).Where(a => a.Contains("=")))
                {
                    string[] kv = arg.TrimStart('/', '-').Split(new[] { '=' }, 2);
                    installer.Context.Parameters[kv[0]] = kv[1];
                }
                string[] steps = uninstall ? new[] { "OnBeforeUninstall", "OnAfterUninstall" } : new[] { "OnBeforeInstall", "OnAfterInstall" };
                foreach (string step in steps)
                    typeof(Installer).GetMethod(step, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(installer, new object[] { new Hashtable() });
                Console.WriteLine((uninstall ? "Uninstalled " : "Installed ") + type.FullName);
            }
            return 0;
        }
    }
}
