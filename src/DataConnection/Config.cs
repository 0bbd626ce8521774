/*
 * Holds a flat set of named configuration values as public read-write auto-properties, with no
 * constructor, validation or behaviour of its own. Other code sets and reads these values
 * directly, so nothing here checks that a value is present or well formed. Because there are no
 * initialisers, each string and list starts as null and the single integer starts as 0 until
 * something assigns it.
 */
using System.Collections.Generic;

namespace JW_Scheduler.DataConnection  
{
    /// <summary>
    /// Any code holding an instance can overwrite any value at any time, because every property has
    /// a public setter and nothing is frozen after it is first set.
    /// </summary>
    public class Config
    {
        public string DATA_KEY { get; set; }

        public string LOCAL_DATA_ENTROPY { get; set; }

        public string REGISTRATION_UNLOCK_KEY { get; set; }

        public string CLIENT_REGISTRATION_TOKEN { get; set; }

        public string SQUARE_PAYMENT_KEY { get; set; }

        public string REGISTRATION_PI_KEY { get; set; }

        public string PINPAYMENTS_CREATE_ORDER_LINK { get; set; }

        public string SUMUP_CREATE_CHECKOUT_LINK { get; set; }

        public string SECUREPAY_CREATE_ORDER_LINK { get; set; }

        public string PUBLIC_SPEAKERS_TRANSFER_KEY { get; set; }

        public string PERSONS_TRANSFER_KEY { get; set; }

        public string EXPORT_TO_CIRCUIT_ASSISTANT_KEY { get; set; }

        public string EXPORT_TO_NW_SCHEDULER_KEY { get; set; }

        public string EXPORT_TO_KHS_KEY { get; set; }

        public string IMPORT_FROM_KHS_KEY { get; set; }

        public string SC_CODE { get; set; }

        public string PSSC_CODE { get; set; }

        public string ZIP_KEY { get; set; }

        public string SHARING_TOKEN_CODE { get; set; }

        public string SHARED_PERSON_EMAIL_CODE { get; set; }

        /// <summary>
        /// Stored as an ordinary string like its neighbours; no length or format is checked here,
        /// so a malformed value only surfaces in whatever code consumes it.
        /// </summary>
        public string SHARED_PERSON_EMAIL_IV { get; set; }

        public string SMTP_USERNAME { get; set; }

        public string SMTP_PASSWORD { get; set; }

        public string SMTP_HOST { get; set; }

        /// <summary>
        /// Typed as int, unlike the surrounding string values, so an unset port reads as 0 rather
        /// than null, and callers cannot tell an unset port from an explicit 0.
        /// </summary>
        public int SMTP_PORT { get; set; }

        public string EMAIL_AUTH_CODE { get; set; }

        public string GOOGLE_CLIENT_ID { get; set; }

        public string GOOGLE_CLIENT_SECRET { get; set; }

        /* FIREBASE Sharing - NWScheduler */
        public List<Models.SharingRegion> SharingRegions { get; set; }

        public string FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_NAME { get; set; }

        public string FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_WEB_API { get; set; }

        public string FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_CONNECTION_KEY { get; set; }

        public string FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_KEY { get; set; }

        public string FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_FUNCTION { get; set; }

        public string FIREBASE_NW_SCHEDULER_PUBLIC_SPEAKER_SHARING_APPROVE_DENY_FUNCTION { get; set; }

        public string FIREBASE_NW_SCHEDULER_LICENSE_SERVER_NAME { get; set; }

        public string FIREBASE_NW_SCHEDULER_LICENSE_SERVER_WEB_API { get; set; }

        public string FIREBASE_NW_SCHEDULER_LICENSE_SERVER_AUTH_FUNCTION { get; set; }

        public string FIREBASE_NW_SCHEDULER_LICENSE_SERVER_GET_KEY_FUNCTION { get; set; }

        public string FIREBASE_NW_SCHEDULER_LICENSE_SERVER_CREATE_FREE_TRIAL_KEY_FUNCTION { get; set; }

        public string LICENSE_CODE { get; set; }

        /* FIREBASE messaging server - NWPublisher */
        public string FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_NAME { get; set; }

        public string FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_WEB_API { get; set; }

        public string FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_FUNCTION { get; set; }

        public string FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_EMAIL { get; set; }

        public string FIREBASE_NW_PUBLISHER_MESSAGING_SERVER_PW { get; set; }

        public string FIREBASE_NW_PUBLISHER_MESSAGING_ACCESS_CODE { get; set; }

        /* FIREBASE diagnoistics - JWS */
        public string FIREBASE_JWS_DIAGNOSTICS_NAME { get; set; }

        public string FIREBASE_JWS_DIAGNOSTICS_WEB_API { get; set; }

        public string FIREBASE_JWS_DIAGNOSTICS_AUTH_FUNCTION { get; set; }

        public string FIREBASE_JWS_CHECK_ID_FUNCTION { get; set; }

        public string DIAG_CODE { get; set; }

        public string DIAG_TOKEN_CODE { get; set; }

        public string HP_CODE { get; set; }

        /// <summary>
        /// This is a list rather than a single string and stays null until assigned, so code that
        /// enumerates it needs its own null check; nothing here prevents it from being empty or
        /// holding duplicates.
        /// </summary>
        public List<string> LOCATION_IQ_API_KEYS { get; set; }

        public string OPEN_CAGE_API_KEY { get; set; }

        public string MAPBOX_API_KEY { get; set; }

        public List<string> MAPBOX_GEOLOCATING_API_KEYS { get; set; }

        /// <summary>
        /// Its elements are Models.AppServer objects; the same null-until-assigned and
        /// no-constraint rules as the other list properties apply.
        /// </summary>
        public List<Models.AppServer> APP_SERVERS { get; set; }

        public string APP_LOG_KEY { get; set; }

        public string APP_TOKEN_CODE { get; set; }

        /// <summary>
        /// Kept as a separate value beside the next property; nothing in this class links the two
        /// or decides which one is used.
        /// </summary>
        public string FREE_CURRENCY_API1 { get; set; }

        public string FREE_CURRENCY_API2 { get; set; }
    }
}
