#pragma warning disable 1591

namespace ZENRITRA.DRAVEVIO.SMS.Libraries.Data.Lookup.My
{
    /// <summary>
    /// Basic instrumentation for the Microsoft Visual Basic application.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("MyTemplate", "11.0.0.0")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
    internal class MyApplication : Microsoft.VisualBasic.ApplicationServices.ApplicationBase
    {
    }
}
#pragma warning restore 1591
