/*
 * Public update kinds numbered 0 to 6, with zero as Undefined.
 */
namespace com.prideren.rapi
{
public enum UpdateType {
    Undefined  = 0,
    Solo       = 1,
    Begin      = 2,
    Middle     = 3,
    End        = 4,
    Clear      = 5,
    Aggregated = 6
}

}
