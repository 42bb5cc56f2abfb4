/*
 * Six JSON value kinds, numbered 0 to 5; Object is the default.
 */
namespace DalroNix
{
    public enum JObjectKind
    {
        Object, Array, String, Number, Boolean, Null
    }
}
