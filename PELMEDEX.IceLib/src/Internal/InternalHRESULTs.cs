/*
 * Defines int status codes in the COM HRESULT layout. Success codes are zero or positive, and
 * every failure code is negative because its top (severity) bit is set, so a test such as hr < 0
 * separates the two. All failure codes but one sit in the 0x8004xxxx range. From
 * E_I3ERR_AUTHENTICATION on, they rise by one per line in declaration order, with a few jumps over
 * values that have no name here.
 */
namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// The class is static and holds only const fields, so it has no instance or state. Each value
    /// is fixed at compile time and copied into the code that reads it, so changing a value means
    /// rebuilding that code.
    /// </summary>
    internal static class InternalHRESULTs
    {
        /// <summary>
        /// S_I3_TS_NONE, S_I3_POS_NONE and S_I3_WEBSVC_NONE all equal 0. One switch cannot list two
        /// of them as case labels, and a returned 0 cannot show which group it came from.
        /// </summary>
        public const int S_I3_TS_NONE = 0;
        /// <summary>
        /// This value is 8 and positive, so an hr &lt; 0 failure check lets it through as success;
        /// only a nonzero check would treat it as an error.
        /// </summary>
        public const int S_I3ERR_FILE_DOWNLOAD_COMPLETE = 8;
        /// <summary>
        /// -2147467235 is 0x8000401D, with facility 0. It is the only failure code here outside the
        /// 0x8004xxxx range.
        /// </summary>
        public const int E_I3ERR_UNEXPECTED_MESSAGE_FORMAT = -2147467235;
        /// <summary>
        /// -2147221503 is 0x80040001: 0x80040000 read as a signed int is -2147221504, plus 1. Each
        /// following line adds one, so E_I3ERR_NO_RIGHTS, -2147221491, is 0x8004000D.
        /// </summary>
        public const int E_I3ERR_AUTHENTICATION = -2147221503;
        public const int E_I3ERR_FAIL_STATION_LOGIN = -2147221502;
        public const int E_I3ERR_FAIL_STATION_LOGOUT = -2147221501;
        public const int E_I3ERR_SERVER_PAUSED = -2147221500;
        public const int E_I3ERR_INVALID_SESSION_ID = -2147221499;
        public const int E_I3ERR_NOT_LOGGED_IN = -2147221498;
        public const int E_I3ERR_UNKNOWN_USER = -2147221497;
        public const int E_I3ERR_UNKNOWN_STATION = -2147221496;
        public const int E_I3ERR_UNKNOWN_STATUS = -2147221495;
        public const int E_I3ERR_NO_LICENSE = -2147221494;
        public const int E_I3ERR_REMOTE_AT_LOCAL = -2147221493;
        public const int E_I3ERR_STATION_LOGIN_ONLY = -2147221492;
        public const int E_I3ERR_NO_RIGHTS = -2147221491;
        public const int E_I3ERR_STATION_INACTIVE = -2147221490;
        public const int E_I3ERR_BAD_INTERACTION_ID = -2147221489;

        /// <summary>
        /// This is 0x80040010. The blank line above does not break the sequence, which runs by one
        /// up to E_I3ERR_SOCKET at 0x80040059, apart from the zero-valued success codes placed
        /// among the failures.
        /// </summary>
        public const int E_I3ERR_NO_SERVER_FOUND = -2147221488;
        public const int E_I3ERR_TS_CANCELLED = -2147221487;
        /// <summary>
        /// This is 0x80040012. It is separate from E_I3ERR_BC_WAIT_TIMEOUT (0x80040060) and
        /// E_I3ERR_TIMEOUT (0x80040110), so a check for timeouts has to name each code it means.
        /// </summary>
        public const int E_I3ERR_TS_TIMEOUT = -2147221486;
        public const int E_I3ERR_TS_INVALID_VERSION = -2147221485;
        public const int E_I3ERR_TS_INVALID_API_VERSION = -2147221484;
        public const int E_I3ERR_TS_NONE_RUNNING_ASYNC = -2147221483;
        public const int E_I3ERR_TS_CALL_DOESNT_EXIST = -2147221482;
        public const int E_I3ERR_TS_QUEUE_NOT_FOUND = -2147221481;
        public const int E_I3ERR_TS_INVALID_QUEUE = -2147221480;
        public const int E_I3ERR_TS_INVALID_STATION = -2147221479;
        public const int E_I3ERR_TS_STATION_NOT_ACTIVE = -2147221478;
        public const int E_I3ERR_TS_CONF_DOESNT_EXIST = -2147221477;
        public const int E_I3ERR_TS_CONF_NOT_EMPTY = -2147221476;
        public const int E_I3ERR_TS_ACTIVE_NOT_INTERRUPTED = -2147221475;
        public const int E_I3ERR_TS_INVALID_LINE = -2147221474;
        public const int E_I3ERR_TS_LINE_NOT_ACTIVE = -2147221473;
        public const int E_I3ERR_TS_LINE_ALREADY_USED_BY_STATION = -2147221472;
        public const int E_I3ERR_TS_NO_STATION_VOLUME = -2147221471;
        public const int E_I3ERR_TS_NO_VOICE_RESOURCE = -2147221470;
        public const int E_I3ERR_TS_NO_CONF_RESOURCE = -2147221469;
        public const int E_I3ERR_TS_NO_IP_RESOURCE = -2147221468;
        public const int E_I3ERR_TS_INVALID_CALL_STATE = -2147221467;
        public const int E_I3ERR_TS_INVALID_LINE_STATE = -2147221466;
        public const int E_I3ERR_TS_INVALID_CALL_TYPE = -2147221465;
        public const int E_I3ERR_TS_TARGET_SELF = -2147221464;
        public const int E_I3ERR_TS_INVALID_STATION_STATE = -2147221463;
        public const int E_I3ERR_TS_INVALID_NUMBER = -2147221462;
        public const int E_I3ERR_TS_NO_ANSWER = -2147221461;
        public const int E_I3ERR_TS_NO_RINGBACK = -2147221460;
        public const int E_I3ERR_TS_NO_TONE = -2147221459;
        public const int E_I3ERR_TS_NORMAL_BUSY = -2147221458;
        public const int E_I3ERR_TS_NO_VM_SESSION = -2147221457;
        public const int E_I3ERR_TS_NO_LINES = -2147221456;
        public const int E_I3ERR_TS_STATION_NOT_REACHED = -2147221455;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_NO_ANSWER = -2147221454;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_NO_RINGBACK = -2147221453;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_NO_TONE = -2147221452;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_BUSY = -2147221451;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_NO_IP_RESPONSE = -2147221450;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_NO_LINES = -2147221449;
        public const int E_I3ERR_TS_PRIVATE = -2147221448;
        public const int E_I3ERR_TS_NOT_PRIVATE = -2147221447;
        public const int E_I3ERR_TS_ALREADY_PRIVATE = -2147221446;
        public const int E_I3ERR_TS_NOT_MUTED = -2147221445;
        public const int E_I3ERR_TS_ALREADY_MUTED = -2147221444;
        public const int E_I3ERR_TS_MUTE_INTERCOM = -2147221443;
        public const int E_I3ERR_TS_GENERAL = -2147221442;
        public const int E_I3ERR_INVALID_CLIENT_DIRECTORY = -2147221441;
        public const int E_I3ERR_DIRECTORY_UPDATE_FAILED = -2147221440;
        public const int E_I3ERR_FAILURE_READING_ENCRYPTION_KEY_FILE = -2147221439;
        public const int E_I3ERR_CLIENT_OUT_OF_DATE = -2147221438;
        public const int E_I3ERR_AUTH_CONTINUE = -2147221437;
        public const int E_I3ERR_FILE_DOWNLOAD_PROBLEM = -2147221436;
        public const int E_I3ERR_COMMUNICATION_FAILURE = -2147221435;
        public const int E_I3ERR_SERVER_TOO_BUSY = -2147221434;
        public const int E_I3ERR_TS_ORBIT_IN_USE = -2147221433;
        /// <summary>
        /// This sits between failure codes but is 0 like S_I3_TS_NONE, outside the 0x8004xxxx run;
        /// the next line resumes the run at 0x80040048.
        /// </summary>
        public const int S_I3_POS_NONE = 0;
        public const int E_I3ERR_POS_INVALID_SENDER = -2147221432;
        public const int E_I3ERR_POS_MISSING_RECIPIENT = -2147221431;
        public const int E_I3ERR_POS_INVALID_ATTACHMENT = -2147221430;
        public const int E_I3ERR_POS_SERVER_DOWN = -2147221429;
        public const int E_I3ERR_POS_INVALID_MAILBOX = -2147221428;
        public const int E_I3ERR_POS_NETWORK_ERROR_XFER = -2147221427;
        public const int E_I3ERR_POS_NOT_SUPPORTED = -2147221426;
        public const int E_I3ERR_POS_UNSENT_RECIP = -2147221425;
        public const int E_I3ERR_POS_INVALID_INTERACTION = -2147221424;
        public const int E_I3ERR_POS_INVALID_MSG = -2147221423;
        public const int E_I3ERR_POS_SEARCH_LIMIT = -2147221422;
        public const int E_I3ERR_POS_GENERAL = -2147221421;
        /// <summary>
        /// This is also 0; E_I3ERR_WEBSVC_GENERAL resumes the run at 0x80040054.
        /// </summary>
        public const int S_I3_WEBSVC_NONE = 0;
        public const int E_I3ERR_WEBSVC_GENERAL = -2147221420;
        public const int E_I3ERR_WEBSVC_UNKNOWN = -2147221419;
        public const int E_I3ERR_FILE_NOT_FOUND = -2147221418;
        public const int E_I3ERR_FAX_SERVER_DOWN = -2147221417;
        public const int E_I3ERR_SESSION_REFUSED_BY = -2147221416;
        public const int E_I3ERR_SOCKET = -2147221415;
        /// <summary>
        /// The values jump from 0x80040059 to 0x80040060. 0x8004005A to 0x8004005F have no name
        /// here, so a code in that span matches no constant in this class.
        /// </summary>
        public const int E_I3ERR_BC_WAIT_TIMEOUT = -2147221408;
        public const int E_I3ERR_CSS_FAIL = -2147221407;
        public const int E_I3ERR_CSS_NOIMPL = -2147221406;
        public const int E_I3ERR_CSS_INVALID_VER = -2147221405;
        public const int E_I3ERR_CSS_NO_PROMPT = -2147221404;
        public const int E_I3ERR_CSS_NO_PROMPT_FILE = -2147221403;
        public const int E_I3ERR_CSS_NO_WAV_EXT = -2147221402;
        public const int E_I3ERR_CSS_PROMPT_DB = -2147221401;
        public const int E_I3ERR_CSS_PROMPT_DEL = -2147221400;
        public const int E_I3ERR_CSS_PROMPT_LIST = -2147221399;
        /// <summary>
        /// The values jump from 0x80040069 to 0x80040070, leaving 0x8004006A to 0x8004006F unnamed.
        /// </summary>
        public const int E_I3ERR_CSS_GET_ATTR = -2147221392;
        public const int E_I3ERR_CSS_NO_LIC = -2147221391;
        public const int E_I3ERR_CSS_ACTIVE_RULES = -2147221390;
        public const int E_I3ERR_CSS_NO_SURVEY_ID = -2147221389;
        public const int E_I3ERR_CSS_TUI_XML = -2147221388;
        public const int E_I3ERR_CSS_MISSING_SURVEY = -2147221387;
        public const int E_I3ERR_INVALID_SESSION_TYPE = -2147221386;
        public const int E_I3ERR_TS_SIT_CONNECTION = -2147221385;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_NO_CIRCUIT = -2147221384;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_OPERATOR_INTERCEPT = -2147221383;
        /// <summary>
        /// The values jump from 0x80040079 to 0x80040080, leaving 0x8004007A to 0x8004007F unnamed.
        /// </summary>
        public const int E_I3ERR_TS_SUBSYSTEM_FAILURE = -2147221376;
        public const int E_I3ERR_TS_RFC_2833_REQUIRED = -2147221375;
        /// <summary>
        /// This is 0x80040083; 0x80040082 is skipped.
        /// </summary>
        public const int E_I3ERR_INVALID_VERSION_SERVER = -2147221373;
        public const int E_I3ERR_INVALID_VERSION_CLIENT = -2147221372;
        public const int E_I3ERR_SERVER_NO_RESPONSE = -2147221371;
        public const int E_I3ERR_SERVER_NOT_RUNNING = -2147221370;
        public const int E_I3ERR_IPA_INVALID_PROCESS_INSTANCEID = -2147221369;
        public const int E_I3ERR_IPA_ERROR = -2147221368;
        /// <summary>
        /// This is 0x8004008A; 0x80040089 is skipped.
        /// </summary>
        public const int E_I3ERR_TS_MAX_NUMBER_CALL_APPEARANCES_REACHED = -2147221366;
        public const int E_I3ERR_TS_OUTBOUND_CALL_LIMIT_EXCEEDED = -2147221365;
        public const int E_I3ERR_TS_NO_CIRCUIT_AVAILABLE = -2147221364;
        public const int E_I3ERR_TS_OPERATOR_INTERCEPT = -2147221363;
        public const int E_I3ERR_TS_ANSWERING_MACHINE_CONNECTION = -2147221362;
        public const int E_I3ERR_TS_DESTINATION_NOT_REACHED_UNKNOWN = -2147221361;
        public const int E_I3ERR_TS_NO_REMOTE_FAX_TONE = -2147221360;
        public const int E_I3ERR_TS_STATION_NOT_REACHED_SIT_CONNECTION = -2147221359;
        public const int E_I3ERR_TS_REORDER = -2147221358;
        public const int E_I3ERR_REQUIRED_LICENSE_NOT_ASSIGNED = -2147221357;
        public const int E_I3ERR_CS_REQUEST_CANCELED = -2147221356;
        public const int E_I3ERR_CS_REQUEST_ABANDONED = -2147221355;
        public const int E_I3ERR_CS_REQUEST_REJECTED = -2147221354;
        public const int E_I3ERR_POS_INVALID_MSG_SIZE = -2147221353;
        public const int E_I3ERR_POS_INVALID_MSG_TYPE = -2147221352;
        public const int E_I3ERR_POS_INVALID_MSG_CHARSET = -2147221351;
        public const int E_I3ERR_POS_INVALID_INTERACTION_PARENT = -2147221350;
        public const int E_I3ERR_POS_INVALID_INTERACTION_QUEUE = -2147221349;
        public const int E_I3ERR_POS_INVALID_INTERACTION_FOLDER = -2147221348;
        public const int E_I3ERR_POS_INVALID_INTERACTION_STATE = -2147221347;
        public const int E_I3ERR_POS_INVALID_INTERACTION_ATTRIBUTE = -2147221346;
        public const int E_I3ERR_POS_MISSING_INTERACTION_ATTRIBUTE = -2147221345;
        public const int E_I3ERR_NO_FEATURE_LICENSE = -2147221344;
        public const int E_I3ERR_IPA_SERVER_INACTIVE = -2147221343;
        public const int E_I3ERR_IPA_SERVER_SHUTTING_DOWN = -2147221342;
        public const int E_I3ERR_IPA_SERVER_RESTORING = -2147221341;
        public const int E_I3ERR_IPA_SERVER_OVERLOAD = -2147221340;
        public const int E_I3ERR_IPA_FLOW_VERSION = -2147221339;
        public const int E_I3ERR_IPA_INVALID_INPUT = -2147221338;
        public const int E_I3ERR_IPA_INVALID_XFER = -2147221337;
        public const int E_I3ERR_IPA_NOT_FOUND = -2147221336;
        public const int E_I3ERR_IPA_MONITORED_FLOW_LIMIT = -2147221335;
        /// <summary>
        /// The values jump from 0x800400A9 to 0x80040100, leaving 0x800400AA to 0x800400FF unnamed.
        /// This block then rises by one per line.
        /// </summary>
        public const int E_I3ERR_SUPERVISOR_ASSISTANCE_ERROR = -2147221248;
        public const int E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_PARAMETER = -2147221247;
        public const int E_I3ERR_SUPERVISOR_ASSISTANCE_UNKNOWN_REQUEST = -2147221246;
        public const int E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_USER = -2147221245;
        public const int E_I3ERR_SUPERVISOR_ASSISTANCE_INVALID_REQUEST = -2147221244;
        public const int E_I3ERR_PASSWORD_POLICY_VIOLATION = -2147221243;
        public const int E_I3ERR_RESPONSE_TOO_BIG = -2147221242;
        public const int E_I3ERR_FAILED_TO_DETECT_AUTH_TYPES = -2147221241;
        public const int E_I3ERR_IC_AUTH_DISABLED = -2147221240;
        public const int E_I3ERR_INTEGRATED_WINDOWS_AUTH_DISABLED = -2147221239;
        public const int E_I3ERR_ALTERNATE_WINDOWS_AUTH_DISABLED = -2147221238;
        public const int E_I3ERR_WINDOWS_AUTH_DISABLED_FOR_OLD_CLIENTS = -2147221237;
        public const int E_I3ERR_REQUEST_REJECTED = -2147221236;
        public const int E_I3ERR_INVALID_CONFIG = -2147221235;
        public const int E_I3ERR_NO_SERVICE_LOCATOR = -2147221234;
        public const int E_I3ERR_NO_SERVICE_PROVIDER = -2147221233;
        public const int E_I3ERR_TIMEOUT = -2147221232;
        public const int E_I3ERR_METHOD_NOT_ALLOWED = -2147221231;
        public const int E_I3ERR_ALERTGUARD_RAIL_VIOLATION = -2147221230;
        public const int E_I3ERR_SERVER_IN_MAINTENANCE_MODE = -2147221229;
        public const int E_I3ERR_SERVER_IN_EXCLUDED_LOCATION = -2147221228;
        public const int E_I3ERR_RESPONSE_SUPPRESSED = -2147221227;
        /// <summary>
        /// This is the highest value here, 0x80040116. A new code must take a value that no other
        /// constant uses, or it will collide with that constant in any switch over these codes.
        /// </summary>
        public const int E_I3ERR_SINGLE_SIGN_ON_AUTH_DISABLED = -2147221226;
    }
}
