/*
 * Internal session states with the same members and values as SessionState, with Shutdown at 8.
 */
namespace com.prideren.rapi
{
enum SessionState2 {    
NotLoggedIn = 0,
InLoginRoutine = 1,
LoginInProgress = 2,
LoggedIn = 3,
LoginFailed = 4,
InLogoutRoutine = 5,
LogoutInProgress = 6,
InShutdownRoutine = 7,
Shutdown
}

}
