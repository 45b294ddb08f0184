// Stand-in for the VSTO runtime's add-in base (Microsoft.Office.Tools, .Tools.Excel) and for the
// Office core types the add-in names (Microsoft.Office.Core). The host creates the add-in with an
// ApplicationFactory and a service provider that hands out the Excel application, then calls Start.
using System;
using System.Collections.Generic;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTrue = -1, msoFalse = 0, msoCTrue = 1, msoTriStateToggle = -3, msoTriStateMixed = -2 }
    public enum MsoAppLanguageID { msoLanguageIDInstall = 1, msoLanguageIDUI = 2, msoLanguageIDHelp = 3 }
    public interface LanguageSettings { int this[MsoAppLanguageID Id] { get; } }
}

namespace Microsoft.Office.Tools.Excel
{
    public interface ApplicationFactory { RibbonFactory GetRibbonFactory(); }

    public class ApplicationFactoryImpl : ApplicationFactory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactoryImpl();
        public RibbonFactory GetRibbonFactory() { return ribbonFactory; }
    }
}

namespace Microsoft.Office.Tools
{
    public interface IRibbonExtension { }

    public class AddInBase
    {
        private readonly IServiceProvider serviceProvider;

        protected AddInBase(Excel.ApplicationFactory factory, IServiceProvider serviceProvider, string primaryCookie, string identifier)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        /// <summary>The ribbons the add-in created; the host raises their Load.</summary>
        public RibbonBase[] Ribbons { get; private set; }

        protected virtual void Initialize() { }
        protected virtual void FinishInitialization() { }
        protected virtual void OnStartup() { Startup?.Invoke(this, EventArgs.Empty); }
        protected virtual void OnShutdown() { Shutdown?.Invoke(this, EventArgs.Empty); }
        protected virtual RibbonBase[] CreateRibbonObjects() { return new RibbonBase[0]; }
        protected virtual object RequestComAddInAutomationService() { return null; }

        protected T GetHostItem<T>(Type type, string cookie) { return (T)serviceProvider.GetService(type); }

        /// <summary>What Office does at load: initialise, create the ribbons, run start-up, load the ribbons.</summary>
        public void Start()
        {
            Initialize();
            Ribbons = CreateRibbonObjects();
            FinishInitialization();
            foreach (RibbonBase ribbon in Ribbons) ribbon.PerformLoad();
        }

        public void Stop() { OnShutdown(); }

        /// <summary>What Application.COMAddIns(name).Object gives a macro.</summary>
        public object ComAddInObject { get { return RequestComAddInAutomationService(); } }
    }
}
