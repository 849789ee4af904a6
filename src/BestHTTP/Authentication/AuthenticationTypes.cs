/*
 * Names the Basic and Digest authentication schemes, with Unknown as value zero, the default.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest
    }
}
