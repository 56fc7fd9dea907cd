/*
 * Declares an empty model class with no fields or methods.
 */
namespace CPU_DRAM_OC.Model
{
    public class ProfileInfo
    {
    }
}
