/*
 * Callback for a user action, giving success and the ServerError it reports.
 */
using Game.Server;

namespace Game.User {
public delegate void UserActionDelegate(bool success, ServerError error);
}
