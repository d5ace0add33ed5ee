/*
 * Gives the partial class nFile a public parameterless constructor whose body is empty.
 */
namespace dalbeLix.Common
{
    partial class nFile
    {
        public nFile()
        {

        }
    }
}
