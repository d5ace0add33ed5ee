/// <summary>
/// Static text shared by the whole assembly and writable from any code in it.
/// </summary>
internal sealed class AppStrings
{
	internal static string DisplayText = "";
}
