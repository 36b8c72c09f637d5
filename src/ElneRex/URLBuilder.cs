/*
 * Builds store links for the running app from Application.identifier: a market link that opens the
 * store app, and a web link used for sharing. ShowMoreGames opens a publisher search.
 */
using UnityEngine;

namespace ElneRex {
    internal static class URLBuilder {
        private const string app_format_android = "market://details?id={0}";
        private const string app_format_web = "http://play.google.com/store/apps/details?id={0}";

        public static void ShowMoreGames() {
            Application.OpenURL("market://search?q=pub:ElneRex");
        }

        public static string GetAppInStoreURL(RalsaTro ralsaTro) {
            return GetAppInStoreURL(Application.identifier);
        }

        public static string GetAppInStoreURL(string identifier) {
            return string.Format(app_format_android, identifier);
        }

        public static string GetShareAppURL(RalsaTro ralsaTro) {
            return string.Format(app_format_web, Application.identifier);
        }
    }
}
