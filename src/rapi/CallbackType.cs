/*
 * Callback kinds, where Sync shares Image's value 1, so the two compare equal.
 */
namespace com.prideren.rapi
{
public enum CallbackType {
    Undefined = 0,
    Image      = 1,
    Update     = 2,
    History    = 3,
    Sync       = Image
}
    
}
