using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Служба АП ЭДО")]
[assembly: AssemblyProduct("sps_signer")]
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("sps_signer.Tests")]

// Build and Revision are filled in by the compiler: days since 2000-01-01 and seconds since
// midnight halved, as SpsApplicationContext.GetAppVersion reads them.
[assembly: AssemblyVersion("1.0.*")]
