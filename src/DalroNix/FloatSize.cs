/*
 * Two floating-point widths; Double is 0 and so the default value.
 */
namespace DalroNix
{
    public enum FloatSize
    {
        Double, Single
    }
}
