/*
 * Internal request states, where RqNone is an alias of Init and both are zero.
 */
namespace com.prideren.rapi
{
enum RqState{
    Init = 0,
    RqSent = 1,
    RpRcvd = 2,
    RqNone = Init
}

}
