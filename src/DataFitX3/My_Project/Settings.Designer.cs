namespace DataFitX3.My
{
    [global::Microsoft.VisualBasic.HideModuleName]
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule]
    internal static class MySettingsProperty
    {
        [global::System.ComponentModel.Design.HelpKeyword("My.Settings")]
        internal static global::DataFitX3.My.MySettings Settings
        {
            get
            {
                return global::DataFitX3.My.MySettings.Default;
            }
        }
    }
}
