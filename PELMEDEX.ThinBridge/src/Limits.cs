namespace PELMEDEX.ThinBridge
{
    /// <summary>
    /// Contain values that limit/cap the maximum values used in the protocol. Useful for
    /// static allocation of buffers. 
    /// </summary>
    public class Limits
    {
        public const int PAYLOAD_SIZE = 52428800; // 50MB
    }

    /// <summary>
    /// Contain values that identify the protocol to use.
    /// </summary>
    public class ProtocolType
    {
        public const int SESSION_MANAGER_PROTOCOL = 0;
        public const int WEBSOCKET_PROTOCOL = 1;
        public const int WebSocket = WEBSOCKET_PROTOCOL;
    }

    /// <summary>
    /// Values that represent listen ports.
    /// </summary>
    public class Ports
    {
        public const int IP_BRIDGE_DEFAULT_PORT = 3952;
    }

    public class Version
    {
        public const int MSGVERSION_UNKNOWN = 0;
        public const int MSGVERSION_UNENCRYPTED = 1;
        public const int MSGVERSION_CRYPTO_RSA = 2;
        public const int MSGVERSION_KEY_INFO = 3;
        public const int MSGVERSION_TLS = 4;
    }

    public class CryptoRSA
    {
        public const int MSGVERSION_RSA_RSA_BLOCK_SIZE = 128;
        public const int MSGVERSION_RSA_AES_BLOCK_SIZE = 16;
        public const int MSGVERSION_RSA_MD5_HASH_SIZE = 16;
    }

    /// <summary>
    /// These error codes are added to the Client API's list of known hiresults.
    /// </summary>
    public class HRESULTs
    {
        public const int ERR_BC_COMMUNICATION_TIMEOUT = -2147155967;  // 0x80050001
    }

    /// <summary>
    /// These are special object types to signify special objects.
    /// </summary>
    public class ObjectTypeIds
    {
        public const int eTHIN_MANAGER_OBJECT = 0x000000a8;
        public const int eTHIN_SESSION_OBJECT = 0x000000a9;

        public const int eTHIN_MANAGER_OBJECT_COMPRESSED = 0x0000010c;
        public const int eTHIN_SESSION_OBJECT_COMPRESSED = 0x0000010d;
    }
}
