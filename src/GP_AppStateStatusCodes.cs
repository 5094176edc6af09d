/// <summary>
/// Codes are not contiguous: 8 to 13 are absent, and the app-state codes start at 2000. Do not use
/// these values as array indexes or loop bounds. Casting an unlisted number such as 8 gives an
/// unnamed value, not an error, so switches over a received code need a default case.
/// </summary>
public enum GP_AppStateStatusCodes {

    // Status code if the operation is successful.
    STATUS_OK = 0,
    // Status code indicating an internal programming error.
    STATUS_INTERNAL_ERROR = 1,
    // Status code indicating that the API client should be reconnected.
    STATUS_CLIENT_RECONNECT_REQUIRED = 2,
    // Status code indicating that the request has been fulfilled with stale
    // data.  This can occur, for example, if data was requested subsequent to
    // an update.
    STATUS_NETWORK_ERROR_STALE_DATA = 3,
    // Status code indicating that the no data was available to fulfill the
    // request, and no stale data was available to load as a fall-back.
    STATUS_NETWORK_ERROR_NO_DATA = 4,
    // Status code indicating that the service encountered an error that may
    // cause the request to eventually succeed.
    STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
    // Status code indicating that the service encountered an error that will
    // prevent the request from succeeding in the future.
    STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
    // Status code indicating a developer error.
    STATUS_DEVELOPER_ERROR = 7,
    // Status code indicating that the operation was interrupted.
    STATUS_INTERRUPTED = 14,
    // Status code indicating that the operation timed out.
    STATUS_TIMEOUT = 15,

    // App State specific status codes.

    // Status code indicating that the data to be written has an older version
    // than the current data in the service.
    STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
    // Status code indicating that the data to be written exceeds the per key
    // size limitation.
    STATUS_WRITE_SIZE_EXCEEDED = 2001,
    // Status code indicating that the key to be written was not found.
    STATUS_STATE_KEY_NOT_FOUND = 2002,
    // Status code indicating that writing the data associated with the key
    // would exceed the allotted limit for the app.
    STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,
}
