// The VB compiler's generated My module for DataFitX3: the members the code calls (My.Computer, My.Application,
// My.Settings). The Windows-only VB classes behind them are replaced in stubs/VisualBasic.
namespace DataFitX3.My
{
    [global::Microsoft.VisualBasic.HideModuleName]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule]
    internal static class MyProject
    {
        private static MyComputer m_ComputerObjectProvider;
        private static MyApplication m_AppObjectProvider;

        internal static MyComputer Computer
        {
            get { return m_ComputerObjectProvider ??= new MyComputer(); }
        }

        internal static MyApplication Application
        {
            get { return m_AppObjectProvider ??= new MyApplication(); }
        }
    }

    internal class MyComputer : global::Microsoft.VisualBasic.Devices.Computer
    {
    }

    internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.ApplicationBase
    {
    }

    internal sealed class MySettings
    {
        private static readonly MySettings defaultInstance = new MySettings();

        public static MySettings Default
        {
            get { return defaultInstance; }
        }
    }
}
