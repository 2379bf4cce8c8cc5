/*
 * Licence check outcomes: OK is 0, three errors follow as 1 to 3, and NotAssigned is 255.
 */
namespace Argon.Enumerations
{
    public enum LicenceErrorEnum : int
    {
        OK = 0,
        No_Licence_Directory,
        No_Licence_File,
        Licence_File_Invalid,
        NotAssigned = 0xFF,
    }
}
