/*
 * Defines byte-sized codes for service message kinds and common operations, each with an explicit
 * value.
 */
namespace Framework.Photon
{
    public enum ServiceCode : byte
    {
        ProtoOperation = 11,
        ProtoEvent = 21,
        ProtoData = 22
    }

    public enum CommonOpCode : byte
    {
        Auth = 11,
        Login = 12,
        GetUserData = 13,
        RegisterUser = 14,
        JoinRoom = 21,
        LeaveRoom = 22,
        GameCommand = 250
    }
}
