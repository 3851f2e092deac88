/*
 * Declares untyped delegate shapes for reading a value from an object instance and writing one to
 * it.
 */
namespace Object_Desktop_Manager.Utilities
{
    public delegate object PropertyGet(object instance);

    public delegate void PropertySet(object instance, object value);
}
