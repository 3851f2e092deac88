/*
 * Declares a delegate type that takes no arguments and returns a string.
 */
namespace Object_Desktop_Manager.Model
{
    public delegate string UserChangedEvent();
}
