using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceStrings
{
	private static ResourceManager resourceManager;

	private static CultureInfo resourceCulture;

	internal ResourceStrings()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (ResourceStrings.resourceManager == null)
		{
			ResourceStrings.resourceManager = new ResourceManager(StringTable2.GetString(1131800991), typeof(ResourceStrings).Assembly);
		}
		return ResourceStrings.resourceManager;
	}

	internal static CultureInfo GetCulture()
	{
		return ResourceStrings.resourceCulture;
	}

	internal static void SetCulture(CultureInfo culture)
	{
		ResourceStrings.resourceCulture = culture;
	}

	private static Bitmap LoadBitmap(int key)
	{
		return (Bitmap)ResourceStrings.GetResourceManager().GetObject(StringTable2.GetString(key), ResourceStrings.resourceCulture);
	}

	internal static Bitmap GetBitmap01()
	{
		return ResourceStrings.LoadBitmap(1131800996);
	}

	internal static Bitmap GetBitmap02()
	{
		return ResourceStrings.LoadBitmap(1131801013);
	}

	internal static Bitmap GetBitmap03()
	{
		return ResourceStrings.LoadBitmap(1131801029);
	}

	internal static Bitmap GetBitmap04()
	{
		return ResourceStrings.LoadBitmap(1131801046);
	}

	internal static Bitmap GetBitmap05()
	{
		return ResourceStrings.LoadBitmap(1131801070);
	}

	internal static Bitmap GetBitmap06()
	{
		return ResourceStrings.LoadBitmap(1131800837);
	}

	internal static Bitmap GetBitmap07()
	{
		return ResourceStrings.LoadBitmap(1131800859);
	}

	internal static Bitmap GetBitmap08()
	{
		return ResourceStrings.LoadBitmap(1131800873);
	}

	internal static Bitmap GetBitmap09()
	{
		return ResourceStrings.LoadBitmap(1131800894);
	}

	internal static Bitmap GetBitmap10()
	{
		return ResourceStrings.LoadBitmap(1131800923);
	}

	internal static Bitmap GetBitmap11()
	{
		return ResourceStrings.LoadBitmap(1131800939);
	}

	internal static Bitmap GetBitmap12()
	{
		return ResourceStrings.LoadBitmap(1131800949);
	}

	internal static Bitmap GetBitmap13()
	{
		return ResourceStrings.LoadBitmap(1131800711);
	}

	internal static Bitmap GetBitmap14()
	{
		return ResourceStrings.LoadBitmap(1131800721);
	}

	internal static Bitmap GetBitmap15()
	{
		return ResourceStrings.LoadBitmap(1131800739);
	}

	internal static Bitmap GetBitmap16()
	{
		return ResourceStrings.LoadBitmap(1131800744);
	}

	internal static Bitmap GetBitmap17()
	{
		return ResourceStrings.LoadBitmap(1131800760);
	}

	internal static Bitmap GetBitmap18()
	{
		return ResourceStrings.LoadBitmap(1131800776);
	}

	internal static Bitmap GetBitmap19()
	{
		return ResourceStrings.LoadBitmap(1131800792);
	}

	internal static Bitmap GetBitmap20()
	{
		return ResourceStrings.LoadBitmap(1131800813);
	}

	internal static Bitmap GetBitmap21()
	{
		return ResourceStrings.LoadBitmap(1131800576);
	}

	internal static Bitmap GetBitmap22()
	{
		return ResourceStrings.LoadBitmap(1131800595);
	}

	internal static Bitmap GetBitmap23()
	{
		return ResourceStrings.LoadBitmap(1131800610);
	}

	internal static Bitmap GetBitmap24()
	{
		return ResourceStrings.LoadBitmap(1131800625);
	}

	internal static Bitmap GetBitmap25()
	{
		return ResourceStrings.LoadBitmap(1131800644);
	}

	internal static Bitmap GetBitmap26()
	{
		return ResourceStrings.LoadBitmap(1131800661);
	}
}
