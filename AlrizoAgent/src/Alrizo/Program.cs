using System;
using System.IO;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Alrizo {
    static class Program {
        #region Methods

        /// <summary>
        /// Opens the window; when the program is hosted by mono-service, the service runs instead.
        /// </summary>
        [STAThread]
        static void Main() {
            log4net.Config.XmlConfigurator.Configure();

            if (Path.GetFileName(Environment.GetCommandLineArgs()[0]) == "mono-service.exe") {
                ServiceBase.Run(new AlrizoAgentService());
            }
            else {
                Application.Run(new AlrizoAgent());
            }
        }

        #endregion
    }
}
