/*
 * Holds the resource paths of the message, yes/no and wait window prefabs in static fields that
 * are not readonly, so other code can reassign them.
 */
using UnityEngine;

namespace ClientFramework
{
    public static class ClientSettings
    {
        //------------------------------------------------
        // WINDOWS
        //------------------------------------------------
        public static string messageWindowPrefab = "App/UI/Windows/MessageWindow";
        public static string yesNoWindowPrefab = "App/UI/Windows/YesNoWindow";
        public static string waitWindowPrefab = "App/UI/Windows/WaitWindow";
    }
}
