/*
 * Declares nObject, an internal class with only an empty constructor.
 */
namespace dalbeLix.Helpers
{	
	class nObject
	{
		public nObject ()
		{
		}
	}
}
