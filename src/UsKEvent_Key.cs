/*
 * Keyword strings for the event registries, held as assignable static fields rather than
 * constants.
 */
namespace RallaNex.BrateBex
{
    public class UsKEvent_Key
    {
        public static string key_send_mqtt = "system_send_mqtt";
        public static string key_system_event = "system_event";
        public static string key_system_user = "system_user";
    }
}
