/*
 * Registers AppDomain resolve handlers so that an assembly kept as a manifest resource of the
 * executing assembly can be loaded, and resource lookups are answered from it. The static
 * constructor hooks both handlers and then loads that assembly by its resource name, so AsmResolve
 * supplies its bytes during that load. Initialize is empty; calling it only runs the static
 * constructor.
 */
namespace A
{
    using System;
    using System.Reflection;
    using System.IO;

    internal class ResourceForwarder
    {
        static readonly Assembly forwardingAsm;

        static ResourceForwarder()
        {
            // Both handlers are attached before the Load below, because that load is resolved
            // through AsmResolve.
            AppDomain.CurrentDomain.ResourceResolve += ResourceResolveEventHandler;
            AppDomain.CurrentDomain.AssemblyResolve += AsmResolve;

            Assembly asm = Assembly.GetExecutingAssembly();
            var asmname = GetAsmName(asm);
            forwardingAsm = Assembly.Load(asmname);
        }

        internal static void Initialize()
        { }

        static Assembly AsmResolve(object sender, ResolveEventArgs e)
        {
            Assembly forwarderAssm = Assembly.GetExecutingAssembly();
            var rsrcname = GetAsmName(forwarderAssm);
            if (e.Name.StartsWith(rsrcname))
            {
                Stream s = forwarderAssm.GetManifestResourceStream(rsrcname);
                byte[] rawAssembly = ZE.O(97L, s);
                return System.Reflection.Assembly.Load(rawAssembly);
            }
            return null;
        }

        static String GetAsmName(Assembly asm)
        {
            string asmname = asm.FullName;
            int commaPosition = asmname.IndexOf(',');
            if (commaPosition >= 0) asmname = asmname.Substring(0, commaPosition);
            return asmname + '&';
        }

        static Assembly ResourceResolveEventHandler(object sender, ResolveEventArgs args)
        {
            Assembly result = forwardingAsm;

            if (result != null)
            {
                foreach (string name in result.GetManifestResourceNames())
                {
                    // A resource is matched only by exact, case-sensitive name; otherwise null is
                    // returned.
                    if (name == args.Name)
                    {
                        return result;
                    }
                }
                return null;
            }
            return result;
        }
    }
}
