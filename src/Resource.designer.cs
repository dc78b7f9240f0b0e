#pragma warning disable 1591

namespace TelbeRel {
	
	
	/// <summary>
	/// Wrapper class for the R class that resides in the assembly.
	/// The purpose of the wrapper is to centralize the R class and make it available to .NET languages.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "12.2.0.155")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
#pragma warning restore 1591
