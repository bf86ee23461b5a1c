/*
 * Internal session events marking entry to and exit from login, logout and shutdown.
 */
namespace com.prideren.rapi
{
enum SessionEvent {
    LoginEnter = 0,   
    LoginExitWaitForConnEvents = 1,
    LoginExitDontWaitForConnEvents = 2,
    LogoutEnter = 3,
    LogoutExit = 4,
    ShutdownEnter = 5,
    ShutdownExit = 6
}

}
