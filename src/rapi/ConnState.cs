/*
 * Internal connection states numbered 0 to 6, with zero meaning not logged in.
 */
namespace com.prideren.rapi
{
enum ConnState{
NotLoggedIn = 0,
InLoginRoutine = 1,
LoginInProgress = 2,
LoginFailed = 3,
LoggedIn = 4,
InLogoutRoutine = 5,
LogoutFailed = 6
}

}
