// Stand-in for Outlook itself, which cannot be had here. "OutlookHost.exe /register X.dll" and
// "/unregister X.dll" do regasm's part for an add-in assembly; "OutlookHost.exe" alone starts
// Outlook: it loads the registered add-ins and shows an explorer window.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace OutlookHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length == 2 && (args[0] == "/register" || args[0] == "/unregister"))
            {
                Register(Assembly.LoadFrom(args[1]), args[0] == "/register");
                return 0;
            }
            // An add-in's failure is reported, as Outlook does, rather than ending Outlook.
            Application.ThreadException += (sender, e) => MessageBox.Show(e.Exception.Message, "Add-in error");
            OutlookApplication outlook = new OutlookApplication();
            outlook.Start();
            Application.Run(outlook.Explorer);
            return 0;
        }

        /// <summary>
        /// Calls the ComRegisterFunction (or ComUnregisterFunction) methods of each public type
        /// with that type, as regasm does.
        /// </summary>
        public static void Register(Assembly assembly, bool register)
        {
            Type attribute = register ? typeof(ComRegisterFunctionAttribute) : typeof(ComUnregisterFunctionAttribute);
            foreach (Type type in assembly.GetExportedTypes())
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    if (method.IsDefined(attribute, false))
                        method.Invoke(null, new object[] { type });
        }
    }
}
