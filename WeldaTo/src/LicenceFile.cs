// Stands in for the maker's licence-file validation. No licence key exists in this build, so no
// licence file can be verified and every file is reported invalid.
namespace WeldaTo.Licensing
{
    public static class LicenceFile
    {
        public static bool IsValid(string licenceFilePath, string productName)
        {
            return false;
        }
    }
}
