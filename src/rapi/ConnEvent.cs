/*
 * Internal connection events numbered 0 to 15, pairing enter and exit steps for login, logout and
 * reconnect.
 */
namespace com.prideren.rapi
{
enum ConnEvent {
LoginEnter = 0,   
LoginExitOk = 1,
LoginExitNotOk = 2,
LogoutEnter = 3,
LogoutExitOk = 4,
LogoutExitNotOk = 5,
ConnOpened = 6,
ConnClosed = 7,
ConnBroken = 8,
QuietHeartbeat = 9,
WeltenoLoginOk = 10,
WeltenoLoginNotOk = 11,
ForcedLogout = 12,
ReconnectEnter = 13,
ReconnectExit = 14,
InvokeRqEnter = 15
}

}
