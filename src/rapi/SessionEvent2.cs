/*
 * Session events like SessionEvent, but with LoginOk and LoginNotOk inserted at 3 and 4, which
 * moves the later values up by two.
 */
namespace com.prideren.rapi
{
enum SessionEvent2 {
    LoginEnter = 0,   
    LoginExitWaitForConnEvents = 1,
    LoginExitDontWaitForConnEvents = 2,
    LoginOk = 3,
    LoginNotOk = 4,
    LogoutEnter = 5,
    LogoutExit = 6,
    ShutdownEnter = 7,
    ShutdownExit = 8
}

}
